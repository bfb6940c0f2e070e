/*
 * Builds a type-4 record: the base header, the error code fitted to 3 characters and the sub-code
 * to 4, then the checksum and CRLF tail.
 */
namespace ValbeLia.GalvoTor.Facades.TympStar
{
  using ValbeLia.Instruments.Legacy.Communication;

  public class ErrorMessage : TympStarMessageBase
  {
    private readonly int errorCode;
    private readonly int subCode;

    public ErrorMessage(int code, int subCode)
      : base(4)
    {
      this.errorCode = code;
      this.subCode = subCode;
    }

    public override string GetMessagePart()
    {
      var message = base.GetMessagePart();
      message += FormatToLength(errorCode, 3);
      message += FormatToLength(subCode, 4);
      return AddTail(message);
    }
  }
}
