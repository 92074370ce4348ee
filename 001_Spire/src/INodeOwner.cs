/// <summary>
/// A SmartArt node that is built from an owner node and exposes a child-node collection.
/// </summary>
internal class INodeOwner : SmartArtNode
{
    internal INodeOwner(INodeOwner owner, DiagramContext context)
        : base((SmartArtNode)owner, context)
    {
    }

    public ChildNodeCollection FindCurrent()
    {
        // The as cast yields null when the inherited result is not a ChildNodeCollection.
        return afdw() as ChildNodeCollection;
    }
}
