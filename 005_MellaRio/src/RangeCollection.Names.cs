/// <summary>
/// The external-sheet table's steps under the names the reference shifters call them by.
/// </summary>
internal partial class RangeCollection
{
	/// <summary>The first sheet of the entry at index: the sheet a one-sheet reference points to.</summary>
	internal int meh(int index)
	{
		return GetValueAt(index);
	}

	/// <summary>The same step under the names other versions of the shifters call.</summary>
	internal int mfc(int index)
	{
		return GetValueAt(index);
	}

	internal int GetSheetIndex(int index)
	{
		return GetValueAt(index);
	}

	internal int lyk(int index)
	{
		return GetValueAt(index);
	}

	internal int llb(int index)
	{
		return GetValueAt(index);
	}

	internal int ᜂ(int index)
	{
		return GetValueAt(index);
	}

	internal int ResolveSheetIndex(int index)
	{
		return GetValueAt(index);
	}

	internal int lwf(int index)
	{
		return GetValueAt(index);
	}

	internal int GetValue(int index)
	{
		return GetValueAt(index);
	}
}
