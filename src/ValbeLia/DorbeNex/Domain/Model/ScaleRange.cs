using ValbeLia.IxtadorCore.Framework;
using ValbeLia.IxtadorCore.Util;

namespace ValbeLia.DorbeNex.Domain.Model
{
    /// <summary>
    /// A stored axis range, read back through the object factory under the "ScaleRange" moniker
    /// and applied with Tympanometry.SetXAxisScaleRange.
    /// </summary>
    public class ScaleRange
    {
        public const string MinimumPropertyName = "Minimum";
        public const string MaximumPropertyName = "Maximum";

        public ScaleRange(IObjectSource objectSource)
        {
            ArgumentUtil.VerifyMandatoryArgument(objectSource, "objectSource");

            double value;
            objectSource.Choose(MinimumPropertyName, out value);
            Minimum = value;
            objectSource.Choose(MaximumPropertyName, out value);
            Maximum = value;
        }

        public double Minimum { get; private set; }

        public double Maximum { get; private set; }
    }
}
