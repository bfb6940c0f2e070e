namespace Ixtador.Spirit.DataStructures
{
	/// <summary>
	/// A point of a curve: X is the frequency in Hz, Y the level.
	/// </summary>
	public struct XYPoint
	{
		public XYPoint(double x, double y)
		{
			X = x;
			Y = y;
		}

		public double X { get; set; }

		public double Y { get; set; }
	}
}
