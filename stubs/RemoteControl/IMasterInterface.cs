// Stand-in for the root object of the maker's remote-control protocol: the instrument's entry
// point, from which its other interfaces are fetched.
using System;

namespace ZALNERO.Common.InterfaceRemoteControl
{
    public interface IMasterInterface
    {
        /// <summary>
        /// The interface the instrument serves for T, or null.
        /// </summary>
        T GetInterface<T>();

        /// <summary>
        /// Tells the instrument how far the PC controls it; false when it refuses.
        /// </summary>
        bool SetPcControlledMode(Enum mode);
    }
}
