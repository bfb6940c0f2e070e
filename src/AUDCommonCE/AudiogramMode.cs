using IXTADOR.Common;

namespace AUDCommonCE
{
    /// <summary>
    /// Class that defines the mode for the type audiogram to be done. The audiogram
    /// mode shows the type of test to be performed against the subject
    /// </summary>
    public class AudiogramMode : Mode
    {
        /// <summary>
        /// Protected constructor to restrict creating objects to the ones
        /// defined below and in derived classes
        /// </summary>
        /// <param name="text"></param>
        protected AudiogramMode( string text ) : base( text ) { }

        /// <summary>
        /// Speech testing mode
        /// </summary>
        public static readonly Mode Speech = new AudiogramMode( "Speech" );
        /// <summary>
        /// Word Recognition testing mode
        /// </summary>
        public static readonly Mode PiPb = new AudiogramMode( "Speech Audiogram" );
        /// <summary>
        /// SISI testing mode
        /// </summary>
        public static readonly Mode SISITest = new AudiogramMode( "SISI" );
        /// <summary>
        /// QuickSin testing mode
        /// </summary>
        public static readonly Mode QuickSinTest = new AudiogramMode( "QuickSIN" );
        /// <summary>
        /// BkbSin testing mode
        /// </summary>
        public static readonly Mode BkbsinTest = new AudiogramMode( "BKB-SIN" );
    }

    /// <summary>
    /// Class that defines the tone mode for the audiogram to be done. The tone
    /// mode displays the type of Pure Tone test to be done
    /// </summary>
    public sealed class ToneMode : AudiogramMode
    {
        /// <summary>
        /// Private constructor to prevent creating objects that aren't the ones
        /// defined below
        /// </summary>
        /// <param name="text"></param>
        private ToneMode( string text ) : base( text ) { }

        #region Tone Modes
        /// <summary>
        /// Pure Tone audiogram is done with this mode
        /// </summary>
        public static readonly ToneMode Tone = new ToneMode( "Pure Tone" );
        /// <summary>
        /// High Frequency audiogram is done with this mode
        /// </summary>
        public static readonly ToneMode HfTone = new ToneMode( "High Frequency" );
        /// <summary>
        /// ABLB test is done with this mode
        /// </summary>
        public static readonly ToneMode ABLBTest = new ToneMode( "ABLB" );
        /// <summary>
        /// TDT audiogram is done with this mode
        /// </summary>
        public static readonly ToneMode ToneDecayTest = new ToneMode( "Tone Decay" );
        /// <summary>
        /// TEN audiogram is done with this mode
        /// </summary>
        public static readonly ToneMode TENTest = new ToneMode( "TEN" );
        #endregion
    }
}
