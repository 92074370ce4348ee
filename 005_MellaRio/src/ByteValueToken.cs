internal partial class ByteValueToken : CellAreaBase
{
	public ByteValueToken(EvalFlags type, byte val)
		: base(type)
	{
		rawValue = val;
	}

	public ByteValueToken(EvalFlags type, EvalFlags prevType, EvalFlags currentType, byte val)
		: base(type, prevType, currentType)
	{
		rawValue = val;
	}

	public ByteValueToken(EvalFlags type, EvalFlags[] prevTypes, EvalFlags[] currentTypes, byte val)
		: base(type, prevTypes, currentTypes)
	{
		rawValue = val;
	}

	/// <summary>
	/// Masking with 255 keeps the result in the range 0 to 255 whatever the stored field's width
	/// is, so a token built with 200 reports 200; Index returns the same number.
	/// </summary>
	public override int Value()
	{
		return rawValue & 255;
	}

	public override int Index()
	{
		return rawValue & 255;
	}

	/// <summary>
	/// Reports true for every instance.
	/// </summary>
	public override bool IsFixed()
	{
		return true;
	}
}
