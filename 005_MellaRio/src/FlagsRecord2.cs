internal partial class FlagsRecord2
{
	internal ushort flags;

	internal string name;

	internal CellEntry3 cell;

	internal FlagsRecord2(CellEntry3 owner)
	{
		cell = owner;
		flags = 1;
	}

	/// <summary>
	/// Leaves the owning cell reference unchanged.
	/// </summary>
	internal void CopyFrom(FlagsRecord2 source)
	{
		name = source.name;
		flags = source.flags;
	}

	/// <summary>
	/// Counts the one bits among the 16 flag bits: flags of 5 give 2.
	/// </summary>
	internal short CountSetBits
	{
		get
		{
			int count = 0;
			if (flags == 1)
			{
				return 1;
			}
			if (flags == 0)
			{
				return 0;
			}
			for (int i = 0; i < 16; i++)
			{
				count += flags >> i & 1;
			}
			return (short)count;
		}
	}
}
