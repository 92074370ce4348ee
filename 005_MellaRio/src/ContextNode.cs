internal partial class ContextNode : NodeBase
{
    internal ArgumentEvaluator Context;

    /// <summary>
    /// Passes bounds to NodeBase and keeps the given evaluator in Context.
    /// </summary>
    internal ContextNode(Bounds2 bounds, ArgumentEvaluator context)
        : base(bounds)
    {
        Context = context;
    }
}
