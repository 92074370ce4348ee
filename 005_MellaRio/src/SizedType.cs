/// <summary>
/// A sized type with a fixed size, taken from one byte, where Width and Height both return that
/// byte's value. It passes the flag and the optional first and second flags, single or in arrays,
/// to the base type.
/// </summary>
internal class SizedType : SizedBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public override int Width()
	{
		return (int)(this.size & 255);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int Height()
	{
		return (int)(this.size & 255);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsFixed()
	{
		return true;
	}

	public SizedType(CellFlag flag, byte size) : base(flag)
	{
		this.size = size;
	}

	public SizedType(CellFlag flag, CellFlag first, CellFlag second, byte size) : base(flag, first, second)
	{
		this.size = size;
	}

	public SizedType(CellFlag flag, CellFlag[] first, CellFlag[] second, byte size) : base(flag, first, second)
	{
		this.size = size;
	}
}
