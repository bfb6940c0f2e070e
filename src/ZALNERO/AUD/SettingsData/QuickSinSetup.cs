using System;
using System.Linq;
using System.Xml;
using AUDCommonCE.Enums;
using ZALNERO.Common.XmlTools;

namespace ZALNERO.AUD.SettingsData
{
    /// <summary>
    /// Setup Class of QuickSin.
    /// </summary>
    public class QuickSinSetup : SpeechSetup
    {
        /// <summary>
        /// Defaults route both inputs to the auxiliary inputs; values read by LoadSettings
        /// overwrite them.
        /// </summary>
        public QuickSinSetup()
            : base()
        {
            this.InputChannel1 = InputChannel.Aux1;
            this.InputChannel2 = InputChannel.Aux2;
        }

        /// <summary>
        /// Loads the settings from a xml element.
        /// </summary>
        /// <param name="parent">The parent element.</param>
        public override void LoadSettings(System.Xml.XmlElement parent)
        {
            // Do nothing at no data
            if (parent == null)
                return;

            // Set data
            OutputChannel1 = (OutputChannel)Enum.Parse(typeof(OutputChannel), XmlHelper.SelectSingleNode(parent, "OutputChannel1").InnerText, false);
            OutputChannel2 = (OutputChannel)Enum.Parse(typeof(OutputChannel), XmlHelper.SelectSingleNode(parent, "OutputChannel2").InnerText, false);

            // bool.Parse accepts "true" or "false" in any letter case, so the lower-cased text
            // written below reads back.
            TalkBack = bool.Parse(XmlHelper.SelectSingleNode(parent, "TalkBack").InnerText);
            // int.Parse throws a FormatException on empty or non-numeric text and an
            // OverflowException beyond the Int32 range.
            DefaultTalkBackLevel = int.Parse(XmlHelper.SelectSingleNode(parent, "DefaultTalkBackLevel").InnerText);

            // Read before the monitor flags below, which follow the loaded inputs. Enum.Parse is
            // case-sensitive here, so the stored text must match the enum member name exactly, as
            // ToString writes it.
            InputChannel1 = (InputChannel)Enum.Parse(typeof(InputChannel), XmlHelper.SelectSingleNode(parent, "InputChannel1").InnerText, false);
            InputChannel2 = (InputChannel)Enum.Parse(typeof(InputChannel), XmlHelper.SelectSingleNode(parent, "InputChannel2").InnerText, false);

            // MonitorChannel1 and 2
            if (InputChannel1.IsMic())
                MonitorChannel1 = false;
            else
                MonitorChannel1 = true;

            // A microphone input is never monitored; any other input source is.
            if (InputChannel2.IsMic())
                MonitorChannel2 = false;
            else
                MonitorChannel2 = true;

            MonitorIndexLevel = int.Parse(XmlHelper.SelectSingleNode(parent, "MonitorIndexLevel").InnerText);

            Source = (SpeechSourceType)Enum.Parse(typeof(SpeechSourceType), XmlHelper.SelectSingleNode(parent, "Source").InnerText, false);

            // A missing element makes SelectSingleNode's result null, so this line and each read
            // above fail on a partial document.
            IncorrectButtonDeactivated = bool.Parse(XmlHelper.SelectSingleNode(parent, "IncorrectButtonDeactivated").InnerText);
        }

        /// <summary>
        /// Gets the settings as XML.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <returns>A new XmlElement containing the settings.</returns>
        public override System.Xml.XmlElement GetSettingsAsXml(System.Xml.XmlElement parent)
        {
            XmlHelper.AddElement(parent, "OutputChannel1", OutputChannel1.ToString());
            XmlHelper.AddElement(parent, "OutputChannel1B", OutputChannel1B.ToString());
            XmlHelper.AddElement(parent, "OutputChannel2", OutputChannel2.ToString());
            XmlHelper.AddElement(parent, "OutputChannel2B", OutputChannel2B.ToString());

            XmlHelper.AddElement(parent, "InputChannel1", InputChannel1.ToString());
            XmlHelper.AddElement(parent, "InputChannel2", InputChannel2.ToString());

            // Store the default intesities to allow double clicking
            XmlHelper.AddElement(parent, "Channel1Level", startIntensityCh1.ToString());
            XmlHelper.AddElement(parent, "Channel2Level", startIntensityCh2.ToString());
            XmlHelper.AddElement(parent, "Source", Source.ToString());
            // Booleans are written lower-case to match the usual XML spelling; bool.Parse reads
            // either case.
            XmlHelper.AddElement(parent, "IncorrectButtonDeactivated", IncorrectButtonDeactivated.ToString().ToLower());

            XmlHelper.AddElement(parent, "TalkBack", TalkBack.ToString().ToLower());
            XmlHelper.AddElement(parent, "DefaultTalkBackLevel", DefaultTalkBackLevel.ToString());

            XmlHelper.AddElement(parent, "MonitorChannel1", MonitorChannel1.ToString().ToLower());
            XmlHelper.AddElement(parent, "MonitorChannel2", MonitorChannel2.ToString().ToLower());
            XmlHelper.AddElement(parent, "MonitorIndexLevel", MonitorIndexLevel.ToString());

            // Returns the same parent that was passed in, now holding the added child elements.
            return parent;
        }
    }
}
