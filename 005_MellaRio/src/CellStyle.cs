/*
 * Holds the drawing settings for one shape's cell: border, fill, line and dash settings, start and
 * end settings, padding and a flag, read and written through get_/set_ accessor pairs. Most
 * accessors store or return a field unchanged. get_NoBorder is the exception, because it combines
 * the stored flag with the border color and line style. get_Effects creates its EffectSet on first
 * use and then keeps it.
 */
using System.Drawing;
partial class CellStyle
{
    private DrawingShape owner;
    private bool noBorder;
    private ParseState borderKind;
    private LineStyle2 lineStyle;
    private float lineWidth;
    private FilterKind startType;
    private TransformKind startStyle;
    private BlendMode2 startWeight;
    private FilterKind endType;
    private TransformKind endStyle;
    private BlendMode2 endWeight;
    private EffectSet effects;
    private bool flagged;
    private float padding;
    /// <summary>
    /// A new style starts with a black border, a white fill and pattern const_6. Every other field
    /// keeps its default value until it is set, so the line width starts at 0.
    /// </summary>
    private DashStyleType pattern = DashStyleType.const_6;
    private Color borderColor = Color.Black;
    private Color fillColor = Color.White;
    /// <summary>
    /// The shape passed in is stored as the owner; no other setting is initialised here.
    /// </summary>
    internal CellStyle(DrawingShape shape){owner = shape;}
    /// <summary>
    /// This creates an EffectSet on the first call and caches it, so it never returns null. Every
    /// later call returns the same instance, so callers that change it share those changes.
    /// </summary>
    internal EffectSet get_Effects(){if (effects != null){return effects;}effects = new EffectSet();return effects;}
    internal bool get_Flagged(){return flagged;}
    internal void set_Flagged(bool value){flagged = value;}
    /// <summary>
    /// The &amp;&amp; binds before the ||, so this reads as (smethod_2 on borderColor and the
    /// default line style) or alpha 0. For example, after set_BorderColor(Color.Transparent), whose
    /// alpha is 0, this returns true even if set_NoBorder(false) was called. Only when neither
    /// condition holds does the stored flag decide the result.
    /// </summary>
    public bool get_NoBorder(){if (ColorHelper.smethod_2(borderColor) && get_LineStyle() == default(LineStyle2) || get_BorderColor().A == 0){return true;}return noBorder;}
    public void set_NoBorder(bool value){noBorder = value;}
    public ParseState get_BorderKind(){return borderKind;}
    public void set_BorderKind(ParseState value){borderKind = value;}
    public Color get_BorderColor(){return borderColor;}
    public void set_BorderColor(Color value){borderColor = value;}
    public Color get_FillColor(){return fillColor;}
    public void set_FillColor(Color value){fillColor = value;}
    public DashStyleType get_Pattern(){return pattern;}
    public void set_Pattern(DashStyleType value){pattern = value;}
    public LineStyle2 get_LineStyle(){return lineStyle;}
    public void set_LineStyle(LineStyle2 value){lineStyle = value;}
    public float get_LineWidth(){return lineWidth;}
    public void set_LineWidth(float value){lineWidth = value;}
    internal float get_Padding(){return padding;}
    internal void set_Padding(float value){padding = value;}
    public FilterKind get_StartType(){return startType;}
    public void set_StartType(FilterKind value){startType = value;}
    public TransformKind get_StartStyle(){return startStyle;}
    public void set_StartStyle(TransformKind value){startStyle = value;}
    public BlendMode2 get_StartWeight(){return startWeight;}
    public void set_StartWeight(BlendMode2 value){startWeight = value;}
    public FilterKind get_EndType(){return endType;}
    public void set_EndType(FilterKind value){endType = value;}
    public TransformKind get_EndStyle(){return endStyle;}
    public void set_EndStyle(TransformKind value){endStyle = value;}
    public BlendMode2 get_EndWeight(){return endWeight;}
    public void set_EndWeight(BlendMode2 value){endWeight = value;}
}
