/// <summary>
/// Twelve integer values numbered zero to eleven in declaration order.
/// </summary>
internal enum Section
{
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
	Value11
}
