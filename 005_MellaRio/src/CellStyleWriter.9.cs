/*
 * Builds a sheet cell style from a GridView's font, foreground and background colors.
 * CreateStyleFromGrid takes a style from the sheet and hands its font object to WriteFontRecord.
 * WriteFontRecord converts the font size to points through ConvertUnitToPoints, using the dpi the
 * caller supplies.
 */
using System;
partial class CellStyleWriter
{
 internal static CellStyle4 CreateStyleFromGrid(Worksheet2 sheet, System.Web.UI.WebControls.GridView grid,
int dpi)
 {
  CellStyle4 style;style = sheet.agqe().tby().afnj();
WriteFontRecord(style.apbv(),grid.Font,dpi);style.apaq(grid.ForeColor);
style.apat(grid.BackColor);style.apaq(true);return style;
 }
 internal static double ConvertUnitToPoints(double baseValue,System.Web.UI.WebControls.Unit unit
,int dpi)
 {
// A result of -1 means no size. WriteFontRecord sets a size only when the result is positive, so
// -1 leaves the font size untouched.
if (unit.IsEmpty)return -1;
  switch(unit.Type)
  {
case System.Web.UI.WebControls.UnitType.Pixel:
// Pixels scale by 72 over dpi: 16 px at 96 dpi gives 16*72/96 = 12 points.
return (double)unit.Value*72.0/dpi;
case System.Web.UI.WebControls.UnitType.Em:
return -1;
case System.Web.UI.WebControls.UnitType.Ex:
return -1;
case System.Web.UI.WebControls.UnitType.Percentage:
// WriteFontRecord passes a base of 0, so a percentage font size yields 0 and no size is set.
return baseValue*unit.Value;
case System.Web.UI.WebControls.UnitType.Pica:
return unit.Value*12.0;
case System.Web.UI.WebControls.UnitType.Inch:
return (double)unit.Value*72.0;
case System.Web.UI.WebControls.UnitType.Mm:
return (double)unit.Value*72.0/25.4;
case System.Web.UI.WebControls.UnitType.Cm:
return (double)unit.Value*72.0/2.54;
case System.Web.UI.WebControls.UnitType.Point:
return unit.Value;
 }
return -1;
 }
 internal static void WriteFontRecord(CellInfo3 font,System.Web.UI.WebControls.FontInfo
fontInfo,int dpi)
 {
  font.xpf(fontInfo.Name);double baseSize=0;System.Web.UI.WebControls.FontUnit
 fontSize=fontInfo.Size;double size=ConvertUnitToPoints(baseSize,fontSize.Unit,dpi);
// Rounds to the nearest whole point: 10.5 becomes 11, 10.4 becomes 10.
if(size>0)font.xpo((int)(size+0.5));font.xpi(fontInfo.Bold);
font.xpc(fontInfo.Italic);font.xpa(fontInfo.Strikeout);if(fontInfo.Underline)
font.xpf(ValueKind4.Underline);}
}
