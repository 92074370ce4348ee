// Operand is the same operand under the name another version of the evaluating tokens uses: its name
// token (ReferenceToken.7.cs) is SheetReferenceToken's twin over EvalContext, and its operator node
// (BinaryExpression.5.cs) turns two Operands into its evaluating nodes as PairType does two ArrayElements.
global using Operand = ArrayElement;
// TokenKind6 (the operand class: reference, value or array) is named by the evaluating tokens outside its
// namespace.
global using TokenKind6 = MellaRio.Core.TokenKind6;
using System.Text;

/// <summary>
/// Written from its callers: an operand or expression node of a parsed formula as the evaluating tokens
/// (SheetReferenceToken, ValueArrayRecord, NumberOperand, the ExpressionHelper functions) see it: what it
/// is, the value it stands for in an evaluation context, its item at a row and column of a range or
/// array, the operand that the comparisons use in its place, the operand class (reference, value or
/// array) it yields, and its formula text. The members name the types that exist; Simplify (a number,
/// NumberOperand), ToText (StringValue), ToRange (RangeOperand), Evaluate (EvaluatedValue) and SetOperand
/// (EvaluationContext) name types that are not built yet and stand in the implementing classes only.
/// </summary>
internal interface ArrayElement
{
	/// <summary>What the node is; the evaluators switch on it before casting the node.</summary>
	OperandKind Kind { get; }

	/// <summary>The value the node stands for, resolved until a node gives itself back.</summary>
	ArrayElement ResolveValue(EvaluationContext2 context);

	/// <summary>The node's value in the context (a name's definition, a function's result).</summary>
	ArrayElement Convert(EvaluationContext2 context);

	/// <summary>The item at a zero-based row and column of the node as a range or array.</summary>
	ArrayElement Resolve(int row, int column, EvaluationContext2 context);

	/// <summary>The node as the operand that conditions and comparisons read in its place.</summary>
	ArrayElement ToBool(EvaluationContext2 context);

	/// <summary>The operand class (reference, value or array) the node yields.</summary>
	TokenKind6 GetResultClass(EvaluationContext2 context);

	/// <summary>Appends the node's formula text.</summary>
	void AppendTo(StringBuilder builder, EvaluationContext2 context);
}
