internal partial class RecordInfo
{
	internal string Name;

	internal string Title;

	/// <summary>
	/// Starts at -1, not 0, so an unset index differs from index zero; Position does the same.
	/// </summary>
	internal int Index = -1;

	internal int Width;

	internal string Format;

	internal string Label;

	internal string Comment;

	internal int Position = -1;

	internal bool IsHidden;

	internal bool IsKey;

	internal CellLayout Layout;

	internal RecordInfo()
	{
	}

	/// <summary>
	/// Creates Layout only when A_0 is true; otherwise it stays null.
	/// </summary>
	internal RecordInfo(bool A_0)
	{
		if (A_0)
		{
			Layout = new CellLayout();
		}
	}
}
