/// <summary>
/// Holds a chart element's layout mode, a per-point format collection that is created on demand,
/// and several index, code and flag values, on top of the LayoutNode base. The constructor copies
/// surface presence from the chart's selection state, when there is one, and sets the absolute cell
/// mode. SetMode reacts to the new mode, while SetModeRaw only stores it. PointFormats creates the
/// collection on first use, while PeekPointFormats and ClearPointFormats read it or drop it without
/// creating one.
/// </summary>
internal class ChartSeries3 : LayoutNode
{
	internal byte[] FirstBytes;
	internal byte[] SecondBytes;
	private PointFormatCollection pointFormats;
	private int firstIndex;
	private int secondIndex;
	private bool pending;
	private bool locked;
	internal bool dirty;
	private ushort code;
	private InternalLegendPosition mode = InternalLegendPosition.Right;

	internal ChartSeries3(ChartModel2 chart) : base(chart)
	{
		if (chart.SelectionState != null)
		{
			hasSurface = chart.SelectionState.HasSurface();
		}
		SetCellMode(global::CellMode.Absolute);
	}

	public InternalLegendPosition GetMode()
	{
		return mode;
	}

	public void SetMode(InternalLegendPosition value)
	{
		InternalLegendPosition previous = mode;
		mode = value;
		// Switching to Custom from Top, Right or Corner marks the layout as pending, and from any
		// other mode pending keeps its value. In both cases the plot margins are switched to
		// manual layout.
		if (value == InternalLegendPosition.Custom)
		{
			if (previous == InternalLegendPosition.Top || previous == InternalLegendPosition.Right || previous == InternalLegendPosition.Corner)
			{
				pending = true;
			}
			OwnerDocument().PlotMargins.SetManualLayout(true);
			return;
		}
		// Every mode other than Custom fixes left, top and width, and height is left as it was.
		IsLeftFixed(true);
		IsTopFixed(true);
		IsWidthFixed(true);
	}

	internal void SetModeRaw(InternalLegendPosition value)
	{
		mode = value;
	}

	public PointFormatCollection PointFormats()
	{
		if (pointFormats == null)
		{
			pointFormats = new PointFormatCollection(OwnerDocument());
		}
		return pointFormats;
	}

	internal int GetFirstIndex()
	{
		return firstIndex;
	}

	internal void SetFirstIndex(int value)
	{
		firstIndex = value;
	}

	internal int GetSecondIndex()
	{
		return secondIndex;
	}

	internal void SetSecondIndex(int value)
	{
		secondIndex = value;
	}

	internal PointFormatCollection PeekPointFormats()
	{
		return pointFormats;
	}

	internal bool GetPending()
	{
		return pending;
	}

	internal void SetPending(bool value)
	{
		pending = value;
	}

	internal void ClearPointFormats()
	{
		pointFormats = null;
	}

	internal void CopyFrom(ChartSeries3 source)
	{
		base.CopyFrom(source);
		mode = source.mode;
		pending = source.pending;
		// An absent or empty source collection is not copied, so this object keeps whatever
		// collection it already had.
		if (source.pointFormats != null && source.pointFormats.Count != 0)
		{
			pointFormats = new PointFormatCollection(OwnerDocument());
			pointFormats.CopyFrom(source.pointFormats);
		}
	}

	internal bool GetLocked()
	{
		return locked;
	}

	internal void SetLocked3(bool value)
	{
		locked = value;
		// Setting the lock flag always marks the object dirty, even when the value does not
		// change.
		dirty = true;
	}

	internal ushort GetCode()
	{
		return code;
	}

	internal void SetCode(ushort value)
	{
		code = value;
	}
}
