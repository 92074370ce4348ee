/*
 * Holds a font name, size and style and measures text widths through PathBounds, preferring a
 * cached GlyphMetrics when one is present. The first constructor can take that GlyphMetrics from
 * another instance with the same name and style. When merging is on and nothing is cached, the
 * first measurement fetches it from PathBounds.GetVerdanaBaseFont and stores it for later calls.
 * The Matches overloads compare name, size and style in different combinations.
 */
using System.Drawing;

internal class CellMetrics
{
    private readonly bool bMerge;

    private readonly string fName;

    private readonly int fSize;

    private readonly FontStyle fStyle;

    private GlyphMetrics fontBase;

    internal CellMetrics(string name, int size, FontStyle style, bool merge, CellMetrics cacheReferer)
    {
        fName = name;
        fSize = size;
        fStyle = style;
        bMerge = merge;
        if (cacheReferer == null)
        {
            return;
        }
        // Size is not checked here because the shared GlyphMetrics is always passed fSize
        // separately when measuring, so instances that differ only in size can share it.
        if (name == cacheReferer.fName)
        {
            if (style == cacheReferer.fStyle)
            {
                fontBase = cacheReferer.fontBase;
            }
        }
    }

    internal CellMetrics(string name, int size, FontStyle style, GlyphMetrics fontBase)
    {
        fName = name;
        fSize = size;
        fStyle = style;
        bMerge = false;
        this.fontBase = fontBase;
    }

    /// <summary>
    /// Reference equality returns true at once; otherwise size, style and name must all be equal,
    /// with the name compared by string value.
    /// </summary>
    internal bool Matches(CellMetrics obj)
    {
        if (this != obj)
        {
            if (fSize != obj.fSize)
            {
                return false;
            }
            if (fStyle != obj.fStyle)
            {
                return false;
            }
            if (fName != obj.fName)
            {
                return false;
            }
        }
        return true;
    }

    internal bool Matches(string font, int size, FontStyle style)
    {
        if (style == fStyle)
        {
            if (size == fSize)
            {
                return font == fName;
            }
        }
        return false;
    }

    internal bool Matches(string font, FontStyle style)
    {
        if (style == fStyle)
        {
            return font == fName;
        }
        return false;
    }

    internal int MeasureWidth(string str)
    {
        // Three paths in order: use the cached GlyphMetrics; else, with merging off, measure by
        // name and style; else fetch GetVerdanaBaseFont once and keep it in fontBase, so later
        // calls take the first path.
        if (fontBase != null)
        {
            return PathBounds.GetStringHashCode(str, fontBase, fSize);
        }
        if (!bMerge)
        {
            return PathBounds.GetStringHashCode(str, fName, fSize, fStyle);
        }
        fontBase = PathBounds.GetVerdanaBaseFont(fName, fStyle);
        return PathBounds.GetStringHashCode(str, fontBase, fSize);
    }

    internal float MeasureCharWidth(char ch)
    {
        // Follows the same three paths and caching as MeasureWidth, but returns a float width for
        // a single character.
        if (fontBase != null)
        {
            return PathBounds.GetCharHashCode(ch, fontBase, fSize);
        }
        if (!bMerge)
        {
            return PathBounds.GetCharHashCode(ch, fName, fSize, fStyle);
        }
        fontBase = PathBounds.GetVerdanaBaseFont(fName, fStyle);
        return PathBounds.GetCharHashCode(ch, fontBase, fSize);
    }

    internal string Name()
    {
        return fName;
    }

    internal int EmSize()
    {
        return fSize;
    }

    internal FontStyle Style()
    {
        return fStyle;
    }

    internal GlyphMetrics Family()
    {
        return fontBase;
    }
}
