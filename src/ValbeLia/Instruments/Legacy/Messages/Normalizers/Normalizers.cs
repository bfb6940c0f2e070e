// Declared so that the using directives which import it resolve; it holds no types yet.
namespace ValbeLia.Instruments.Legacy.Messages.Normalizers
{
}
