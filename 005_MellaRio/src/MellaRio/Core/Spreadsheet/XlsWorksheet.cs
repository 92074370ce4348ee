using System;
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet
{
	/// <summary>
	/// Written from its callers (no file of the fragment holds it under any name): a worksheet of the
	/// model. It keeps the cached results of its formula cells, the rows and columns they span
	/// (one-based; -1 while the sheet is empty), its column widths, and its view
	/// settings (as the readers set them). Only the members whose types the part holds are written.
	/// </summary>
	internal class XlsWorksheet : XlsWorksheetBase, IInternalWorksheet
	{
		// The widest digit of the default font (11-point Calibri) in pixels, which column widths count in.
		private const int MaxDigitWidth = 7;

		private readonly Dictionary<long, object> formulaValues = new Dictionary<long, object>();
		private readonly Dictionary<int, double> columnWidths = new Dictionary<int, double>();

		internal XlsWorksheet(XlsWorkbook book, string name)
			: base(book, name)
		{
			FirstRow = FirstColumn = LastRow = LastColumn = -1;
			DefaultRowHeight = 15;
			DefaultColumnWidth = 8.43;
			BaseColumnWidth = 8;
			Zoom = 100;
		}

		public int FirstRow { get; set; }
		public int LastRow { get; set; }
		public int FirstColumn { get; set; }
		public int LastColumn { get; set; }

		/// <summary>The height of rows with no height of their own, in points.</summary>
		public double DefaultRowHeight { get; set; }

		/// <summary>The width of columns with no width of their own, in characters.</summary>
		public double DefaultColumnWidth { get; set; }

		public int BaseColumnWidth { get; set; }

		public int Zoom { get; set; }

		// The sheet view and sheet format settings the readers set and the writers read back.
		public int ZoomScaleNormal { get; set; }
		public int ZoomScalePageBreakView { get; set; }
		public bool DisplayPageBreaks { get; set; }
		public bool IsRightToLeft { get; set; }
		public ExcelColors TabKnownColor { get; set; }
		public int FirstVisibleRow { get; set; }
		public int FirstVisibleColumn { get; set; }
		public int VerticalSplit { get; set; }
		public int HorizontalSplit { get; set; }
		public int ActivePane { get; set; }
		public int OutlineLevelRow { get; set; }
		public int OutlineLevelColumn { get; set; }
		public bool IsThickTop { get; set; }
		public bool IsThickBottom { get; set; }
		public bool CustomHeight { get; set; }

		public void SetFormulaStringValue(int row, int column, string value) { SetFormulaValue(row, column, value); }
		public void SetFormulaNumberValue(int row, int column, double value) { SetFormulaValue(row, column, value); }
		public void SetFormulaBoolValue(int row, int column, bool value) { SetFormulaValue(row, column, value); }
		public void SetFormulaErrorValue(int row, int column, string value) { SetFormulaValue(row, column, value); }

		private void SetFormulaValue(int row, int column, object value)
		{
			formulaValues[Key(row, column)] = value;
			Extend(row, column);
			IsSaved = false;
		}

		private static long Key(int row, int column)
		{
			return ((long)row << 32) | (uint)column;
		}

		private void Extend(int row, int column)
		{
			if (FirstRow < 0 || row < FirstRow) FirstRow = row;
			if (row > LastRow) LastRow = row;
			if (FirstColumn < 0 || column < FirstColumn) FirstColumn = column;
			if (column > LastColumn) LastColumn = column;
		}

		/// <summary>The row's height in points (no caller sets a row's own height yet: the default).</summary>
		public double GetRowHeight(int row)
		{
			return DefaultRowHeight;
		}

		/// <summary>The column's own width in characters, or the default width.</summary>
		public double GetColumnWidth(int column)
		{
			double width;
			return columnWidths.TryGetValue(column, out width) ? width : DefaultColumnWidth;
		}

		public void SetColumnWidth(int column, double width)
		{
			columnWidths[column] = width;
		}

		/// <summary>Points at 96 dots per inch.</summary>
		public int GetRowHeightPixels(int row)
		{
			return (int)Math.Round(GetRowHeight(row) * 96 / 72);
		}

		public int GetColumnWidthPixels(int column)
		{
			return ColumnWidthToPixels(GetColumnWidth(column));
		}

		/// <summary>A width in characters as pixels: whole widths of the widest digit, rounded as
		/// Office Open XML gives it.</summary>
		public int ColumnWidthToPixels(double width)
		{
			return (int)Math.Truncate((256 * width + Math.Truncate(128.0 / MaxDigitWidth)) / 256 * MaxDigitWidth);
		}
	}
}
