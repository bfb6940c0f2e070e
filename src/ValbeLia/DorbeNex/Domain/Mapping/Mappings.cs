namespace ValbeLia.DorbeNex.Domain.Mapping
{
    // Marker classes named by the Mapping attributes of the model interfaces. Each stands for the
    // stored part of one model type and carries no members.
    public sealed class TestMapping
    {
    }

    public sealed class TympanometryMapping
    {
    }

    public sealed class DiagnosticTympanometryMapping
    {
    }

    public sealed class DiagnosticLineMapping
    {
    }

    public sealed class TympanometryPeakMapping
    {
    }

    public sealed class XyPairMapping
    {
    }

    public sealed class TraceMapping
    {
    }

    public sealed class EtfShiftMapping
    {
    }

    public sealed class EtfPerforatedTympanometryMapping
    {
    }

    public sealed class ReflexThresholdTympanometryMapping
    {
    }

    public sealed class ReflexGrowthTympanometryMapping
    {
    }

    public sealed class ReflexDecayTympanometryMapping
    {
    }

    public sealed class ArltTympanometryMapping
    {
    }

    public sealed class ScreeningTympanometryMapping
    {
    }
}
