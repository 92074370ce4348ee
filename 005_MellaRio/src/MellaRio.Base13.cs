/// <summary>
/// Four-member enumeration, Value0 to Value3, with consecutive values 0 through 3.
/// </summary>
internal enum ModeRange4 {
	Value0,
	Value1,
	Value2,
	Value3
}
