/*
 * Derives from XlsExternWorkbook without new behavior, passing constructor arguments straight
 * through.
 */
using MellaRio.Core.Spreadsheet;

internal class ExternWorkbookLink : XlsExternWorkbook
{
	internal ExternWorkbookLink(AppHost sheet, object currentSheet)
		: base(sheet, currentSheet)
	{
	}
}
