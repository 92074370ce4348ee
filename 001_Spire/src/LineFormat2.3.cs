/*
 * Resolves the settings of one drawn line (width, colour, compound, dash, cap, join and
 * arrowheads) and turns them into a GDI+ Pen or a LineStyle. Each setting is stored with a
 * sentinel (-1 or None) meaning unset, and each getter falls back first to the LineTheme and then
 * to a fixed default. Values come from the constructors or from ApplyFormat, which layers
 * TextLineFormat sources in order so a later source overrides only what it sets. WithFormat and
 * WithFormats clone first and layer onto the copy, so the receiver is never changed. CreatePenAt
 * and CreateStrokeAt read the resolved getters, scale the width by Scale/72, and build arrowheads
 * from the static outlines the static constructor fills.
 */
using static Spire.Presentation.Drawing.ColorFormat;
using Spire.Presentation;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal sealed partial class LineFormat2 : ICloneable
{
    /// <summary>
    /// Closed outline in a 10-unit cell with the tip at the origin and the base at y = -10;
    /// CreateCapPath scales it to the chosen length and width.
    /// </summary>
    private static PointF[] triangleHead;

    /// <summary>
    /// Arrow outline whose back is notched in to (0, -6), so the filled head is swept back.
    /// </summary>
    private static PointF[] stealthHead;

    /// <summary>
    /// Diamond centred on the origin with a half-size of 5, so it sits across the end point rather
    /// than behind it.
    /// </summary>
    private static PointF[] diamondHead;

    /// <summary>
    /// Indexed by the numeric value of a LineEndWidthCode in the Open branch of CreateCapPath; only
    /// values 0 to 2 fall inside the three entries.
    /// </summary>
    private static float[] openHeadWidths;

    /// <summary>
    /// Indexed by the numeric value of a LineEndLengthCode in the same way as openHeadWidths, so
    /// again only values 0 to 2 are in range.
    /// </summary>
    private static float[] openHeadLengths;

    /// <summary>
    /// Output units per inch: CreateStroke and CreatePen divide it by 72 to turn point widths into
    /// output units. Initialize sets it to 72, and the copy constructor and Clone carry it over.
    /// </summary>
    internal float Scale = 576f;

    /// <summary>
    /// Fallback for every setting left unset; when it is null each getter returns its own fixed
    /// default instead.
    /// </summary>
    private LineTheme theme;

    /// <summary>
    /// Width in points; any negative value, such as the -1 set by Reset, means unset.
    /// </summary>
    private double width;

    /// <summary>
    /// This and the other short fields below hold enum codes, with -1 meaning unset so the matching
    /// getter consults the theme.
    /// </summary>
    private short compoundStyle;

    private short visible;

    /// <summary>
    /// Gives the colour and brush only while HasCustomFill is true, but ApplyFormat applies source
    /// fills to it whenever it is non-null.
    /// </summary>
    internal FillBrush Fill;

    /// <summary>
    /// Chooses between Fill and the theme for FillColor, Visible and the brush used by CreatePen
    /// and CreateStroke.
    /// </summary>
    internal bool HasCustomFill;

    /// <summary>
    /// When true, CreatePen and CreateStroke exchange the thin-thick and thick-thin compound
    /// arrays.
    /// </summary>
    internal bool SwapCompound;

    private short dashStyle;

    private short beginType;

    private short endType;

    private short beginLength;

    private short endLength;

    private short endWidth;

    private short beginWidth;

    /// <summary>
    /// Read only when DashStyle resolves to Custom; the copy constructor and Clone share this array
    /// with the source object.
    /// </summary>
    private float[] dashPattern;

    /// <summary>
    /// None means unset, so JoinStyle falls back to the theme or to Round.
    /// </summary>
    private LineJoinType joinStyle;

    /// <summary>
    /// None means unset, so CapStyle falls back to the theme's RoundCap flag or to Flat.
    /// </summary>
    private Spire.Presentation.LineCapStyle capStyle;

    private static readonly EnumPairMap endTypeMap;

    private static readonly EnumPairMap endLengthMap;

    private static readonly EnumPairMap endWidthMap;

    private static readonly EnumPairMap lineStyleMap;

    /// <summary>
    /// Converts LineJoinType to the GDI+ LineJoin for pens and strokes; only Bevel, Miter and Round
    /// have pairs.
    /// </summary>
    internal static readonly EnumPairMap JoinMap;

    /// <summary>
    /// Builds a line backed only by the theme: every setting is unset, Fill stays null and
    /// HasCustomFill is false, so the colour comes from the theme.
    /// </summary>
    public LineFormat2(LineTheme lineTheme)
    {
        Reset(lineTheme);
    }

    /// <summary>
    /// Copies field by field; Fill and dashPattern are shared references here, whereas Clone gives
    /// the copy its own FillBrush.
    /// </summary>
    public LineFormat2(LineFormat2 other)
    {
        Scale = other.Scale;
        theme = other.theme;
        width = other.width;
        compoundStyle = other.compoundStyle;
        visible = other.visible;
        joinStyle = other.joinStyle;
        capStyle = other.capStyle;
        Fill = other.Fill;
        HasCustomFill = other.HasCustomFill;
        SwapCompound = other.SwapCompound;
        dashStyle = other.dashStyle;
        beginType = other.beginType;
        endType = other.endType;
        beginLength = other.beginLength;
        endLength = other.endLength;
        endWidth = other.endWidth;
        beginWidth = other.beginWidth;
        dashPattern = other.dashPattern;
    }

    /// <summary>
    /// Builds a theme-less solid line of one colour and width, visible, with a flat cap, a round
    /// join and no arrowheads. Unset lengths and widths still take the Medium defaults.
    /// </summary>
    public LineFormat2(Color color, float lineWidth)
    {
        Reset(null);
        width = lineWidth;
        HasCustomFill = true;
        Fill = new FillBrush(color);
        compoundStyle = 0;
        visible = 1;
        dashStyle = 0;
        endType = 0;
        beginType = 0;
        capStyle = Spire.Presentation.LineCapStyle.Flat;
        joinStyle = LineJoinType.Round;
    }

    /// <summary>
    /// Builds the line by layering sources in order over an empty custom fill; see Initialize.
    /// </summary>
    public LineFormat2(SlideShapeState state, params LineSource[] sources)
    {
        Initialize(state, sources);
    }

    /// <summary>
    /// Marks every stored setting unset so each getter defers to lineTheme. Fill, Scale and
    /// dashPattern are left as they were.
    /// </summary>
    private void Reset(LineTheme lineTheme)
    {
        theme = lineTheme;
        width = -1.0;
        compoundStyle = -1;
        visible = -1;
        capStyle = Spire.Presentation.LineCapStyle.None;
        joinStyle = LineJoinType.None;
        HasCustomFill = false;
        endType = -1;
        beginType = -1;
        beginWidth = -1;
        endWidth = -1;
        endLength = -1;
        beginLength = -1;
        dashStyle = -1;
    }

    /// <summary>
    /// Starts from all-unset settings with a custom, empty FillBrush and Scale 72, then applies the
    /// sources first to last. A later source overrides an earlier one only for fields it actually
    /// specifies. The colour context starts null and is taken from the first ShapeLine wrapper that
    /// carries one.
    /// </summary>
    private void Initialize(SlideShapeState state, LineSource[] sources)
    {
        width = -1.0;
        compoundStyle = -1;
        capStyle = Spire.Presentation.LineCapStyle.None;
        joinStyle = LineJoinType.None;
        visible = -1;
        HasCustomFill = true;
        Fill = new FillBrush(state, new BindingBase[0]);
        endType = -1;
        beginType = -1;
        beginWidth = -1;
        endWidth = -1;
        endLength = -1;
        beginLength = -1;
        dashStyle = -1;
        Scale = 72f;
        ColorContext context = null;
        object tag = null;
        for (int i = 0; i < sources.Length; i++)
        {
            LineSource source = sources[i];
            ApplyFormat(state, ref context, ref tag, source);
            // ApplyFormat never writes visible, so once any source is marked as no line the result
            // stays hidden for the rest of the loop.
            if (source is Spire.Presentation.TextLineFormat)
            {
                Spire.Presentation.TextLineFormat textLineFormat = source as Spire.Presentation.TextLineFormat;
                if (textLineFormat.IsNoLine)
                {
                    Visible = false;
                }
            }
        }
    }

    /// <summary>
    /// Returns a layered copy and leaves this object unchanged. A null array gives a plain clone,
    /// and one colour context and tag are threaded through all sources in order.
    /// </summary>
    internal LineFormat2 WithFormats(SlideShapeState state, params LineSource[] sources)
    {
        LineFormat2 result = (LineFormat2)Clone();
        object tag = null;
        if (sources != null)
        {
            // The context starts from three zeros here, unlike Initialize, where it starts null.
            ColorContext context = new ColorContext(0f, 0f, 0f);
            for (int i = 0; i < sources.Length; i++)
            {
                result.ApplyFormat(state, ref context, ref tag, sources[i]);
            }
        }
        return result;
    }

    /// <summary>
    /// The single-source form of WithFormats, with the same clone-then-apply steps; a null source
    /// gives a plain clone.
    /// </summary>
    internal LineFormat2 WithFormat(SlideShapeState state, LineSource source)
    {
        LineFormat2 result = (LineFormat2)Clone();
        object tag = null;
        if (source != null)
        {
            ColorContext context = new ColorContext(0f, 0f, 0f);
            result.ApplyFormat(state, ref context, ref tag, source);
        }
        return result;
    }

    /// <summary>
    /// Layers one source onto this object. ShapeLine wrappers are unwrapped recursively, and any
    /// other non-TextLineFormat type is ignored. For a TextLineFormat each attribute is copied only
    /// when it differs from its "not set" marker (None, UnDefined or NaN), so earlier values
    /// survive. For example, a source with Width NaN and DashStyle Dash changes the dash but keeps
    /// the width from an earlier source.
    /// </summary>
    private void ApplyFormat(SlideShapeState state, ref ColorContext context, ref object tag, LineSource source)
    {
        if (source == null)
        {
            return;
        }
        Spire.Presentation.TextLineFormat textLineFormat = source as Spire.Presentation.TextLineFormat;
        if (textLineFormat == null)
        {
            if (!(source is ShapeLine))
            {
                return;
            }
            ShapeLine shapeLine = (ShapeLine)source;
            // A wrapper's own context replaces the caller's before unwrapping, and because the
            // context is passed by ref the replacement also carries on to later sources in the
            // caller's loop.
            if (shapeLine.Context != null)
            {
                context = shapeLine.Context;
            }
            ApplyFormat(state, ref context, ref tag, (LineSource)shapeLine.Source);
            return;
        }
        if (textLineFormat.Style != Spire.Presentation.TextLineStyle.None)
        {
            // The TextLineStyle is mapped to a CompoundStyleCode and stored as its numeric value,
            // so CompoundStyle reads it back without another lookup.
            compoundStyle = (short)(CompoundStyleCode)EnumConverter.LineStyles.Map(textLineFormat.Style);
        }
        if (textLineFormat.LineBeginType != Spire.Presentation.LineEndType.UnDefined)
        {
            beginType = (short)(LineEndTypeCode)EnumConverter.LineEndTypes.Map(textLineFormat.LineBeginType);
        }
        if (textLineFormat.LineEndType != Spire.Presentation.LineEndType.UnDefined)
        {
            endType = (short)(LineEndTypeCode)EnumConverter.LineEndTypes.Map(textLineFormat.LineEndType);
        }
        if (textLineFormat.LineBeginLength != Spire.Presentation.LineEndLength.None)
        {
            beginLength = (short)(LineEndLengthCode)EnumConverter.LineEndLengths.Map(textLineFormat.LineBeginLength);
        }
        if (textLineFormat.LineEndLength != Spire.Presentation.LineEndLength.None)
        {
            endLength = (short)(LineEndLengthCode)EnumConverter.LineEndLengths.Map(textLineFormat.LineEndLength);
        }
        if (textLineFormat.LineBeginWidth != Spire.Presentation.LineEndWidth.None)
        {
            endWidth = (short)(LineEndWidthCode)EnumConverter.LineEndWidths.Map(textLineFormat.LineBeginWidth);
        }
        if (textLineFormat.LineEndWidth != Spire.Presentation.LineEndWidth.None)
        {
            beginWidth = (short)(LineEndWidthCode)EnumConverter.LineEndWidths.Map(textLineFormat.LineEndWidth);
        }
        if (textLineFormat.CapStyle != Spire.Presentation.LineCapStyle.None)
        {
            capStyle = textLineFormat.CapStyle;
        }
        if (textLineFormat.JoinStyle != LineJoinType.None)
        {
            joinStyle = textLineFormat.JoinStyle;
        }
        if (textLineFormat.DashStyle != LineDashStyleType.None)
        {
            // This goes through the DashStyle property setter. A non-Custom dash keeps any earlier
            // dashPattern, but that pattern is then not read.
            DashStyle = textLineFormat.DashStyle;
            if (textLineFormat.DashStyle == LineDashStyleType.Custom)
            {
                dashPattern = textLineFormat.DashPattern;
            }
        }
        // The fill, when present, is applied on every pass, even when the format sets no width or style.
        if (Fill != null)
        {
            Fill.Apply(state, ref context, ref tag, textLineFormat.FillFormat);
        }
        // NaN is the marker for "width not given"; any other value, including zero, overwrites the
        // width.
        if (!double.IsNaN(textLineFormat.Width))
        {
            width = textLineFormat.Width;
        }
    }

    public LineTheme ThemeLine
    {
        get
        {
            return theme;
        }
        set
        {
            theme = value;
        }
    }

    public double Width
    {
        // Example: width -1 with no theme gives 1.0 point, and with a theme gives theme.Width; a
        // stored 0.5 is returned as is.
        get
        {
            double result;
            if (width >= 0.0)
            {
                result = width;
            }
            else
            {
                if (theme == null)
                {
                    result = 1.0;
                }
                else
                {
                    result = theme.Width;
                }
            }
            return result;
        }
        set
        {
            width = value;
        }
    }

    public CompoundStyleCode CompoundStyle
    {
        // A stored non-negative code wins; otherwise the theme's compound style, or Single when
        // there is no theme.
        get
        {
            CompoundStyleCode result;
            if (compoundStyle >= 0)
            {
                result = (CompoundStyleCode)compoundStyle;
            }
            else
            {
                if (theme == null)
                {
                    result = CompoundStyleCode.Single;
                }
                else
                {
                    result = theme.CompoundStyle;
                }
            }
            return result;
        }
        set
        {
            compoundStyle = (short)value;
        }
    }

    /// <summary>
    /// Routes through DashStyle in both directions, so reading it also picks up the theme fallback.
    /// </summary>
    public DashPreset2 Preset
    {
        get
        {
            return (DashPreset2)EnumConverter.DashStyles.Map(DashStyle);
        }
        set
        {
            DashStyle = (LineDashStyleType)EnumConverter.DashStyles.Map(value);
        }
    }

    public LineDashStyleType DashStyle
    {
        get
        {
            LineDashStyleType result;
            if (dashStyle >= 0)
            {
                result = (LineDashStyleType)dashStyle;
            }
            else
            {
                // Without a theme an unset dash is Solid; with a theme, the theme's DashPreset is
                // converted through the same DashStyles map that Preset uses.
                if (theme == null)
                {
                    result = LineDashStyleType.Solid;
                }
                else
                {
                    result = (LineDashStyleType)EnumConverter.DashStyles.Map(theme.DashPreset);
                }
            }
            return result;
        }
        set
        {
            dashStyle = (sbyte)value;
        }
    }

    public Spire.Presentation.LineCapStyle CapStyle
    {
        get
        {
            if (capStyle != Spire.Presentation.LineCapStyle.None)
            {
                return capStyle;
            }
            if (theme == null)
            {
                return Spire.Presentation.LineCapStyle.Flat;
            }
            // The theme can only give Round or Flat, so other cap styles come only from an
            // explicit value.
            if (theme.RoundCap)
            {
                return Spire.Presentation.LineCapStyle.Round;
            }
            return Spire.Presentation.LineCapStyle.Flat;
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
            if (joinStyle != LineJoinType.None)
            {
                return joinStyle;
            }
            if (theme == null)
            {
                return LineJoinType.Round;
            }
            return (LineJoinType)EnumConverter.JoinTypes.Map(theme.JoinType);
        }
        set
        {
            joinStyle = value;
        }
    }

    public bool Visible
    {
        // Precedence: an explicit flag first, then the theme or true when there is no custom fill,
        // and finally whether the custom fill is anything but NoFill.
        get
        {
            if (visible >= 0)
            {
                return visible != 0;
            }
            if (!HasCustomFill)
            {
                if (theme != null)
                {
                    return theme.Visible;
                }
                return true;
            }
            return Fill.FillType != Spire.Presentation.Converter.Entity.FillType.NoFill;
        }
        set
        {
            visible = (short)(value ? 1 : 0);
        }
    }

    public Color FillColor
    {
        get
        {
            Color result;
            // Without a custom fill or a theme, the colour falls back to black.
            if (!HasCustomFill)
            {
                if (theme != null)
                {
                    result = theme.Color;
                }
                else
                {
                    result = Color.Black;
                }
            }
            else
            {
                result = Fill.Color;
            }
            return result;
        }
        set
        {
            // Replaces any earlier Fill, including one built up by ApplyFormat, with a solid brush
            // of this colour.
            Fill = new FillBrush(value);
            HasCustomFill = true;
        }
    }

    public LineEndTypeCode BeginType
    {
        get
        {
            LineEndTypeCode result;
            if (beginType >= 0)
            {
                result = (LineEndTypeCode)beginType;
            }
            else
            {
                // With no theme an unset end type is None, so CreateCustomCap returns null and no
                // arrowhead is drawn.
                if (theme == null)
                {
                    result = LineEndTypeCode.None;
                }
                else
                {
                    result = theme.BeginType;
                }
            }
            return result;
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
            LineEndTypeCode result;
            if (endType >= 0)
            {
                result = (LineEndTypeCode)endType;
            }
            else
            {
                if (theme == null)
                {
                    result = LineEndTypeCode.None;
                }
                else
                {
                    result = theme.EndType;
                }
            }
            return result;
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
            LineEndLengthCode result;
            if (beginLength >= 0)
            {
                result = (LineEndLengthCode)beginLength;
            }
            else
            {
                if (theme == null)
                {
                    // Unset lengths and widths default to Medium without a theme; these codes pick
                    // the scale factors in CreateCapPath.
                    result = LineEndLengthCode.Medium;
                }
                else
                {
                    result = theme.BeginLength;
                }
            }
            return result;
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
            LineEndLengthCode result;
            if (endLength >= 0)
            {
                result = (LineEndLengthCode)endLength;
            }
            else
            {
                if (theme == null)
                {
                    result = LineEndLengthCode.Medium;
                }
                else
                {
                    result = theme.EndLength;
                }
            }
            return result;
        }
        set
        {
            endLength = (short)value;
        }
    }

    public LineEndWidthCode EndWidth
    {
        get
        {
            LineEndWidthCode result;
            if (endWidth >= 0)
            {
                result = (LineEndWidthCode)endWidth;
            }
            else
            {
                if (theme == null)
                {
                    result = LineEndWidthCode.Medium;
                }
                else
                {
                    result = theme.EndWidth;
                }
            }
            return result;
        }
        set
        {
            endWidth = (short)value;
        }
    }

    public LineEndWidthCode BeginWidth
    {
        get
        {
            LineEndWidthCode result;
            if (beginWidth >= 0)
            {
                result = (LineEndWidthCode)beginWidth;
            }
            else
            {
                if (theme == null)
                {
                    result = LineEndWidthCode.Medium;
                }
                else
                {
                    result = theme.BeginWidth;
                }
            }
            return result;
        }
        set
        {
            beginWidth = (short)value;
        }
    }

    internal LineStyle CreateStroke()
    {
        return CreateStrokeAt(Scale);
    }

    internal LineStyle CreateStrokeAt(float scale)
    {
        // Width is in points; scale/72 converts it to the target units. The default Scale of 576
        // gives 8 units per point, and 72 keeps points as they are. Without a custom fill or a
        // theme, the line is black, as FillColor gives.
        LineStyle result = new LineStyle(HasCustomFill ? Fill.CreateShade() : new ImageBrush(new ArgbColor(FillColor.ToArgb())), (float)Width * scale / 72f);
        // Only a Round cap style rounds the dash ends; every other style gives flat dash ends.
        result.DashCap = (CapStyle == Spire.Presentation.LineCapStyle.Round) ? DashCap.Round : DashCap.Flat;
        result.LineJoin = (global::System.Drawing.Drawing2D.LineJoin)JoinMap.Map(JoinStyle);
        // Custom is set first so that the patterns below take effect; the default branch
        // overwrites it with a built-in GDI+ style.
        result.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
        // Single and any other code leave CompoundArray unset, so the line is drawn as one solid
        // band.
        switch (CompoundStyle)
        {
            case CompoundStyleCode.Double:
                result.CompoundArray = LineTheme.DoubleCompound;
                break;
            case CompoundStyleCode.ThinThick:
                result.CompoundArray = (SwapCompound ? LineTheme.ThickThinCompound : LineTheme.ThinThickCompound);
                break;
            case CompoundStyleCode.ThickThin:
                result.CompoundArray = (SwapCompound ? LineTheme.ThinThickCompound : LineTheme.ThickThinCompound);
                break;
            case CompoundStyleCode.Triple:
                result.CompoundArray = LineTheme.TripleCompound;
                break;
        }
        switch (DashStyle)
        {
            // The pattern entries are dash and gap lengths in multiples of the pen width, so a Dot
            // at width 2 draws 2-unit dots with 6-unit gaps.
            case LineDashStyleType.Dot:
                result.DashPattern = new float[]
				{
					1f,
					3f
				};
                break;
            case LineDashStyleType.Dash:
                result.DashPattern = new float[]
				{
					4f,
					3f
				};
                break;
            case LineDashStyleType.LargeDash:
                result.DashPattern = new float[]
				{
					8f,
					3f
				};
                break;
            case LineDashStyleType.DashDot:
                result.DashPattern = new float[]
				{
					4f,
					3f,
					1f,
					3f
				};
                break;
            case LineDashStyleType.LargeDashDot:
                result.DashPattern = new float[]
				{
					8f,
					3f,
					1f,
					3f
				};
                break;
            case LineDashStyleType.LargeDashDotDot:
                result.DashPattern = new float[]
				{
					8f,
					3f,
					1f,
					3f,
					1f,
					3f
				};
                break;
            case LineDashStyleType.Custom:
                result.DashPattern = dashPattern;
                break;
            default:
                // Solid and any style not listed above reach here and go through Preset and
                // ToDashStyle.
                result.DashStyle = ToDashStyle();
                break;
        }
        CustomLineCap startCap = CreateStartCap();
        CustomLineCap endCap = CreateEndCap();
        if (startCap != null)
        {
            result.StartCap = System.Drawing.Drawing2D.LineCap.Custom;
        }
        else
        {
            result.StartCap = System.Drawing.Drawing2D.LineCap.NoAnchor;
        }
        if (endCap != null)
        {
            result.EndCap = global::System.Drawing.Drawing2D.LineCap.Custom;
        }
        else
        {
            result.EndCap = global::System.Drawing.Drawing2D.LineCap.NoAnchor;
        }
        return result;
    }

    /// <summary>
    /// Draws at the object's own Scale; see CreatePenAt for the width conversion.
    /// </summary>
    internal Pen CreatePen()
    {
        return CreatePenAt(Scale);
    }

    internal Pen CreatePenAt(float scale)
    {
        // When HasCustomFill is false, the brush takes FillColor: the theme's color, or black.
        Pen pen = new Pen((HasCustomFill ? Fill.CreateBrush() : new SolidBrush(FillColor)), (float)Width * scale / 72f);
        // Unlike CreateStrokeAt, the pen sets the join before the dash cap; the order does not
        // matter because the two properties are independent.
        pen.LineJoin = (LineJoin)JoinMap.Map(JoinStyle);
        pen.DashCap = ((CapStyle == Spire.Presentation.LineCapStyle.Round) ? DashCap.Round : DashCap.Flat);
        pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
        switch (CompoundStyle)
        {
            case CompoundStyleCode.Double:
                pen.CompoundArray = LineTheme.DoubleCompound;
                break;
            case CompoundStyleCode.ThinThick:
                pen.CompoundArray = (SwapCompound ? LineTheme.ThickThinCompound : LineTheme.ThinThickCompound);
                break;
            case CompoundStyleCode.ThickThin:
                pen.CompoundArray = (SwapCompound ? LineTheme.ThinThickCompound : LineTheme.ThickThinCompound);
                break;
            case CompoundStyleCode.Triple:
                pen.CompoundArray = LineTheme.TripleCompound;
                break;
        }
        switch (DashStyle)
        {
            case LineDashStyleType.Dot:
                pen.DashPattern = new float[]
				{
					1f,
					3f
				};
                break;
            case LineDashStyleType.Dash:
                pen.DashPattern = new float[]
				{
					4f,
					3f
				};
                break;
            case LineDashStyleType.LargeDash:
                pen.DashPattern = new float[]
				{
					8f,
					3f
				};
                break;
            case LineDashStyleType.DashDot:
                pen.DashPattern = new float[]
				{
					4f,
					3f,
					1f,
					3f
				};
                break;
            case LineDashStyleType.LargeDashDot:
                pen.DashPattern = new float[]
				{
					8f,
					3f,
					1f,
					3f
				};
                break;
            case LineDashStyleType.LargeDashDotDot:
                pen.DashPattern = new float[]
				{
					8f,
					3f,
					1f,
					3f,
					1f,
					3f
				};
                break;
            case LineDashStyleType.Custom:
                pen.DashPattern = dashPattern;
                break;
            default:
                pen.DashStyle = ToDashStyle();
                break;
        }
        // Each cap is built from its end's type, length and width codes; a type with no outline
        // (None or any other code) gives null.
        CustomLineCap startCap = CreateStartCap();
        CustomLineCap endCap = CreateEndCap();
        if (startCap != null)
        {
            // A custom cap needs both the Custom cap kind and the CustomStartCap object; without a
            // cap the end is drawn with NoAnchor.
            pen.StartCap = System.Drawing.Drawing2D.LineCap.Custom;
            pen.CustomStartCap = startCap;
        }
        else
        {
            pen.StartCap = System.Drawing.Drawing2D.LineCap.NoAnchor;
        }
        if (endCap != null)
        {
            pen.EndCap = System.Drawing.Drawing2D.LineCap.Custom;
            pen.CustomEndCap = endCap;
        }
        else
        {
            pen.EndCap = System.Drawing.Drawing2D.LineCap.NoAnchor;
        }
        return pen;
    }

    /// <summary>
    /// Closed heads use the outline as a fill path on a Triangle base cap. Open uses it as a stroke
    /// path with round stroke caps, so two arms draw a chevron. baseInset pulls the line back from
    /// the tip so the stroke does not poke through the head.
    /// </summary>
    internal static CustomLineCap CreateCustomCap(LineEndTypeCode typeCode, LineEndLengthCode lengthCode, LineEndWidthCode widthCode)
    {
        CustomLineCap result;
        float baseInset;
        GraphicsPath graphicsPath = CreateCapPath(typeCode, lengthCode, widthCode, out baseInset);
        if (graphicsPath == null)
        {
            return null;
        }
        if (typeCode != LineEndTypeCode.Open)
        {
            result = new CustomLineCap(graphicsPath, null, System.Drawing.Drawing2D.LineCap.Triangle, baseInset);
        }
        else
        {
            result = new CustomLineCap(null, graphicsPath, System.Drawing.Drawing2D.LineCap.Round, baseInset);
            result.SetStrokeCaps(System.Drawing.Drawing2D.LineCap.Round, System.Drawing.Drawing2D.LineCap.Round);
        }
        return result;
    }

    /// <summary>
    /// Draws the head in a 10-unit cell and then scales x by (1 + 2^widthCode)/10 and y by (1 +
    /// 2^lengthCode)/10. Custom caps are measured in pen widths. Example: width and length codes of
    /// value 1 give factor 3, so the triangle becomes 3 pen widths long and wide, with baseInset 3
    /// × 0.9 = 2.7. Types with no case here give a null path and an inset of 0.
    /// </summary>
    internal static GraphicsPath CreateCapPath(LineEndTypeCode typeCode, LineEndLengthCode lengthCode, LineEndWidthCode widthCode, out float baseInset)
    {
        GraphicsPath graphicsPath = null;
        float inset = 0f;
        switch (typeCode)
        {
            case LineEndTypeCode.Triangle:
                graphicsPath = new GraphicsPath(FillMode.Winding);
                graphicsPath.AddLines(triangleHead);
                graphicsPath.CloseFigure();
                inset = 0.9f;
                break;
            case LineEndTypeCode.Stealth:
                graphicsPath = new GraphicsPath(FillMode.Winding);
                graphicsPath.AddLines(stealthHead);
                graphicsPath.CloseFigure();
                inset = 0.55f;
                break;
            case LineEndTypeCode.Diamond:
                graphicsPath = new GraphicsPath(FillMode.Winding);
                graphicsPath.AddLines(diamondHead);
                graphicsPath.CloseFigure();
                inset = 0.3f;
                break;
            case LineEndTypeCode.Oval:
                graphicsPath = new GraphicsPath(FillMode.Winding);
                // The oval spans -5 to 5 on both axes, so it is centred on the end point like the
                // diamond.
                graphicsPath.AddEllipse(-5f, -5f, 10f, 10f);
                graphicsPath.CloseFigure();
                inset = 0.3f;
                break;
            case LineEndTypeCode.Open:
				{
					graphicsPath = new GraphicsPath(FillMode.Winding);
					// The factors are divided out here and multiplied back in by the matrix below,
					// so headWidth and headLength end up directly in pen widths.
					float lengthFactor = (float)(1 + (1 << (int)lengthCode));
					float widthFactor = (float)(1 + (1 << (int)widthCode));
					float headLength = openHeadLengths[(int)lengthCode];
					float headWidth = openHeadWidths[(int)widthCode];
					// Worked example for both codes of value 0: headWidth 1.25 and headLength 2
					// give sqrt(1.5625 + 4) / 2 / 1.25 ≈ 0.943. After scaling, the arms run from
					// (±1.25, -2.943) to the apex at (0, -0.943).
					float tipOffset = (float)(Math.Sqrt((double)(headWidth * headWidth + headLength * headLength)) / 2.0 / (double)headWidth);
					graphicsPath.AddLine(-headWidth * 10f / widthFactor, (-tipOffset - headLength) * 10f / lengthFactor, 0f, -tipOffset * 10f / lengthFactor);
					graphicsPath.AddLine(0f, -tipOffset * 10f / lengthFactor, headWidth * 10f / widthFactor, (-tipOffset - headLength) * 10f / lengthFactor);
					// Dividing by lengthFactor here cancels against the multiply that follows, so
					// the Open baseInset equals tipOffset (≈ 0.943 in the example above).
					inset = tipOffset / lengthFactor;
					break;
				}
        }
        if (graphicsPath == null)
        {
            baseInset = 0f;
            return null;
        }
        // Shared by every head type: the per-type inset is multiplied by the same length factor
        // the matrix applies to y.
        baseInset = (float)(1 + (1 << (int)lengthCode)) * inset;
        Matrix matrix = new Matrix();
        matrix.Scale((float)(1 + (1 << (int)widthCode)) / 10f, (float)(1 + (1 << (int)lengthCode)) / 10f);
        graphicsPath.Transform(matrix);
        return graphicsPath;
    }

    internal CustomLineCap CreateStartCap()
    {
        return CreateCustomCap(BeginType, BeginLength, EndWidth);
    }

    internal CustomLineCap CreateEndCap()
    {
        return CreateCustomCap(EndType, EndLength, BeginWidth);
    }

    /// <summary>
    /// Folds presets onto the smaller GDI+ set: the large and system variants map to the nearest of
    /// Dash, Dot, DashDot and DashDotDot, and any other preset gives Solid. Reached only from the
    /// default branch of the dash switches.
    /// </summary>
    internal System.Drawing.Drawing2D.DashStyle ToDashStyle()
    {
        switch (Preset)
        {
            case DashPreset2.Solid:
                return System.Drawing.Drawing2D.DashStyle.Solid;
            default:
                return System.Drawing.Drawing2D.DashStyle.Solid;
            case DashPreset2.Dash:
            case DashPreset2.LargeDash:
            case DashPreset2.SystemDash:
                return System.Drawing.Drawing2D.DashStyle.Dash;
            case DashPreset2.Dot:
            case DashPreset2.SystemDot:
                return System.Drawing.Drawing2D.DashStyle.Dot;
            case DashPreset2.LargeDashDotDot:
            case DashPreset2.SystemDashDotDot:
                return System.Drawing.Drawing2D.DashStyle.DashDotDot;
            case DashPreset2.DashDot:
            case DashPreset2.LargeDashDot:
            case DashPreset2.SystemDashDot:
                return System.Drawing.Drawing2D.DashStyle.DashDot;
        }
    }

    /// <summary>
    /// MemberwiseClone copies every field, including the theme and dashPattern references. Fill is
    /// cloned separately so that Fill.Apply on the copy in WithFormat does not go through the
    /// original's FillBrush object.
    /// </summary>
    public object Clone()
    {
        LineFormat2 copy = (LineFormat2)MemberwiseClone();
        copy.Fill = (Fill == null) ? null : (FillBrush)Fill.Clone();
        return copy;
    }

    /// <summary>
    /// Runs once before first use and fills the arrowhead outlines, the Open size tables and the
    /// enum maps. Each map is built from consecutive pairs of entries, a source value followed by
    /// its counterpart.
    /// </summary>
    static LineFormat2()
    {
        triangleHead = new PointF[]
		{
			new PointF(0f, 0f),
			new PointF(-5f, -10f),
			new PointF(5f, -10f),
			new PointF(0f, 0f)
		};
        stealthHead = new PointF[]
		{
			new PointF(0f, -6f),
			new PointF(5f, -10f),
			new PointF(0f, 0f),
			new PointF(-5f, -10f),
			new PointF(0f, -6f)
		};
        diamondHead = new PointF[]
		{
			new PointF(-5f, 0f),
			new PointF(0f, -5f),
			new PointF(5f, 0f),
			new PointF(0f, 5f),
			new PointF(-5f, 0f)
		};
        // Narrow to wide order, indexed by the numeric width code in CreateCapPath.
        openHeadWidths = new float[]
		{
			1.25f,
			1.75f,
			2.5f
		};
        // Short to long order, indexed by the numeric length code in CreateCapPath.
        openHeadLengths = new float[]
		{
			2f,
			3f,
			4.5f
		};
        endTypeMap = new EnumPairMap(new Enum[]
		{
			Spire.Presentation.LineEndType.None,
			LineEndTypeCode.None,
			Spire.Presentation.LineEndType.NoEnd,
			LineEndTypeCode.Open,
			Spire.Presentation.LineEndType.TriangleArrowHead,
			LineEndTypeCode.Triangle,
			Spire.Presentation.LineEndType.StealthArrow,
			LineEndTypeCode.Stealth,
			Spire.Presentation.LineEndType.Oval,
			LineEndTypeCode.Oval,
			Spire.Presentation.LineEndType.Diamond,
			LineEndTypeCode.Diamond
		});
        endLengthMap = new EnumPairMap(new Enum[]
		{
			Spire.Presentation.LineEndLength.Short,
			LineEndLengthCode.Short,
			Spire.Presentation.LineEndLength.Medium,
			LineEndLengthCode.Medium,
			Spire.Presentation.LineEndLength.Long,
			LineEndLengthCode.Long
		});
        endWidthMap = new EnumPairMap(new Enum[]
		{
			Spire.Presentation.LineEndWidth.Narrow,
			LineEndWidthCode.Narrow,
			Spire.Presentation.LineEndWidth.Medium,
			LineEndWidthCode.Medium,
			Spire.Presentation.LineEndWidth.Wide,
			LineEndWidthCode.Wide
		});
        // ThickBetweenThin is paired with Triple and ThinThin with Double, matching the compound
        // arrays chosen in CreatePen and CreateStroke.
        lineStyleMap = new EnumPairMap(new Enum[]
		{
			Spire.Presentation.TextLineStyle.Single,
			CompoundStyleCode.Single,
			Spire.Presentation.TextLineStyle.ThickBetweenThin,
			CompoundStyleCode.Triple,
			Spire.Presentation.TextLineStyle.ThickThin,
			CompoundStyleCode.ThickThin,
			Spire.Presentation.TextLineStyle.ThinThick,
			CompoundStyleCode.ThinThick,
			Spire.Presentation.TextLineStyle.ThinThin,
			CompoundStyleCode.Double
		});
        // This is the map CreatePen and CreateStroke use for the join; a join without a pair here
        // is not covered by it.
        JoinMap = new EnumPairMap(new Enum[]
		{
			Spire.Presentation.LineJoinType.Bevel,
			System.Drawing.Drawing2D.LineJoin.Bevel,
			Spire.Presentation.LineJoinType.Miter,
			System.Drawing.Drawing2D.LineJoin.Miter,
			Spire.Presentation.LineJoinType.Round,
			System.Drawing.Drawing2D.LineJoin.Round
		});
    }
}
