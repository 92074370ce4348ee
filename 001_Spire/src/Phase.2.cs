/// <summary>
/// Five integer values, Value0 to Value4, numbered from zero.
/// </summary>
internal enum Phase
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4
}
