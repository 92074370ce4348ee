/// <summary>
/// Value0 to Value11 hold 0 to 11, but Value12 is pinned to 16, so 12 to 15 have no name.
/// </summary>
internal enum SparseCodeRange13 {
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5,
	Value6,
	Value7,
	Value8,
	Value9,
	Value10,
	Value11,
	Value12 = 16
}
