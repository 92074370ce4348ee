/// <summary>
/// Stores a scale and a precision as bytes set once by the constructor, passes the options and any
/// first and second descriptors to the base, and reports both values as ints while always answering
/// false to IsFixed.
/// </summary>
internal class Ratio : ExpressionBase
{
	private byte scale;

	private byte precision;

	public Ratio(BindingOptions options, byte scale, byte precision)
		: base(options)
	{
		this.scale = scale;
		this.precision = precision;
	}

	public Ratio(BindingOptions options, BindingOptions first, BindingOptions second, byte scale, byte precision)
		: base(options, first, second)
	{
		this.scale = scale;
		this.precision = precision;
	}

	public Ratio(BindingOptions options, BindingOptions[] first, BindingOptions[] second, byte scale, byte precision)
		: base(options, first, second)
	{
		this.scale = scale;
		this.precision = precision;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int Precision()
	{
		// The stored byte is returned as an int in the range 0 to 255.
		return precision & 0xFF;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int Scale()
	{
		return scale & 0xFF;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsFixed()
	{
		return false;
	}
}
