/*
 * Defines two formula nodes. A leaf evaluates to itself and prints the context's text. A
 * parenthesized node forwards scope, evaluation and evaluator creation to its first child and
 * prints its children inside parentheses.
 */
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Formula node that stands for itself.
/// </summary>
internal class LeafExpression : ArrayFormulaToken
{
	public override byte Precedence
	{
		get
		{
			return 16;
		}
	}

	public override void ToString(StringBuilder builder, ParseContext context)
	{
		builder.Append(context.GetText());
	}

	public override int BufferLength
	{
		get
		{
			return 6;
		}
	}

	/// <summary>
	/// Evaluate and EvaluateCore both return the node itself, so a leaf is its own value.
	/// </summary>
	public override Cell Evaluate(ParseContext context)
	{
		return this;
	}

	protected override Cell EvaluateCore(ParseContext context)
	{
		return this;
	}

	/// <summary>
	/// The evaluator binds this node as a reference, using the caller's context and scope.
	/// </summary>
	public override ArgumentEvaluator CreateEvaluator(ParseContext context, BindingScope scope)
	{
		return new ReferenceBinding(this, context, scope);
	}

	public LeafExpression()
	{
	}
}

/// <summary>
/// Formula node that wraps its operand in parentheses.
/// </summary>
internal class ParenthesizedExpression : ArrayFormulaToken
{
	public override byte Precedence
	{
		get
		{
			return 21;
		}
	}

	public bool IsWrapped()
	{
		return true;
	}

	public override void ToString(StringBuilder builder, ParseContext context)
	{
		builder.Append(RecordTableEnumerator.b("", 11));
	}

	public override int BufferLength
	{
		get
		{
			return 0;
		}
	}

	/// <summary>
	/// Without a child the node resolves to a plain value; otherwise the child's scope is used.
	/// </summary>
	public override BindingScope Resolve(ParseContext context)
	{
		Cell first = FirstChild();
		if (first == null)
			return BindingScope.Value;

		return first.GetScope(context);
	}

	/// <summary>
	/// With no child, evaluation yields null and the evaluator built below is a constant holding
	/// null.
	/// </summary>
	protected override Cell EvaluateCore(ParseContext context)
	{
		Cell first = FirstChild();
		if (first == null)
			return null;

		return first.Evaluate(context);
	}

	public override ArgumentEvaluator CreateEvaluator(ParseContext context, BindingScope scope)
	{
		Cell first = FirstChild();
		if (first == null)
			return new ConstantExpression((Cell)null);

		return first.CreateEvaluator(context, scope);
	}

	/// <summary>
	/// The leading child, when present, is written before the first child inside the same
	/// parentheses.
	/// </summary>
	public override void AppendParenthesized(StringBuilder builder, ParseContext context)
	{
		builder.Append('(');

		Cell leading = LeadingChild();
		if (leading != null)
			leading.AppendFormula(builder, context);

		Cell first = FirstChild();
		if (first != null)
			first.AppendFormula(builder, context);

		builder.Append(')');
	}

	public ParenthesizedExpression()
	{
	}
}
