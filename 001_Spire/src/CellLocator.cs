/*
 * Declares the shared instance and static fields of this partial class and exposes its read-only
 * color map through a single accessor.
 */
using System.Collections;
using System.Drawing;

internal sealed partial class CellLocator
{
    private PresentationDocument2 document;
    private Brush2 foregroundBrush;
    private Brush2 backgroundBrush;
    private DocumentProperties pen;
    private ErrorHandler font;
    private LayoutBox layout;
    internal LayoutEngine layout2;
    internal Graphics canvas;
    private Renderer renderer;
    private readonly ColorMap colorMap;
    private FallbackRenderer fallbackRenderer;
    private static readonly IDictionary lookup;
    internal static string name;

    /// <summary>
    /// Returns the readonly colorMap field, whose value is fixed once construction finishes.
    /// </summary>
    internal ColorMap Colors()
    {
        return colorMap;
    }
}
