// ValueKind is the same kind under the name the evaluating tokens of other versions give it (Kind(),
// GetKind(), GetValueKind(), Descriptor() of their operand and expression nodes).
global using ValueKind = OperandKind;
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
	ᜉ = Reference,

	// The names the ValueKind versions give the same kinds: the argument-list call (ArgumentListExpression,
	// ArgumentExpressionSet) is the function call that CellGroup and FunctionCall.2 call Function; a text
	// criterion or matched string (StringCriterion, TextCriteria, TextMatchValue) is a text value.
	FunctionCall = Function,
	String = Text,

	// Kinds only those versions give their own nodes (each returned by its node class and compared by its
	// own version's evaluators): the range and operation nodes (BinaryExpression.4, GridSlice; the name
	// tokens' Operation, Node and Criteria slots), grids and cursors over cells (ParsedReference.2,
	// NF-12354, GridCursor.2), subrecord expressions, records and sheet-index, power and table-cell nodes.
	Range = 32,
	Operation,
	Node,
	Criteria,
	Grid,
	Cursor,
	Expression,
	Record,
	WorksheetIndex,
	POWER_RECORD,
	TABLE_CELL,
	const_10
}
