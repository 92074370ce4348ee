/*
 * Holds one set of style values (a weight, a mode, a sheet kind, an anchor, a border and six arrow
 * settings) as read/write properties. The Weight setter raises any value strictly between 0 and 1
 * to 1.0, and every other setter stores its value unchanged. Clone builds a new block and copies
 * each property through its setter. IsSameAs compares two blocks property by property and adds a
 * further rule on the two ArrowEnd values.
 */
using System;
internal class StyleBlock : ICloneable, IArrowSettings
{
    private double weight;
    private BandResult mode;
    private SheetKind kind;
    private AnchorPoint anchor;
    private BorderStyle6 border;
    private ArrowEnd offset;
    private ArrowHead margin;
    private ArrowTail layer;
    private ArrowEnd origin;
    private ArrowHead extent;
    private ArrowTail fill;
    /// <summary>
    /// Starts with zero weight, the None value for mode and all six arrow properties, and the
    /// Standard sheet kind; anchor and border are not assigned here and keep their type's default
    /// value.
    /// </summary>
    internal StyleBlock()
    {
        weight = 0.0;
        mode = BandResult.None;
        kind = SheetKind.Standard;
        offset = ArrowEnd.None;
        margin = ArrowHead.None;
        layer = ArrowTail.None;
        origin = ArrowEnd.None;
        extent = ArrowHead.None;
        fill = ArrowTail.None;
    }
    public double Weight
    {
        get
        {
            return weight;
        }
        set
        {
            // A weight strictly between 0 and 1, such as 0.4, is stored as 1.0; 0, exactly 1,
            // negative values and values above 1 are stored as given.
            if (value > 0.0 && value < 1.0)
            {
                weight = 1.0;
                return;
            }
            weight = value;
        }
    }
    public BandResult Mode
    {
        get
        {
            return mode;
        }
        set
        {
            mode = value;
        }
    }
    public SheetKind Kind
    {
        get
        {
            return kind;
        }
        set
        {
            kind = value;
        }
    }
    public AnchorPoint Anchor
    {
        get
        {
            return anchor;
        }
        set
        {
            anchor = value;
        }
    }
    public BorderStyle6 Border
    {
        get
        {
            return border;
        }
        set
        {
            border = value;
        }
    }
    public ArrowEnd Offset
    {
        get
        {
            return offset;
        }
        set
        {
            offset = value;
        }
    }
    public ArrowHead Margin
    {
        get
        {
            return margin;
        }
        set
        {
            margin = value;
        }
    }
    public ArrowTail Layer
    {
        get
        {
            return layer;
        }
        set
        {
            layer = value;
        }
    }
    public ArrowEnd Origin
    {
        get
        {
            return origin;
        }
        set
        {
            origin = value;
        }
    }
    public ArrowHead Extent
    {
        get
        {
            return extent;
        }
        set
        {
            extent = value;
        }
    }
    public ArrowTail Fill
    {
        get
        {
            return fill;
        }
        set
        {
            fill = value;
        }
    }
    /// <summary>
    /// Reads other's properties at once, so other must not be null. All eleven properties must
    /// match, and even then the result is true only when Offset and Origin are both None; two
    /// blocks with the same non-None Offset compare as false.
    /// </summary>
    internal bool IsSameAs(StyleBlock other)
    {
        if (Weight != other.Weight)
        {
            return false;
        }
        if (Mode != other.Mode)
        {
            return false;
        }
        if (Kind != other.Kind)
        {
            return false;
        }
        if (Anchor != other.Anchor)
        {
            return false;
        }
        if (Border != other.Border)
        {
            return false;
        }
        if (Offset != other.Offset)
        {
            return false;
        }
        if (Margin != other.Margin)
        {
            return false;
        }
        if (Layer != other.Layer)
        {
            return false;
        }
        if (Origin != other.Origin)
        {
            return false;
        }
        if (Extent != other.Extent)
        {
            return false;
        }
        if (Fill != other.Fill)
        {
            return false;
        }
        if (Offset != ArrowEnd.None)
        {
            return false;
        }
        return Origin == ArrowEnd.None;
    }
    public object Clone()
    {
        StyleBlock obj = new StyleBlock();
        // The weight goes through the setter again, but a stored weight is never strictly between
        // 0 and 1, so it is copied unchanged.
        obj.Weight = Weight;
        obj.Mode = Mode;
        obj.Kind = Kind;
        obj.Anchor = Anchor;
        obj.Border = Border;
        obj.Offset = Offset;
        obj.Margin = Margin;
        obj.Layer = Layer;
        obj.Origin = Origin;
        obj.Extent = Extent;
        obj.Fill = Fill;
        return obj;
    }
}
