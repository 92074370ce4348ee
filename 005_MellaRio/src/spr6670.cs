/*
 * Defines subtraction and multiplication as binary operators that apply their arithmetic to two
 * doubles, plus a boolean literal node. The boolean node is always a literal, never refers to a
 * cell, simplifies to itself and evaluates to a number only when the options allow it.
 */
using System.Text;

internal class SubtractOperator : BinaryOperator
{
    public override byte Precedence()
    {
        return 4;
    }

    public override void AppendTo(StringBuilder builder, ParseContext context)
    {
        builder.Append("");
    }

    public override int Priority() => 
        4;

    protected override ExpressionNode Apply(double left, double right)
    {
        // Operand order matters: Apply(7, 2) yields 5, not -5.
        return new EvaluatedValue(left - right);
    }
}

internal class MultiplyOperator : BinaryOperator
{
    public override byte Precedence()
    {
        return 5;
    }

    public override void AppendTo(StringBuilder builder, ParseContext context)
    {
        builder.Append("");
    }

    /// <summary>
    /// Multiplication ranks above subtraction by Precedence (5 vs 4) but below it by Priority (3 vs
    /// 4).
    /// </summary>
    public override int Priority() => 
        3;

    protected override ExpressionNode Apply(double left, double right)
    {
        return new EvaluatedValue(left * right);
    }
}

internal partial class BooleanConstant : Expression
{
    public BooleanConstant(bool value)
    {
        this.value = value;
    }

    public bool IsTrue()
    {
        return value;
    }

    public override TokenKind Kind()
    {
        return TokenKind.Boolean;
    }

    public override object Value()
    {
        return value;
    }

    public override byte TokenCode()
    {
        return 29;
    }

    public override bool ReferencesCell(CellTarget target)
    {
        return false;
    }

    public override bool IsLiteral()
    {
        return true;
    }

    public override BooleanConstant Simplify(ParseContext context)
    {
        return this;
    }

    public override EvaluatedValue Evaluate(ParseContext context, EvalOptions options)
    {
        // Callers must handle a null result here rather than a number.
        if (!ConstantFactory.CanEvaluate(options))
        {
            return null;
        }
        // True becomes 1.0 and false 0.0, so true minus false evaluates to 1.
        return new EvaluatedValue(value ? 1.0 : 0.0);
    }

    public override TextValue FormatText(ParseContext context)
    {
        string text = value ? "" : "";
        return new TextValue(text);
    }

    public override void AppendTo(StringBuilder builder, ParseContext context)
    {
        string text = value ? "" : "";
        builder.Append(text);
    }

    public override bool IsSameAs(ExpressionNode other)
    {
        // The kind check runs first, so the cast is applied only to nodes reporting Boolean kind.
        return other.GetKind() == TokenKind.Boolean && ((BooleanConstant)other).value == value;
    }

    static BooleanConstant()
    {
        // Builds the shared true and false instances once, when the class is first used.
        TrueConstant = new BooleanConstant(true);
        FalseConstant = new BooleanConstant(false);
    }
}
