internal partial class FontKey {

    /// <summary>
    /// When true and no measurer is held yet, the first MeasureText or MeasureChar call creates a
    /// measurer from name and style and keeps it, so later calls reuse it instead of taking the
    /// per-call path.
    /// </summary>
    private readonly bool cachesMeasurer;
    private readonly string name;
    private readonly int size;
    private readonly System.Drawing.FontStyle style;
    /// <summary>
    /// Can be null: it is set by a constructor, or lazily by a measure call when cachesMeasurer is
    /// true; size is never part of it because every measure call passes size separately.
    /// </summary>
    private TextMeasurer measurer;

    internal FontKey(string fontName, int fontSize, System.Drawing.FontStyle fontStyle, bool cacheMeasurer, FontKey previous) {
        name = fontName;
        size = fontSize;
        style = fontStyle;
        cachesMeasurer = cacheMeasurer;
        // A measurer is shared only when name and style match, since size is supplied per call;
        // for example a previous Arial Bold 10 key lends its measurer to a new Arial Bold 12 key,
        // and if the previous key's measurer was still null this one stays null too.
        if (previous != null && fontName == previous.name && fontStyle == previous.style) {
            measurer = previous.measurer;
        }
    }

    /// <summary>
    /// Turns off lazy caching, so if textMeasurer is null every measure call goes through the
    /// by-name path.
    /// </summary>
    internal FontKey(string fontName, int fontSize, System.Drawing.FontStyle fontStyle, TextMeasurer textMeasurer) {
        name = fontName;
        size = fontSize;
        style = fontStyle;
        cachesMeasurer = false;
        measurer = textMeasurer;
    }

    /// <summary>
    /// The reference check is a shortcut; a null other throws NullReferenceException at the size
    /// comparison, and names are compared with ordinal, case-sensitive string equality.
    /// </summary>
    internal bool IsSameFont(FontKey other) {
        if((object)this == (object)other) {
            return true;
        }
        if(size != other.size) {
            return false;
        }
        if(style != other.style) {
            return false;
        }
        return name == other.name;
    }

    internal bool Matches(string fontName, int fontSize, System.Drawing.FontStyle fontStyle) {
        if(fontStyle != style) {
            return false;
        }
        if(fontSize != size) {
            return false;
        }
        return fontName == name;
    }

    /// <summary>
    /// Ignores size, using the same name-and-style rule the first constructor uses to decide
    /// whether a measurer can be shared.
    /// </summary>
    internal bool MatchesNameStyle(string fontName, System.Drawing.FontStyle fontStyle) {
        if(fontStyle != style) {
            return false;
        }
        return fontName == name;
    }

    /// <summary>
    /// Tries three paths in order: reuse the held measurer, measure by name, size and style without
    /// storing anything, or create and store a measurer and then use it.
    /// </summary>
    internal int MeasureText(string text) {
        if(measurer != null) {
            return FontMeasurer.avds(text, measurer, size);
        }
        if(!cachesMeasurer) {
            return FontMeasurer.avds(text, name, size, style);
        }
        measurer = FontMeasurer.avds(name, style);
        return FontMeasurer.avds(text, measurer, size);
    }

    /// <summary>
    /// Follows the same three-path order as MeasureText, but returns a float width for a single
    /// character.
    /// </summary>
    internal float MeasureChar(char c) {
        if(measurer != null) {
            return FontMeasurer.avds(c, measurer, size);
        }
        if(!cachesMeasurer) {
            return FontMeasurer.avds(c, name, size, style);
        }
        measurer = FontMeasurer.avds(name, style);
        return FontMeasurer.avds(c, measurer, size);
    }

    internal string GetName() {
        return name;
    }

    internal int GetSize() {
        return size;
    }

    internal System.Drawing.FontStyle GetStyle() {
        return style;
    }

    /// <summary>
    /// Returns null until a measurer has been supplied, inherited or lazily created.
    /// </summary>
    internal TextMeasurer GetFont() {
        return measurer;
    }
}
