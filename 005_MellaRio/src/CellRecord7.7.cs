/*
 * Adjusts a cell record when rows or columns are inserted or deleted, exposes its flags, and sets
 * up grouping on row or column items of its data table. The flags live either in a private byte or
 * in the Content, Builder and Cache members. The index-based public methods look up an item with
 * DataTable().aowz, reject it unless its kind is Row or Column, and pass it to an item-based
 * method. The item-based methods replace the item's name's SxRng, fill its dlb list with CellItem
 * values, then call prl and prk on the item. Setting Enabled to true switches off every other
 * record in Host.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;

internal partial class CellRecord7 {

	// Methods
	internal bool MatchesRange(CellRange3 range, int count, ColorKey key)
	{
		// A shift happens only when the range covers the record across the other axis. For
		// InsertRows that means acpm <= ColumnStart and acpn >= ColumnEnd. Delete cases pass
		// -count, so the same TryShift methods move things the other way, and the result is
		// whatever TryShift returns.
		switch (key)
		{
			case ColorKey.InsertRows:
				if (range.acpm > ColumnStart || range.acpn < ColumnEnd)
				{
					return false;
				}
				return TryShiftRows(range.acpk, count);
			case ColorKey.DeleteColumns:
				if (range.acpk > BaseIndex || range.acpl < BottomRow)
				{
					return false;
				}
				return TryShiftColumns(range.acpm, -count);
			case ColorKey.InsertColumns:
				if (range.acpk > BaseIndex || range.acpl < BottomRow)
				{
					return false;
				}
				return TryShiftColumns(range.acpm, count);
			case ColorKey.DeleteRows:
				if (range.acpm > ColumnStart || range.acpn < ColumnEnd)
				{
					return false;
				}
				return TryShiftRows(range.acpk, -count);
			default:
				return false;
		}
	}

	// Properties
	public bool IsCollapsed
	{
		get
		{
			return Content.akit(32);
		}
		set
		{
			Content.akit(value, 32);
		}
	}

	public bool IsPending
	{
		get
		{
			return Content.akit(2);
		}
		set
		{
			// The two strings are built from the placement's and content range's rows, with 1
			// added to turn zero-based rows into one-based ones (acpk 0 becomes 1).
			CellRange3 val = Placement();
			CellRange3 val2 = ContentRange();
			CellFormat8 val3 = Host.sna.kvz();
			int num = 10;
			string arg_57_0 = string.Concat(new object[]
			{
				RecordTableEnumerator.b("", num),
				val.acpk + 1,
				RecordTableEnumerator.b("", num),
				val2.acpk + 1
			});
			string arg_77_0 = RecordTableEnumerator.b("", num) + CellReferenceParser2.atio(val2.acpm) + RecordTableEnumerator.b("", num) + CellReferenceParser2.atio(val2.acpm);
			// On true, the strings are written only when uyf is null or empty, so an existing
			// value is kept. On false, they are cleared only if this record was pending and the
			// stored value matches its own string, which leaves another record's value alone. The
			// bit is written last because the else branch reads IsPending before it changes.
			if (value)
			{
				if (val3.uyf() == null || val3.uyf().Equals(""))
				{
					val3.uyg(arg_57_0);
					val3.uye(arg_77_0);
				}
			}
			else if (IsPending && val3.uyf() != null && val3.uyf().Equals(arg_57_0))
			{
				val3.uyg(null);
				val3.uye(null);
			}
			Content.akit(value, 2);
		}
	}

	public bool Visible
	{
		get
		{
			return Builder.fvc();
		}
		set
		{
			Builder.fvc(value);
		}
	}

	public bool Enabled
	{
		get
		{
			return Cache.abvx();
		}
		set
		{
			// Setting true is exclusive: each record in Host is set false except this one, which
			// is set true. Setting false touches only this record.
			if (value)
			{
				CellRecord7 current;
				IEnumerator enumerator = Host.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						current = (CellRecord7)enumerator.Current;
						if (current != this)
						{
							current.Cache.abvx(false);
						}
						else
						{
							current.Cache.abvx(true);
						}
					}
				}
				finally
				{
					// Disposes the enumerator when it supports IDisposable, as a foreach loop
					// would.
					IDisposable val = enumerator as IDisposable;
					if (val != null)
					{
						val.Dispose();
					}
				}
			}
			else
			{
				Cache.abvx(value);
			}
		}
	}

	internal byte OptionBits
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

	/// <summary>
	/// The flags byte holds bit 1 AutoFit, 2 Sorted, 4 Filtered, 8 Summary and 16 Repeated.
	/// Clearing masks with the complement inside a byte, so 254 clears bit 1.
	/// </summary>
	public bool IsAutoFit
	{
		get
		{
			return (flags & 1) != 0;
		}
		set
		{
			if (value)
			{
				flags |= 1;
			}
			else
			{
				flags &= 254;
			}
		}
	}

	public bool IsSorted
	{
		get
		{
			return (flags & 2) != 0;
		}
		set
		{
			if (value)
			{
				flags |= 2;
			}
			else
			{
				flags &= 253;
			}
		}
	}

	public bool IsFiltered
	{
		get
		{
			return (flags & 4) != 0;
		}
		set
		{
			if (value)
			{
				flags |= 4;
			}
			else
			{
				flags &= 251;
			}
		}
	}

	public bool IsSummary
	{
		get
		{
			return (flags & 8) != 0;
		}
		set
		{
			if (value)
			{
				flags |= 8;
			}
			else
			{
				flags &= 247;
			}
		}
	}

	public bool IsRepeated
	{
		get
		{
			return (flags & 16) != 0;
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

	public void ApplyAxisItem(int index)
	{
		int num = 1;
		CellRecord2 item = DataTable().aowz(index);
		if (item == null)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", num));
		}
		if (item.pqp != CellKind.Row && item.pqp != CellKind.Column)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", num));
		}
		RefreshPivotCache(item);
	}

	public void RefreshPivotCache(CellRecord2 item)
	{
		int num = 8;
		// Any earlier SxRng is replaced and bit 16 of aorn is set. If the name is neither
		// auto-open nor external, the method returns after that setup without calling prl or prk.
		if (item == null || (item.pqp != CellKind.Row && item.pqp != CellKind.Column))
		{
			throw new ArgumentException(RecordTableEnumerator.b("", num));
		}
		DefinedName3 name = item.pqk;
		name.pivotRange = new SxRng(name);
		name.aorn |= 16;
		SxRng range = name.pivotRange;
		range.dkw = true;
		range.dkx = true;
		range.dlj = item.pqw;
		if (name.IsAutoOpen())
		{
			// Numeric bounds come from XmlHelper.alpl on the min and max strings, with a step of
			// 1. A leading CellItem with a null lca is added when the name has external
			// references.
			string[] bounds = name.GetMinMaxStrings();
			range.dlh = 1d;
			range.dlf = XmlHelper.alpl(bounds[0]);
			range.dlg = XmlHelper.alpl(bounds[1]);
			range.dlb = new ArrayList();
			if (name.HasExternalReferences())
			{
				CellItem empty = new CellItem();
				empty.lca = null;
				range.dlb.Add(empty);
			}
			object[] values = name.BuildPivotValues(range);
			for (int i = 0; i < values.Length; i++)
			{
				CellItem cellItem = new CellItem();
				cellItem.lca = values[i];
				range.dlb.Add(cellItem);
			}
			item.prl();
			item.prk();
			return;
		}
		if (!name.IsExternal())
		{
			return;
		}
		string[] dates = name.GetMinMaxStrings();
		range.dla = FieldId.Days;
		// If parsing fails, the exception is swallowed and dld and dle keep whatever the new SxRng
		// began with.
		try
		{
			range.dld = DateTime.Parse(dates[0]);
			range.dle = DateTime.Parse(dates[1]);
		}
		catch (Exception)
		{
		}
		range.dlh = 1d;
		range.dlb = new ArrayList();
		object[] dateValues = name.BuildPivotValues(range);
		for (int i = 0; i < dateValues.Length; i++)
		{
			CellItem cellItem = new CellItem();
			cellItem.lca = dateValues[i];
			range.dlb.Add(cellItem);
		}
		item.prl();
		item.prk();
	}

	public void ApplyNumericRange(int index, double start, double end, ArrayList groupBy, double interval)
	{
		int num = 6;
		CellRecord2 item = DataTable().aowz(index);
		if (item == null)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", num));
		}
		if (item.pqp != CellKind.Row && item.pqp != CellKind.Column)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", num));
		}
		ApplyNumericRangeToItem(item, start, end, groupBy, interval);
	}

	public void ApplyNumericRangeToItem(CellRecord2 item, double start, double end, ArrayList groupBy, double interval)
	{
		int num = 18;
		if (item == null || (item.pqp != CellKind.Row && item.pqp != CellKind.Column))
		{
			throw new ArgumentException(RecordTableEnumerator.b("", num));
		}
		// A null groupBy returns quietly before the name is touched. Later failures throw only
		// after SetPublished and the new SxRng are already in place.
		if (groupBy == null)
		{
			return;
		}
		DefinedName3 name = item.pqk;
		name.SetPublished(true);
		name.pivotRange = new SxRng(name);
		SxRng range = name.pivotRange;
		range.dkx = false;
		range.dkw = false;
		range.dlj = item.pqw;
		// Written as a negation so that a NaN bound is also rejected.
		if (!(end >= start))
		{
			throw new ArgumentException(RecordTableEnumerator.b("", num));
		}
		// Accepts exactly one FieldId.Range entry and a positive interval, which also rejects NaN.
		// For example start 0, end 100 and interval 10 is accepted.
		if (groupBy.Count != 1 || (FieldId)groupBy[0] != FieldId.Range || !(interval > 0d))
		{
			throw new ArgumentException(RecordTableEnumerator.b("", num));
		}
		range.dlf = start;
		range.dlg = end;
		range.dlh = interval;
		range.dla = FieldId.Range;
		range.dlb = new ArrayList();
		// The bounds are passed to BuildSeriesValues as strings made with ToString.
		object[] values = name.BuildSeriesValues(start.ToString(), end.ToString(), groupBy, interval, FieldId.Range);
		for (int i = 0; i < values.Length; i++)
		{
			CellItem cellItem = new CellItem();
			cellItem.lca = values[i];
			range.dlb.Add(cellItem);
		}
		item.prl();
		item.prk();
	}

	public void ApplyDateRange(int index, DateTime start, DateTime end, ArrayList groupBy, int interval)
	{
		int num = 1;
		CellRecord2 item = DataTable().aowz(index);
		if (item == null)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", num));
		}
		if (item.pqp != CellKind.Row && item.pqp != CellKind.Column)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", num));
		}
		// Does the same lookup and kind check as the numeric version, then hands date grouping to
		// BuildPivot.
		BuildPivot(item, start, end, groupBy, interval);
	}
}
