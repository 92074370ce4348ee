/*
 * Evaluates formula cells on demand using a per-cell Category state: 0 before, 1 during and 2
 * after evaluation. A cell that shares record bytes with its source cell first triggers WriteRange
 * to evaluate that group up to itself. A cell reached again while at Category 1 is registered in
 * the aaro table, and a second such hit runs FlushPending to iterate the registered cells to
 * convergence. ProcessPending pops cells from pendingCells and restarts after a
 * ValidationException.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3
{
	internal void WriteRange(Cell4 source, Cell4 target)
	{
		CellBounds bounds = source.Binding().aefb();
		// Binding state 1 marks the sweep as running; it becomes 0 when the target is reached and
		// 2 after a full sweep.
		source.Binding().aefb((byte)1);
		bool isValid = InstructionPatcher.ValidateSegment(source.Binding().aefe(), -1, -1, source.uax(), source.ube(), bounds);
		if (isValid)
		{
			// This branch selects the same cells as the else branch, but walks rows and columns
			// from their high ends downward.
			for (int row = bounds.aeer; row >= bounds.Left; row--)
			{
				CellRow cellRow = source.uay().agqj().wdf(row);
				if (cellRow == null)
				{
					continue;
				}
				for (int column = bounds.Bottom; column >= bounds.aees; column--)
				{
					Cell4 cell = cellRow.akdo(column);
					if (cell == null || !cell.HasCellValue() || !NestedArrayZalnenor.BytesEqual(cell.GetRecordBytes(), source.GetRecordBytes()))
					{
						continue;
					}
					// A cell already in progress or done ends the column walk for this row only;
					// the next row is still scanned.
					if (cell.Category() != 0)
					{
						break;
					}
					cell.Category((byte)1);
					RecordNode node = aarm.afos().ten().mdl(cell);
					if (node == null)
					{
						cell.Category((byte)2);
					}
					else
					{
						object value = EvaluateOperand(node, cell);
						cell.ApplyValue(value, (byte)2);
					}
					if ((object)cell == (object)target)
					{
						source.Binding().aefb((byte)0);
						return;
					}
				}
			}
		}
		else
		{
			for (int row = bounds.Left; row <= bounds.aeer; row++)
			{
				CellRow cellRow = source.uay().agqj().wdf(row);
				if (cellRow == null)
				{
					continue;
				}
				for (int column = bounds.aees; column <= bounds.Bottom; column++)
				{
					Cell4 cell = cellRow.akdo(column);
					if (cell == null || !cell.HasCellValue() || !NestedArrayZalnenor.BytesEqual(cell.GetRecordBytes(), source.GetRecordBytes()))
					{
						continue;
					}
					if (cell.Category() != 0)
					{
						break;
					}
					cell.Category((byte)1);
					RecordNode node = aarm.afos().ten().mdl(cell);
					if (node == null)
					{
						cell.Category((byte)2);
					}
					else
					{
						object value = EvaluateOperand(node, cell);
						cell.ApplyValue(value, (byte)2);
					}
					if ((object)cell == (object)target)
					{
						source.Binding().aefb((byte)0);
						return;
					}
				}
			}
		}
		source.Binding().aefb((byte)2);
	}

	private void FlushPending()
	{
		aarn = true;
		CacheEntry2[] entries = new CacheEntry2[aaro.Count];
		IEnumerator enumerator = aaro.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			CacheEntry2 entry = (CacheEntry2)enumerator.Current;
			// bbau was set to the table count at insertion, so three entries fill slots 0, 1 and 2
			// in insertion order.
			entries[entry.bbau] = entry;
			entry.bbav.Category((byte)2);
		}
		// Stops at the zrp() cap or after a pass in which every value equals its previous one; a
		// null or non-bool comparison counts as changed.
		for (int iteration = 0; iteration < aarm.afok().zrp(); iteration++)
		{
			bool converged = true;
			for (int index = 0; index < entries.Length; index++)
			{
				CacheEntry2 current = entries[index];
				object value = EvaluateOperand(current.bbaq, current.bbav);
				object equal = CellValueComparer.CompareValuesWithCulture(value, current.bbas, RecordTableEnumerator.b("", 3), aarm.afok().zqz());
				if (equal == null || !(equal is bool) || !(bool)equal)
				{
					converged = false;
				}
				current.bbas = value;
				current.bbav.ApplyValue(value, (byte)2);
			}
			if (converged)
			{
				break;
			}
		}
		for (int index = 0; index < entries.Length; index++)
		{
			// The flag makes the next ReadCell of each cell return its stored value instead of a
			// fresh result.
			entries[index].bbav.IsEnabled(true);
		}
		aaro.Clear();
		aarn = false;
	}

	internal object ReadCell(Cell4 cell)
	{
		if (!cell.HasCellValue())
		{
			return cell.ConvertValue();
		}
		switch (cell.Category())
		{
			case 0:
			{
				// If the source cell is still at Category 0 and its binding passes the aefc and
				// aefd checks, WriteRange evaluates the group up to this cell, which may change
				// its Category.
				if (cell.GetRecordBytes() != null && aarm.afos().ten().mdl((byte)1, cell.GetRecordBytes()))
				{
					Cell4 sourceCell = cell.GetSourceCell();
					if (sourceCell != null && sourceCell.Category() == 0 && sourceCell.Binding() != null && !sourceCell.Binding().aefc() && sourceCell.Binding().aefd() == 0)
					{
						WriteRange(sourceCell, cell);
					}
				}
				if (cell.Category() != 0)
				{
					return cell.ConvertValue();
				}
				cell.Category((byte)1);
				RecordNode node = aarm.afos().ten().mdl(cell);
				if (node == null)
				{
					cell.Category((byte)2);
					return cell.GetDisplayValue();
				}
				object value = EvaluateOperand(node, cell);
				// FlushPending sets this flag, so the converged value is kept and the flag is
				// consumed.
				if (cell.IsEnabled())
				{
					cell.IsEnabled(false);
					cell.Category((byte)2);
					return cell.ConvertValue();
				}
				if (cell.HasValue())
				{
					ArrayHelper.mdl(value, cell);
				}
				else
				{
					cell.ApplyValue(value, (byte)2);
				}
				if (value == null || value is Array)
				{
					return cell.ConvertValue();
				}
				return value;
			}
			case 1:
			{
				// Re-entry during evaluation is a cycle; when zrn() is false, the cycle resolves
				// to a Div0 error.
				if (!aarm.afok().zrn())
				{
					cell.Category((byte)2);
					return ErrorValue.Div0;
				}
				string key = cell.uay().agqk().loo() + RecordTableEnumerator.b("", 1) + cell.FormatPosition();
				// The first re-entry registers the cell with its display value as the starting
				// guess and evaluates it once; the second runs FlushPending unless it is already
				// running.
				if (GetStringTable()[(object)key] == null)
				{
					CacheEntry2 newEntry = new CacheEntry2();
					RecordNode node = aarm.afos().ten().mdl(cell);
					newEntry.bbaq = node;
					newEntry.bbar = 1;
					newEntry.bbas = cell.GetDisplayValue();
					newEntry.bbat = false;
					newEntry.bbau = aaro.Count;
					newEntry.bbav = cell;
					GetStringTable()[(object)key] = (object)newEntry;
					EvaluateOperand(node, cell);
					return cell.ConvertValue();
				}
				CacheEntry2 entry = (CacheEntry2)GetStringTable()[(object)key];
				if (!aarn)
				{
					FlushPending();
				}
				return entry.bbas;
			}
			default:
				return cell.ConvertValue();
		}
	}

	internal Hashtable GetStringTable()
	{
		if (aaro == null)
		{
			aaro = new Hashtable();
		}
		return aaro;
	}

	internal void ProcessPending()
	{
		bool reset = true;
		// maxRowCount gains another zrv() allowance at start and on each restart, and is reset to
		// zrv() at the end.
		maxRowCount += aarm.afok().zrv();
		while (pendingCells.Count > 0)
		{
			if (reset)
			{
				for (int index = 0; index < pendingCells.Count; index++)
				{
					Cell4 cell = (Cell4)pendingCells[index];
					if (cell.Category() == 2)
					{
						// Done cells are dropped, and index-- stops the shifted next element from
						// being skipped.
						pendingCells.RemoveAt(index--);
					}
					else
					{
						cell.Category((byte)0);
					}
				}
				reset = false;
			}
			try
			{
				Cell4 last = (Cell4)pendingCells[pendingCells.Count - 1];
				pendingCells.RemoveAt(pendingCells.Count - 1);
				ReadCell(last);
			}
			catch (ValidationException)
			{
				reset = true;
				maxRowCount += aarm.afok().zrv();
			}
		}
		maxRowCount = aarm.afok().zrv();
	}
}
