internal partial class NamedItem
{
	/// <summary>
	/// Plain backing fields with no checks, so null or empty names, captions and parents are stored
	/// as given.
	/// </summary>
	private string name;

	private string caption;

	private bool isVisible;

	private ContainerInfo parent;

	internal string Name
	{
		get
		{
			return this.name;
		}
		set
		{
			this.name = value;
		}
	}

	internal string Caption
	{
		get
		{
			return this.caption;
		}
		set
		{
			this.caption = value;
		}
	}

	internal bool IsVisible
	{
		get
		{
			return this.isVisible;
		}
		set
		{
			this.isVisible = value;
		}
	}

	/// <summary>
	/// The setter only assigns the reference and does not add this item to the container.
	/// </summary>
	internal ContainerInfo Parent
	{
		get
		{
			return this.parent;
		}
		set
		{
			this.parent = value;
		}
	}
}
