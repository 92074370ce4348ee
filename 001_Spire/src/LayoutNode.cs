using System;
using System.Collections.Generic;

// LayoutNode: written from its callers (the SmartArt layout algorithms LayoutPass, FlexLayoutRule, TreeLayoutPass,
// TreeLayout, ShapeAutoFitter, and ValueRange): a node of a diagram's layout tree. It holds its parent and children
// (ehb(), ega()), its algorithm (ehi()), its rules (ehk()), its box (ehf()) and the values of its constraints: the
// current value of each kind (eht; ehv sets it), the limit a rule puts on it (ehs), the result a fit gave (ehr, ehh),
// and the values a scale leaves pending until ehv() applies them. Limits bound the values by magnitude.
internal class LayoutNode
{
    private readonly LayoutNode parent;

    private readonly string name;

    private readonly LayoutBase rule;

    private readonly LayoutItem2 box;

    private readonly LayoutContext2 children = new LayoutContext2();

    private readonly Dictionary<ShapeProperty, double> current = new Dictionary<ShapeProperty, double>();

    private readonly Dictionary<ShapeProperty, double> results = new Dictionary<ShapeProperty, double>();

    private readonly Dictionary<ShapeProperty, double> limits = new Dictionary<ShapeProperty, double>();

    private readonly Dictionary<ShapeProperty, double> pending = new Dictionary<ShapeProperty, double>();

    // The rules and the constraints of the node's layout definition (null when it has none).
    public FlowRuleList Rules;

    public ConstraintList Constraints;

    // The gaps before and after the node along its parent's flow (egd, ege).
    public Vector2 LeadingGap;

    public Vector2 TrailingGap;

    public LayoutNode(LayoutNode parent, string name, LayoutBase rule)
    {
        this.parent = parent;
        this.name = name;
        this.rule = rule;
        box = new LayoutItem2(this);
        if (parent != null)
        {
            parent.children.Add(this);
        }
    }

    public string Name
    {
        get { return name; }
    }

    public LayoutNode ehb()
    {
        return parent;
    }

    public LayoutContext2 ega()
    {
        return children;
    }

    // The data point the node presents (null for a node of the layout only).
    public IShapeNode Point;

    public IShapeNode ehc()
    {
        return Point;
    }

    // The children that are shapes, not connectors.
    public List<LayoutNode> ehw()
    {
        List<LayoutNode> list = new List<LayoutNode>();
        foreach (LayoutNode child in children)
        {
            if (!(child.rule is StackArrangement))
            {
                list.Add(child);
            }
        }
        return list;
    }

    public LayoutItem2 ehf()
    {
        return box;
    }

    public LayoutBase ehi()
    {
        return rule;
    }

    public FlowRuleList ehk()
    {
        return Rules;
    }

    public ConstraintList ehj()
    {
        return Constraints;
    }

    // The factor a constraint multiplies its reference value by.
    public double ehb(ConstraintSpec constraint)
    {
        return constraint.Factor;
    }

    // The top of the layout tree.
    public LayoutNode ehg()
    {
        LayoutNode node = this;
        while (node.parent != null)
        {
            node = node.parent;
        }
        return node;
    }

    // The node's scale on each axis (1 where none is kept).
    public Vector2 egf()
    {
        double x = box.goo(FormatProperty.ScaleX);
        double y = box.goo(FormatProperty.ScaleY);
        return new Vector2(x == 0.0 ? 1.0 : x, y == 0.0 ? 1.0 : y);
    }

    // The node's position among its parent's children, counted from one.
    public int efv()
    {
        return parent == null ? 1 : parent.children.IndexOf(this) + 1;
    }

    public Vector2 egd()
    {
        return LeadingGap;
    }

    public Vector2 ege()
    {
        return TrailingGap;
    }

    // Whether the node shows something: its box has a width and a height.
    public bool ehu()
    {
        return box.gpc() != 0.0 && box.gpg() != 0.0;
    }

    public PackingMode ehb(LayoutOptionsBase source)
    {
        return source.Packing;
    }

    public bool ehu(ShapeProperty property)
    {
        return results.ContainsKey(property);
    }

    public double ehr(ShapeProperty property)
    {
        double value;
        return results.TryGetValue(property, out value) ? value : 0.0;
    }

    // Sets a fit's result and keeps the smallest such result as the value's limit.
    public void ehh(ShapeProperty property, double value)
    {
        double limit;
        if (!limits.TryGetValue(property, out limit) || Math.Abs(limit) > Math.Abs(value))
        {
            limits[property] = value;
        }
        if (limits.TryGetValue(property, out limit) && Math.Abs(limit) < Math.Abs(value))
        {
            value = limit;
        }
        results[property] = value;
    }

    // The limit on a value, or no limit.
    public double ehs(ShapeProperty property)
    {
        double value;
        return limits.TryGetValue(property, out value) ? value : double.MaxValue;
    }

    // Sets a fit's result, held within its limit.
    public void eht(ShapeProperty property, double value)
    {
        double limit;
        if (limits.TryGetValue(property, out limit) && Math.Abs(limit) < Math.Abs(value))
        {
            value = limit;
        }
        results[property] = value;
    }

    // A value as the node's ancestors pass it down: its own, else its parent's.
    public double ehm(ShapeProperty property)
    {
        double value;
        if (current.TryGetValue(property, out value))
        {
            return value;
        }
        return parent != null ? parent.ehm(property) : eht(property);
    }

    // Sets a value and makes it its limit, unless a tighter limit stands.
    public void ehs(ShapeProperty property, double value)
    {
        double limit;
        if (!limits.TryGetValue(property, out limit) || Math.Abs(limit) > Math.Abs(value))
        {
            limits[property] = value;
        }
        ehv(property, value);
    }

    // Sets a value's current value, held within its limit.
    public void ehv(ShapeProperty property, double value)
    {
        double limit;
        if (limits.TryGetValue(property, out limit) && Math.Abs(limit) < Math.Abs(value))
        {
            value = limit;
        }
        current[property] = value;
    }

    // The value a rule on the node itself gives for this kind, or NaN.
    public double ehv(ShapeProperty property)
    {
        if (Rules != null)
        {
            foreach (FlowRule item in Rules.adpk())
            {
                if (!item.ForChildren && item.azvx() == property)
                {
                    return item.Value;
                }
            }
        }
        return double.NaN;
    }

    // Applies the values that scaling left pending, the children's first.
    public void ehv()
    {
        foreach (LayoutNode child in children)
        {
            child.ehv();
        }
        foreach (KeyValuePair<ShapeProperty, double> item in new List<KeyValuePair<ShapeProperty, double>>(pending))
        {
            ehs(item.Key, item.Value);
        }
        pending.Clear();
    }

    // The box takes the node's width and height after they changed.
    public void ehq()
    {
        if (current.ContainsKey(ShapeProperty.Width))
        {
            box.gon(current[ShapeProperty.Width]);
        }
        if (current.ContainsKey(ShapeProperty.Height))
        {
            box.gph(current[ShapeProperty.Height]);
        }
    }

    // The current value of a constraint kind: set, or a fit's result, or what the box gives (its size and edges).
    public double eht(ShapeProperty property)
    {
        double value;
        if (current.TryGetValue(property, out value) || results.TryGetValue(property, out value))
        {
            return value;
        }
        switch (property)
        {
            case ShapeProperty.Width:
                return box.gpc();
            case ShapeProperty.Height:
                return box.gpg();
            case ShapeProperty.Left:
                return box.goj();
            case ShapeProperty.Top:
                return box.gol();
            case ShapeProperty.Right:
                return box.goj() + box.gpc();
            case ShapeProperty.Bottom:
                return box.gol() + box.gpg();
            case ShapeProperty.CenterX:
                return box.goj() + box.gpc() / 2.0;
            case ShapeProperty.CenterY:
                return box.gol() + box.gpg() / 2.0;
            default:
                return 0.0;
        }
    }

    // Scales several values of the node and its children by a factor.
    public void ehb(double factor, params ShapeProperty[] properties)
    {
        foreach (ShapeProperty property in properties)
        {
            ehb(factor, property);
        }
    }

    // Shrinks a value of the node and its children by a factor; the new values wait until ehv() applies them.
    public void ehb(double factor, ShapeProperty property)
    {
        if (factor >= 1.0)
        {
            return;
        }
        pending[property] = eht(property) * factor;
        foreach (LayoutNode child in children)
        {
            child.ehb(factor, property);
        }
    }
}
