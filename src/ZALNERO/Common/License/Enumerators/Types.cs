/*
 * Has no members, so its only values are the default 0 and whatever integers are cast to it.
 */
namespace ZALNERO.Common.License.Enumerators
{
    public enum Types
    {
    }
}
