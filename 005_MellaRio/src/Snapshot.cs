internal partial class Snapshot
{
	internal string name;

	private long position;

	internal bool isCopy;

	public long Position
	{
		get
		{
			return position;
		}
		set
		{
			position = value;
			// Setting Position, even to the same value, marks the snapshot as no longer a copy.
			isCopy = false;
		}
	}

	internal Snapshot(string name, long position)
	{
		this.name = name;
		this.position = position;
	}

	internal Snapshot(Snapshot other)
	{
		name = other.name;
		position = other.position;
		// isCopy stays true until Position is next assigned.
		isCopy = true;
	}
}
