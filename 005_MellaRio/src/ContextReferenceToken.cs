/// <summary>
/// Token whose text comes from the formula context, which returns itself unchanged from both token
/// methods that take a context, and which answers a range request by wrapping itself, the context
/// and the range in spr4165.
/// </summary>
internal class ContextReferenceToken : ParameterToken
{
    public override byte __n6b86b273ff34fce19d6b804e()
    {
        return 16;
    }

    public override void __n5feceb66ffc86f38d952786c(
      System.Text.StringBuilder A_0,
      FormulaContext A_1)
    {
        // The text is taken from the context rather than stored on the token.
        A_0.Append(A_1.arum());
    }

    public override int __n5feceb66ffc86f38d952786c()
    {
        return 6;
    }

    public override Token __nd4735e3a265e16eee03f5971(FormulaContext A_0)
    {
        return this;
    }

    protected override Token __n5feceb66ffc86f38d952786c(
      FormulaContext A_0)
    {
        return this;
    }

    public override CellResult __n5feceb66ffc86f38d952786c(
      FormulaContext A_0,
      CellRange A_1)
    {
        // Nothing is computed here; the token, context and range are passed on together.
        return new spr4165(this, A_0, A_1);
    }
}
