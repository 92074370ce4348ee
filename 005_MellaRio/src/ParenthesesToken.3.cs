/*
 * Formula token for a parenthesised subexpression that adds no bytes of its own: typing, binding
 * and evaluation pass to the inner token, with a value-class type, a null binding or an empty
 * result when there is none.
 */
using System.Linq;
using System.Text;

internal class ParenthesesToken : ArrayOperand
{
	#region SubExpression

	public override byte RecordType
	{
		get { return 21; }
	}

	public bool IsTerminal()
	{
		return true;
	}

	/// <summary>
	/// Writes only the opening bracket; AppendParenthesized produces the full bracketed text.
	/// </summary>
	public override void ToString(StringBuilder sb, FormulaContext theHelper)
	{
		sb.Append("(");
	}

	public override int LENGTH
	{
		get { return 0; }
	}

	public override ColumnType Evaluate(FormulaContext helper)
	{
		Cell xp = GetInnerXPtg();
		if (xp == null)
		{
			return ColumnType.valClassValue;
		}
		return xp.GetOperandType(helper);
	}

	protected override Cell InnerOperandClass(FormulaContext helper)
	{
		Cell xp = GetInnerXPtg();
		if (xp == null)
			return null;
		return xp.Bind(helper);
	}

	public override Evaluator DumpVarAlg(FormulaContext helper, ColumnType retClassOverride)
	{
		Cell xp = GetInnerXPtg();
		if (xp == null)
		{
			return new EvaluationResult((Cell)null);
		}
		return xp.DumpVarAlg(helper, retClassOverride);
	}

	/// <summary>
	/// The right-hand token's text comes before the inner token's, both in one pair of brackets;
	/// absent tokens are skipped, so with neither the result is ().
	/// </summary>
	public override void AppendParenthesized(StringBuilder fmlaString, FormulaContext thehelper)
	{
		Cell fn;
		fmlaString.Append('(');
		fn = GetRightXPtg();
		if (fn != null)
			fn.ToFormulaString(fmlaString, thehelper);
		fn = GetInnerXPtg();
		if (fn != null)
			fn.ToFormulaString(fmlaString, thehelper);
		fmlaString.Append(')');
		return;
	}

	#endregion


	public ParenthesesToken()
	{
	}
}
