/*
 * Keeps a rectangular area of a Worksheet3 both as an address string and as a CellArea, where
 * SetArea and ParseAddress show abmg/abmh as the first and last row and abmi/abmj as the first and
 * last column. Address, SetArea, LoadFromSource, TrimArea and ShiftArea each rewrite both forms
 * together. A RecordList holds records addressed by a column offset from abmi; the Add/Set/Remove
 * methods forward to a RecordCell and set isModified. BuildRowGroups then walks the rows below the
 * first row, checks them against the records and passes rows to settings.adzr, clearing isModified
 * at the end.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;

internal partial class RangeSelection
{
	/// <summary>
	/// Sheet whose jsj() result supplies the merged areas, row cursors and cell lookups used below.
	/// </summary>
	private Worksheet3 worksheet;

	/// <summary>
	/// May be a CellKey or a ColumnRef; ComputeArea takes its rows from whichever it is.
	/// </summary>
	private object source;

	/// <summary>
	/// Created on first use by Annotations; it stays null until then.
	/// </summary>
	internal AnnotationSet Notes;

	/// <summary>
	/// Row and column bounds of the area; ParseAddress normalises it so abmg &lt;= abmh and abmi
	/// &lt;= abmj.
	/// </summary>
	private CellArea area;

	/// <summary>
	/// A null or empty address means there is no area: RefreshRecords and CountCoveredCells return
	/// early, and TrimArea and ShiftArea set it to null to drop the area.
	/// </summary>
	private string address;

	/// <summary>
	/// Set by every record-changing method and cleared only at the end of BuildRowGroups.
	/// </summary>
	internal bool isModified;

	private RecordList records;

	internal Worksheet3 Sheet
	{
		get
		{
			return worksheet;
		}
	}

	internal bool IsCellRecord
	{
		get
		{
			return source != null && source is CellKey;
		}
	}

	internal RangeSelection(Worksheet3 sheet, object source)
	{
		worksheet = sheet;
		area = default(CellArea);
		this.source = source;
		records = new RecordList(this);
	}

	internal CellArea ComputeArea
	{
		get
		{
			CellArea result = default(CellArea);
			// By default the rows run from one below the area's first row to jsj().adyx(), and the
			// columns are copied from area; with area.abmg = 4 the result starts at row 5.
			result.abmg = area.abmg + 1;
			result.abmh = worksheet.jsj().adyx();
			result.abmi = area.abmi;
			result.abmj = area.abmj;
			// A CellKey source replaces the rows with otn() + 1 and otq(); a ColumnRef supplies
			// enf and enb as they are; any other source keeps the defaults.
			if (source != null)
			{
				if (source is CellKey)
				{
					CellKey key = (CellKey)source;
					result.abmg = key.otn() + 1;
					result.abmh = key.otq();
				}
				else if (source is ColumnRef)
				{
					ColumnRef columnRef = (ColumnRef)source;
					result.abmg = columnRef.enf;
					result.abmh = columnRef.enb;
				}
			}
			return result;
		}
	}

	internal AnnotationSet Annotations
	{
		get
		{
			if (Notes == null)
			{
				Notes = new AnnotationSet(this);
			}
			return Notes;
		}
	}

	internal void CopyFrom(RangeSelection other)
	{
		// The address is always copied, but area and records only when the other address is
		// non-null, so copying a null address leaves the old area and records here.
		address = other.address;
		if (other.address != null)
		{
			area = CellArea.__n4b227777d4dd1fc61c6f884f(other.area);
			records.aojt(other.records);
		}
	}

	public void SetArea(int row, int firstColumn, int lastColumn)
	{
		// Makes a single-row area: SetArea(3, 1, 4) gives abmg = abmh = 3, abmi = 1, abmj = 4,
		// with the address built from the two corner references.
		address = AddressFormatter.FormatCellReference(row, firstColumn) + RecordTableEnumerator.b("", 13) + AddressFormatter.FormatCellReference(row, lastColumn);
		area.abmg = row;
		area.abmh = row;
		area.abmi = firstColumn;
		area.abmj = lastColumn;
	}

	public string Address
	{
		get
		{
			return address;
		}
		set
		{
			// The field is assigned before parsing, so if ParseAddress throws, address already
			// holds the rejected text.
			address = value;
			if (value != null && value != "")
			{
				ParseAddress();
			}
			else
			{
				// Clearing an address empties the records but leaves area unchanged.
				records.Clear();
			}
		}
	}

	internal void RefreshRecords()
	{
		if (address == null || address == "")
		{
			return;
		}
		// Only the first row of the area is checked against the merged areas returned by adzs().
		int row = area.abmg;
		RowCollection merged = worksheet.jsj().adzs();
		for (int column = area.abmi; column <= area.abmj; column++)
		{
			for (int index = 0; index < merged.Count; index++)
			{
				CellArea cell = merged.kax(index);
				// Skips merged areas that do not contain the cell at (row, column).
				if (row < cell.abmg || row > cell.abmh || column < cell.abmi || column > cell.abmj)
				{
					continue;
				}
				// Clips the merged area to the area's columns; records are touched for columns
				// from first up to, but not including, last, indexed by offset from abmi. With
				// area columns 2..8 and a merge over 4..6, records 2 and 3 are updated.
				int last = cell.abmj <= area.abmj ? cell.abmj : area.abmj;
				int first = cell.abmi >= area.abmi ? cell.abmi : area.abmi;
				for (int k = first; k < last; k++)
				{
					if (records == null)
					{
						records = new RecordList(this);
					}
					RecordCell record = CurrentRecords.aojv(k - area.abmi);
					record.aoke(true);
					record.aokf(false);
				}
				// Jumps to the merge's last column so the loop's column++ resumes after it; break
				// stops the search for another merge.
				column = cell.abmj;
				break;
			}
		}
	}

	internal void LoadFromSource(AreaReference reference)
	{
		// A null holder leaves both area and address unchanged.
		AreaHolder holder = reference.xtn();
		if (holder == null)
		{
			return;
		}
		area = holder.jze();
		address = AddressFormatter.FormatCellReference(area.abmg, area.abmi) + RecordTableEnumerator.b("", 6) + AddressFormatter.FormatCellReference(area.abmh, area.abmj);
	}

	public void SetRecordText(int index, string text)
	{
		// Valid indexes run from 0 to abmj - abmi inclusive; for columns 3..7 that is 0..4.
		if (index < 0)
		{
			throw new FormulaParseException(ErrorCode.ArgumentOutOfRange_Index, RecordTableEnumerator.b("", 18));
		}
		if (index > area.abmj - area.abmi)
		{
			throw new FormulaParseException(ErrorCode.ArgumentOutOfRange_Index, RecordTableEnumerator.b("", 18));
		}
		RecordCell record = records.aojv(index);
		record.aoke(text);
		isModified = true;
	}

	public void AddRecordData(int index, CellStyle2 style, int value1, int value2, int value3, int value4, int value5, int value6)
	{
		// No index check is made here, so whatever range applies comes from records.aojv.
		RecordCell record = records.aojv(index);
		record.aokc(index, style, value1, value2, value3, value4, value5, value6);
		isModified = true;
	}

	public void SetRecordData(int index, CellStyle2 style, int value1, int value2, int value3, int value4, int value5, int value6)
	{
		RecordCell record = records.aojv(index);
		record.aokf(index, style, value1, value2, value3, value4, value5, value6);
		isModified = true;
	}

	public void AddRecordText(int index, string text)
	{
		RecordCell record = records.aojv(index);
		record.aokc(text);
		isModified = true;
	}

	public void AddRecordLabel(int index, string label)
	{
		if (index < 0)
		{
			throw new FormulaParseException(ErrorCode.ArgumentOutOfRange_Index, RecordTableEnumerator.b("", 13));
		}
		if (index > area.abmj - area.abmi)
		{
			throw new FormulaParseException(ErrorCode.ArgumentOutOfRange_Index, RecordTableEnumerator.b("", 13));
		}
		RecordCell record = records.aojv(index);
		record.aokh(label);
		isModified = true;
	}

	public void AddRecordFlags(int index, bool first, bool second, int value)
	{
		if (index < 0)
		{
			throw new FormulaParseException(ErrorCode.ArgumentOutOfRange_Index, RecordTableEnumerator.b("", 0));
		}
		if (index > area.abmj - area.abmi)
		{
			throw new FormulaParseException(ErrorCode.ArgumentOutOfRange_Index, RecordTableEnumerator.b("", 0));
		}
		RecordCell record = records.aojv(index);
		record.aokf(first, second, value);
		isModified = true;
	}

	public void AddRecordBorder(int index, BorderStyle4 border)
	{
		RecordCell record = records.aojv(index);
		record.aokf(border);
		isModified = true;
	}

	public void AddRecordColor(int index, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor color)
	{
		RecordCell record = records.aojv(index);
		record.aokf(color);
		isModified = true;
	}

	public void AddRecordGradient(int index, GradientStyle gradient, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor firstColor, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor secondColor)
	{
		RecordCell record = records.aojv(index);
		record.aokf(gradient, firstColor, secondColor);
		isModified = true;
	}

	public void AddRecordSpan(int index, SpanInfo span, int value)
	{
		RecordCell record = records.aojv(index);
		record.aokf(span, value);
		isModified = true;
	}

	public void RemoveRecord(int index)
	{
		if (index < 0)
		{
			throw new FormulaParseException(ErrorCode.ArgumentOutOfRange_Index, RecordTableEnumerator.b("", 5));
		}
		if (index > area.abmj - area.abmi)
		{
			throw new FormulaParseException(ErrorCode.ArgumentOutOfRange_Index, RecordTableEnumerator.b("", 5));
		}
		RecordCell record = records.aojv(index);
		record.aokk();
		isModified = true;
	}

	public void ExtendRecord(int index)
	{
		if (index < 0)
		{
			throw new FormulaParseException(ErrorCode.ArgumentOutOfRange_Index, RecordTableEnumerator.b("", 0));
		}
		if (index > area.abmj - area.abmi)
		{
			throw new FormulaParseException(ErrorCode.ArgumentOutOfRange_Index, RecordTableEnumerator.b("", 0));
		}
		RecordCell record = records.aojv(index);
		record.aoke();
		isModified = true;
	}

	public void AddRecordValue(int index, CellValue2 type, object value)
	{
		// A null value is rejected here before AddRecordValueDetailed runs.
		if (value == null)
		{
			throw new FormulaParseException(ErrorCode.ArgumentOutOfRange_Index, RecordTableEnumerator.b("", 9));
		}
		// CellValue2.mis with a null second value passes the second-value check in
		// AddRecordValueDetailed.
		AddRecordValueDetailed(index, type, value, false, CellValue2.mis, null);
		isModified = true;
	}

	public void AddRecordValueDetailed(int index, CellValue2 type, object value, bool combine, CellValue2 secondType, object secondValue)
	{
		if (index < 0 || index > area.abmj - area.abmi)
		{
			throw new FormulaParseException(ErrorCode.ArgumentOutOfRange_Index, RecordTableEnumerator.b("", 2));
		}
		// A second value is required whenever secondType is anything other than CellValue2.mis.
		if (secondType != CellValue2.mis && secondValue == null)
		{
			throw new FormulaParseException(ErrorCode.ArgumentOutOfRange_Index, RecordTableEnumerator.b("", 2));
		}
		RecordCell record = records.aojv(index);
		record.aokf(type, value, combine, secondType, secondValue);
		isModified = true;
	}

	public void ReloadRecords()
	{
		// Besides emptying the records, calls ahjj(false) on each row cursor whose ahiz() is true.
		records.Clear();
		PlotSettings settings = worksheet.jsj();
		for (int i = 0; i < settings.adyo().Count; i++)
		{
			RowCursor cursor = settings.adyo().tsf(i);
			if (cursor.ahiz())
			{
				cursor.ahjj(false);
			}
		}
	}

	public void RemoveRecordsFrom(int column)
	{
		// Removes only the first record whose aoki() equals column and then stops.
		for (int i = 0; i < records.Count; i++)
		{
			RecordCell record = records.aoju(i);
			if (record.aoki() == column)
			{
				records.aojt(i);
				return;
			}
		}
	}

	internal bool ContainsRecord(object value)
	{
		for (int i = 0; i < records.Count; i++)
		{
			RecordCell record = records.aoju(i);
			// Returns true as soon as any record's aokf(value) is false; an empty list gives
			// false.
			if (!record.aokf(value))
			{
				return true;
			}
		}
		return false;
	}

	public void BuildRowGroups()
	{
		// With no records nothing is done and isModified keeps its value.
		if (records.Count == 0)
		{
			return;
		}
		PlotSettings settings = worksheet.jsj();
		int row = area.abmg + 1;
		int column = 0;
		int firstColumn = area.abmi;
		// The scan ends at settings.adzb(); -1 is turned into 0, which leaves no rows to process
		// because row starts at abmg + 1.
		int lastRow = settings.adzb();
		if (lastRow == -1)
		{
			lastRow = 0;
		}
		int lastAreaRow = area.abmh;
		bool extendsDown = area.abmh != area.abmg;
		// Cursors below row are skipped and the scan stops after lastRow; cursors with ahjp() of 0
		// or ahiz() true get adyj(ahir, adzl()).
		for (int i = 0; i < settings.adyo().Count; i++)
		{
			RowCursor cursor = settings.adyo().tsf(i);
			if (cursor.ahjr() < row)
			{
				continue;
			}
			if (cursor.ahjr() > lastRow)
			{
				break;
			}
			if (cursor.ahjp() == 0.0 || cursor.ahiz())
			{
				settings.adyj(cursor.ahir, settings.adzl());
			}
			// Only for areas spanning several rows: each cursor without ahjg() directly below
			// lastAreaRow extends it, and the first gap caps lastRow. With area rows 2..4 and
			// cursors at 5, 6 and 9, lastAreaRow grows to 6, then row 9 sets lastRow = 6.
			if (!extendsDown || cursor.ahjr() <= lastAreaRow || cursor.ahjg())
			{
				continue;
			}
			if (lastAreaRow + 1 == cursor.ahjr())
			{
				lastAreaRow = cursor.ahjr();
				continue;
			}
			lastRow = lastAreaRow;
			break;
		}
		for (int i = 0; i < records.Count; i++)
		{
			RecordCell record = records.aoju(i);
			CellAlignment kind = record.aokh();
			if (kind == CellAlignment.miz)
			{
				((CellWriter)record.aokg()).ysz(settings, firstColumn + record.aoki(), row, lastRow);
			}
			// Records whose aokh() is CellAlignment.z take part in the value ranking below.
			if (record.aokh() != CellAlignment.z)
			{
				continue;
			}
			column = firstColumn + record.aoki();
			SortedList groups = new SortedList();
			int numericCount = 0;
			// Collects the rows of numeric cells (Double or Integer) keyed by value in a
			// SortedList, so groups come out in ascending value order; rows with no cell are
			// passed to adzr.
			for (row = area.abmg + 1; row <= lastRow; row++)
			{
				ColumnInfo cell = settings.adyj(row, column);
				if (cell == null)
				{
					settings.adzr(row);
					continue;
				}
				if (cell.sax() != ColorInfo.Double && cell.sax() != ColorInfo.Integer)
				{
					continue;
				}
				numericCount++;
				double value = cell.sbj();
				ArrayList rows = (ArrayList)groups[value];
				if (rows == null)
				{
					rows = new ArrayList();
					groups[value] = rows;
				}
				rows.Add(row);
			}
			FlagState flag = (FlagState)record.aokg();
			bool top = flag.GetEnabled();
			bool percent = flag.GetVisible();
			int limit = flag.GetLevel();
			if (percent)
			{
				// In percent mode the level becomes a share of the numeric cells with integer
				// division: 7 cells at level 30 gives 210 / 100 = 2.
				limit = numericCount * limit / 100;
			}
			// From the largest value down, group sizes are summed until the total exceeds limit;
			// that group's value goes to SetTag and every smaller group's rows go to adzr. With
			// values 1..4 on one row each and limit 2, values 4, 3 and 2 are counted, the tag is
			// 2, and the row holding 1 is passed on.
			if (top)
			{
				IList values = groups.GetValueList();
				int total = 0;
				int index = groups.Count - 1;
				while (index >= 0)
				{
					ArrayList group = (ArrayList)values[index];
					total += group.Count;
					index--;
					if (total > limit)
					{
						flag.SetTag(settings.adyj((int)group[0], column, false).sbj());
						break;
					}
				}
				for (; index >= 0; index--)
				{
					foreach (int hiddenRow in (ArrayList)values[index])
					{
						settings.adzr(hiddenRow);
					}
				}
			}
			else
			{
				// From the smallest value up, sizes are summed until the total reaches limit; with
				// values 1..4 and limit 2, the tag is 2 and the rows holding 3 and 4 go to adzr.
				IList values = groups.GetValueList();
				int total = 0;
				int index = 0;
				while (index < groups.Count)
				{
					ArrayList group = (ArrayList)values[index];
					total += group.Count;
					index++;
					if (total >= limit)
					{
						flag.SetTag(settings.adyj((int)group[0], column, false).sbj());
						break;
					}
				}
				for (; index < values.Count; index++)
				{
					foreach (int hiddenRow in (ArrayList)values[index])
					{
						settings.adzr(hiddenRow);
					}
				}
			}
		}
		// Each row in range whose cursor is neither ahiz() nor ahjp() of 0 is checked against
		// every record other than the z ones, and the first aokf failure passes the row to adzr
		// and stops its checks.
		for (row = area.abmg + 1; row <= lastRow; row++)
		{
			int cursorIndex = settings.adyo().tsj(row);
			if (cursorIndex != -1)
			{
				RowCursor cursor = settings.adyo().tsf(cursorIndex);
				if (cursor.ahiz() || cursor.ahjp() == 0.0)
				{
					continue;
				}
			}
			for (int i = 0; i < records.Count; i++)
			{
				RecordCell record = records.aoju(i);
				if (record.aokh() == CellAlignment.z)
				{
					continue;
				}
				column = firstColumn + record.aoki();
				ColumnInfo cell = settings.adyj(row, column);
				if (!record.aokf(cell, row, column))
				{
					settings.adzr(row);
					break;
				}
			}
		}
		isModified = false;
	}

	public RecordList Records
	{
		get
		{
			// Created on demand, unlike CurrentRecords, which returns the field as it is.
			if (records == null)
			{
				records = new RecordList(this);
			}
			return records;
		}
	}

	internal RecordList CurrentRecords
	{
		get
		{
			return records;
		}
	}

	internal bool HasRecords
	{
		get
		{
			return records != null && records.Count > 0;
		}
	}

	internal int CountCoveredCells
	{
		get
		{
			if (address == null || address == "")
			{
				return 0;
			}
			// Starts from the column count and subtracts the clipped span minus one for each merge
			// on the first row; columns 1..6 with a merge over 2..4 give 6 - 2 = 4.
			int count = area.abmj - area.abmi + 1;
			int row = area.abmg;
			RowCollection merged = worksheet.jsj().adzs();
			for (int column = area.abmi; column <= area.abmj; column++)
			{
				for (int index = 0; index < merged.Count; index++)
				{
					CellArea cell = merged.kax(index);
					if (row < cell.abmg || row > cell.abmh || column < cell.abmi || column > cell.abmj)
					{
						continue;
					}
					int last = cell.abmj <= area.abmj ? cell.abmj : area.abmj;
					int first = cell.abmi >= area.abmi ? cell.abmi : area.abmi;
					count -= last - first;
					column = cell.abmj;
					break;
				}
			}
			return count;
		}
	}

	internal ushort FirstRowIndex
	{
		get
		{
			// The cast keeps only the low 16 bits of the row.
			return (ushort)area.abmg;
		}
	}

	internal CellArea Area
	{
		get
		{
			return area;
		}
	}

	internal void TrimArea(int row, int count)
	{
		CellArea current = area;
		// A negative count removes rows row..row - count - 1; with row 10 and count -3 that is
		// rows 10..12, and an area starting in that band is dropped entirely.
		if (count < 0 && current.abmg >= row && current.abmg <= row - count - 1)
		{
			address = null;
			ReloadRecords();
			return;
		}
		bool removed = false;
		// AreaClipper.qag computes the adjusted area; if it reports removal, the area is dropped
		// as above.
		current = AreaClipper.qag(current, row, count, ref removed);
		if (removed)
		{
			address = null;
			ReloadRecords();
			return;
		}
		area = current;
		address = AddressFormatter.FormatCellReference(current.abmg, current.abmi) + RecordTableEnumerator.b("", 19) + AddressFormatter.FormatCellReference(current.abmh, current.abmj);
	}

	internal void ShiftArea(int column, int count)
	{
		CellArea current = area;
		// A positive count inserts columns: at or before abmi the whole area moves right, after
		// abmj nothing changes, and inside it abmj grows and records at or past the insertion
		// offset move right. With area 3..6 and 2 columns inserted at 5, abmj becomes 8 and
		// records 2 and 3 become 4 and 5.
		if (count > 0)
		{
			if (column <= area.abmi)
			{
				current.abmi += count;
				current.abmj += count;
				area = current;
				address = AddressFormatter.FormatCellReference(current.abmg, current.abmi) + RecordTableEnumerator.b("", 14) + AddressFormatter.FormatCellReference(current.abmh, current.abmj);
				return;
			}
			if (column > area.abmj)
			{
				return;
			}
			current.abmj += count;
			area = current;
			address = AddressFormatter.FormatCellReference(current.abmg, current.abmi) + RecordTableEnumerator.b("", 14) + AddressFormatter.FormatCellReference(current.abmh, current.abmj);
			int offset = column - current.abmi;
			for (int i = 0; i < records.Count; i++)
			{
				RecordCell record = records.aoju(i);
				if (record.aoki() >= offset)
				{
					record.aokf(record.aoki() + count);
				}
			}
			return;
		}
		bool removed = false;
		// Last deleted column for a negative count; deleting 2 columns from column 4 gives
		// lastDeleted = 5.
		int lastDeleted = column - count - 1;
		if (column <= area.abmi)
		{
			// A deletion wholly before the area shifts it left; one reaching past abmj drops the
			// address.
			if (lastDeleted < area.abmi)
			{
				current.abmi += count;
				current.abmj += count;
				area = current;
				address = AddressFormatter.FormatCellReference(current.abmg, current.abmi) + RecordTableEnumerator.b("", 14) + AddressFormatter.FormatCellReference(current.abmh, current.abmj);
			}
			else if (lastDeleted > area.abmj)
			{
				address = null;
			}
			else
			{
				// The deletion covers the area's start: abmi moves to column, records past the
				// deleted offset are shifted, the rest are removed and flagged in removed.
				int offset = lastDeleted - current.abmi;
				current.abmi = column;
				current.abmj += count;
				area = current;
				address = AddressFormatter.FormatCellReference(current.abmg, current.abmi) + RecordTableEnumerator.b("", 14) + AddressFormatter.FormatCellReference(current.abmh, current.abmj);
				isModified = true;
				for (int i = 0; i < records.Count; i++)
				{
					RecordCell record = records.aoju(i);
					if (record.aoki() > offset)
					{
						record.aokf(record.aoki() + count);
					}
					else
					{
						records.aojt(i--);
						removed = true;
					}
				}
			}
		}
		else if (column < area.abmj)
		{
			if (lastDeleted >= area.abmj)
			{
				int offset = column - current.abmi;
				current.abmj += lastDeleted - 1;
				area = current;
				address = AddressFormatter.FormatCellReference(current.abmg, current.abmi) + RecordTableEnumerator.b("", 14) + AddressFormatter.FormatCellReference(current.abmh, current.abmj);
				for (int i = 0; i < records.Count; i++)
				{
					RecordCell record = records.aoju(i);
					if (record.aoki() >= offset)
					{
						records.aojt(i--);
					}
				}
			}
			else
			{
				// A deletion inside the area shrinks it and removes records in first..last; with
				// area 2..9 and 2 columns deleted from 4, abmj becomes 7, records 2 and 3 go, and
				// later ones move back by 2.
				int first = column - current.abmi;
				int last = first - count - 1;
				current.abmj += count;
				area = current;
				address = AddressFormatter.FormatCellReference(current.abmg, current.abmi) + RecordTableEnumerator.b("", 14) + AddressFormatter.FormatCellReference(current.abmh, current.abmj);
				for (int i = 0; i < records.Count; i++)
				{
					RecordCell record = records.aoju(i);
					if (record.aoki() < first)
					{
						continue;
					}
					if (record.aoki() > last)
					{
						record.aokf(record.aoki() + count);
					}
					else
					{
						records.aojt(i--);
					}
				}
			}
		}
		// If removing records emptied the list, ReloadRecords also resets the row cursors.
		if (removed && records.Count == 0)
		{
			ReloadRecords();
		}
	}

	private void ParseAddress()
	{
		if (address == null)
		{
			throw new FormulaParseException(ErrorCode.ArgumentOutOfRange_Index, RecordTableEnumerator.b("", 19));
		}
		if (address == "")
		{
			throw new FormulaParseException(ErrorCode.ArgumentOutOfRange_Index, RecordTableEnumerator.b("", 19));
		}
		else if (address.IndexOf(':') == -1)
		{
			try
			{
				// Every occurrence of the string from RecordTableEnumerator.b is removed before
				// parsing; any parse failure is rethrown as FormulaParseException.
				AddressFormatter.ParseCellReference(address.Replace(RecordTableEnumerator.b("", 19), ""), out var row, out var column);
				area.abmi = column;
				area.abmj = column;
				area.abmg = row;
				area.abmh = row;
			}
			catch (Exception)
			{
				throw new FormulaParseException(ErrorCode.ArgumentOutOfRange_Index, RecordTableEnumerator.b("", 19));
			}
		}
		else
		{
			string[] parts = address.Split(':');
			// More than one ':' makes more than two parts and is rejected.
			if (parts.Length != 2)
			{
				throw new FormulaParseException(ErrorCode.ArgumentOutOfRange_Index, RecordTableEnumerator.b("", 19));
			}
			try
			{
				AddressFormatter.ParseCellReference(parts[0].Replace(RecordTableEnumerator.b("", 19), ""), out var row, out var column);
				area.abmi = column;
				area.abmg = row;
				AddressFormatter.ParseCellReference(parts[1].Replace(RecordTableEnumerator.b("", 19), ""), out row, out column);
				area.abmj = column;
				area.abmh = row;
			}
			catch (Exception)
			{
				throw new FormulaParseException(ErrorCode.ArgumentOutOfRange_Index, RecordTableEnumerator.b("", 19));
			}
		}
		// Corners may be given in any order: parsed corners (row 5, column 3) and (row 2, column
		// 1) become rows 2..5 and columns 1..3.
		if (area.abmg > area.abmh)
		{
			int firstRow = area.abmg;
			area.abmg = area.abmh;
			area.abmh = firstRow;
		}
		if (area.abmj < area.abmi)
		{
			int firstColumn = area.abmi;
			area.abmi = area.abmj;
			area.abmj = firstColumn;
		}
	}

	internal static string FormatValue(object value)
	{
		// value must be non-null, since GetType is called on it; Int32 and Double go through
		// ValueConverter, strings and other types through ToString.
		switch (Type.GetTypeCode(value.GetType()))
		{
		case TypeCode.Int32:
			return ValueConverter.aknd((int)value);
		case TypeCode.String:
			return value.ToString();
		case TypeCode.Double:
			return ValueConverter.aklo((double)value);
		case TypeCode.Boolean:
			if (!(bool)value)
			{
				return RecordTableEnumerator.b("", 15);
			}
			return RecordTableEnumerator.b("", 15);
		default:
			return value.ToString();
		}
	}
}
