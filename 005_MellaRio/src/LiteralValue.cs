/*
 * Binding and evaluation both return this same instance, writing appends the context's display
 * value, and reading goes through a ScopedCursor built over this node.
 */
using System.Text;

internal class LiteralValue : ExpressionNode2
{
    [System.Runtime.CompilerServices.SpecialName]
    public override byte Width() => 16;

    public override void WriteTo(StringBuilder A_0, EvalContext A_1)
        => A_0.Append(A_1.DisplayValue());

    [System.Runtime.CompilerServices.SpecialName]
    public override int Precedence() => 6;

    public override Expression Bind(EvalContext A_0) => this;

    protected override Expression EvaluateCore(EvalContext A_0) => this;

    public override CellReader CreateReader(EvalContext A_0, ReferenceKind A_1) => new ScopedCursor(this, A_0, A_1);
}
