/// <summary>
/// Values 0 to 4 are explicit and contiguous.
/// </summary>
internal enum LevelKind
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4
}
