/// <summary>
/// Four integer values, Value0 to Value3, numbered from zero.
/// </summary>
internal enum PartType
{
	Value0,
	Value1,
	Value2,
	Value3
}
