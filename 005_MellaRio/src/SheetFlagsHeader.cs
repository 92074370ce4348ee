/// <summary>
/// Builds record 477, whose two-byte body ORs four format flags (1, 2, 4, 24) into byte 0.
/// </summary>
internal class SheetFlagsHeader : RecordBase
{
internal SheetFlagsHeader(CellFormat format)
{gkz=477;
gky=new byte[2];
 if(format.lic())
 {
  gky[0] |= 1;
 }
 if(format.lid())
  gky[0] |= 2;
 if(format.lji())
  gky[0] |= 4;
 if(format.ljj())
  gky[0] |= 24;
}
}
