/*
 * Formula value token of six bytes whose text comes from the formula context; it binds and
 * resolves to itself and is evaluated through a WrappedExpression built from itself.
 */
using System.Linq;
using System.Text;
#pragma warning disable 1591

internal class ValueToken : ArrayOperand
{
	#region SubExpression

	public override byte RecordType
	{
		get { return 16; }
	}

	public override void ToString(StringBuilder sb, FormulaContext helper)
	{
		sb.Append(helper.GetValueString());
	}

	public override int LENGTH
	{
		get { return 6; }
	}

	public override Cell Bind(FormulaContext helper)
	{

		return this;
	}

	protected override Cell InnerOperandClass(FormulaContext helper)
	{

		return this;
	}

	public override Evaluator DumpVarAlg(FormulaContext helper, ColumnType retClassOverride)
	{

		return new WrappedExpression(this, helper, retClassOverride);
	}

	#endregion

	public ValueToken()
	{
	}
}
