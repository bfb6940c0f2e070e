/*
 * Holds one reflex trace point preformatted for the message: the intensity is truncated to an
 * integer in three characters, and the amplitude is scaled by 1000 and truncated in six.
 */
namespace ValbeLia.GalvoTor.Facades.TympStar
{
    public class TracePoint
    {
        internal string Intensity { get; private set; }

        internal string Amplitude { get; private set; }

        internal TracePoint(double intensity, double amplitude)
        {
            Intensity = TympStarMessageBase.FormatToLength((int)intensity, 3, ' ');
            Amplitude = TympStarMessageBase.FormatToLength((int)(amplitude * 1000), 6, ' ');
        }
    }
}
