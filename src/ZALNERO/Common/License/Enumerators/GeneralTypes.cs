/*
 * Names general licence modules and features. Other is its only value.
 */
namespace ZALNERO.Common.License.Enumerators
{
    public enum GeneralTypes
    {
        Other
    }
}
