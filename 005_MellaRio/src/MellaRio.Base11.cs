/// <summary>
/// Seven-member enumeration, Value0 to Value6, holding the consecutive values 0 through 6.
/// </summary>
internal enum CodeRange7 {
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5,
	Value6
}
