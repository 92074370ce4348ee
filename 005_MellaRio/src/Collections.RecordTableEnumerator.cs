/*
 * Writes a sheet's header and label cells and applies styles along record lines, with small
 * helpers that pick per-position formatting. WriteSheetCells fills captions from atos, then the
 * label row from the nodes of atos.gbe(), and finally processes columnRecords in one pass or two.
 * WriteAllRows hands each record of atos.gab to WriteRow, which restyles every cell position the
 * record lists. Both entry points return at once when atph is set.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordWriter2
{
	/// <summary>
	/// Walks backward from the node just before index and counts how many consecutive nodes have
	/// both qmv() and qog() true, stopping at the first that fails. An index past the end is first
	/// clamped to the last node, so with 10 nodes and index 12 the scan starts at node 8.
	/// </summary>
	private int CountEmptyCells(int index)
	{
		int count = 0;
		if (index >= atos.gbe().aqsf())
		{
			index = atos.gbe().aqsf() - 1;
		}
		for (int i = index - 1; i >= 0; i--)
		{
			BlockNode node = atos.gbe().aqse(i);
			if (!node.qmv() || !node.qog())
			{
				break;
			}
			count++;
		}
		return count;
	}

	/// <summary>
	/// Index 0 takes styles[0] with 25, any odd index takes styles[1] with 26, and other even
	/// indexes take styles[2] with 27. The styles array needs at least three entries once an even
	/// index above zero occurs.
	/// </summary>
	private object[] BuildFormatArgs(int index, CellStyle4[] styles)
	{
		int num = index % 2;
		CellStyle4 style;
		int borderIndex;
		if (index == 0)
		{
			style = styles[0];
			borderIndex = 25;
		}
		else if (num == 1)
		{
			style = styles[1];
			borderIndex = 26;
		}
		else if (index == 2)
		{
			style = styles[2];
			borderIndex = 27;
		}
		else
		{
			style = styles[2];
			borderIndex = 27;
		}
		return new object[2] { style, borderIndex };
	}

	private int[] ParseIntegers(string[] values)
	{
		// A null or empty array yields null, not an empty array.
		if (values == null || values.Length == 0)
		{
			return null;
		}
		int[] array = new int[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			// int.Parse throws on text that is not an integer or does not fit in an int.
			array[i] = int.Parse(values[i]);
		}
		return array;
	}

	/// <summary>
	/// Clears all four flags, then sets two of them by where position sits in the range. With first
	/// 0 and last 2, position 0 sets tkt and tky, position 1 sets tky and tkx, and position 2 sets
	/// tku and tkx. A one-element range (first equal to last) sets tkt and tku.
	/// </summary>
	private void ApplyBorderSides(CellFormat5 format, int position, int first, int last)
	{
		format.tkt = false;
		format.tku = false;
		format.tkx = false;
		format.tky = false;
		if (position != first)
		{
			if (position != last)
			{
				format.tky = true;
				format.tkx = true;
				return;
			}
			format.tku = true;
			format.tkx = true;
			return;
		}
		format.tkt = true;
		if (position == last)
		{
			format.tku = true;
		}
		else
		{
			format.tky = true;
		}
	}

	/// <summary>
	/// Same position scheme as ApplyBorderSides on the other four flags: first sets tkv plus tla
	/// (or tkw when also last), middle sets tkz and tla, last sets tkw and tkz.
	/// </summary>
	private void ApplyBorderEdges(CellFormat5 format, int position, int first, int last)
	{
		format.tkv = false;
		format.tkw = false;
		format.tkz = false;
		format.tla = false;
		if (position != first)
		{
			if (position != last)
			{
				format.tkz = true;
				format.tla = true;
				return;
			}
			format.tkw = true;
			format.tkz = true;
		}
		else
		{
			format.tkv = true;
			if (position == last)
			{
				format.tkw = true;
			}
			else
			{
				format.tla = true;
			}
		}
	}

	private void WriteSheetCells()
	{
		if (atph)
		{
			return;
		}
		int startRow = atos.fyl;
		int startColumn = atos.fyn;
		int captionColumn = atos.fyr;
		_ = atos.fyp;
		int dataRow = atos.fyq;
		if (atpg)
		{
			if (atos.gbg().aqsf() == 1)
			{
				if (atos.gbd().aqsf() == 0)
				{
					atot.agpo(startRow, captionColumn, false).SetStringValue(atos.gbg().aqse(0).qna());
				}
				else
				{
					atot.agpo(startRow, startColumn, false).SetStringValue(atos.gbg().aqse(0).qna());
				}
			}
			if (atos.gbd().aqsf() == 0)
			{
				if (atpi && atos.gbg().aqsf() != 0)
				{
					if (atos.gbh() != null)
					{
						atot.agpo(startRow, captionColumn, false).SetStringValue(RecordTableEnumerator.b("", 16));
					}
					else
					{
						atot.agpo(startRow + 1, captionColumn, false).SetStringValue(RecordTableEnumerator.b("", 16));
					}
				}
			}
			else if (atos.fzd)
			{
				atot.agpo(startRow, captionColumn, false).SetStringValue(RecordTableEnumerator.b("", 16));
				if (atpi)
				{
					atqk(startRow + 1, captionColumn);
				}
			}
			else if (atpi)
			{
				atqk(startRow, captionColumn);
			}
		}
		else if (atpi)
		{
			atqk(startRow, captionColumn);
		}

		if (atos.gbe().aqsf() == 0)
		{
			if (atpi && atos.gbg().aqsf() != 0)
			{
				atot.agpo(dataRow, startColumn, false).SetStringValue(RecordTableEnumerator.b("", 16));
				if (hasHyperlinks)
				{
					WriteLayout(dataRow, captionColumn, null, atow);
				}
				else
				{
					atqk(dataRow, captionColumn, (CellInfo)null, atow);
				}
			}
			return;
		}

		bool collapsed = false;
		int labelRow = 0;
		string text = string.Empty;
		// The labels drop one row below startRow only when gbh() is null and gbt() is true.
		if (atos.gbh() == null && atos.gbt())
		{
			labelRow = startRow + 1;
		}
		else
		{
			labelRow = startRow;
		}
		for (int index = 0; index < atos.gbe().aqsf(); index++)
		{
			// Once a node with qog() true has been written, every later node is skipped, so the
			// labels end at the first such node.
			if (collapsed && index > 0)
			{
				continue;
			}
			collapsed = atos.gbe().aqse(index).qog();
			if (index <= 0)
			{
				text = RecordTableEnumerator.b("", 16);
			}
			else
			{
				text = atos.gbe().aqse(index).qmy();
			}
			if (atos.gbd().aqsf() == 0)
			{
				atot.agpo(labelRow, startColumn + index, false).SetStringValue(text);
			}
			else if (atos.gdf())
			{
				if (atos.gbd().aqsf() == 1 && atos.gbd().aqse(0).qlz == -2 && atos.fzj)
				{
					atot.agpo(startRow, startColumn + index, false).SetStringValue(text);
				}
				else
				{
					// This works out to startRow plus the count of gbd() entries, the row just
					// below those entries.
					atot.agpo(startRow + 1 + atos.gbd().aqsf() - 1, startColumn + index, false).SetStringValue(text);
				}
			}
		}
		if (atpi)
		{
			atqm(dataRow, startColumn);
		}

		// Unless both hasFormulas and atpe are set, each record with a border side is written at
		// dataRow plus its list position. Otherwise the first pass handles each bordered record
		// not yet flagged by jtk() or jth() and calls jtg() on it, and the second calls jtg() on
		// every record jth() still reports false.
		if (!(hasFormulas && atpe))
		{
			for (int index = 0; index < columnRecords.Count; index++)
			{
				CellInfo record = (CellInfo)columnRecords[index];
				if (record.jta != BorderSide.None)
				{
					atqk(dataRow + index, captionColumn, record, record.jtb);
				}
			}
			return;
		}

		for (int index = 0; index < columnRecords.Count; index++)
		{
			CellInfo record = (CellInfo)columnRecords[index];
			if (record.jta != BorderSide.None && !record.jtk() && !record.jth())
			{
				atqk(record, atos.gbe());
				record.jtg();
			}
		}
		for (int index = 0; index < columnRecords.Count; index++)
		{
			CellInfo record = (CellInfo)columnRecords[index];
			if (!record.jth())
			{
				record.jtg();
			}
		}
	}

	private void WriteAllRows()
	{
		if (atph)
		{
			return;
		}
		_ = atos.fyl;
		_ = atos.fyn;
		_ = atos.fyr;
		_ = atos.fyp;
		_ = atos.fyq;
		for (int index = 0; index < atos.gab.Count; index++)
		{
			DrawingRecord record = atos.gab.afpn(index);
			WriteRow(record);
		}
	}

	/// <summary>
	/// Each entry from BuildPositionPairs is an int[] of row then column. Mode 1 copies the cell's
	/// current style into a new CellStyle4 and merges lineStyle into it when present. Mode 0
	/// replaces the style with a fresh one. Any other mode leaves the cells unchanged.
	/// </summary>
	private void WriteRow(DrawingRecord record)
	{
		CellStyle4 lineStyle = record.afpl();
		int mode = record.afpi;
		ArrayList positions = BuildPositionPairs(record.afpk);
		for (int index = 0; index < positions.Count; index++)
		{
			int[] position = (int[])positions[index];
			Cell5 cell = atos.fyc.tjp.lmx().agpo(position[0], position[1], false);
			if (mode == 1)
			{
				CellStyle4 cellStyle = new CellStyle4(atos.fyc.tjp.lmu());
				cellStyle.apaw(cell.__nc75cb66ae28d8ebc6eded002());
				if (lineStyle != null)
				{
					CellWriter3.hbj(cellStyle, lineStyle);
				}
				cell.Resolve(cellStyle);
			}
			else if (mode == 0)
			{
				cell.Resolve(new CellStyle4(atos.fyc.tjp.lmu()));
			}
		}
	}
}
