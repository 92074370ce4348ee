/// <summary>
/// Keeps the threshold entries, optional segments, and visible, enabled and reversed flags for a
/// mode. Setting Mode clears the segments and, when the entry count differs from
/// ValueConverter2.GetCount for the new mode, refills the entries with percent defaults: 0/33/67
/// for a count of 3, quarters for 4 and fifths for 5. Any other count leaves the list empty, and
/// exceptions during the refill are caught and ignored. Mode reports Custom whenever there are
/// segments. Segments is built lazily, with one ConditionIcon per entry, while SetModeValue changes
/// only the stored mode.
/// </summary>
internal class StepSettings
{
	private bool isReversed;

	private RecordKind3 mode = RecordKind3.Standard;

	private bool isVisible = true;

	private bool isEnabled = true;

	internal SegmentCollection segments;

	private RowList entries;

	private BookContext owner;

	public SegmentCollection Segments
	{
		get
		{
			if (segments == null)
			{
				CreateSegments(entries.Count);
			}
			return segments;
		}
	}

	internal StepSettings(BookContext owner)
	{
		this.owner = owner;
		entries = new RowList(owner);
		entries.IsOwned = true;
	}

	private void CreateSegments(int count)
	{
		segments = new SegmentCollection();
		for (int i = 0; i < count; i++)
		{
			ConditionIcon segment = new ConditionIcon(mode, i);
			segments.Add(segment);
		}
	}

	internal void CopyFrom(StepSettings source, CopyContext context, int rowOffset, int columnOffset)
	{
		isVisible = source.isVisible;
		isEnabled = source.isEnabled;
		isReversed = source.isReversed;
		mode = source.mode;
		entries.CopyFrom(source.entries, context, rowOffset, columnOffset);
		if (source.segments != null && source.segments.Count > 0)
		{
			segments = new SegmentCollection();
			segments.AddRange(source.segments);
		}
	}

	internal static StepSettings Create(BookContext owner)
	{
		StepSettings settings = new StepSettings(owner);
		settings.Mode = RecordKind3.Standard;
		return settings;
	}

	private void AddDefaultEntries(int count)
	{
		if (count == 3)
		{
			entries.Add(new CellItem(owner, ElementKind.Percent, (object)0));
			entries.Add(new CellItem(owner, ElementKind.Percent, (object)33));
			entries.Add(new CellItem(owner, ElementKind.Percent, (object)67));
		}
		else if (count == 4)
		{
			entries.Add(new CellItem(owner, ElementKind.Percent, (object)0));
			entries.Add(new CellItem(owner, ElementKind.Percent, (object)25));
			entries.Add(new CellItem(owner, ElementKind.Percent, (object)50));
			entries.Add(new CellItem(owner, ElementKind.Percent, (object)75));
		}
		else if (count == 5)
		{
			entries.Add(new CellItem(owner, ElementKind.Percent, (object)0));
			entries.Add(new CellItem(owner, ElementKind.Percent, (object)20));
			entries.Add(new CellItem(owner, ElementKind.Percent, (object)40));
			entries.Add(new CellItem(owner, ElementKind.Percent, (object)60));
			entries.Add(new CellItem(owner, ElementKind.Percent, (object)80));
		}
	}

	public RowList Entries
	{
		get
		{
			return entries;
		}
	}

	public RecordKind3 Mode
	{
		get
		{
			if (HasSegments)
			{
				return RecordKind3.Custom;
			}
			return mode;
		}
		set
		{
			mode = value;
			segments = null;
			int expected = ValueConverter2.GetCount(mode);
			int current = entries.Count;
			try
			{
				if (current != expected)
				{
					entries.Clear();
					AddDefaultEntries(expected);
				}
			}
			catch
			{
			}
		}
	}

	public bool HasSegments
	{
		get
		{
			if (segments != null)
			{
				return segments.Count != 0;
			}
			return false;
		}
	}

	internal void SetModeValue(RecordKind3 value)
	{
		mode = value;
	}

	public bool IsVisible
	{
		get
		{
			return isVisible;
		}
		set
		{
			isVisible = value;
		}
	}

	public bool IsReversed
	{
		get
		{
			return isReversed;
		}
		set
		{
			isReversed = value;
		}
	}

	internal bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}
}
