/*
 * Holds one paragraph's formatting and converts it to and from an XML element: line and paragraph
 * spacing, bullet colour, font, size and kind, tab stops, default run properties, margins, indent,
 * alignment and the bold, italic, underline and strike states. ReadProperties fills the fields
 * from an element, and WriteProperties clears an element and writes back only the fields holding a
 * set value. An unset value is marked by a sentinel: NaN for floating fields, -1 for the short
 * fields, TriState.Null, TextBulletType.UnDefined or the None members. Both directions share the
 * static name tables built in the static constructor, and spacing and bullet size share one sign
 * rule: non-negative is a percentage, negative is a point value with its sign flipped.
 */
using System;
using System.Xml;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;
using Spire.Presentation;
/// <summary>
/// Instances carry no owner or slide; every ColorFormat and PictureShape created here is given a
/// null IActiveSlide.
/// </summary>
internal class ParagraphProperties3
{
    // Fields
    internal TextFont BulletFont;
    /// <summary>
    /// Set only for numbered bullets, from the integer that NumberingSchemes returns for the type
    /// attribute, cast to the enum.
    /// </summary>
    internal NumberedBulletStyle NumberingStyle;
    /// <summary>
    /// WriteProperties reads this only when BulletColorState is True, and writes it only when its
    /// ColorTypePptx is not None.
    /// </summary>
    internal ColorFormat BulletColor;
    /// <summary>
    /// Assigned when a picture bullet is read; WriteProperties embeds it only when it is not null.
    /// </summary>
    internal PictureShape BulletPicture;
    /// <summary>
    /// The string arrays are passed whole to the child lookup in ReadProperties, which returns one
    /// matching child or null.
    /// </summary>
    internal static readonly string[] BulletColorNames;
    internal static readonly string[] BulletSizeNames;
    internal static readonly string[] BulletTypeNames;
    internal static readonly string[] BulletFontNames;
    /// <summary>
    /// Indexed by spacing kind: 0 for line spacing, 1 for space before, 2 for space after, matching
    /// the calls in ReadProperties and WriteProperties.
    /// </summary>
    internal static readonly string[] SpacingNames;
    internal static readonly string[] SpacingValueNames;
    /// <summary>
    /// Each NamedIndexList turns an attribute string into an integer on read and back on write, and
    /// the integer is cast to or from an enum.
    /// </summary>
    internal static readonly NamedIndexList NumberingSchemes;
    internal static readonly NamedIndexList FontAlignmentNames;
    internal static readonly NamedIndexList TabAlignmentNames;
    /// <summary>
    /// ReadProperties compares the element name only with entry 0.
    /// </summary>
    internal static readonly string[] LevelElementNames;
    /// <summary>
    /// 0 when the element name equals LevelElementNames[0]; otherwise the digit in the fifth
    /// character of the name, so a name whose fifth character is '3' gives 3.
    /// </summary>
    internal short LevelIndex = -1;
    /// <summary>
    /// Read from the lvl attribute, -1 when absent; exposed through Indent, and clamped to the
    /// range -1 to 8 only when written.
    /// </summary>
    internal short Level = -1;
    internal TriState BulletColorState = TriState.Null;
    internal TriState BulletFontState = TriState.Null;
    /// <summary>
    /// NaN when unset; a positive value is a percentage (100 is the default size), a negative value
    /// is points with the sign flipped, so 14 points is stored as -14.
    /// </summary>
    internal float BulletSize = float.NaN;
    internal TextBulletType BulletType = TextBulletType.UnDefined;
    internal char BulletChar = '\uffff';
    internal short NumberingStartAt = -1;
    /// <summary>
    /// Replaced in place: ReadProperties clears and refills it only when a tab list child is
    /// present, otherwise earlier stops remain.
    /// </summary>
    internal TabStopCollection TabStops = new TabStopCollection();
    internal TextAlignmentType Alignment = TextAlignmentType.None;
    /// <summary>
    /// NaN means the attribute is left out on write; set values are written with bounds 0 and 4032.
    /// </summary>
    internal double MarginLeft = double.NaN;
    internal double MarginRight = double.NaN;
    internal double FirstLineIndent = double.NaN;
    internal double DefaultTabSize = double.NaN;
    internal FontAlignmentType FontAlignment = FontAlignmentType.None;
    internal TriState BoldState = TriState.Null;
    internal TriState ItalicState = TriState.Null;
    internal TriState UnderlineState = TriState.Null;
    internal TriState StrikeState = TriState.Null;
    /// <summary>
    /// Same sign rule as BulletSize: 150 means a 150 percentage, -18 means 18 points.
    /// </summary>
    internal float LineSpacing = float.NaN, SpaceBefore = float.NaN, SpaceAfter = float.NaN;
    /// <summary>
    /// Starts non-null, so WriteProperties passes it on even when no defRPr child was ever read.
    /// </summary>
    internal DefaultTextRangeProperties DefaultTextProperties = new DefaultTextRangeProperties();

    // Methods
    public ParagraphProperties3()
    {
    }

    /// <summary>
    /// Reads the element at once; a null element leaves every field at its sentinel apart from
    /// BulletColor.
    /// </summary>
    public ParagraphProperties3(ElementNode element)
    {
        this.ReadProperties(element);
    }

    /// <summary>
    ///     <para>Prepare this instance by reading all relevant data from the given element.</para>
    /// </summary>
    /// <param name="element">The element to inspect.</param>
    internal void ReadProperties(ElementNode element)
    {
        // With no element, only BulletColor gets a value, so WriteProperties can still dereference
        // it if BulletColorState is later set to True.
        if (element == null)
        {
            this.BulletColor = new ColorFormat((IActiveSlide)null);
            return;
        }

        string ns = XmlNamespaces.A;
        if (element.LocalName == ParagraphProperties3.LevelElementNames[0])
            this.LevelIndex = 0;
        else if (element.LocalName.StartsWith(""))
            this.LevelIndex = (short)(element.LocalName[4] - '0');
        else
            this.LevelIndex = -1;

        // Spacing is read in kind order 0, 1, 2, matching SpacingNames.
        this.Level = (short)element.dcg("lvl", "", -1);
        this.LineSpacing = this.ReadSpacing(element, 0);
        this.SpaceBefore = this.ReadSpacing(element, 1);
        this.SpaceAfter = this.ReadSpacing(element, 2);

        // Three outcomes: no matching child gives Null, a child named "" gives False without
        // touching BulletColor, and any other match parses the colour and gives True.
        ElementNode child = element.__nd4735e3a265e16eee03f5971(ParagraphProperties3.BulletColorNames, ns);
        if (child == null)
        {
            this.BulletColorState = TriState.Null;
        }
        else if (child.LocalName == "")
        {
            this.BulletColorState = TriState.False;
        }
        else
        {
            this.BulletColorState = TriState.True;
            this.BulletColor = ColorFormat.bezw(child, (IActiveSlide)null);
        }

        // Here the child named "" gives True and loads a font, while any other matching child
        // gives False.
        child = element.__nd4735e3a265e16eee03f5971(ParagraphProperties3.BulletFontNames, ns);
        if (child == null)
        {
            this.BulletFontState = TriState.Null;
        }
        else if (child.LocalName == "")
        {
            this.BulletFontState = TriState.True;
            // A child that is not already a PrefixedElement is rebuilt as one with the same
            // prefix, name, namespace and attributes before agpu is called on it.
            PrefixedElement font = child as PrefixedElement;
            if (font == null)
            {
                font = new PrefixedElement(child.Prefix, child.LocalName, child.NamespaceURI, child.dcf());
                foreach (XmlAttribute attribute in child.Attributes)
                {
                    font.SetAttribute(attribute.LocalName, attribute.NamespaceURI, attribute.Value);
                }
                font.__n4b227777d4dd1fc61c6f884f();
            }
            this.BulletFont = font.agpu();
        }
        else
        {
            this.BulletFontState = TriState.False;
        }

        // A percentage child defaults to 100, a points child defaults to 10 and is stored negated
        // as -10, and any other matching child gives 100.
        child = element.__nd4735e3a265e16eee03f5971(ParagraphProperties3.BulletSizeNames, ns);
        if (child == null)
            this.BulletSize = float.NaN;
        else if (child.LocalName == "spcPct")
            this.BulletSize = child.dch("val", "", 100f);
        else if (child.LocalName == "spcPts")
            this.BulletSize = -child.dcg("val", "", 10f);
        else
            this.BulletSize = 100f;

        // A matched child whose name fits none of the branches below leaves BulletType at whatever
        // value it already held.
        child = element.__nd4735e3a265e16eee03f5971(ParagraphProperties3.BulletTypeNames, ns);
        if (child == null)
        {
            this.BulletType = TextBulletType.UnDefined;
        }
        else if (child.LocalName == "buNone")
        {
            this.BulletType = TextBulletType.None;
        }
        else if (child.LocalName == "buChar")
        {
            this.BulletType = TextBulletType.Symbol;
            // Only the first character of the attribute value is kept, so the value has to be
            // non-empty.
            this.BulletChar = child.dcg(XmlNamespaces.Bullets, "", "")[0];
        }
        else if (child.LocalName == "buAutoNum")
        {
            this.BulletType = TextBulletType.Numbered;
            this.NumberingStyle = (NumberedBulletStyle)child.dcg(ParagraphProperties3.NumberingSchemes, "type", "", "");
            // -1 is kept when startAt is absent, and WriteProperties treats -1 as its default.
            this.NumberingStartAt = (short)child.dcg("startAt", "", -1);
        }
        else if (child.LocalName == "")
        {
            this.BulletType = TextBulletType.Picture;
            ElementNode picture = child.dcg("", ns);
            this.BulletPicture = new PictureShape(picture, (IActiveSlide)null);
        }

        // Inside the tab list, nodes that are not elements and children with other names are
        // skipped.
        ElementNode tabList = element.dcg("", ns);
        if (tabList != null)
        {
            this.TabStops.Clear();
            foreach (XmlNode node in tabList)
            {
                ElementNode tab = node as ElementNode;
                if (tab != null && tab.LocalName == "")
                {
                    // The alignment attribute defaults to index 0 when missing.
                    this.TabStops.Append(new TabStop(tab.dcg("", "", 0d), (TabAlignmentType)tab.dcg(ParagraphProperties3.TabAlignmentNames, "algn", "", 0)));
                }
            }
        }

        // A defRPr child replaces DefaultTextProperties with a fresh instance before it is filled,
        // so no values carry over from an earlier read.
        child = element.dcg("defRPr", ns);
        if (child != null)
        {
            this.DefaultTextProperties = new DefaultTextRangeProperties();
            ParagraphList.bfdb(child, this.DefaultTextProperties);
        }

        // A missing algn attribute gives None, and a value matching no branch falls back to Left.
        string alignment = element.dcg("algn", "", (string)null);
        if (alignment == null)
            this.Alignment = TextAlignmentType.None;
        else if (alignment == "")
            this.Alignment = TextAlignmentType.Center;
        else if (alignment == "")
            this.Alignment = TextAlignmentType.Left;
        else if (alignment == "")
            this.Alignment = TextAlignmentType.Right;
        else if (alignment == "")
            this.Alignment = TextAlignmentType.Justify;
        else
            this.Alignment = TextAlignmentType.Left;

        this.MarginLeft = element.dcg("marL", "", double.NaN);
        this.MarginRight = element.dcg("marR", "", double.NaN);
        this.FirstLineIndent = element.dcg("indent", "", double.NaN);
        this.DefaultTabSize = element.dcg("", "", double.NaN);
        // -1 stands for a missing value and is cast straight to FontAlignmentType.
        this.FontAlignment = (FontAlignmentType)element.dcg(ParagraphProperties3.FontAlignmentNames, "", "", -1);
        // Each run flag is read as a TriState, so a missing attribute stays distinct from an
        // explicit false.
        this.BoldState = element.__n7902699be42c8a8e46fbbb45("b", "");
        this.ItalicState = element.__n7902699be42c8a8e46fbbb45("i", "");
        this.UnderlineState = element.__n7902699be42c8a8e46fbbb45("u", "");
        this.StrikeState = element.__n7902699be42c8a8e46fbbb45("strike", "");
    }

    /// <summary>
    ///     <para>Sets all properties of this instance to the specified element.</para>
    /// </summary>
    /// <param name="element">The element to store the properties in.</param>
    internal void WriteProperties(ElementNode element)
    {
        // Clearing first means the output holds only the fields currently set; ReadProperties
        // followed by WriteProperties rebuilds the element from these fields alone.
        element.RemoveAll();
        string ns = XmlNamespaces.A;
        // The child writes keep a fixed sequence (spacing, bullet colour, size, font, kind, tabs,
        // defRPr); new children should keep that sequence.
        this.WriteSpacing(element, 0, this.LineSpacing);
        this.WriteSpacing(element, 1, this.SpaceBefore);
        this.WriteSpacing(element, 2, this.SpaceAfter);

        if (this.BulletColorState == TriState.True)
        {
            if (this.BulletColor.ColorTypePptx != ColorType2.None)
                this.BulletColor.bezy(element, "", true);
        }
        else if (this.BulletColorState == TriState.False)
        {
            // A False colour state writes only an empty marker child with no colour.
            element.dch("", ns);
        }

        if (!float.IsNaN(this.BulletSize))
        {
            string sizeName = "";
            // 100 keeps the empty name and writes no val; a positive value other than 100 picks
            // the percentage child; a negative value picks the points child. Zero picks the
            // percentage child but no val is written, since it is neither above nor below zero.
            if (this.BulletSize >= 0f && this.BulletSize != 100f)
                sizeName = "spcPct";
            else if (this.BulletSize < 0f)
                sizeName = "spcPts";
            ElementNode size = element.dch(sizeName, ns);
            if (this.BulletSize != 100f)
            {
                // 150 writes val with bounds 25 and 400; -14 writes 14 with bounds 1 and 1000.
                if (this.BulletSize > 0f)
                    size.dcj("val", "", ErrorLogger.aepy(this.BulletSize, 25f, 400f));
                else if (this.BulletSize < 0f)
                    size.__nd4735e3a265e16eee03f5971("val", "", ErrorLogger.aepy(-this.BulletSize, 1f, 1000f));
            }
        }

        // An existing PrefixedElement takes the font through agpu; any other element receives it
        // through crd.
        if (this.BulletFontState == TriState.True)
        {
            ElementNode font = element.dch("", ns);
            PrefixedElement prefixed = font as PrefixedElement;
            if (prefixed != null)
                prefixed.agpu(this.BulletFont);
            else
                this.BulletFont.crd(font);
        }
        else if (this.BulletFontState == TriState.False)
        {
            element.dch("", ns);
        }

        // UnDefined writes no bullet kind child at all.
        if (this.BulletType != TextBulletType.UnDefined)
        {
            ElementNode bullet;
            switch (this.BulletType)
            {
                case TextBulletType.None:
                    element.dch("buNone", ns);
                    break;
                case TextBulletType.Symbol:
                    bullet = element.dch("buChar", ns);
                    bullet.SetAttribute(XmlNamespaces.Bullets, this.BulletChar.ToString());
                    break;
                case TextBulletType.Numbered:
                    bullet = element.dch("buAutoNum", ns);
                    // The enum is written back as the integer index that NumberingSchemes turns
                    // into the type string.
                    bullet.dch(ParagraphProperties3.NumberingSchemes, "type", "", (int)this.NumberingStyle);
                    bullet.dcg("startAt", "", (int)this.NumberingStartAt, -1);
                    break;
                case TextBulletType.Picture:
                    bullet = element.dch("", ns);
                    if (this.BulletPicture != null)
                        this.BulletPicture.EmbedInto(bullet, "");
                    break;
            }
        }

        if (this.TabStops.Count > 0)
        {
            ElementNode tabList = element.dch("", ns);
            // At most 32 tab stops are written, so a collection of 40 keeps only its first 32 in
            // the output.
            int count = Math.Min(this.TabStops.Count, 32);
            for (int index = 0; index < count; index++)
            {
                ElementNode tab = tabList.dch("", ns);
                tab.dch("", "", this.TabStops[index].Position);
                tab.dch(ParagraphProperties3.TabAlignmentNames, "algn", "", (int)this.TabStops[index].Alignment);
            }
        }

        if (this.DefaultTextProperties != null)
            ParagraphList.bfdb(this.DefaultTextProperties, element, "defRPr", false);

        // Margins use bounds 0 and 4032, indent -4032 and 4032, level -1 and 8, each passed with
        // its unset sentinel as the default.
        element.dcg("marL", "", ErrorLogger.aepy(this.MarginLeft, 0.0, 4032.0), double.NaN);
        element.dcg("marR", "", ErrorLogger.aepy(this.MarginRight, 0.0, 4032.0), double.NaN);
        element.dcg("lvl", "", ErrorLogger.aepy((int)this.Level, -1, 8), -1);
        element.dcg("indent", "", ErrorLogger.aepy(this.FirstLineIndent, -4032.0, 4032.0), double.NaN);

        // None and any other unmapped alignment leave the string null.
        string alignment = null;
        switch (this.Alignment)
        {
            case TextAlignmentType.Left:
                alignment = "";
                break;
            case TextAlignmentType.Center:
                alignment = "";
                break;
            case TextAlignmentType.Right:
                alignment = "";
                break;
            case TextAlignmentType.Justify:
                alignment = "";
                break;
        }
        element.dch("algn", "", alignment);
        // DefaultTabSize uses bounds 0 and 4032 and NaN as the default.
        element.dcg("", "", ErrorLogger.aepy(this.DefaultTabSize, 0.0, 4032.0), double.NaN);
        element.dcg(ParagraphProperties3.FontAlignmentNames, "", "", (int)this.FontAlignment, -1);
        // Each TriState is handed over unchanged, including Null for an unset flag.
        element.dch("b", "", this.BoldState);
        element.dch("i", "", this.ItalicState);
        element.dch("u", "", this.UnderlineState);
        element.dch("strike", "", this.StrikeState);
    }

    /// <summary>
    ///     <para>Gets or sets the level that the current instance applies to.</para>
    /// </summary>
    public short Indent
    {
        // Plain alias for Level with no range check; the -1 to 8 bounds apply only in
        // WriteProperties.
        get
        {
            return this.Level;
        }
        set
        {
            this.Level = value;
        }
    }

    /// <summary>
    ///     <para>Reads a single space specification from the specified element.</para>
    /// </summary>
    /// <param name="element">The element to read the specification from.</param>
    /// <param name="index">The type of space specification to read.</param>
    private float ReadSpacing(ElementNode element, int index)
    {
        // The spacing child is looked up in the paragraph element's own namespace, and its value
        // child in XmlNamespaces.A.
        ElementNode spacing = element.dcg(ParagraphProperties3.SpacingNames[index], element.NamespaceURI);
        if (spacing == null)
            return float.NaN;
        ElementNode value = spacing.__nd4735e3a265e16eee03f5971(ParagraphProperties3.SpacingValueNames, XmlNamespaces.A);
        // A points child defaults to 12 and comes back negated, so val 1800 returns -1800;
        // otherwise the percentage value is returned, defaulting to 100.
        if (value.LocalName == "spcPts")
            return -value.dcg("val", "", 12f);
        return value.dch("val", "", 100f);
    }

    /// <summary>
    ///     <para>Writes a single space specification into the specified element.</para>
    /// </summary>
    /// <param name="element">The element to write the specification to.</param>
    /// <param name="index">The type of space specification to write.</param>
    /// <param name="value">The specification value to write.</param>
    private void WriteSpacing(ElementNode element, int index, float value)
    {
        // NaN writes nothing, so an unset spacing adds no child element.
        if (float.IsNaN(value))
            return;
        // Uses the element's own namespace, the same one ReadSpacing searches, so written spacing
        // can be read back.
        ElementNode spacing = element.dch(ParagraphProperties3.SpacingNames[index], element.NamespaceURI);
        // The sign is flipped back for points, so -1800 from ReadSpacing becomes val 1800 again.
        if (value < 0f)
            spacing.dch("spcPts", XmlNamespaces.A).__nd4735e3a265e16eee03f5971("val", "", -value);
        else
            spacing.dch("spcPct", XmlNamespaces.A).dcj("val", "", value);
    }

    /// <summary>
    /// ReadProperties casts the integers from each NamedIndexList to an enum and WriteProperties
    /// passes them back as int, so the entry order here is tied to those enum values; reordering or
    /// inserting entries changes how stored values map.
    /// </summary>
    static ParagraphProperties3()
    {
        string[] textArray1;
        string[] textArray2;
        string[] textArray3;
        ParagraphProperties3.BulletColorNames = new string[2] { XmlNamespaces.A, "val" };
        ParagraphProperties3.BulletSizeNames = new string[3] { XmlNamespaces.A, XmlNamespaces.PresentationML, "val" };
        ParagraphProperties3.BulletTypeNames = new string[4] { XmlNamespaces.A, XmlNamespaces.A, XmlNamespaces.PresentationML, "val" };
        ParagraphProperties3.BulletFontNames = new string[2] { XmlNamespaces.Presentation, "" };
        ParagraphProperties3.SpacingNames = new string[3] { "lnSpc", XmlNamespaces.A, XmlNamespaces.PresentationML };
        ParagraphProperties3.SpacingValueNames = new string[2] { XmlNamespaces.A, "val" };
        textArray1 = new string[0x29];
        textArray1[0] = XmlNamespaces.PresentationML;
        textArray1[1] = "ext";
        textArray1[2] = XmlNamespaces.Presentation;
        textArray1[3] = "custGeom";
        textArray1[4] = "custShowLst";
        textArray1[5] = "extLst";
        textArray1[6] = "handoutMasterId";
        textArray1[7] = "hf";
        textArray1[8] = "id";
        textArray1[9] = "looping";
        textArray1[10] = "noGrp";
        textArray1[11] = "notesGrp";
        textArray1[12] = "notesMasterId";
        textArray1[13] = "notesSz";
        textArray1[14] = "otherStyle";
        textArray1[15] = "p15";
        textArray1[0x10] = "p14";
        textArray1[0x11] = "p";
        textArray1[0x12] = "photoAlbum";
        textArray1[0x13] = "photosLst";
        textArray1[20] = "prstTxWarp";
        textArray1[0x15] = "prstDash";
        textArray1[0x16] = "presPr";
        textArray1[0x17] = "removePersonalInfoOnSave";
        textArray1[0x18] = "sectionLst";
        textArray1[0x19] = "set";
        textArray1[0x1a] = "sldIdLst";
        textArray1[0x1b] = "sldMasterIdLst";
        textArray1[0x1c] = "sldSz";
        textArray1[0x1d] = "saveInvalidPptProperties";
        textArray1[30] = "stripAllRsids";
        textArray1[0x1f] = "serverZoom";
        textArray1[0x20] = "showPr";
        textArray1[0x21] = "strictFirstAndLastChars";
        textArray1[0x22] = "strictFirstAndLastCharsLevel";
        textArray1[0x23] = "sldAll";
        textArray1[0x24] = "saveSubsetFonts";
        textArray1[0x25] = "titleMasterIdLst";
        textArray1[0x26] = "textStyles";
        textArray1[0x27] = "type";
        textArray1[40] = "useLocalDpi";
        ParagraphProperties3.NumberingSchemes = new NamedIndexList(textArray1);
        textArray2 = new string[5];
        textArray2[0] = XmlNamespaces.Presentation;
        textArray2[1] = "code";
        textArray2[2] = "custGeom";
        textArray2[3] = "disp";
        textArray2[4] = "pst";
        ParagraphProperties3.FontAlignmentNames = new NamedIndexList(textArray2);
        textArray3 = new string[4];
        textArray3[0] = XmlNamespaces.Presentation;
        textArray3[1] = "bool";
        textArray3[2] = "enum";
        textArray3[3] = "expression";
        ParagraphProperties3.TabAlignmentNames = new NamedIndexList(textArray3);
        ParagraphProperties3.LevelElementNames = new string[11] { XmlNamespaces.A, XmlNamespaces.PresentationML, XmlNamespaces.R, XmlNamespaces.Relationships, XmlNamespaces.A, XmlNamespaces.A, XmlNamespaces.A, XmlNamespaces.A, XmlNamespaces.A, XmlNamespaces.A, XmlNamespaces.A };
    }
}
