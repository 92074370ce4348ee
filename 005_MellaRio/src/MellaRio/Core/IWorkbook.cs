namespace MellaRio.Core
{
	/// <summary>
	/// Written from its callers (the formula parser and ptg classes, the XML readers and writers): the
	/// workbook as they see it. <see cref="MellaRio.Core.Spreadsheet.XlsWorkbook"/> implements it.
	/// Only the members whose types the part holds are written.
	/// </summary>
	internal interface IWorkbook
	{
		/// <summary>The number of rows a sheet of this file format can hold.</summary>
		int MaxRowCount { get; }

		/// <summary>The number of columns a sheet of this file format can hold.</summary>
		int MaxColumnCount { get; }

		ExcelVersion Version { get; set; }

		/// <summary>True while the workbook is being read from a file.</summary>
		bool Loading { get; }

		bool ThrowOnUnknownNames { get; set; }

		/// <summary>The colour of a palette entry of this workbook.</summary>
		System.Drawing.Color GetPaletteColor(ExcelColors color);
	}
}
