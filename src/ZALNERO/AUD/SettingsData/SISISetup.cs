using System;
using System.Xml;
using AUDCommonCE;
using AUDCommonCE.Enums;
using ZALNERO.Common.XmlTools;

namespace ZALNERO.AUD.SettingsData
{
    /// <summary>
    /// Setup Class of SISI Test.
    /// </summary>
    public class SISISetup : ICloneable
    {
        /// <summary>
        /// The logger is registered under the CommonSetup type, so SISI errors appear under that
        /// logger name.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(CommonSetup));

        private InputChannel inputChannel1;
        private OutputChannel outputChannel1;
        private InputChannel inputChannel2;
        private OutputChannel outputChannel2;
        private bool talkBack;
        private int defaultTalkBackLevel;
        private int monitorIndexLevel;
        private bool monitorChannel1;
        private bool monitorChannel2;

        /// <summary>
        /// Monitoring flags and the monitor level start at false and 0, the field defaults, until
        /// LoadSettings sets them.
        /// </summary>
        public SISISetup()
        {
            this.talkBack = false;
            this.defaultTalkBackLevel = 0;
            this.inputChannel1 = InputChannel.Mic1;
            this.inputChannel2 = InputChannel.Mic2Stereo;
            this.outputChannel1 = OutputChannel.First;
            this.outputChannel2 = OutputChannel.Second;
        }

        /// <summary>
        /// Gets or sets the input channel 1.
        /// </summary>
        /// <value>The input channel 1.</value>
        public InputChannel InputChannel1
        {
            get {	return this.inputChannel1;}
            set {	this.inputChannel1 = value;}
        }

        /// <summary>
        /// Gets or sets the output channel 1.
        /// </summary>
        /// <value>The output channel 1.</value>
        public OutputChannel OutputChannel1
        {
            get {	return this.outputChannel1;}
            set {	this.outputChannel1 = value;}
        }

        /// <summary>
        /// Gets or sets the output channel 2.
        /// </summary>
        /// <value>The output channel 2.</value>
        public OutputChannel OutputChannel2
        {
            get {	return this.outputChannel2;}
            set {	this.outputChannel2 = value;}
        }

        /// <summary>
        /// Gets or sets the input channel 2.
        /// </summary>
        /// <value>The input channel 2.</value>
        public InputChannel InputChannel2
        {
            get {	return this.inputChannel2;}
            set {	this.inputChannel2 = value;}
        }

        /// <summary>
        /// Gets or sets a value indicating whether talk back to ear buds is used.
        /// </summary>
        /// <value><c>true</c> if talk back is used; otherwise, <c>false</c>.</value>
        public bool TalkBack
        {
            get { return this.talkBack; }
            set { this.talkBack = value; }
        }

        /// <summary>
        /// Gets or sets the level of the talk back.
        /// </summary>
        /// <value>The level of the talk back.</value>
        public int DefaultTalkBackLevel
        {
            get { return this.defaultTalkBackLevel; }
            set { this.defaultTalkBackLevel = value; }
        }

        /// <summary>
        /// Gets or sets the index of the monitor level.
        /// </summary>
        /// <value>The index of the monitor level.</value>
        public int MonitorIndexLevel
        {
            get { return this.monitorIndexLevel; }
            set { this.monitorIndexLevel = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether monitor channel 1 is used.
        /// </summary>
        /// <value><c>true</c> if monitor channel 1 is used; otherwise, <c>false</c>.</value>
        public bool MonitorChannel1
        {
            get { return this.monitorChannel1; }
            set { this.monitorChannel1 = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether monitor channel 2 is used.
        /// </summary>
        /// <value><c>true</c> if monitor channel 2 is used; otherwise, <c>false</c>.</value>
        public bool MonitorChannel2
        {
            get { return this.monitorChannel2; }
            set { this.monitorChannel2 = value; }
        }

        /// <summary>
        /// Loads the settings.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public void LoadSettings(System.Xml.XmlElement parent)
        {
            try
            {
                // Every element except DefaultInputChannel2 is required; a missing one leaves
                // SelectSingleNode's result null and the read throws.
                InputChannel1 = (InputChannel)Enum.Parse(typeof(InputChannel), XmlHelper.SelectSingleNode(parent, "DefaultInputChannel1").InnerText, false);
                // Documents without DefaultInputChannel2 still load and fall back to the stereo
                // second microphone, the same value the constructor sets.
                if (XmlHelper.SelectSingleNode(parent, "DefaultInputChannel2") != null)
                    InputChannel2 = (InputChannel)Enum.Parse(typeof(InputChannel), XmlHelper.SelectSingleNode(parent, "DefaultInputChannel2").InnerText, false);
                else
                    InputChannel2 = InputChannel.Mic2Stereo;
                // Enum names must match case exactly, because the ignoreCase argument is false.
                OutputChannel1 = (OutputChannel)Enum.Parse(typeof(OutputChannel), XmlHelper.SelectSingleNode(parent, "DefaultOutputChannel1").InnerText, false);
                OutputChannel2 = (OutputChannel)Enum.Parse(typeof(OutputChannel), XmlHelper.SelectSingleNode(parent, "DefaultOutputChannel2").InnerText, false);
                // bool.Parse accepts the lower-case text that GetSettingsAsXml writes.
                TalkBack = bool.Parse(XmlHelper.SelectSingleNode(parent, "TalkBack").InnerText);
                DefaultTalkBackLevel = int.Parse(XmlHelper.SelectSingleNode(parent, "DefaultTalkBackLevel").InnerText);
                MonitorChannel1 = bool.Parse(XmlHelper.SelectSingleNode(parent, "MonitorChannel1").InnerText);
                MonitorChannel2 = bool.Parse(XmlHelper.SelectSingleNode(parent, "MonitorChannel2").InnerText);
                MonitorIndexLevel = int.Parse(XmlHelper.SelectSingleNode(parent, "MonitorIndexLevel").InnerText);
            }
            catch (Exception ex)
            {
                // Errors are logged with their cause and then rethrown, so callers still see the
                // failure. Properties set before the failing element keep their new values.
                log.Error("Error: Could not initialize Test Settings. data was invalid: " + ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the settings as XML.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <returns>A new XmlElement containing the settings.</returns>
        public System.Xml.XmlElement GetSettingsAsXml(System.Xml.XmlElement parent)
        {
            // Element names here must match those read in LoadSettings, or a saved file will not
            // reload.
            XmlHelper.AddElement(parent, "DefaultInputChannel1", InputChannel1.ToString());
            XmlHelper.AddElement(parent, "DefaultInputChannel2", InputChannel2.ToString());
            XmlHelper.AddElement(parent, "DefaultOutputChannel1", OutputChannel1.ToString());
            XmlHelper.AddElement(parent, "DefaultOutputChannel2", OutputChannel2.ToString());
            // Booleans are written lower-case; bool.Parse reads them back in any case.
            XmlHelper.AddElement(parent, "TalkBack", TalkBack.ToString().ToLower());
            XmlHelper.AddElement(parent, "DefaultTalkBackLevel", DefaultTalkBackLevel.ToString());
            XmlHelper.AddElement(parent, "MonitorChannel1", MonitorChannel1.ToString().ToLower());
            XmlHelper.AddElement(parent, "MonitorChannel2", MonitorChannel2.ToString().ToLower());
            XmlHelper.AddElement(parent, "MonitorIndexLevel", MonitorIndexLevel.ToString());

            // The caller's parent element is returned, not a new element.
            return parent;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // A shallow copy is enough because every field is a value type, so the clone shares no
            // mutable state.
            SISISetup clone = this.MemberwiseClone() as SISISetup;
            return clone;
        }
    }
}
