/*
 * Turns a Channel1 or Channel2 XML element into a ChannelCommand, and CommandFactory calls
 * CreateSubCommand once for each such element. Attributes on the element set level, present and
 * interrupt. Child elements that carry attributes go to private builders for the transducer, the
 * signal and the frequency signal. GetSignalType and GetTransducer turn attribute text into enum
 * values by exact, case-sensitive string matches, and fall back to Off and None when nothing
 * matches. No state is kept between calls, so one instance can parse any number of elements.
 */
namespace IXTADOR.RemoteAudFramework.RemoteCommands.Commands.CommandUtil
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using global::IXTADOR.RemoteAudFramework.enums;
    using ZALNERO.Common.GeneralHardware.Audiometer;

    /// <summary>
    /// This sub command factory is used to create both channel 1 and channel2.
    /// </summary>
    public class ChannelSubCommandFactory : AbstractCommandFactory
    {
        /// <summary>
        /// Creates the sub command.
        /// </summary>
        /// <param name="element">The Xelement element.</param>
        /// <returns></returns>
        public override SubCommand CreateSubCommand(XElement element)
        {
            ChannelCommand subCommand = null;
            subCommand = new ChannelCommand();

            // Only the exact name Channel1 selects channel 1; any other element name, not just
            // Channel2, gives Channel2.
            if (element.Name.ToString().Equals(global::IXTADOR.RemoteAudFramework.enums.Channel.Channel1.ToString()))
            {
                subCommand.Channel = global::IXTADOR.RemoteAudFramework.enums.Channel.Channel1;
            }
            else
            {
                subCommand.Channel = global::IXTADOR.RemoteAudFramework.enums.Channel.Channel2;
            }

            // Attributes other than level, present and interrupt are ignored, and a missing one
            // leaves its property at its default value.
            if (element.HasAttributes)
            {
                List<XAttribute> attributes = element.Attributes().ToList<XAttribute>();
                foreach (XAttribute attr in attributes)
                {
                    if (attr.Name.ToString().Equals("level"))
                    {
                        // Convert.ToInt32 throws FormatException on non-numeric text such as
                        // "40dB", so one bad level stops parsing of the whole command.
                        subCommand.level = System.Convert.ToInt32(attr.Value);
                    }
                    else if (attr.Name.ToString().Equals("present"))
                    {
                        // Convert.ToBoolean accepts "true" or "false" in any letter case and
                        // throws FormatException on anything else, including "1".
                        subCommand.present = System.Convert.ToBoolean(attr.Value);
                    }
                    else if (attr.Name.ToString().Equals("interrupt"))
                    {
                        subCommand.interrrupt = System.Convert.ToBoolean(attr.Value);
                    }
                }
            }

            if (element.HasElements)
            {
                List<XElement> elements = element.Elements().ToList<XElement>();
                foreach (XElement child in elements)
                {
                    // A child with no attributes is skipped completely, so its property stays
                    // null; CommandToXmlConverter later writes FrequencySignal and Signal only
                    // when they are non-null.
                    if (child.HasAttributes)
                    {
                        if (child.Name.ToString().Equals("Transducer"))
                        {
                            subCommand.Transducer = CreateTransducer(child);
                        }
                        else if (child.Name.ToString().Equals("Signal"))
                        {
                            subCommand.Signal = CreateSignal(child);
                        }
                        else if (child.Name.ToString().Equals("FrequencySignal"))
                        {
                            subCommand.FrequencySignal = CreateFrequency(child);
                        }
                    }
                }
            }

            return subCommand;
        }

        /// <summary>
        /// Creates the signal.
        /// </summary>
        /// <param name="ele">The ele.</param>
        /// <returns></returns>
        private Signal CreateSignal(XElement ele)
        {
            // Only the first attribute is read, whatever its name: <Signal type="Tone"/> gives
            // Tone, but if another attribute came first, its value would be parsed instead.
            return new Signal()
            {
                SignalType = this.GetSignalType(ele.FirstAttribute.Value),
            };
        }

        /// <summary>
        /// Creates the transducer.
        /// </summary>
        /// <param name="ele">The ele.</param>
        /// <returns></returns>
        private TransducerCommand CreateTransducer(XElement ele)
        {
            TransducerCommand trans = new TransducerCommand();
            List<XAttribute> attributes = ele.Attributes().ToList<XAttribute>();
            foreach (XAttribute attr in attributes)
            {
                // The type attribute sets both the raw text and the parsed enum. Every other
                // attribute, whatever its name, is stored as routing, so when there are several,
                // the last one wins.
                if (attr.Name.ToString().Equals("type"))
                {
                    trans.type = attr.Value;
                    trans.Trans = this.GetTransducer(attr.Value);
                }
                else
                {
                    trans.routing = attr.Value;
                }
            }

            return trans;
        }

        /// <summary>
        /// Creates the frequency.
        /// </summary>
        /// <param name="ele">The ele.</param>
        /// <returns></returns>
        private FrequencySignal CreateFrequency(XElement ele)
        {
            FrequencySignal freq = new FrequencySignal();
            List<XAttribute> attributes = ele.Attributes().ToList<XAttribute>();
            foreach (XAttribute attr in attributes)
            {
                if (attr.Name.ToString().Equals("type"))
                {
                    freq.Signal = this.GetSignalType(attr.Value);
                }
                else
                {
                    // Any attribute not named type is parsed as the integer frequency, so
                    // frequency="1000" gives 1000; non-numeric text throws FormatException.
                    freq.frequency = System.Convert.ToInt32(attr.Value);
                }
            }

            return freq;
        }

        /// <summary>
        /// Gets the type of the signal.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        private SignalType GetSignalType(string type)
        {
            // Off is the fallback: an unknown name, or one in a different case such as "tone",
            // returns Off instead of throwing.
            SignalType signal = SignalType.Off;
            if (type.Equals("Tone"))
            {
                signal = SignalType.Tone;
            }
            else if (type.Equals("FmTone"))
            {
                signal = SignalType.FmTone;
            }
            else if (type.Equals("PediatricNoise"))
            {
                signal = SignalType.PediatricNoise;
            }
            else if (type.Equals("NarrowBandNoise"))
            {
                signal = SignalType.NarrowBandNoise;
            }
            else if (type.Equals("SpeechNoise"))
            {
                signal = SignalType.SpeechNoise;
            }
            else if (type.Equals("WhiteNoise"))
            {
                signal = SignalType.WhiteNoise;
            }
            else if (type.Equals("WhiteNoiseSpeech"))
            {
                signal = SignalType.WhiteNoiseSpeech;
            }
            else if (type.Equals("Mic"))
            {
                signal = SignalType.Mic;
            }
            else if (type.Equals("ExternalLeft"))
            {
                signal = SignalType.ExternalLeft;
            }
            else if (type.Equals("ExternalRight"))
            {
                signal = SignalType.ExternalRight;
            }
            else if (type.Equals("WaveFileLeft"))
            {
                signal = SignalType.WaveFileLeft;
            }
            else if (type.Equals("WaveFileRight"))
            {
                signal = SignalType.WaveFileRight;
            }

            return signal;
        }

        /// <summary>
        /// Gets the transducer.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        private global::IXTADOR.Spirit.Audiometer.Enums.Transducer GetTransducer(string type)
        {
            // None is the fallback for unmatched text. These are the same strings that
            // TransducerToXmlCommandTransducer writes, for example BoneMastoid and "Bone-Mastoid",
            // so a transducer value survives a trip through XML.
            global::IXTADOR.Spirit.Audiometer.Enums.Transducer trans = global::IXTADOR.Spirit.Audiometer.Enums.Transducer.None;
            if (type.Equals("Phone"))
            {
                trans = global::IXTADOR.Spirit.Audiometer.Enums.Transducer.Phone;
            }
            else if (type.Equals("Bone-Forehead"))
            {
                trans = global::IXTADOR.Spirit.Audiometer.Enums.Transducer.BoneForehead;
            }
            else if (type.Equals("Bone-Mastoid"))
            {
                trans = global::IXTADOR.Spirit.Audiometer.Enums.Transducer.BoneMastoid;
            }
            else if (type.Equals("Insert"))
            {
                trans = global::IXTADOR.Spirit.Audiometer.Enums.Transducer.Insert;
            }
            else if (type.Equals("High Frequency Phone"))
            {
                trans = global::IXTADOR.Spirit.Audiometer.Enums.Transducer.HighFrequencyPhone;
            }
            else if (type.Equals("Speaker"))
            {
                trans = global::IXTADOR.Spirit.Audiometer.Enums.Transducer.FreeFieldSpeaker;
            }

            return trans;
        }
    }
}
