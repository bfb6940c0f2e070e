/*
 * Decides whether an ordered pair of transducers requires locking. Phone, Insert and HFPhone
 * require it with one another but not with themselves. Speaker requires it with anything but
 * Speaker, so Speaker then Phone gives true while Phone then Speaker gives false.
 */
namespace IXTADOR.Spirit.Audiometer.Enums
{
    public static class TransducerExtensions
    {
        public static bool RequireLocking(this Transducer transducer1, Transducer transducer2)
        {
            switch (transducer1)
            {
                case Transducer.Phone:
                    return transducer2 == Transducer.Insert || transducer2 == Transducer.HFPhone;
                case Transducer.Insert:
                    return transducer2 == Transducer.Phone || transducer2 == Transducer.HFPhone;
                case Transducer.HFPhone:
                    return transducer2 == Transducer.Insert || transducer2 == Transducer.Phone;
                case Transducer.Speaker:
                    return transducer2 != Transducer.Speaker;
            }
            // Any other first transducer returns false.
            return false;
        }
    }
}
