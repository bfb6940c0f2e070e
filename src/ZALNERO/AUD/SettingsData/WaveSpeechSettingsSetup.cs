/*
 * Holds the settings for a wave speech exercise and moves them to and from XML. The constructor
 * sets defaults, LoadSettings overwrites them from child elements of a given element, and
 * GetSettingsAsXml appends the same elements under the same names. Enums are written with ToString
 * and read back with Enum.Parse, so the two methods round-trip. Clone gives an independent copy
 * because every property is a string or a value type.
 */
using System;
using System.Globalization;
using System.Xml;
using AUDCommonCE.Enums;
using ZALNERO.Common.XmlTools;
using log4net;

namespace ZALNERO.AUD.SettingsData
{
    public class WaveSpeechSettingsSetup : ICloneable
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof (CommonSetup));

        /// <summary>
        /// Defaults apply until LoadSettings runs; the two optional flags keep false even when
        /// LoadSettings finds no element for them.
        /// </summary>
        public WaveSpeechSettingsSetup()
        {
            WaveFolder = "";
            WaveSpeechRunningMode = WaveSpeechRunningMode.WaitForAnswar;
            SecondsWaitForAnswar = 5;
            SecondsBeforePlayingNextWord = 0;
            DefaultSpeechType = WaveSpeechType.SingleWord;
            DefaultSpeechSyllabicType = WaveSpeechSyllabicTypes.TrueWord;
            IsAnswerCorrectIfAnswerTimeIsExceeded = false;
            ScoreIfAnswerTimeIsExceeded = false;
            AutoAdvanceOnScore = false;
        }

        public string WaveFolder { get; set; }
        public WaveSpeechRunningMode WaveSpeechRunningMode { get; set; }
        public int SecondsWaitForAnswar { get; set; }
        public int SecondsBeforePlayingNextWord { get; set; }
        public WaveSpeechSyllabicTypes DefaultSpeechSyllabicType { get; set; }
        public WaveSpeechType DefaultSpeechType { get; set; }
        public bool IsAnswerCorrectIfAnswerTimeIsExceeded { get; set; }
        public bool ScoreIfAnswerTimeIsExceeded { get; set; }
        public bool AutoAdvanceOnScore { get; set; }

        /// <summary>
        /// The first seven elements are required: if a lookup yields null, reading InnerText
        /// throws, as does any text that fails to parse.
        /// </summary>
        public void LoadSettings(XmlElement parent)
        {
            try
            {
                WaveFolder = XmlHelper.SelectSingleNode(parent, "WaveFolder").InnerText;
                // Enum.Parse is case-sensitive here, so the text must match a member name exactly,
                // e.g. the output of WaveSpeechRunningMode.ToString().
                WaveSpeechRunningMode = (WaveSpeechRunningMode)Enum.Parse(typeof(WaveSpeechRunningMode), XmlHelper.SelectSingleNode(parent, "WaveSpeechRunningMode").InnerText, false);
                SecondsWaitForAnswar = int.Parse(XmlHelper.SelectSingleNode(parent, "SecondsWaitForAnswar").InnerText);
                SecondsBeforePlayingNextWord = int.Parse(XmlHelper.SelectSingleNode(parent, "SecondsBeforePlayingNextWord").InnerText);
                DefaultSpeechType = (WaveSpeechType) Enum.Parse(typeof(WaveSpeechType), XmlHelper.SelectSingleNode(parent, "DefaultSpeechType").InnerText, false);
                DefaultSpeechSyllabicType = (WaveSpeechSyllabicTypes) Enum.Parse(typeof(WaveSpeechSyllabicTypes), XmlHelper.SelectSingleNode(parent, "DefaultSpeechSyllabicType").InnerText, false);
                IsAnswerCorrectIfAnswerTimeIsExceeded = Boolean.Parse(XmlHelper.SelectSingleNode(parent, "IsAnswerCorrectIfAnswerTimeIsExceeded").InnerText);
                // ScoreIfAnswerTimeIsExceeded and AutoAdvanceOnScore may be absent, which lets XML
                // without them still load, with false as their value.
                XmlElement node = XmlHelper.SelectSingleNode(parent, "ScoreIfAnswerTimeIsExceeded");
                ScoreIfAnswerTimeIsExceeded = node == null ? false : Boolean.Parse(node.InnerText);
                node = XmlHelper.SelectSingleNode(parent, "AutoAdvanceOnScore");
                AutoAdvanceOnScore = node == null ? false : Boolean.Parse(node.InnerText);
            }
            catch (Exception ex)
            {
                Log.Error("Error: Could not initialize Test Settings. data was invalid: " + ex.Message, ex);
                // Properties assigned before the failing element keep their new values; throw;
                // rethrows with the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Appends one child per property to parent and returns that same element.
        /// </summary>
        public XmlElement GetSettingsAsXml(XmlElement parent)
        {
            XmlHelper.AddElement(parent, "WaveFolder", WaveFolder);
            XmlHelper.AddElement(parent, "WaveSpeechRunningMode", WaveSpeechRunningMode.ToString());
            XmlHelper.AddElement(parent, "SecondsWaitForAnswar", SecondsWaitForAnswar.ToString(CultureInfo.InvariantCulture));
            XmlHelper.AddElement(parent, "SecondsBeforePlayingNextWord", SecondsBeforePlayingNextWord.ToString(CultureInfo.InvariantCulture));
            XmlHelper.AddElement(parent, "DefaultSpeechType", DefaultSpeechType.ToString());
            XmlHelper.AddElement(parent, "DefaultSpeechSyllabicType", DefaultSpeechSyllabicType.ToString());
            // Boolean.ToString gives "True" or "False"; the lowercase form still parses, because
            // Boolean.Parse ignores case.
            XmlHelper.AddElement(parent, "IsAnswerCorrectIfAnswerTimeIsExceeded", IsAnswerCorrectIfAnswerTimeIsExceeded.ToString().ToLower());
            XmlHelper.AddElement(parent, "ScoreIfAnswerTimeIsExceeded", ScoreIfAnswerTimeIsExceeded.ToString().ToLower());
            XmlHelper.AddElement(parent, "AutoAdvanceOnScore", AutoAdvanceOnScore.ToString().ToLower());

            return parent;
        }

        public object Clone()
        {
            // A shallow copy is enough, because strings are immutable and the other members are
            // values.
            var s = MemberwiseClone() as WaveSpeechSettingsSetup;
            return s;
        }
    }
}
