/// <summary>
/// Backed by sbyte, with explicit values 0 and 1.
/// </summary>
internal enum BinaryChoice : sbyte
{
	Value0 = 0,
	Value1 = 1
}
