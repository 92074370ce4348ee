/*
 * Part of CellRecord14 that tests whether a shift touches the record's area and moves its rows or
 * columns if so, and exposes boolean properties stored as bits of a flags byte or of Bits.
 * Protection writes row and column strings built from the record's bounds into a CellFormat11.
 * Selection is made exclusive across the records that Book enumerates. The grouping methods take a
 * Column or Row entry, attach a new SxRng to its ChartFormat2, fill the SxRng's dst list with one
 * PendingWriteState per generated item, and then call qnx and qnw on the entry.
 */
using System;
using System.Collections;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellRecord14
{
	/// <summary>
	/// Vertical shifts compare bounds.aees and Bottom with EndRow and StartColumn, then shift rows
	/// from bounds.Left. Horizontal shifts compare Left and aeer with BaseRow and BottomRow, then
	/// shift columns from bounds.aees. Up and Left pass a negated count. Any other kind, or bounds
	/// outside the record, returns false without shifting.
	/// </summary>
	internal bool CellInRange(CellBounds bounds, int count, ItemKind kind)
	{
		switch (kind)
		{
		case ItemKind.ShiftDown:
			if (bounds.aees > EndRow || bounds.Bottom < StartColumn)
			{
				return false;
			}
			return TryShiftRows(bounds.Left, count);
		case ItemKind.ShiftLeft:
			if (bounds.Left > BaseRow || bounds.aeer < BottomRow)
			{
				return false;
			}
			return TryShiftColumns(bounds.aees, -count);
		case ItemKind.ShiftRight:
			if (bounds.Left > BaseRow || bounds.aeer < BottomRow)
			{
				return false;
			}
			return TryShiftColumns(bounds.aees, count);
		case ItemKind.ShiftUp:
			if (bounds.aees > EndRow || bounds.Bottom < StartColumn)
			{
				return false;
			}
			return TryShiftRows(bounds.Left, -count);
		default:
			return false;
		}
	}

	public bool Locked
	{
		get
		{
			return Bits.HasFlag(32);
		}
		set
		{
			Bits.SetFlag(value, 32);
		}
	}

	public bool Protected
	{
		get
		{
			return Bits.HasFlag(2);
		}
		set
		{
			// The clear branch reads Protected before bit 2 is updated at the end of the setter,
			// so it sees the old state.
			CellBounds first = gcw();
			CellBounds last = gcx();
			CellFormat11 format = Book.tkz.lpz();
			string rows = RecordTableEnumerator.b("", 1) + (first.Left + 1) + RecordTableEnumerator.b("", 1) + (last.Left + 1);
			string columns = RecordTableEnumerator.b("", 1) + DateConverter.avgp(last.aees) + RecordTableEnumerator.b("", 1) + DateConverter.avgp(last.aees);
			if (!value)
			{
				// Clearing resets both format strings only when the stored string equals the one
				// this record would write.
				if (Protected && format.whd() != null && format.whd().Equals(rows))
				{
					format.whe((string)null);
					format.whc((string)null);
				}
			}
			else if (format.whd() == null || format.whd().Equals(""))
			{
				format.whe(rows);
				format.whc(columns);
			}
			Bits.SetFlag(value, 2);
		}
	}

	public bool Expanded
	{
		get
		{
			return DataRows.IsHidden();
		}
		set
		{
			DataRows.SetHidden(value);
		}
	}

	public bool Selected
	{
		get
		{
			return ChangeLog.adld();
		}
	}

	/// <summary>
	/// True leaves exactly this record selected among Book's records; false clears only this one.
	/// Every enumerated item must be a CellRecord14, or the cast throws.
	/// </summary>
	public void SetSelectedRecursive(bool selected)
	{
		if (selected)
		{
			IEnumerator enumerator = Book.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					CellRecord14 record = (CellRecord14)enumerator.Current;
					if (record != this)
					{
						record.ChangeLog.adld(false);
					}
					else
					{
						record.ChangeLog.adld(true);
					}
				}
			}
			finally
			{
				if (enumerator is IDisposable disposable)
				{
					disposable.Dispose();
				}
			}
		}
		else
		{
			ChangeLog.adld(false);
		}
	}

	internal byte Flags
	{
		get
		{
			return flags;
		}
		set
		{
			flags = value;
		}
	}

	public bool Visible
	{
		get
		{
			// Each flag property owns one bit of flags (1, 2, 4, 8, 16), and the clear mask is
			// that bit's complement within a byte. With flags = 5, setting Visible to false gives
			// 5 & 254 = 4, so Hidden stays set.
			return (flags & 1) != 0;
		}
		set
		{
			if (!value)
			{
				flags &= 254;
			}
			else
			{
				flags |= 1;
			}
		}
	}

	public bool Dirty
	{
		get
		{
			return (flags & 2) != 0;
		}
		set
		{
			if (!value)
			{
				flags &= 253;
			}
			else
			{
				flags |= 2;
			}
		}
	}

	public bool Hidden
	{
		get
		{
			return (flags & 4) != 0;
		}
		set
		{
			if (!value)
			{
				flags &= 251;
				return;
			}
			flags |= 4;
		}
	}

	public bool Collapsed
	{
		get
		{
			return (flags & 8) != 0;
		}
		set
		{
			if (!value)
			{
				flags &= 247;
			}
			else
			{
				flags |= 8;
			}
		}
	}

	public bool Filtered
	{
		get
		{
			return (flags & 0x10) != 0;
		}
		set
		{
			if (value)
			{
				flags |= 16;
			}
			else
			{
				flags &= 239;
			}
		}
	}

	public void ApplyPivotCache(int index)
	{
		CellEntry3 entry = Entries().aqtp(index);
		if (entry != null)
		{
			// A null entry and a kind other than Column or Row both fall through to the exception.
			if (entry.qnc == ContentKind2.Column || entry.qnc == ContentKind2.Row)
			{
				ApplyDataSource(entry);
				return;
			}
		}
		throw new ArgumentException(RecordTableEnumerator.b("", 16));
	}

	public void ApplyDataSource(CellEntry3 entry)
	{
		if (entry == null)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 18));
		}
		if (entry.qnc != ContentKind2.Column && entry.qnc != ContentKind2.Row)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 18));
		}
		ChartFormat2 format = entry.qmx;
		// A fresh SxRng replaces any earlier one even if neither branch below applies. In that
		// case the range has no items and qnx and qnw are not called.
		format.aqol = new SxRng(format);
		format.aqod |= 16;
		SxRng range = format.aqol;
		range.dsq = true;
		range.dsr = true;
		range.dta = entry.qnj;
		string[] array;
		if (format.aqpm())
		{
			array = format.aqpf();
			range.dsz = 1.0;
			range.dsx = CodeTranslator.anim(array[0]);
			range.dsy = CodeTranslator.anim(array[1]);
			range.dst = new ArrayList();
			if (format.aqpp())
			{
				PendingWriteState blank = new PendingWriteState();
				blank.Value = null;
				range.dst.Add(blank);
			}
			object[] items = format.aqpi(range);
			int index = 0;
			while (index < items.Length)
			{
				PendingWriteState state = new PendingWriteState();
				state.Value = items[index];
				range.dst.Add(state);
				index++;
			}
			entry.qnx();
			entry.qnw();
			return;
		}
		if (!format.aqpl())
		{
			return;
		}
		array = format.aqpf();
		range.dss = SheetProtection.Days;
		try
		{
			// If parsing fails, the exception is swallowed and dsv and dsw keep whatever the new
			// SxRng held.
			range.dsv = DateTime.Parse(array[0]);
			range.dsw = DateTime.Parse(array[1]);
		}
		catch (Exception)
		{
		}
		range.dsz = 1.0;
		range.dst = new ArrayList();
		object[] dateItems = format.aqpi(range);
		int position = 0;
		while (position < dateItems.Length)
		{
			PendingWriteState state = new PendingWriteState();
			state.Value = dateItems[position];
			range.dst.Add(state);
			position++;
		}
		entry.qnx();
		entry.qnw();
	}

	public void ApplyNumericRange(int index, double start, double end, ArrayList groups, double interval)
	{
		CellEntry3 entry = Entries().aqtp(index);
		if (entry == null || (entry.qnc != ContentKind2.Column && entry.qnc != ContentKind2.Row))
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 18));
		}
		ApplyNumericSource(entry, start, end, groups, interval);
	}

	public void ApplyNumericSource(CellEntry3 entry, double start, double end, ArrayList groups, double interval)
	{
		if (entry == null || (entry.qnc != ContentKind2.Column && entry.qnc != ContentKind2.Row))
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 2));
		}
		// A null groups list returns before the format is touched.
		if (groups == null)
		{
			return;
		}
		ChartFormat2 format = entry.qmx;
		// aqpk and the new SxRng are applied before the checks below, so a throw leaves them in
		// place.
		format.aqpk(true);
		format.aqol = new SxRng(format);
		SxRng range = format.aqol;
		range.dsr = false;
		range.dsq = false;
		range.dta = entry.qnj;
		// The negated comparison also rejects NaN bounds. For example, start 0 and end 100 pass.
		if (!(end >= start))
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 2));
		}
		// Only a single Value group with a positive interval is accepted. An interval of 0 or NaN
		// throws.
		if (groups.Count != 1 || (SheetProtection)groups[0] != SheetProtection.Value || !(interval > 0.0))
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 2));
		}
		range.dsx = start;
		range.dsy = end;
		range.dsz = interval;
		range.dss = SheetProtection.Value;
		range.dst = new ArrayList();
		object[] items = format.aqpi(start.ToString(), end.ToString(), groups, interval, SheetProtection.Value);
		int position = 0;
		while (position < items.Length)
		{
			PendingWriteState state = new PendingWriteState();
			state.Value = items[position];
			range.dst.Add(state);
			position++;
		}
		entry.qnx();
		entry.qnw();
	}

	/// <summary>
	/// Checks the entry the same way as the other index overloads, then hands the date bounds,
	/// groups and interval to BuildPivotRecords.
	/// </summary>
	public void ApplyDateRange(int index, DateTime start, DateTime end, ArrayList groups, int interval)
	{
		CellEntry3 entry = Entries().aqtp(index);
		if (entry == null || (entry.qnc != ContentKind2.Column && entry.qnc != ContentKind2.Row))
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 4));
		}
		BuildPivotRecords(entry, start, end, groups, interval);
	}
}
