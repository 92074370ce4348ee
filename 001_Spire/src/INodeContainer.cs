/// <summary>
/// Node type that exposes the base afec result as NodeChildren.
/// </summary>
internal class INodeContainer : SmartArtNode
{
    //构造函数
    internal INodeContainer(INodeContainer A_0, LayoutContext A_1)
        : base(A_0, A_1)
    {
    }

    public NodeChildren ResolvedTarget()
    {
        // Returns null whenever afec returns something that is not NodeChildren.
        return base.afec() as NodeChildren;
    }
}
