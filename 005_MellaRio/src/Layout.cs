/// <summary>
/// Six values numbered 0 to 5 in declaration order.
/// </summary>
internal enum Layout
{
	Variant0,
	Variant1,
	Variant2,
	Variant3,
	Variant4,
	Variant5
}
