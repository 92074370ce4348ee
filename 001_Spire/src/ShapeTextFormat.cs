/*
 * Holds text styling for an AnimationEffect6 shape and takes its defaults from the shape's slide:
 * the title font, a theme color and a size of 100. The color follows the slide's page settings
 * until SetForeColor fixes a value. Spacing reads as zero until SetSpacing stores one.
 */
using System.Drawing;
using Spire.Presentation.Collections;

internal class ShapeTextFormat : ITextStyle
{
    private AnimationEffect6 shape;

    private Font font;

    private bool useThemeColor;

    private Color foreColor;

    private string caption;

    private int size;

    private int spacing;

    private bool isReadOnly;

    private int alphaLevel;

    private bool useDefaultSpacing = true;

    private bool isEnabled = true;

    internal ShapeTextFormat(AnimationEffect6 shape)
    {
        this.shape = shape;
        this.font = shape.Slide().GetTitleFont();
        this.useThemeColor = true;
        // This cached color is not returned while useThemeColor is true, because ForeColor looks
        // the theme color up again on every call.
        this.foreColor = shape.Slide().GetPageSettingsObject().hro().lir(AnimationEffectCollection.b("ﮗ汻댩륬", 17));
        this.caption = "";
        this.size = 100;
        this.spacing = 0;
    }

    internal AnimationEffect6 GetShape()
    {
        return this.shape;
    }

    public Font GetFont()
    {
        return this.font;
    }

    public void SetFont(Font value)
    {
        this.font = value;
    }

    public Color ForeColor()
    {
        // After SetForeColor has run, the flag stays false, since nothing here sets it back to
        // true.
        if (!this.useThemeColor)
        {
            return this.foreColor;
        }
        return this.shape.Slide().GetPageSettingsObject().hro().lir(AnimationEffectCollection.b("ﮗ汻댩륬", 7));
    }

    public void SetForeColor(Color value)
    {
        this.useThemeColor = false;
        this.foreColor = value;
    }

    public string Caption()
    {
        return this.caption;
    }

    public void SetCaption(string value)
    {
        this.caption = value;
    }

    public bool IsEnabled()
    {
        return this.isEnabled;
    }

    public void SetEnabled(bool value)
    {
        this.isEnabled = value;
    }

    /// <summary>
    /// Returns the size field, which is 100 by default.
    /// </summary>
    public int Index()
    {
        return this.size;
    }

    public void SetSize(int value)
    {
        this.size = value;
    }

    public int GetSpacing()
    {
        // The stored spacing stays hidden while the default flag is set; after SetSpacing(5) this
        // returns 5.
        if (this.useDefaultSpacing)
        {
            return 0;
        }
        return this.spacing;
    }

    public void SetSpacing(int value)
    {
        this.spacing = value;
        this.useDefaultSpacing = false;
    }

    public bool IsReadOnly()
    {
        return this.isReadOnly;
    }

    public void SetReadOnly(bool value)
    {
        this.isReadOnly = value;
    }

    public bool GetDefaultSpacing()
    {
        return this.useDefaultSpacing;
    }

    public void SetDefaultSpacing(bool value)
    {
        this.useDefaultSpacing = value;
        // Turning the default back on wipes the stored value, so SetSpacing(5), then
        // SetDefaultSpacing(true), then SetDefaultSpacing(false) leaves spacing at 0.
        if (value)
        {
            this.spacing = 0;
        }
    }

    internal int GetAlphaLevel()
    {
        return this.alphaLevel;
    }

    internal void SetAlphaLevel(int value)
    {
        this.alphaLevel = value;
    }

    internal float MeasureFontHeight()
    {
        // Has the slide's renderer measure the current font and rounds the result up with
        // ShapeLayoutHelper.RoundUp.
        return ShapeLayoutHelper.RoundUp(this.shape.Slide().GetRenderer().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(this.font));
    }
}
