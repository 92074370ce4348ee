/// <summary>
/// Three signed-byte values, minus one, zero and one, as in SignedDirection.
/// </summary>
internal enum SignedOffset : sbyte
{
	Minus1 = -1,
	Value0 = 0,
	Value1 = 1
}
