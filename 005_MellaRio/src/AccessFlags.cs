/// <summary>
/// Holds two flags that both start true and a caption that stays null until assigned.
/// </summary>
internal class AccessFlags
{
	internal bool isVisible = true;

	public bool GetIsVisible()
	{
		return this.isVisible;
	}

	public void SetIsVisible(bool value)
	{
		this.isVisible = value;
	}

	internal bool isEnabled = true;

	public bool GetIsEnabled()
	{
		return this.isEnabled;
	}

	public void SetIsEnabled(bool value)
	{
		this.isEnabled = value;
	}

	internal string Caption;
}
