/*
 * Holds four multi-frequency test settings: whether multi-frequencies are the default, the
 * resolution, a talk-back flag and the default talk-back level. LoadSettings parses each from a
 * named child element; a missing or unparsable value is logged and rethrown, leaving the fields
 * parsed before it set. GetSettingsAsXml writes them back in a different order, which is harmless
 * because LoadSettings selects by name. Clone is a member-wise copy, which is enough here since
 * every field is a value type.
 */
using System;
using System.Xml;
using AUDCommonCE.Enums;
using ZALNERO.Common.XmlTools;
using log4net;

namespace ZALNERO.AUD.SettingsData
{
	#region Protocol Setting Classes
	public class MultifrequencySetup : ICloneable
	{
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(CommonSetup));
		private bool setMultiFrequenciesAsDefaultEnabled;
		private MultiFrequencyResolution multifrequencyResolution;
		private bool talkBack;
		private int defaultTalkBackLevel;
		public MultifrequencySetup()
		{
			talkBack = false;
			defaultTalkBackLevel = 0;
		}

		public bool SetMultiFrequenciesAsDefaultEnabled
		{
			get { return setMultiFrequenciesAsDefaultEnabled; }
			set { setMultiFrequenciesAsDefaultEnabled = value; }
		}
		public MultiFrequencyResolution MultiFrequencyResolution
		{
			get { return multifrequencyResolution; }
			set { multifrequencyResolution = value; }
		}
		public bool TalkBack
		{
			get { return talkBack; }
			set { talkBack = value; }
		}
		public int DefaultTalkBackLevel
		{
			get { return defaultTalkBackLevel; }
			set { defaultTalkBackLevel = value; }
		}
		public void LoadSettings(XmlElement parent)
		{
			try
			{
				SetMultiFrequenciesAsDefaultEnabled = Boolean.Parse(XmlHelper.SelectSingleNode(parent, "SetMultiFrequenciesAsDefaultEnabled").InnerText);
				// With ignoreCase false, the text must match an enum name exactly as ToString
				// writes it; Enum.Parse also accepts numeric text.
				MultiFrequencyResolution = (MultiFrequencyResolution)Enum.Parse(typeof(MultiFrequencyResolution), XmlHelper.SelectSingleNode(parent, "MultiFrequencyResolution").InnerText, false);
				TalkBack = Boolean.Parse(XmlHelper.SelectSingleNode(parent, "TalkBack").InnerText);
				DefaultTalkBackLevel = Int32.Parse(XmlHelper.SelectSingleNode(parent, "DefaultTalkBackLevel").InnerText);
			}
			catch (Exception ex)
			{
				log.Error("Error: Could not initialize Test Settings. data was invalid: " + ex.Message, ex);
				// Rethrown with its original stack; Protocol.Load catches it, logs it again and
				// skips the remaining settings.
				throw;
			}
		}
		public XmlElement GetSettingsAsXml(XmlElement parent)
		{
			XmlHelper.AddElement(parent, "SetMultiFrequenciesAsDefaultEnabled", SetMultiFrequenciesAsDefaultEnabled.ToString().ToLower());
			XmlHelper.AddElement(parent, "TalkBack", TalkBack.ToString().ToLower());
			XmlHelper.AddElement(parent, "DefaultTalkBackLevel", DefaultTalkBackLevel.ToString());
			XmlHelper.AddElement(parent, "MultiFrequencyResolution", MultiFrequencyResolution.ToString());		
			return parent;
		}
		public object Clone()
		{
			MultifrequencySetup cln = this.MemberwiseClone() as MultifrequencySetup;
			return cln;
		}
	}
	#endregion
}
