/// <summary>
/// The layout part of a pivot field: its caption and its subtotal word (0 for none, 1 for the
/// automatic subtotal, else one bit for each subtotal kind that is on).
/// </summary>
internal class FieldLayout
{
	internal string string_0;

	internal ushort ushort_0 = 1;

	// The owning field (a PivotField2) hands itself in; the layout keeps nothing of it.
	internal FieldLayout(object field)
	{
	}

	// Takes over the caption and the subtotal word of another field's layout.
	internal void method_0(FieldLayout other)
	{
		this.string_0 = other.string_0;
		this.ushort_0 = other.ushort_0;
	}

	// The number of subtotals the word holds: one for each bit that is set.
	internal int method_1()
	{
		int count = 0;
		for (int word = this.ushort_0; word != 0; word >>= 1)
		{
			count += word & 1;
		}
		return count;
	}
}
