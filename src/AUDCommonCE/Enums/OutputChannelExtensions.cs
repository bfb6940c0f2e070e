/*
 * Translates an audiometer OutputChannel into related classifications: the ear side, the
 * conduction type, two kinds of transducer, and the matching channel on the other side. Each
 * mapping is a switch over explicit cases. Most of them throw ArgumentOutOfRangeException for a
 * channel they don't list, while GetAsTransducer falls back to Transducer.Undefined. The static
 * IsBellProduct flag is read by GetAsOutputTransducer, so it must be set before HF channels are
 * converted, and changing it affects every later caller.
 */
using System;
using ZALNERO.Common.GeneralHardware.Audiometer;
using IXTADOR.Common;
using IXTADOR.Spirit.Audiometer.Enums;

namespace AUDCommonCE.Enums
{
    /// <summary>
    /// The only state here is the static IsBellProduct property, which every caller of these
    /// extensions shares.
    /// </summary>
    public static class OutputChannelExtensions
    {

        /// <summary>
        /// Returns the EarSide for an OutputChannel.
        /// <example>
        /// <see cref="OutputChannel.Right"/> returns <see cref="EarSide.Right"/>
        /// </example>
        /// </summary>
        /// <param name="outputChannel">The outpuit channel</param>
        /// <returns>EarSide the channel belongs to, or <see cref="EarSide.None"/> if not applicable</returns>
        public static EarSide GetEarSide(this OutputChannel outputChannel)
        {
            // Channels that name no single ear return None: Undefined, the generic FF,
            // AudiometricHeadPhones and HF_HLS_Sockets. Off, Both, forehead Bone, Insert_Mask, FF3
            // and FF4 return Both.
            switch (outputChannel)
            {
                case OutputChannel.Undefined:
                    return EarSide.None;
                case OutputChannel.Right:
                    return EarSide.Right;
                case OutputChannel.Left:
                    return EarSide.Left;
                case OutputChannel.Bone_Right:
                    return EarSide.Right;
                case OutputChannel.Bone_Left:
                    return EarSide.Left;
                // Numbered speakers are sided: FF1 maps to Right and FF2 to Left. FF3 and FF4 sit
                // on neither side.
                case OutputChannel.FF1:
                    return EarSide.Right;
                case OutputChannel.FF2:
                    return EarSide.Left;
                case OutputChannel.FF3:
                    return EarSide.Both;
                case OutputChannel.FF4:
                    return EarSide.Both;
                case OutputChannel.InsertRight:
                    return EarSide.Right;
                case OutputChannel.InsertLeft:
                    return EarSide.Left;
                case OutputChannel.Insert_Mask:
                    return EarSide.Both;
                case OutputChannel.Off:
                    return EarSide.Both;
                case OutputChannel.Both:
                    return EarSide.Both;
                case OutputChannel.Bone:
                    return EarSide.Both;
                case OutputChannel.AudiometricHeadPhones:
                    return EarSide.None;
                case OutputChannel.HF_HLS_Sockets:
                    return EarSide.None;
                case OutputChannel.HF_Left:
                    return EarSide.Left;
                case OutputChannel.HF_Right:
                    return EarSide.Right;
                case OutputChannel.FF:
                    return EarSide.None;
            }
            // Reached for any channel not listed above. For example, InsertBoth is handled by
            // GetAsTransducer but not by this switch, so it throws here.
            throw new ArgumentOutOfRangeException("outputChannel");
        }

        /// <summary>
        /// Returns if they are freefield channels (speakers).
        /// </summary>
        public static bool IsFreeField(this OutputChannel outputChannel)
        {
            // Exactly the five free-field values. Every other channel, including Undefined and
            // Off, returns false.
            return (outputChannel == OutputChannel.FF) ||
                (outputChannel == OutputChannel.FF1) ||
                (outputChannel == OutputChannel.FF2) ||
                (outputChannel == OutputChannel.FF3) ||
                (outputChannel == OutputChannel.FF4);
        }

        /// <summary>
        /// Resutrns if they are bone conduction channels
        /// </summary>
        public static bool IsBone(this OutputChannel outputChannel)
        {
            // The forehead Bone channel counts as bone conduction along with the two sided bone
            // channels.
            return (outputChannel == OutputChannel.Bone) || (outputChannel == OutputChannel.Bone_Left) ||
                   (outputChannel == OutputChannel.Bone_Right);
        }

        /// <summary>
        /// Returns if they are active channels
        /// </summary>
        /// <returns>True, if it is not off, else false</returns>
        public static bool IsOn(this OutputChannel outputChannel)
        {
            // Only Off counts as inactive, so Undefined and Both both return true.
            return outputChannel != OutputChannel.Off;
        }

        /// <summary>
        /// Returns the conduction category of a channel. A value the switch doesn't list, such as
        /// InsertBoth, throws ArgumentOutOfRangeException.
        /// </summary>
        public static ConductionTypes GetConductionType(this OutputChannel outputChannel)
        {
            // Forehead Bone maps to BCForeHead, while Bone_Right and Bone_Left map to BC. All
            // three insert channels, including Insert_Mask, map to IP. Undefined, Off, Both and
            // HF_HLS_Sockets have no conduction type.
            switch (outputChannel)
            {
                case OutputChannel.Undefined:
                    return ConductionTypes.None;
                case OutputChannel.Right:
                case OutputChannel.Left:
                    return ConductionTypes.AC;
                case OutputChannel.Bone_Right:
                case OutputChannel.Bone_Left:
                    return ConductionTypes.BC;
                case OutputChannel.FF1:
                case OutputChannel.FF2:
                case OutputChannel.FF3:
                case OutputChannel.FF4:
                    return ConductionTypes.FF;
                case OutputChannel.InsertRight:
                case OutputChannel.InsertLeft:
                case OutputChannel.Insert_Mask:
                    return ConductionTypes.IP;
                case OutputChannel.Off:
                    return ConductionTypes.None;
                case OutputChannel.Both:
                    return ConductionTypes.None;
                case OutputChannel.Bone:
                    return ConductionTypes.BCForeHead;
                case OutputChannel.AudiometricHeadPhones:
                    // The unsided headphone channel still counts as air conduction, like Right and
                    // Left.
                    return ConductionTypes.AC;
                case OutputChannel.HF_HLS_Sockets:
                    return ConductionTypes.None;
                case OutputChannel.HF_Left:
                case OutputChannel.HF_Right:
                    return ConductionTypes.HiFreqPhone;
                case OutputChannel.FF:
                    return ConductionTypes.FF;
            }
            throw new ArgumentOutOfRangeException("outputChannel");
        }

        /// <summary>
        /// Returns the same kind of channel on the other side; for example, InsertRight gives
        /// InsertLeft. Channels with no listed partner throw ArgumentOutOfRangeException:
        /// Undefined, FF, Insert_Mask, Off, Both, AudiometricHeadPhones and HF_HLS_Sockets.
        /// </summary>
        public static OutputChannel GetOppesiteOutputChannel(this OutputChannel outputChannel)
        {
            switch (outputChannel)
            {
                case OutputChannel.Right:
                    return OutputChannel.Left;
                case OutputChannel.Left:
                    return OutputChannel.Right;
                case OutputChannel.Bone_Right:
                    return OutputChannel.Bone_Left;
                case OutputChannel.Bone_Left:
                    return OutputChannel.Bone_Right;
                case OutputChannel.FF1:
                    return OutputChannel.FF2;
                case OutputChannel.FF2:
                    return OutputChannel.FF1;
                // Speakers 3 and 4 map onto the sided pair: FF3 gives FF1 and FF4 gives FF2.
                // Because FF1 gives FF2, applying this twice to FF3 yields FF2.
                case OutputChannel.FF3:
                    return OutputChannel.FF1;
                case OutputChannel.FF4:
                    return OutputChannel.FF2;
                case OutputChannel.InsertRight:
                    return OutputChannel.InsertLeft;
                case OutputChannel.InsertLeft:
                    return OutputChannel.InsertRight;
                case OutputChannel.HF_Left:
                    return OutputChannel.HF_Right;
                case OutputChannel.HF_Right:
                    return OutputChannel.HF_Left;
                // Forehead bone has no side, so it returns Off rather than throwing.
                case OutputChannel.Bone:
                    return OutputChannel.Off;
            }
            throw new ArgumentOutOfRangeException("outputChannel");
        }

        /// <summary>
        /// Returns the IA output transducer id corresponding to the output channel
        /// </summary>
        public static OutputTransducer GetAsOutputTransducer(this OutputChannel outputChannel)
        {
            // Passes EarSide.Both. In that case AudiometricHeadPhones resolves to AC_Right and
            // HF_HLS_Sockets to the right-hand transducer, because those cases pick the left one
            // only when earSide is Left.
            return outputChannel.GetAsOutputTransducer(EarSide.Both);
        }


        /// <summary>
        /// Is this for a BELL audiometer product?
        /// </summary>
        public static bool IsBellProduct
        {
            // Defaults to false until set. Every HF conversion in GetAsOutputTransducer reads it.
            get;
            set;
        }

        /// <summary>
        /// Returns the IA output transducer id corresponding to the output channel
        /// </summary>
        public static OutputTransducer GetAsOutputTransducer(this OutputChannel outputChannel, EarSide earSide)
        {
            // Both sided bone channels give the same BC_Bilat transducer. Undefined, Off and Both
            // all give Sypass. The generic FF and InsertBoth are not listed, so they throw.
            switch (outputChannel)
            {
                case OutputChannel.Undefined:
                    return OutputTransducer.Sypass;
                case OutputChannel.Right:
                    return OutputTransducer.AC_Right;
                case OutputChannel.Left:
                    return OutputTransducer.AC_Left;
                case OutputChannel.Bone_Right:
                    return OutputTransducer.BC_Bilat;
                case OutputChannel.Bone_Left:
                    return OutputTransducer.BC_Bilat;
                case OutputChannel.FF1:
                    return OutputTransducer.Speaker_Right;
                case OutputChannel.FF2:
                    return OutputTransducer.Speaker_Left;
                case OutputChannel.FF3:
                    return OutputTransducer.Speaker3;
                case OutputChannel.FF4:
                    return OutputTransducer.Speaker4;
                case OutputChannel.InsertRight:
                    return OutputTransducer.Insert_Right;
                case OutputChannel.InsertLeft:
                    return OutputTransducer.Insert_Left;
                case OutputChannel.Insert_Mask:
                    return OutputTransducer.Insert_Mask;
                case OutputChannel.HF_Left:
                    // For a Bell product, HF channels map to the ordinary AC transducers. For
                    // example, HF_Left gives AC_Left when IsBellProduct is true and HF_AC_Left
                    // otherwise.
                    return IsBellProduct ? OutputTransducer.AC_Left : OutputTransducer.HF_AC_Left;
                case OutputChannel.HF_Right:
                    return IsBellProduct ? OutputTransducer.AC_Right : OutputTransducer.HF_AC_Right;
                case OutputChannel.Off:
                    return OutputTransducer.Sypass;
                case OutputChannel.Both:
                    return OutputTransducer.Sypass;
                case OutputChannel.Bone:
                    return OutputTransducer.Bone_Hammerle;
                case OutputChannel.AudiometricHeadPhones:
                    // Only EarSide.Left selects the left phone. Right, Both and None all give
                    // AC_Right.
                    return earSide == EarSide.Left ? OutputTransducer.AC_Left : OutputTransducer.AC_Right;
                case OutputChannel.HF_HLS_Sockets:
                    // Both candidates are chosen from IsBellProduct first, then earSide picks one
                    // the same way as for AudiometricHeadPhones. For example, IsBellProduct false
                    // with earSide Left gives HF_AC_Left.
                    var left = IsBellProduct ? OutputTransducer.AC_Left : OutputTransducer.HF_AC_Left;
                    var right = IsBellProduct ? OutputTransducer.AC_Right : OutputTransducer.HF_AC_Right;
                    return earSide == EarSide.Left ? left : right;
            }
            throw new ArgumentOutOfRangeException("outputChannel");
        }


        /// <summary>
        /// Return <see cref="Transducer"/> representation of this <see cref="OutputChannel"/>
        /// </summary>
        public static Transducer GetAsTransducer(this OutputChannel outputChannel)
        {
            // Groups channels by hardware type regardless of side. Forehead Bone becomes
            // BoneForehead, while the sided bone channels become Bone.
            switch (outputChannel)
            {
                case OutputChannel.Right:
                case OutputChannel.Left:
                    return Transducer.Phone;
                case OutputChannel.Bone:
                    return Transducer.BoneForehead;
                case OutputChannel.Bone_Right:
                case OutputChannel.Bone_Left:
                    return Transducer.Bone;
                case OutputChannel.FF1:
                case OutputChannel.FF2:
                case OutputChannel.FF:
                case OutputChannel.FF3:
                case OutputChannel.FF4:
                    return Transducer.Speaker;
                case OutputChannel.InsertRight:
                case OutputChannel.InsertLeft:
                case OutputChannel.InsertBoth:
                    return Transducer.Insert;
                case OutputChannel.HF_HLS_Sockets:
                case OutputChannel.HF_Left:
                case OutputChannel.HF_Right:
                 return Transducer.HFPhone;
                // Insert_Mask gives Undefined here, although GetConductionType classes it as IP.
                case OutputChannel.Insert_Mask:
                case OutputChannel.Off:
                case OutputChannel.Both:
                case OutputChannel.AudiometricHeadPhones:
                    return Transducer.Undefined;
            }
            // Any channel not listed, including Undefined, returns Undefined. Unlike the other
            // switches, this method doesn't throw for an unknown value.
            return Transducer.Undefined; 
        }
    }
}
