/*
 * Writes sheet records into a grid through asif.afoy, one target cell per call. WriteRegion lays
 * out RowEntries with the record index as the column offset and the cell index as the row offset,
 * taking entries from asie.Secondary. WriteRows swaps those offsets and reads asie.Primary
 * instead. Both branch on the same record tests and pass entry text through ReplaceNullWithDefault
 * before writing it.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRenderer
{
	private void WriteRegion(int column, int row)
	{
		// Holds the grid row that consecutive entries are collapsed onto, with -1 meaning no run
		// is in progress. It is declared outside the loop, so a run can carry over from one record
		// into the next.
		int mergedRow = -1;
		for (int index = 0; index < RowEntries.Count; index++)
		{
			CellRecord2 record = (CellRecord2)RowEntries[index];
			// Blank records write nothing, but they still use up an index, so later records keep
			// their own column offsets.
			if (record.jmb == RecordKind.Blank)
			{
				continue;
			}
			int cell = record.jma;
			if (record.jmk())
			{
				if (record.jmh())
				{
					CellEntry2 entry = asie.Secondary().apmg(cell).qdd().qcf(record.jme[cell]);
					// A record starting at or past asim gets its own jmg suffix. An earlier one
					// gets a fixed string plus the fallback entry that jml selects.
					if (record.jma >= asim)
					{
						asif.afoy(column + index, row + cell, false).tpy(string.Concat(ReplaceNullWithDefault(entry.nww()), record.jmg()));
					}
					else
					{
						int styleIndex = record.jml();
						asif.afoy(column + index, row + cell, false).tpy(string.Concat(ReplaceNullWithDefault(entry.nww()), RecordTableEnumerator.b("", 12), asie.Fallback().apmg(styleIndex).qea()));
					}
				}
				else if (record.jmi())
				{
					asif.afoy(column + index, row, false).tpy(asie.Text());
				}
				else
				{
					// Covers cells from jma up to, but not including, jmd. The cell at asim takes
					// fallback text instead of a secondary entry.
					for (; cell < record.jmd; cell++)
					{
						if (cell != asim)
						{
							CellEntry2 entry = asie.Secondary().apmg(cell).qdd().qcf(record.jme[cell]);
							asif.afoy(column + index, row + cell, false).tqf(ReplaceNullWithDefault(entry.nww()));
						}
						else
						{
							int styleIndex = record.jml();
							asif.afoy(column + index, row + cell, false).tpy(asie.Fallback().apmg(styleIndex).qea());
						}
					}
				}
			}
			else if (record.jmh())
			{
				CellEntry2 entry = asie.Secondary().apmg(cell).qdd().qcf(record.jme[cell]);
				asif.afoy(column + index, row + cell, false).tpy(string.Concat(ReplaceNullWithDefault(entry.nww()), record.jmg()));
			}
			else if (record.jmi())
			{
				asif.afoy(column + index, row + cell, false).tpy(asie.Text());
			}
			else
			{
				for (; cell < record.jmd; cell++)
				{
					CellEntry2 entry = asie.Secondary().apmg(cell).qdd().qcf(record.jme[cell]);
					// When the previous secondary column passes both qfe and qfh, the entry goes
					// to the row where the run began. For example, with row 4 and cells 2 and 3
					// both following such columns, mergedRow is fixed at 4+2-1 = 5, so both cells
					// are written to row 5.
					if (cell > 0 && asie.Secondary().apmg(cell - 1).qfe() && asie.Secondary().apmg(cell - 1).qfh())
					{
						if (mergedRow == -1)
						{
							mergedRow = row + cell - 1;
						}
						asif.afoy(column + index, mergedRow, false).tqf(ReplaceNullWithDefault(entry.nww()));
					}
					else
					{
						// A cell that does not follow such a column ends the run, so the next run
						// picks a new row.
						if (mergedRow > -1)
						{
							mergedRow = -1;
						}
						asif.afoy(column + index, row + cell, false).tqf(ReplaceNullWithDefault(entry.nww()));
					}
				}
			}
		}
	}

	private void WriteRows(int column, int row)
	{
		// With asis false the records are ignored. Each fallback entry is written down the first
		// column, one per row, or a single fixed string is written if the fallback list is empty.
		if (!asis)
		{
			if (asie.Fallback().apmf() != 0)
			{
				int count = asie.Fallback().apmf();
				for (int i = 0; i < count; i++)
				{
					asif.afoy(column, row + i, false).tpy(asie.Fallback().apmg(i).qea());
				}
			}
			else
			{
				asif.afoy(column, row, false).tpy(RecordTableEnumerator.b("", 10));
			}
			return;
		}
		// Here the record index chooses the row and the cell index chooses the column, the
		// transpose of WriteRegion.
		for (int index = 0; index < Cells.Count; index++)
		{
			CellRecord2 record = (CellRecord2)Cells[index];
			int cell = record.jma;
			if (record.jmk())
			{
				if (record.jmh())
				{
					CellEntry2 entry = asie.Primary().apmg(cell).qdd().qcf(record.jme[cell]);
					if (record.jma >= asim)
					{
						asif.afoy(column + cell, row + index, false).tpy(string.Concat(ReplaceNullWithDefault(entry.nww()), record.jmg()));
					}
					else
					{
						int styleIndex = record.jml();
						asif.afoy(column + cell, row + index, false).tpy(string.Concat(ReplaceNullWithDefault(entry.nww()), RecordTableEnumerator.b("", 10), asie.Fallback().apmg(styleIndex).qea()));
					}
				}
				else if (record.jmi())
				{
					// If asie.CurrentCell() is non-null, a fixed prefix plus the fallback entry
					// chosen by jml is written. Either way the text lands in the first column of
					// the row.
					if (asie.CurrentCell() != null)
					{
						asif.afoy(column, row + index, false).tpy(RecordTableEnumerator.b("", 10) + asie.Fallback().apmg(record.jml()).qea());
					}
					else
					{
						asif.afoy(column, row + index, false).tpy(asie.Text());
					}
				}
				else
				{
					for (; cell < record.jmd; cell++)
					{
						if (cell != asim)
						{
							CellEntry2 entry = asie.Primary().apmg(cell).qdd().qcf(record.jme[cell]);
							asif.afoy(column + cell, row + index, false).tqf(ReplaceNullWithDefault(entry.nww()));
						}
						else
						{
							int styleIndex = record.jml();
							asif.afoy(column + cell, row + index, false).tpy(asie.Fallback().apmg(styleIndex).qea());
						}
					}
				}
			}
			else if (record.jmh())
			{
				CellEntry2 entry = asie.Primary().apmg(cell).qdd().qcf(record.jme[cell]);
				asif.afoy(column + cell, row + index, false).tpy(string.Concat(ReplaceNullWithDefault(entry.nww()), record.jmg()));
			}
			else if (record.jmi())
			{
				asif.afoy(column + cell, row + index, false).tpy(asie.Text());
			}
			else
			{
				for (; cell < record.jmd; cell++)
				{
					CellEntry2 entry = asie.Primary().apmg(cell).qdd().qcf(record.jme[cell]);
					asif.afoy(column + cell, row + index, false).tqf(ReplaceNullWithDefault(entry.nww()));
				}
			}
		}
	}

	/// <summary>
	/// Returns true as soon as any entry from jma up to jmd passes nwq. Otherwise, for a record of
	/// non-default kind, it scans flags from index jma + jmd onward (asio for a vertical layout,
	/// asip for any other) and reports whether any is set.
	/// </summary>
	private bool RangeHasData(CellRecord2 record, CellList cells)
	{
		for (int i = record.jma; i < record.jmd; i++)
		{
			CellEntry2 entry = cells.apmg(i).qdd().qcf(record.jme[i]);
			if (entry.nwq())
			{
				return true;
			}
		}
		if (record.jmb == default(RecordKind))
		{
			return false;
		}
		if (cells.apmg() != LayoutMode.Vertical)
		{
			for (int i = record.jma + record.jmd; i < asip.Length; i++)
			{
				if (asip[i])
				{
					return true;
				}
			}
			return false;
		}
		for (int i = record.jma + record.jmd; i < asio.Length; i++)
		{
			if (asio[i])
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns null when the fallback list is missing or empty. Otherwise it returns the fallback
	/// entry for the first non-null argument that passes jmk, primary before secondary, or else
	/// entry 0.
	/// </summary>
	private Record2 ResolveStyle(CellRecord2 primary, CellRecord2 secondary)
	{
		if (asie.Fallback() == null || asie.Fallback().apmf() == 0)
		{
			return null;
		}
		if (primary != null && primary.jmk())
		{
			return asie.Fallback().apmg(primary.jml());
		}
		if (secondary != null && secondary.jmk())
		{
			return asie.Fallback().apmg(secondary.jml());
		}
		return asie.Fallback().apmg(0);
	}
}
