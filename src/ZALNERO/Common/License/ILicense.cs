/*
 * Answers licence queries for pairs of module and feature values from Types or GeneralTypes. The
 * licence key behind them is set, with success reported as a bool, and read back as a string.
 */
using ZALNERO.Common.License.Enumerators;

namespace ZALNERO.Common.License
{
    public interface ILicense
    {
        bool IsLicensed(Types module, Types features);

        bool SetLicenseKey(string licenseKeyParm);

        string GetLicenseKey();

        bool IsLicensedGeneral(GeneralTypes module, GeneralTypes features);
    }
}
