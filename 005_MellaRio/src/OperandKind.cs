/// <summary>
/// Written from its callers: what a formula operand or expression node is (ArrayElement.Kind), which the
/// evaluators switch on before they cast a node to its class (a Name to the name token, a Reference to
/// the cell reference, a Function to the function call, a Binary to the operator pair), and which the
/// comparers and keyword tables give for values (a number, a text, a boolean, an error, an area).
/// </summary>
internal enum OperandKind
{
	None,
	Value,
	Number,
	Text,
	Boolean,
	Error,
	Missing,
	Reference,
	Area,
	Name,
	Unresolved,
	Array,
	ArrayLiteral,
	Binary,
	Pair,
	Operator,
	Function,
	Formula,
	Composite,

	// The names two versions give Function and Reference: the function call (ValueArrayRecord) and the
	// cell reference (CellReference, SubRangeView) return them, where SheetReferenceToken casts a Function
	// node to ValueArrayRecord and a Reference node to CellReference.
	ᜇ = Function,
	ᜉ = Reference
}
