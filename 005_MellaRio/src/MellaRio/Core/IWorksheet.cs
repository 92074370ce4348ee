using MellaRio;
using MellaRio.Calculation;
using MellaRio.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;

namespace MellaRio.Core
{
	/// <summary>Written from the members its implementations declare: the members that name types not yet built; the others are in IWorksheet.Members.cs.</summary>
	internal partial interface IWorksheet
	{
		event XlsRange.CellValueChangedEventHandler CellValueChanged;

		void SaveToHtml(Stream output, HTMLOptions options);

		FormulaEngine FormulaEngine { get; set; }

		IAutoFilters AutoFilters { get; }

		IXLSRange[] Cells { get; }

		IXLSRange[] MergedCells { get; }

		INameRanges Names { get; }

		IPageSetup PageSetup { get; }

		IXLSRange AllocatedRange { get; }

		IXLSRange[] Rows { get; }

		IXLSRange[] Columns { get; }

		XlsRange Range { get; }

		IVPageBreaks VPageBreaks { get; }

		IComments Comments { get; }

		IXLSRange this[int row, int column] { get; }

		IXLSRange this[int row, int column, int lastRow, int lastColumn] { get; }

		IXLSRange this[string name] { get; }

		IHyperLinks HyperLinks { get; }

		PivotTablesCollection PivotTables { get; }

		IListObjects ListObjects { get; }

		IOleObjects OleObjects { get; }

	}
}
