/// <summary>
/// Applies the subclass's one-argument numeric function to a single operand, taken from
/// CreateFallback, and reports itself as numeric. An absent operand, or one that resolves to null,
/// gives the Empty constant.
/// </summary>
internal abstract class ExpressionNode2 : PatternNode
{
    protected ExpressionNode2()
    {
    }

    public override bool IsNumeric
    {
        get
        {
            return true;
        }
    }

    public abstract double Apply(double A_0);

    protected override Expression Evaluate(CellContext2 A_0)
    {
        ConstantExpression expression;
        Expression templateExpression;
        templateExpression = this.CreateFallback();
        if (templateExpression == null)
        {
            return ConstantExpression.Empty;
        }

        templateExpression = templateExpression.Resolve(A_0);
        if (templateExpression == null)
        {
            return ConstantExpression.Empty;
        }

        // A kind-0 operand is passed through without calling Apply.
        if (templateExpression.GetKind() == 0)
        {
            return templateExpression;
        }

        expression = templateExpression.Evaluate(A_0, EvaluationOptions.All);
        if (expression == null)
        {
            return FormulaErrorValue.Spill;
        }

        // For example, an operand evaluating to 4.0 gives a constant holding Apply(4.0).
        return new ConstantExpression(this.Apply(expression.Value()));
    }

    /// <summary>
    /// Overriding picks a different operand; returning null makes Evaluate yield Empty.
    /// </summary>
    public virtual Expression CreateFallback()
    {
        return this.GetSecond();
    }
}
