/*
 * Provides search and structural-edit operations over a sheet's row store `agpr`, owned by the
 * sheet `agps`. The forward searches resume after an `after` cell by turning it into a row index
 * and a cell index with `agpr.wdc`, then walk rows and cells by index. The backward searches scan
 * rows from last to first. Each public edit method calls `Book().tdi().afoo()` first, updates the
 * row store, and then goes through `WriteRangeCells`, which moves the cursor and passes the same
 * bounds, count and kind on to the sheet's other components.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet.Collections
{
	internal partial class RecordTable3 : IEnumerable
	{
		public Cell4 SearchCells(string text, Cell4 after, bool matchCase)
		{
			// Case-insensitive matching upper-cases both the search text and each cell's text, so
			// "ab" matches a cell reading "xAbx".
			if (!matchCase)
			{
				text = text.ToUpper();
			}
			int startRow = 0;
			// A start cell of -1 makes the first scanned row begin at cell 0 once 1 is added
			// below.
			int startCell = -1;
			if (after != null)
			{
				this.agpr.wdc(after.uax(), after.ube(), out startRow, out startCell);
			}
			for (int rowIndex = startRow; rowIndex < this.agpr.Count; rowIndex++)
			{
				CellRow row = this.agpr.wdd(rowIndex);
				// Only the resume row skips up to and including the `after` cell; every later row
				// starts at its first cell.
				int cellIndex = (rowIndex == startRow) ? startCell + 1 : 0;
				for (; cellIndex < row.akdf(); cellIndex++)
				{
					Cell4 cell = row.akdj(cellIndex);
					if (matchCase)
					{
						if (cell.Text().IndexOf(text) != -1)
						{
							return cell;
						}
					}
					else if (cell.Text().ToUpper().IndexOf(text) != -1)
					{
						return cell;
					}
				}
			}
			return null;
		}

		public Cell4 FindExactCell(int value, Cell4 after)
		{
			int startRow = 0;
			int startCell = -1;
			if (after != null)
			{
				this.agpr.wdc(after.uax(), after.ube(), out startRow, out startCell);
			}
			for (int rowIndex = startRow; rowIndex < this.agpr.Count; rowIndex++)
			{
				CellRow row = this.agpr.wdd(rowIndex);
				int cellIndex = (rowIndex == startRow) ? startCell + 1 : 0;
				for (; cellIndex < row.akdf(); cellIndex++)
				{
					Cell4 cell = row.akdj(cellIndex);
					// Only Number and Integer cells are compared; cells of any other kind never
					// match.
					if (cell.GetTypeTag() == CellKind5.Number)
					{
						// `double.Epsilon` is the smallest positive double, so this test only
						// accepts values that are exactly equal.
						if (Math.Abs(cell.ToDouble() - value) <= double.Epsilon)
						{
							return cell;
						}
					}
					else if (cell.GetTypeTag() == CellKind5.Integer)
					{
						if (Math.Abs(cell.ToInt32() - value) <= double.Epsilon)
						{
							return cell;
						}
					}
				}
			}
			return null;
		}

		public Cell4 FindCellByNumber(double value, Cell4 after)
		{
			int startRow = 0;
			int startCell = -1;
			if (after != null)
			{
				this.agpr.wdc(after.uax(), after.ube(), out startRow, out startCell);
			}
			for (int rowIndex = startRow; rowIndex < this.agpr.Count; rowIndex++)
			{
				CellRow row = this.agpr.wdd(rowIndex);
				int cellIndex = (rowIndex == startRow) ? startCell + 1 : 0;
				for (; cellIndex < row.akdf(); cellIndex++)
				{
					Cell4 cell = row.akdj(cellIndex);
					// Same matching as `FindExactCell`, except that the target is a double, so an
					// Integer cell matches only a whole-number value.
					if (cell.GetTypeTag() == CellKind5.Number)
					{
						if (Math.Abs(cell.ToDouble() - value) <= double.Epsilon)
						{
							return cell;
						}
					}
					else if (cell.GetTypeTag() == CellKind5.Integer)
					{
						if (Math.Abs(cell.ToInt32() - value) <= double.Epsilon)
						{
							return cell;
						}
					}
				}
			}
			return null;
		}

		public Cell4 ResolveCell(object value, Cell4 after, RowVisitor visitor)
		{
			// Any exception from the enumerator is replaced by a `FormulaException` with
			// `ssWrongValueInFunction`, so the original exception type is not passed to the
			// caller.
			try
			{
				CellEnumerator enumerator = new CellEnumerator(this, visitor);
				return enumerator.ibm(value, after);
			}
			catch
			{
				throw new FormulaException(ErrorCode3.ssWrongValueInFunction, RecordTableEnumerator.b("", 1));
			}
		}

		public Cell4 FindCellsInRow(int rowNumber)
		{
			NameValidator.bbjz(rowNumber);
			CellRow row = this.agpr.wdc(rowNumber, true, false);
			// A null row means the row has no stored cells, so there is nothing to return.
			if (row == null)
			{
				return null;
			}
			// The scan runs backward, so the result is the highest-index non-blank cell in the
			// row.
			for (int cellIndex = row.akdf() - 1; cellIndex >= 0; cellIndex--)
			{
				Cell4 cell = row.akdj(cellIndex);
				if (cell.GetTypeTag() != CellKind5.Blank)
				{
					return cell;
				}
			}
			return null;
		}

		public Cell4 FindLastCell(short column)
		{
			for (int rowIndex = this.agpr.Count - 1; rowIndex >= 0; rowIndex--)
			{
				CellRow row = this.agpr.wdd(rowIndex);
				// `akdo` looks a cell up by column and can return null when that column has no
				// stored cell in this row.
				Cell4 cell = row.akdo((int)column);
				if (cell != null && cell.GetTypeTag() != CellKind5.Blank)
				{
					return cell;
				}
			}
			return null;
		}

		public Cell4 FindCellInRange(int firstRow, int lastRow, short firstColumn, short lastColumn)
		{
			NameValidator.bbka(firstRow, (int)firstColumn, lastRow, (int)lastColumn);
			Cell4 best = null;
			// Rows are visited from last to first; `best` keeps the cell with the highest column
			// seen so far.
			for (int rowIndex = this.agpr.Count - 1; rowIndex >= 0; rowIndex--)
			{
				CellRow row = this.agpr.wdd(rowIndex);
				if (row.akcz > lastRow)
				{
					continue;
				}
				if (row.akcz < firstRow)
				{
					// Once a row falls below `firstRow`, the scan stops and returns the best cell
					// found so far.
					return best;
				}
				for (int cellIndex = row.akdf() - 1; cellIndex >= 0; cellIndex--)
				{
					Cell4 cell = row.akdj(cellIndex);
					if (cell.ube() < firstColumn || cell.ube() > lastColumn || cell.GetTypeTag() == CellKind5.Blank)
					{
						continue;
					}
					// A cell in `lastColumn` cannot be beaten by any other cell, so it is returned
					// at once.
					if (cell.ube() == lastColumn)
					{
						return cell;
					}
					if (best == null || best.ube() < cell.ube())
					{
						best = cell;
					}
					// Only the first qualifying cell from the end of each row is considered. With
					// columns 2..5, a row holding cells in columns 3 and 4 offers column 4, and a
					// lower row with a cell in column 5 returns immediately.
					break;
				}
			}
			return best;
		}

		public Cell4 FindCellsInWindow(int firstRow, int lastRow, int firstColumn, int lastColumn)
		{
			NameValidator.bbka(firstRow, firstColumn, lastRow, lastColumn);
			// Returns the first non-blank cell in the window, found by scanning rows and cells
			// from the end, with no comparison of columns.
			for (int rowIndex = this.agpr.Count - 1; rowIndex >= 0; rowIndex--)
			{
				CellRow row = this.agpr.wdd(rowIndex);
				if (row.akcz > lastRow)
				{
					continue;
				}
				if (row.akcz < firstRow)
				{
					return null;
				}
				for (int cellIndex = row.akdf() - 1; cellIndex >= 0; cellIndex--)
				{
					Cell4 cell = row.akdj(cellIndex);
					if (cell.ube() < firstColumn || cell.ube() > lastColumn || cell.GetTypeTag() == CellKind5.Blank)
					{
						continue;
					}
					return cell;
				}
			}
			return null;
		}

		public void RefreshRange(CellBounds bounds, int rowOffset, int columnOffset)
		{
			this.Book().tdi().afoo();
			// The sizes are inclusive spans: `Left`=2 and `aeer`=4 give 3.
			CellRange3 range = new CellRange3(bounds.Left, bounds.aees, bounds.aeer - bounds.Left + 1, bounds.Bottom - bounds.aees + 1, this);
			range.ExtendBy(rowOffset, columnOffset);
		}

		public void WriteRangeRow(CellBounds bounds, int count, ItemKind kind, bool updateOtherSheets)
		{
			this.Book().tdi().afoo();
			this.WriteRangeMode(bounds, count, kind);
			if (!updateOtherSheets)
			{
				return;
			}
			// Cells on the other sheets are rewritten by passing each one's record bytes to
			// `WritePhased` at its own coordinates; cells without a value are skipped.
			this.Book().tds().mfa(this.Book().tdw(), this.agps.lpq());
			for (int sheetIndex = 0; sheetIndex < this.Book().Count; sheetIndex++)
			{
				if (sheetIndex == this.agps.lpq())
				{
					continue;
				}
				RecordTable3 table = this.Book().tdj(sheetIndex).loi();
				for (int rowIndex = 0; rowIndex < table.agpr.Count; rowIndex++)
				{
					CellRow row = table.agpr.wdd(rowIndex);
					for (int cellIndex = 0; cellIndex < row.akdf(); cellIndex++)
					{
						Cell4 cell = row.akdj(cellIndex);
						if (!cell.HasCellValue())
						{
							continue;
						}
						byte[] data = cell.GetRecordBytes();
						BinaryCodecHelper.WritePhased(bounds, count, kind, this.agps, false, data, -1, -1, cell.uax(), cell.ube(), cell.uax(), cell.ube());
						// `agbd` is cleared after the bytes have been rewritten.
						cell.GetCell().agbd = null;
					}
				}
			}
		}

		public void WriteRange(CellBounds bounds, ItemKind kind)
		{
			this.Book().tdi().afoo();
			// The count is an inclusive span: for ShiftDown, `aees`=1 and `Bottom`=3 give 3; other
			// kinds use `aeer - Left + 1`.
			if (kind == ItemKind.ShiftDown)
			{
				this.WriteRangeMode(bounds, bounds.Bottom - bounds.aees + 1, kind);
				return;
			}
			this.WriteRangeMode(bounds, bounds.aeer - bounds.Left + 1, kind);
		}

		public void WriteRangeMode(CellBounds bounds, int count, ItemKind kind)
		{
			this.Book().tdi().afoo();
			// ShiftUp, ShiftLeft and Clear are rejected, so this path handles ShiftRight,
			// ShiftDown and any other kind not listed here.
			if (kind == ItemKind.ShiftUp || kind == ItemKind.ShiftLeft || kind == ItemKind.Clear)
			{
				throw new FormulaException(ErrorCode3.ssInvalidArgument, RecordTableEnumerator.b("", 17));
			}
			// The row store is updated before `WriteRangeCells` moves the cursor and notifies the
			// dependent components.
			this.agpr.wdc(bounds, count, kind, this.agps, true);
			this.WriteRangeCells(bounds, count, kind);
		}

		private void WriteRangeCells(CellBounds bounds, int count, ItemKind kind)
		{
			// Among the callers shown, ShiftRight and ShiftDown come from `WriteRangeMode`, and
			// ShiftUp, ShiftLeft and Clear from `WriteCellBlock`.
			switch (kind)
			{
			case ItemKind.ShiftRight:
				this.agqw(bounds.Left, count, bounds.aees, bounds.Bottom);
				this.cursor.ShiftColumnsRight(bounds, count);
				break;
			case ItemKind.ShiftUp:
				this.cursor.ShiftRowsUp(bounds, count);
				break;
			case ItemKind.Clear:
				break;
			case ItemKind.ShiftDown:
				this.agql(bounds.aees, count, bounds.Left, bounds.aeer);
				this.cursor.ShiftRowsDown(bounds, count);
				break;
			case ItemKind.ShiftLeft:
				this.cursor.ShiftColumnsLeft(bounds, count);
				break;
			}
			// The first two notifications run only when the sheet has those members; all later
			// ones run for every kind, including Clear.
			if (this.agps.lqq() != null)
			{
				this.agps.lqp().vyy(bounds, count, kind, this.agps, true);
			}
			if (this.agps.lnu != null)
			{
				this.agps.lrl().aphq(bounds, count, kind, this.agps, true);
			}
			this.agps.lqu().bbdt(bounds, count, kind, this.agps, true);
			this.Book().tcs().qqi(this.agps, bounds, count, kind);
			this.changeListener.UpdateRegion(bounds, count, kind);
			this.agps.lpk().tlz(bounds, count, kind);
			this.agps.lok().tla(bounds, count, kind);
		}

		public void WriteCellBlock(int firstRow, int firstColumn, int lastRow, int lastColumn, ItemKind kind)
		{
			this.Book().tdi().afoo();
			// This is the reverse of `WriteRangeMode`'s check: only ShiftUp, ShiftLeft, Clear and
			// other unlisted kinds get through.
			if (kind == ItemKind.ShiftDown || kind == ItemKind.ShiftRight)
			{
				throw new FormulaException(ErrorCode3.ssInvalidArgument, RecordTableEnumerator.b("埙域", 1));
			}
			NameValidator.bbka(firstRow, firstColumn, lastRow, lastColumn);
			CellBounds bounds = default(CellBounds);
			// Fields are filled as first row `Left`, first column `aees`, last row `aeer`, last
			// column `Bottom`.
			bounds.Left = firstRow;
			bounds.aees = firstColumn;
			bounds.aeer = lastRow;
			bounds.Bottom = lastColumn;
			// `count` comes from the row store's own update, not from the bounds.
			int count = this.agpr.wdc(firstRow, firstColumn, lastRow, lastColumn, kind, this.agps, true);
			// Clear leaves the cells on other sheets untouched; every other kind asks each of
			// their cells to apply the change.
			if (kind != ItemKind.Clear)
			{
				for (int sheetIndex = 0; sheetIndex < this.Book().Count; sheetIndex++)
				{
					Worksheet2 sheet = this.Book().tdj(sheetIndex);
					// The sheet that owns this table is identified by reference and skipped.
					if ((object)this.agps == (object)sheet)
					{
						continue;
					}
					RecordList3 rows = sheet.loi().agqj();
					for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
					{
						CellRow row = rows.wdd(rowIndex);
						for (int cellIndex = 0; cellIndex < row.akdf(); cellIndex++)
						{
							Cell4 cell = row.akdj(cellIndex);
							cell.WriteSegment(kind, bounds, count, this.agps, false, 0, 0);
						}
					}
				}
			}
			this.WriteRangeCells(bounds, count, kind);
		}

		public object[,] ReadValues(int firstRow, int firstColumn, int rowCount, int columnCount)
		{
			// A zero row or column count returns null instead of an empty array.
			if (rowCount == 0 || columnCount == 0)
			{
				return null;
			}
			// The last row and column are inclusive: `firstRow`=3 with `rowCount`=2 validates rows
			// 3 to 4.
			NameValidator.bbka(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
			object[,] values = new object[rowCount, columnCount];
			for (int rowOffset = 0; rowOffset < rowCount; rowOffset++)
			{
				CellRow row = this.agpr.wdc(firstRow + rowOffset, true, false);
				// Missing or empty rows, and missing cells below, leave null entries in the
				// result.
				if (row == null || row.akdf() == 0)
				{
					continue;
				}
				for (int columnOffset = 0; columnOffset < columnCount; columnOffset++)
				{
					Cell4 cell = row.akdo(firstColumn + columnOffset);
					if (cell == null)
					{
						continue;
					}
					// Formula cells contribute `ubd()` rather than their display value.
					if (cell.GetKind() == CellKind6.Formula)
					{
						values[rowOffset, columnOffset] = (object)cell.ubd();
					}
					else
					{
						values[rowOffset, columnOffset] = cell.GetDisplayValue();
					}
				}
			}
			return values;
		}
	}
}
