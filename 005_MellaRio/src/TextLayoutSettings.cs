/*
 * Stores text layout choices (horizontal and vertical alignment, a LayoutOptions2 value and a
 * DisplayMode) behind paired getters and setters that read and write fields directly, with no
 * validation.
 */
using System.Drawing;

internal partial class TextLayoutSettings
{
    /// <summary>
    /// Both alignments start at StringAlignment.Near, the enum's zero value, until a setter runs.
    /// </summary>
    private StringAlignment horizontalAlignment;
    private StringAlignment verticalAlignment;

    private LayoutOptions2 options;
    /// <summary>
    /// Unlike the other fields, mode starts at DisplayMode.gd rather than its type's default.
    /// </summary>
    private DisplayMode mode = DisplayMode.gd;

    public StringAlignment GetHorizontalAlignment()
    {
        return this.horizontalAlignment;
    }

    public void SetHorizontalAlignment(StringAlignment value)
    {
        this.horizontalAlignment = value;
    }

    public StringAlignment GetVerticalAlignment()
    {
        return this.verticalAlignment;
    }

    public void SetVerticalAlignment(StringAlignment value)
    {
        this.verticalAlignment = value;
    }

    public LayoutOptions2 GetOptions()
    {
        return this.options;
    }

    public void SetOptions(LayoutOptions2 value)
    {
        this.options = value;
    }

    public DisplayMode GetMode()
    {
        return this.mode;
    }

    public void SetMode(DisplayMode value)
    {
        this.mode = value;
    }
}
