/*
 * Fills one row of a grid with cell values. InitBuffers builds the row and column record lists,
 * and the two cell-writing methods walk the column records in atqu, writing one value per column
 * into atpk at the given row. A column's value is either evaluated from its matching records
 * through EvaluateBinding and NormalizeValue, or, for locked or valid column records, gathered
 * from earlier cells in the same row and summarized by StatisticsCalculator. AddRow and
 * AddRowWithCells append to whichever lists entryList, pathList and sharedObjects are bound to at
 * that moment, and InitBuffers rebinds those fields for the row pass and then for the column pass.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetExporter
{
	private void BuildRecords(int row, int column, Record2 record, ArrayList matches)
	{
		// A row record covered by the footer fields produces no cells at all.
		if (record != null && IsCellCovered(record, workbook.Footers()))
		{
			return;
		}
		ArrayPartList headers = workbook.Headers();
		if (record != null)
		{
			if (record.Kind == CellFlag.Hidden)
			{
				return;
			}
			// A Kind 0 record is skipped while its Offset lies inside Payload, unless its RecordId
			// is the last payload index. For example, with a payload of length 3 and offset 0,
			// RecordId 1 returns here, while RecordId 2 continues.
			if (record.Kind == 0 && record.Offset < record.Payload.Length && record.RecordId != record.Payload.Length - 1)
			{
				return;
			}
			// Narrows matches to the entries belonging to this row record before any column is
			// evaluated.
			matches = CollectMatches(matches, record, mode == LayoutMode.Rows, workbook.Footers());
		}
		// Without column records, a single value is written at the starting column.
		if (atqu == null || atqu.Count == 0)
		{
			object value = EvaluateBinding(null, null, matches, true, LookupSharedString(record, null), 0, null);
			value = NormalizeValue(value);
			atpk.agqe(row, column, false).uaf(value);
			return;
		}
		for (int index = 0; index < atqu.Count; index++)
		{
			Record2 current = (Record2)atqu[index];
			// Locked column records get no evaluation. Earlier cells in the row are scanned
			// leftward through CollectValues, and the first cell it rejects supplies formatted
			// text that is written instead.
			if (current.IsLocked())
			{
				ArrayList values = new ArrayList();
				string text = null;
				int count = 0;
				if (headers.aqsv() > 0 && headers.aqsu(0).qmx())
				{
					for (int previous = index - 1; previous >= 0; previous--)
					{
						Record2 candidate = (Record2)atqu[index];
						if (!candidate.IsValid() || candidate.RecordId != 0)
						{
							continue;
						}
						CellValue8 cell = atpk.agpy(row, column + previous);
						if (cell != null && !cell.uag() && !CellTypeChecks.CollectValues(values, cell, ref count))
						{
							text = cell.FormatText();
							break;
						}
					}
				}
				else
				{
					for (int previous = index - 1; previous >= 0; previous--)
					{
						Record2 candidate = (Record2)atqu[index];
						if (candidate.IsValid())
						{
							continue;
						}
						CellValue8 cell = atpk.agpy(row, column + previous);
						if (cell != null && !cell.uag() && !CellTypeChecks.CollectValues(values, cell, ref count))
						{
							text = cell.FormatText();
							break;
						}
					}
				}
				// Text from a rejected cell wins. Otherwise a statistic is computed from the
				// collected values and count, using the shared field's qok() setting.
				if (text != null)
				{
					atpk.agqe(row, column + index, false).uab(text);
				}
				else
				{
					atpk.agqe(row, column + index, false).uaf(StatisticsCalculator.ComputeStatistic(LookupSharedString(record, current).qok(), count, values, false));
				}
			}
			else if (current.IsValid())
			{
				ArrayList values = new ArrayList();
				string text = null;
				int count = 0;
				// Earlier columns count only when their Payload matches the current one on levels
				// 0 through depth.
				int depth = current.RecordId;
				bool same = true;
				// At the last header level, or when the next header's qmx() is false, the scan
				// stops at the first earlier valid record. Otherwise it looks only at valid
				// records and skips the rest.
				if (depth == headers.aqsv() - 1 || !headers.aqsu(depth + 1).qmx())
				{
					for (int previous = index - 1; previous >= 0; previous--)
					{
						Record2 candidate = (Record2)atqu[previous];
						if (candidate.IsValid())
						{
							break;
						}
						same = true;
						// With depth 1, payloads starting {2,5} and {2,5} match, while {2,5} and
						// {2,6} do not.
						for (int level = 0; level <= depth; level++)
						{
							if (current.Payload[level] != candidate.Payload[level])
							{
								same = false;
								break;
							}
						}
						if (!same)
						{
							continue;
						}
						CellValue8 cell = atpk.agpy(row, column + previous);
						if (cell != null && !cell.uag() && !CellTypeChecks.CollectValues(values, cell, ref count))
						{
							text = cell.FormatText();
							break;
						}
					}
				}
				else
				{
					for (int previous = index - 1; previous >= 0; previous--)
					{
						Record2 candidate = (Record2)atqu[previous];
						if (!candidate.IsValid())
						{
							continue;
						}
						same = true;
						for (int level = 0; level <= depth; level++)
						{
							if (current.Payload[level] != candidate.Payload[level])
							{
								same = false;
								break;
							}
						}
						if (!same)
						{
							continue;
						}
						CellValue8 cell = atpk.agpy(row, column + previous);
						if (cell != null && !cell.uag() && !CellTypeChecks.CollectValues(values, cell, ref count))
						{
							text = cell.FormatText();
							break;
						}
					}
				}
				if (text != null)
				{
					atpk.agqe(row, column + index, false).uab(text);
				}
				else
				{
					atpk.agqe(row, column + index, false).uaf(StatisticsCalculator.ComputeStatistic(LookupSharedString(record, current).qok(), count, values, false));
				}
			}
			else if (IsCellCovered(current, workbook.Headers()))
			{
				ArrayList selected = SelectRecords(matches, current, mode == LayoutMode.Columns, workbook.Headers());
				atpk.agqe(row, column + index, false).uaf(ResolveValue(selected, true, record, current));
			}
			else
			{
				ArrayList selected = CollectMatches(matches, current, mode == LayoutMode.Columns, workbook.Headers());
				object value = EvaluateBinding(null, null, selected, true, LookupSharedString(record, current), 0, null);
				value = NormalizeValue(value);
				atpk.agqe(row, column + index, false).uaf(value);
			}
		}
	}

	private object NormalizeValue(object value)
	{
		// The evaluated value is replaced only when it equals the first decoded string and
		// workbook.gcn() is true. It becomes gco(), or 0 when gco() equals the second decoded
		// string.
		if (value != null && value.Equals(RecordTableEnumerator.b("脠脔脡脣脫脤脜脕", 18)) && workbook.gcn())
		{
			if (workbook.gco().Equals(RecordTableEnumerator.b("", 18)))
			{
				value = 0;
			}
			else
			{
				value = workbook.gco();
			}
		}
		return value;
	}

	private void WriteCells(int row, int column, Record2 record, ArrayList matches)
	{
		// CurrentIndex is relative to the caret, so row 12 with CaretRow 10 gives 2.
		CurrentIndex = row - workbook.CaretRow;
		PivotField2 cell = null;
		if (record != null)
		{
			if (record.Kind == CellFlag.Hidden)
			{
				return;
			}
			// Without supplied matches, a record goes on only if it is not valid, its SlotIndex is
			// within the footer fields, and that footer's qoq() is true. Its matches then come
			// from atpn.
			if (matches == null)
			{
				if (record.IsValid() || record.SlotIndex() >= workbook.Footers().aqsv() || !workbook.Footers().aqsu(record.SlotIndex()).qoq())
				{
					return;
				}
				matches = CollectMatches(atpn, record, mode == LayoutMode.Rows, workbook.Footers());
			}
		}
		if (atqu == null || atqu.Count == 0)
		{
			cell = LookupSharedString(record, null);
			// A null shared field means nothing can be evaluated, so the cell is left unwritten.
			if (cell == null)
			{
				return;
			}
			object value = EvaluateBinding(null, null, matches, true, cell, 0, null);
			value = NormalizeValue(value);
			atpk.agqe(row, column, false).uaf(value);
			return;
		}
		for (int index = 0; index < atqu.Count; index++)
		{
			Record2 current = (Record2)atqu[index];
			cell = LookupSharedString(record, current);
			// Columns without a shared field are skipped, and their cells stay unwritten.
			if (cell == null)
			{
				continue;
			}
			ArrayList selected;
			if (matches != null)
			{
				selected = CollectMatchesChecked(matches, current, mode == LayoutMode.Columns, workbook.Headers(), true);
			}
			else
			{
				selected = CollectMatchesChecked(atpn, current, mode == LayoutMode.Columns, workbook.Headers(), true);
			}
			object value = EvaluateBinding(null, null, selected, true, cell, index, current);
			value = NormalizeValue(value);
			atpk.agqe(row, column + index, false).uaf(value);
		}
	}

	private void AddRow(int[] entry)
	{
		// entryList receives a clone of entry, while both Record2 objects are built from entry
		// itself.
		entryList.Add(entry.Clone());
		pathList.Add(new Record2(entry));
		sharedObjects.Add(new Record2(entry, sharedObjects));
	}

	private void AddRowWithCells(int[] entry, ArrayList cells)
	{
		entryList.Add(entry.Clone());
		pathList.Add(new Record2(entry, cells, true));
		sharedObjects.Add(new Record2(entry, sharedObjects));
	}

	private void InitBuffers()
	{
		bool expanded = false;
		if (workbook.Footers().aqsv() > 0)
		{
			// The flag array has four leading slots plus one per field. Every field slot starts at
			// 32767, and slot 3 gets bit 4096 when the layout mode matches this axis.
			int[] rowFlags = new int[4 + workbook.Footers().aqsv()];
			for (int index = 0; index < workbook.Footers().aqsv(); index++)
			{
				PivotField2 item = workbook.Footers().aqsu(index);
				// expanded is never reset, so a row field with qni() also marks the column pass as
				// expanded.
				if (item.qni())
				{
					expanded = true;
				}
				rowFlags[4 + index] = 32767;
			}
			if (mode == LayoutMode.Rows)
			{
				rowFlags[3] |= 4096;
			}
			// The chained assignments make entries added during the row pass land in
			// workbook.Groups, rowRecords and backShared.
			workbook.Groups = entryList = new ArrayList();
			rowRecords = pathList = new ArrayList();
			backShared = sharedObjects = new ArrayList();
			BuildRecords(atpl, workbook.Footers(), rowFlags, 0, expanded);
		}
		else
		{
			// With no row fields, pathList and sharedObjects keep their previous bindings.
			workbook.Groups = entryList = new ArrayList();
			backShared = new ArrayList();
		}
		if (workbook.Headers().aqsv() > 0)
		{
			int[] columnFlags = new int[4 + workbook.Headers().aqsv()];
			for (int index = 0; index < workbook.Headers().aqsv(); index++)
			{
				PivotField2 item = workbook.Headers().aqsu(index);
				if (item.qni())
				{
					expanded = true;
				}
				columnFlags[4 + index] = 32767;
			}
			if (mode == LayoutMode.Columns)
			{
				columnFlags[3] |= 4096;
			}
			// The column pass rebinds the same fields, so later additions go to ColumnFieldList,
			// atqu and reverseSegments.
			workbook.ColumnFieldList = entryList = new ArrayList();
			atqu = pathList = new ArrayList();
			reverseSegments = sharedObjects = new ArrayList();
			BuildRecords(atpm, workbook.Headers(), columnFlags, 0, expanded);
		}
		else
		{
			workbook.ColumnFieldList = entryList = new ArrayList();
			reverseSegments = new ArrayList();
		}
	}

	private int GetCellFlag()
	{
		// Returns 0 for the ten listed kinds and 1 for any other.
		switch (workbook.gcr())
		{
			case CellKind2.yhldh:
			case CellKind2.yhldv:
			case CellKind2.ylbat:
			case CellKind2.ylbac:
			case CellKind2.ylcd:
			case CellKind2.ylea:
			case CellKind2.ylpdf:
			case CellKind2.ylpol:
			case CellKind2.ylpdo:
			case CellKind2.yhlte:
				break;
			default:
				return 1;
		}
		return 0;
	}
}
