namespace ValbeLia.IxtadorAudiometry.Domain.Model
{
    /// <summary>
    /// Where a group of test frequencies belongs: the conventional range up to 8000 Hz, or the
    /// extended high range above it. None is the category of an empty group.
    /// </summary>
    public enum FrequencyCategory
    {
        None,
        Low,
        High,
    }
}
