using System.Drawing;

namespace MellaRio.Core.Spreadsheet
{
	/// <summary>The colour a number format names as [ColorN] (1 to 56): this workbook's palette entry 7 + N.</summary>
	partial class XlsWorkbook
	{
		internal Color __n5feceb66ffc86f38d952786c(int number)
		{
			return GetPaletteColor((MellaRio.ExcelColors)(7 + number));
		}
	}
}
