/// <summary>
/// Six signed-byte values, zero to five, each assigned explicitly.
/// </summary>
internal enum SixKind : sbyte
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
	Value5 = 5
}
