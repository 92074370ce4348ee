// The settings of the SmartArt layout algorithms, written from their callers (LayoutPass, FlexLayoutRule,
// TreeLayoutPass): what a layout definition's algorithm parameters give each algorithm. LayoutBase.eio() hands them
// to the algorithm.

// A node's vertical alignment inside its box (top by default, centred or bottom), and a row's children's.
internal enum ArrangeMode
{
    Default = 0,
    Center = 1,
    End = 2,
    Right = 2
}

// Whether a linear layout scales its children on both axes by one factor (Uniform) or across the flow only.
internal enum DirectionMode
{
    Default = 0,
    Uniform = 1
}

// The side children are aligned to (Right, Bottom) and the side a hierarchy grows toward (Left, Right, Up, Down).
internal enum BranchSide
{
    None = 0,
    Left = 1,
    Right = 2,
    Up = 3,
    Down = 4,
    Bottom = 5
}

// Where a hierarchy root places its first child along the parent: centred, anchored to the child's own shape, or at
// a side given by the child offset ratio.
internal enum LinkSide
{
    Centered = 0,
    Anchored = 1,
    Top = 2,
    Bottom = 3,
    Left = 4,
    Right = 5
}

// How a hierarchy's children are packed along their direction: one after another, or each moved just past the shapes
// already placed (Compact, Dense).
internal enum PackingMode
{
    Default = 0,
    Compact = 1,
    Dense = 2
}

// The settings every algorithm has: the node's alignment inside its box (qes horizontal, qeu vertical) and the packing.
internal class LayoutOptionsBase
{
    public AnchorMode HorizontalAlignment;

    public ArrangeMode VerticalAlignment;

    public PackingMode Packing;

    public AnchorMode qes()
    {
        return HorizontalAlignment;
    }

    public ArrangeMode qeu()
    {
        return VerticalAlignment;
    }
}

// A linear layout's settings: its flow direction (qff), the children's alignment across a row (qfg) or a column (qfh),
// and the scaling (qfi). qfj/qfk are the node's own alignment.
internal class LayoutOptions2 : LayoutOptionsBase
{
    public LayoutPhase Flow = LayoutPhase.FromLeft;

    public ArrangeMode RowAlignment;

    public AnchorMode ColumnAlignment;

    public DirectionMode Scaling;

    public LayoutPhase qff()
    {
        return Flow;
    }

    public ArrangeMode qfg()
    {
        return RowAlignment;
    }

    public AnchorMode qfh()
    {
        return ColumnAlignment;
    }

    public DirectionMode qfi()
    {
        return Scaling;
    }

    public AnchorMode qfj()
    {
        return qes();
    }

    public ArrangeMode qfk()
    {
        return qeu();
    }
}

// A hierarchy's children settings: the primary direction (aotw) and alignment side (aotx), the secondary direction
// that starts a new branch (aoty) and its alignment side (aotz).
internal class FlexLayoutSettings : LayoutOptionsBase
{
    public LayoutPhase Direction = LayoutPhase.FromTop;

    public BranchSide Alignment;

    public LayoutPhase SecondaryDirection = LayoutPhase.None;

    public BranchSide SecondaryAlignment;

    public LayoutPhase aotw()
    {
        return Direction;
    }

    public BranchSide aotx()
    {
        return Alignment;
    }

    public LayoutPhase aoty()
    {
        return SecondaryDirection;
    }

    public BranchSide aotz()
    {
        return SecondaryAlignment;
    }
}

// A hierarchy root's settings: the side its children grow toward (aius) and where the first child is placed (aiut).
internal class TreeHost : LayoutOptionsBase
{
    public BranchSide Growth = BranchSide.Down;

    public LinkSide Link;

    public BranchSide aius()
    {
        return Growth;
    }

    public LinkSide aiut()
    {
        return Link;
    }
}

// A composite layout's settings: the aspect ratio its children keep (augy, 0 for none) and the node's alignment
// (augz horizontal, auha vertical).
internal class CompositeSettings : LayoutOptionsBase
{
    public double AspectRatio;

    public double augy()
    {
        return AspectRatio;
    }

    public AnchorMode augz()
    {
        return qes();
    }

    public ArrangeMode auha()
    {
        return qeu();
    }
}

// How a snake layout picks its grid: by the room it has (Auto), as square as the count allows (Fit), or with a set
// number per line (FitHOnly).
internal enum AlignMode
{
    Auto = 0,
    Fit = 1,
    FitHOnly = 2
}

// A snake layout's settings: the grid choice (astl) and its count per line (astm), whether lines are centred on each
// other (astn), whether every line runs the same way (asto), the corner it grows from (astp), rows first (astq), and
// how items align in a column (astr) and in a row (asts).
internal class LayoutOptions : LayoutOptionsBase
{
    public AlignMode Grid;

    public int PerLine = 1;

    public bool CenterLines;

    public bool SameDirection = true;

    public FlowDirection Corner = FlowDirection.Upright;

    public bool RowsFirst = true;

    public AnchorMode ColumnAlignment;

    public ArrangeMode RowAlignment;

    public AlignMode astl()
    {
        return Grid;
    }

    public int astm()
    {
        return PerLine;
    }

    public bool astn()
    {
        return CenterLines;
    }

    public bool asto()
    {
        return SameDirection;
    }

    public FlowDirection astp()
    {
        return Corner;
    }

    public bool astq()
    {
        return RowsFirst;
    }

    public AnchorMode astr()
    {
        return ColumnAlignment;
    }

    public ArrangeMode asts()
    {
        return RowAlignment;
    }
}
