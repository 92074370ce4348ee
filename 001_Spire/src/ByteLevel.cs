/// <summary>
/// Three values, Value0 to Value2, stored in one signed byte.
/// </summary>
internal enum ByteLevel : sbyte
{
	Value0,
	Value1,
	Value2
}
