internal partial interface IColorProvider
{
	/// <summary>
	/// Looks up a ColorList by integer index.
	/// </summary>
	ColorList GetColor(int index);
}
