/// <summary>
/// Holds settable layout state for a sheet: several flags, a style, an anchor and content bounds,
/// with visible and enabled starting true and the rest false. IsHidden and IsCollapsed share one
/// field, so setting either changes both. Storing content through SetContent marks the layout
/// changed, which IsModified reports; only the internal IsChanged setter can reset that mark.
/// </summary>
internal class SheetLayout
{
	private bool hidden;

	private SheetStyle style;

	private CellBounds content;

	private bool changed;

	private bool visible = true;

	private AnchorInfo anchor;

	private bool enabled = true;

	private bool locked;

	public bool IsHidden
	{
		get
		{
			return hidden;
		}
		set
		{
			hidden = value;
		}
	}

	public bool IsCollapsed
	{
		get
		{
			return hidden;
		}
		set
		{
			hidden = value;
		}
	}

	public SheetStyle Style
	{
		get
		{
			return style;
		}
		set
		{
			style = value;
		}
	}

	public CellBounds GetContent()
	{
		return content;
	}

	public void SetContent(CellBounds value)
	{
		content = value;
		changed = true;
	}

	public bool IsModified
	{
		get
		{
			return changed;
		}
	}

	internal bool IsChanged
	{
		get
		{
			return changed;
		}
		set
		{
			changed = value;
		}
	}

	public bool IsVisible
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

	public bool IsEnabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}

	public AnchorInfo Anchor
	{
		get
		{
			return anchor;
		}
		set
		{
			anchor = value;
		}
	}

	public bool IsLocked
	{
		get
		{
			return locked;
		}
		set
		{
			locked = value;
		}
	}
}
