/// <summary>
/// Six integer values numbered zero through five in declaration order.
/// </summary>
internal enum SixState
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5
}
