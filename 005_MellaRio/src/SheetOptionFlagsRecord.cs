/// <summary>
/// Builds a two-byte record of type 477 whose first byte packs four format flags as 1, 2, 4 and 24,
/// the last setting two bits.
/// </summary>
internal class SheetOptionFlagsRecord : MessageBase
{
  internal SheetOptionFlagsRecord(CellFormat8 format)
  {
    hjc = 477;
    hjb = new byte[2];
    if (format.uyk())
      hjb[0] |= 1;
    if (format.uyl())
      hjb[0] |= 2;
    if (format.uzq())
      hjb[0] |= 4;
    if (format.uzr())
      hjb[0] |= 24;
  }
}
