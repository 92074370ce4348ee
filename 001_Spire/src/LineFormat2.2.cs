/*
 * Turns line settings into GDI+ pens or brush-source pens for drawing shape outlines, including
 * compound strokes, dash patterns and custom arrowhead caps. Most settings live in private fields
 * that use -1 or None to mean "unset"; the public properties then fall back to the theme source,
 * and then to a fixed default. Instances are built from a theme source, from a colour and width,
 * or by folding a sequence of LineFormatBase records through ApplyFormat. BuildPen and
 * BuildStrokePen read only the resolved properties. CreateCapPath and CreateLineCap build the
 * end-cap geometry, which GetBeginCap and GetEndCap use.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation;
using Spire.Presentation.Drawing;

internal sealed partial class LineFormat2 : ICloneable
{
    /// <summary>
    /// Cap outlines use a 10-unit design box with the line end at the origin and the cap reaching
    /// back along negative y. CreateCapPath later scales x by widthScale/10 and y by
    /// lengthScale/10. Here the tip sits at the origin and the base runs across y = -10.
    /// </summary>
    private static readonly PointF[] TriangleCapPoints = new PointF[]
    {
        new PointF(0,0),
        new PointF(-5,-10),
        new PointF(5,-10),
        new PointF(0,0)
    };

    /// <summary>
    /// A swept arrowhead whose inner notch at (0,-6) makes it look concave, with the tip at the
    /// origin.
    /// </summary>
    private static readonly PointF[] StealthCapPoints = new PointF[]
    {
        new PointF(0,-6),
        new PointF(5,-10),
        new PointF(0,0),
        new PointF(-5,-10),
        new PointF(0,-6)
    };

    /// <summary>
    /// A diamond centred on the line end, so half of it lies beyond the endpoint.
    /// </summary>
    private static readonly PointF[] DiamondCapPoints = new PointF[]
    {
        new PointF(-5,0),
        new PointF(0,-5),
        new PointF(5,0),
        new PointF(0,5),
        new PointF(-5,0)
    };

    /// <summary>
    /// Indexed by the line end width.
    /// </summary>
    private static readonly float[] EndWidthFactors = new float[]
    {
        +1.25f,
        +1.75f,
        +2.50f
    };

    /// <summary>
    /// Indexed by the line end length.
    /// </summary>
    private static readonly float[] EndLengthFactors = new float[]
    {
        2,
        3,
        4.50f
    };

    /// <summary>
    /// The constructor takes alternating pairs, each model join type followed by its GDI+ LineJoin,
    /// and both pens use it to set LineJoin.
    /// </summary>
    internal static readonly BidirectionalMap
        JoinTypeMap = new BidirectionalMap(new Enum[] {
        LineJoinType.Bevel, LineJoin.Bevel,
        LineJoinType.Miter, LineJoin.Miter,
        LineJoinType.Round, LineJoin.Round });

    /// <summary>
    /// Scale base for GetPen and GetStrokePen: the pen width is Width * BaseSize / 72. With 576, a
    /// 1-point line becomes 8 units wide. The LineFormatBase constructor resets it to 72, so there
    /// one point maps to one unit.
    /// </summary>
    internal float BaseSize = 72 * 8;
    /// <summary>
    /// Fallback source consulted by every property getter when its own field is unset. When it is
    /// null, the getters return hard-coded defaults instead.
    /// </summary>
    private IThemeSource themeLine;
    /// <summary>
    /// A negative value means unset. Zero is kept as an explicit width because the getter tests
    /// &gt;= 0.
    /// </summary>
    private double width;
    private short style;
    /// <summary>
    /// 1 - there's line
    /// 0 - no line
    /// -1 - taken from the fill or the theme
    /// </summary>
    private short hasLine;

    /// <summary>
    /// When HasFill is true, this supplies both the line colour and the pen brush.
    /// </summary>
    internal ShapeFill Fill;

    /// <summary>
    /// Chooses between Fill and the theme or default colour for Color and for the pen brush.
    /// HasLine also derives from Fill when hasLine is unset.
    /// </summary>
    internal bool HasFill;

    /// <summary>
    /// Swaps the inner and outer arrays for the ThinThick and ThickThin compound styles.
    /// </summary>
    internal bool ReverseCompound;
    /// <summary>
    /// This field and the begin/end fields below store enum codes as shorts, with -1 meaning unset.
    /// </summary>
    private short dashStyle;
    private short beginType;
    private short endType;
    private short beginLength;
    private short endLength;
    private short beginWidth;
    private short endWidth;

    /// <summary>
    /// Used only when DashStyle is Custom. It is copied straight into the pen's DashPattern.
    /// </summary>
    private float[] dashPattern;

    /// <summary>
    /// LineJoinType.None and LineCapStyle.None play the role of the -1 sentinel for these two
    /// fields.
    /// </summary>
    private LineJoinType joinStyle;
    private LineCapStyle capStyle;

    public IThemeSource ThemeLine
    {
        get
        {
            return themeLine;
        }
        set
        {
            themeLine = value;
        }
    }

    /// <summary>
    /// Line width in point.
    /// </summary>
    public double Width
    {
        // Resolution order: the explicit value, then the theme, then 1 point. After Initialize,
        // width is -1, so a fresh line with no theme reports 1.
        get
        {
            if (width >= 0) return width;
            if (themeLine == null) return 1;
            return themeLine.ecp();
        }
        set
        {
            width = value;
        }
    }

    public TextLineStyleCode Style
    {
        get
        {
            if (style >= 0) return (TextLineStyleCode)style;
            if (themeLine == null) return TextLineStyleCode.Single;
            return themeLine.ecm();
        }
        set
        {
            style = (short)value;
        }
    }

    /// <summary>
    /// Converts through LineDashLookup in both directions, so reads and writes go through the
    /// DashStyle property and its theme fallback.
    /// </summary>
    public LineDashCode DashStyleCode
    {
        get { return (LineDashCode)ShapeGeometryMaps.LineDashLookup.GetPartner(DashStyle); }
        set { DashStyle = (LineDashStyleType)ShapeGeometryMaps.LineDashLookup.GetPartner(value); }
    }

    public LineDashStyleType DashStyle
    {
        get
        {
            if (dashStyle >= 0) return (LineDashStyleType)dashStyle;
            if (themeLine == null) return LineDashStyleType.Solid;
            return (LineDashStyleType)ShapeGeometryMaps.LineDashLookup.GetPartner(themeLine.ecl());
        }
        set
        {
            dashStyle = (sbyte)value;
        }
    }

    public LineCapStyle CapStyle
    {
        // The theme only says whether caps are round. Any other theme answer gives Flat.
        get
        {
            if (capStyle != LineCapStyle.None) return capStyle;
            if (themeLine == null) return LineCapStyle.Flat;
            if (themeLine.eco()) return LineCapStyle.Round;
            return LineCapStyle.Flat;
        }
        set
        {
            capStyle = value;
        }
    }

    public LineJoinType JoinStyle
    {
        get
        {
            // With no theme the default is Round, which matches the join the colour-and-width
            // constructor sets.
            if (joinStyle != LineJoinType.None) return joinStyle;
            if (themeLine == null) return LineJoinType.Round;
            return (LineJoinType)ShapeGeometryMaps.LineJoinLookup.GetPartner(themeLine.ecn());
        }
        set
        {
            joinStyle = value;
        }
    }

    public bool HasLine
    {
        // An explicit flag wins. Otherwise a fill answers (visible unless its type is NoFill),
        // then the theme, then true. Because the fill check comes before the theme, a line with a
        // fill never asks the theme.
        get
        {
            if (hasLine >= 0) return hasLine != 0;
            if (HasFill) return Fill.FillType != Spire.Presentation.Converter.Entity.FillType.NoFill;
            if (themeLine == null) return true;
            return themeLine.edb();
        }
        set
        {
            hasLine = (short)(value ? 1 : 0);
        }
    }

    /// <summary>
    /// Line color.
    /// </summary>
    public Color Color
    {
        // Only the fill is checked, not hasLine, so a line with HasLine false can still report a
        // colour.
        get
        {
            if (HasFill) return Fill.FillColor;
            if (themeLine == null) return Color.Black;
            return themeLine.eck();
        }
        // Setting a colour replaces any existing fill with a new solid ShapeFill and switches
        // HasFill on, so later reads go through Fill.FillColor.
        set
        {
            Fill = new ShapeFill(value);
            HasFill = true;
        }
    }

    /// <summary>
    /// The six arrowhead properties below follow one pattern: the explicit code, else the theme's
    /// value, else None for the types and Medium for the sizes.
    /// </summary>
    public LineEndTypeCode BeginType
    {
        get
        {
            if (beginType >= 0) return (LineEndTypeCode)beginType;
            if (themeLine == null) return LineEndTypeCode.None;
            return themeLine.ecu();
        }
        set
        {
            beginType = (short)value;
        }
    }
    public LineEndTypeCode EndType
    {
        get
        {
            if (endType >= 0) return (LineEndTypeCode)endType;
            if (themeLine == null) return LineEndTypeCode.None;
            return themeLine.ecw();
        }
        set
        {
            endType = (short)value;
        }
    }

    public LineEndLengthCode BeginLength
    {
        get
        {
            if (beginLength >= 0) return (LineEndLengthCode)beginLength;
            if (themeLine == null) return LineEndLengthCode.Medium;
            return themeLine.ecz();
        }
        set
        {
            beginLength = (short)value;
        }
    }
    public LineEndLengthCode EndLength
    {
        get
        {
            if (endLength >= 0) return (LineEndLengthCode)endLength;
            if (themeLine == null) return LineEndLengthCode.Medium;
            return themeLine.eda();
        }
        set
        {
            endLength = (short)value;
        }
    }

    public LineEndWidthCode BeginWidth
    {
        get
        {
            if (beginWidth >= 0) return (LineEndWidthCode)beginWidth;
            if (themeLine == null) return LineEndWidthCode.Medium;
            return themeLine.ecx();
        }
        set
        {
            beginWidth = (short)value;
        }
    }
    public LineEndWidthCode EndWidth
    {
        get
        {
            if (endWidth >= 0) return (LineEndWidthCode)endWidth;
            if (themeLine == null) return LineEndWidthCode.Medium;
            return themeLine.ecy();
        }
        set
        {
            endWidth = (short)value;
        }
    }

    public LineFormat2(IThemeSource themeSource)
    {
        Initialize(themeSource);
    }

    /// <summary>
    /// Copies every field one by one. Unlike Clone, this keeps the same ShapeFill and dash-pattern
    /// array references, so changes through one instance's Fill show in the other.
    /// </summary>
    public LineFormat2(LineFormat2 source)
    {
        BaseSize = source.BaseSize;
        themeLine = source.themeLine;
        width = source.width;
        style = source.style;
        hasLine = source.hasLine;
        joinStyle = source.joinStyle;
        capStyle = source.capStyle;

        Fill = source.Fill;
        HasFill = source.HasFill;
        ReverseCompound = source.ReverseCompound;

        dashStyle = source.dashStyle;
        beginType = source.beginType;
        endType = source.endType;

        beginLength = source.beginLength;
        endLength = source.endLength;

        beginWidth = source.beginWidth;
        endWidth = source.endWidth;
        dashPattern = source.dashPattern;

    }

    /// <summary>
    /// Builds a fully explicit solid line. Every style field is fixed, so the null theme source is
    /// never consulted except for the arrowhead lengths and widths, which fall back to Medium.
    /// </summary>
    public LineFormat2(System.Drawing.Color color, float lineWidth)
    {
        Initialize((IThemeSource)null);
        width = lineWidth;
        HasFill = true;
        Fill = new ShapeFill(color);
        style = 0;
        hasLine = 1;
        dashStyle = 0;
        endType = beginType = 0;
        capStyle = LineCapStyle.Flat;
        joinStyle = LineJoinType.Round;
    }

    public LineFormat2(ShapeContext context, params LineFormatBase[] formats)
    {
        Initialize(context, formats);
    }

    /// <summary>
    /// Resets every field to its unset sentinel so that all getters defer to themeSource. BaseSize
    /// and ReverseCompound are left as they are.
    /// </summary>
    private void Initialize(IThemeSource themeSource)
    {
        themeLine = themeSource;
        width = -1;
        style = -1;
        hasLine = -1;
        capStyle = LineCapStyle.None;
        joinStyle = LineJoinType.None;
        HasFill = false;
        endType = beginType = -1;
        beginLength = endLength = beginWidth = endWidth = -1;
        dashStyle = -1;
    }

    /// <summary>
    /// Unlike the theme-source path, this starts with an empty ShapeFill and no theme. The fill and
    /// the explicit fields then come only from the formats.
    /// </summary>
    private void Initialize(ShapeContext context, LineFormatBase[] formats)
    {
        width = -1;
        style = -1;
        capStyle = LineCapStyle.None;
        joinStyle = LineJoinType.None;
        hasLine = -1;
        HasFill = true;
        Fill = new ShapeFill(context, new CellFillFormat[0]);
        endType = beginType = -1;
        beginLength = endLength = beginWidth = endWidth = -1;
        dashStyle = -1;
        // In this mode Width is in points and one point maps to one output unit.
        BaseSize = 72;  // 1 point = 1/72"
        // The colour transform and the opaque state start null and are threaded by reference
        // through every ApplyFormat call. This lets a colour set by an earlier LineColorBinding,
        // and any fill state, carry over to later formats.
        ColorFormat.ColorTransform color = null;
        object state = null;
        foreach (LineFormatBase format in formats)
            ApplyFormat(context, ref color, ref state, format);
    }

    /// <summary>
    /// Applies given properties and returns the new line.
    /// </summary>
    internal LineFormat2 CloneWithFormats(ShapeContext context, params LineFormatBase[] formats)
    {
        // With no formats this is just Clone. Otherwise each format is applied in order to the
        // copy, so later formats override only the fields they set. The original line is never
        // modified.
        if (formats == null || formats.Length == 0)
            return (LineFormat2)Clone();
        LineFormat2 line = (LineFormat2)Clone();
        object state = null;

        // Starts from a ColorTransform of three zeros rather than the null used by the
        // constructor.
        ColorFormat.ColorTransform color = new ColorFormat.ColorTransform(0f, 0f, 0f);
        for (int index = 0; index < formats.Length; index++)
            line.ApplyFormat(context, ref color, ref state, formats[index]);
        return line;

    }

    /// <summary>
    /// Applies given properties and returns the new line.
    /// </summary>
    internal LineFormat2 CloneWithFormat(ShapeContext context, LineFormatBase format)
    {
        // The clone is taken before the null check, so a null format still returns a new
        // independent copy.
        LineFormat2 line = (LineFormat2)Clone();
        object state = null;
        if (format == null)
            return line;
        ColorFormat.ColorTransform color = new ColorFormat.ColorTransform(0f, 0f, 0f);
        line.ApplyFormat(context, ref color, ref state, format);
        return line;
    }

    /// <summary>
    /// Merges one format record into this line. Sentinel values in the record leave the matching
    /// field untouched, so applying formats in sequence layers them like cascading styles.
    /// </summary>
    private void ApplyFormat(ShapeContext context,
        ref ColorFormat.ColorTransform color, ref object state, LineFormatBase format)
    {

        if (format == null)
            return;

        // A binding overrides the running colour only when it carries one, then recurses on its
        // wrapped line format with that colour.
        LineColorBinding binding = format as LineColorBinding;
        if (binding != null)
        {
            if (binding.ColorFormat != null)
                color = binding.ColorFormat;
            ApplyFormat(context, ref color, ref state, (LineFormatBase)binding.LineFormat);
            return;
        }

        // Other LineFormatBase kinds are ignored.
        TextLineFormat textLine = format as TextLineFormat;
        // if it's not textline and not special property we may finish our work.
        if (textLine == null)
            return;

        // Each field is mapped from the public enum to the internal code through its lookup table
        // and stored directly into the raw field.
        if (textLine.Style != TextLineStyle.None)
            style = (short)(TextLineStyleCode)ShapeGeometryMaps.TextLineStyleLookup.GetPartner(textLine.Style);

        if (textLine.LineBeginType != LineEndType.UnDefined)
            beginType = (short)(LineEndTypeCode)ShapeGeometryMaps.LineEndTypeLookup.GetPartner(textLine.LineBeginType);

        if (textLine.LineEndType != LineEndType.UnDefined)
            endType = (short)(LineEndTypeCode)ShapeGeometryMaps.LineEndTypeLookup.GetPartner(textLine.LineEndType);

        if (textLine.LineBeginLength != LineEndLength.None)
            beginLength = (short)(LineEndLengthCode)ShapeGeometryMaps.LineEndLengthLookup.GetPartner(textLine.LineBeginLength);
        if (textLine.LineEndLength != LineEndLength.None)
            endLength = (short)(LineEndLengthCode)ShapeGeometryMaps.LineEndLengthLookup.GetPartner(textLine.LineEndLength);

        if (textLine.LineBeginWidth != LineEndWidth.None)
            beginWidth = (short)(LineEndWidthCode)ShapeGeometryMaps.LineEndWidthLookup.GetPartner(textLine.LineBeginWidth);
        if (textLine.LineEndWidth != LineEndWidth.None)
            endWidth = (short)(LineEndWidthCode)ShapeGeometryMaps.LineEndWidthLookup.GetPartner(textLine.LineEndWidth);

        if (textLine.CapStyle != LineCapStyle.None)
            CapStyle = textLine.CapStyle;

        if (textLine.JoinStyle != LineJoinType.None)
            JoinStyle = textLine.JoinStyle;

        if (textLine.DashStyle != LineDashStyleType.None)
        {
            // Written through the property, which casts the value into the short field. A Custom
            // style also picks up the record's pattern array by reference.
            DashStyle = textLine.DashStyle;

            if (textLine.DashStyle == LineDashStyleType.Custom)
                dashPattern = textLine.DashPattern;
        }

        // The fill, when present, always receives the format's fill, even when no other setting
        // changed.
        if (Fill != null)
            Fill.ApplyFill(context, ref color, ref state, (CellFillFormat)textLine.FillFormat);

        // NaN marks an unset width in the record. Any other value, including zero, becomes the
        // explicit width.
        if (!double.IsNaN(textLine.Width))
        {
            width = textLine.Width;
        }
    }

    internal IBrushSource GetStrokePen()
    {
        return BuildStrokePen(BaseSize);
    }

    /// <summary>
    /// Builds the brush-source pen used by GetStrokePen from the resolved properties. With no fill
    /// it uses the resolved Color as ARGB. For caps it records only whether each end is custom or
    /// NoAnchor, and no cap geometry is attached.
    /// </summary>
    internal IBrushSource BuildStrokePen(float relativeTo)
    {
        BrushSource source;
        if (!HasFill)
            source = new SolidBrushSource(new ArgbColorValue(this.Color.ToArgb()));
        else
            source = Fill.RenderDefault();
        // Example: Width 2 points with relativeTo 576 gives 2 * 576 / 72 = 16 units.
        IBrushSource pen = new IBrushSource(source,
            (float)Width * relativeTo / 72f);

        pen.DashCap = CapStyle == LineCapStyle.Round ? DashCap.Round : DashCap.Flat;
        pen.LineJoin = (LineJoin)JoinTypeMap.GetPartner(JoinStyle);
        // Set to Custom before the dash switch. The named patterns keep it, and the default branch
        // overwrites it with a predefined style.
        pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;

        // Only the four multi-stroke styles get a compound array. Single and other codes leave the
        // pen as one stroke.
        switch (Style)
        {
            case TextLineStyleCode.ThinThin:
                pen.CompoundArray = IThemeSource.ecb;
                break;
            case TextLineStyleCode.ThinThick:
                // ReverseCompound exchanges the two arrays, so ThinThick reversed gets the same
                // array as plain ThickThin.
                pen.CompoundArray = ReverseCompound ? IThemeSource.eca :
                    IThemeSource.ebz;
                break;
            case TextLineStyleCode.ThickThin:
                pen.CompoundArray = ReverseCompound ? IThemeSource.ebz :
                    IThemeSource.eca;
                break;
            case TextLineStyleCode.ThickBetweenThin:
                pen.CompoundArray = IThemeSource.eby;
                break;
        }

        LineDashStyleType dash = DashStyle;

        // Pattern entries are multiples of the pen width. With a 16-unit pen, Dash {4,3} draws
        // 64-unit dashes with 48-unit gaps.
        switch (dash)
        {
            case LineDashStyleType.Dot:
                pen.DashPattern = new float[] { 1, 3 };
                break;
            case LineDashStyleType.Dash:
                pen.DashPattern = new float[] { 4, 3 };
                break;
            case LineDashStyleType.DashDot:
                pen.DashPattern = new float[] { 4, 3, 1, 3 };
                break;
            case LineDashStyleType.LargeDash:
                pen.DashPattern = new float[] { 8, 3 };
                break;
            case LineDashStyleType.LargeDashDot:
                pen.DashPattern = new float[] { 8, 3, 1, 3 };
                break;
            case LineDashStyleType.LargeDashDotDot:
                pen.DashPattern = new float[] { 8, 3, 1, 3, 1, 3 };
                break;
            case LineDashStyleType.Custom:
                pen.DashPattern = dashPattern;
                break;
            case LineDashStyleType.Solid:
            case LineDashStyleType.SystemDash:
            case LineDashStyleType.SystemDashDot:
            case LineDashStyleType.SystemDashDotDot:
            case LineDashStyleType.SystemDot:
            default:
                // Solid, the System styles and any unlisted value go through GetDashStyle's
                // mapping to a predefined GDI+ style.
                pen.DashStyle = GetDashStyle();
                break;
        }

        // Each cap resolves its type, length and width properties. A null result means that end
        // has no arrowhead.
        CustomLineCap beginCap = GetBeginCap();
        CustomLineCap endCap = GetEndCap();

        if (beginCap == null)
            pen.StartCap = LineCap.NoAnchor;
        else
            pen.StartCap = LineCap.Custom;

        if (endCap == null)
            pen.EndCap = LineCap.NoAnchor;
        else
            pen.EndCap = LineCap.Custom;

        return pen;
    }

    internal Pen GetPen()
    {
        return BuildPen(BaseSize);
    }

    /// <summary>
    /// Creates GDI+ pen from this line properties.
    /// </summary>
    internal Pen BuildPen(float relativeTo)
    {
        // Mirrors BuildStrokePen step for step, but creates real GDI+ objects: a SolidBrush or the
        // fill's brush. Unlike BuildStrokePen, it also attaches the custom cap objects.
        Brush brush;
        if (!HasFill)
            brush = new SolidBrush(this.Color);
        else
            brush = Fill.CreateBrush();
        // The GDI+ pen width is in the same units as BuildStrokePen: Width * relativeTo / 72.
        Pen pen = new Pen(brush, (float)Width * relativeTo / 72f);

        pen.DashCap = CapStyle == LineCapStyle.Round ? DashCap.Round : DashCap.Flat;
        pen.LineJoin = (LineJoin)JoinTypeMap.GetPartner(JoinStyle);
        pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;

        switch (Style)
        {
            case TextLineStyleCode.ThinThin:
                pen.CompoundArray = IThemeSource.ecb;
                break;
            case TextLineStyleCode.ThinThick:
                pen.CompoundArray = ReverseCompound ? IThemeSource.eca :
                    IThemeSource.ebz;
                break;
            case TextLineStyleCode.ThickThin:
                pen.CompoundArray = ReverseCompound ? IThemeSource.ebz :
                    IThemeSource.eca;
                break;
            case TextLineStyleCode.ThickBetweenThin:
                pen.CompoundArray = IThemeSource.eby;
                break;
        }

        LineDashStyleType dash = DashStyle;

        switch (dash)
        {
            case LineDashStyleType.Dot:
                pen.DashPattern = new float[] { 1, 3 };
                break;
            case LineDashStyleType.Dash:
                pen.DashPattern = new float[] { 4, 3 };
                break;
            case LineDashStyleType.DashDot:
                pen.DashPattern = new float[] { 4, 3, 1, 3 };
                break;
            case LineDashStyleType.LargeDash:
                pen.DashPattern = new float[] { 8, 3 };
                break;
            case LineDashStyleType.LargeDashDot:
                pen.DashPattern = new float[] { 8, 3, 1, 3 };
                break;
            case LineDashStyleType.LargeDashDotDot:
                pen.DashPattern = new float[] { 8, 3, 1, 3, 1, 3 };
                break;
            case LineDashStyleType.Custom:
                pen.DashPattern = dashPattern;
                break;
            case LineDashStyleType.Solid:
            case LineDashStyleType.SystemDash:
            case LineDashStyleType.SystemDashDot:
            case LineDashStyleType.SystemDashDotDot:
            case LineDashStyleType.SystemDot:
            default:
                pen.DashStyle = GetDashStyle();
                break;
        }

        CustomLineCap beginCap = GetBeginCap();
        CustomLineCap endCap = GetEndCap();

        if (beginCap == null)
            pen.StartCap = LineCap.NoAnchor;
        else
        {
            // StartCap must be Custom for GDI+ to use CustomStartCap, so both are set together,
            // and likewise for the end cap.
            pen.StartCap = LineCap.Custom;
            pen.CustomStartCap = beginCap;
        }

        if (endCap == null)
            pen.EndCap = LineCap.NoAnchor;
        else
        {
            pen.EndCap = LineCap.Custom;
            pen.CustomEndCap = endCap;
        }

        return pen;
    }


    /// <summary>
    /// Creates a custom line cap for the given line end.
    /// </summary>
    /// <param name="type">Type of the line end.</param>
    /// <param name="length">Length of the line end.</param>
    /// <param name="width">Width of the line end.</param>
    internal static System.Drawing.Drawing2D.CustomLineCap
        CreateLineCap(LineEndTypeCode type, LineEndLengthCode length, LineEndWidthCode width)
    {
        // Returns null when there is no cap shape. The computed inset becomes the cap's base
        // inset, which pulls the line's end back under the cap.
        float inset;
        System.Drawing.Drawing2D.GraphicsPath path;
        if ((path = CreateCapPath(type, length, width, out inset)) == null)
            return null;
        // An arrow is an open two-segment path, so it is passed as the stroke path with round
        // stroke caps. Every other shape is passed as a fill path.
        if (type == LineEndTypeCode.Arrow)
        {
            CustomLineCap cap = new CustomLineCap(null, path,
                LineCap.Round, inset);

            cap.SetStrokeCaps(LineCap.Round, LineCap.Round);
            return cap;
        }
        else
            return new CustomLineCap(path, null,
                LineCap.Triangle, inset);
    }

    /// <summary>
    /// Creates the outline of a line end.
    /// </summary>
    /// <param name="type">Type of the line end.</param>
    /// <param name="length">Length of the line end.</param>
    /// <param name="width">Width of the line end.</param>
    /// <param name="inset">Refitted value.</param>
    internal static System.Drawing.Drawing2D.GraphicsPath
        CreateCapPath(LineEndTypeCode type, LineEndLengthCode length, LineEndWidthCode width, out float inset)
    {
        // Stays 0 whenever the method returns null.
        inset = 0;
        if (type == LineEndTypeCode.None)
        {
            return null;
        }

        System.Drawing.Drawing2D.GraphicsPath path
            = new System.Drawing.Drawing2D.GraphicsPath(
            FillMode.Winding);

        float lengthScale; float widthScale;
        float ratio;

        // The cast codes act as exponents. A code of 0 gives a scale of 2, code 1 gives 3 and code
        // 2 gives 5. A length code of 1 with a Triangle therefore scales y by 0.3, moving (-5,-10)
        // to (-1.5 * widthScale / 3, -3).
        lengthScale = 1 + (1 << (int)length);
        widthScale = 1 + (1 << (int)width);

        switch (type)
        {
            // The ratio times lengthScale gives the inset. A Triangle with lengthScale 3 gets an
            // inset of 2.7, which sits just short of its base at y = -3.
            case LineEndTypeCode.Triangle:
                path.AddLines(TriangleCapPoints);
                path.CloseFigure();
                ratio = 0.90f;
                break;
            case LineEndTypeCode.Stealth:
                path.AddLines(StealthCapPoints);
                path.CloseFigure();
                ratio = 0.55f;
                break;
            case LineEndTypeCode.Diamond:
                path.AddLines(DiamondCapPoints);
                path.CloseFigure();
                ratio = 0.3f;
                break;
            case LineEndTypeCode.Oval:
                path.AddEllipse(-5, -5, 10, 10);
                path.CloseFigure();
                ratio = 0.30f;
                break;
            case LineEndTypeCode.Arrow:
                // Only the arrow uses the factor tables. They have three entries each, so the cast
                // codes must be 0 to 2 here or the indexing throws IndexOutOfRangeException.
                float lengthFactor = EndLengthFactors[(int)length];
                float widthFactor = EndWidthFactors[(int)width];

                // Example with both codes 1: widthFactor 1.75 and lengthFactor 3 give sqrt(3.0625
                // + 9) / 2 / 1.75 ≈ 0.992.
                float tip = (float)(
                    Math.Sqrt(widthFactor * widthFactor + lengthFactor * lengthFactor) / 2 / widthFactor);

                // These points are pre-divided by the scales that the final matrix multiplies
                // back, so after the transform the arms end at (±widthFactor, -(tip +
                // lengthFactor)) and the apex at (0, -tip). For the example above that is (±1.75,
                // -3.99) and (0, -0.99).
                path.AddLine(
                    -widthFactor * 10 / widthScale, (-tip - lengthFactor) * 10 / lengthScale,
                    0, -tip * 10 / lengthScale);
                path.AddLine(
                    0, -tip * 10 / lengthScale,
                    widthFactor * 10 / widthScale, (-tip - lengthFactor) * 10 / lengthScale);

                // Dividing by lengthScale here means the inset computed below works out to exactly
                // tip, about 0.99 in the example.
                ratio = tip / lengthScale;
                break;
            default:
                return null;
        }

        // Combined with the base inset in CreateLineCap, this shortens the drawn line so it ends
        // inside the cap shape rather than poking through the tip.
        inset = lengthScale * ratio;
        System.Drawing.Drawing2D.Matrix matrix
            = new System.Drawing.Drawing2D.Matrix();
        // Maps the 10-unit design box to cap units. The tables then scale the outline in
        // proportion to the pen width.
        matrix.Scale(widthScale / 10,
            lengthScale / 10
           );
        path.Transform(matrix);

        return path;
    }

    /// <summary>
    /// A new CustomLineCap is built on every call, and each pen build calls both methods.
    /// </summary>
    internal System.Drawing.Drawing2D.CustomLineCap GetBeginCap()
    {
        return CreateLineCap(BeginType, BeginLength, BeginWidth);
    }
    internal System.Drawing.Drawing2D.CustomLineCap GetEndCap()
    {
        return CreateLineCap(EndType, EndLength, EndWidth);
    }

    internal System.Drawing.Drawing2D.DashStyle GetDashStyle()
    {
        // Collapses the finer codes onto the five GDI+ presets. Large and System variants share
        // the plain shape, so LargeDash draws like Dash. Unknown codes fall back to Solid.
        switch (DashStyleCode)
        {
            case LineDashCode.Solid:
                return System.Drawing.Drawing2D.DashStyle.Solid;
            case LineDashCode.Dash:
            case LineDashCode.SystemDash:
            case LineDashCode.LargeDash:
                return System.Drawing.Drawing2D.DashStyle.Dash;
            case LineDashCode.Dot:
            case LineDashCode.SystemDot:
                return System.Drawing.Drawing2D.DashStyle.Dot;
            case LineDashCode.DashDot:
            case LineDashCode.SystemDashDot:
            case LineDashCode.LargeDashDot:
                return System.Drawing.Drawing2D.DashStyle.DashDot;
            case LineDashCode.DashDotDot:
            case LineDashCode.SystemDashDotDot:
                return System.Drawing.Drawing2D.DashStyle.DashDotDot;
            default:
                return System.Drawing.Drawing2D.DashStyle.Solid;
        }
    }


    #region ICloneable Members

    public object Clone()
    {
        // The shallow copy shares themeLine and the dashPattern array, but Fill is replaced with
        // its own Clone, so fill edits on the copy do not reach the original.
        LineFormat2 copy = (LineFormat2)MemberwiseClone();
        if (Fill != null)
            copy.Fill = (ShapeFill)Fill.Clone();
        return copy;
    }
    #endregion
}
