/*
 * Builds a 0x99 record whose two bytes hold width*256 plus extra, rounded (width 10, extra 0 gives
 * 2560); a non-positive width leaves both bytes zero.
 */
using System;
internal class ColumnWidthRecord:RecordBase
{
 internal ColumnWidthRecord(double width,int extra)
{
fxp(
0x99);
fxl(2);
fxh=new byte[2];
if(width>0)
{
ushort value=
(ushort)Math.Floor(width * 256 + extra + 0.5);
Array.Copy(BitConverter.GetBytes(value),fxh,2);
}
}
}
