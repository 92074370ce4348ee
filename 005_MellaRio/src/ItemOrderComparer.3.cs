using System.Collections;

// The SortableItem comparer (as ValueComparer2), renamed: ItemOrderComparer is the series comparer of ItemOrderComparer.cs.
internal partial class SortableItemComparer : IComparer
{
	public int Compare (object x, object y)
	{
		SortableItem lv = (SortableItem)x;
		SortableItem rv = (SortableItem)y;
		// Compares rather than subtracts keys, so large keys cannot overflow.
		if (lv.azvr () < rv.azvr ()) {
			return -1;
		} else if (lv.azvr () > rv.azvr ()) {
			return 1;
		}
		return 0;
	}
}
