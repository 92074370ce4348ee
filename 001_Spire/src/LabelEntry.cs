/// <summary>
/// Tree node holding a value, a visibility flag, a name, and selection and expansion flags, with a
/// child list created around itself and a link to its parent. New nodes start visible, unnamed,
/// unselected and collapsed.
/// </summary>
internal class LabelEntry : EffectEntry
{
	private object value;

	private bool visible;

	private string name;

	private EffectList3 children;

	private LabelEntry parent;

	private bool selected;

	private bool expanded;

	internal LabelEntry(LabelEntry parent, object value)
	{
		this.parent = parent;
		this.value = value;
		this.children = new EffectList3(this);
		this.visible = true;
		this.name = "";
		this.SetSelected(false);
		this.SetExpanded(false);
	}

	public object GetValue()
	{
		return this.value;
	}

	public void SetValue(object value)
	{
		this.value = value;
	}

	public bool GetVisible()
	{
		return this.visible;
	}

	public void SetVisible(bool value)
	{
		this.visible = value;
	}

	public string GetName()
	{
		return this.name;
	}

	public void SetName(string value)
	{
		this.name = value;
	}

	public ItemList GetChildren()
	{
		return this.children;
	}

	public EffectEntry GetParent()
	{
		return this.parent;
	}

	public bool GetSelected()
	{
		return this.selected;
	}

	public void SetSelected(bool value)
	{
		this.selected = value;
	}

	public bool GetExpanded()
	{
		return this.expanded;
	}

	public void SetExpanded(bool value)
	{
		this.expanded = value;
	}

	/// <summary>
	/// The copy shares the parent and value and keeps visibility, name and selection, but starts
	/// collapsed with its own new child list, so children are not carried over.
	/// </summary>
	public LabelEntry Clone()
	{
		LabelEntry entry;
		entry = new LabelEntry(this.parent, this.GetValue());
		entry.SetVisible(this.GetVisible());
		entry.SetName(this.GetName());
		entry.SetSelected(this.GetSelected());
		return entry;
	}
}
