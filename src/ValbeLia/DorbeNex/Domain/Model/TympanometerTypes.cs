/*
 * Closed set of three tympanometer models, each created once with a moniker and display text from
 * Resources. The private constructor keeps these the only instances.
 */
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.DorbeNex.Properties;

namespace ValbeLia.DorbeNex.Domain.Model
{
	public class TympanometerTypes : Enumeration<TympanometerTypes>
	{
		public static readonly TympanometerTypes Ixtador39;
		public static readonly TympanometerTypes TympStar;
		public static readonly TympanometerTypes TympStarPro;

		static TympanometerTypes()
		{
			Ixtador39 = new TympanometerTypes("Ixtador39", Resources.Ixtador39);
			TympStar = new TympanometerTypes("TympStar", Resources.TympStar);
			TympStarPro = new TympanometerTypes("TympStarPro", Resources.TympStarProPhrase);
			// TympStar, not the first member declared, is the default.
			DefaultValue = TympStar;
		}

		private TympanometerTypes(string moniker, string linguaFranca)
			: base(moniker, linguaFranca)
		{
		}
	}
}
