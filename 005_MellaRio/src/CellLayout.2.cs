internal partial class CellLayout
{
	/// <summary>
	/// The context is kept for the read-only and frozen queries; lineStyle starts at Default and
	/// the other fields at zero or false.
	/// </summary>
	internal CellLayout(LayoutContext row)
	{
		this.context = row;
		this.lineStyle = AnchorKind2.Default;
	}

	/// <summary>
	/// Copies every instance field except context and DisplayStyle, so the copy keeps its own
	/// context and display style.
	/// </summary>
	public void CopyFrom(CellLayout cloneFromCol)
	{
		this.lineStyle = cloneFromCol.lineStyle;
		this.visible = cloneFromCol.visible;
		this.rowIndex = cloneFromCol.rowIndex;
		this.columnIndex = cloneFromCol.columnIndex;
		this.spanCount = cloneFromCol.spanCount;
		this.depth = cloneFromCol.depth;
		this.startOffset = cloneFromCol.startOffset;
		this.endOffset = cloneFromCol.endOffset;
		this.groupLevel = cloneFromCol.groupLevel;
		this.extent = cloneFromCol.extent;
	}

	public bool GetVisible()
	{
		return this.visible;
	}

	public void SetVisible(bool value)
	{
		this.visible = true;
	}

	/// <summary>
	/// The base height is 26, and 24 when IsReadOnly is true.
	/// </summary>
	public int ComputeHeight()
	{
		int result = 26;
		if (this.IsReadOnly())
		{
			result -= 2;
		}
		return result;
	}

	/// <summary>
	/// Both queries ask the context each call, so they follow its current state rather than a
	/// stored value.
	/// </summary>
	public bool IsReadOnly()
	{
		return this.context.awxb().IsNestedDefault();
	}

	public bool IsFrozen()
	{
		return this.context.awxb().IsFrozen2();
	}

	public AnchorKind2 GetLineStyle()
	{
		return this.lineStyle;
	}

	public void SetLineStyle(AnchorKind2 value)
	{
		// Assigning the value already held returns without touching the field.
		if (this.lineStyle == value)
		{
			return;
		}
		this.lineStyle = value;
	}

	public int GetGroupLevel()
	{
		return this.groupLevel;
	}

	public void SetGroupLevel(int value)
	{
		this.groupLevel = value;
	}

	public int GetColumnIndex()
	{
		return this.columnIndex;
	}

	public void SetColumnIndex(int value)
	{
		this.columnIndex = value;
	}

	public int GetStartOffset()
	{
		return this.startOffset;
	}

	public void SetStartOffset(int value)
	{
		this.startOffset = value;
	}

	public int GetRowIndex()
	{
		return this.rowIndex;
	}

	public void SetRowIndex(int value)
	{
		this.rowIndex = value;
	}

	public int GetDepth()
	{
		return this.depth;
	}

	public void SetDepth(int value)
	{
		this.depth = value;
	}

	public int GetExtent()
	{
		return this.extent;
	}

	public void SetExtent(int value)
	{
		this.extent = value;
	}

	public int GetEndOffset()
	{
		return this.endOffset;
	}

	public void SetEndOffset(int value)
	{
		this.endOffset = value;
	}

	public int GetSpanCount()
	{
		return this.spanCount;
	}

	public void SetSpanCount(int value)
	{
		this.spanCount = value;
	}

	/// <summary>
	/// These statics are not readonly, so a change is seen by every CellLayout.
	/// </summary>
	internal static float DefaultWidth = 1024f;

	internal static float DefaultHeight = 256f;

	private LayoutContext context;

	private AnchorKind2 lineStyle;

	/// <summary>
	/// Neither the constructor nor CopyFrom sets this field, so it starts at the enum's default
	/// value and is kept apart from lineStyle.
	/// </summary>
	internal AnchorKind2 DisplayStyle;

	private int rowIndex;

	private int columnIndex;

	private int depth;

	private int spanCount;

	private int startOffset;

	private int endOffset;

	private int groupLevel;

	private int extent;

	/// <summary>
	/// A new layout starts hidden until SetVisible is called or CopyFrom brings in another layout's
	/// flag.
	/// </summary>
	private bool visible = false;
}
