using System;

// LayoutBase: written from its subclasses and callers (the SmartArt layout algorithms LayoutPass, FlexLayoutRule,
// TreeLayoutPass, TreeLayout, ShapeAutoFitter, ...): the algorithm of a layout node. Each algorithm arranges a node's
// children (__n5feceb66ffc86f38d952786c(node)), fits them into an extent, scales its own constraints, and reads its
// settings through eio().
internal abstract class LayoutBase
{
    private LayoutOptionsBase options;

    private LayoutDiagram diagram;

    protected LayoutBase()
    {
        options = new LayoutOptionsBase();
        diagram = new LayoutDiagram();
    }

    // The diagram the algorithm lays out.
    public LayoutDiagram Diagram
    {
        get { return diagram; }
        set { diagram = value; }
    }

    public LayoutDiagram eig()
    {
        return diagram;
    }

    // The algorithm's settings (a subclass reads them as its own settings class).
    public LayoutOptionsBase Options
    {
        get { return options; }
        set { options = value; }
    }

    public LayoutOptionsBase eio()
    {
        return options;
    }

    // The settings a node's packing is read from.
    public LayoutOptionsBase eip()
    {
        return options;
    }

    // Arranges the node's children; true when the layout is settled, false when another pass is needed.
    public abstract bool __n5feceb66ffc86f38d952786c(LayoutNode node);

    // Whether the algorithm sets this constraint kind itself.
    public virtual bool __n5feceb66ffc86f38d952786c(ShapeProperty property)
    {
        return false;
    }

    // Scales the algorithm's own constraints of a node by a factor.
    public virtual void __n5feceb66ffc86f38d952786c(LayoutNode node, double scale)
    {
    }

    // Fits the node's children into an extent: true when they were scaled.
    public virtual bool __n5feceb66ffc86f38d952786c(LayoutNode node, Extent available)
    {
        double scaleX = available.asty() / node.ehf().gpc();
        double scaleY = available.astw() / node.ehf().gpg();
        foreach (LayoutNode child in node.ega())
        {
            if (ein(scaleX))
            {
                child.ehb(scaleX, ShapeProperty.Width);
            }
            if (ein(scaleY))
            {
                child.ehb(scaleY, ShapeProperty.Height);
            }
        }
        return ein(scaleX) || ein(scaleY);
    }

    // Checks the node's constraints without applying them: true when none changes a value.
    public virtual bool ShouldFit(LayoutNode node)
    {
        return true;
    }

    // Applies the constraints on the node's own values: true when none changed one.
    public virtual bool ArrangeChildren(LayoutNode node)
    {
        return true;
    }

    // Whether the node sizes itself to its content when its parent measures it (the shapes' algorithms do not).
    public virtual bool __n4e07408562bedb8b60ce05c1()
    {
        return false;
    }

    // Whether the node's size follows its parent's scaling.
    public virtual bool __ne7f6c011776e8db7cd330b54()
    {
        return true;
    }

    public bool ein(ShapeProperty property)
    {
        return __n5feceb66ffc86f38d952786c(property);
    }

    public bool ein(LayoutNode node, Extent available)
    {
        return __n5feceb66ffc86f38d952786c(node, available);
    }

    // A node that shows something: its own shape, or children within a size.
    public static bool eiu(LayoutNode node)
    {
        if (node.ehu())
        {
            return true;
        }
        if (node.ega().Count > 0)
        {
            if (node.ehf().gpc() == 0.0 && node.eht(ShapeProperty.Width) == 0.0)
            {
                return false;
            }
            if (node.ehf().gpg() != 0.0)
            {
                return true;
            }
            return node.eht(ShapeProperty.Height) != 0.0;
        }
        return false;
    }

    // The offset that aligns the node's content inside its box.
    public static Vector2 eiu(LayoutNode node, AnchorMode horizontal, ArrangeMode vertical)
    {
        LayoutItem2 box = node.ehf();
        double x = 0.0;
        double y = 0.0;
        if (box.gpc() >= box.gom())
        {
            if (horizontal == AnchorMode.Center)
            {
                x = (box.gpc() - box.gom()) / 2.0;
            }
            else if (horizontal == AnchorMode.End)
            {
                x = box.gpc() - box.gom();
            }
        }
        if (box.gpg() >= box.gor())
        {
            if (vertical == ArrangeMode.Center)
            {
                y = (box.gpg() - box.gor()) / 2.0;
            }
            else if (vertical == ArrangeMode.End)
            {
                y = box.gpg() - box.gor();
            }
        }
        return new Vector2(x, y);
    }

    // The offset a node is moved by after its siblings were placed.
    public virtual Vector2 ComputeNodeSize(LayoutNode node)
    {
        return new Vector2(0.0, 0.0);
    }

    public void ein(LayoutNode node, double scale)
    {
        __n5feceb66ffc86f38d952786c(node, scale);
    }

    // A factor that shrinks (below 1, short of rounding).
    public static bool ein(double value)
    {
        return value < 0.9999;
    }

    // Two values that differ by more than rounding.
    public static bool ein(double first, double second)
    {
        if (first != 0.0 || second != 0.0)
        {
            first = Math.Abs(first);
            second = Math.Abs(second);
            return ein(Math.Min(first, second) / Math.Max(first, second));
        }
        return false;
    }

    // Aligns the node's content (its children's extent) inside its box: left/top by default, centred, or at the
    // right/bottom.
    public static void ein(LayoutNode node, AnchorMode horizontal, ArrangeMode vertical)
    {
        node.ehf().ContentOffset = eiu(node, horizontal, vertical);
    }
}
