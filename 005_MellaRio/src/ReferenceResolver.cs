/// <summary>
/// Drops the first character of the argument text and sets the context's ahwd to "r" if it is
/// empty. It then runs ahwt and ahwr, reruns ahwt with ahwd reset to "r" when nothing remains, and
/// copies ahvw into ahwc.
/// </summary>
internal class ReferenceResolver : DelimiterScannerBase
{
  public ReferenceResolver(FormulaContext context) => this.kuk = context;

  public override ParseResult ResolveArgument(ref string text)
  {
    text = text.Substring(1);
    if (this.kuk.ahwd.Length == 0)
      this.kuk.ahwd = "r";
    this.kuk.ahwt();
    this.kuk.ahwr();
    if (text.Length < 1)
    {
      this.kuk.ahwd = "r";
      this.kuk.ahwt();
    }
    this.kuk.ahwc = this.kuk.ahvw;
    return ParseResult.Success;
  }
}
