using System.Collections.Generic;

// FlowRule: written from its callers (LayoutPass, LayoutNode): a rule of a SmartArt layout definition. It gives a
// constraint kind (azvx) a value of its own (azvv() == AnchorType.Fixed) or one relative to the space left, on the
// node itself or on the node's children of a given name (all of them when the name is empty); azwa/azwb select
// those nodes.
internal class FlowRule
{
    public AnchorType Kind = AnchorType.Fixed;

    public bool ForChildren;

    public string ForName = string.Empty;

    public ShapeProperty Property;

    public double Value;

    public AnchorType azvv()
    {
        return Kind;
    }

    public ShapeProperty azvx()
    {
        return Property;
    }

    public List<LayoutNode> azwa(LayoutNode node)
    {
        List<LayoutNode> list = new List<LayoutNode>();
        if (!ForChildren)
        {
            list.Add(node);
            return list;
        }
        foreach (LayoutNode child in node.ega())
        {
            if (string.IsNullOrEmpty(ForName) || child.Name == ForName)
            {
                list.Add(child);
            }
        }
        return list;
    }

    public IEnumerable<LayoutNode> azwb(LayoutNode node)
    {
        return azwa(node);
    }
}

// The rules of one node's layout definition, in their order (adpk).
internal class FlowRuleList
{
    private readonly List<FlowRule> rules = new List<FlowRule>();

    public void Add(FlowRule rule)
    {
        rules.Add(rule);
    }

    public FlowRule[] adpk()
    {
        return rules.ToArray();
    }
}
