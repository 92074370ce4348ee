/*
 * Turns a string into a GraphicsPath and draws it as outlined text. The path goes to the canvas
 * once for each pen width from 1 up to OutlineWidth, and then once more with the fill brush, so
 * the fill call always follows the outline calls. The fill is either a solid color or a brush
 * supplied by the caller, picked by UseSolidFill; each setter overwrites that flag, so the setter
 * called last decides. The align methods build the same path, let PathBoundsHelper move the origin
 * from the path's bounds, and then add OutlineWidth converted through
 * PathBoundsHelper.TryConvertUnits.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class OutlineEffect : ITextEffect
{
    protected Color FillColor;

    protected Color OutlineColor;

    protected int OutlineWidth;

    protected Brush FillBrush;

    protected bool UseSolidFill;

    /// <summary>
    /// Starts with an outline width of 2 and solid fill; FillColor keeps its default value until
    /// SetColors is called.
    /// </summary>
    public OutlineEffect()
    {
        this.OutlineWidth = 2;
        this.FillBrush = null;
        this.UseSolidFill = true;
    }

    public void SetColors(Color fillColor, Color outlineColor, int outlineWidth)
    {
        this.FillColor = fillColor;
        this.UseSolidFill = true;
        this.OutlineColor = outlineColor;
        this.OutlineWidth = outlineWidth;
    }

    /// <summary>
    /// The brush is stored by reference, so later changes to that brush object show up in later
    /// draws; FillColor is kept but ignored while UseSolidFill is false.
    /// </summary>
    public void SetBrush(Brush fillBrush, Color outlineColor, int outlineWidth)
    {
        this.FillBrush = fillBrush;
        this.UseSolidFill = false;
        this.OutlineColor = outlineColor;
        this.OutlineWidth = outlineWidth;
    }

    public bool DrawText(RenderContext2 graphics, FontFamily fontFamily, FontStyle fontStyle, int emSize, string text, Point origin, StringFormat format)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddString(text, fontFamily, (int)fontStyle, emSize, origin, format);

        // Makes one pen per whole width from 1 to OutlineWidth, so a width of 2 gives pens of
        // width 1 and 2; a width of zero or less skips the outline entirely. Round joins keep the
        // corners of the glyph outlines rounded.
        for (int i = 1; i <= OutlineWidth; i++)
        {
            Pen pen = new Pen(OutlineColor, i);
            pen.LineJoin = LineJoin.Round;
            graphics.__n5feceb66ffc86f38d952786c(pen, path);
        }

        if (this.UseSolidFill == true)
        {
            // A new SolidBrush is built from FillColor on every call.
            SolidBrush SB = new SolidBrush(this.FillColor);
            graphics.__n5feceb66ffc86f38d952786c(SB, path);
        }
        else
        {
            graphics.__n5feceb66ffc86f38d952786c(FillBrush, path);
        }

        return true;
    }

    public bool DrawTextInRect(RenderContext2 graphics, FontFamily fontFamily, FontStyle fontStyle, int emSize, string text, Rectangle layout, StringFormat format)
    {
        GraphicsPath path = new GraphicsPath();
        // Same steps as DrawText, except the string is laid out inside the layout rectangle, so
        // the format's alignment and wrapping apply to that rectangle.
        path.AddString(text, fontFamily, (int)fontStyle, emSize, layout, format);

        for (int i = 1; i <= OutlineWidth; i++)
        {
            Pen pen = new Pen(OutlineColor, i);
            pen.LineJoin = LineJoin.Round;
            graphics.__n5feceb66ffc86f38d952786c(pen, path);
        }

        if (this.UseSolidFill == true)
        {
            SolidBrush SB = new SolidBrush(this.FillColor);
            graphics.__n5feceb66ffc86f38d952786c(SB, path);
        }
        else
        {
            graphics.__n5feceb66ffc86f38d952786c(FillBrush, path);
        }

        return true;
    }

    public bool AlignText(RenderContext2 graphics, FontFamily fontFamily, FontStyle fontStyle, int emSize, string text, Point origin, StringFormat format, ref float newOriginX, ref float newOriginY)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddString(text, fontFamily, (int)fontStyle, emSize, origin, format);

        newOriginX = origin.X;
        newOriginY = origin.Y;

        // Returns true only when both helpers succeed; on false, the ref values keep whatever was
        // set before the failing step.
        if (PathBoundsHelper.TryAlignPathBounds(graphics, path, ref newOriginX, ref newOriginY) == true)
        {
            float offsetX = 0, offsetY = 0;
            if (PathBoundsHelper.TryConvertUnits(graphics, OutlineWidth, 0, ref offsetX, ref offsetY) == true)
            {
                newOriginX += offsetX;
                newOriginY += offsetX;
                return true;
            }
        }
        return false;
    }

    public bool AlignTextInRect(RenderContext2 graphics, FontFamily fontFamily, FontStyle fontStyle, int emSize, string text, Rectangle layout, StringFormat format, ref float newOriginX, ref float newOriginY)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddString(text, fontFamily, (int)fontStyle, emSize, layout, format);

        newOriginX = layout.Width;
        newOriginY = layout.Height;

        if (PathBoundsHelper.TryAlignPathBounds(graphics, path, ref newOriginX, ref newOriginY) == true)
        {
            float offsetX = 0, offsetY = 0;
            if (PathBoundsHelper.TryConvertUnits(graphics, OutlineWidth, 0, ref offsetX, ref offsetY) == true)
            {
                newOriginX += offsetX;
                newOriginY += offsetX;
                return true;
            }
        }
        return false;
    }
}
