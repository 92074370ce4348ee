/// <summary>
/// Four-member enumeration whose members Value0 to Value3 hold 0 through 3.
/// </summary>
internal enum CodeRange4 {
	Value0,
	Value1,
	Value2,
	Value3
}
