/*
 * Holds audiometer settings: monitor levels, display brightness and a set of test and display
 * options, each group with its own XML load and save pair. LoadSettings and GetSettingsAsXml
 * handle the options. LoadMonitorSettings and GetMonitorSettingsAsXml handle the monitor levels
 * and headset switch, and LoadDisplaySettings and GetDisplayBrightnessAsXml handle the brightness.
 * Monitor-level setters set monitorLevelChanged and raise MonitorLevelSettingsChanged; an accepted
 * DisplayBrightness set sets displayBrightnessChanged and raises DisplayBrightnessChanged. Each
 * save clears its group's flag, so a flag means a change since that group was last saved, or for
 * monitor levels, loaded.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using AUDCommonCE.Enums;
using IXTADOR.Common;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.Common.XmlTools;
using log4net;

namespace ZALNERO.AUD.SettingsData
{
	public class CommonSetup : ICloneable
	{
		/// <summary>
		/// LoadSettings and LoadMonitorSettings use it to log a parse failure before rethrowing it.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(typeof(CommonSetup));

		/// <summary>
		/// Both events start with an empty handler, so the setters and LoadDisplaySettings raise
		/// them without a null check.
		/// </summary>
		public event Action MonitorLevelSettingsChanged = () => { };
		public event Action<int> DisplayBrightnessChanged = brightnessLevel => { };
		private GraphOrientation orientation = GraphOrientation.Vertical;
		/// <summary>
		/// This value is never read from or written to XML; LoadSettings sets it back to true on
		/// every load.
		/// </summary>
		private bool allowMaskedUnmaskedCohabit = true;
		private bool activteExtendedRangeAutomatic;

		#region Constructor

		/// <summary>
		/// Properties not set here keep their type default or field initialiser, e.g. brightness
		/// 50, vertical orientation and the headset switch on.
		/// </summary>
		public CommonSetup()
		{
			// Default settings
			Channel2EarSwitching = false;
			StartScreen = TestType.SpeechAudiometry;
			// This assigns the field rather than the property, so construction neither marks
			// monitor levels as changed nor raises MonitorLevelSettingsChanged.
			talkForwardLevel = 50;
			SinglePulseLength = 1000;
			MultiPulseLength = 200;
			IntensitySteps = IntensitySteps.FiveDb;
			DefaultIntensityWhenChangingFrequencyCh2 = DefaultIntensitiesCh2.MatchedToCh1;
			extA = extA = 0;
		}

		#endregion Constructor

		#region Audiometer Settings

		/// <summary>
		/// True once any monitor-level or AssistantHeadset setter has run since the last
		/// LoadMonitorSettings or GetMonitorSettingsAsXml.
		/// </summary>
		public bool MonitorLevelChanged
		{
			get { return monitorLevelChanged; }
		}

		/// <summary>
		/// True after DisplayBrightness has accepted a value. Only GetDisplayBrightnessAsXml clears
		/// it; LoadDisplaySettings leaves it as it is.
		/// </summary>
		public bool DisplayBrightnessUpdated
		{
			get { return displayBrightnessChanged; }
		}

		private bool monitorLevelChanged;
		private bool displayBrightnessChanged;

		#region MonitorLevels

		int monitorLevelCh1;

		public int MonitorLevelCh1
		{
			get { return monitorLevelCh1; }
			// There is no equality check, so assigning the current value still sets
			// monitorLevelChanged and raises the event. The other level setters below work the
			// same way.
			set
			{
				monitorLevelCh1 = value;
				monitorLevelChanged = true;
				MonitorLevelSettingsChanged();
			}
		}

		int monitorLevelCh2;

		public int MonitorLevelCh2
		{
			get { return monitorLevelCh2; }
			set
			{
				monitorLevelCh2 = value;
				monitorLevelChanged = true;
				MonitorLevelSettingsChanged();
			}
		}

		int monitorLevelAUX;

		public int MonitorLevelAUX
		{
			get { return monitorLevelAUX; }
			set
			{
				monitorLevelAUX = value;
				monitorLevelChanged = true;
				MonitorLevelSettingsChanged();
			}
		}

		int talkForwardLevel;

		public int TalkForwardLevel
		{
			get { return talkForwardLevel; }
			set
			{
				talkForwardLevel = value;
				monitorLevelChanged = true;
				MonitorLevelSettingsChanged();
			}
		}

		double extA;

		public double ExternalALevel
		{
			get { return extA; }
			set
			{
				extA = value;
				monitorLevelChanged = true;
				MonitorLevelSettingsChanged();
			}
		}

		double mic;

		public double MicLevel
		{
			get { return mic; }
			set
			{
				mic = value;
				monitorLevelChanged = true;
				MonitorLevelSettingsChanged();
			}
		}

		double extB;

		public double ExternalBLevel
		{
			get { return extB; }
			set
			{
				extB = value;
				monitorLevelChanged = true;
				MonitorLevelSettingsChanged();
			}
		}

		public int MonitorLevelTalkBack
		{
			get { return monitorLevelTalkBack; }
			set
			{
				monitorLevelTalkBack = value;
				monitorLevelChanged = true;
				MonitorLevelSettingsChanged();
			}
		}

		int monitorLevelTalkBack;

		#endregion MonitorLevels

		/// <summary>
		/// Changing it raises no event and sets no flag. It is saved with the general settings, not
		/// with the monitor ones.
		/// </summary>
		ConductionTypes boneType = ConductionTypes.BC_Direct;

		public ConductionTypes BoneType
		{
			get { return boneType; }
			set { boneType = value; }
		}

		bool assistantHeadsetSwitch = true;

		public bool AssistantHeadset
		{
			get { return assistantHeadsetSwitch; }
			// This counts as a monitor-level change, although LoadMonitorSettings assigns the
			// field directly.
			set
			{
				assistantHeadsetSwitch = value;
				monitorLevelChanged = true;
				MonitorLevelSettingsChanged();
			}
		}

		public TestType StartScreen
		{
			get;
			set;
		}

		public IntensitySteps IntensitySteps
		{
			get;
			set;
		}

		public IntensityLevels DefaultIntensityWhenChangingOutput
		{
			get;
			set;
		}

		public IntensityLevels Ch2StartIntensity
		{
			get;
			set;
		}

		public BoneMasking BoneMaskingOutput
		{
			get;
			set;
		}

		/// <summary>
		/// Allow the assistant to toggle between the talk fwd monitor and the main monitor.
		/// </summary>
		public bool AllowTalkFwdInFF
		{
			get;
			set;
		}

		/// <summary>
		/// Set the mask for channel 2 to the same intensity as channel 1, but opposite channel.
		/// Left-Right for channel 1, inverted for channel 2.
		/// </summary>
		public bool Ch2OppositeCh1Output
		{
			get;
			set;
		}

		/// <summary>
		/// Instead of inputting a masking / unmasked level, this mode handles masking, and lets the
		/// Transducer T-CMS handles it.
		/// </summary>
		public bool BoneMaskingInsertMasking
		{
			get;
			set;
		}

		/// <summary>
		/// Move the BC symbol of the unmasked level to the right,
		/// when it in the same response box as the masked level.
		/// </summary>
		public bool OffsetBCSymbolsOnScreen
		{
			get;
			set;
		}

		/// <summary>
		/// Rather than discomfort, pure tones levels will go all the way to the maximum level
		/// the hearing hardware can deliver.
		/// </summary>
		public bool ShowMaximumIntensities
		{
			get;
			set;
		}

		/// <summary>
		/// Use British Society of Audiology symbols when plotting.
		/// </summary>
		public bool UseBSASymbols
		{
			get;
			set;
		}

		public int SinglePulseLength
		{
			get;
			set;
		}

		public int MultiPulseLength
		{
			get;
			set;
		}

		public DefaultIntensitiesCh2 DefaultIntensityWhenChangingFrequencyCh2
		{
			get;
			set;
		}

		public bool AllowMonitorOnLiveVoiceSpeech
		{
			get;
			set;
		}

		/// <summary>
		/// Automatically activate the Visible Range Extention button when the 
		/// mouse moves. 
		/// </summary>
		public bool ActivteExtendedRangeAutomatic
		{
			get { return activteExtendedRangeAutomatic; }
			set { activteExtendedRangeAutomatic = value; }
		}

		bool onlyShowInputOutputOnMouseOver;
        /// <summary>
        /// Only show the input and output buttons on mouseover.
        /// </summary>
        public bool OnlyShowInputOutputOnMouseOver
		{
			get { return onlyShowInputOutputOnMouseOver; }
			set { onlyShowInputOutputOnMouseOver = value; }
		}

		/// <summary>
		/// What axis the levels are on.
		/// </summary>
		public GraphOrientation GraphOrientation
		{
			get { return orientation; }
			set { orientation = value; }
		}

		IList<int> autoFreqList;
		public IList<int> AutoFrequencies { get { return autoFreqList; } set { autoFreqList = value; } }
		public bool DoAutoFreq { get; set; }
		/// <summary>
		/// Make the Assistant Monitoring switch toggle instead of push-activate.
		/// </summary>
		public bool AssistantMonitorIsToggle { get; set; }
		public bool Channel2EarSwitching { get; set; }

		int displayBrightness = 50;
		public int DisplayBrightness
		{
			get
			{
				return displayBrightness;
			}
			// Values outside 5 to 100 are dropped silently. For example, 4 leaves the old value
			// with no flag and no event, while 5 and 100 are accepted.
			set
			{
				if (value < 5 || value > 100)
					return;
				displayBrightness = value;
				displayBrightnessChanged = true;
				DisplayBrightnessChanged(displayBrightness);
			}
		}

		public bool AllowMaskedUnmaskedCohabit
		{
			get { return allowMaskedUnmaskedCohabit; }
			set { allowMaskedUnmaskedCohabit = value; }
		}

		#region Load

		/// <summary>
		/// Reads the elements in a fixed order. A parse failure is logged and rethrown, and the
		/// properties assigned before it keep their new values.
		/// </summary>
		public void LoadSettings(XmlElement parent)
		{
			try
			{
				// With ignoreCase false, the enum text must match the member name's case exactly.
				StartScreen = (TestType)Enum.Parse(typeof(TestType), XmlHelper.SelectSingleNode(parent, "StartScreen").InnerText, false);
				IntensitySteps = (IntensitySteps)Enum.Parse(typeof(IntensitySteps), XmlHelper.SelectSingleNode(parent, "IntensitySteps").InnerText, false);
				DefaultIntensityWhenChangingOutput = (IntensityLevels)Enum.Parse(typeof(IntensityLevels), XmlHelper.SelectSingleNode(parent, "DefaultIntensityWhenChangingOutput").InnerText, false);
				Ch2StartIntensity = (IntensityLevels)Enum.Parse(typeof(IntensityLevels), XmlHelper.SelectSingleNode(parent, "Ch2StartIntensity").InnerText, false);
				AllowTalkFwdInFF = bool.Parse(XmlHelper.SelectSingleNode(parent, "AllowTalkFwdInFF").InnerText);
				Ch2OppositeCh1Output = bool.Parse(XmlHelper.SelectSingleNode(parent, "Ch2OppositeCh1Output").InnerText);
				BoneMaskingInsertMasking = bool.Parse(XmlHelper.SelectSingleNode(parent, "BoneMaskingInsertMasking").InnerText);
				OffsetBCSymbolsOnScreen = bool.Parse(XmlHelper.SelectSingleNode(parent, "OffsetBCSymbolsOnScreen").InnerText);
				ShowMaximumIntensities = bool.Parse(XmlHelper.SelectSingleNode(parent, "ShowMaximumIntensities").InnerText);
				// UseBSASymbols, and below it DoAutoFreq, AssistantMonitorIsToggle and
				// Channel2EarSwitching, are optional and fall back to false when absent.
				// bool.Parse ignores case, so either "True" or "true" loads.
				UseBSASymbols = XmlHelper.SelectSingleNode(parent, "UseBSASymbols") == null ? false : bool.Parse(XmlHelper.SelectSingleNode(parent, "UseBSASymbols").InnerText);
				SinglePulseLength = int.Parse(XmlHelper.SelectSingleNode(parent, "SinglePulseLength").InnerText);
				MultiPulseLength = int.Parse(XmlHelper.SelectSingleNode(parent, "MultiPulseLength").InnerText);
				// Stored under the element MaskingChannel. GetSettingsAsXml writes the same name,
				// so both must change together.
				DefaultIntensityWhenChangingFrequencyCh2 = (DefaultIntensitiesCh2)Enum.Parse(typeof(DefaultIntensitiesCh2), XmlHelper.SelectSingleNode(parent, "MaskingChannel").InnerText, false);
				AllowMonitorOnLiveVoiceSpeech = bool.Parse(XmlHelper.SelectSingleNode(parent, "AllowMonitorOnLiveVoiceSpeech").InnerText);
				orientation = (GraphOrientation)Enum.Parse(typeof(GraphOrientation), XmlHelper.SelectSingleNode(parent, "GraphOrientation").InnerText, false);
				AllowMaskedUnmaskedCohabit = true;
				boneType = (ConductionTypes)Enum.Parse(typeof(ConductionTypes), XmlHelper.SelectSingleNode(parent, "BoneType").InnerText, false);
				{
					XmlElement el = null;
					// BoneMaskingPoutput is optional and parsed ignoring case. When it is absent,
					// the value comes from BoneMaskingInsertMasking, which was read earlier: true
					// gives BehindHeadphones and false gives AutoOff.
					if ((el = XmlHelper.SelectSingleNode(parent, "BoneMaskingPoutput")) != null)
					{
						BoneMaskingOutput = (BoneMasking)Enum.Parse(typeof(BoneMasking), el.InnerText, ignoreCase: true);
					}
					else
					{
						BoneMaskingOutput = BoneMaskingInsertMasking ? BoneMasking.BehindHeadphones : BoneMasking.AutoOff;
					}
				}
				// An absent element means false. XmlConvert.ToBoolean accepts only lower-case
				// true/false or 1/0, which matches the lower-cased text GetSettingsAsXml writes.
				onlyShowInputOutputOnMouseOver = XmlHelper.SelectSingleNode(parent, "OnlyShowInputOutputOnMouseover") is XmlElement el2
					&& XmlConvert.ToBoolean(el2.InnerText);
				// Unlike the element above, an absent element here leaves the current value
				// instead of resetting it.
				if (XmlHelper.SelectSingleNode(parent, "ActivateExtendedRangeAutomatic") is XmlElement el3)
				{
					activteExtendedRangeAutomatic = XmlConvert.ToBoolean(el3.InnerText);
				}
				DoAutoFreq = XmlHelper.SelectSingleNode(parent, "DoAutoFreq") == null ? false : bool.Parse(XmlHelper.SelectSingleNode(parent, "DoAutoFreq").InnerText);
				// When freq entries exist, they replace autoFreqList with their integers in
				// document order. With none, the previous list is kept.
				var nodes = XmlHelper.SelectNodes(parent, "AutoFrequencyList/freq");
				if (nodes != null && nodes.Count > 0)
				{
					autoFreqList = new List<int>(nodes.Count);
					foreach (XmlElement node in nodes)
					{
						autoFreqList.Add(int.Parse(node.InnerText));
					}
				}
				AssistantMonitorIsToggle = XmlHelper.SelectSingleNode(parent, "AssistantMonitorIsToggle") == null
					? false
					: bool.Parse(XmlHelper.SelectSingleNode(parent, "AssistantMonitorIsToggle").InnerText);
				Channel2EarSwitching = XmlHelper.SelectSingleNode(parent, "Channel2EarSwitching") == null
					? false
					: bool.Parse(XmlHelper.SelectSingleNode(parent, "Channel2EarSwitching").InnerText);
			}
			catch (Exception ex)
			{
				log.Error("Error: Could not initialize Test Settings. Data was invalid: " + ex.Message, ex);
				throw;
			}
		}

		#endregion Load

		#region Save

		/// <summary>
		/// Appends the elements to parent and returns that same element. Element names must stay in
		/// step with LoadSettings. ReportTemplates is written empty and is not read back.
		/// </summary>
		public XmlElement GetSettingsAsXml(XmlElement parent)
		{
			XmlHelper.AddElement(parent, "StartScreen", StartScreen.ToString());
			XmlHelper.AddElement(parent, "IntensitySteps", IntensitySteps.ToString());
			XmlHelper.AddElement(parent, "DefaultIntensityWhenChangingOutput", DefaultIntensityWhenChangingOutput.ToString());
			XmlHelper.AddElement(parent, "Ch2StartIntensity", Ch2StartIntensity.ToString());
			XmlHelper.AddElement(parent, "AllowTalkFwdInFF", AllowTalkFwdInFF.ToString().ToLower());
			XmlHelper.AddElement(parent, "Ch2OppositeCh1Output", Ch2OppositeCh1Output.ToString().ToLower());
			XmlHelper.AddElement(parent, "BoneMaskingInsertMasking", BoneMaskingInsertMasking.ToString().ToLower());
			XmlHelper.AddElement(parent, "OffsetBCSymbolsOnScreen", OffsetBCSymbolsOnScreen.ToString().ToLower());
			XmlHelper.AddElement(parent, "ShowMaximumIntensities", ShowMaximumIntensities.ToString().ToLower());
			XmlHelper.AddElement(parent, "UseBSASymbols", UseBSASymbols.ToString().ToLower());
			XmlHelper.AddElement(parent, "SinglePulseLength", SinglePulseLength.ToString());
			XmlHelper.AddElement(parent, "MultiPulseLength", MultiPulseLength.ToString());
			XmlHelper.AddElement(parent, "MaskingChannel", DefaultIntensityWhenChangingFrequencyCh2.ToString());
			XmlHelper.AddElement(parent, "AllowMonitorOnLiveVoiceSpeech", AllowMonitorOnLiveVoiceSpeech.ToString().ToLower());
			XmlHelper.AddElement(parent, "BoneMaskingPoutput", BoneMaskingOutput.ToString());
			XmlHelper.AddElement(parent, "ActivateExtendedRangeAutomatic", activteExtendedRangeAutomatic.ToString().ToLower());
			XmlHelper.AddElement(parent, "OnlyShowInputOutputOnMouseover", onlyShowInputOutputOnMouseOver.ToString().ToLower());
			XmlHelper.AddElement(parent, "GraphOrientation", orientation.ToString());
			XmlHelper.AddElement(parent, "ReportTemplates");
			XmlHelper.AddElement(parent, "BoneType", boneType.ToString());
			XmlHelper.AddElement(parent, "Channel2EarSwitching", Channel2EarSwitching.ToString().ToLower());
			XmlHelper.AddElement(parent, "AssistantMonitorIsToggle", AssistantMonitorIsToggle.ToString());
			XmlHelper.AddElement(parent, "DoAutoFreq", DoAutoFreq.ToString());
			// The list is written only when it is non-empty; when loading a file without it,
			// LoadSettings keeps whatever list it already held.
			if (autoFreqList != null && autoFreqList.Count > 0)
			{
				var freqEl = XmlHelper.AddElement(parent, "AutoFrequencyList");
				foreach (int node in autoFreqList)
				{
					XmlHelper.AddElement(freqEl, "freq", node.ToString());
				}
			}
			return parent;
		}

		public void LoadDisplaySettings(XmlElement parent)
		{
			// Without a DisplayBrightness element nothing changes and no event is raised. A
			// non-numeric value throws from int.Parse, uncaught here.
			if (XmlHelper.SelectSingleNode(parent, "DisplayBrightness") is XmlElement el)
			{
				// The stored value is clamped to the range 10 to 100, e.g. 7 becomes 10 and 120
				// becomes 100. The event then gets the clamped value, and because the field is set
				// directly, DisplayBrightnessUpdated is not set.
				displayBrightness = int.Parse(el.InnerText);
				if (displayBrightness < 10)
					displayBrightness = 10;
				if (displayBrightness > 100)
					displayBrightness = 100;
				DisplayBrightnessChanged(displayBrightness);
			}
		}

		public void LoadMonitorSettings(XmlElement parent)
		{
			// The five integer levels are required, and the three double levels default to 0 when
			// missing. Each goes through its setter, so MonitorLevelSettingsChanged fires eight
			// times per successful load.
			try
			{
				MonitorLevelCh1 = int.Parse(XmlHelper.SelectSingleNode(parent, "MonitorLevelChannel1").InnerText);
				MonitorLevelCh2 = int.Parse(XmlHelper.SelectSingleNode(parent, "MonitorLevelChannel2").InnerText);
				MonitorLevelAUX = int.Parse(XmlHelper.SelectSingleNode(parent, "MonitorLevelAUX").InnerText);
				MonitorLevelTalkBack = int.Parse(XmlHelper.SelectSingleNode(parent, "MonitorLevelTalkBack").InnerText);
				TalkForwardLevel = int.Parse(XmlHelper.SelectSingleNode(parent, "TalkForwardLevel").InnerText);

				var extA = XmlHelper.SelectSingleNode(parent, "ExternalALevel");
				var extB = XmlHelper.SelectSingleNode(parent, "ExternalBLevel");
				var mic = XmlHelper.SelectSingleNode(parent, "MicLevel");

				ExternalALevel = extA == null ? 0 : double.Parse(extA.InnerText);
				ExternalBLevel = extB == null ? 0 : double.Parse(extB.InnerText);
				MicLevel = mic == null ? 0 : double.Parse(mic.InnerText);

				var ahs = XmlHelper.SelectSingleNode(parent, "AssistantHeadsetSwitch");
				if (ahs != null)
				{
					// An absent element keeps the current value. Because this sets the field
					// directly, no extra event is raised.
					assistantHeadsetSwitch = bool.Parse(ahs.InnerText);
				}
				// The flag is cleared last, so the setter calls above don't leave it set. On an
				// exception this line is skipped and the flag stays true.
				monitorLevelChanged = false;
			}
			catch (Exception ex)
			{
				log.Error("Error: Could not load monitor settings: " + ex.Message, ex);
				throw;
			}
		}

		public XmlElement GetMonitorSettingsAsXml(XmlElement parent)
		{
			XmlHelper.AddElement(parent, "MonitorLevelChannel1", monitorLevelCh1.ToString());
			XmlHelper.AddElement(parent, "MonitorLevelChannel2", monitorLevelCh2.ToString());
			XmlHelper.AddElement(parent, "MonitorLevelAUX", monitorLevelAUX.ToString());
			XmlHelper.AddElement(parent, "MonitorLevelTalkBack", monitorLevelTalkBack.ToString());
			XmlHelper.AddElement(parent, "TalkForwardLevel", TalkForwardLevel.ToString());

			// Doubles are written by ToString and read back by double.Parse, both under the
			// current culture.
			XmlHelper.AddElement(parent, "ExternalALevel", ExternalALevel.ToString());
			XmlHelper.AddElement(parent, "ExternalBLevel", ExternalBLevel.ToString());
			XmlHelper.AddElement(parent, "MicLevel", MicLevel.ToString());
			XmlHelper.AddElement(parent, "AssistantHeadsetSwitch", assistantHeadsetSwitch.ToString());

			// Saving marks the point after which MonitorLevelChanged reports new changes.
			monitorLevelChanged = false;

			return parent;
		}

		public XmlElement GetDisplayBrightnessAsXml(XmlElement parent)
		{
			XmlHelper.AddElement(parent, "DisplayBrightness", displayBrightness.ToString());
			// After saving, DisplayBrightnessUpdated stays false until the next accepted
			// DisplayBrightness set.
			displayBrightnessChanged = false;

			return parent;
		}

		#endregion Save

		#endregion Audiometer Settings

		/// <summary>
		/// MemberwiseClone is shallow: the copy shares the AutoFrequencies list and starts with the
		/// same event subscribers, while value fields and both change flags are copied.
		/// </summary>
		public object Clone()
		{
			return MemberwiseClone() as CommonSetup;
		}
	}
}
