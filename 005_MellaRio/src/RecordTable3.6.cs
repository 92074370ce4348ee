/*
 * Maintains per-entry level counters in two lookups, keyLookup of CellRecord5 and agpr of CellRow,
 * along with the running maxima lastValue and limit. Raising methods add one to each level in a
 * range, capped at 7, and can set a flag and mark the run's edges before lifting the maximum.
 * Lowering methods decrement or clear levels, then shrink limit back to the highest level left.
 * EncodeRow flags a whole contiguous run around one entry, and FlushCodes clears one index and
 * then pushes it to cell values on every other sheet.
 */
using System.Collections;

internal partial class RecordTable3 : IEnumerable {
	/// <summary>
	/// With useRows true the search runs in agpr, otherwise in keyLookup. Both branches widen from
	/// the entry for index to neighbours whose key is consecutive and whose level is at least the
	/// start's, then flag the whole run. A missing entry or level 0 leaves everything unchanged.
	/// </summary>
	public void EncodeRow(bool useRows, int index) {
		if (useRows) {
			int lIndex;
			if (!agpr.wdc(index, out lIndex)) {
				return;
			}
			CellRow startCell = agpr.wdd(lIndex);
			if (startCell.akdz() == 0) {
				return;
			}
			int firstColumn = lIndex;
			int lastColumn = lIndex;
			for (int tempColumn = lIndex + 1; tempColumn < agpr.Count; tempColumn++) {
				CellRow nextCell = agpr.wdd(tempColumn);
				// Stops at a key gap or a shallower level. Example: start at lIndex 3 with akcz 5,
				// level 2; position 4 with akcz 6, level 3 joins; position 5 with akcz 8 breaks
				// the run.
				if (nextCell.akcz != startCell.akcz + tempColumn - lIndex || startCell.akdz() > nextCell.akdz()) {
					break;
				}
				lastColumn = tempColumn;
			}
			// Same test walking backwards, so firstColumn..lastColumn covers the run on both
			// sides.
			for (int tempColumn = lIndex - 1; tempColumn >= 0; tempColumn--) {
				CellRow prevCell = agpr.wdd(tempColumn);
				if (prevCell.akcz != startCell.akcz + tempColumn - lIndex || startCell.akdz() > prevCell.akdz()) {
					break;
				}
				firstColumn = tempColumn;
			}
			for (int tempColumn = firstColumn; tempColumn <= lastColumn; tempColumn++) {
				agpr.wdd(tempColumn).akdj(true);
			}
			return;
		}

		// ardv returns -1 when index has no entry, and nothing is flagged then.
		int rowIndex = keyLookup.ardv(index);
		if (rowIndex == -1) {
			return;
		}
		CellRecord5 startRow = keyLookup.ardr(rowIndex);
		if (startRow.xwa() == 0) {
			return;
		}
		int firstRow = rowIndex;
		int lastRow = rowIndex;
		for (int tempRow = rowIndex + 1; tempRow < keyLookup.Count; tempRow++) {
			CellRecord5 nextRow = keyLookup.ardr(tempRow);
			if (nextRow.xvu() != startRow.xvu() + tempRow - rowIndex || startRow.xwa() > nextRow.xwa()) {
				break;
			}
			lastRow = tempRow;
		}
		for (int tempRow = rowIndex - 1; tempRow >= 0; tempRow--) {
			CellRecord5 prevRow = keyLookup.ardr(tempRow);
			if (prevRow.xvu() != startRow.xvu() + tempRow - rowIndex || startRow.xwa() > prevRow.xwa()) {
				break;
			}
			firstRow = tempRow;
		}
		for (int tempRow = firstRow; tempRow <= lastRow; tempRow++) {
			keyLookup.ardr(tempRow).xvv(true);
		}
	}

	/// <summary>
	/// Zeroes the level of each existing entry in first..last, then rescans all entries because the
	/// old maximum may have been one of those zeroed; an empty keyLookup gives 0.
	/// </summary>
	public void EncodeColumns(int first, int last) {
		for (int column = first; column <= last; column++) {
			int tmpIndex = keyLookup.ardv(column);
			if (tmpIndex != -1) {
				CellRecord5 tmpRow = keyLookup.ardr(tmpIndex);
				tmpRow.xvx((byte)0);
			}
		}
		int maxLevel = 0;
		for (int i = 0; i < keyLookup.Count; i++) {
			CellRecord5 tmpRow = keyLookup.ardr(i);
			if (tmpRow.xwa() > maxLevel) {
				maxLevel = tmpRow.xwa();
			}
		}
		lastValue = (byte)maxLevel;
	}

	public void FillRowValues(int first, int last) {
		for (int i = first; i <= last; i++) {
			int tmpIndex = keyLookup.ardv(i);
			CellRecord5 tmpRow;
			if (tmpIndex != -1) {
				tmpRow = keyLookup.ardr(tmpIndex);
				// Levels stop at 7; the entry still counts toward lastValue.
				if (tmpRow.xwa() < 7) {
					tmpRow.xvx((byte)(tmpRow.xwa() + 1));
				}
			}
			else {
				// Missing entries are created with ardt and start at level 1.
				tmpRow = keyLookup.ardt(i);
				tmpRow.xvx(15);
				tmpRow.xvx((byte)1);
			}
			if (tmpRow.xwa() > lastValue) {
				lastValue = tmpRow.xwa();
			}
		}
	}

	public void WriteRun(int first, int last, bool collapsed) {
		for (int i = first; i <= last; i++) {
			int tmpIndex = keyLookup.ardv(i);
			CellRecord5 tmpRow;
			if (tmpIndex != -1) {
				tmpRow = keyLookup.ardr(tmpIndex);
				if (tmpRow.xwa() < 7) {
					tmpRow.xvx((byte)(tmpRow.xwa() + 1));
				}
				tmpRow.xvv(collapsed);
			}
			else {
				tmpRow = keyLookup.ardt(i);
				tmpRow.xvx(15);
				tmpRow.xvx((byte)1);
				tmpRow.xvv(collapsed);
			}
			if (tmpRow.xwa() > lastValue) {
				lastValue = tmpRow.xwa();
			}
			if (!collapsed) {
				continue;
			}
			// agps.lqx().qqd picks the edge: true marks the last entry and the one after it, false
			// marks the first and the one before. For a one-element run first equals last, so the
			// flag alone picks the branch.
			if (i == last && agps.lqx().qqd) {
				tmpRow.xvx(true);
				// No neighbour is marked past 16383; the neighbour is created if absent, but its
				// level is not raised.
				if (i < 16383) {
					int tmpIndex2 = keyLookup.ardv(i + 1);
					CellRecord5 nextRow;
					if (tmpIndex2 == -1) {
						nextRow = keyLookup.ardt(i + 1);
						nextRow.xvx(15);
					}
					else {
						nextRow = keyLookup.ardr(tmpIndex2);
					}
					nextRow.xvx(true);
				}
			}
			else if (i == first && !agps.lqx().qqd) {
				tmpRow.xvx(true);
				// Index 0 has no preceding entry to mark.
				if (i > 0) {
					int tmpIndex3 = keyLookup.ardv(i - 1);
					CellRecord5 prevRow;
					if (tmpIndex3 == -1) {
						prevRow = keyLookup.ardt(i - 1);
						prevRow.xvx(15);
					}
					else {
						prevRow = keyLookup.ardr(tmpIndex3);
					}
					prevRow.xvx(true);
				}
			}
		}
	}

	public void SetLevels(int first, int last, bool clear) {
		NameValidator.bbjz(first, last);
		// clear drops levels in the range straight to 0; otherwise each drops by one, and any that
		// reach 0 get akdk(false). Missing entries are skipped.
		if (clear) {
			for (int i2 = first; i2 <= last; i2++) {
				int tmpIndex = agpr.wdh(i2);
				if (tmpIndex != -1) {
					CellRow tmpCell = agpr.wdd(tmpIndex);
					tmpCell.akdi((byte)0);
					tmpCell.akdk(false);
				}
			}
		}
		else {
			for (int i2 = first; i2 <= last; i2++) {
				int tmpIndex = agpr.wdh(i2);
				if (tmpIndex == -1) {
					continue;
				}
				CellRow tmpCell = agpr.wdd(tmpIndex);
				if (tmpCell.akdz() > 0) {
					tmpCell.akdi((byte)(tmpCell.akdz() - 1));
				}
				if (tmpCell.akdz() == 0) {
					tmpCell.akdk(false);
				}
			}
		}
		// Shrinks limit by the smallest gap to any level, so it becomes the highest level left.
		// Example: limit 3 with levels 1 and 2 gives gaps 2 and 1, so limit becomes 2. An entry
		// still at limit gives gap 0 and limit stays. With no entries, limit becomes 0.
		int lOffsetBits = limit;
		for (int i = 0; i < agpr.Count; i++) {
			CellRow tmpCell2 = agpr.wdd(i);
			int gap = limit - tmpCell2.akdz();
			if (gap == 0) {
				return;
			}
			if (gap < lOffsetBits) {
				lOffsetBits = gap;
			}
		}
		limit = (byte)(limit - lOffsetBits);
	}

	public void ResetLevels(int first, int last) {
		SetLevels(first, last, false);
	}

	public void ProcessColumns(int first, int last, bool collapsed) {
		NameValidator.bbjz(first, last);
		for (int colIndex = first; colIndex <= last; colIndex++) {
			// Unlike the keyLookup methods, there is no -1 check; the CellRow from wdc(colIndex,
			// false, true) is used directly.
			CellRow lCell = agpr.wdc(colIndex, false, true);
			if (lCell.akdz() < 7) {
				lCell.akdi((byte)(lCell.akdz() + 1));
			}
			lCell.akdj(collapsed);
			if (lCell.akdz() > limit) {
				limit = lCell.akdz();
			}
			if (!collapsed) {
				continue;
			}
			// agps.lqx().qqc picks the edge as qqd does in WriteRun; the neighbour bound here is
			// 1048575.
			if (colIndex == last && agps.lqx().qqc) {
				lCell.akdk(true);
				if (colIndex < 1048575) {
					lCell = agpr.wdc(colIndex + 1, false, true);
					lCell.akdk(true);
				}
			}
			else if (colIndex == first && !agps.lqx().qqc) {
				lCell.akdk(true);
				if (colIndex > 0) {
					lCell = agpr.wdc(colIndex - 1, false, true);
					lCell.akdk(true);
				}
			}
		}
	}

	/// <summary>
	/// Same raise as ProcessColumns, without touching the collapsed or edge flags.
	/// </summary>
	public void AdjustBoundary(int first, int last) {
		NameValidator.bbjz(first, last);
		for (int newIndex = first; newIndex <= last; newIndex++) {
			CellRow cell = agpr.wdc(newIndex, false, true);
			if (cell.akdz() < 7) {
				cell.akdi((byte)(cell.akdz() + 1));
			}
			if (cell.akdz() > limit) {
				limit = cell.akdz();
			}
		}
	}

	public void FlushCodes(int index, bool updateOthers) {
		// afoo runs before the local clear; the cross-sheet pass runs only when updateOthers is
		// true.
		Book().tdi().afoo();
		ClearState(index);
		if (!updateOthers) {
			return;
		}
		Book().tds().mfa(Book().tdw(), agps.lpq());
		for (int sheet = 0; sheet < Book().Count; sheet++) {
			// The sheet numbered agps.lpq() is skipped.
			if (sheet == agps.lpq()) {
				continue;
			}
			Worksheet2 sheetsRecord = Book().tdj(sheet);
			RecordTable3 cellsRecord = sheetsRecord.loi();
			for (int lColumn = 0; lColumn < cellsRecord.agpr.Count; lColumn++) {
				CellRow lCell = cellsRecord.agpr.wdd(lColumn);
				for (int lRow = 0; lRow < lCell.akdf(); lRow++) {
					Cell4 cell = lCell.akdj(lRow);
					// Only cells with a value get uax; lpe() is visited only when it is not empty.
					if (cell.HasCellValue()) {
						cell.uax(index, -1, agps, false);
					}
				}
			}
			if (sheetsRecord.lpe().Count > 0) {
				sheetsRecord.lpe().amnw(index, -1, agps, false);
			}
		}
	}

	public void ClearState(int index) {
		// Forwards index to ApplyEdit with the fixed arguments 1 and false.
		ApplyEdit(index, 1, false);
	}
}
