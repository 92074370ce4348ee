internal enum FormulaArrayType : byte
{
	/// <summary>
	/// Byte-backed token kinds for formula array elements, numbered from zero.
	/// </summary>
	None,
	Number,
	String,
	Boolean,
	Error,
	Reference,
	Area,
	Name,
	Array,
	Function,
	Operator,
	Union,
	Intersection,
	Range,
	Missing,
	Parenthesis,
	Other
}
