using System;
using AUDCommonCE.Enums;
using AUDCommonCE.Properties;

namespace ZALNERO.AUD.SettingsData
{
    /// <summary>
    /// Class for saving the priority of CD dependend on testobject.
    /// </summary>
    public class WordListFavoriteData
    {
        /// <summary>
        /// Gets or sets the name of the CD. 
        /// </summary>
        /// <value>The name of the CD.</value>
        public string CdName { get; set; }

        /// <summary>
        /// Gets or sets the word list. 
        /// </summary>
        /// <value>The word list.</value>
        public string WordList { get; set; }

        /// <summary>
        /// Gets or sets the test. 
        /// </summary>
        /// <value>The test.</value>
        public IXTADORSpeechMeasurementTypes Test { get; set; }

        /// <summary>
        /// Gets the test display.
        /// </summary>
        /// <value>The test display.</value>
        public string TestDisplay
        {
            get
            {
                // Test types not listed below display as "***".
                switch (Test)
                {
                    case IXTADORSpeechMeasurementTypes.SRT: return Resources.Text_SRT;
                    case IXTADORSpeechMeasurementTypes.SDT: return Resources.Text_SDT;
                    case IXTADORSpeechMeasurementTypes.WRS: return Resources.Text_WRS;
                    case IXTADORSpeechMeasurementTypes.WRS_S: return Resources.Text_WRSS;
                    case IXTADORSpeechMeasurementTypes.WRS_M: return Resources.Text_WRSM;
                    case IXTADORSpeechMeasurementTypes.SRS: return Resources.Text_SRS;
                    case IXTADORSpeechMeasurementTypes.MCL: return Resources.Text_MCL;
                    case IXTADORSpeechMeasurementTypes.UCL: return Resources.Text_UCL;
                    default: return "***";
                }
            }
        }
        
        /// <summary>
        /// Returns a <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
        /// </returns>
        public override string ToString()
        {
            // Returns an empty string only when both the CD name and the word list are empty; a
            // single missing part still yields the separators.
            if (string.IsNullOrEmpty(CdName) && string.IsNullOrEmpty(WordList))
                return string.Empty;

            // A Test value of -1 means no test is assigned and drops the third part. Example: "CD1
            // : List2 : " followed by the SRT text.
            return CdName + " : " + WordList + (Test != IXTADORSpeechMeasurementTypes.Undefined ? " : " + TestDisplay : "");
        }
    }
}
