/// <summary>
/// Three values numbered 0 to 2 in declaration order.
/// </summary>
internal enum Mode
{
	Alpha,
	Beta,
	Gamma
}
