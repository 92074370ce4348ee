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
	/// <summary>Written from the members its implementations declare.</summary>
	internal interface IWorksheet
	{
		event XlsRange.CellValueChangedEventHandler CellValueChanged;

		void SaveToHtml(Stream output);

		void SaveToHtml(Stream output, HTMLOptions options);

		FormulaEngine FormulaEngine { get; set; }

		IAutoFilters AutoFilters { get; }

		IXLSRange[] Cells { get; }

		bool DisplayPageBreaks { get; set; }

		bool HasOleObjects { get; }

		int Index { get; }

		IXLSRange[] MergedCells { get; }

		INameRanges Names { get; }

		IPageSetup PageSetup { get; }

		IXLSRange AllocatedRange { get; }

		IXLSRange[] Rows { get; }

		IXLSRange[] Columns { get; }

		double DefaultRowHeight { get; set; }

		double DefaultColumnWidth { get; set; }

		XlsRange Range { get; }

		int Zoom { get; set; }

		int VerticalSplit { get; set; }

		int HorizontalSplit { get; set; }

		int FirstVisibleRow { get; set; }

		int FirstVisibleColumn { get; set; }

		int ActivePane { get; set; }

		bool IsDisplayZeros { get; set; }

		bool GridLinesVisible { get; set; }

		ExcelColors GridLineColor { get; set; }

		bool RowColumnHeadersVisible { get; set; }

		IVPageBreaks VPageBreaks { get; }

		IHPageBreaks HPageBreaks { get; }

		bool IsStringsPreserved { get; set; }

		IComments Comments { get; }

		IXLSRange this[int row, int column] { get; }

		IXLSRange this[int row, int column, int lastRow, int lastColumn] { get; }

		IXLSRange this[string name] { get; }

		IHyperLinks HyperLinks { get; }

		bool UseRangesCache { get; set; }

		int TopVisibleRow { get; set; }

		int LeftVisibleColumn { get; set; }

		bool AllocatedRangeIncludesFormatting { get; set; }

		PivotTablesCollection PivotTables { get; }

		IListObjects ListObjects { get; }

		IOleObjects OleObjects { get; }

		void Clear();

		int InsertArray(string[] array, int firstRow, int firstColumn, bool isVertical);

		int InsertArray(int[] array, int firstRow, int firstColumn, bool isVertical);

		int InsertArray(double[] array, int firstRow, int firstColumn, bool isVertical);

		int InsertArray(DateTime[] array, int firstRow, int firstColumn, bool isVertical);

		void Replace(string oldValue, double newValue);

		void Replace(string oldValue, DateTime newValue);

		void Replace(string oldValue, int[] newValue, bool isVertical);

		void Replace(string oldValue, double[] newValue, bool isVertical);

		void Replace(string oldValue, DataTable table, bool columnHeaders);

		void Replace(string oldValue, DataColumn column, bool columnHeaders);

		ExcelSheetType Type { get; }

		System.Drawing.Image SaveToImage(System.IO.Stream stream, int firstRow, int firstColumn, int lastRow, int lastColumn, System.Drawing.Imaging.EmfType emfType);

	}
}
