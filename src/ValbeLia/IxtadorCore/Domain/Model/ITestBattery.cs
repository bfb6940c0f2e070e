namespace ValbeLia.IxtadorCore.Domain.Model
{
    /// <summary>
    /// The tests of one session.
    /// </summary>
    public interface ITestBattery
    {
    }
}
