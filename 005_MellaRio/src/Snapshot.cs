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
			// Assigning a new position marks the record as no longer a copy, so the flag only
			// means untouched since copying.
			isCopy = false;
		}
	}

	internal Snapshot(string A_0, long A_1)
	{
		name = A_0;
		position = A_1;
	}

	internal Snapshot(Snapshot A_0)
	{
		name = A_0.name;
		position = A_0.position;
		isCopy = true;
	}
}
