/// <summary>
/// Three flag properties backed by fields: Visible and Locked start false, Enabled starts true; the
/// static Default instance is created with these values.
/// </summary>
internal class ViewOptions
{
	private bool visible;

	private bool locked;

	private bool enabled = true;

	internal static ViewOptions Default;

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

	public bool Locked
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

	public bool Enabled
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

	static ViewOptions()
	{
		Default = new ViewOptions();
	}
}
