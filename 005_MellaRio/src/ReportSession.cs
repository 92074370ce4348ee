/// <summary>
/// Holds the display settings for one CellRecord11: a layout code, visibility flags, a locked
/// RecordCollection3 of entries and a CellEntryCollection of items that is built on demand. Setting
/// Layout drops the items. If the entry count that CodeTranslator derives from the new layout
/// differs from the current count, the setter also rebuilds the entries with evenly spaced
/// defaults. CopyFrom takes over another session's flags, layout, entries and items.
/// </summary>
internal class ReportSession
{
	private bool frozen;

	private PaletteIndex layout = (PaletteIndex)6;

	private bool visible = true;

	private bool ready = true;

	internal CellEntryCollection items;

	private RecordCollection3 entries;

	private CellRecord11 record;

	public CellEntryCollection Items
	{
		get
		{
			// Built on first read with one BorderInfo per entry; the Layout setter resets this to
			// null so it is rebuilt.
			if (items == null)
			{
				int count = entries.Count;
				BuildItems(count);
			}
			return items;
		}
	}

	internal ReportSession(CellRecord11 record)
	{
		this.record = record;
		entries = new RecordCollection3(record);
		entries.isLocked = true;
	}

	private void BuildItems(int count)
	{
		items = new CellEntryCollection();
		for (int i = 0; i < count; i++)
		{
			BorderInfo item = new BorderInfo(layout, i);
			items.AddEntry(item);
		}
	}

	internal void CopyFrom(ReportSession source, RenderState state, int firstOffset, int secondOffset)
	{
		visible = source.visible;
		ready = source.ready;
		frozen = source.frozen;
		layout = source.layout;
		entries.CopyItemsFrom(source.entries, state, firstOffset, secondOffset);
		// Items are copied only when the source has some; otherwise this session keeps its own
		// items, which may be null.
		if (source.items != null && source.items.Count > 0)
		{
			items = new CellEntryCollection();
			items.CopyFrom(source.items);
		}
	}

	internal static ReportSession Create(CellRecord11 record)
	{
		ReportSession session = new ReportSession(record);
		// Goes through the setter rather than the field, so the default entries for layout 6 get
		// added even though the field already holds 6.
		session.Layout = (PaletteIndex)6;
		return session;
	}

	/// <summary>
	/// Only counts 3, 4 and 5 add entries, spaced by 100/count: for 4 that gives 0, 25, 50 and 75.
	/// Any other count leaves the cleared collection empty.
	/// </summary>
	private void AddDefaultEntries(int count)
	{
		if (count == 3)
		{
			entries.AddChecked(new ChildNode2(record, (ShapeKind)4, (object)0));
			entries.AddChecked(new ChildNode2(record, (ShapeKind)4, (object)33));
			entries.AddChecked(new ChildNode2(record, (ShapeKind)4, (object)67));
			return;
		}
		if (count == 4)
		{
			entries.AddChecked(new ChildNode2(record, (ShapeKind)4, (object)0));
			entries.AddChecked(new ChildNode2(record, (ShapeKind)4, (object)25));
			entries.AddChecked(new ChildNode2(record, (ShapeKind)4, (object)50));
			entries.AddChecked(new ChildNode2(record, (ShapeKind)4, (object)75));
			return;
		}
		if (count == 5)
		{
			entries.AddChecked(new ChildNode2(record, (ShapeKind)4, (object)0));
			entries.AddChecked(new ChildNode2(record, (ShapeKind)4, (object)20));
			entries.AddChecked(new ChildNode2(record, (ShapeKind)4, (object)40));
			entries.AddChecked(new ChildNode2(record, (ShapeKind)4, (object)60));
			entries.AddChecked(new ChildNode2(record, (ShapeKind)4, (object)80));
		}
	}

	public RecordCollection3 Entries
	{
		get
		{
			return entries;
		}
	}

	public PaletteIndex Layout
	{
		get
		{
			// Once any items exist, the getter reports code 21 instead of the stored layout.
			if (HasItems)
			{
				return (PaletteIndex)21;
			}
			return layout;
		}
		set
		{
			layout = value;
			items = null;
			int count = CodeTranslator.ClassifyFunctionKind(layout);
			int current = entries.Count;
			// Exceptions from clearing or adding are discarded; the new layout and the reset items
			// stay in place either way.
			try
			{
				if (current != count)
				{
					entries.Clear();
					AddDefaultEntries(count);
				}
			}
			catch
			{
			}
		}
	}

	public bool HasItems
	{
		get
		{
			if (items != null)
			{
				return items.Count != 0;
			}
			return false;
		}
	}

	/// <summary>
	/// Changes the layout without dropping the items or rebuilding the entries, unlike the Layout
	/// setter.
	/// </summary>
	internal void SetLayoutSilently(PaletteIndex value)
	{
		layout = value;
	}

	public bool Visible
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
		}
	}

	public bool Frozen
	{
		get
		{
			return frozen;
		}
		set
		{
			frozen = value;
		}
	}

	internal bool Ready
	{
		get
		{
			return ready;
		}
		set
		{
			ready = value;
		}
	}
}
