internal partial class CellState
{
	/// <summary>
	/// Returns false, without shifting anything, unless the range covers this state across the
	/// other axis. For row operations the range must start at or before FirstColumn and reach at
	/// least ColumnWidth. For column operations it must span BaseRow to EndRow. Otherwise the shift
	/// goes to TryShiftRows or TryShiftColumns, with the count negated for removals: RemoveRows
	/// with count 3 calls TryShiftRows(range.FirstRow, -3). Unlisted criteria return false.
	/// </summary>
	internal bool IsInRange(CellRange4 range, int count, Criteria3 criteria)
	{
		switch (criteria)
		{
		default:
			return false;
		case Criteria3.InsertRows:
			if (range.FirstColumn > FirstColumn || range.LastColumn < ColumnWidth)
			{
				return false;
			}
			return TryShiftRows(range.FirstRow, count);
		case Criteria3.RemoveColumns:
			if (range.FirstRow > BaseRow || range.LastRow < EndRow)
			{
				return false;
			}
			return TryShiftColumns(range.FirstColumn, -count);
		case Criteria3.InsertColumns:
			if (range.FirstRow > BaseRow || range.LastRow < EndRow)
			{
				return false;
			}
			return TryShiftColumns(range.FirstColumn, count);
		case Criteria3.RemoveRows:
			if (range.FirstColumn > FirstColumn || range.LastColumn < ColumnWidth)
			{
				return false;
			}
			return TryShiftRows(range.FirstRow, -count);
		}
	}

	/// <summary>
	/// Kept as flag 32 of Computer; the getter and setter touch no other state.
	/// </summary>
	public bool StateFlag32
	{
		get
		{
			return Computer.GetFlag(32);
		}
		set
		{
			Computer.SetFlag(value, 32);
		}
	}

	public bool StateFlag2
	{
		get
		{
			return Computer.GetFlag(2);
		}
		set
		{
			// The texts are built before the flag changes, from the current viewport and
			// selection, so clearing can compare against the same text that setting would have
			// written.
			CellRange4 viewport = GetViewport();
			CellRange4 selection = GetSelectionBounds();
			CapabilitySource source = Book.Options.GetCapabilitySource();
			object[] parts = new object[4];
			parts[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
			// Rows are shown offset by one, so a FirstRow of 0 appears as 1.
			parts[1] = viewport.FirstRow + 1;
			parts[2] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
			parts[3] = selection.FirstRow + 1;
			string text = string.Concat(parts);
			// Both halves of the second text use selection.FirstColumn.
			string text2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + DateConverter3.FormatIndex(selection.FirstColumn) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + DateConverter3.FormatIndex(selection.FirstColumn);
			if (value)
			{
				// Setting true fills both texts only when the primary text is null or empty, so
				// text already present is kept.
				if (source.GetPrimaryText() == null || source.GetPrimaryText().Equals(""))
				{
					source.SetPrimaryText(text);
					source.SetSecondaryText(text2);
				}
			}
			else if (StateFlag2 && source.GetPrimaryText() != null && source.GetPrimaryText().Equals(text))
			{
				// Reached only when the flag was already set and the primary text still matches
				// this state's text, so text written elsewhere survives a clear.
				source.SetPrimaryText(null);
				source.SetSecondaryText(null);
			}
			// Stored last, so the StateFlag2 read above sees the previous value.
			Computer.SetFlag(value, 2);
		}
	}

	public bool IsVisible
	{
		get
		{
			return FormulaHost.GetVisible();
		}
		set
		{
			FormulaHost.SetVisible(value);
		}
	}

	public bool IsActivated
	{
		get
		{
			return Activation.GetActive();
		}
	}

	/// <summary>
	/// With true, every state enumerated from Book is deactivated except this one, which is
	/// activated. With false, only this state is deactivated and the others keep their current
	/// state.
	/// </summary>
	public void SetChildrenActive(bool value)
	{
		if (value)
		{
			foreach (CellState state in Book)
			{
				if (state != this)
				{
					state.Activation.SetActive(false);
				}
				else
				{
					state.Activation.SetActive(true);
				}
			}
			return;
		}
		Activation.SetActive(value);
	}

	/// <summary>
	/// Exposes the raw Precision byte; the FlagBit properties below each read or change one bit of
	/// that same byte.
	/// </summary>
	internal byte Flags
	{
		get
		{
			return Precision;
		}
		set
		{
			Precision = value;
		}
	}

	public bool FlagBit1
	{
		get
		{
			return (Precision & 1) != 0;
		}
		set
		{
			if (value)
			{
				Precision |= 1;
				return;
			}
			// 254 keeps every bit but bit 1: a Precision of 3 becomes 2.
			Precision &= 254;
		}
	}

	public bool FlagBit2
	{
		get
		{
			return (Precision & 2) != 0;
		}
		set
		{
			if (value)
			{
				Precision |= 2;
				return;
			}
			Precision &= 253;
		}
	}

	public bool FlagBit4
	{
		get
		{
			return (Precision & 4) != 0;
		}
		set
		{
			if (value)
			{
				Precision |= 4;
				return;
			}
			Precision &= 251;
		}
	}

	public bool FlagBit8
	{
		get
		{
			return (Precision & 8) != 0;
		}
		set
		{
			if (!value)
			{
				Precision &= 247;
				return;
			}
			Precision |= 8;
		}
	}

	public bool FlagBit16
	{
		get
		{
			return (Precision & 16) != 0;
		}
		set
		{
			if (!value)
			{
				Precision &= 239;
				return;
			}
			Precision |= 16;
		}
	}

	public void GetPivotField(int index)
	{
		CellRecord9 record = Values.GetItem(index);
		// Null records, and records whose Kind is neither Primary nor Secondary, are rejected with
		// ArgumentException before anything changes.
		if (record == null || (record.Kind != FlagSet.Primary && record.Kind != FlagSet.Secondary))
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		}
		ApplyPivotFilter(record);
	}

	public void ApplyPivotFilter(CellRecord9 record)
	{
		if (record == null || (record.Kind != FlagSet.Primary && record.Kind != FlagSet.Secondary))
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}
		CacheDefinition cache = record.Cache;
		// Any existing range on the cache is replaced, and bit 16 is set on its flags. This
		// happens even for a field that is neither numeric nor date, which then gets no items.
		cache.Range = new MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng(cache);
		cache.Flags |= 16;
		MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng sxRng = cache.Range;
		sxRng.AutoStart = true;
		sxRng.AutoEnd = true;
		sxRng.FieldIndex = record.FieldIndex;
		if (cache.IsNumeric())
		{
			string[] bounds = cache.GetBounds();
			sxRng.Interval = 1.0;
			// The first two bounds give the start and end, parsed with the invariant culture, and
			// the step is 1.
			sxRng.StartValue = CodeMapper.ParseInvariantDouble(bounds[0]);
			sxRng.EndValue = CodeMapper.ParseInvariantDouble(bounds[1]);
			sxRng.Items = new System.Collections.ArrayList();
			// A blank item goes first when the cache has blanks; the date branch adds none.
			if (cache.HasBlank())
			{
				CacheValue blank = new CacheValue();
				blank.Value = null;
				sxRng.Items.Add(blank);
			}
			object[] items = cache.GetGroupItems(sxRng);
			for (int i = 0; i < items.Length; i++)
			{
				CacheValue item = new CacheValue();
				item.Value = items[i];
				sxRng.Items.Add(item);
			}
			// Items are refreshed before the layout that depends on them.
			record.RefreshItems();
			record.RefreshLayout();
		}
		else if (cache.IsDate())
		{
			string[] bounds = cache.GetBounds();
			sxRng.GroupBy = FieldType2.Date;
			try
			{
				// DateTime.Parse uses the current culture. A failure is swallowed, leaving the
				// start and end dates as the new range holds them, while items are still built.
				sxRng.StartDate = System.DateTime.Parse(bounds[0]);
				sxRng.EndDate = System.DateTime.Parse(bounds[1]);
			}
			catch (System.Exception)
			{
			}
			sxRng.Interval = 1.0;
			sxRng.Items = new System.Collections.ArrayList();
			object[] items = cache.GetGroupItems(sxRng);
			for (int i = 0; i < items.Length; i++)
			{
				CacheValue item = new CacheValue();
				item.Value = items[i];
				sxRng.Items.Add(item);
			}
			record.RefreshItems();
			record.RefreshLayout();
		}
	}

	public void ApplyNumericFilter(int index, double start, double end, System.Collections.ArrayList types, double interval)
	{
		CellRecord9 record = Values.GetItem(index);
		if (record == null || (record.Kind != FlagSet.Primary && record.Kind != FlagSet.Secondary))
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		}
		ApplyNumericFilterToField(record, start, end, types, interval);
	}

	public void ApplyNumericFilterToField(CellRecord9 record, double start, double end, System.Collections.ArrayList types, double interval)
	{
		if (record == null || (record.Kind != FlagSet.Primary && record.Kind != FlagSet.Secondary))
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		// A null types list returns before any change.
		if (types == null)
		{
			return;
		}
		CacheDefinition cache = record.Cache;
		// The cache is marked grouped and given a new range before the checks below. An invalid
		// argument therefore throws with these changes already made.
		cache.SetGrouped(true);
		cache.Range = new MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng(cache);
		MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng sxRng = cache.Range;
		sxRng.AutoEnd = false;
		sxRng.AutoStart = false;
		sxRng.FieldIndex = record.FieldIndex;
		// Written as a negation, so a NaN bound also fails; start 10 with end 5 throws.
		if (!(end >= start))
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		// Exactly one type is accepted, and it must be Number, with a positive interval; a NaN
		// interval fails.
		if (types.Count != 1 || (FieldType2)types[0] != FieldType2.Number || !(interval > 0.0))
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		sxRng.StartValue = start;
		sxRng.EndValue = end;
		sxRng.Interval = interval;
		sxRng.GroupBy = FieldType2.Number;
		sxRng.Items = new System.Collections.ArrayList();
		// The group items are computed from string forms of the bounds, produced with the current
		// culture.
		object[] items = cache.GetGroupItems(start.ToString(), end.ToString(), types, interval, FieldType2.Number);
		for (int i = 0; i < items.Length; i++)
		{
			CacheValue item = new CacheValue();
			item.Value = items[i];
			sxRng.Items.Add(item);
		}
		record.RefreshItems();
		record.RefreshLayout();
	}

	public void ApplyDateFilter(int index, System.DateTime start, System.DateTime end, System.Collections.ArrayList types, int interval)
	{
		// Uses the same lookup and Kind check as ApplyNumericFilter, then hands the record to
		// BuildRecords.
		CellRecord9 record = Values.GetItem(index);
		if (record == null || (record.Kind != FlagSet.Primary && record.Kind != FlagSet.Secondary))
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		}
		BuildRecords(record, start, end, types, interval);
	}
}
