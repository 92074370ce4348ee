using Spire.Spreadsheet.Forms;

/// <summary>
/// Helpers that create and link formula tree nodes.
/// </summary>
internal class FormulaNodeFactory
{
    private FormulaNodeFactory() { }

    /// <summary>
    /// Create a node from a labeled value.
    /// </summary>
    /// <param name="value">The labeled value to copy.</param>
    public static FormulaNode CreateNode(LabeledValue value)
    {
        return new FormulaNode(value);
    }

    /// <summary>
    /// Create a node with the given integer and string.
    /// </summary>
    /// <param name="i">The integer to assign.</param>
    /// <param name="str">The string to assign.</param>
    public static FormulaNode CreateNamedNode(int i, string str)
    {
        return new FormulaNode(i, str);
    }
    
    public static FormulaNode JoinAsChild(FormulaNode node, FormulaNode ReferenceSideRight)
    {
        if ( node != null && ReferenceSideRight != null)
        {
            node.AddChild(ReferenceSideRight);
        }
        else if (node == null)
        {
            node = ReferenceSideRight;
        }
        return node;
    }

    public static FormulaNode JoinAsSibling(FormulaNode node, FormulaNode ReferenceSideRight)
    {
        if (node != null && ReferenceSideRight != null)
        {
            node.AddSibling(ReferenceSideRight);
        }
        else if (node == null)
        {
            node = ReferenceSideRight;
        }
        return node;
    }
    
    /// <summary>
    /// Add a node as the child of another node.
    /// </summary>
    /// <param name="child">The child node to add. Added at the end
    /// of the child list.</param>
    /// <param name="parent">The node to add the child to.</param>
    public static FormulaNode AttachNode(FormulaNode child, FormulaNode parent)
    {
        if (parent != null)
        {
            parent.AddChild(child);
        }
        else
        {
            return child;
        }
        return parent;
    }

    /// <summary>
    /// Link the nodes into a tree: the first node becomes the parent
    /// and the remaining nodes are chained as its children.
    /// </summary>
    /// <param name="nodes">The nodes to link.</param>
    /// <returns>The parent node.</returns>
    public static FormulaNode CreateChain(params FormulaNode[] nodes)
    {
        FormulaNode root = null;
        FormulaNode last = null;
        if ((nodes != null) && (nodes.Length != 0))
        {
            root = nodes[0];
            last = null;
            if (root != null)
            {
                root.SetFirstChild(null);
            }
            for (int i = 1; i < nodes.Length; i++)
            {
                if (nodes[i] != null)
                {
                    if (root == null)
                    {
                        root = nodes[i];
                        last = nodes[i];
                    }
                    else if (last == null)
                    {
                        root.SetFirstChild(nodes[i]);
                        last = root.GetFirstChild();
                    }
                    else
                    {
                        last.SetNextSibling(nodes[i]);
                        last = last.GetNextSibling();
                    }
                    for (FormulaNode node = nodes[i]; node.GetNextSibling() != null; node = node.GetNextSibling())
                    {
                        last = node.GetNextSibling();
                    }
                }
            }
        }
        return root;
    }
}
