/*
 * Holds one channel's settings, either parsed from a command or filled from device state for a
 * query reply; the nullable present and interrupt values let a missing attribute be told apart
 * from false.
 */
using System;
using IXTADOR.RemoteAudFramework.enums;
using System.Xml;
using System.Xml.Serialization;

namespace IXTADOR.RemoteAudFramework.RemoteCommands.Commands
{
    public class ChannelCommand : SubCommand
    {
        /// <summary>
        /// Int16.MinValue, -32768, marks an omitted level; the invoker changes intensity only for
        /// values above it.
        /// </summary>
        public const int UnsetLevel = Int16.MinValue;

        public ChannelCommand()
        {
            level = UnsetLevel;
        }

        public enums.Channel Channel { get; set; }

        [XmlAttribute("interrrupt")]
        public bool? interrrupt { get; set; }

        [XmlAttribute("present")]
        public bool? present { get; set; }

        [XmlAttribute("level")]
        public int level { get; set; }

        [XmlAttribute("MaxLevelOut")]
        public int MaxLevelOut { get; set; }

        [XmlElement("Transducer")]
        public TransducerCommand Transducer { get; set; }

        [XmlElement("Signal")]
        public Signal Signal { get; set; }

        [XmlElement("FrequencySignal")]
        public FrequencySignal FrequencySignal { get; set; }

    }
}
