using System.Collections.Generic;
using System.Linq;
using ValbeLia.IxtadorAudiometry.Domain.Model;
using ValbeLia.IxtadorCore.Domain.Model;

namespace ValbeLia.IxtadorAudiometry.Domain.ModelEntities
{
    /// <summary>
    /// A threshold test with sound, such as a pure-tone air or bone conduction test on one ear. It
    /// holds one detail for each frequency that was tested.
    /// </summary>
    public class SoundAudiometry : Audiometry
    {
        private readonly List<SoundAudiometryDetail> details = new List<SoundAudiometryDetail>();

        public SoundAudiometry()
        {
        }

        protected SoundAudiometry(SoundAudiometry other)
            : base(other)
        {
            MeasurementType = other.MeasurementType;
            ConductionType = other.ConductionType;
            Assist = other.Assist;
            Ear = other.Ear;
            TestType = other.TestType;
            BoneVibrator = other.BoneVibrator;
            Transducer = other.Transducer;
            Stimulus = other.Stimulus;
            SII = other.SII;
            details.AddRange(other.details);
        }

        public MeasurementType MeasurementType { get; set; }

        public ConductionType ConductionType { get; set; }

        public Assist Assist { get; set; }

        public Ear Ear { get; set; }

        public TestType TestType { get; set; }

        public BoneVibrator BoneVibrator { get; set; }

        public Transducer Transducer { get; set; }

        public Stimulus Stimulus { get; set; }

        /// <summary>
        /// The speech intelligibility index, or null when none was calculated.
        /// </summary>
        public double? SII { get; set; }

        /// <summary>
        /// The per-frequency results in the order they were added.
        /// </summary>
        public IList<SoundAudiometryDetail> Details
        {
            get { return details.AsReadOnly(); }
        }

        /// <summary>
        /// Null details are skipped.
        /// </summary>
        public void Add(IEnumerable<SoundAudiometryDetail> testDetails)
        {
            if (testDetails != null)
                details.AddRange(testDetails.Where(detail => detail != null));
        }

        public override string TestDescription
        {
            get { return string.Format("{0} {1} {2}", TestType, ConductionType, Ear); }
        }

        /// <summary>
        /// The same kind of test is one of the same type, conduction, measurement and assist on the
        /// same ear.
        /// </summary>
        public override bool IsSameKind(IKind other)
        {
            var that = other as SoundAudiometry;
            return that != null && Equals(Ear, that.Ear) && Equals(TestType, that.TestType) &&
                   Equals(ConductionType, that.ConductionType) && Equals(MeasurementType, that.MeasurementType) &&
                   Equals(Assist, that.Assist);
        }

        public override ITest Clone()
        {
            return new SoundAudiometry(this);
        }
    }
}
