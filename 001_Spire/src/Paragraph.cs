/// <summary>
/// Holds one paragraph's formatting, where most stored fields hold either an explicit value or a
/// sentinel (mostly -1, -2 for size) meaning "take it from the style". The resolving getters fill
/// such gaps from GetStyle(), which is the container's owner or NullOwner.Instance, at the
/// paragraph's Level(). Bold, italic, underline and strikeout instead use three bitmasks (bit 1, 2,
/// 4, 8): SetFlags marks an explicit value, ValueFlags holds it, and DirtyFlags marks that the
/// Stored bool already holds the resolved result. Most setters end in NotifyChanged, which reports
/// to Container.OnParagraphChanged when attached, and the text lives in a run collection owned by
/// this paragraph.
/// </summary>
internal sealed class Paragraph
{
    /// <summary>
    /// 0 lets Level() derive the level from the paragraph's position in a text frame; any other
    /// value is returned as is.
    /// </summary>
    internal short StoredLevel;
    /// <summary>
    /// Bit 1 bold, 2 italic, 4 underline, 8 strikeout; a set bit means the value was given
    /// explicitly, so the style is not consulted.
    /// </summary>
    internal int SetFlags;
    internal short ValueFlags;
    /// <summary>
    /// Cache marker per font bit: when set, the getter returns the Stored bool without resolving
    /// again.
    /// </summary>
    internal ushort DirtyFlags;
    internal bool StoredBold;
    internal bool StoredItalic;
    internal bool StoredUnderline;
    internal bool StoredStrikeout;
    internal short StoredBulletChar;
    internal short StoredIndent;
    internal short StoredAlignment;
    internal System.Drawing.Color StoredFontColor;
    internal int StoredColorIndex;
    /// <summary>
    /// True means no explicit colour: FontColor() then falls back to style colours and
    /// FontColorValue() returns Color.Empty.
    /// </summary>
    internal bool HasCustomColor;
    internal bool IsVisible;
    internal int Spacing;
    /// <summary>
    /// -2 means inherit from the style; -1 is a real value that SizeKind() and IsSizeSet() read as
    /// "no fixed size".
    /// </summary>
    internal short StoredSize;
    /// <summary>
    /// Used as a mode marker by SpaceAfterValue(): 0 forces zero spacing, -1 inherits but only when
    /// the style's SpaceAfterFlag is non-zero, and the spacing setters set it to 1.
    /// </summary>
    internal short StoredSpaceBefore;
    internal short StoredLineSpacingRule;
    internal short StoredSpaceAfter;
    /// <summary>
    /// (Alignment5)(-1) means inherit from the style.
    /// </summary>
    private Alignment5 storedTextDirection;
    internal short StoredLineSpacingPercent;
    internal short StoredFirstLineIndent;
    internal short StoredLeftMargin;
    internal short StoredBulletEnabled;
    internal short RightMargin;
    internal short StoredNumberingEnabled;
    internal short Kerning;
    internal short StoredBaseline;
    internal short StoredOffset;
    internal short StoredWidth;
    internal PartCollection Container;
    private RunCollection runs = new RunCollection();

    /// <summary>
    /// Starts detached with every inheritable field at its sentinel, so each getter resolves
    /// through the style until a setter stores a value; IsVisible keeps the default false.
    /// </summary>
    public Paragraph()
    {
        this.StoredLevel = 0;
        this.SetFlags = 0;
        this.ValueFlags = 0;
        this.DirtyFlags = 0;
        this.StoredBold = false;
        this.StoredItalic = false;
        this.StoredUnderline = false;
        this.StoredStrikeout = false;
        this.StoredBulletChar = -1;
        this.StoredIndent = -1;
        this.StoredAlignment = -1;
        this.StoredFontColor = System.Drawing.Color.Empty;
        this.StoredColorIndex = -1;
        this.HasCustomColor = true;
        this.Spacing = 0;
        this.StoredSize = -2;
        this.StoredSpaceBefore = -1;
        this.StoredLineSpacingRule = -1;
        this.StoredSpaceAfter = -1;
        this.storedTextDirection = (Alignment5)(-1);
        this.StoredLineSpacingPercent = -1;
        this.StoredFirstLineIndent = -1;
        this.StoredLeftMargin = -1;
        this.StoredBulletEnabled = -1;
        this.RightMargin = -1;
        this.StoredNumberingEnabled = -1;
        this.Kerning = -1;
        this.StoredBaseline = -1;
        this.StoredOffset = -1;
        this.StoredWidth = -1;
        this.runs.Owner = this;
    }

    /// <summary>
    /// Copies the stored fields one to one, except Level, which goes through Level() so a
    /// position-derived level becomes stored. Container is not copied, so the copy starts detached
    /// and its notifications do nothing. FromArgb(255, ...) forces full opacity; applied to
    /// Color.Empty it gives an opaque colour with zero RGB that no longer reports IsEmpty. Runs are
    /// copied through the ShapeStyle4 copy constructor.
    /// </summary>
    public Paragraph(Paragraph source)
    {
        this.runs = new RunCollection();
        this.StoredLevel = source.Level();
        this.SetFlags = source.SetFlags;
        this.ValueFlags = source.ValueFlags;
        this.DirtyFlags = source.DirtyFlags;
        this.StoredBold = source.StoredBold;
        this.StoredItalic = source.StoredItalic;
        this.StoredUnderline = source.StoredUnderline;
        this.StoredStrikeout = source.StoredStrikeout;
        this.StoredBulletChar = source.StoredBulletChar;
        this.StoredIndent = source.StoredIndent;
        this.StoredAlignment = source.StoredAlignment;
        this.StoredFontColor = System.Drawing.Color.FromArgb(255, source.StoredFontColor);
        this.StoredColorIndex = source.StoredColorIndex;
        this.HasCustomColor = source.HasCustomColor;
        this.IsVisible = source.IsVisible;
        this.Spacing = source.Spacing;
        this.StoredSize = source.StoredSize;
        this.StoredSpaceBefore = source.StoredSpaceBefore;
        this.StoredLineSpacingRule = source.StoredLineSpacingRule;
        this.StoredSpaceAfter = source.StoredSpaceAfter;
        this.storedTextDirection = source.storedTextDirection;
        this.StoredLineSpacingPercent = source.StoredLineSpacingPercent;
        this.StoredFirstLineIndent = source.StoredFirstLineIndent;
        this.StoredLeftMargin = source.StoredLeftMargin;
        this.StoredBulletEnabled = source.StoredBulletEnabled;
        this.RightMargin = source.RightMargin;
        this.StoredNumberingEnabled = source.StoredNumberingEnabled;
        this.Kerning = source.Kerning;
        this.StoredBaseline = source.StoredBaseline;
        this.StoredOffset = source.StoredOffset;
        this.StoredWidth = source.StoredWidth;
        this.runs.Owner = this;
        int index = 0;

        while (index < source.Runs().Count)
        {
            this.runs.Add(new ShapeStyle4(source.Runs().ItemAt(index)));
            index++;
        }
    }

    /// <summary>
    /// Unlike the copy constructor, this resolves each inherited value through the getters and
    /// stores it through the setters, so the copy keeps the effective formatting without a style.
    /// The copy is detached while this runs, so its NotifyChanged calls do nothing and its own
    /// getters read NullOwner. The order matters because several setters touch other fields: later
    /// lines overwrite those side effects or leave them in place.
    /// </summary>
    internal Paragraph Clone()
    {
        Paragraph copy = new Paragraph(0);
        copy.StoredLevel = this.Level();
        copy.SetFlags = this.SetFlags;
        copy.ValueFlags = this.ValueFlags;
        copy.Bold(this.Bold());
        copy.Italic(this.Italic());
        copy.Underline(this.Underline());
        copy.Strikeout(this.Strikeout());
        copy.BulletChar2(this.BulletChar());
        copy.Indent2(this.IndentValue());
        copy.Alignment(this.StyleAlignment());
        copy.FontColor2(this.FontColor());
        // Set after FontColor2 so the copy uses its stored colour rather than a scheme index or
        // inherited colour.
        copy.StoredColorIndex = -1;
        copy.HasCustomColor = false;
        copy.IsVisible = false;
        copy.Spacing = this.Spacing;
        copy.Size(this.Size());
        copy.StoredSpaceBefore = this.StoredSpaceBefore;
        copy.StoredLineSpacingRule = this.StoredLineSpacingRule;
        copy.StoredSpaceAfter = this.StoredSpaceAfter;
        copy.TextDirection(this.TextDirection());
        copy.LineSpacingPercent(this.LineSpacingPercent());
        copy.FirstLineIndent2(this.StyleFirstLineIndent());
        // Passes the raw stored margin, sentinel included, not the resolved one, so an inherited
        // margin stays inherited.
        copy.LeftMargin(this.LeftMargin2());
        copy.BulletEnabled(this.BulletEnabled());
        copy.RightMargin = this.RightMargin;
        copy.StoredNumberingEnabled = this.StoredNumberingEnabled;
        copy.Kerning = this.Kerning;
        copy.Baseline2(this.StyleBaseline());
        copy.Offset(this.StyleOffset());
        copy.Width2(this.StyleWidth());
        copy.runs.Owner = copy;
        int index = 0;

        while (index < this.Runs().Count)
        {
            // Runs are cloned one by one, so the two paragraphs share no run objects.
            copy.runs.Add(this.Runs().ItemAt(index).Clone());
            index++;
        }

        return copy;
    }

    internal Paragraph(int unused) : this()
    {
    }

    /// <summary>
    /// Compares the stored fields directly, so an inherited and an explicit equal value count as
    /// different. The four font flags are the exception and are compared as resolved values. Runs,
    /// IsVisible, HasCustomColor and the flag masks are not compared.
    /// </summary>
    internal bool SameFormatAs(Paragraph other)
    {
        if (this.StoredLevel != other.StoredLevel) return false;

        if (this.Bold() != other.Bold()) return false;

        if (this.Italic() != other.Italic()) return false;

        if (this.Underline() != other.Underline()) return false;

        if (this.Strikeout() != other.Strikeout()) return false;

        if (this.StoredBulletChar != other.StoredBulletChar) return false;

        if (this.StoredIndent != other.StoredIndent) return false;

        if (this.StoredAlignment != other.StoredAlignment) return false;

        if (this.StoredColorIndex != other.StoredColorIndex) return false;

        // The literal colour only matters when no scheme index is set. Masking with 16777215 keeps
        // the low 24 bits of ToArgb(), so colours differing only in alpha compare equal.
        if (this.StoredColorIndex < 0)
        {
            if (this.StoredFontColor.IsEmpty != other.StoredFontColor.IsEmpty) return false;

            if ((this.StoredFontColor.ToArgb() & 16777215) != (other.StoredFontColor.ToArgb() & 16777215)) return false;
        }

        if (this.Spacing != other.Spacing) return false;

        if (this.StoredSize != other.StoredSize) return false;

        if (this.StoredSpaceBefore != other.StoredSpaceBefore) return false;

        if (this.StoredLineSpacingRule != other.StoredLineSpacingRule) return false;

        if (this.StoredSpaceAfter != other.StoredSpaceAfter) return false;

        if (this.storedTextDirection != other.storedTextDirection) return false;

        if (this.StoredLineSpacingPercent != other.StoredLineSpacingPercent) return false;

        if (this.StoredFirstLineIndent != other.StoredFirstLineIndent) return false;

        if (this.StoredLeftMargin != other.StoredLeftMargin) return false;

        if (this.StoredBulletEnabled != other.StoredBulletEnabled) return false;

        if (this.RightMargin != other.RightMargin) return false;

        if (this.StoredNumberingEnabled != other.StoredNumberingEnabled) return false;

        if (this.Kerning != other.Kerning) return false;

        if (this.StoredBaseline != other.StoredBaseline) return false;

        if (this.StoredOffset != other.StoredOffset) return false;

        if (this.StoredWidth != other.StoredWidth) return false;

        return true;
    }

    /// <summary>
    /// A stored non-zero level wins. Otherwise, when the owner is a TextBoxShape whose Parent is a
    /// GridLayout reporting IsEmptySequence(), the level is this paragraph's index in the shape's
    /// text frame, found by reference. For example, the third paragraph yields 2. In every other
    /// case the result is 0.
    /// </summary>
    public short Level()
    {
        if (this.StoredLevel != 0) return this.StoredLevel;

        IElement2 style = this.GetStyle();

        if (!(style is TextBoxShape)) return this.StoredLevel;

        TextBoxShape shape = (TextBoxShape)style;
        GridLayout layout = shape.Parent as GridLayout;

        if (layout == null) return this.StoredLevel;

        if (!layout.IsEmptySequence()) return this.StoredLevel;

        if (shape.TextFrame().Count <= 0) return this.StoredLevel;

        for (int index = 0; index < shape.TextFrame().Count; index++)
        {
            if ((object)shape.TextFrame().ItemAt(index) == (object)this)
                return (short)index;
        }

        return this.StoredLevel;
    }

    /// <summary>
    /// Only an actual change notifies; cached font bits in DirtyFlags are left as they are.
    /// </summary>
    public void Level(short value)
    {
        if (this.StoredLevel == value) return;

        this.StoredLevel = value;
        this.NotifyChanged();
    }

    /// <summary>
    /// Records an explicit font flag: it marks it as cached and explicit, then sets or clears its
    /// value bit. ValueFlags is a short, hence the round trip through ushort.
    /// </summary>
    private void MarkFlag(ushort flag, bool value)
    {
        this.DirtyFlags |= flag;
        this.SetFlags |= flag;

        if (value)
        {
            this.ValueFlags = (short)((ushort)this.ValueFlags | flag);

            return;
        }

        this.ValueFlags = (short)((ushort)this.ValueFlags & ~flag);
    }

    /// <summary>
    /// Resolution order: cached value, then the explicit bit, then bit 1 of the style's FontFlags
    /// at this level. With no real style, DirtyFlags is reset to 0, clearing all four cache bits,
    /// so a detached paragraph resolves again on every call.
    /// </summary>
    public bool Bold()
    {
        if ((this.DirtyFlags & 1) != 0) return this.StoredBold;

        if ((this.SetFlags & 1) != 0)
            this.StoredBold = (this.ValueFlags & 1) == 1;
        else
            this.StoredBold = (this.GetStyleProperties().Properties.FontFlags & 1) == 1;

        if ((object)this.GetStyle() != (object)NullOwner.Instance)
            this.DirtyFlags |= 1;
        else
            this.DirtyFlags = 0;

        return this.StoredBold;
    }

    /// <summary>
    /// Compares with the resolved value, so setting the value the style already gives neither marks
    /// the flag explicit nor notifies.
    /// </summary>
    public void Bold(bool value)
    {
        if (this.Bold() == value) return;

        this.StoredBold = value;
        this.MarkFlag((ushort)1, value);
        this.NotifyChanged();
    }

    /// <summary>
    /// Same resolution as Bold() but for bit 4.
    /// </summary>
    public bool Underline()
    {
        if ((this.DirtyFlags & 4) != 0) return this.StoredUnderline;

        if ((this.SetFlags & 4) != 0)
            this.StoredUnderline = !((this.ValueFlags & 4) == 0);
        else
            this.StoredUnderline = !((this.GetStyleProperties().Properties.FontFlags & 4) == 0);

        if ((object)this.GetStyle() != (object)NullOwner.Instance)
            this.DirtyFlags |= 4;
        else
            this.DirtyFlags = 0;

        return this.StoredUnderline;
    }

    public void Underline(bool value)
    {
        if (this.Underline() == value) return;

        this.StoredUnderline = value;
        this.MarkFlag((ushort)4, value);

        // This setter, like several below, notifies only when Bold() returns true.
        if (this.Bold())
            this.NotifyChanged();
    }

    /// <summary>
    /// Resolution order: the first run's fill colour when Underline() is false and runs exist;
    /// then, for a ShapeWrapper owner, its colour at 1 when inherited, black when no index, else
    /// its colour at the stored index; otherwise the level style colour when inherited, the scheme
    /// colour when an index is set, then the stored colour. An empty result at the last two
    /// fallbacks becomes black.
    /// </summary>
    public System.Drawing.Color FontColor()
    {
        if (!this.Underline() && this.Runs().Count > 0)
            return this.Runs().ItemAt(0).FillColor();

        if (this.GetStyle() is ShapeWrapper)
        {
            ShapeWrapper wrapper = (ShapeWrapper)this.GetStyle();

            if (this.HasCustomColor)
                return ((ItemContainer3)wrapper).ColorAt(1);

            if (this.StoredColorIndex == -1)
                return System.Drawing.Color.Black;

            return ((ItemContainer3)wrapper).ColorAt(this.StoredColorIndex);
        }

        if (this.HasCustomColor)
        {
            System.Drawing.Color color = this.GetStyle().LevelStyle(this.Level()).Properties.FontColor;

            return color.IsEmpty ? System.Drawing.Color.Black : color;
        }

        if (this.StoredColorIndex >= 0)
        {
            ItemContainer3 colors = this.GetStyle().ColorScheme();

            if (colors != null)
                return colors.ColorAt(this.StoredColorIndex);
        }

        return this.StoredFontColor.IsEmpty ? System.Drawing.Color.Black : this.StoredFontColor;
    }

    /// <summary>
    /// Color.Empty only marks the colour as inherited and keeps the stored colour. A real colour is
    /// stored opaque, and Underline(true) makes FontColor() stop taking the first run's colour.
    /// StoredColorIndex is left unchanged, so a non-negative index still takes precedence over the
    /// stored colour in FontColor().
    /// </summary>
    public void FontColor2(System.Drawing.Color value)
    {
        if (value.IsEmpty)
        {
            this.HasCustomColor = true;
        }
        else
        {
            this.HasCustomColor = false;
            this.StoredFontColor = System.Drawing.Color.FromArgb(255, value);
            this.Underline(true);
        }

        if (this.Bold())
            this.NotifyChanged();
    }

    /// <summary>
    /// Reports -1 while the colour is inherited, whatever index is stored.
    /// </summary>
    public short ColorIndex()
    {
        int index;

        if (!this.HasCustomColor)
            index = this.StoredColorIndex;
        else
            index = -1;

        return (short)index;
    }

    /// <summary>
    /// A non-negative index makes the colour explicit; a negative one leaves HasCustomColor as it
    /// is. Neither case notifies.
    /// </summary>
    public void ColorIndex(short value)
    {
        if (value >= 0)
            this.HasCustomColor = false;

        this.StoredColorIndex = value;
    }

    /// <summary>
    /// Same resolution as Bold() but for bit 2.
    /// </summary>
    public bool Italic()
    {
        if ((this.DirtyFlags & 2) != 0) return this.StoredItalic;

        if ((this.SetFlags & 2) != 0)
            this.StoredItalic = !((this.ValueFlags & 2) == 0);
        else
            this.StoredItalic = !((this.GetStyleProperties().Properties.FontFlags & 2) == 0);

        if ((object)this.GetStyle() != (object)NullOwner.Instance)
            this.DirtyFlags |= 2;
        else
            this.DirtyFlags = 0;

        return this.StoredItalic;
    }

    public void Italic(bool value)
    {
        if (this.Italic() == value) return;

        this.StoredItalic = value;
        this.MarkFlag((ushort)2, value);

        if (this.Bold())
            this.NotifyChanged();
    }

    /// <summary>
    /// When Italic() is false and runs exist, the first run's height is returned instead of the
    /// paragraph indent. Otherwise the indent is the stored value or the level style's, and a
    /// negative result becomes 0. For example, stored -1 with style -5 returns 0.
    /// </summary>
    public int IndentValue()
    {
        if (!this.Italic() && this.Runs().Count > 0)
            return this.Runs().ItemAt(0).Height();

        short indent = this.StoredIndent;

        if (indent == -1)
            indent = this.GetStyle().LevelStyle(this.Level()).Properties.Indent;

        if (indent >= 0)
            return indent;

        return 0;
    }

    /// <summary>
    /// The comparison is against the int, but only the short cast is stored. Italic is always
    /// updated afterwards: a negative value turns italic off, so IndentValue() then reads the first
    /// run's height again.
    /// </summary>
    public void Indent2(int value)
    {
        if (this.StoredIndent != value)
        {
            this.StoredIndent = (short)value;

            if (this.Bold())
                this.NotifyChanged();
        }

        this.Italic((value >= 0));
    }

    /// <summary>
    /// Same resolution as Bold() but for bit 8.
    /// </summary>
    public bool Strikeout()
    {
        if ((this.DirtyFlags & 8) != 0) return this.StoredStrikeout;

        if ((this.SetFlags & 8) != 0)
            this.StoredStrikeout = !((this.ValueFlags & 8) == 0);
        else
            this.StoredStrikeout = !((this.GetStyleProperties().Properties.FontFlags & 8) == 0);

        if ((object)this.GetStyle() != (object)NullOwner.Instance)
            this.DirtyFlags |= 8;
        else
            this.DirtyFlags = 0;

        return this.StoredStrikeout;
    }

    public void Strikeout(bool value)
    {
        if (this.Strikeout() == value) return;

        this.StoredStrikeout = value;
        this.MarkFlag((ushort)8, value);

        if (this.Bold())
            this.NotifyChanged();
    }

    /// <summary>
    /// A style value is returned unchanged, so this can still return -1.
    /// </summary>
    public short StyleAlignment()
    {
        short alignment = this.StoredAlignment;

        if (alignment == -1)
            alignment = this.GetStyle().LevelStyle(this.Level()).Properties.Alignment;

        return alignment;
    }

    public void Alignment(short value)
    {
        if (this.StoredAlignment == value) return;

        this.StoredAlignment = value;

        if (this.Bold())
            this.NotifyChanged();
    }

    public char BulletChar()
    {
        short bullet = this.StoredBulletChar;

        if (bullet == -1)
            bullet = this.GetStyle().LevelStyle(this.Level()).Properties.BulletChar;

        return (char)bullet;
    }

    /// <summary>
    /// Also sets StoredSpaceAfter to 0 and StoredSize to -1, so afterwards Size() is -1 and
    /// SpaceAfterValue() is 0, and SizeKind() reports Auto.
    /// </summary>
    public void BulletChar2(char value)
    {
        this.StoredSpaceAfter = 0;
        this.StoredSize = -1;
        this.StoredBulletChar = (short)value;

        if (this.Bold())
            this.NotifyChanged();
    }

    public short StyleFirstLineIndent()
    {
        short indent = this.StoredFirstLineIndent;

        if (indent == -1)
            indent = this.GetStyle().LevelStyle(this.Level()).Properties.FirstLineIndent;

        return indent;
    }

    public void FirstLineIndent2(short value)
    {
        if (this.StoredFirstLineIndent == value) return;

        this.StoredFirstLineIndent = value;
        this.NotifyChanged();
    }

    /// <summary>
    /// The resolving overload; LeftMargin2() returns the raw stored value.
    /// </summary>
    public short LeftMargin()
    {
        short margin = this.StoredLeftMargin;

        if (margin == -1)
            margin = this.GetStyle().LevelStyle(this.Level()).Properties.LeftMargin;

        return margin;
    }

    public void LeftMargin(short value)
    {
        if (this.StoredLeftMargin == value) return;

        this.StoredLeftMargin = value;
        this.NotifyChanged();
    }

    public short LineSpacingPercent()
    {
        short percent = this.StoredLineSpacingPercent;

        if (percent == -1)
            percent = this.GetStyle().LevelStyle(this.Level()).Properties.LineSpacingPercent;

        return percent;
    }

    public void LineSpacingPercent(short value)
    {
        if (this.StoredLineSpacingPercent == value) return;

        this.StoredLineSpacingPercent = value;
        this.NotifyChanged();
    }

    /// <summary>
    /// A stored non-negative value wins. Next comes the style sheet's level entry, then the level
    /// style property. For example, stored -1 with a sheet level baseline of 3 returns 3.
    /// </summary>
    public short StyleBaseline()
    {
        if (this.StoredBaseline >= 0) return this.StoredBaseline;

        IElement2 style = this.GetStyle();

        if (style == null) return 0;

        short baseline = style.StyleSheet().Levels().GetLevel(this.Level()).Baseline();

        if (baseline >= 0) return baseline;

        return style.LevelStyle(this.Level()).Properties.Baseline;
    }

    public void Baseline2(short value)
    {
        if (this.StoredBaseline == value) return;

        this.StoredBaseline = value;
        this.NotifyChanged();
    }

    /// <summary>
    /// Same order as StyleBaseline(), without the null check on the style.
    /// </summary>
    public short StyleOffset()
    {
        if (this.StoredOffset >= 0) return this.StoredOffset;

        IElement2 style = this.GetStyle();
        short offset = style.StyleSheet().Levels().GetLevel(this.Level()).Offset();

        if (offset >= 0) return offset;

        return style.LevelStyle(this.Level()).Properties.Offset;
    }

    public void Offset(short value)
    {
        if (this.StoredOffset == value) return;

        this.StoredOffset = value;
        this.NotifyChanged();
    }

    /// <summary>
    /// Here 0 counts as unset, unlike baseline and offset. The order is stored width, then the
    /// style sheet default, then the level style width, then the fixed 576.
    /// </summary>
    internal short StyleWidth()
    {
        if (this.StoredWidth > 0) return this.StoredWidth;

        IElement2 style = this.GetStyle();
        short width = style.StyleSheet().DefaultWidth();

        if (width <= 0)
            width = style.LevelStyle(this.Level()).Properties.Width;

        if (width > 0) return width;

        return 576;
    }

    internal void Width2(short value)
    {
        // Any value below -1 is clamped to -1, the inherit sentinel; for example, -5 is stored as
        // -1.
        if (value < -1)
            value = -1;

        if (this.StoredWidth == value) return;

        this.StoredWidth = value;
        this.NotifyChanged();
    }

    public Alignment5 TextDirection()
    {
        Alignment5 direction = this.storedTextDirection;

        if (direction == (Alignment5)(-1))
            direction = (Alignment5)this.GetStyle().LevelStyle(this.Level()).Properties.TextDirection;

        return direction;
    }

    public void TextDirection(Alignment5 value)
    {
        if (this.storedTextDirection == value) return;

        this.storedTextDirection = value;
        this.NotifyChanged();
    }

    /// <summary>
    /// Behaves the same as TextDirection(Alignment5).
    /// </summary>
    internal void TextDirection2(Alignment5 value)
    {
        if (this.storedTextDirection == value) return;

        this.storedTextDirection = value;
        this.NotifyChanged();
    }

    /// <summary>
    /// True when a fixed size is resolved or the resolved space after is non-zero, which matches
    /// SizeKind() not being Auto.
    /// </summary>
    public bool IsSizeSet()
    {
        if (this.Size() == -1)
            return this.SpaceAfterValue() != 0;

        return true;
    }

    public SizeMode SizeKind()
    {
        if (this.Size() != -1) return SizeMode.Fixed;

        if (this.SpaceAfterValue() == 0) return SizeMode.Auto;

        return SizeMode.Custom;
    }

    /// <summary>
    /// Fixed: Size(0) zeroes space after. SpaceAfter2(-1) then stores -1 and sets the space-before
    /// marker to 1, and SpaceBefore(-1) puts that marker back to -1, so Size() is 0. Auto leaves
    /// Auto only if the style's SpaceAfterFlag is 0; otherwise SpaceAfterValue() takes the style
    /// spacing. Any other value stores space after 1 with the marker 1, so SpaceAfterValue() is 1
    /// and SizeKind() reports Custom.
    /// </summary>
    public void SizeKind(SizeMode value)
    {
        switch (value)
        {
            case SizeMode.Fixed:
                this.Size((short)0);
                this.SpaceAfter2((short)-1);
                this.SpaceBefore((short)-1);
                return;
            case SizeMode.Auto:
                this.Size((short)-1);
                this.SpaceAfter2((short)-1);
                this.SpaceBefore((short)-1);
                return;
            default:
                this.Size((short)-1);
                this.SpaceAfter((short)1);
                return;
        }
    }

    /// <summary>
    /// A negative style rule maps to LineSpacingKind.Default rather than being cast.
    /// </summary>
    public LineSpacingKind LineSpacingRule()
    {
        if (this.StoredLineSpacingRule != -1)
            return (LineSpacingKind)this.StoredLineSpacingRule;

        int rule = this.GetStyle().LevelStyle(this.Level()).Properties.LineSpacingRule;

        if (rule < 0)
            return LineSpacingKind.Default;

        return (LineSpacingKind)rule;
    }

    public void LineSpacingRule(LineSpacingKind value)
    {
        // Setting the rule also sets the space-before marker to 1, so SpaceAfterValue() no longer
        // forces zero or checks the style's SpaceAfterFlag.
        this.StoredLineSpacingRule = (short)value;
        this.StoredSpaceBefore = 1;

        if (this.Bold())
            this.NotifyChanged();
    }

    /// <summary>
    /// A marker of 0 forces 0, and an explicit space after wins next. With the marker at -1 the
    /// style value is used only if its SpaceAfterFlag is non-zero. A negative style value becomes
    /// 0.
    /// </summary>
    public short SpaceAfterValue()
    {
        if (this.StoredSpaceBefore == 0) return 0;

        if (this.StoredSpaceAfter != -1) return this.StoredSpaceAfter;

        if (this.StoredSpaceBefore == -1 && this.GetStyle().LevelStyle(this.Level()).Properties.SpaceAfterFlag == 0)
            return 0;

        short space = this.GetStyle().LevelStyle(this.Level()).Properties.SpaceAfter;

        if (space < 0) return 0;

        return space;
    }

    /// <summary>
    /// Values below -1 are clamped to -1. A positive value sets the stored size to -1 so SizeKind()
    /// cannot report Fixed, and the marker is set to 1 so the stored value is read.
    /// </summary>
    public void SpaceAfter(short value)
    {
        if (value < -1)
            value = -1;

        if (value > 0)
            this.StoredSize = -1;

        this.StoredSpaceAfter = value;
        this.StoredSpaceBefore = 1;

        if (this.Bold())
            this.NotifyChanged();
    }

    /// <summary>
    /// -2 inherits; a style size below -1 is reported as -1, for example -3 becomes -1.
    /// </summary>
    public short Size()
    {
        if (this.StoredSize != -2) return this.StoredSize;

        short size = this.GetStyle().LevelStyle(this.Level()).Properties.Size;

        if (size < -1) return -1;

        return size;
    }

    /// <summary>
    /// A fixed size of 0 or more zeroes the stored space after, so the two settings do not both
    /// apply; passing -2 makes the size inherit again.
    /// </summary>
    public void Size(short value)
    {
        if (this.StoredSize == value) return;

        if (value >= 0)
            this.StoredSpaceAfter = 0;

        this.StoredSize = value;

        if (this.Bold())
            this.NotifyChanged();
    }

    /// <summary>
    /// A negative stored value inherits; only a positive result counts as enabled.
    /// </summary>
    public bool BulletEnabled()
    {
        short enabled = this.StoredBulletEnabled;

        if (enabled < 0)
            enabled = this.GetStyle().LevelStyle(this.Level()).Properties.BulletEnabled;

        return enabled > 0;
    }

    public void BulletEnabled(bool value)
    {
        // Stores an explicit 1 or 0 and does not notify, unlike NumberingEnabled(bool).
        this.StoredBulletEnabled = value ? (short)1 : (short)0;
    }

    public bool NumberingEnabled()
    {
        short enabled = this.StoredNumberingEnabled;

        if (enabled < 0)
            enabled = this.GetStyle().LevelStyle(this.Level()).Properties.NumberingEnabled;

        return enabled > 0;
    }

    public void NumberingEnabled(bool value)
    {
        this.StoredNumberingEnabled = value ? (short)1 : (short)0;
        this.NotifyChanged();
    }

    /// <summary>
    /// From here most members expose the raw stored field, sentinel included, and most setters
    /// forward to the notifying setters above.
    /// </summary>
    public Alignment5 TextDirectionValue()
    {
        return this.storedTextDirection;
    }

    public void TextDirection3(Alignment5 value)
    {
        this.TextDirection(value);
    }

    /// <summary>
    /// Color.Empty while the colour is inherited, otherwise the stored colour, whatever index is
    /// set.
    /// </summary>
    public System.Drawing.Color FontColorValue()
    {
        if (!this.HasCustomColor) return this.StoredFontColor;

        return System.Drawing.Color.Empty;
    }

    public void FontColor(System.Drawing.Color value)
    {
        this.FontColor2(value);
    }

    public int Indent()
    {
        return this.StoredIndent;
    }

    public void Indent(int value)
    {
        this.Indent2((short)value);
    }

    public short AlignmentValue()
    {
        return this.StoredAlignment;
    }

    public void Alignment2(short value)
    {
        this.Alignment(value);
    }

    public char BulletCharValue()
    {
        return (char)this.StoredBulletChar;
    }

    public void BulletChar(char value)
    {
        this.BulletChar2(value);
    }

    public short FirstLineIndentValue()
    {
        return this.StoredFirstLineIndent;
    }

    public void FirstLineIndent(short value)
    {
        this.FirstLineIndent2(value);
    }

    public short LeftMargin2()
    {
        return this.StoredLeftMargin;
    }

    public void LeftMargin2(short value)
    {
        this.LeftMargin(value);
    }

    public short LineSpacingPercentValue()
    {
        return this.StoredLineSpacingPercent;
    }

    public void LineSpacingPercent2(short value)
    {
        this.LineSpacingPercent(value);
    }

    public short BaselineValue()
    {
        return this.StoredBaseline;
    }

    public void Baseline(short value)
    {
        this.Baseline2(value);
    }

    public short Offset()
    {
        return this.StoredOffset;
    }

    public void Offset2(short value)
    {
        this.Offset(value);
    }

    internal short Width()
    {
        return this.StoredWidth;
    }

    internal void Width(short value)
    {
        this.Width2(value);
    }

    public short SpaceBefore()
    {
        return this.StoredSpaceBefore;
    }

    /// <summary>
    /// Writes the space-before marker directly, without notifying.
    /// </summary>
    public void SpaceBefore(short value)
    {
        this.StoredSpaceBefore = value;
    }

    /// <summary>
    /// Casts -1 to the enum when no rule is stored.
    /// </summary>
    public LineSpacingKind LineSpacingRuleValue()
    {
        return (LineSpacingKind)this.StoredLineSpacingRule;
    }

    public void LineSpacingRule2(LineSpacingKind value)
    {
        this.LineSpacingRule(value);
    }

    public short SpaceAfter()
    {
        return this.StoredSpaceAfter;
    }

    public void SpaceAfter2(short value)
    {
        this.SpaceAfter(value);
    }

    public short SizeValue()
    {
        return this.StoredSize;
    }

    public void Size2(short value)
    {
        this.Size(value);
    }

    public short BulletEnabledValue()
    {
        return this.StoredBulletEnabled;
    }

    /// <summary>
    /// Writes the raw value, allowing -1 to inherit again, and always notifies.
    /// </summary>
    public void BulletEnabledValue(short value)
    {
        this.StoredBulletEnabled = value;
        this.NotifyChanged();
    }

    public short NumberingEnabledValue()
    {
        return this.StoredNumberingEnabled;
    }

    public void NumberingEnabledValue(short value)
    {
        this.StoredNumberingEnabled = value;
        this.NotifyChanged();
    }

    public RunCollection Runs()
    {
        return this.runs;
    }

    /// <summary>
    /// Concatenates each run's Name() in order; with no runs the result is an empty string.
    /// </summary>
    internal string BuildText()
    {
        string text = "";

        for (int index = 0; index < this.runs.Count; index++)
        {
            text += this.runs.ItemAt(index).Name();
        }

        return text;
    }

    /// <summary>
    /// Replaces every run with one new run holding the value, rather than appending. It throws
    /// ProcessingException if the value contains any of InvalidChars.Chars, and it does not call
    /// NotifyChanged.
    /// </summary>
    internal void AppendText(string value)
    {
        int key = 9;

        if (value.IndexOfAny(InvalidChars.Chars) != -1)
            throw new ProcessingException(Spire.Presentation.Collections.AnimationEffectCollection.b("", key));

        this.Runs().Clear();
        this.Runs().Add(new ShapeStyle4(value, 0));
    }

    public string Text()
    {
        return this.BuildText();
    }

    public void Text(string value)
    {
        this.AppendText(value);
    }

    internal void ReplaceRuns(RunCollection value)
    {
        this.NotifyChanged();
    }

    /// <summary>
    /// Does nothing while the paragraph has no container.
    /// </summary>
    internal void NotifyChanged()
    {
        if (this.Container == null) return;

        this.Container.OnParagraphChanged(this);
    }

    /// <summary>
    /// Only fields still holding a negative sentinel get fixed defaults, so explicit values
    /// survive. Size, spacing, colour and the enable flags are not touched. Each run then applies
    /// its own defaults, and a single notification follows.
    /// </summary>
    internal void ResetDefaults()
    {
        if (this.StoredBulletChar < 0)
            this.StoredBulletChar = 8226;

        if (this.StoredIndent < 0)
            this.StoredIndent = 0;

        if (this.StoredAlignment < 0)
            this.StoredAlignment = 100;

        if (this.StoredLineSpacingPercent < 0)
            this.StoredLineSpacingPercent = 100;

        if (this.StoredFirstLineIndent < 0)
            this.StoredFirstLineIndent = 0;

        if (this.StoredLeftMargin < 0)
            this.StoredLeftMargin = 0;

        if (this.StoredBaseline < 0)
            this.StoredBaseline = 0;

        if (this.StoredOffset < 0)
            this.StoredOffset = 0;

        if (this.StoredWidth < 0)
            this.StoredWidth = 576;

        foreach (ShapeStyle4 run in this.Runs())
        {
            run.ApplyDefaults();
        }

        this.NotifyChanged();
    }

    /// <summary>
    /// Falls back to NullOwner.Instance when detached or when the container has no owner, so
    /// callers can read styles without null checks.
    /// </summary>
    internal IElement2 GetStyle()
    {
        if (this.Container == null) return NullOwner.Instance;

        if (this.Container.Owner == null) return NullOwner.Instance;

        return this.Container.Owner;
    }

    /// <summary>
    /// A detached paragraph reads level 0 of NullOwner instead of its own Level().
    /// </summary>
    internal AttributeValue GetStyleProperties()
    {
        if (this.Container != null)
            return this.GetStyle().LevelStyle(this.Level());

        return NullOwner.Instance.LevelStyle((short)0);
    }

    /// <summary>
    /// Writes the resolved value of each still-inherited field back into it, so later reads no
    /// longer follow the style. The font flags are not included. Indent(...) also sets Italic, and
    /// a non-empty resolved colour sets Underline(true) and makes the colour explicit.
    /// </summary>
    internal void LoadFromStyle()
    {
        if (this.TextDirectionValue() == (Alignment5)(-1))
            this.TextDirection3(this.TextDirection());

        if (this.StoredBulletChar == -1)
            this.StoredBulletChar = (short)this.BulletChar();

        if (this.HasCustomColor)
            this.FontColor(this.FontColor());

        if (this.Indent() == -1)
            this.Indent(this.IndentValue());

        if (this.AlignmentValue() == -1)
            this.Alignment2(this.StyleAlignment());

        // The inner LeftMargin() is the resolving getter, and the outer call is the short setter.
        if (this.LeftMargin2() == -1)
            this.LeftMargin(this.LeftMargin());

        if (this.FirstLineIndentValue() == -1)
            this.FirstLineIndent2(this.StyleFirstLineIndent());

        if (this.LineSpacingPercentValue() == -1)
            this.LineSpacingPercent(this.LineSpacingPercent());
    }
}
