namespace ValbeLia.IxtadorCore.Domain.Model
{
    /// <summary>
    /// Something that can tell whether another is of the same kind, e.g. the same test on the
    /// same ear.
    /// </summary>
    public interface IKind
    {
        bool IsSameKind(IKind other);

        string TestDescription { get; }
    }
}
