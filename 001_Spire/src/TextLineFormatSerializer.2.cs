/*
 * Reads and writes one XML element of text line formatting. Attributes become scalar fields, child
 * elements become optional sub-objects, and WriteXml emits them back in a fixed order. ReadXml
 * first hands the attributes to ReadAttributes, then walks the child elements, mapping each local
 * name through a lazily built static table to an index that picks which field to fill.
 * ResetDefaults puts every scalar into an unset state (NaN, -1, 0 or Null) so WriteXml can omit
 * attributes that were never read or set. The add-handler delegates create a child only while its
 * field is empty and throw otherwise; the remove handlers overwrite the field directly.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Spire.Presentation.Collections;

internal partial class TextLineFormatSerializer : ElementReaderBase
{
    /// <summary>
    /// Holds the raw attribute divided by 12700, as do spaceBefore, indent and marginLeft; NaN
    /// means unset and keeps the attribute out of the output.
    /// </summary>
    private double lineSpacing;
    private double spaceBefore;
    /// <summary>
    /// Kept as the raw integer from the attribute with no scaling, unlike the double fields beside
    /// it; -1 marks it unset.
    /// </summary>
    private int spaceAfter;
    private double indent;
    /// <summary>
    /// Zero counts as unset, so WriteXml writes this attribute only for a non-zero value.
    /// </summary>
    private TextDirection direction;
    private double marginLeft;
    /// <summary>
    /// Three-state flag, like bold, italic and underline: Null means the attribute was absent and
    /// is left out on write, while True and False are both written back.
    /// </summary>
    private OptionalBoolean rightToLeft;
    private OptionalBoolean bold;
    /// <summary>
    /// WriteXml writes this attribute only when its numeric value is non-zero.
    /// </summary>
    private Spire.Presentation.FontAlignmentType fontAlignment;
    private OptionalBoolean italic;
    private OptionalBoolean underline;
    /// <summary>
    /// Direct child objects, like shadow, underlineSpacing and characterSpacingValue below; null
    /// means the child element is absent and nothing is written for it.
    /// </summary>
    private BulletFormat bulletFormat;
    private BulletFormat underlineFormat;
    private BulletFormat highlightFormat;
    /// <summary>
    /// Each ChildHolder slot keeps at most one child from a group of alternative kinds, tagged with
    /// the element name it was read or created under; reading a later alternative replaces an
    /// earlier one.
    /// </summary>
    private ChildHolder fontProperties;
    private ChildHolder bulletFontProperties;
    private ChildHolder tabStops;
    private ChildHolder spacing;
    private ShadowFormat2 shadow;
    private XmlPropertySerializer underlineSpacing;
    private ExtensionData characterSpacingValue;

    /// <summary>
    /// Factory and setter delegates bound in InitializeChildren to this instance's private create
    /// and assign methods, and handed out by the Get*Handler methods; all stay null until
    /// InitializeChildren runs.
    /// </summary>
    private BulletFormat.Factory bulletFormatFactory;
    private BulletFormat.Setter bulletFormatSetter;
    private BulletFormat.Factory underlineFormatFactory;
    private BulletFormat.Setter underlineFormatSetter;
    private BulletFormat.Factory highlightFormatFactory;
    private BulletFormat.Setter highlightFormatSetter;
    /// <summary>
    /// These four take an element name and create the matching child inside one ChildHolder slot.
    /// </summary>
    private ChildHolder.VoidAction fontPropertiesFactory;
    private ChildHolder.VoidAction bulletFontFactory;
    private ChildHolder.VoidAction tabStopsFactory;
    private ChildHolder.VoidAction spacingFactory;
    private ShadowFormat2.Factory shadowFactory;
    private ShadowFormat2.Setter shadowSetter;
    private XmlPropertySerializer.Factory underlineSpacingFactory;
    private XmlPropertySerializer.Setter underlineSpacingSetter;
    private BulletBlock.ExtensionFactory characterSpacingFactory;
    private BulletBlock.ExtensionSetter characterSpacingSetter;

    /// <summary>
    /// Fills the fields from the reader's current element: attributes first, then each child
    /// element, until the end tag carrying the captured local name appears or the input runs out.
    /// </summary>
    protected override void ReadXml(XmlReader reader)
    {
        bool skipped = false;
        int num = 4;
        string elementName = reader.LocalName;
        // ReadAttributes finishes by moving back to the element node, which the IsEmptyElement
        // check below relies on.
        ReadAttributes(reader);
        // A self-closing element has no children and no end tag, so returning here keeps Read from
        // moving on into the parent's content.
        if (reader.IsEmptyElement)
        {
            return;
        }

        while (true)
        {
            // After Skip the reader already sits on the following node, so Read runs only when no
            // skip happened or EOF was reached. Calling it on every pass would pass over the node
            // after each skipped element.
            if (!skipped || reader.EOF)
            {
                // Read returning false means the input ended before the end tag; the fields
                // gathered so far are kept.
                if (!reader.Read())
                {
                    return;
                }
            }

            // The end tag matching the start element's local name ends the loop.
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
            {
                return;
            }

            skipped = false;
            // Text, whitespace, comments and other non-element nodes are passed over without
            // action.
            if (reader.NodeType != XmlNodeType.Element)
            {
                continue;
            }

            string localName = reader.LocalName;
            // A node without a local name is skipped whole, subtree included.
            if (localName == null)
            {
                reader.Skip();
                skipped = true;
                continue;
            }

            // The name-to-index table is static and shared by all instances. It is built on the
            // first child element any instance reads, with 17 entries for switch cases 0 through
            // 16.
            if (NameLookup.ParagraphElementIndex == null)
            {
                Dictionary<string, int> names = new Dictionary<string, int>(17);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 0);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 1);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 2);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 3);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 4);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 5);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 6);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 7);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 8);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 9);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 10);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 11);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 12);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 13);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 14);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 15);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 16);
                NameLookup.ParagraphElementIndex = names;
            }

            int index;
            // Unrecognised child elements are skipped together with their subtrees instead of
            // causing an error.
            if (!NameLookup.ParagraphElementIndex.TryGetValue(localName, out index))
            {
                reader.Skip();
                skipped = true;
                continue;
            }

            // The index chooses the field, which is filled by constructing the child from the
            // reader. skipped stays false on these paths, so the next pass calls Read to advance.
            switch (index)
            {
                case 0:
                    {
                        bulletFormat = new BulletFormat(reader);
                        break;
                    }
                case 1:
                    {
                        underlineFormat = new BulletFormat(reader);
                        break;
                    }
                case 2:
                    {
                        highlightFormat = new BulletFormat(reader);
                        break;
                    }
                case 3:
                    {
                        // Cases 3 and 4 both fill fontProperties, so whichever of the two elements
                        // comes last is kept and later written back.
                        fontProperties = ChildHolder.CreateChild<BulletColor>(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), new BulletColor(reader));
                        break;
                    }
                case 4:
                    {
                        fontProperties = ChildHolder.CreateChild<BulletSize2>(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), new BulletSize2(reader));
                        break;
                    }
                case 5:
                    {
                        // Cases 5 to 7 share bulletFontProperties, 8 and 9 share tabStops, and 10
                        // to 13 share spacing, each slot keeping only its last alternative.
                        bulletFontProperties = ChildHolder.CreateChild<BulletFont2>(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), new BulletFont2(reader));
                        break;
                    }
                case 6:
                    {
                        bulletFontProperties = ChildHolder.CreateChild<Hyperlink>(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), new Hyperlink(reader));
                        break;
                    }
                case 7:
                    {
                        bulletFontProperties = ChildHolder.CreateChild<SymbolFont>(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), new SymbolFont(reader));
                        break;
                    }
                case 8:
                    {
                        tabStops = ChildHolder.CreateChild<TabStops>(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), new TabStops(reader));
                        break;
                    }
                case 9:
                    {
                        tabStops = ChildHolder.CreateChild<LinkBlock>(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), new LinkBlock(reader));
                        break;
                    }
                case 10:
                    {
                        spacing = ChildHolder.CreateChild<ComplexScriptFont>(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), new ComplexScriptFont(reader));
                        break;
                    }
                case 11:
                    {
                        spacing = ChildHolder.CreateChild<EastAsianFont>(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), new EastAsianFont(reader));
                        break;
                    }
                case 12:
                    {
                        spacing = ChildHolder.CreateChild<LatinFont2>(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), new LatinFont2(reader));
                        break;
                    }
                case 13:
                    {
                        spacing = ChildHolder.CreateChild<TextRunFormat>(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), new TextRunFormat(reader));
                        break;
                    }
                case 14:
                    {
                        // Cases 14 to 16 fill plain fields; a repeated element of the same kind
                        // overwrites the earlier object.
                        shadow = new ShadowFormat2(reader);
                        break;
                    }
                case 15:
                    {
                        underlineSpacing = new XmlPropertySerializer(reader);
                        break;
                    }
                case 16:
                    {
                        characterSpacingValue = new ExtensionData(reader);
                        break;
                    }
                default:
                    {
                        // Takes the same path as an unknown name, consuming the element and its
                        // subtree.
                        reader.Skip();
                        skipped = true;
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Walks every attribute on the current element and converts the recognised ones into fields.
    /// Unknown names are ignored, and fields with no matching attribute keep their earlier values.
    /// </summary>
    private void ReadAttributes(XmlReader reader)
    {
        int num = 1;
        while (reader.MoveToNextAttribute())
        {
            // Attributes carrying this particular prefix are passed over before any lookup.
            if (reader.Prefix == global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num))
            {
                continue;
            }

            // A null from GetAttributeLocalName means the attribute is not handled here.
            string localname = GetAttributeLocalName(reader);
            if (localname == null)
            {
                continue;
            }

            // Static attribute table shared by all instances, built on first use with 11 entries
            // for switch cases 0 through 10.
            if (NameLookup.ParagraphAttributeIndex == null)
            {
                Dictionary<string, int> names = new Dictionary<string, int>(11);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 0);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 1);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 2);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 3);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 4);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 5);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 6);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 7);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 8);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 9);
                names.Add(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", num), 10);
                NameLookup.ParagraphAttributeIndex = names;
            }

            int span;
            if (!NameLookup.ParagraphAttributeIndex.TryGetValue(localname, out span))
            {
                continue;
            }

            switch (span)
            {
                case 0:
                    {
                        // For example, 25400 gives 25400 / 12700 = 2.0. The double literal forces
                        // floating division so fractions survive, and 6350 gives 0.5. Text that is
                        // not an integer makes XmlConvert throw FormatException, which leaves this
                        // method.
                        lineSpacing = XmlConvert.ToInt64(reader.Value) / 12700d;
                        break;
                    }
                case 1:
                    {
                        spaceBefore = XmlConvert.ToInt64(reader.Value) / 12700d;
                        break;
                    }
                case 2:
                    {
                        // Stored without scaling, so the write path emits exactly this integer
                        // again.
                        spaceAfter = XmlConvert.ToInt32(reader.Value);
                        break;
                    }
                case 3:
                    {
                        indent = XmlConvert.ToInt64(reader.Value) / 12700d;
                        break;
                    }
                case 4:
                    {
                        // AlignmentParser converts the attribute text into a TextDirection value.
                        direction = AlignmentParser.Parse(reader.Value);
                        break;
                    }
                case 5:
                    {
                        marginLeft = XmlConvert.ToInt64(reader.Value) / 12700d;
                        break;
                    }
                case 6:
                    {
                        // XmlConvert.ToBoolean accepts true, false, 1 and 0; any other text throws
                        // FormatException.
                        rightToLeft = XmlConvert.ToBoolean(reader.Value) ? OptionalBoolean.True : OptionalBoolean.False;
                        break;
                    }
                case 7:
                    {
                        bold = XmlConvert.ToBoolean(reader.Value) ? OptionalBoolean.True : OptionalBoolean.False;
                        break;
                    }
                case 8:
                    {
                        fontAlignment = FontAlignmentFormatter.Parse(reader.Value);
                        break;
                    }
                case 9:
                    {
                        italic = XmlConvert.ToBoolean(reader.Value) ? OptionalBoolean.True : OptionalBoolean.False;
                        break;
                    }
                case 10:
                    {
                        underline = XmlConvert.ToBoolean(reader.Value) ? OptionalBoolean.True : OptionalBoolean.False;
                        break;
                    }
            }
        }

        // Returns the reader from its last attribute to the element node. Without this, ReadXml's
        // IsEmptyElement check and Read loop would start from an attribute.
        reader.MoveToElement();
    }

    /// <summary>
    /// Builds an instance from a reader through the ElementReaderBase constructor.
    /// </summary>
    public TextLineFormatSerializer(XmlReader reader)
        : base(reader)
    {
    }

    /// <summary>
    /// Creates an empty instance, with its children added afterwards through the setters and
    /// handlers.
    /// </summary>
    public TextLineFormatSerializer()
    {
    }

    /// <summary>
    /// Puts every scalar into its unset state so that WriteXml can tell absent values from real
    /// ones; child fields are not touched here.
    /// </summary>
    protected override void ResetDefaults()
    {
        lineSpacing = double.NaN;
        spaceBefore = double.NaN;
        // -1 serves as the sentinel because an int has no NaN, so a real value of -1 cannot be
        // written out.
        spaceAfter = -1;
        indent = double.NaN;
        direction = 0;
        marginLeft = double.NaN;
        rightToLeft = OptionalBoolean.Null;
        bold = OptionalBoolean.Null;
        fontAlignment = Spire.Presentation.FontAlignmentType.Auto;
        italic = OptionalBoolean.Null;
        underline = OptionalBoolean.Null;
    }

    /// <summary>
    /// Binds each factory and setter delegate to this instance's private methods; until this runs,
    /// every handler getter returns null.
    /// </summary>
    protected override void InitializeChildren()
    {
        bulletFormatFactory = new BulletFormat.Factory(CreateBulletFormat);
        bulletFormatSetter = new BulletFormat.Setter(AssignBulletFormat);
        underlineFormatFactory = new BulletFormat.Factory(CreateUnderlineFormat);
        underlineFormatSetter = new BulletFormat.Setter(AssignUnderlineFormat);
        highlightFormatFactory = new BulletFormat.Factory(CreateHighlightFormat);
        highlightFormatSetter = new BulletFormat.Setter(AssignHighlightFormat);
        fontPropertiesFactory = new ChildHolder.VoidAction(CreateFontProperties);
        bulletFontFactory = new ChildHolder.VoidAction(CreateBulletFontProperties);
        tabStopsFactory = new ChildHolder.VoidAction(CreateTabStops);
        spacingFactory = new ChildHolder.VoidAction(CreateSpacing);
        shadowFactory = new ShadowFormat2.Factory(CreateShadow);
        shadowSetter = new ShadowFormat2.Setter(AssignShadow);
        underlineSpacingFactory = new XmlPropertySerializer.Factory(CreateUnderlineSpacing);
        underlineSpacingSetter = new XmlPropertySerializer.Setter(AssignUnderlineSpacing);
        characterSpacingFactory = new BulletBlock.ExtensionFactory(CreateCharacterSpacing);
        characterSpacingSetter = new BulletBlock.ExtensionSetter(AssignCharacterSpacing);
    }

    /// <summary>
    /// Adds no setup beyond what the other overrides do.
    /// </summary>
    protected override void EnsureInitialized()
    {
    }

    /// <summary>
    /// Writes the element under the given namespace and local name: each set attribute first, then
    /// each present child in a fixed sequence, then the end tag. Attributes have to come before any
    /// child because XmlWriter cannot add attributes once element content has begun.
    /// </summary>
    public override void WriteXml(string exdentXmlPath, XmlWriter writer, string localname)
    {
        writer.WriteStartElement(exdentXmlPath, localname, null);

        if (!double.IsNaN(lineSpacing))
        {
            // Reverses the read scaling. 2.0 * 12700 = 25400, and Math.Round picks the nearest
            // whole number before the long cast, so 0.99999 * 12700 = 12699.873 becomes 12700
            // rather than truncating to 12699.
            writer.WriteAttributeString(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), XmlConvert.ToString((long)Math.Round(lineSpacing * 12700d)));
        }

        if (!double.IsNaN(spaceBefore))
        {
            writer.WriteAttributeString(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), XmlConvert.ToString((long)Math.Round(spaceBefore * 12700d)));
        }

        // Only -1 is left out; every other int, including other negative values, is written
        // unscaled.
        if (spaceAfter != -1)
        {
            writer.WriteAttributeString(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), XmlConvert.ToString(spaceAfter));
        }

        if (!double.IsNaN(indent))
        {
            writer.WriteAttributeString(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), XmlConvert.ToString((long)Math.Round(indent * 12700d)));
        }

        // Zero is the only direction value left out; AlignmentParser.Format turns any other value
        // back into text.
        if (direction != 0)
        {
            writer.WriteAttributeString(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), AlignmentParser.Format(direction));
        }

        if (!double.IsNaN(marginLeft))
        {
            writer.WriteAttributeString(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), XmlConvert.ToString((long)Math.Round(marginLeft * 12700d)));
        }

        if (rightToLeft != OptionalBoolean.Null)
        {
            // The flag alone picks which of the two texts is written. False is written explicitly
            // rather than dropped, so an explicit false survives a round trip.
            writer.WriteAttributeString(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), rightToLeft == OptionalBoolean.True ? global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2) : global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2));
        }

        if (bold != OptionalBoolean.Null)
        {
            writer.WriteAttributeString(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), bold == OptionalBoolean.True ? global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2) : global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2));
        }

        // Any non-zero alignment is formatted back to text by FontAlignmentFormatter.
        if (fontAlignment != 0)
        {
            writer.WriteAttributeString(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), FontAlignmentFormatter.Format(fontAlignment));
        }

        if (italic != OptionalBoolean.Null)
        {
            writer.WriteAttributeString(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), italic == OptionalBoolean.True ? global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2) : global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2));
        }

        if (underline != OptionalBoolean.Null)
        {
            writer.WriteAttributeString(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), underline == OptionalBoolean.True ? global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2) : global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2));
        }

        // The output order of children is fixed by this sequence of checks, not by the order they
        // appeared in the input.
        if (bulletFormat != null)
        {
            bulletFormat.WriteXml(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), writer, global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2));
        }

        if (underlineFormat != null)
        {
            underlineFormat.WriteXml(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), writer, global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2));
        }

        if (highlightFormat != null)
        {
            highlightFormat.WriteXml(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), writer, global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2));
        }

        if (fontProperties != null)
        {
            // The holder's name decides both which child type is fetched and the element name
            // written; a name matching none of the compared texts writes nothing for this slot.
            string text = fontProperties.GetName();
            if (text != null)
            {
                if (text == global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2))
                {
                    fontProperties.GetValue<BulletColor>().WriteXml(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), writer, fontProperties.GetName());
                }
                else if (text == global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2))
                {
                    fontProperties.GetValue<BulletSize2>().WriteXml(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), writer, fontProperties.GetName());
                }
            }
        }
        // Same dispatch as above, over the three alternatives that can share this slot.
        if (bulletFontProperties != null)
        {
            string text = bulletFontProperties.GetName();
            if (text != null)
            {
                if (text == global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2))
                {
                    bulletFontProperties.GetValue<BulletFont2>().WriteXml(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), writer, bulletFontProperties.GetName());
                }
                else if (text == global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2))
                {
                    bulletFontProperties.GetValue<Hyperlink>().WriteXml(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), writer, bulletFontProperties.GetName());
                }
                else if (text == global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2))
                {
                    bulletFontProperties.GetValue<SymbolFont>().WriteXml(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), writer, bulletFontProperties.GetName());
                }
            }
        }
        // Same dispatch, over the two alternatives that can share this slot.
        if (tabStops != null)
        {
            string text = tabStops.GetName();
            if (text != null)
            {
                if (text == global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2))
                {
                    tabStops.GetValue<TabStops>().WriteXml(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), writer, tabStops.GetName());
                }
                else if (text == global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2))
                {
                    tabStops.GetValue<LinkBlock>().WriteXml(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), writer, tabStops.GetName());
                }
            }
        }
        // Same dispatch, over the four alternatives that can share this slot.
        if (spacing != null)
        {
            string text = spacing.GetName();
            if (text != null)
            {
                if (text == global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2))
                {
                    spacing.GetValue<ComplexScriptFont>().WriteXml(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), writer, spacing.GetName());
                }
                else if (text == global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2))
                {
                    spacing.GetValue<EastAsianFont>().WriteXml(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), writer, spacing.GetName());
                }
                else if (text == global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2))
                {
                    spacing.GetValue<LatinFont2>().WriteXml(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), writer, spacing.GetName());
                }
                else if (text == global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2))
                {
                    spacing.GetValue<TextRunFormat>().WriteXml(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), writer, spacing.GetName());
                }
            }
        }
        if (shadow != null)
        {
            shadow.WriteXml(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), writer, global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2));
        }
        if (underlineSpacing != null)
        {
            // This child is written through WriteXmlCore rather than WriteXml.
            underlineSpacing.WriteXmlCore(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), writer, global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2));
        }
        if (characterSpacingValue != null)
        {
            characterSpacingValue.WriteXml(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), writer, global::Spire.Presentation.Collections.TextLineFormatCollection.b("", 2));
        }

        // Closes the element opened at the top, after all attributes and children.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns the delegate bound to CreateBulletFormat; it is null before InitializeChildren runs.
    /// </summary>
    public BulletFormat.Factory GetAddHandler()
    {
        return bulletFormatFactory;
    }

    /// <summary>
    /// Returns the delegate bound to AssignBulletFormat, which replaces the field directly and
    /// clears it when given null.
    /// </summary>
    public BulletFormat.Setter GetRemoveHandler()
    {
        return bulletFormatSetter;
    }

    /// <summary>
    /// Creates and stores a fresh empty BulletFormat, throwing if one is already present so an
    /// existing child is never silently replaced. The stored object itself is returned, so the
    /// caller fills it in place.
    /// </summary>
    private BulletFormat CreateBulletFormat()
    {
        int offset = 13;
        if (bulletFormat != null) { throw new Exception(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", offset)); }
        return (bulletFormat = new BulletFormat());
    }

    /// <summary>
    /// Replaces the field without checking; null clears it, and WriteXml then leaves the child out.
    /// </summary>
    private void AssignBulletFormat(BulletFormat value)
    {
        bulletFormat = value;
    }

    public BulletFormat.Factory GetUnderlineAddHandler()
    {
        return underlineFormatFactory;
    }

    public BulletFormat.Setter GetUnderlineRemoveHandler()
    {
        return underlineFormatSetter;
    }

    /// <summary>
    /// Same create-once rule as CreateBulletFormat, applied to underlineFormat.
    /// </summary>
    private BulletFormat CreateUnderlineFormat()
    {
        int offset = 8;
        if (underlineFormat != null) { throw new Exception(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", offset)); }
        return (underlineFormat = new BulletFormat());
    }

    private void AssignUnderlineFormat(BulletFormat value)
    {
        underlineFormat = value;
    }

    public BulletFormat.Factory GetHighlightAddHandler()
    {
        return highlightFormatFactory;
    }

    public BulletFormat.Setter GetHighlightRemoveHandler()
    {
        return highlightFormatSetter;
    }

    /// <summary>
    /// Same create-once rule, applied to highlightFormat.
    /// </summary>
    private BulletFormat CreateHighlightFormat()
    {
        int offset = 19;
        if (highlightFormat != null) { throw new Exception(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", offset)); }
        return (highlightFormat = new BulletFormat());
    }

    private void AssignHighlightFormat(BulletFormat value)
    {
        highlightFormat = value;
    }

    public ShadowFormat2.Factory GetShadowAddHandler()
    {
        return shadowFactory;
    }

    public ShadowFormat2.Setter GetShadowRemoveHandler()
    {
        return shadowSetter;
    }

    /// <summary>
    /// Same create-once rule, applied to shadow.
    /// </summary>
    private ShadowFormat2 CreateShadow()
    {
        int offset = 10;
        if (shadow != null) { throw new Exception(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", offset)); }
        return shadow = new ShadowFormat2();
    }

    private void AssignShadow(ShadowFormat2 value)
    {
        shadow = value;
    }

    public XmlPropertySerializer.Factory GetUnderlineSpacingAddHandler()
    {
        return underlineSpacingFactory;
    }

    public XmlPropertySerializer.Setter GetUnderlineSpacingRemoveHandler()
    {
        return underlineSpacingSetter;
    }

    /// <summary>
    /// Same create-once rule, applied to underlineSpacing.
    /// </summary>
    private XmlPropertySerializer CreateUnderlineSpacing()
    {
        int offset = 0;
        if (underlineSpacing != null) { throw new Exception(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", offset)); }
        return (underlineSpacing = new XmlPropertySerializer());
    }

    private void AssignUnderlineSpacing(XmlPropertySerializer value)
    {
        underlineSpacing = value;
    }

    public BulletBlock.ExtensionFactory GetCharacterSpacingAddHandler()
    {
        return characterSpacingFactory;
    }

    public BulletBlock.ExtensionSetter GetCharacterSpacingRemoveHandler()
    {
        return characterSpacingSetter;
    }

    /// <summary>
    /// Creates and stores an ExtensionData and returns it as its BulletBlock base type; throws if a
    /// value is already present.
    /// </summary>
    private BulletBlock CreateCharacterSpacing()
    {
        int offset = 1;
        if (characterSpacingValue != null) { throw new Exception(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", offset)); }
        return characterSpacingValue = new ExtensionData();
    }

    /// <summary>
    /// The cast means only ExtensionData or null can be stored; any other BulletBlock subtype
    /// throws InvalidCastException.
    /// </summary>
    private void AssignCharacterSpacing(BulletBlock value)
    {
        characterSpacingValue = (ExtensionData)value;
    }

    /// <summary>
    /// Returns the delegate bound to CreateSpacing, which fills the four-way spacing slot.
    /// </summary>
    public ChildHolder.VoidAction GetLatinFontAddHandler()
    {
        return spacingFactory;
    }

    /// <summary>
    /// Creates the child named by A_0 inside the spacing slot. A_0 is compared with four names in
    /// turn, and the first match decides which child type is stored under that name. An occupied
    /// slot throws before the name is checked, and an unmatched name throws with A_0 appended to
    /// the message.
    /// </summary>
    private ChildHolder CreateSpacing(string A_0)
    {
        int n = 17;
        if (spacing != null)
        {
            throw new Exception(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", n));
        }

        if (A_0 == global::Spire.Presentation.Collections.TextLineFormatCollection.b("", n))
        {
            spacing = ChildHolder.CreateChild<ComplexScriptFont>(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", n), new ComplexScriptFont());
        }
        else if (A_0 == global::Spire.Presentation.Collections.TextLineFormatCollection.b("", n))
        {
            spacing = ChildHolder.CreateChild<EastAsianFont>(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", n), new EastAsianFont());
        }
        else if (A_0 == global::Spire.Presentation.Collections.TextLineFormatCollection.b("", n))
        {
            spacing = ChildHolder.CreateChild<LatinFont2>(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", n), new LatinFont2());
        }
        else if (A_0 == global::Spire.Presentation.Collections.TextLineFormatCollection.b("", n))
        {
            spacing = ChildHolder.CreateChild<TextRunFormat>(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", n), new TextRunFormat());
        }
        else
        {
            throw new Exception(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", n) + A_0);
        }

        return spacing;
    }

    /// <summary>
    /// Returns the delegate bound to CreateFontProperties, which fills the two-way fontProperties
    /// slot.
    /// </summary>
    public ChildHolder.VoidAction GetEastAsianFontAddHandler()
    {
        return fontPropertiesFactory;
    }

    /// <summary>
    /// Two-way version of the same rule: an occupied slot throws, a matching name creates that
    /// child, and any other name throws with A_0 appended.
    /// </summary>
    private ChildHolder CreateFontProperties(string A_0)
    {
        int m = 12;
        if (fontProperties != null)
        {
            throw new Exception(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", m));
        }

        if (A_0 == global::Spire.Presentation.Collections.TextLineFormatCollection.b("", m))
        {
            fontProperties = ChildHolder.CreateChild<BulletColor>(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", m), new BulletColor());
        }
        else if (A_0 == global::Spire.Presentation.Collections.TextLineFormatCollection.b("", m))
        {
            fontProperties = ChildHolder.CreateChild<BulletSize2>(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", m), new BulletSize2());
        }
        else
        {
            throw new Exception(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", m) + A_0);
        }

        return fontProperties;
    }

    /// <summary>
    /// Returns the delegate bound to CreateBulletFontProperties, which fills the three-way
    /// bulletFontProperties slot.
    /// </summary>
    public ChildHolder.VoidAction GetComplexScriptFontAddHandler()
    {
        return bulletFontFactory;
    }

    /// <summary>
    /// Three-way version of the rule: an occupied slot throws first, then A_0 picks one of three
    /// child types, and an unmatched name throws with A_0 appended.
    /// </summary>
    private ChildHolder CreateBulletFontProperties(string A_0)
    {
        int m = 19;
        if (bulletFontProperties != null)
        {
            throw new Exception(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", m));
        }

        if (A_0 == global::Spire.Presentation.Collections.TextLineFormatCollection.b("", m))
        {
            bulletFontProperties = ChildHolder.CreateChild<BulletFont2>(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", m), new BulletFont2());
        }
        else if (A_0 == global::Spire.Presentation.Collections.TextLineFormatCollection.b("", m))
        {
            bulletFontProperties = ChildHolder.CreateChild<Hyperlink>(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", m), new Hyperlink());
        }
        else if (A_0 == global::Spire.Presentation.Collections.TextLineFormatCollection.b("", m))
        {
            bulletFontProperties = ChildHolder.CreateChild<SymbolFont>(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", m), new SymbolFont());
        }
        else
        {
            throw new Exception(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", m) + A_0);
        }

        return bulletFontProperties;
    }

    /// <summary>
    /// Returns the delegate bound to CreateTabStops, which fills the two-way tabStops slot.
    /// </summary>
    public ChildHolder.VoidAction GetSymbolFontAddHandler()
    {
        return tabStopsFactory;
    }

    /// <summary>
    /// Two-way version of the rule for tabStops: an occupied slot throws, and an unmatched A_0
    /// throws with the name appended.
    /// </summary>
    private ChildHolder CreateTabStops(string A_0)
    {
        int c = 11;
        if (tabStops != null)
        {
            throw new Exception(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", c));
        }

        if (A_0 == global::Spire.Presentation.Collections.TextLineFormatCollection.b("", c))
        {
            tabStops = ChildHolder.CreateChild<TabStops>(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", c), new TabStops());
        }
        else if (A_0 == global::Spire.Presentation.Collections.TextLineFormatCollection.b("", c))
        {
            tabStops = ChildHolder.CreateChild<LinkBlock>(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", c), new LinkBlock());
        }
        else
        {
            throw new Exception(global::Spire.Presentation.Collections.TextLineFormatCollection.b("", c) + A_0);
        }

        return tabStops;
    }

    /// <summary>
    /// Returns the read-scaled value, or NaN when unset.
    /// </summary>
    public double GetLineSpacing()
    {
        return lineSpacing;
    }

    /// <summary>
    /// Setting NaN removes the attribute from the output; any other value is multiplied by 12700
    /// and rounded on write.
    /// </summary>
    public void SetLineSpacing(double span)
    {
        lineSpacing = span;
    }

    public double GetSpaceBefore()
    {
        return spaceBefore;
    }

    public void SetSpaceBefore(double span)
    {
        spaceBefore = span;
    }

    public int GetSpaceAfter()
    {
        return spaceAfter;
    }

    /// <summary>
    /// Setting -1 removes the attribute; any other value is written as given.
    /// </summary>
    public void SetSpaceAfter(int span)
    {
        spaceAfter = span;
    }

    public double GetIndent()
    {
        return indent;
    }

    public void SetIndent(double value)
    {
        indent = value;
    }

    public TextDirection GetDirection()
    {
        return direction;
    }

    /// <summary>
    /// Setting zero removes the attribute from the output.
    /// </summary>
    public void SetDirection(TextDirection value)
    {
        direction = value;
    }

    public double GetMarginLeft()
    {
        return marginLeft;
    }

    public void SetMarginLeft(double value)
    {
        marginLeft = value;
    }

    public OptionalBoolean GetRightToLeft()
    {
        return rightToLeft;
    }

    /// <summary>
    /// Setting OptionalBoolean.Null removes the attribute, and the same holds for bold, italic and
    /// underline.
    /// </summary>
    public void SetRightToLeft(OptionalBoolean value)
    {
        rightToLeft = value;
    }

    public OptionalBoolean GetBold()
    {
        return bold;
    }

    public void SetBold(OptionalBoolean value)
    {
        bold = value;
    }

    public Spire.Presentation.FontAlignmentType GetFontAlignment()
    {
        return fontAlignment;
    }

    /// <summary>
    /// Setting a value whose numeric form is zero removes the attribute.
    /// </summary>
    public void SetFontAlignment(Spire.Presentation.FontAlignmentType value)
    {
        fontAlignment = value;
    }

    public OptionalBoolean GetItalic()
    {
        return italic;
    }

    public void SetItalic(OptionalBoolean value)
    {
        italic = value;
    }

    public OptionalBoolean GetUnderline()
    {
        return underline;
    }

    public void SetUnderline(OptionalBoolean value)
    {
        underline = value;
    }

    /// <summary>
    /// Returns null when the child is absent. There is no plain setter; the delegate from
    /// GetRemoveHandler replaces the field instead.
    /// </summary>
    public BulletFormat GetBulletFormat()
    {
        return bulletFormat;
    }

    public BulletFormat GetUnderlineFormat()
    {
        return underlineFormat;
    }

    public BulletFormat GetHighlightFormat()
    {
        return highlightFormat;
    }

    public ChildHolder GetFontProperties()
    {
        return fontProperties;
    }

    /// <summary>
    /// Replaces the slot without the occupancy check the add handler performs; the holder's own
    /// name still decides what WriteXml emits.
    /// </summary>
    public void SetFontProperties(ChildHolder value)
    {
        fontProperties = value;
    }

    public ChildHolder GetBulletFontProperties()
    {
        return bulletFontProperties;
    }

    public void SetBulletFontProperties(ChildHolder value)
    {
        bulletFontProperties = value;
    }

    public ChildHolder GetTabStops()
    {
        return tabStops;
    }

    public void SetTabStops(ChildHolder value)
    {
        tabStops = value;
    }

    public ChildHolder GetSpacing()
    {
        return spacing;
    }

    public void SetSpacing(ChildHolder value)
    {
        spacing = value;
    }

    public ShadowFormat2 GetShadow()
    {
        return shadow;
    }

    public XmlPropertySerializer GetUnderlineSpacing()
    {
        return underlineSpacing;
    }

    /// <summary>
    /// Returns the stored ExtensionData as its BulletBlock base type, or null when absent.
    /// </summary>
    public BulletBlock GetCharacterSpacingValue()
    {
        return characterSpacingValue;
    }
}
