/// <summary>
/// The colours a number format names by number ([Color1] ... [Color56]) when the format source has no
/// workbook palette: the BIFF8 default palette's entries 8 to 63.
/// </summary>
internal static partial class NamedColors
{
	internal static System.Drawing.Color aorz(int number)
	{
		return MellaRio.Core.Spreadsheet.XlsWorkbook.GetDefaultPaletteColor((MellaRio.ExcelColors)(7 + number));
	}
}
