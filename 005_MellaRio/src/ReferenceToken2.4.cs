/*
 * Stands for the evaluation context's current reference. Its formula text comes from the context,
 * and both simplifying and evaluating return the token itself, so the reference is not resolved to
 * a value here.
 */
using System.Text;

/// <summary>
/// Token that refers to the current reference of the evaluation context.
/// </summary>
internal class ReferenceToken2 : ParsedTokenBase
{
	public override byte GetKindCode()
	{
		return 16;
	}

	public override void AppendFormula( StringBuilder builder, EvalContext context )
	{
		builder.Append( context.GetReferenceText() );
	}

	public override int Precedence
	{
		get { return 6; }
	}

	public override Expression Simplify( EvalContext context )
	{
		return this;
	}

	protected override Expression EvaluateCore( EvalContext context )
	{
		return this;
	}

	/// <summary>
	/// The result wraps this token together with the context and the cell value.
	/// </summary>
	public override FormulaResult CreateResult( EvalContext context, CellValue value )
	{
		return new ExpressionWrapper( this, context, value );
	}

	public ReferenceToken2()
	{
	}
}
