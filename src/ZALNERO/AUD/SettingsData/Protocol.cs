/*
 * Bundles a named test protocol: eight sub-setup objects, created empty by the constructor, plus
 * name, guid, print template, read-only, market and visibility values. LoadSettings reads the name
 * and guid from the ProtocolName element, then Load fills each sub-setup from its element under
 * "Settings". GetSettingsAsXml writes the sub-setups, ReadOnly and PrintTemplateID directly under
 * the given element, using the names Load reads beneath "Settings"; name and guid are not written
 * there. Clone returns a copy whose sub-setups are cloned too, so edits to the copy's settings do
 * not reach the original.
 */
using System;
using System.Xml;
using log4net;
using ZALNERO.Common.XmlTools;
using Ixtador.Spirit.ClinicInformation.Interface;
using IXTADOR.Common;

namespace ZALNERO.AUD.SettingsData
{
	#region ProtocolSetup
	public class Protocol : ICloneable, IProtocol
	{
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(Protocol));
		private string protocolName;
		private CommonSetup common;
		private ToneSetup tone;
		private SpeechSetup speech;
		private QuickSinSetup quicksin;
		private SISISetup sisi;
		private WaveSpeechSettingsSetup wsss;
		private MultifrequencySetup mfs;
		private HighfrequencySetup hfs;
		private bool isTemporary;
		/// <summary>
		/// Load only ever sets this to true, so loading into a protocol that is already read-only
		/// keeps it read-only.
		/// </summary>
		private bool readonlyProtocol = false;
		private Guid guid = Guid.Empty;
		private string printTemplateID = "";
        private RegionCode market = RegionCode.None;
        private bool factoryProtocol = false;
		private bool isVisible = true;
        public bool Visible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        public RegionCode Market
        {
            get { return market; }
            set { market = value; }
        }

        public bool FactoryProtocol
        {
            get { return factoryProtocol; }
            set { factoryProtocol = value; }
        }

        public string PrintTemplateID
		{
			get { return printTemplateID; }
			set { printTemplateID = value; }
		}
   
		public bool Readonly
		{
			get { return readonlyProtocol; }
			set { readonlyProtocol = value; }
		}

		public CommonSetup CommonSettings
		{
			get { return common; }
			set { common = value; }
		}

		public ToneSetup ToneSettings
		{
			get { return tone; }
			set { tone = value; }
		}

		public SISISetup SISISettings
		{
			get { return sisi; }
			set { sisi = value; }
		}

		public SpeechSetup SpeechSettings
		{
			get { return speech; }
			set { speech = value; }
		}

		public QuickSinSetup QuickSinSettings
		{
			get { return quicksin; }
			set { quicksin = value; }
		}

		public WaveSpeechSettingsSetup WaveSpeechSettings
		{
			get { return wsss; }
			set { wsss = value; }
		}

		public MultifrequencySetup MultifrequencySettings
		{
			get { return mfs; }
			set { mfs = value; }
		}

		public HighfrequencySetup HighfrequencySettings
		{
			get { return hfs; }
			set { hfs = value; }
		}

		public string ProtocolName
		{
			get { return protocolName; }
			set { protocolName = value; }
		}

		public bool Temporary
		{
			get { return isTemporary; }
			set { isTemporary = value; }
		}

        #region from IProtocol

        /// <summary>
        /// Name and ReadOnly have their own storage, separate from ProtocolName and Readonly;
        /// setting one pair does not change the other.
        /// </summary>
        public String Name { get; set; }

		public bool ReadOnly { get; private set; }

		public Guid Guid 
		{
            get { return guid; }
            set { guid = value; }
		}

		public bool CurrentProtocol { get; set; }
		#endregion

		/// <summary>
		/// Every sub-setup must be non-null, because Load calls LoadSettings on each and Clone
		/// calls Clone on each.
		/// </summary>
		public Protocol()
		{
			common = new CommonSetup();
			tone = new ToneSetup();
			speech = new SpeechSetup();
			quicksin = new QuickSinSetup();
			sisi = new SISISetup();
			wsss = new WaveSpeechSettingsSetup();
			mfs = new MultifrequencySetup();
			hfs = new HighfrequencySetup();
		}

		/// <summary>
		/// Returns this, so a new protocol can be created and loaded in one expression.
		/// </summary>
		public Protocol LoadSettings(XmlElement parent)
		{
			log.Info("Loading Protocol.");
			
			ProtocolName = XmlHelper.SelectSingleNode(parent, "ProtocolName").InnerText;
			// A missing or malformed guid attribute makes the Guid constructor throw here, outside
			// Load's try block, so the exception reaches the caller.
			Guid = new Guid(XmlHelper.SelectSingleNode(parent, "ProtocolName").GetAttribute("guid"));
			Load(parent);

			log.Info("Protocol (" + ProtocolName + ") loaded.");
			return this;
		}
		public void Load(XmlElement parent)
		{
			// Any failure in a step is caught and logged: steps before it stay applied and later
			// ones keep their previous values, so the order of these calls decides what survives a
			// bad file.
			try
			{
                if (XmlHelper.SelectSingleNode(parent, "Settings/PrintTemplateID").InnerText != null)
                    printTemplateID = XmlHelper.SelectSingleNode(parent, "Settings/PrintTemplateID").InnerText;
				WaveSpeechSettings.LoadSettings(XmlHelper.SelectSingleNode(parent, "Settings/WaveSpeechSettings"));
				MultifrequencySettings.LoadSettings(XmlHelper.SelectSingleNode(parent, "Settings/MultiFrequencySettings"));
				HighfrequencySettings.LoadSettings(XmlHelper.SelectSingleNode(parent, "Settings/HighFrequencySettings"));
				CommonSettings.LoadSettings(XmlHelper.SelectSingleNode(parent, "Settings/CommonSettings"));
				ToneSettings.LoadSettings(XmlHelper.SelectSingleNode(parent, "Settings/ToneSettings"));
				SpeechSettings.LoadSettings(XmlHelper.SelectSingleNode(parent, "Settings/SpeechSettings"));
				QuickSinSettings.LoadSettings(XmlHelper.SelectSingleNode(parent, "Settings/QuickSinSettings"));
				SISISettings.LoadSettings(XmlHelper.SelectSingleNode(parent, "Settings/SISISettings"));
				if (Boolean.Parse(XmlHelper.SelectSingleNode(parent, "Settings/ReadOnly").InnerText))
					Readonly = true;
            }
            catch (Exception ex)
            {
                log.Error("The print template could not be read from historical session: " + ex.Message, ex);
            }
			
		}

		public XmlElement GetSettingsAsXml(XmlElement parent)
		{
			XmlElement setting = XmlHelper.AddElement(parent, "CommonSettings");
			setting = CommonSettings.GetSettingsAsXml(setting);

			setting = XmlHelper.AddElement(parent, "ToneSettings");
			setting = ToneSettings.GetSettingsAsXml(setting);

			setting = XmlHelper.AddElement(parent, "SpeechSettings");
			setting = SpeechSettings.GetSettingsAsXml(setting);

			setting = XmlHelper.AddElement(parent, "QuickSinSettings");
			setting = QuickSinSettings.GetSettingsAsXml(setting);

			setting = XmlHelper.AddElement(parent, "SISISettings");
			setting = SISISettings.GetSettingsAsXml(setting);

			setting = XmlHelper.AddElement(parent, "WaveSpeechSettings");
			setting = WaveSpeechSettings.GetSettingsAsXml(setting);

			setting = XmlHelper.AddElement(parent, "MultiFrequencySettings");
			setting = MultifrequencySettings.GetSettingsAsXml(setting);

			setting = XmlHelper.AddElement(parent, "HighFrequencySettings");
			setting = HighfrequencySettings.GetSettingsAsXml(setting);

			// Written in lower case; Boolean.Parse in Load accepts either case.
			XmlHelper.AddElement(parent, "ReadOnly", Readonly.ToString().ToLower());
			
			XmlHelper.AddElement(parent, "PrintTemplateID", printTemplateID);

			return parent;
		}

		public override string ToString()
		{
			return protocolName;
		}

		/// <summary>
		/// MemberwiseClone copies the value fields, strings and Guid, so the clone has the same
		/// Guid; each sub-setup is then replaced by its own clone so the two protocols share none.
		/// </summary>
		public object Clone()
		{
			Protocol cln = this.MemberwiseClone() as Protocol;
			cln.tone = (ToneSetup)(this.tone.Clone());
			cln.common = (CommonSetup)(this.common.Clone());			
			cln.speech = (SpeechSetup)this.speech.Clone();
			cln.quicksin = (QuickSinSetup)this.quicksin.Clone();
			cln.sisi = (SISISetup)this.sisi.Clone();
			cln.wsss = (WaveSpeechSettingsSetup)this.wsss.Clone();
			cln.mfs = (MultifrequencySetup)this.mfs.Clone();
			cln.hfs = (HighfrequencySetup)this.hfs.Clone();			
			return cln;
		}
	}
	#endregion
}
