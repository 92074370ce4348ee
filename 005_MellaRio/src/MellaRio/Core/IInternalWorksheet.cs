using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core
{
	/// <summary>
	/// Written from its callers (the cell record helpers, the row and cell blocks, the XML and binary
	/// sheet readers): a worksheet as the reading and cell-storage code sees it, through casts of a
	/// sheet to this interface. <see cref="XlsWorksheet"/> implements it. Only the members whose
	/// types the part holds are written (not yet: CellRecords, DefaultPrintRowHeight, HPageBreaks,
	/// VPageBreaks, AllocatedRange, Range, Pane, ColumnInformation, InnerComments, DVTable and the
	/// row and column fitting methods).
	/// </summary>
	internal interface IInternalWorksheet
	{
		/// <summary>The rows and columns the sheet's cells span; callers widen them as cells arrive.</summary>
		int FirstRow { get; set; }
		int LastRow { get; set; }
		int FirstColumn { get; set; }
		int LastColumn { get; set; }

		IWorkbook Workbook { get; }
		XlsWorkbook ParentWorkbook { get; }
		object AppImplementation { get; }

		/// <summary>The height of rows with no height of their own, in points.</summary>
		double DefaultRowHeight { get; set; }

		/// <summary>The width of columns with no width of their own, in characters.</summary>
		double DefaultColumnWidth { get; set; }

		/// <summary>The cached results of formula cells, as the readers find them in the file.</summary>
		void SetFormulaStringValue(int row, int column, string value);
		void SetFormulaNumberValue(int row, int column, double value);
		void SetFormulaBoolValue(int row, int column, bool value);
		void SetFormulaErrorValue(int row, int column, string value);
	}
}
