/// <summary>
/// The workbook's format source as the number-format sections see it (FormatContext.Source): the workbook
/// whose palette gives the [ColorN] colours (none: the default palette), and its General format, which a
/// text section uses to write a number.
/// </summary>
partial class FormatSettings
{
	internal MellaRio.Core.Spreadsheet.XlsWorkbook workbook;

	internal CharScanner generalFormat;

	internal MellaRio.Core.Spreadsheet.XlsWorkbook oht()
	{
		return workbook;
	}

	internal CharScanner GetGeneralFormat()
	{
		return generalFormat;
	}
}
