/// <summary>
/// Three values numbered 0 to 2 in declaration order.
/// </summary>
internal enum Channel
{
	Lane0,
	Lane1,
	Lane2
}
