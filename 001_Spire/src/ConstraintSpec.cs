using System.Collections.Generic;

// ConstraintSpec: written from its callers (ShapeAutoFitter, TreeLayout): a constraint of a SmartArt layout
// definition. It gives a kind of value (aljw) of its target nodes (alkh: the node itself or its children of a name)
// from a reference kind (alkb) of a source node (alki), times a factor, with an operator (alkg: none, equal, at least,
// at most). A relative constraint (alka) takes the source's value as its ancestors pass it down.
internal class ConstraintSpec
{
    public ShapeProperty Type;

    public ShapeProperty ReferenceType;

    public AnchorType Kind = AnchorType.Fixed;

    public AlignmentMode Operator = AlignmentMode.Fixed;

    public bool ForChildren;

    public string ForName = string.Empty;

    public bool ReferenceForChildren;

    public string ReferenceForName = string.Empty;

    public double Factor = 1.0;

    public ShapeProperty aljw()
    {
        return Type;
    }

    public ShapeProperty alkb()
    {
        return ReferenceType;
    }

    public AnchorType alka()
    {
        return Kind;
    }

    public AlignmentMode alkg()
    {
        return Operator;
    }

    public List<LayoutNode> alkh(LayoutNode node)
    {
        return Select(node, ForChildren, ForName);
    }

    // The source node: the node itself, or its first child of the reference name (null when it has none).
    public LayoutNode alki(LayoutNode node)
    {
        List<LayoutNode> list = Select(node, ReferenceForChildren, ReferenceForName);
        return list.Count == 0 ? null : list[0];
    }

    private static List<LayoutNode> Select(LayoutNode node, bool children, string name)
    {
        List<LayoutNode> list = new List<LayoutNode>();
        if (!children)
        {
            list.Add(node);
            return list;
        }
        foreach (LayoutNode child in node.ega())
        {
            if (string.IsNullOrEmpty(name) || child.Name == name)
            {
                list.Add(child);
            }
        }
        return list;
    }
}

// The constraints of one node's layout definition: those on the node itself (tzn) and all of them (tzo).
internal class ConstraintList
{
    private readonly List<ConstraintSpec> items = new List<ConstraintSpec>();

    public void Add(ConstraintSpec constraint)
    {
        items.Add(constraint);
    }

    public ConstraintSpec[] tzn()
    {
        return items.FindAll(item => !item.ForChildren).ToArray();
    }

    public ConstraintSpec[] tzo()
    {
        return items.ToArray();
    }
}
