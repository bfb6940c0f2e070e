/*
 * Pairs an intensity with a frequency. The constructor takes intensity first, and both values stay
 * settable.
 */
namespace AUDCommonCE
{
    public class MaxLevelItem
    {
        public double Intensity { get; set; }

        public double Frequency { get; set; }

        public MaxLevelItem(double intensity,double frequency)
        {
            Intensity = intensity;
            Frequency = frequency;
        }
    }

}
