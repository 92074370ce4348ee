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
}
