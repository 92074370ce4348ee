internal enum CellSerializaMode
{
	/// <summary>
	/// Which parts of a cell to serialize, from None to All.
	/// </summary>
	None,
	Value,
	Formula,
	Style,
	All
}
