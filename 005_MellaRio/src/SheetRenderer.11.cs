/*
 * Each method here styles one region of a sheet's cell grid. It walks a band of rows or columns
 * worked out from context offsets and, for every chosen cell, builds a fresh CellRecord4, sets its
 * flags and hands it with the style, an integer index and the cell's tag to
 * FormulaMerger.CopyCellFormulaIndexed. Most region limits come from the same context sums, so the
 * methods agree on where header, label and data areas begin. Several methods pick rows or columns
 * by whether a label in atra or columnLabels starts with a prefix from RecordTableEnumerator.b.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRenderer {
	private void WriteRowItems(CellStyle2 style, bool refresh) {
		int num = 7;
		// The last row touched is BaseIndex - 1 - BaseRow; with BaseIndex 5 and BaseRow 1 the
		// inner loop covers rows 1 to 3, so row 0 is never written here.
		int lastRow = context.BaseIndex - 1 - context.BaseRow;
		int startCol = context.ColumnOffset - context.EndRow;
		string name;
		string prefix;
		int row;
		int col;
		CellRecord4 formula;
		for (col = startCol; col < atri; col = col + 1) {
			// atra is indexed relative to startCol, so its entry 0 describes the first column from
			// startCol onward, not grid column 0.
			name = (string) atra[col - startCol];
			prefix = RecordTableEnumerator.b("", num);
			// A null label is skipped rather than tested, so columns without a label get no
			// styling from this method.
			if (name != null && name.StartsWith(prefix)) {
				for (row = 1; row <= lastRow; row = row + 1) {
					formula = new CellRecord4();
					// Border flags are computed from the row's place in the range 1..lastRow,
					// matching the loop bounds, so the first and last rows of the band can be told
					// apart.
					ApplyBorderFlags(formula, row, 1, lastRow);
					formula.tmf = true;
					formula.tmg = true;
					FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, col], style, formula, atrb, cellTags[row, col]);
				}
			}
		}
	}
	private void WriteColumnItems(CellStyle2 style, bool refresh) {
		int num = 9;
		// The label columns run from 0 to ColumnOffset - 1 - EndRow inclusive, and startCol in the
		// row methods is that value plus one.
		int lastCol = context.ColumnOffset - 1 - context.EndRow;
		int startRow = context.BaseIndex - context.BaseRow;
		string name;
		string prefix;
		int row;
		int col;
		CellRecord4 formula;
		for (row = startRow; row < atrh; row = row + 1) {
			name = (string) columnLabels[row - startRow];
			prefix = RecordTableEnumerator.b("", num);
			if (name != null && name.StartsWith(prefix)) {
				for (col = 0; col <= lastCol; col = col + 1) {
					formula = new CellRecord4();
					// Style flags come from the column's place in 0..lastCol, so each chosen row
					// gets edge treatment at both ends of the label area.
					ApplyStyleFlags(formula, col, 0, lastCol);
					formula.tmd = true;
					formula.tme = true;
					FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, col], style, formula, 19, cellTags[row, col]);
				}
			}
		}
	}
	private void WriteColumnHeaders(CellStyle2 style) {
		string name;
		int num = 6;
		int row;
		int col;
		CellRecord4 formula;
		int lastCol = context.ColumnOffset - 1 - context.EndRow;
		int startRow = context.BaseIndex - context.BaseRow;
		for (row = startRow; row < atrh; row = row + 1) {
			name = (string) columnLabels[row - startRow];
			// This uses the same selection and write pattern as WriteColumnItems, but with prefix
			// key 6 instead of 9, so it styles a different set of labelled rows.
			if (name != null && name.StartsWith(RecordTableEnumerator.b("", num))) {
				for (col = 0; col <= lastCol; col = col + 1) {
					formula = new CellRecord4();
					ApplyStyleFlags(formula, col, 0, lastCol);
					formula.tmd = true;
					formula.tme = true;
					FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, col], style, formula, 19, cellTags[row, col]);
				}
			}
		}
	}
	private void WriteRowSection(CellStyle2 style) {
		int startCol;
		int row;
		int col;
		CellRecord4 formula;
		// Only grid row 0 is written, and only when Headers() reports a positive count; the
		// columns run from startCol to atri - 1.
		if (context.Headers().aqtq() > 0) {
			startCol = context.ColumnOffset - context.EndRow;
			row = 0;
			for (col = startCol; col < atri; col = col + 1) {
				formula = new CellRecord4();
				ApplyStyleFlags(formula, col, startCol, atri - 1);
				formula.tmd = true;
				formula.tme = true;
				FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, col], style, formula, 22, cellTags[row, col]);
			}
		}
	}
	private void WriteColumnSection(CellStyle2 style) {
		int lastCol;
		int row;
		int col;
		CellRecord4 formula;
		// This writes the single row BaseIndex - 1 - BaseRow across the label columns, and only
		// when Footers() has at least one entry.
		if (context.Footers().aqtq() > 0) {
			lastCol = context.ColumnOffset - 1 - context.EndRow;
			row = context.BaseIndex - 1 - context.BaseRow;
			for (col = 0; col <= lastCol; col = col + 1) {
				formula = new CellRecord4();
				ApplyStyleFlags(formula, col, 0, lastCol);
				formula.tmd = true;
				formula.tme = true;
				FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, col], style, formula, 22, cellTags[row, col]);
			}
		}
	}
	private void WriteDataCells(CellStyle2 style) {
		string name;
		int[] values;
		CellRecord4 formula;
		int col;
		int row;
		int lastCol;
		int num = 13;
		// With no footer or only one, there is nothing to write and the method returns at once.
		if (context.Footers().aqtq() <= 1) {
			return;
		}
		int startRow = context.BaseIndex - context.BaseRow;
		int endRow = atrh - 1;
		// When selected, trailing rows are kept out of the loop: in Compact mode one row per
		// Groups() entry, otherwise a single row.
		if (context.IsSelected()) {
			if (mode == ContentKind2.Compact) {
				if (context.Footers().aqtq() > 1) {
					endRow -= context.Groups().aqtq();
				}
			} else {
				endRow--;
			}
		}
		for (row = startRow; row <= endRow; row = row + 1) {
			name = (string) columnLabels[row - startRow];
			if (name != null && name.StartsWith(RecordTableEnumerator.b("", num))) {
				// The prefix is cut off and the rest is split on '+' into integers; with a suffix
				// of "1" values is [1], with "1+2" it is [1, 2].
				name = name.Substring(RecordTableEnumerator.b("", num).Length);
				values = ParseInts(name.Split(new char[] {
					'+'
				}));
				// A row is written only when parsing gave a non-empty array whose first value is
				// 1; a null or empty result skips the row.
				if (values != null && values.Length != 0 && values[0] == 1) {
					formula = new CellRecord4();
					formula.tme = true;
					formula.tmf = true;
					formula.tmg = true;
					formula.tmd = true;
					lastCol = 0;
					// Only a single-value label on a row missing from nodeIndices spans the whole
					// label area; any other row gets column 0 alone, since lastCol stays 0.
					if (values.Length == 1 && !nodeIndices.Contains(row - startRow)) {
						lastCol = context.ColumnOffset - 1 - context.EndRow;
					}
					// The same record is passed for every column of the row, so all of them get
					// one set of flags.
					for (col = 0; col <= lastCol; col = col + 1) {
						FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, col], style, formula, atrb, cellTags[row, col]);
					}
				}
			}
		}
	}
	private void WriteSubtotals(CellStyle2 style) {
		int row;
		string name;
		int num = 18;
		int startCol;
		int col;
		CellRecord4 formula;
		startCol = context.ColumnOffset - context.EndRow;
		row = 0;
		// The target row is the first one after the headers: row 0 without headers, or row 2 when
		// Headers() reports 2.
		if (context.Headers().aqtq() > 0) {
			row = context.Headers().aqtq();
		}
		for (col = startCol; col < atri; col = col + 1) {
			name = (string) atra[col - startCol];
			// Unlike the methods above, this writes the columns whose label is null or does not
			// start with the prefix.
			if (name == null || !name.StartsWith(RecordTableEnumerator.b("", num))) {
				formula = new CellRecord4();
				FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, col], style, formula, 24, cellTags[row, col]);
			}
		}
	}
	private void WriteRowAndColumnCells(CellStyle2 style) {
		int num;
		int num2;
		int row;
		int col;
		CellRecord4 formula;
		// When atrg is set, the backup grid is styled first across Summaries() rows and two
		// columns, each cell with its atrk tag.
		if (atrg) {
			for (num = 0; num < context.Summaries().aqtq(); num++) {
				for (num2 = 0; num2 < 2; num2++) {
					formula = new CellRecord4();
					ApplyBorderFlags(formula, num, 0, context.Summaries().aqtq() - 1);
					ApplyStyleFlags(formula, num2, 0, 1);
					FormulaMerger.CopyCellFormulaIndexed(context.CellGridBackup[num, num2], style, formula, 0, atrk[num, num2]);
				}
			}
		}
		// Every cell of the main grid is then written, with border and style flags taken from its
		// row and column place in the full atrh by atri range.
		for (row = 0; row < atrh; row++) {
			for (col = 0; col < atri; col++) {
				formula = new CellRecord4();
				ApplyBorderFlags(formula, row, 0, atrh - 1);
				ApplyStyleFlags(formula, col, 0, atri - 1);
				FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, col], style, formula, 0, cellTags[row, col]);
			}
		}
	}
	private void WriteGridColumns(CellStyle2 style) {
		int startCol;
		CellRecord4 formula;
		// Both backup-grid writers do nothing unless atrg is set. This one covers backup column 0
		// and WriteGridRows covers column 1.
		if (!atrg) {
			return;
		}
		startCol = 0;
		while (startCol < context.Summaries().aqtq()) {
			formula = new CellRecord4();
			formula.tmf = true;
			formula.tmg = true;
			ApplyBorderFlags(formula, startCol, 0, context.Summaries().aqtq() - 1);
			FormulaMerger.CopyCellFormulaIndexed(context.CellGridBackup[startCol, 0], style, formula, 1, atrk[startCol, 0]);
			startCol++;
		}
	}
	private void WriteGridRows(CellStyle2 style) {
		int startCol;
		CellRecord4 formula;
		if (!atrg) {
			return;
		}
		startCol = 0;
		while (startCol < context.Summaries().aqtq()) {
			formula = new CellRecord4();
			formula.tmf = true;
			formula.tmg = true;
			ApplyBorderFlags(formula, startCol, 0, context.Summaries().aqtq() - 1);
			FormulaMerger.CopyCellFormulaIndexed(context.CellGridBackup[startCol, 1], style, formula, 2, atrk[startCol, 1]);
			startCol++;
		}
	}
	private void WriteRowItems(CellStyle2 firstStyle, CellStyle2 secondStyle, int firstSize, int secondSize) {
		CellRecord4 formula;
		CellRecord4 formula2;
		int offset;
		int second;
		int row;
		int col;
		// Alternating column bands are written only when get_Collapsed() is true.
		if (!context.get_Collapsed()) {
			return;
		}
		int num = firstSize + secondSize;
		int startCol = context.ColumnOffset - context.EndRow;
		int startRow = context.BaseIndex - context.BaseRow;
		for (col = startCol; col < atri; col++) {
			// Columns repeat in cycles of firstSize + secondSize; with sizes 2 and 1, offsets 0
			// and 1 take firstStyle, offset 2 gives second = 0 and takes secondStyle, and then the
			// cycle restarts.
			offset = (col - startCol) % num;
			if (offset >= 0 && offset < firstSize && firstStyle != null) {
				formula = new CellRecord4();
				ApplyStyleFlags(formula, offset, 0, firstSize - 1);
				for (row = startRow; row < atrh; row++) {
					// One record is kept for the whole column and its border flags are set again
					// for each row before each write.
					ApplyBorderFlags(formula, row, startRow, atrh - 1);
					FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, col], firstStyle, formula, 3, cellTags[row, col]);
				}
			}
			// A null style skips its band, but the cycle position still advances, so the other
			// band's columns stay in the same place.
			second = offset - firstSize;
			if (second >= 0 && second < secondSize && secondStyle != null) {
				formula2 = new CellRecord4();
				ApplyStyleFlags(formula2, second, 0, secondSize - 1);
				for (row = startRow; row < atrh; row++) {
					ApplyBorderFlags(formula2, row, startRow, atrh - 1);
					FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, col], secondStyle, formula2, 4, cellTags[row, col]);
				}
			}
		}
	}
	private void WriteColumnItems(CellStyle2 firstStyle, CellStyle2 secondStyle, int firstSize, int secondSize) {
		CellRecord4 formula;
		CellRecord4 formula2;
		int offset;
		int second;
		int row;
		int col;
		// The same banding is applied to rows, gated by get_Hidden(); the position in the cycle
		// sets the border flags and the column sets the style flags.
		if (!context.get_Hidden()) {
			return;
		}
		int num = firstSize + secondSize;
		int startCol = 0;
		int startRow = context.BaseIndex - context.BaseRow;
		for (row = startRow; row < atrh; row++) {
			// With firstSize 1 and secondSize 1, rows startRow, startRow + 2 and so on take
			// firstStyle and the rows between take secondStyle.
			offset = (row - startRow) % num;
			if (offset >= 0 && offset < firstSize && firstStyle != null) {
				formula = new CellRecord4();
				ApplyBorderFlags(formula, offset, 0, firstSize - 1);
				for (col = startCol; col < atri; col++) {
					ApplyStyleFlags(formula, col, startCol, atri - 1);
					FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, col], firstStyle, formula, 5, cellTags[row, col]);
				}
			}
			second = offset - firstSize;
			if (second >= 0 && second < secondSize && secondStyle != null) {
				formula2 = new CellRecord4();
				ApplyBorderFlags(formula2, second, 0, secondSize - 1);
				for (col = startCol; col < atri; col++) {
					ApplyStyleFlags(formula2, col, startCol, atri - 1);
					FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, col], secondStyle, formula2, 6, cellTags[row, col]);
				}
			}
		}
	}
	private void WriteTotalCells(CellStyle2 style) {
		int col;
		int row;
		int lastCol;
		CellRecord4 formula;
		// The label area is written for all rows only when get_Visible() is true and at least one
		// footer or header exists.
		if (!context.get_Visible()) {
			return;
		}
		if (context.Footers().aqtq() > 0 || context.Headers().aqtq() > 0) {
			lastCol = context.ColumnOffset - 1 - context.EndRow;
			for (row = 0; row < atrh; row++) {
				for (col = 0; col <= lastCol; col++) {
					formula = new CellRecord4();
					ApplyBorderFlags(formula, row, 0, atrh - 1);
					ApplyStyleFlags(formula, col, 0, lastCol);
					FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, col], style, formula, 8, cellTags[row, col]);
				}
			}
		}
	}
}
