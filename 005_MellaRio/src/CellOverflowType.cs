internal enum CellOverflowType
{
	/// <summary>
	/// How cell text behaves when it exceeds its cell, None included.
	/// </summary>
	None,
	Overflow,
	Wrap,
	Shrink,
	Clip
}
