internal partial class ItemState
{
	/// <summary>
	/// Both flags start true, so a new item counts as visible and active until a setter clears
	/// them.
	/// </summary>
	internal bool visible = true;

	internal bool active = true;

	internal string name;

	public bool Visible()
	{
		return this.visible;
	}

	public void Visible(bool value)
	{
		this.visible = value;
	}

	public bool Active()
	{
		return this.active;
	}

	public void Active(bool value)
	{
		this.active = value;
	}
}
