/// <summary>
/// Thirteen-member enumeration, Value0 to Value12, numbered consecutively from 0 to 12.
/// </summary>
internal enum CodeRange13 {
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
	Value12
}
