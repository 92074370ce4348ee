internal partial class TreeNode
{
    // Fields
    private NodeOwner owner;
    /// <summary>
    /// Created empty in the constructor, so it is non-null for nodes built there.
    /// </summary>
    private System.Collections.ArrayList children;

    // Methods
    [System.Runtime.CompilerServices.SpecialName]
    internal NodeOwner get_Owner() { return this.owner; }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Owner(NodeOwner value) { this.owner = value; }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.ArrayList get_Children() { return this.children; }

    internal TreeNode()
    {
        this.children = new System.Collections.ArrayList();
    }

    internal void CopyFrom(TreeNode source)
    {
        // Skips a null or empty source list. Otherwise each entry is cast to ChildNode and
        // appended after any children this node already has.
        if (source.children is { Count: > 0 })
        {
            for (int index = 0; index < source.children.Count; index++)
            {
                ChildNode child = (ChildNode) source.children[index];
                this.children.Add(child);
            }
        }
        // The owner reference is shared with the source.
        this.owner = source.owner;
    }
}
