/// <summary>Written from its callers: the kind of a parsed formula node (RecordNode.Kind). Formula,
/// Reference and Array are 1, 2 and 3, as FormulaEvaluator4.4.cs switches on those numbers where
/// FormulaEvaluator4.2.cs names them; a new node is an Expression. The other names are the ones the
/// parser, encoder and evaluator files test, each its own value.</summary>
internal enum OperandKind2
{
	Expression = 0,
	Formula = 1,
	Reference = 2,
	Array = 3,
	Function,
	FunctionVar,
	UserFunction,
	UserDefinedFunction,
	CustomFunction,
	DefinedFunction,
	Name,
	ExternalName,
	Identifier,
	Value,
	Constant,
	ArrayConstant,
	Text,
	Cell,
	CellReference,
	Range,
	Union,
	ReferenceOpPtg,
	Operator,
	Operation,
	Operand,
	Subexpression,
	Parentheses,
	Group,
	Open,
	ResetFormula
}
