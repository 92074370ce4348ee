/// <summary>
/// A new item is visible and active until told otherwise, and its name stays null until assigned.
/// </summary>
internal partial class ItemState
{
	internal bool visible = true;

	internal bool active = true;

	internal string name;

	public bool Visible()
	{
		return this.visible;
	}

	public void Visible(bool A_0)
	{
		this.visible = A_0;
	}

	public bool Active()
	{
		return this.active;
	}

	public void Active(bool A_0)
	{
		this.active = A_0;
	}
}
