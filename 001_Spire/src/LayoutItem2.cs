using System.Collections.Generic;

// LayoutItem2: written from its callers (the SmartArt layout algorithms): the box of a layout node. It holds the
// node's position in its parent (goj left, gol top; goo(Vector2) sets it, goi moves it), its size (gpc width, gpg
// height; gon and gph set them), the extent of its content (gom, gor; gpd(v) and gpc(v) set them, gpd() takes them
// from the children), its preferred and largest sizes, and named format values (aspect ratio, scale, branch offset).
internal class LayoutItem2
{
    private readonly LayoutNode owner;

    private double left;

    private double top;

    private double width;

    private double height;

    private double contentWidth;

    private double contentHeight;

    private readonly Dictionary<FormatProperty, double> values = new Dictionary<FormatProperty, double>();

    // The size the node would take by itself (gpf, gpi); where none is set, its box's size.
    public double PreferredWidth;

    public double PreferredHeight;

    // The largest size the node may take.
    public double MaxWidth = double.PositiveInfinity;

    public double MaxHeight = double.PositiveInfinity;

    // A locked box keeps its margins when its parent scales; one that can't scale too.
    public bool Locked;

    public bool Scalable = true;

    // Where the content sits inside the box (set by LayoutBase.ein(node, horizontal, vertical)).
    public Vector2 ContentOffset;

    // The box this one keeps its offset to (gpr), and whether it does (goz).
    public LayoutItem2 Anchor;

    public bool Anchored;

    public LayoutItem2(LayoutNode owner)
    {
        this.owner = owner;
    }

    // The node the box belongs to.
    public LayoutNode gpb()
    {
        return owner;
    }

    public LayoutItem2 gpr()
    {
        return Anchor;
    }

    public bool goz()
    {
        return Anchored;
    }

    public Vector2 gon()
    {
        return new Vector2(left, top);
    }

    public double goj()
    {
        return left;
    }

    public double gol()
    {
        return top;
    }

    public void goo(Vector2 position)
    {
        left = position.aqnb();
        top = position.aqnc();
    }

    public void goi(double dx, double dy)
    {
        left += dx;
        top += dy;
    }

    public double gpc()
    {
        return width;
    }

    public double gpg()
    {
        return height;
    }

    public void gon(double value)
    {
        width = value;
    }

    public void gph(double value)
    {
        height = value;
    }

    public double gpe()
    {
        return width;
    }

    public double gph()
    {
        return height;
    }

    public double gom()
    {
        return contentWidth;
    }

    public void gou(double value)
    {
        contentWidth = value;
    }

    public void gow(double value)
    {
        contentHeight = value;
    }

    public double gor()
    {
        return contentHeight;
    }

    public void gpd(double value)
    {
        contentWidth = value;
    }

    public void gpc(double value)
    {
        contentHeight = value;
    }

    // The content extent taken from the children's boxes: from the leftmost/topmost edge to the farthest one.
    public void gpd()
    {
        Bounds2 bounds = new Bounds2(ChildBoxes());
        contentWidth = bounds.aoum();
        contentHeight = bounds.aoun();
    }

    public double gpf()
    {
        return PreferredWidth != 0.0 ? PreferredWidth : width;
    }

    public double gpi()
    {
        return PreferredHeight != 0.0 ? PreferredHeight : height;
    }

    // The node's own size (true) or the largest it may take (false).
    public Extent goo(bool current)
    {
        return current ? new Extent(width, height) : new Extent(MaxWidth, MaxHeight);
    }

    public double goo(FormatProperty property)
    {
        double value;
        return values.TryGetValue(property, out value) ? value : 0.0;
    }

    public void goo(FormatProperty property, double value)
    {
        values[property] = value;
    }

    // Called before a node's margins are scaled: the box keeps no measured text to drop, so nothing is kept stale.
    public void gqa()
    {
    }

    public bool gpq()
    {
        return Locked;
    }

    public bool gpk()
    {
        return Scalable;
    }

    // The node's own shape: its box at its position.
    public List<Bounds2> got()
    {
        List<Bounds2> list = new List<Bounds2>();
        list.Add(new Bounds2(left, top, left + width, top + height));
        return list;
    }

    // The shapes of the node and of all its descendants, in its parent's coordinates.
    public List<Bounds2> gpz()
    {
        List<Bounds2> list = got();
        foreach (Bounds2 box in ChildBoxes())
        {
            list.Add(new Bounds2(box.aoue() + left, box.aouf() + top, box.aoug() + left, box.aouh() + top));
        }
        return list;
    }

    private List<Bounds2> ChildBoxes()
    {
        List<Bounds2> list = new List<Bounds2>();
        double dx = ContentOffset.aqnb();
        double dy = ContentOffset.aqnc();
        foreach (LayoutNode child in owner.ega())
        {
            foreach (Bounds2 box in child.ehf().gpz())
            {
                list.Add(new Bounds2(box.aoue() + dx, box.aouf() + dy, box.aoug() + dx, box.aouh() + dy));
            }
        }
        return list;
    }
}
