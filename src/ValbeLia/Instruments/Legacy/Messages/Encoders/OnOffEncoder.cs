/*
 * Shared one-character encoder that maps '0' to Off and '1' to On; the private constructor stops
 * other code creating more.
 */
using ValbeLia.IxtadorCore.Domain.Communication;
using ValbeLia.IxtadorCore.Domain.Model;

namespace ValbeLia.Instruments.Legacy.Messages.Encoders
{
	public sealed class OnOffEncoder : OneCharEncoder<OnOff>
	{
		static OnOffEncoder()
		{
			Instance = new OnOffEncoder();
			Instance.Add('0', OnOff.Off);
			Instance.Add('1', OnOff.On);
		}

		private OnOffEncoder()
		{
		}

		public static readonly OnOffEncoder Instance;
	}
}
