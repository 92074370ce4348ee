/*
 * Holds a paragraph's formatting: margins, indent, level, alignment, spacing, bullet settings, tab
 * stops and default run properties. LoadXml reads these from a node's attributes and child
 * elements, and ToXml writes them back. Serialize and Deserialize exchange them in a binary form:
 * a terminated list of tagged attribute values followed by tagged child blocks. Paragraph.LoadXml
 * and Paragraph.Deserialize create one of these per paragraph and call into it.
 */
using System.Collections.Generic;
using System.Xml;

internal class ParagraphProperties : ChartElement
{
    /// <summary>
    /// The spacing fields stay null unless the matching lnSpc, spcAft or spcBef child or binary tag
    /// is present. ToXml writes only those that are set.
    /// </summary>
    internal TextSpacing LineSpacing;

    internal TextSpacing SpaceAfter;

    internal TextSpacing SpaceBefore;

    internal BulletColor BulletColor;

    internal BulletSize BulletSize;

    internal BulletFont BulletFont;

    internal BulletProperties Bullet;

    /// <summary>
    /// Each constructor creates it empty, so LoadXml and Deserialize can add to it without a null
    /// check.
    /// </summary>
    internal List<TabStop> Tabs;

    internal RunProperties DefaultRunProperties;

    internal TextAlignType Alignment;

    /// <summary>
    /// The nullable fields stay null until the matching attribute or binary tag sets them.
    /// </summary>
    internal int? DefaultTabSize;

    internal bool? EastAsianLineBreak;

    internal TextAnchorType FontAlignment;

    internal bool? HangingPunctuation;

    internal int? Indent;

    internal bool? LatinLineBreak;

    internal int? Level;

    internal int? MarginLeft;

    internal int? MarginRight;

    internal bool? RightToLeft;

    /// <summary>
    /// The parameterless form uses the tag a:pPr. The chained constructor already creates Tabs, so
    /// the list is created a second time here.
    /// </summary>
    internal ParagraphProperties()
        : this("a:pPr")
    {
        Tabs = new List<TabStop>();
    }



    internal ParagraphProperties(string tagName)
        : base(tagName)
    {
        Tabs = new List<TabStop>();
    }



    /// <summary>
    /// Attributes are read first, then child elements. Unknown names are ignored, and int.Parse
    /// throws on a value that is not a whole number within Int32 range.
    /// </summary>
    internal override void LoadXml(XmlNode node)
    {
        base.LoadXml(node);
        foreach (XmlAttribute item in node.Attributes)
        {
            string localName = item.LocalName;
            switch (localName)
            {
                case "marL":
                    // method_13 receives the lower limit, the upper limit and the parsed value.
                    // Margins get 0 to 51206400, lvl 0 to 8, and indent -51206400 to 51206400.
                    // defTabSz is stored without this call, and Deserialize stores all binary
                    // values without it.
                    MarginLeft = method_13(0, 51206400, int.Parse(item.Value));
                    continue;
                case "marR":
                    MarginRight = method_13(0, 51206400, int.Parse(item.Value));
                    continue;
                case "lvl":
                    Level = method_13(0, 8, int.Parse(item.Value));
                    continue;
                case "indent":
                    Indent = method_13(-51206400, 51206400, int.Parse(item.Value));
                    continue;
                case "defTabSz":
                    DefaultTabSize = int.Parse(item.Value);
                    continue;
                case "algn":
                    Alignment = new TextAlignType();
                    Alignment.SetAlign(item.Value);
                    continue;
                case "fontAlgn":
                    FontAlignment = new TextAnchorType();
                    FontAlignment.SetAnchor(item.Value);
                    continue;
                case "rtl":
                    RightToLeft = vmethod_0(item.Value);
                    continue;
            }
        }
        foreach (XmlNode childNode in node.ChildNodes)
        {
            switch (childNode.LocalName)
            {
                case "lnSpc":
                    LineSpacing = new TextSpacing();
                    LineSpacing.LoadXml(childNode);
                    break;
                case "spcBef":
                    SpaceBefore = new TextSpacing();
                    SpaceBefore.LoadXml(childNode);
                    break;
                case "spcAft":
                    SpaceAfter = new TextSpacing();
                    SpaceAfter.LoadXml(childNode);
                    break;
                // buClr and buClrTx both fill BulletColor, the three size forms fill BulletSize,
                // and buFont and buFontTx fill BulletFont. The last one seen wins.
                case "buClrTx":
                case "buClr":
                    BulletColor = new BulletColor();
                    BulletColor.LoadFromXml(childNode);
                    break;
                case "buSzPct":
                case "buSzPts":
                case "buSzTx":
                    BulletSize = new BulletSize();
                    BulletSize.LoadXml(childNode);
                    break;
                case "buFontTx":
                case "buFont":
                    BulletFont = new BulletFont();
                    BulletFont.LoadXml(childNode);
                    break;
                // The bullet element itself is handed to BulletProperties, which chooses the
                // bullet kind from its name.
                case "buNone":
                case "buChar":
                case "buBlip":
                case "buAutoNum":
                    Bullet = new BulletProperties();
                    Bullet.LoadXml(childNode);
                    break;
                // Only tab children are kept, in order. Tabs is not cleared first, so a second
                // tabLst adds to the first.
                case "tabLst":
                    {
                        foreach (XmlNode tabNode in childNode.ChildNodes)
                        {
                            if ("tab" == tabNode.LocalName)
                            {
                                TabStop tab = new TabStop("a:tab");
                                tab.LoadXml(tabNode);
                                Tabs.Add(tab);
                            }
                        }
                        break;
                    }
                case "defRPr":
                    DefaultRunProperties = new RunProperties();
                    DefaultRunProperties.LoadXml(childNode);
                    break;
            }
        }
    }



    internal override byte[] Serialize()
    {
        // Attribute values are written between PrimaryByteLimit and SecondaryByteLimit with tags 0
        // to 10, then child blocks follow with tags 0 to 8. Deserialize reads the same tags in the
        // same places.
        class61_0.WriteByte(OfficeValueConverters.PrimaryByteLimit);
        vmethod_17(0, Alignment);
        class61_0.WriteOptionalInt(1, DefaultTabSize);
        class61_0.WriteOptionalBool(2, EastAsianLineBreak);
        vmethod_17(3, FontAlignment);
        class61_0.WriteOptionalBool(4, HangingPunctuation);
        class61_0.WriteOptionalInt(5, Indent);
        class61_0.WriteOptionalBool(6, LatinLineBreak);
        class61_0.WriteOptionalInt(7, Level);
        class61_0.WriteOptionalInt(8, MarginLeft);
        class61_0.WriteOptionalInt(9, MarginRight);
        class61_0.WriteOptionalBool(10, RightToLeft);
        class61_0.WriteByte(OfficeValueConverters.SecondaryByteLimit);
        method_10(0, LineSpacing);
        method_10(1, SpaceAfter);
        method_10(2, SpaceBefore);
        method_8(3, BulletColor);
        method_8(4, BulletSize);
        method_8(5, BulletFont);
        method_8(6, Bullet);
        // An empty tab list writes no tag 7 block at all.
        if (Tabs != null && Tabs.Count > 0)
        {
            method_9(7, 0, Tabs);
        }
        method_10(8, DefaultRunProperties);
        return class61_0.GetTrimmedBuffer();
    }



    internal override void Deserialize(PacketBuffer reader)
    {
        // The block ends at the position before the Int32 length, plus 4, plus the length. The
        // skipped byte is the opening marker that Serialize writes first.
        long end = reader.GetReadPosition() + reader.ReadInt32() + 4;
        reader.SkipRead(1L);
        byte tag;
        byte childTag;
        // Attribute tags are read up to SecondaryByteLimit. A tag outside 0 to 10 reads no value,
        // so the next byte is taken as another tag.
        while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            switch (tag)
            {
                case 0:
                    Alignment = new TextAlignType();
                    Alignment.SetPreset(reader.ReadByte());
                    break;
                case 1:
                    DefaultTabSize = reader.ReadInt32();
                    break;
                case 2:
                    EastAsianLineBreak = reader.ReadBool();
                    break;
                case 3:
                    FontAlignment = new TextAnchorType();
                    FontAlignment.SetPreset(reader.ReadByte());
                    break;
                case 4:
                    HangingPunctuation = reader.ReadBool();
                    break;
                case 5:
                    Indent = reader.ReadInt32();
                    break;
                case 6:
                    LatinLineBreak = reader.ReadBool();
                    break;
                case 7:
                    Level = reader.ReadInt32();
                    break;
                case 8:
                    MarginLeft = reader.ReadInt32();
                    break;
                case 9:
                    MarginRight = reader.ReadInt32();
                    break;
                case 10:
                    RightToLeft = reader.ReadBool();
                    break;
            }
        }
        // Child blocks are read until end. Tags 0 to 2 and 8 call method_3 with an empty string
        // before Deserialize, the bullet children deserialize directly, and BulletColor uses
        // ReadBinary.
        while (reader.GetReadPosition() < end)
        {
            switch (childTag = reader.ReadByte())
            {
                default:
                    // An unknown child tag is passed over with SkipPrefixedBlock, so the remaining
                    // tags still line up.
                    reader.SkipPrefixedBlock();
                    break;
                case 0:
                    LineSpacing = new TextSpacing();
                    LineSpacing.method_3("");
                    LineSpacing.Deserialize(reader);
                    break;
                case 1:
                    SpaceAfter = new TextSpacing();
                    SpaceAfter.method_3("");
                    SpaceAfter.Deserialize(reader);
                    break;
                case 2:
                    SpaceBefore = new TextSpacing();
                    SpaceBefore.method_3("");
                    SpaceBefore.Deserialize(reader);
                    break;
                case 3:
                    BulletColor = new BulletColor();
                    BulletColor.ReadBinary(reader);
                    break;
                case 4:
                    BulletSize = new BulletSize();
                    BulletSize.Deserialize(reader);
                    break;
                case 5:
                    BulletFont = new BulletFont();
                    BulletFont.Deserialize(reader);
                    break;
                case 6:
                    Bullet = new BulletProperties();
                    Bullet.Deserialize(reader);
                    break;
                case 7:
                    {
                        reader.SkipRead(4L);
                        // A count of 0 leaves any existing Tabs untouched; otherwise the list is
                        // cleared and refilled. Each tab skips 6 header bytes, then reads tag 1 as
                        // Position and tag 0 as an alignment preset until SecondaryByteLimit.
                        // These are the same tags TabStop.Serialize writes.
                        long tabCount = reader.ReadUInt32();
                        if (tabCount != 0)
                        {
                            Tabs.Clear();
                            for (long i = 0L; i < tabCount; i++)
                            {
                                reader.SkipRead(6L);
                                TabStop tab = new TabStop();
                                byte tabTag;
                                while ((tabTag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                                {
                                    switch (tabTag)
                                    {
                                        case 1:
                                            tab.Position = reader.ReadInt32();
                                            break;
                                        case 0:
                                            tab.Alignment = new TabAlignType();
                                            tab.Alignment.SetPreset(reader.ReadByte());
                                            break;
                                    }
                                }
                                Tabs.Add(tab);
                            }
                        }
                        break;
                    }
                case 8:
                    DefaultRunProperties = new RunProperties();
                    DefaultRunProperties.method_3("");
                    DefaultRunProperties.Deserialize(reader);
                    break;
            }
        }
        // Ending at end keeps the parent's next read aligned even when a child block was not fully
        // consumed.
        reader.SeekRead(end);
    }



    internal override string ToXml(string tagName)
    {
        // Attributes are appended before the closing '>' and child elements after it: spacing
        // first, then bullet settings, then default run properties, and the tab list last.
        stringBuilder_0.Append("<").Append(tagName);
        vmethod_23("marL", MarginLeft);
        vmethod_23("marR", MarginRight);
        vmethod_23("lvl", Level);
        vmethod_23("indent", Indent);
        vmethod_23("defTabSz", DefaultTabSize);
        vmethod_19("algn", Alignment);
        vmethod_19("fontAlgn", FontAlignment);
        vmethod_13("rtl", RightToLeft);
        vmethod_13("eaLnBrk", EastAsianLineBreak);
        vmethod_13("latinLnBrk", LatinLineBreak);
        vmethod_13("hangingPunct", HangingPunctuation);
        stringBuilder_0.Append(">");
        if (LineSpacing != null)
        {
            stringBuilder_0.Append(LineSpacing.ToXml("a:lnSpc"));
        }
        if (SpaceBefore != null)
        {
            stringBuilder_0.Append(SpaceBefore.ToXml("a:spcBef"));
        }
        if (SpaceAfter != null)
        {
            stringBuilder_0.Append(SpaceAfter.ToXml("a:spcAft"));
        }
        if (BulletColor != null)
        {
            // BulletColor is always written as a:buClr and BulletSize as a:buSzPct, whichever
            // source element name was read.
            stringBuilder_0.Append(BulletColor.ToXml("a:buClr"));
        }
        if (BulletSize != null)
        {
            stringBuilder_0.Append(BulletSize.ToXml("a:buSzPct"));
        }
        if (BulletFont != null)
        {
            // BulletFont and Bullet are written through ToMarkup, so the tag name comes from the
            // element itself rather than from here.
            stringBuilder_0.Append(BulletFont.ToMarkup());
        }
        if (Bullet != null)
        {
            stringBuilder_0.Append(Bullet.ToMarkup());
        }
        if (DefaultRunProperties != null)
        {
            stringBuilder_0.Append(DefaultRunProperties.ToXml("a:defRPr"));
        }
        if (Tabs != null && Tabs.Count > 0)
        {
            stringBuilder_0.Append("<a:tabLst>");
            foreach (TabStop item in Tabs)
            {
                // Tabs go inside a:tabLst, each passed to vmethod_39 with no tag name.
                vmethod_39(item, null);
            }
            stringBuilder_0.Append("</a:tabLst>");
        }
        stringBuilder_0.Append("</").Append(tagName).Append(">");
        return stringBuilder_0.ToString();
    }
}
