/*
 * Holds marker formatting for an owner object: a style mode, a size limited to 2..72, and fill,
 * outline and shadow objects that are created on first use from the node's renderer. Most setters
 * change state, call RaiseChanged to notify the node, and then call ResolveAutoMode, which turns
 * an Automatic mode into a concrete style picked from the owner's index. get_Fill and get_Outline
 * create their object on demand, while GetFill and GetOutline return the field as it is, which may
 * be null. The constructor calls node.okd right away, so the node must not be null.
 */
using System;
using System.Drawing;

internal class FormatTarget
{
    //Fields
    private object owner;

    private Node node;

    /// <summary>
    /// This default is always overwritten by the constructor, which sets 7 or 5.
    /// </summary>
    private int fontSize = 5;

    private LineStyle2 mode;

    private BorderInfo fill;

    private AreaFill outline;

    /// <summary>
    /// Starts true; set_FontSize clears it, and nothing shown sets it back.
    /// </summary>
    internal bool isEnabled = true;

    private CanvasNode shadow;

    //Methods
    internal void RaiseChanged()
    {
        // Every notifying setter ends up here, passing null to the node's ojj.
        this.
            node.
            ojj(null);
    }

    public BorderInfo get_Fill()
    {
        // Created once, with the node's renderer and this object as owner; later calls return the
        // same instance.
        if (this.fill == null)
        {
            this.fill = new BorderInfo(this.node.
                okd(), (object)this);
        }
        return this.fill;
    }

    public AreaFill get_Outline()
    {
        if (this.outline == null)
        {
            this.outline = new AreaFill(this.node.okd(), (object)this);
        }
        return this.outline;
    }

    public LineStyle2 get_Mode()
    {
        return this.mode;
    }

    public void set_Mode(LineStyle2 value)
    {
        // The mode is stored and the change raised before fill and outline are adjusted. Automatic
        // sets the fill to None and the outline to None. Star sets both to Automatic. Any other
        // style leaves them as they are. The mode is not resolved here, so Automatic stays stored.
        this.mode = value;
        this.RaiseChanged();
        LineStyle2 style = value;
        if (style == LineStyle2.Automatic)
        {
            this.get_Fill().apxn(MergeOptions.None);
            this.get_Outline().ohn(AlignmentKind2.None);
            return;
        }
        if (style == LineStyle2.Star)
        {
            this.get_Fill().apxn(MergeOptions.Automatic);
            this.get_Outline().ohn(AlignmentKind2.Automatic);
        }
    }

    internal void ReplaceMode(LineStyle2 value)
    {
        // Stores the mode only: no change notification and no fill or outline adjustment.
        this.mode = value;
    }

    public int get_FontSize()
    {
        return this.fontSize;
    }

    public void set_FontSize(int value)
    {
        // Both bounds are inclusive, so 2 and 72 are accepted while 1 and 73 throw.
        if (value < 2 || value > 72)
        {
            throw new ArgumentException("");
        }
        this.fontSize = value;
        this.RaiseChanged();
        this.ResolveAutoMode();
        this.isEnabled = false;
    }

    internal AreaFill GetOutline()
    {
        return this.outline;
    }

    internal BorderInfo GetFill()
    {
        return this.fill;
    }

    internal FormatTarget(object owner, Node node)
    {
        this.owner = owner;
        this.node = node;
        // If the renderer is null or the check fails, the size is 5; otherwise it is 7.
        SheetRenderer2 renderer = node.okd();
        if ((renderer != null) && renderer.WorkbookInfoValue().srt().aenw())
        {
            this.fontSize = 7;
            return;
        }
        this.fontSize = 5;
    }

    internal void ApplyKind(RecordKind2 kind)
    {
        switch (kind)
        {
            case RecordKind2.RadarMarkers:
            case RecordKind2.Line:
            case RecordKind2.LineStacked:
            case RecordKind2.LineStacked100:
            case RecordKind2.ScatterLine:
            case RecordKind2.ScatterSmooth:
                // Line and scatter-line kinds switch to Star, which also sets fill and outline to
                // Automatic. ScatterMarkers and any unlisted kind change nothing.
                this.set_Mode(LineStyle2.Star);
                this.RaiseChanged();
                break;
            case RecordKind2.ScatterMarkers:
                break;
        }
    }

    internal void CopyFrom(FormatTarget source)
    {
        // The mode is copied raw. The size goes through set_FontSize, so the range check,
        // notification, auto resolution and isEnabled = false all apply to this object.
        this.mode = source.mode;
        this.set_FontSize(source.get_FontSize());
        // New instances owned by this object receive the source's settings. If the source has
        // none, this object keeps what it already has.
        if (source.fill != null)
        {
            this.fill = new BorderInfo(this.node.okd(), (object)this);
            this.fill.apxn(source.fill);
        }
        if (source.outline != null)
        {
            this.outline = new AreaFill(this.node.okd(), (object)this);
            this.outline.ohn(source.outline);
        }
        if (source.shadow != null)
        {
            this.shadow = new CanvasNode(this.node.okd(), (object)this, CanvasKind.Shadow);
            this.shadow.fjs(source.shadow);
        }
    }

    internal System.Drawing.Color get_FillColor()
    {
        return this.get_Fill().apyb();
    }

    internal void set_FillColor(System.Drawing.Color value)
    {
        this.get_Fill().apxn(value);
        // The color is applied first, then the fill kind is forced to Solid.
        this.get_Fill().apxn(MergeOptions.Solid);
        this.RaiseChanged();
        this.ResolveAutoMode();
    }

    internal AlignmentKind2 GetFillType()
    {
        // Reports None without creating a fill.
        if (this.fill == null)
        {
            return AlignmentKind2.None;
        }
        switch (this.fill.apyk())
        {
            case MergeOptions.None:
                return AlignmentKind2.None;
            case MergeOptions.Solid:
                // A Solid fill whose apxi.gxn() is true counts as None; otherwise it counts as
                // Custom.
                if (this.fill.apxi.gxn())
                {
                    return AlignmentKind2.None;
                }
                return AlignmentKind2.Custom;
            case MergeOptions.Automatic:
                return AlignmentKind2.Automatic;
        }
        return AlignmentKind2.None;
    }

    internal void set_FillType(AlignmentKind2 value)
    {
        AlignmentKind2 kind = value;
        if (kind != AlignmentKind2.None)
        {
            // Any value other than None or Automatic, such as Custom, maps to a Solid fill.
            if (kind != AlignmentKind2.Automatic)
            {
                this.get_Fill().apxn(MergeOptions.Solid);
            }
            else
            {
                this.get_Fill().apxn(MergeOptions.Automatic);
            }
        }
        else
        {
            this.get_Fill().apxn(MergeOptions.None);
            this.get_Fill().apxi.gxo(true);
        }
        this.RaiseChanged();
        this.ResolveAutoMode();
    }

    internal System.Drawing.Color get_OutlineColor()
    {
        return this.get_Outline().ohm();
    }

    internal void SetOutlineColor(System.Drawing.Color value)
    {
        this.get_Outline().ohn(value);
        // The color is set, then the outline is marked Custom so the color takes effect.
        this.get_Outline().ohn(AlignmentKind2.Custom);
        this.RaiseChanged();
        this.ResolveAutoMode();
    }

    internal AlignmentKind2 get_OutlineType()
    {
        return this.get_Outline().oho();
    }

    internal void set_OutlineType(AlignmentKind2 value)
    {
        this.get_Outline().ohn(value);
        this.RaiseChanged();
        this.ResolveAutoMode();
    }

    internal void ApplyFillState(AlignmentKind2 value)
    {
        AlignmentKind2 kind = value;
        // Unlike set_FillType, nothing is notified or resolved here. None only sets apxi.gxo(true)
        // and leaves the fill kind unchanged.
        if (kind == AlignmentKind2.None)
        {
            this.get_Fill().apxi.gxo(true);
            return;
        }
        if (kind == AlignmentKind2.Automatic)
        {
            this.get_Fill().apxn(MergeOptions.Automatic);
            return;
        }
        this.get_Fill().apxn(MergeOptions.Solid);
    }

    internal void SetOutlineType(AlignmentKind2 value)
    {
        this.get_Outline().ohn(value);
    }

    internal SheetRenderer2 ResolveSource()
    {
        // Finds the renderer through the owner's type; an owner of any other type yields null.
        if (this.owner is CellValue2)
        {
            return ((CellValue2)this.owner).atbd().ajow();
        }
        if (this.owner is CellRecord3)
        {
            return ((CellRecord3)this.owner).aagz().atbd().ajow();
        }
        if (this.owner is CellKey)
        {
            return ((CellKey)this.owner).GetOwner().mbt();
        }
        return null;
    }

    private void ResolveAutoMode()
    {
        if (this.mode != LineStyle2.Automatic)
        {
            return;
        }
        // Owners that are not CellValue2 use index 0, which resolves to Triangle.
        int index = 0;
        if (this.owner is CellValue2)
        {
            index = ((CellValue2)this.owner).atdy();
        }
        // For example, index 12 gives 12 % 9 = 3, so case 5, which is None. Indexes 0 to 8 map to
        // cases 2 to 10. A negative index keeps its sign under %, so -1 gives case 1 and falls to
        // Star.
        int num1 = index % 9;
        switch ((num1 + 2))
        {
            case 2:
                this.mode = LineStyle2.Triangle;
                return;
            case 3:
                this.mode = LineStyle2.StandardDeviation;
                return;
            case 4:
                this.mode = LineStyle2.Plus;
                return;
            case 5:
                this.mode = LineStyle2.None;
                return;
            case 6:
                this.mode = LineStyle2.Circle;
                return;
            case 7:
                this.mode = LineStyle2.Square;
                return;
            case 8:
                this.mode = LineStyle2.DowJones;
                return;
            case 9:
                this.mode = LineStyle2.Cross;
                return;
            case 10:
                this.mode = LineStyle2.Diamond;
                return;
            default:
                this.mode = LineStyle2.Star;
                return;
        }
    }

    internal CanvasNode get_Shadow()
    {
        // Created lazily in the same way as fill and outline, with CanvasKind.Shadow.
        if (this.shadow == null)
        {
            this.shadow = new CanvasNode(this.node.okd(), (object)this, CanvasKind.Shadow);
        }
        return this.shadow;
    }

    internal object get_Owner()
    {
        return this.owner;
    }
}
