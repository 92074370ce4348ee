/// <summary>
/// Adds no members; both points go straight to the base constructor.
/// </summary>
internal class PairedSourceAdapter : PairedArgumentBase
{
	/// <summary>
	/// Argument order is kept as given.
	/// </summary>
	internal PairedSourceAdapter(DoublePoint first, DoublePoint second)
		: base(first, second)
	{ }
}
