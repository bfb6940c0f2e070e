/*
 * Shared base for TympStar record messages. It holds the code tables that turn domain enums into
 * the single characters or numbers of the wire format, the fixed-width formatting helpers, and the
 * record header and checksum tail. Each instance takes the next value of a static sequence counter
 * when constructed, so message numbers follow construction order. A subclass such as ErrorMessage
 * calls the base GetMessagePart for the header, appends its fields, then passes the whole string
 * to AddTail. Table lookups that miss return the default value: '\0' for characters and 0 for
 * numbers.
 */
namespace ValbeLia.GalvoTor.Facades.TympStar
{
  using System;
  using System.Linq;
  using System.Text;

  using ValbeLia.IxtadorCore.Util;
  using ValbeLia.DorbeNex.Domain.Model;
  using ValbeLia.Instruments.Legacy.Communication;
  using ValbeLia.Instruments.Tympanometers.TympStarPro.Xml;
  using Stimulus = ValbeLia.Instruments.Tympanometers.TympStarPro.Xml.Stimulus;

  public class TympStarMessageBase
  {
    #region Constants

    /// <summary>
    /// First character of every record header.
    /// </summary>
    private const char StarOfRecord = '|';

    /// <summary>
    /// Maps each admittance status to its one-character code; ReflexDecayLine reads it directly.
    /// </summary>
    public static readonly Tuple<AdmittanceStatus, char>[] AdmittanceMapper = new[]
                                                                                {
                                                                                  new Tuple<AdmittanceStatus, char>(AdmittanceStatus.Y, '0'), 
                                                                                  new Tuple<AdmittanceStatus, char>(AdmittanceStatus.B, '1'), 
                                                                                  new Tuple<AdmittanceStatus, char>(AdmittanceStatus.G, '2'), 
                                                                                  new Tuple<AdmittanceStatus, char>(AdmittanceStatus.Bg, '3')
                                                                                }; 
    #endregion Constants

    /// <summary>
    /// Pairs each Admittance enum member with the AdmittanceStatus member of the same name.
    /// </summary>
    public static readonly Tuple<Admittance, AdmittanceStatus>[] AdmittanceStatusMapper = new[] 
                                                                                            {
                                                                                              new Tuple<Admittance, AdmittanceStatus>(Admittance.Y, AdmittanceStatus.Y), 
                                                                                              new Tuple<Admittance, AdmittanceStatus>(Admittance.B, AdmittanceStatus.B), 
                                                                                              new Tuple<Admittance, AdmittanceStatus>(Admittance.G, AdmittanceStatus.G), 
                                                                                              new Tuple<Admittance, AdmittanceStatus>(Admittance.Bg, AdmittanceStatus.Bg)
                                                                                            };

    /// <summary>
    /// Shared by all instances and subclasses; the constructor advances it once per constructed
    /// instance.
    /// </summary>
    private static short SequenceNumber;

    private readonly short mySequencNumber;
    
    private static readonly Tuple<ProbeToneFrequency, short>[] ProbeToneFrequencyMapper = new[]
                                                                                        {
                                                                                          new Tuple<ProbeToneFrequency, short>(ProbeToneFrequency.Hz226, 0), 
                                                                                          new Tuple<ProbeToneFrequency, short>(ProbeToneFrequency.Hz1000, 1), 
                                                                                          new Tuple<ProbeToneFrequency, short>(ProbeToneFrequency.Hz678, 2)
                                                                                        };

    /// <summary>
    /// An unmapped frequency returns 0, which is also the code for 226 Hz.
    /// </summary>
    protected static short GetProbeTone(ProbeToneFrequency probeTone)
    {
      return ProbeToneFrequencyMapper.Where(tuple => Object.Equals(tuple.Item1, probeTone)).Select(tuple => tuple.Item2).FirstOrDefault();
    }

    /// <summary>
    /// No stimulus maps to '8'. Stimuli that are not listed, such as AcousticThreshold, map to
    /// '\0'.
    /// </summary>
    private static readonly Tuple<Stimulus, char>[] ActivatorStimulusMapper = new[]
                                                                                {
                                                                                  new Tuple<Stimulus, char>(Stimulus.Click, '0'), 
                                                                                  new Tuple<Stimulus, char>(Stimulus.Hz500, '1'), 
                                                                                  new Tuple<Stimulus, char>(Stimulus.Hz1000, '2'), 
                                                                                  new Tuple<Stimulus, char>(Stimulus.Hz2000, '3'), 
                                                                                  new Tuple<Stimulus, char>(Stimulus.Hz4000, '4'), 
                                                                                  new Tuple<Stimulus, char>(Stimulus.Hz75, '5'), 
                                                                                  new Tuple<Stimulus, char>(Stimulus.Hz90, '6'), 
                                                                                  new Tuple<Stimulus, char>(Stimulus.HighPass, '7'), 
                                                                                  new Tuple<Stimulus, char>(Stimulus.Broadband, '9')
                                                                                };

    /// <summary>
    /// Hz500 and HighPass share the code '0'.
    /// </summary>
    private static readonly Tuple<Stimulus, char>[] ScreenerActivatorStimulusMapper = new[]
                                                                                {
                                                                                  new Tuple<Stimulus, char>(Stimulus.Hz500, '0'), 
                                                                                  new Tuple<Stimulus, char>(Stimulus.Hz1000, '1'), 
                                                                                  new Tuple<Stimulus, char>(Stimulus.Hz2000, '2'), 
                                                                                  new Tuple<Stimulus, char>(Stimulus.Hz4000, '3'), 
                                                                                  new Tuple<Stimulus, char>(Stimulus.HighPass, '0')
                                                                                };



    /// <summary>
    /// The constructor always overwrites this initializer.
    /// </summary>
    private readonly short recordType = 1;

    /// <summary>
    /// UnknownEar yields '0', Left '1' and Right '2'; any other ear yields '\0'.
    /// </summary>
    private static readonly Tuple<StimulusEar, char>[] StimulusEarMapper = new[]
                                                                             {
                                                                               new Tuple<StimulusEar, char>(StimulusEar.UnknownEar, '0'), 
                                                                               new Tuple<StimulusEar, char>(StimulusEar.Left, '1'), 
                                                                               new Tuple<StimulusEar, char>(StimulusEar.Right, '2')
                                                                             };

    /// <summary>
    /// The sequence runs 1 to 99 and then wraps to 0. From 99 the increment reaches 100, which
    /// exceeds 99 and resets the counter to 0, so the message after that gets 1.
    /// </summary>
    protected TympStarMessageBase(short recordType)
    {
      if (++SequenceNumber > 99)
      {
        SequenceNumber = 0;
      }

      this.mySequencNumber = SequenceNumber;
      this.recordType = recordType;
    }

    public static char GetActivatorStimulus(Stimulus stimulus)
    {
      return ActivatorStimulusMapper.Where(tuple => Object.Equals(tuple.Item1, stimulus)).Select(tuple => tuple.Item2).FirstOrDefault();
    }

    public static char GetScreenerActivatorStimulus(Stimulus stimulus)
    {
      return ScreenerActivatorStimulusMapper.Where(tuple => Object.Equals(tuple.Item1, stimulus)).Select(tuple => tuple.Item2).FirstOrDefault();
    }

    public static char GetStimulusEarStatus(StimulusEar stimulusEar)
    {
      return StimulusEarMapper.Where(tuple => Object.Equals(tuple.Item1, stimulusEar)).Select(tuple => tuple.Item2).FirstOrDefault();
    }

    public virtual string GetMessagePart()
    {
      // The record type is not padded, while the sequence always has two digits: type 4 with
      // sequence 7 gives "|407".
      return string.Format("{0}{1}{2:D2}", StarOfRecord, this.recordType, mySequencNumber);
    }

    protected static string AddTail(string message)
    {
      // The checksum covers the header and all fields, so AddTail must be called last on the
      // complete message; text appended afterwards is not covered.
      message += ChecksumAlgorithms.CalculateArithmeticSumChecksum(Encoding.ASCII.GetBytes(message)).ToString("X2");
      message += "\r\n";

      return message;
    }

    protected static string ConvertToHexString(short value, int totalLength)
    {
      // Produces uppercase hexadecimal zero-padded to at least totalLength digits: 26 with length
      // 4 gives "001A".
      return value.ToString(string.Format("X{0}", totalLength));
    }

    /// <summary>
    /// A missing or NaN value fills the whole field with filler, so null at width 6 with '-' gives
    /// "------". A real value is right-aligned with spaces instead.
    /// </summary>
    public static string FormatToLength(double? value, int totalLength, char filler)
    {
      if (value.HasValue && !double.IsNaN(value.Value))
      {
        // value.Value is a plain double, so this call resolves to the generic overload rather than
        // recursing.
        return FormatToLength(value.Value, totalLength, ' ');
      }

      // Formats the single filler character and pads it with itself to totalLength.
      return FormatToLength(filler, totalLength, filler);
    }

    public static string FormatToLength<T>(T value, int totalLength, char filler = ' ')
    {
      // Right-aligns the ToString text and cuts from the right when it is too long: 5 at width 3
      // gives "  5", and 12345 gives "123". Doubles are formatted with the current culture.
      return value.ToString().PadLeft(totalLength, filler).Substring(0, totalLength);
    }

    public static string FormatPadRight(string value, int totalLengtih)
    {
      if (value == null)
      {
        value = string.Empty;
      }

      // Left-aligns with spaces and truncates; null gives an all-space field.
      return value.PadRight(totalLengtih).Substring(0, totalLengtih);
    }

    public static string FormatPadLeft(string value, int totalLengtih)
    {
      if (value == null)
      {
        value = string.Empty;
      }

      // Right-aligns with spaces and truncates, so "NA" at width 5 gives "   NA".
      return value.PadLeft(totalLengtih).Substring(0, totalLengtih);
    }
  }
}
