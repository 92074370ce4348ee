internal partial class CellValueComparer : System.Collections.IComparer {
	private bool ascending;

	private bool numeric;

	internal CellValueComparer(bool ascending, bool numeric) {
		this.ascending = ascending;
		this.numeric = numeric;
	}

	/// <summary>
	/// Casts both operands to double when numeric, else to string; descending order swaps the
	/// operands rather than negating the result.
	/// </summary>
	public int Compare(object x, object y) {
		if (numeric) {
			if (ascending) {
				// Unboxing needs exactly boxed doubles; a boxed int throws InvalidCastException.
				return ((double)x).CompareTo((double)y);
			}
			return ((double)y).CompareTo((double)x);
		}
		if (ascending) {
			return ((string)x).CompareTo((string)y);
		}
		return ((string)y).CompareTo((string)x);
	}
}
