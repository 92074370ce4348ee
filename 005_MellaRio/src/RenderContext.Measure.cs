using System.Drawing;

/// <summary>
/// RenderContext's text measuring under the numbered names the text painters call: a string with a
/// font, an origin or a layout size and a format gives its size (Graphics.MeasureString); the
/// surface's measuring object (the surface itself) gives a font's line height on this surface.
/// </summary>
internal partial class RenderContext
{
    internal SizeF __n5feceb66ffc86f38d952786c(string text, Font font, PointF origin, StringFormat format) { return graphics.MeasureString(text, font, origin, format); }

    internal SizeF __n5feceb66ffc86f38d952786c(string text, Font font, SizeF layoutArea, StringFormat format) { return graphics.MeasureString(text, font, layoutArea, format); }

    internal RenderContext __n5feceb66ffc86f38d952786c() { return this; }

    internal float __n5feceb66ffc86f38d952786c(Font font) { return font.GetHeight(graphics); }

    /// <summary>The unit converter of this surface (the surface itself: see ToPixelSize).</summary>
    internal RenderContext GetConverter() { return this; }

    /// <summary>A font's size in pixels at this surface's vertical resolution.</summary>
    internal float ToPixelSize(Font font) { return font.SizeInPoints * graphics.DpiY / 72f; }
}
