/// <summary>
/// Three integer values, zero, one and two, assigned explicitly.
/// </summary>
internal enum TriChoice
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2
}
