/*
 * Draws text in layers through ITextEffect objects that the setter methods build and store in
 * fields. A main effect in textRender gives each DrawString its result. An optional back layer in
 * textRenderBlured, and in the point overload SecondaryLayer too, is drawn first at the point or
 * rectangle shifted by Offset. The measuring overloads size the main text and, when the back layer
 * is on, the back layer plus its offset, then report one of the two sizes. Setters may be called
 * in any order, and each one overwrites only the fields it assigns.
 */
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;

internal class PdfTransShadowTextRender : IDrawingSurface
{
    /// <summary>
    /// Main effect; a null value makes every DrawString overload that does not measure return
    /// false.
    /// </summary>
    protected ITextEffect textRender;
    /// <summary>
    /// Offset back layer (glow, deep shadow or emboss); it is used only while isUseColorBmp is
    /// true.
    /// </summary>
    protected ITextEffect textRenderBlured;
    /// <summary>
    /// Set next to textRenderBlured by the glow, deep-shadow and emboss setters and cleared by
    /// SetNoForeRender.
    /// </summary>
    protected ITextEffect textRenderWhite;
    protected ITextEffect SecondaryLayer;
    /// <summary>
    /// Added to the drawing position of the back layers and, once converted, to the measured shadow
    /// size; it stays (0,0) until a glow, deep-shadow or emboss setter runs.
    /// </summary>
    protected Point Offset;
    protected Color EffectColor;
    protected Bitmap Image;
    /// <summary>
    /// Set through SetEffectsEnabled; it switches the textRenderBlured layer on and off for both
    /// drawing and measuring.
    /// </summary>
    protected bool isUseColorBmp;
    protected bool IsBlur;
    protected bool isWhiteForeColor;
    /// <summary>
    /// Starts at 2; SetDeepShadowTextRender and SetEmboss replace it with their blurSize.
    /// </summary>
    protected int shadowDepth;
    protected bool isUsedBlur;

    public PdfTransShadowTextRender()
    {
        textRender = null;
        textRenderBlured = null;
        textRenderWhite = null;
        Image = null;
        // The three-argument FromArgb takes red, green and blue, so this is opaque black.
        EffectColor = Color.FromArgb(0, 0, 0);
        IsBlur = false;
        isUseColorBmp = false;
        shadowDepth = 2;
    }

    /// <summary>
    /// Every SetTextRender overload replaces textRender but leaves SecondaryLayer alone, so a layer
    /// from an earlier SetCombinedEffect is still drawn afterwards.
    /// </summary>
    public void SetTextRender(Color solidColor, Color shadowColor, int blurSize)
    {
        OutlineEffect solidRender = new OutlineEffect();
        solidRender.SetFillTextRender(solidColor, shadowColor, blurSize);
        textRender = solidRender;
    }

    public void SetTextRender(Brush brush, Color shadowColor, int blurSize)
    {
        OutlineEffect solidRender = new OutlineEffect();
        solidRender.SetFillTextRender(brush, shadowColor, blurSize);
        textRender = solidRender;
    }

    /// <summary>
    /// The same colour, shadow and blur settings go to a shadow effect, which becomes the main
    /// layer, and to a glow effect, which becomes SecondaryLayer.
    /// </summary>
    public void SetCombinedEffect(Color solidColor, Color shadowColor, int blurSize)
    {
        ShadowEffect solidRender = new ShadowEffect();
        solidRender.SetFillTextRender(solidColor, shadowColor, blurSize);
        textRender = solidRender;
        GlowEffect blurRender = new GlowEffect();
        blurRender.SetFillTextRender(solidColor, shadowColor, blurSize);
        SecondaryLayer = blurRender;
    }

    public void SetCombinedEffect(Brush brush, Color shadowColor, int blurSize)
    {
        ShadowEffect solidRender = new ShadowEffect();
        solidRender.SetFillTextRender(brush, shadowColor, blurSize);
        textRender = solidRender;
        GlowEffect blurRender = new GlowEffect();
        blurRender.SetFillTextRender(brush, shadowColor, blurSize);
        SecondaryLayer = blurRender;
    }

    public void SetTextRender(Color solidColorFirst, Color solidColorEnd, Color shadowColor, int leftStart, int rightEnd)
    {
        GradientEffect solidRender = new GradientEffect();
        solidRender.SetFillTextRender(solidColorFirst, solidColorEnd, shadowColor, leftStart, rightEnd);
        textRender = solidRender;
    }

    public void SetTextRender(Brush solidBrushFirst, Color solidColorEnd, Color shadowColor, int leftStart, int rightEnd)
    {
        GradientEffect solidRender = new GradientEffect();
        solidRender.SetFillTextRender(solidBrushFirst, solidColorEnd, shadowColor, leftStart, rightEnd);
        textRender = solidRender;
    }

    public void SetTextRender(Bitmap colorBmp)
    {
        Image = colorBmp;
    }

    /// <summary>
    /// Replaces Image with a new 32-bit ARGB bitmap of the given size, filled all over with
    /// grayColor.
    /// </summary>
    public void SetTextRender(Color grayColor, int width, int height)
    {
        Image = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        Graphics g = Graphics.FromImage(Image);
        SolidBrush brish = new SolidBrush(grayColor);
        g.FillRectangle(brish, 0, 0,
            Image.Width, Image.Height);
    }

    /// <summary>
    /// Leaves textRender, SecondaryLayer and the isUseColorBmp flag as they are, so afterwards only
    /// the main and secondary layers can draw.
    /// </summary>
    public void SetNoForeRender()
    {
        textRenderWhite = null;
        textRenderBlured = null;
    }

    public void SetEffectsEnabled(bool blurate)
    {
        isUseColorBmp = blurate;
    }

    public void SetIsWhiteTextRender(bool isWhiteForeColor)
    {
        this.isWhiteForeColor = isWhiteForeColor;
    }

    /// <summary>
    /// The back layer gets a fully transparent fill, so only its shadowColor effect shows; the
    /// white layer is opaque white with no shadow and blur 0. Neither isUsedBlur nor shadowDepth is
    /// changed here.
    /// </summary>
    public void SetGlow(Color shadowColor, int blurSize, Point showPoint)
    {
        ShadowEffect blurRender = new ShadowEffect();
        blurRender.SetFillTextRender(Color.FromArgb(0, 0, 0, 0), shadowColor, blurSize);
        this.EffectColor = shadowColor;
        ShadowEffect whiteRender = new ShadowEffect();
        whiteRender.SetFillTextRender(Color.FromArgb(255, 255, 255), Color.FromArgb(0, 0, 0, 0), 0);
        this.textRenderWhite = whiteRender;
        this.Offset = showPoint;
        this.textRenderBlured = blurRender;
        IsBlur = false;
    }

    public void SetDeepShadowTextRender(Color shadowColor, int blurSize, Point showPoint)
    {
        BlurEffect blurRender = new BlurEffect();
        blurRender.SetFillTextRender(Color.FromArgb(0, 0, 0, 0), shadowColor, blurSize, true);
        this.EffectColor = shadowColor;
        BlurEffect whiteRender = new BlurEffect();
        // Three-argument FromArgb puts shadowColor.A into red: an alpha of 128 gives opaque
        // (R=128, G=255, B=255).
        whiteRender.SetFillTextRender(Color.FromArgb((int)shadowColor.A, 255, 255), Color.FromArgb(0, 0, 0, 0), 0, true);
        this.textRenderWhite = whiteRender;
        this.Offset = showPoint;
        this.textRenderBlured = blurRender;
        IsBlur = true;
        isUsedBlur = false;
        this.shadowDepth = blurSize;
    }

    /// <summary>
    /// The offset goes both into the emboss effects themselves and into Offset, which DrawString
    /// adds again when it places the back layer.
    /// </summary>
    public void SetEmboss(Color shadowColor, int blurSize, Point showPoint)
    {
        EmbossEffect blurRender = new EmbossEffect();
        blurRender.SetFillTextRender(Color.FromArgb(0, 0, 0, 0), shadowColor, blurSize,
            showPoint.X, showPoint.Y);
        this.EffectColor = shadowColor;
        EmbossEffect whiteRender = new EmbossEffect();
        whiteRender.SetFillTextRender(Color.FromArgb((int)shadowColor.A, 255, 255), Color.FromArgb(0, 0, 0, 0), 0,
            showPoint.X, showPoint.Y);
        this.textRenderWhite = whiteRender;
        this.Offset = showPoint;
        this.textRenderBlured = blurRender;
        isUsedBlur = true;
        IsBlur = false;
        this.shadowDepth = blurSize;
    }

    /// <summary>
    /// Back layers come first and the main text after them. Only the main effect's return value is
    /// passed on, so a back layer that fails is ignored.
    /// </summary>
    public bool DrawString(RenderContext2 context, FontFamily fontFamily, FontStyle fontStyle, int emSize, string text, Point point, StringFormat stringFormat)
    {
        if (isUseColorBmp && textRenderBlured != null)
        {
            textRenderBlured.DrawString(context, fontFamily, fontStyle, emSize, text, new Point(point.X + Offset.X,
                point.Y + Offset.Y), stringFormat);
        }
        // SecondaryLayer is only assigned by SetCombinedEffect, so without it the white-fore flag
        // draws nothing extra.
        if (isWhiteForeColor && SecondaryLayer != null)
        {
            SecondaryLayer.DrawString(context, fontFamily, fontStyle, emSize, text, new Point(point.X + Offset.X,
                point.Y + Offset.Y), stringFormat);
        }
        if (textRender != null)
        {
            return textRender.DrawString(context, fontFamily, fontStyle, emSize, text, point, stringFormat);
        }
        return false;
    }

    /// <summary>
    /// The rectangle is moved by Offset with its size kept. This overload never draws
    /// SecondaryLayer.
    /// </summary>
    public bool DrawString(RenderContext2 context, FontFamily fontFamily, FontStyle fontStyle, int emSize, string text, Rectangle rect, StringFormat stringFormat)
    {
        if (isUseColorBmp && textRenderBlured != null)
        {
            textRenderBlured.DrawString(context, fontFamily, fontStyle, emSize, text,
                new Rectangle(rect.X + Offset.X, rect.Y + Offset.Y,
                rect.Width, rect.Height), stringFormat);
        }
        if (textRender != null)
        {
            return textRender.DrawString(context, fontFamily, fontStyle, emSize, text, rect, stringFormat);
        }
        return false;
    }

    /// <summary>
    /// Both layers are sized at the same point. When the offset converts, it is added to the shadow
    /// size, so a 2-unit offset turns a 50-wide shadow into 52. On failure, width and height are
    /// left unchanged.
    /// </summary>
    public bool DrawString(RenderContext2 context, FontFamily fontFamily, FontStyle fontStyle, int emSize,
        string text, Point point, StringFormat stringFormat,
        ref float width, ref float height)
    {
        float tempW, tempH;
        bool rtnBool;
        float w = 0f, h = 0f;
        float shadowW = 0f, shadowH = 0f;
        rtnBool = textRender.DrawString(context, fontFamily, fontStyle, emSize, text, point, stringFormat,
            ref w, ref h);
        if (!rtnBool)
            return false;
        // Like the drawing overloads, the shadow size is skipped while textRenderBlured is null,
        // so enabling effects before SetGlow, SetDeepShadowTextRender or SetEmboss measures the text only.
        if (isUseColorBmp && textRenderBlured != null)
        {
            rtnBool = textRenderBlured.DrawString(context, fontFamily, fontStyle, emSize, text, point, stringFormat,
                ref shadowW, ref shadowH);
            if (!rtnBool)
                return false;
            tempW = 0f;
            tempH = 0f;
            rtnBool = PathBoundsHelper.TryConvertUnits(context, Offset.X, Offset.Y,
                ref tempW, ref tempH);
            if (rtnBool)
            {
                shadowW += tempW;
                shadowH += tempH;
            }
        }
        // Whichever pair wins is used whole, not the larger value per axis. Main 100x20 against
        // shadow 98x24 returns 100x20 because 100 > 98. When the shadow is skipped, both shadow
        // values are 0, so the main size wins unless it is 0x0 as well.
        if (w > shadowW || h > shadowH)
        {
            width = w;
            height = h;
        }
        else
        {
            width = shadowW;
            height = shadowH;
        }
        return true;
    }

    /// <summary>
    /// Works like the point-based measuring overload, with the same rectangle passed unshifted to
    /// both layers; only the converted Offset is added to the shadow size.
    /// </summary>
    public bool DrawString(RenderContext2 context, FontFamily fontFamily, FontStyle fontStyle, int emSize,
        string text, Rectangle rect, StringFormat stringFormat,
        ref float width, ref float height)
    {
        float tempW, tempH;
        bool rtnBool;
        float w = 0f, h = 0f;
        float shadowW = 0f, shadowH = 0f;
        rtnBool = textRender.DrawString(context, fontFamily, fontStyle, emSize, text, rect, stringFormat,
            ref w, ref h);
        if (!rtnBool)
            return false;
        if (isUseColorBmp && textRenderBlured != null)
        {
            rtnBool = textRenderBlured.DrawString(context, fontFamily, fontStyle, emSize, text, rect, stringFormat,
                ref shadowW, ref shadowH);
            if (!rtnBool)
                return false;
            tempW = 0f;
            tempH = 0f;
            rtnBool = PathBoundsHelper.TryConvertUnits(context, Offset.X, Offset.Y,
                ref tempW, ref tempH);
            if (rtnBool)
            {
                shadowW += tempW;
                shadowH += tempH;
            }
        }
        // Picks the whole pair the same way: the main size if either of its sides is larger,
        // otherwise the shadow size.
        if (w > shadowW || h > shadowH)
        {
            width = w;
            height = h;
        }
        else
        {
            width = shadowW;
            height = shadowH;
        }
        return true;
    }
}
