/*
 * Holds text styling for an AxisRange owner with the same size and spacing rules as
 * ShapeTextFormat, but its color starts as black and stays fixed instead of following a theme. The
 * font is taken from the owner at construction, and MeasureFontHeight measures it through objects
 * reached from the owner.
 */
using System.Drawing;

internal class TextFormat : ITextStyle
{
    private AxisRange owner;

    private Font font;

    private Color foreColor;

    private string caption;

    private int size;

    private int spacing;

    private bool isReadOnly;

    private int alphaLevel;

    private bool useDefaultSpacing = true;

    private bool isEnabled = true;

    internal TextFormat(AxisRange owner)
    {
        this.owner = owner;
        this.font = owner.txb().msk();
        this.foreColor = Color.Black;
        this.caption = "";
        this.size = 100;
        this.spacing = 0;
    }

    internal AxisRange GetOwner()
    {
        return this.owner;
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
        return this.foreColor;
    }

    public void SetForeColor(Color value)
    {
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
    /// Returns the size field, which defaults to 100.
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
        // Spacing reads as 0 while the default flag is set, whatever value is stored.
        if (this.useDefaultSpacing)
        {
            return 0;
        }
        return this.spacing;
    }

    public void SetSpacing(int value)
    {
        // Storing a value clears the default flag, so SetSpacing(3) makes GetSpacing return 3.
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
        // Turning the default back on discards the stored spacing, so turning it off again later
        // gives 0 rather than the earlier value.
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
        // The measured height is rounded up to a whole number by GeometryHelper.CeilToInt and then
        // returned as a float.
        return GeometryHelper.CeilToInt(this.owner.txb().__n0b918943df0962bc7a1824c0().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(this.font));
    }
}
