// Token is the same node under the name the evaluating tokens of other versions give their base (the
// reference, name, function-call and constant tokens over ParseContext, FormulaContext and EvalContext:
// each evaluates to another node, shifts with a copied formula and prints itself, as Evaluate, Shift and
// WriteFormula below do).
global using Token = Expression;
// EvalResult is the same node under the name the tokens of other versions give what they compile into
// (AreaReferenceToken.2, ReferenceNode.2, RangeReferenceNode, ReferenceToken.8 and the operator nodes:
// their Evaluate/Compile/BuildNode return it and the operators hold two of them, as BinaryExpression.5
// turns two Operands into Expressions). Where a version names its operand value EvalResult (the
// record-based tokens over FormulaContext, whose CreateOperand/CreateExpression give Expressions), that
// file calls it Operand.
global using EvalResult = Expression;
// Expression2 is the same node under the name other versions give what a token builds over a ParseContext
// (ArrayConstant.6, ReferenceNode, ReferenceToken.6, SheetReferenceFormatter, UnionReference: an operand turns
// into it as RangeSelection shows) and the base their operator and group nodes extend (BinaryExpression,
// CellGroup). The versions that name the operand class Expression2 (Value, Array, None: SheetReference,
// ReferenceNode.2, CellValueReader.2, BinaryNode.4) call it TokenKind6, and those that name the operand value
// so (RangeReference, CellAreaFormula, NumberLiteral, CompositeNode) call it Operand, in their own files.
global using Expression2 = Expression;
using System.Text;

/// <summary>
/// The base of a parsed formula's expression nodes as the evaluating token classes see them: an operand
/// (a value, a reference, a name) or an operation, which evaluates in an <see cref="EvalContext"/> to
/// another expression (a value evaluates to itself), moves with a copied formula and prints itself back
/// into formula text. A single value is a grid of one row and one column whose only item is itself;
/// arrays and ranges give their own sizes and items.
/// </summary>
internal abstract partial class Expression
{
	/// <summary>What the node is (a value, a reference, a name, an operator...).</summary>
	public abstract NodeKind Kind { get; }

	/// <summary>The node's value in the context's cell.</summary>
	public virtual Expression Evaluate(EvalContext context)
	{
		return this;
	}

	/// <summary>The value the node stands for once evaluated until it gives itself back.</summary>
	public virtual Expression Resolve(EvalContext context)
	{
		Expression value = Evaluate(context);
		if (value == null || ReferenceEquals(value, this))
			return value;
		return value.Resolve(context);
	}

	/// <summary>The node as it reads in a formula copied by the given rows and columns.</summary>
	public virtual Expression Shift(int rows, int columns, EvalContext context)
	{
		return this;
	}

	/// <summary>Appends the node's formula text.</summary>
	public abstract void WriteFormula(StringBuilder builder, EvalContext context);

	public virtual bool IsNumeric()
	{
		return false;
	}

	public virtual int GetRowCount()
	{
		return 1;
	}

	public virtual int GetColumnCount()
	{
		return 1;
	}

	/// <summary>The item at a zero-based row and column of the node as a grid.</summary>
	public virtual Expression GetItem(int row, int column)
	{
		return this;
	}
}
