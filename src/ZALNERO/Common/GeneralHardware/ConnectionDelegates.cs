/*
 * Parameterless delegates for the ConnectionLost and ConnectionEstablished events of
 * IGeneralHardware.
 */
namespace ZALNERO.Common.GeneralHardware
{
    public delegate void ConnectionLostDelegate();

    public delegate void ConnectionEstablishedDelegate();
}
