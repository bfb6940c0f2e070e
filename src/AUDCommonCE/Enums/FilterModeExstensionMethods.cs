/*
 * Converts a FilterMode into the matching FilterType, one to one: Linear to Linear, FF_Equiv to
 * FreeField and Non_Linear to NonLinear.
 */
using System;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.Common.GeneralHardware.Audiometer;

namespace AUDCommonCE.Enums
{
    public static class FilterModeExstensionMethods
    {
        public static FilterType GetAsFilterType(this FilterMode filterMode)
        {
            switch (filterMode)
            {
                case FilterMode.Linear:
                    return FilterType.Linear;
                case FilterMode.FF_Equiv:
                    return FilterType.FreeField;
                case FilterMode.Non_Linear:
                    return FilterType.NonLinear;
            // Any other value, such as an undefined cast integer, throws rather than picking a
            // filter type.
            default:
                    throw new ArgumentOutOfRangeException("filterMode");
            }
        }
    }
}
