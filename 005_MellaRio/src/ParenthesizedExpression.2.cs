/*
 * Models a formula token with id 21 that wraps a single operand in parentheses. Evaluate,
 * ResolveElement and Calculate each pass the work to the element from GetOperand. Write prints the
 * leading element and the operand between "(" and ")".
 */
using System;
using System.Text;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
internal class ParenthesizedExpression : BiffRecordBase3
{
    public override byte GetTokenId
    {
        get { return 21; }
    }

    public bool IsParenthesized()
    {
        return true;
    }

    public override void StringBuild(StringBuilder sb, FormulaContext context)
    {
        sb.Append(FilePassRecord.b("", 7));
    }

    public override Int32 Length
    {
        get { return 0; }
    }

    public override ArgumentKind Evaluate(FormulaContext context)
    {
        ArrayElement operand = GetOperand();
        // With no operand, the argument kind falls back to Value instead of failing.
        if (operand == null)
            return ArgumentKind.Value;
        return operand.GetArgumentKind(context);
    }

    protected override ArrayElement ResolveElement(FormulaContext context)
    {
        ArrayElement operand = GetOperand();
        if (operand == null)
            return null;
        return operand.Resolve(context);
    }

    public override FormulaResult Calculate(FormulaContext context, ArgumentKind kind)
    {
        ArrayElement operand = GetOperand();
        // A missing operand gives an error result instead of throwing, so a calculation can still
        // go on.
        if (operand == null)
            return new FormulaErrorResult((ArrayElement)null);
        return operand.Calculate(context, kind);
    }

    public override void Write(StringBuilder sb, FormulaContext context)
    {
        sb.Append('(');
        // The leading element is written before the operand, so whatever it holds appears right
        // after the opening parenthesis.
        ArrayElement element = GetLeadingElement();
        if (element != null)
            element.WriteTo(sb, context);
        element = GetOperand();
        if (element != null)
            element.WriteTo(sb, context);
        sb.Append(')');
    }
}
