/*
 * Reads and writes the paragraph-level formatting of one paragraph or list-level style, to and
 * from an XML element. The formatting covers spacing, bullet colour, bullet font, bullet kind and
 * numbering, line spacing, tab stops, default run properties, alignment, margins, indents and four
 * on/off text flags. Load fills the fields from an element. Save clears a target element and
 * rebuilds its children and attributes from the same fields, using the same sign and TriState
 * conventions, so values survive a Load followed by a Save. Fields start at sentinels (NaN, -1,
 * TriState.Null, None, UnDefined) meaning "not set", and several Save steps test them before
 * writing. The static tag-name tables are built once and shared by both directions.
 */
using System;
using System.Xml;

using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal partial class ParagraphStyle
{
    /// <summary>
    /// Assigned by Load only when the bullet-font child is "font-family". Save reads it only when
    /// UseBulletFont is True.
    /// </summary>
    internal TextFont BulletFont;
    internal NumberedBulletStyle BulletNumberStyle;
    /// <summary>
    /// Assigned by Load when a colour child is found, and set to an empty ColorFormat when Load
    /// gets null. Save reads it only when UseBulletColor is True.
    /// </summary>
    internal ColorFormat BulletColor;
    /// <summary>
    /// Built from the image reference when the bullet child is "bullet-image". Save may find it
    /// null and then writes only the empty bullet element.
    /// </summary>
    internal PictureShape BulletPicture;

    /// <summary>
    /// Candidate-name lists filled once in the static constructor. Load passes them to the child
    /// lookups, and the position of each name decides nothing except which element is matched.
    /// </summary>
    internal static readonly string[] MarginTagNames;
    internal static readonly string[] IndentTagNames;
    internal static readonly string[] FontTagNames;
    internal static readonly string[] TabTagNames;
    internal static readonly string[] SpacingTagNames;
    internal static readonly string[] SpacingUnitTagNames;
    /// <summary>
    /// The position of each name in these maps is the number cast to the matching enum. Reordering
    /// entries silently changes which style, alignment or tab type a name maps to.
    /// </summary>
    internal static readonly StringIndexMap NumberSchemeNames;
    internal static readonly StringIndexMap FontAlignmentNames;
    internal static readonly StringIndexMap TabAlignmentNames;
    internal static readonly string[] ListLevelTagNames;

    /// <summary>
    /// Derived only from the element's local name by Load and never written by Save. It is -1 when
    /// the name matches neither the first ListLevelTagNames entry nor the prefix test.
    /// </summary>
    internal short LevelIndex = -1;
    /// <summary>
    /// The level read from the "list-style-name" attribute, defaulting to -1. This is the value
    /// GetLevel and SetLevel expose and Save writes back.
    /// </summary>
    internal short LevelValue = -1;
    /// <summary>
    /// Three-way switch shared by Load and Save: Null means no colour element, False means an empty
    /// marker element, and True means BulletColor is written.
    /// </summary>
    internal TriState UseBulletColor = TriState.Null;
    internal TriState UseBulletFont = TriState.Null;
    /// <summary>
    /// NaN means unset. A non-negative value is a percentage, with 100 treated as the default. A
    /// negative value stores the magnitude of the other spacing form, negated, so the sign alone
    /// tells Save which element to write.
    /// </summary>
    internal float LineSpacingPercent = float.NaN;
    internal TextBulletType BulletType = TextBulletType.UnDefined;
    /// <summary>
    /// char.MaxValue marks "no character". The value is only meaningful when BulletType is Symbol.
    /// </summary>
    internal char BulletChar = char.MaxValue;
    internal short BulletStartAt = -1;
    /// <summary>
    /// Never null. Load empties it only when the tab container is present, so a Load without tabs
    /// keeps any stops already held.
    /// </summary>
    internal TabStopCollection TabStops = new TabStopCollection();
    internal TextAlignmentType Alignment = TextAlignmentType.None;
    /// <summary>
    /// Margins and indents use NaN for "not set". Save passes double.NaN as the matching unset
    /// value for each of them.
    /// </summary>
    internal double LeftMargin = double.NaN;
    internal double RightMargin = double.NaN;
    internal double FirstLineIndent = double.NaN;
    internal double Indent = double.NaN;
    internal FontAlignmentType FontAlignment = FontAlignmentType.None;
    internal TriState Bold = TriState.Null;
    internal TriState Italic = TriState.Null;
    internal TriState Underlined = TriState.Null;
    internal TriState Strikethrough = TriState.Null;
    /// <summary>
    /// The sign encodes the unit: GetSpacing returns a negated number for one unit element and a
    /// plain number for the other. SetSpacing reverses this.
    /// </summary>
    internal float LineSpacingPoints = float.NaN;
    internal float SpaceBeforePoints = float.NaN;
    internal float SpaceAfterPoints = float.NaN;
    /// <summary>
    /// Replaced by a fresh instance whenever Load finds the run-properties child, so values from an
    /// earlier Load are not mixed in.
    /// </summary>
    internal DefaultTextRangeProperties DefaultRunProperties = new DefaultTextRangeProperties();

    public ParagraphStyle()
    {
    }

    /// <summary>
    /// Loads at once. Passing null leaves every field at its sentinel except BulletColor.
    /// </summary>
    public ParagraphStyle(XmlElementNode value)
    {
        Load(value);
    }

    internal void Load(XmlElementNode value)
    {
        // On null input, only BulletColor gets a value. This ensures it is not left null, and the
        // level, spacing and flags keep their "not set" defaults.
        if (null == value)
        {
            BulletColor = new ColorFormat(null);
            return;
        }

        // ns is the namespace argument passed to the child lookups that follow.
        var ns = TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 15);

        // Only the first entry of ListLevelTagNames is consulted, and it maps to level 0.
        if (value.LocalName == ListLevelTagNames[0])
        {
            LevelIndex = 0;
        }
        else if (value.LocalName.StartsWith(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 15)))
        {
            // The fifth character of the name is read as a digit by subtracting 48, the code of
            // '0'. For example, '3' (51) gives 3.
            LevelIndex = (short) (value.LocalName[4] -  48);
        }
        else
        {
            LevelIndex = -1;
        }

        LevelValue = (short) value.ᜁ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 15), "list-style-name", -1);

        // The three spacing slots are indexes 0, 1 and 2 into SpacingTagNames. Save writes them in
        // the same order and with the same indexes.
        LineSpacingPoints = GetSpacing(value, 0);
        SpaceBeforePoints = GetSpacing(value, 1);
        SpaceAfterPoints = GetSpacing(value, 2);

        // The first matching colour child decides the TriState. A missing child gives Null, the
        // name in the first comparison gives False, and any other matched name gives True and
        // reads the colour.
        var cdata = value.ᜂ(MarginTagNames, ns);
        if (cdata == null)
        {
            UseBulletColor = TriState.Null;
        }
        else if (cdata.LocalName == TextLineFormatCollection.b("\u0B8A\u0B93\u0B98\u0B93\u0B8E\u0B92\u0B87", 15))
        {
            UseBulletColor = TriState.False;
        }
        else
        {
            UseBulletColor = TriState.True;
            BulletColor = ColorFormat.ᜀ(cdata, null);
        }

        // Same three-way reading for the bullet font. Here only "font-family" yields True and
        // loads BulletFont; any other matched name yields False.
        cdata = value.ᜂ(TabTagNames, ns);
        if (cdata == null)
        {
            UseBulletFont = TriState.Null;
        }
        else if (cdata.LocalName == "font-family")
        {
            UseBulletFont = TriState.True;
            BulletFont = ((BulletFontElement) (XmlNode) cdata).ᜀ();
        }
        else
        {
            UseBulletFont = TriState.False;
        }

        // Line spacing is read in one of two forms. One form gives a percentage with a default of
        // 100. The other is stored negated with a default of 10, so a size of 14 becomes -14. Any
        // other matched name counts as the 100 default.
        cdata = value.ᜂ(IndentTagNames, ns);
        if (cdata == null)
        {
            LineSpacingPercent = float.NaN;
        }
        else if (cdata.LocalName == TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8E\u0B8D\u0B88\u0B8A\u0B87", 15))
        {
            LineSpacingPercent = cdata.ᜃ(TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8E\u0B8D\u0B88\u0B8A\u0B87", 15), "size", 100f);
        }
        else if (cdata.LocalName == TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B91\u0B87\u0B92", 15))
        {
            LineSpacingPercent = -cdata.ᜀ(TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B91\u0B87\u0B92", 15), "size", 10f);
        }
        else
        {
            LineSpacingPercent = 100f;
        }

        // The bullet kind. When the matched element has none of the four handled names, no branch
        // runs and BulletType, along with its related fields, keeps its earlier value.
        cdata = value.ᜂ(FontTagNames, ns);
        if (cdata == null)
        {
            BulletType = TextBulletType.UnDefined;
        }
        else if (cdata.LocalName == TextLineFormatCollection.b("\u0B88\u0B88\u0B94\u0B94\u0B93\u0B9C\u0B87", 15))
        {
            BulletType = TextBulletType.None;
        }
        else if (cdata.LocalName == "bullet-char")
        {
            BulletType = TextBulletType.Symbol;
            // Only the first character of the attribute value is kept. An empty value would throw
            // IndexOutOfRangeException at [0].
            BulletChar = cdata.ᜂ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 15), "bullet-char", TextLineFormatCollection.b("\u0B88\u0B88\u0B94\u0B94\u0B93\u0B9C\u0B87", 15))[0];
        }
        else if (cdata.LocalName == "num-format")
        {
            BulletType = TextBulletType.Numbered;
            // The index of the "num-format" value in NumberSchemeNames is narrowed through sbyte
            // and then cast to NumberedBulletStyle.
            BulletNumberStyle = (NumberedBulletStyle) (sbyte) cdata.ᜀ(NumberSchemeNames, TextLineFormatCollection.b("\u0B8A\u0B93\u0B8A\u0B98\u0B9D\u0B87", 15), "num-format", "num-format");
            // The start-value defaults to -1 when absent, which Save treats as the unset value.
            BulletStartAt = (short) cdata.ᜁ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 15), "start-value", -1);
        }
        else if (cdata.LocalName == "bullet-image")
        {
            BulletType = TextBulletType.Picture;

            // The image reference is read from the bullet element and handed to a new PictureShape
            // with no owner.
            var href = cdata.ᜀ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 15), ns);

            BulletPicture = new PictureShape(href, null);
        }

        // Only element children with the expected tab name are kept; text nodes and other elements
        // are skipped. Each tab's position defaults to 0.0 and its alignment index defaults to 0.
        var tabs = value.ᜀ(TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B91\u0B87\u0B92", 15), ns);
        if (tabs != null)
        {
            TabStops.Clear();
            foreach (XmlNode node in tabs)
            {
                var tabStop = node as XmlElementNode;
                if (tabStop == null || tabStop.LocalName != TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8E\u0B8D\u0B88\u0B8A\u0B87", 15))
                    continue;

                var tabPosition = tabStop.ᜀ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 15), "position", 0.0);
                TabStops.Append(new TabStop(tabPosition, (TabAlignmentType) tabStop.ᜀ(TabAlignmentNames, TextLineFormatCollection.b("\u0B8A\u0B93\u0B8A\u0B98\u0B9D\u0B87", 15), "type", 0)));
            }
        }

        // When the run-properties child is present, a new DefaultTextRangeProperties is created
        // and passed with that child to ParagraphList.ᜀ.
        cdata = value.ᜀ(TextLineFormatCollection.b("\u0B8A\u0B93\u0B98\u0B93\u0B8E\u0B92\u0B87", 15), ns);
        if (cdata != null)
        {
            DefaultRunProperties = new DefaultTextRangeProperties();
            ParagraphList.ᜀ(cdata, DefaultRunProperties);
        }

        // A missing attribute gives None, the four known words give their alignment, and any other
        // string falls back to Left.
        var align = value.ᜂ(TextLineFormatCollection.b("\u0B8A\u0B93\u0B8A\u0B98\u0B9D\u0B87", 15), "attribute", (string) null);
        if (align == null)
        {
            Alignment = TextAlignmentType.None;
        }
        else if (align == "center")
        {
            Alignment = TextAlignmentType.Center;
        }
        else if (align == "left")
        {
            Alignment = TextAlignmentType.Left;
        }
        else if (align == "right")
        {
            Alignment = TextAlignmentType.Right;
        }
        else if (align == "justify")
        {
            Alignment = TextAlignmentType.Justify;
        }
        else
        {
            Alignment = TextAlignmentType.Left;
        }

        // Margins and indents default to NaN when their attributes are missing, matching the
        // fields' unset state.
        LeftMargin = value.ᜀ(TextLineFormatCollection.b("\u0B8A\u0B93\u0B8A\u0B98\u0B9D\u0B87", 15), "", double.NaN);
        RightMargin = value.ᜀ(TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B91\u0B87\u0B92", 15), "", double.NaN);
        FirstLineIndent = value.ᜀ(TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B91\u0B87\u0B92", 15), "", double.NaN);
        Indent = value.ᜀ(TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B91\u0B87\u0B92", 15), "", double.NaN);
        // The vertical-pos value is looked up in FontAlignmentNames. Its index, or -1 when absent,
        // is cast to FontAlignmentType.
        FontAlignment = (FontAlignmentType) value.ᜀ(FontAlignmentNames, TextLineFormatCollection.b("\u0B8A\u0B93\u0B8A\u0B98\u0B9D\u0B87", 15), "vertical-pos", -1);
        // The four text flags are read as TriState, so an absent attribute stays distinguishable
        // from an explicit false.
        Bold = value.ᜄ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 15), "attribute");
        Italic = value.ᜄ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 15), "");
        Underlined = value.ᜄ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 15), "attribute");
        Strikethrough = value.ᜄ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 15), "attribute");
    }

    internal void Save(XmlElementNode value)
    {
        // The target is emptied first because every step below appends. Without this step, a
        // second Save into the same element would duplicate children.
        value.RemoveAll();
        // str is the namespace passed when each child element is created.
        var str = TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 4);

        // Slots still NaN produce no element, because SetSpacing returns before creating one.
        SetSpacing(value, 0, LineSpacingPoints);
        SetSpacing(value, 1, SpaceBeforePoints);
        SetSpacing(value, 2, SpaceAfterPoints);

        if (UseBulletColor == TriState.True)
        {
            // The colour is written only when its type differs from ColorTypeConstants.ᜀ.
            // Otherwise a True state writes nothing.
            if (BulletColor.ColorTypePptx != ColorTypeConstants.ᜀ)
                BulletColor.ᜀ(value, TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 4), true);
        }
        else if (UseBulletColor == TriState.False)
        {
            // False is kept as an empty marker element, so Load can read it back as False rather
            // than Null.
            value.ᜇ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 4), str);
        }

        // The element is chosen from the sign and value. For example, 150 selects the percentage
        // element with size 150, -12 selects the other element with size 12, and exactly 100 keeps
        // the default name and writes no size.
        if (float.IsNaN(LineSpacingPercent) == false)
        {
            var name = TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B91\u0B87\u0B92", 4);
            if (LineSpacingPercent >= 0f && LineSpacingPercent != 100f)
                name = TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8E\u0B8D\u0B88\u0B8A\u0B87", 4);
            else if (LineSpacingPercent < 0f)
                name = TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8A\u0B93\u0B8A", 4);

            var spacing = value.ᜇ(name, str);
            if (LineSpacingPercent != 100f)
            {
                // Positive values are passed with the bounds 25 and 400. Negative values are
                // passed as their magnitude with the bounds 1 and 1000.
                if (LineSpacingPercent > 0f)
                    spacing.ᜁ(TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8E\u0B8D\u0B88\u0B8A\u0B87", 4), "size", ErrorLogger.ᜀ(LineSpacingPercent, 25f, 400f));
                else if (LineSpacingPercent < 0f)
                    spacing.ᜂ(TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B91\u0B87\u0B92", 4), "size", ErrorLogger.ᜀ(-LineSpacingPercent, 1f, 1000f));
            }
        }

        // Mirrors Load: True writes the font into a BulletFontElement child, False writes an empty
        // child, and Null writes nothing.
        if (UseBulletFont == TriState.True)
        {
            var textFont = (BulletFontElement) (XmlNode) value.ᜇ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 4), str);
            textFont.ᜀ(BulletFont);
        }
        else if (UseBulletFont == TriState.False)
        {
            value.ᜇ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 4), str);
        }

        // UnDefined writes no bullet element at all, which keeps it distinct from None.
        if (BulletType != TextBulletType.UnDefined)
        {
            switch (BulletType)
            {
                case TextBulletType.None:
                value.ᜇ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 4), str);
                break;
                case TextBulletType.Symbol:
                var element = value.ᜇ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 4), str);
                // The single bullet character is stored as a one-character string, which Load
                // reads back with [0].
                element.SetAttribute(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 4), BulletChar.ToString());
                break;
                case TextBulletType.Numbered:
                element = value.ᜇ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 4), str);
                // The enum's integer value indexes NumberSchemeNames to pick the written name.
                // This relies on the same table order Load used.
                element.ᜁ(NumberSchemeNames, TextLineFormatCollection.b("\u0B8E\u0B93\u0B90\u0B98\u0B87", 4), "num-format", (int) BulletNumberStyle);
                // -1 is passed alongside BulletStartAt as the unset value from Load.
                element.ᜀ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 4), "start-value", BulletStartAt, -1);
                break;
                case TextBulletType.Picture:
                element = value.ᜇ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 4), str);
                // The picture element is created even when BulletPicture is null, and is only
                // filled when a picture exists.
                if (BulletPicture != null)
                {
                    BulletPicture.ᜀ(element, TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 4));
                }
                break;
            }
        }

        // One container holds one child per tab stop, written in collection order with position
        // and alignment index.
        if (TabStops.Count > 0)
        {
            var paragraphs = value.ᜇ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 4), str);
            for (var i = 0; i < TabStops.Count; i++)
            {
                var tabNode = paragraphs.ᜇ(TextLineFormatCollection.b("\u0B88\u0B87\u0B9E\u0B94\u0B88", 4), str);
                tabNode.ᜁ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 4), "position", TabStops[i].Position);
                tabNode.ᜁ(TabAlignmentNames, TextLineFormatCollection.b("\u0B8E\u0B93\u0B90\u0B98\u0B87", 4), "type", (int) TabStops[i].Alignment);
            }
        }

        if (DefaultRunProperties != null)
        {
            // The default run properties are passed to ParagraphList.ᜀ together with the target
            // element.
            ParagraphList.ᜀ(DefaultRunProperties, value, TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 4), false);
        }

        // Margins and the plain indent are passed with bounds 0 and 4032, while the first-line
        // indent allows -4032 to 4032. The level is passed with -1 and 8, and each call also
        // passes its unset value.
        value.ᜀ(TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B91\u0B87\u0B92", 4), TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B91\u0B87\u0B92", 4), ErrorLogger.ᜀ(LeftMargin, 0d, 4032d), double.NaN);
        value.ᜀ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 4), TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B91\u0B87\u0B92", 4), ErrorLogger.ᜀ(RightMargin, 0d, 4032d), double.NaN);
        value.ᜀ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 4), TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8A\u0B93\u0B8A", 4), ErrorLogger.ᜀ((int) LevelValue, -1, 8), -1);
        value.ᜀ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 4), TextLineFormatCollection.b("\u0B8A\u0B93\u0B98\u0B93\u0B92\u0B90", 4), ErrorLogger.ᜀ(FirstLineIndent, -4032d, 4032d), double.NaN);

        // None leaves alignment null, which is passed as the attribute value.
        string alignment = null;
        switch (Alignment)
        {
            case TextAlignmentType.None:
            break;
            case TextAlignmentType.Left:
            alignment = TextLineFormatCollection.b("\u0B88\u0B98\u0B9B\u0B93\u0B8D\u0B98\u0B92\u0B90", 4);
            break;
            case TextAlignmentType.Center:
            alignment = TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B93\u0B9C\u0B98\u0B8B\u0B93", 4);
            break;
            case TextAlignmentType.Right:
            alignment = TextLineFormatCollection.b("\u0B8A\u0B93\u0B98\u0B93\u0B9A\u0B87\u0B90", 4);
                break;
            case TextAlignmentType.Justify:
            alignment = TextLineFormatCollection.b("\u0B8E\u0B8D\u0B88\u0B94\u0B98\u0B92", 4);
            break;
        }

        value.ᜁ(TextLineFormatCollection.b("\u0B8A\u0B93\u0B8A\u0B98\u0B9D\u0B87", 4), "attribute", alignment);
        value.ᜀ(TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B91\u0B87\u0B92", 4), "", ErrorLogger.ᜀ(Indent, 0d, 4032d), double.NaN);
        // The enum value indexes FontAlignmentNames, with -1 as the unset value that Load also
        // defaults to.
        value.ᜀ(FontAlignmentNames, TextLineFormatCollection.b("\u0B8A\u0B93\u0B8A\u0B98\u0B9D\u0B87", 4), "vertical-pos", (int) FontAlignment, -1);

        // Each flag is written as a TriState, so Null can be told apart from False when read back.
        value.ᜁ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 4), "font-style", Bold);
        value.ᜁ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 4), "text-outline", Italic);
        value.ᜁ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 4), "font-weight", Underlined);
        value.ᜁ(TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 4), "font-variant", Strikethrough);
    }

    /// <summary>
    /// Returns LevelValue. LevelIndex, derived from the element name, is neither read nor changed
    /// here.
    /// </summary>
    public short GetLevel()
    {
        return LevelValue;
    }

    public void SetLevel(short value)
    {
        LevelValue = value;
    }

    /// <summary>
    /// Returns NaN when the slot's element is missing. Otherwise the unit child decides the sign:
    /// the first unit form returns its size negated (default 12, so a missing size gives -12), and
    /// the other returns its size as is (default 100).
    /// </summary>
    private float GetSpacing(XmlElementNode cdata, int index)
    {
        var node = cdata.ᜀ(SpacingTagNames[index], cdata.NamespaceURI);
        if (node == null)
            return float.NaN;

        var unit = node.ᜂ(SpacingUnitTagNames, TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8E\u0B8D\u0B88\u0B8A\u0B87", 1));
        if (unit.LocalName == TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B91\u0B87\u0B92", 1))
            return -unit.ᜀ(TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8E\u0B8D\u0B88\u0B8A\u0B87", 1), "font-size", 12f);

        return unit.ᜃ(TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8E\u0B8D\u0B88\u0B8A\u0B87", 1), "font-size", 100f);
    }

    /// <summary>
    /// The inverse of GetSpacing. NaN writes nothing, a negative value writes its magnitude under
    /// the first unit form, and zero or a positive value writes it under the other form.
    /// </summary>
    private void SetSpacing(XmlElementNode cdata, int index, float val)
    {
        if (float.IsNaN(val))
            return;

        // The slot element is created in the target's own namespace, just as GetSpacing looks it
        // up in the source's.
        var node = cdata.ᜇ(SpacingTagNames[index], cdata.NamespaceURI);

        if (val < 0)
        {
            node.ᜇ(TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B91\u0B87\u0B92", 2), TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B91\u0B87\u0B92", 2)).ᜂ(TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8E\u0B8D\u0B88\u0B8A\u0B87", 2), "font-size", -val);
        }
        else
        {
            node.ᜇ(TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B91\u0B87\u0B92", 2), TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8E\u0B8D\u0B88\u0B8A\u0B87", 2)).ᜁ(TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8E\u0B8D\u0B88\u0B8A\u0B87", 2), "font-size", val);
        }
    }

    /// <summary>
    /// Runs once before any Load or Save, so the tables are ready for both. SpacingTagNames needs
    /// exactly three entries, because the spacing helpers index it with 0 to 2.
    /// </summary>
    static ParagraphStyle()
    {
        MarginTagNames = new string[] { TextLineFormatCollection.b("\u0B88\u0B88\u0B94\u0B94\u0B93\u0B9C\u0B87", 15), TextLineFormatCollection.b("\u0B8A\u0B93\u0B98\u0B93\u0B8E\u0B92\u0B87", 15) };
        IndentTagNames = new string[]
        {
            TextLineFormatCollection.b("\u0B88\u0B88\u0B94\u0B94\u0B93\u0B9C\u0B87", 15),
            TextLineFormatCollection.b("\u0B8A\u0B93\u0B98\u0B93\u0B8E\u0B92\u0B87", 15),
            TextLineFormatCollection.b("\u0B8E\u0B93\u0B90\u0B98\u0B87", 15)
        };
        FontTagNames = new string[]
        {
            TextLineFormatCollection.b("\u0B88\u0B88\u0B94\u0B94\u0B93\u0B9C\u0B87", 15),
            TextLineFormatCollection.b("\u0B8A\u0B93\u0B98\u0B93\u0B8E\u0B92\u0B87", 15),
            TextLineFormatCollection.b("\u0B8E\u0B93\u0B90\u0B98\u0B87", 15),
            TextLineFormatCollection.b("\u0B88\u0B93\u0B9E\u0B88\u0B87\u0B9A", 15)
        };
        TabTagNames = new string[] { TextLineFormatCollection.b("\u0B88\u0B88\u0B94\u0B94\u0B93\u0B9C\u0B87", 15), TextLineFormatCollection.b("\u0B8A\u0B93\u0B98\u0B93\u0B8E\u0B92\u0B87", 15) };
        SpacingTagNames = new string[]
        {
            TextLineFormatCollection.b("\u0B88\u0B88\u0B94\u0B94\u0B93\u0B9C\u0B87", 15),
            TextLineFormatCollection.b("\u0B8A\u0B93\u0B98\u0B93\u0B8E\u0B92\u0B87", 15),
            TextLineFormatCollection.b("\u0B8E\u0B93\u0B90\u0B98\u0B87", 15)
        };
        SpacingUnitTagNames = new string[] { TextLineFormatCollection.b("\u0B88\u0B88\u0B94\u0B94\u0B93\u0B9C\u0B87", 15), TextLineFormatCollection.b("\u0B8A\u0B93\u0B98\u0B93\u0B8E\u0B92\u0B87", 15) };
        // The entry order defines NumberedBulletStyle: Load casts the found index to the enum, and
        // Save uses the enum's integer as the index.
        NumberSchemeNames = new StringIndexMap(new string[]
            {
                TextLineFormatCollection.b("\u0B87\u0B88\u0B8A\u0B98\u0B9B\u0B93\u0B8D\u0B88\u0B87", 15),
                TextLineFormatCollection.b("\u0B8A\u0B93\u0B8A\u0B98\u0B9D\u0B87", 15),
                TextLineFormatCollection.b("\u0B8A\u0B93\u0B94\u0B93\u0B92\u0B87", 15),
                TextLineFormatCollection.b("\u0B8A\u0B93\u0B98\u0B93\u0B8E\u0B8D\u0B98\u0B94\u0B8D", 15),
                TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8D\u0B88", 15),
                TextLineFormatCollection.b("\u0B9A\u0B87\u0B9C\u0B87\u0B92\u0B87", 15),
                TextLineFormatCollection.b("\u0B9A\u0B99\u0B88\u0B98\u0B87", 15),
                TextLineFormatCollection.b("\u0B90\u0B93\u0B98\u0B93\u0B9C\u0B87", 15),
                TextLineFormatCollection.b("\u0B88\u0B87\u0B98\u0B93\u0B8E\u0B8D", 15),
                TextLineFormatCollection.b("\u0B8E\u0B98\u0B8E\u0B98\u0B93\u0B9B\u0B93\u0B8D", 15),
                TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8E\u0B98\u0B93\u0B9B\u0B93\u0B8D", 15),
                TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8E\u0B98\u0B93\u0B9B\u0B93\u0B8D\u0B8E\u0B98\u0B92", 15),
                TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8E\u0B98\u0B93\u0B9B\u0B93\u0B8D\u0B8E\u0B98\u0B92\u0B98\u0B8A", 15),
                TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8E\u0B98\u0B93\u0B9B\u0B93\u0B8D\u0B8E\u0B98\u0B92\u0B98\u0B8A\u0B8E\u0B98\u0B9B", 15),
                TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8E\u0B98\u0B93\u0B9B\u0B93\u0B8D\u0B8E\u0B98\u0B92\u0B98\u0B8A\u0B8E\u0B98\u0B9B\u0B98\u0B87", 15),
                TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8E\u0B98\u0B93\u0B9B\u0B93\u0B8D\u0B88\u0B87\u0B9A\u0B98\u0B9D\u0B93", 15),
                TextLineFormatCollection.b("\u0B9A\u0B99\u0B88\u0B98\u0B98\u0B9B\u0B93", 15),
                TextLineFormatCollection.b("\u0B88\u0B98\u0B9B\u0B8D\u0B98\u0B98\u0B9B\u0B93", 15),
                TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8E\u0B98\u0B93\u0B9B\u0B93\u0B8D\u0B8E\u0B98\u0B92\u0B98\u0B8A\u0B8E\u0B98\u0B9B\u0B98\u0B95", 15),
                TextLineFormatCollection.b("\u0B9A\u0B8A\u0B98\u0B9B\u0B98\u0B9B\u0B98\u0B8B", 15),
                TextLineFormatCollection.b("\u0B98\u0B94\u0B94\u0B95", 15),
                TextLineFormatCollection.b("\u0B8A\u0B92\u0B9B\u0B93\u0B9A\u0B94", 15),
                TextLineFormatCollection.b("\u0B9E\u0B92\u0B9B\u0B93\u0B9A\u0B94", 15),
                TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8E\u0B98\u0B93\u0B9B\u0B93\u0B8D\u0B8E\u0B98\u0B92\u0B9E\u0B98\u0B8B\u0B98\u0B92\u0B98\u0B93\u0B8D\u0B8E\u0B98\u0B9B", 15),
                TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8E\u0B98\u0B93\u0B9B\u0B93\u0B8D\u0B8E\u0B98\u0B92\u0B9B\u0B98\u0B8A\u0B93\u0B90", 15),
                TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8E\u0B98\u0B93\u0B9B\u0B93\u0B8D\u0B8E\u0B98\u0B92\u0B9A\u0B8A\u0B98\u0B9B\u0B93\u0B9A\u0B94", 15),
                TextLineFormatCollection.b("\u0B97\u0B93\u0B9C\u0B94", 15),
                TextLineFormatCollection.b("\u0B9A\u0B98\u0B9A\u0B98\u0B99", 15),
                TextLineFormatCollection.b("\u0B8A\u0B8D\u0B8E\u0B98\u0B98", 15),
                TextLineFormatCollection.b("\u0B8A\u0B99", 15),
                TextLineFormatCollection.b("\u0B8A\u0B8E\u0B98\u0B9B", 15),
                TextLineFormatCollection.b("\u0B9A\u0B94\u0B94\u0B94\u0B9B", 15),
                TextLineFormatCollection.b("\u0B9C\u0B94\u0B98\u0B93\u0B8D", 15),
                TextLineFormatCollection.b("\u0B88\u0B87\u0B98\u0B93\u0B8E\u0B8D\u0B8E\u0B98\u0B9B", 15),
                TextLineFormatCollection.b("\u0B9C\u0B98\u0B90\u0B93\u0B9E\u0B94", 15),
                TextLineFormatCollection.b("\u0B9C\u0B98\u0B90\u0B93\u0B8D", 15),
                TextLineFormatCollection.b("\u0B87\u0B87\u0B8E\u0B9B\u0B98", 15),
                TextLineFormatCollection.b("\u0B87\u0B8A", 15),
                TextLineFormatCollection.b("\u0B87\u0B8E\u0B8A", 15),
                TextLineFormatCollection.b("\u0B8A\u0B92\u0B9B\u0B87\u0B9B", 15),
                TextLineFormatCollection.b("\u0B91\u0B90\u0B87\u0B9B\u0B98", 15)
            });
        // The entry order defines FontAlignmentType and TabAlignmentType in the same index-to-enum
        // way.
        FontAlignmentNames = new StringIndexMap(new string[] { TextLineFormatCollection.b("\u0B8A\u0B8E\u0B98\u0B9B\u0B91", 15), TextLineFormatCollection.b("\u0B8A\u0B98\u0B8E\u0B98\u0B9B\u0B91", 15), TextLineFormatCollection.b("\u0B8A\u0B93\u0B8E\u0B8F\u0B98", 15), TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B8F\u0B98", 15), TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B91\u0B87\u0B92", 15) });
        TabAlignmentNames = new StringIndexMap(new string[] { TextLineFormatCollection.b("\u0B93\u0B8E\u0B92", 15), TextLineFormatCollection.b("\u0B8E\u0B98\u0B8A\u0B87", 15), TextLineFormatCollection.b("\u0B8A\u0B93\u0B9A\u0B87\u0B90", 15), TextLineFormatCollection.b("\u0B8E\u0B8D\u0B98\u0B9A\u0B98\u0B93\u0B8D", 15) });
        // Load compares only the first entry of this table with the element name.
        ListLevelTagNames = new string[] { TextLineFormatCollection.b("\u0B88\u0B88\u0B94\u0B94\u0B93\u0B9C\u0B87", 15), TextLineFormatCollection.b("\u0B93\u0B8E\u0B92", 15), TextLineFormatCollection.b("\u0B8A\u0B93\u0B98\u0B93\u0B8E\u0B8D\u0B8E\u0B98\u0B97\u0B8E", 15), TextLineFormatCollection.b("\u0B9A\u0B9B\u0B87\u0B8D", 15), TextLineFormatCollection.b("\u0B9A\u0B87\u0B90\u0B90\u0B9B\u0B98\u0B9A\u0B87", 15), TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B9A\u0B98\u0B8E\u0B98\u0B97\u0B8E", 15), TextLineFormatCollection.b("\u0B8E\u0B98\u0B9B\u0B87\u0B98\u0B9B\u0B93\u0B8E\u0B8D", 15), TextLineFormatCollection.b("\u0B8A\u0B99\u0B95\u0B8A\u0B98\u0B9A\u0B87", 15), TextLineFormatCollection.b("\u0B8E\u0B98\u0B8A\u0B92\u0B9A\u0B87", 15), TextLineFormatCollection.b("\u0B8A\u0B93\u0B98\u0B93\u0B8E\u0B8D", 15), TextLineFormatCollection.b("\u0B8A\u0B99\u0B95\u0B8A\u0B98\u0B9A\u0B87\u0B8A", 15) };
    }
}
