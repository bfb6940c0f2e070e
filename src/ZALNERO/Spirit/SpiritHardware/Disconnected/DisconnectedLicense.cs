/*
 * Licence stub for the disconnected state. It reports every module and feature as unlicensed
 * except general features of type Other. It accepts any key without storing it and reports an
 * empty key.
 */
using ZALNERO.Common.License;
using ZALNERO.Common.License.Enumerators;

namespace ZALNERO.Spirit.SpiritHardware.Disconnected
{
    class DisconnectedLicense : ILicense
    {
        public bool IsLicensed(Types module, Types features)
        {
            return false;
        }

        public bool SetLicenseKey(string licenseKeyParm)
        {
            // The key is discarded, but success is still reported.
            return true;
        }

        public string GetLicenseKey()
        {
            return "";
        }

        /// <summary>
        /// The module argument is ignored. Only the features value decides the result.
        /// </summary>
        public bool IsLicensedGeneral(GeneralTypes module, GeneralTypes features)
        {
            switch (features)
            {
                case GeneralTypes.Other:
                    return true;
                default:
                    return false;
            }
        }
    }
}
