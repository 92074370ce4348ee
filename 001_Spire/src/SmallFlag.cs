/// <summary>
/// Two signed-byte values, zero and one, each assigned explicitly.
/// </summary>
internal enum SmallFlag : sbyte
{
	Value0 = 0,
	Value1 = 1
}
