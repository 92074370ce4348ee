/// <summary>
/// Three integer values numbered zero to two in declaration order.
/// </summary>
internal enum Stage
{
	Value0,
	Value1,
	Value2
}
