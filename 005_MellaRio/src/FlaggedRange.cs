/// <summary>
/// Wraps an AreaBase built from one index, three indices or an index plus two index arrays,
/// together with a byte that Options and Precision both return as an unsigned value from 0 to 255,
/// while IsEnabled always returns true.
/// </summary>
internal class FlaggedRange : AreaBase
{
	private byte flags;

	public FlaggedRange(ArgumentIndex first, byte flags)
		: base(first)
	{
		this.flags = flags;
	}

	public FlaggedRange(ArgumentIndex first, ArgumentIndex second, ArgumentIndex third, byte flags)
		: base(first, second, third)
	{
		this.flags = flags;
	}

	public FlaggedRange(ArgumentIndex first, ArgumentIndex[] second, ArgumentIndex[] third, byte flags)
		: base(first, second, third)
	{
		this.flags = flags;
	}

	public override int Options()
	{
		return flags & 0xFF;
	}

	public override int Precision()
	{
		return flags & 0xFF;
	}

	public override bool IsEnabled()
	{
		return true;
	}
}
