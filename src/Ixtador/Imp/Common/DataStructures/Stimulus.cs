namespace Ixtador.Imp.Common.DataStructures
{
	/// <summary>
	/// The stimulus a channel of a test presents.
	/// </summary>
	public class Stimulus
	{
	}
}
