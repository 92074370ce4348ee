/*
 * Reads an XML theme document into the theme of a workbook context. Load stores the document and
 * calls ReadWorkbook. ReadWorkbook finds a child element under the root and passes its colors,
 * fonts and fills children to their readers. Each reader writes into m_book.Theme: color entries
 * go into slots found from their element names, major and minor font collections are replaced, and
 * fill styles are appended in document order. The readers change the theme in place, so values
 * that the document does not supply keep what the theme already held.
 */
using System;
using System.Collections;
using System.Xml;
using System.Drawing;

internal class SpreadsheetPartReader
{
    private RecordTable6 m_sheet;
    private WorkbookContext3 m_book;
    private string m_sheetName;
    private XmlDocument m_doc; //document tree

    /// <summary>
    /// Takes the workbook from the sheet's Parent, so both constructors leave m_book set; every
    /// reader dereferences it.
    /// </summary>
    internal SpreadsheetPartReader(RecordTable6 sheet, string name)
    {
        m_sheet = sheet;
        m_book = sheet.Parent;
        m_sheetName = name;
    }

    /// <summary>
    /// With this constructor m_sheet stays null.
    /// </summary>
    internal SpreadsheetPartReader(WorkbookContext3 book, string name)
    {
        m_book = book;
        m_sheetName = name;
    }

    internal void Load(XmlDocument doc)
    {
        this.m_doc = doc;
        ReadWorkbook();
    }

    private void ReadWorkbook()
    {
        // The flag is set only when the root exists, is in the main namespace and settings are
        // present; a null DocumentSettings skips it silently.
        if (m_doc.DocumentElement != null && m_doc.DocumentElement.NamespaceURI == XmlConstants.MainNS && m_book.DocumentSettings != null)
        {
            m_book.DocumentSettings.UsesMainNamespace = true;
        }
        // When no matching child is returned, nothing further is read and the theme keeps its
        // previous values.
        XmlElement element = CodeTranslator.FindChildElement(m_doc.DocumentElement, XmlConstants.dashboardLbl);
        if (element != null)
        {
            // Non-element nodes such as comments or whitespace are skipped, and unrecognized
            // element names are ignored, so children are handled in document order.
            IEnumerator enumerator = element.ChildNodes.GetEnumerator();
            using (enumerator as IDisposable)
            {
                while (enumerator.MoveNext())
                {
                    object current = enumerator.Current;
                    if (current is XmlElement)
                    {
                        XmlElement child = (XmlElement)current;
                        string localName = child.LocalName;
                        if (localName == XmlConstants.colorsLbl)
                        {
                            ReadColors(child);
                        }
                        else if (localName == XmlConstants.fontsLbl)
                        {
                            ReadFonts(child);
                        }
                        else if (localName == XmlConstants.fillsLbl)
                        {
                            ReadFills(child);
                        }
                    }
                }
            }
        }
    }

    private void ReadFills(XmlElement element)
    {
        // Enumerating an XmlElement walks its child nodes; only fill style list children are
        // passed on.
        IEnumerator enumerator = element.GetEnumerator();
        using (enumerator as IDisposable)
        {
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                if (current is XmlElement)
                {
                    XmlElement child = (XmlElement)current;
                    if (child.LocalName == XmlConstants.fillStyleListLbl)
                    {
                        ReadFillStyles(child);
                    }
                }
            }
        }
    }

    private void ReadFillStyles(XmlElement element)
    {
        IEnumerator enumerator = element.GetEnumerator();
        using (enumerator as IDisposable)
        {
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                if (current is XmlElement)
                {
                    XmlElement node = (XmlElement)current;
                    // A fill is created for every element child and added below even when it is
                    // neither solid nor gradient. The list therefore keeps one entry per child,
                    // and positions match the document.
                    ArrayDecoder fill = new ArrayDecoder(m_book, m_book);
                    string localName = node.LocalName;
                    if (localName == XmlConstants.solidFillLbl)
                    {
                        // Collects modifiers read with the color; the alpha is taken from here
                        // afterwards.
                        EntryList5 entries = new EntryList5();
                        ColorValue color = ColorConverter3.ReadColor(CreateElementReader(node), entries);
                        fill.SetFillType(BitFormat.Solid);
                        // The color is resolved against the workbook before it is stored as ARGB;
                        // the locked flag is copied separately on the next line.
                        fill.GetSolidFill().SetColor(Color.FromArgb(color.GetArgbValue(m_book)));
                        fill.GetSolidFill().ColorValue.Locked = color.Locked;
                        // Alpha is applied only when one was read. The cast needs a boxed int, or
                        // it throws InvalidCastException.
                        object alpha = entries.GetValue(ValueKind5.Alpha);
                        if (alpha != null)
                        {
                            fill.GetSolidFill().SetAlpha((int)alpha);
                        }
                    }
                    else if (localName == XmlConstants.gradientFillLbl)
                    {
                        fill.SetFillType(BitFormat.Gradient);
                        GradientFill gradient = fill.GetGradientFill();
                        ColorConverter3.ReadGradientFill(CreateElementReader(node), gradient);
                    }
                    m_book.Theme.FillStyles.Items.Add(fill);
                }
            }
        }
    }

    private void ReadFonts(XmlElement element)
    {
        // Major and minor fonts are each optional; a missing one leaves the existing collection
        // untouched.
        XmlElement major = CodeTranslator.FindChildElement(element, XmlConstants.majorFontLbl);
        if (major != null)
        {
            m_book.Theme.FontScheme.MajorFont = ReadFontCollection(major);
        }
        XmlElement minor = CodeTranslator.FindChildElement(element, XmlConstants.minorFontLbl);
        if (minor != null)
        {
            m_book.Theme.FontScheme.MinorFont = ReadFontCollection(minor);
        }
    }

    private StyleRecord2 ReadFontCollection(XmlElement element)
    {
        // Fields that no child sets keep their default values.
        StyleRecord2 fonts = new StyleRecord2();
        IEnumerator enumerator = element.ChildNodes.GetEnumerator();
        using (enumerator as IDisposable)
        {
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                if (current is XmlElement)
                {
                    XmlElement cur = (XmlElement)current;
                    string name = cur.LocalName;
                    if (name == XmlConstants.latinLbl)
                    {
                        string typeface = CodeTranslator.GetAttributeValue(cur, XmlConstants.typefaceLbl);
                        // A missing or empty typeface leaves the field unset; a later duplicate
                        // element overwrites an earlier one.
                        if (typeface != null && typeface != "")
                        {
                            fonts.Latin = typeface;
                        }
                    }
                    else if (name == XmlConstants.eastAsianLbl)
                    {
                        string typeface = CodeTranslator.GetAttributeValue(cur, XmlConstants.typefaceLbl);
                        if (typeface != null && typeface != "")
                        {
                            fonts.EastAsian = typeface;
                        }
                    }
                    else if (name == XmlConstants.complexScriptLbl)
                    {
                        string typeface = CodeTranslator.GetAttributeValue(cur, XmlConstants.typefaceLbl);
                        if (typeface != null && typeface != "")
                        {
                            fonts.ComplexScript = typeface;
                        }
                    }
                    else if (name == XmlConstants.fontLbl)
                    {
                        // Unlike the latin, east asian and complex script cases, an empty typeface
                        // is accepted here as long as both attributes exist. A script that
                        // GetScriptIndex does not know returns -1, and that font is dropped.
                        string script = CodeTranslator.GetAttributeValue(cur, XmlConstants.scriptLbl);
                        string typeface = CodeTranslator.GetAttributeValue(cur, XmlConstants.typefaceLbl);
                        if (script != null && typeface != null)
                        {
                            int index = m_book.Theme.FontScheme.GetScriptIndex(script);
                            if (index != -1)
                            {
                                fonts.ScriptFonts[index] = typeface;
                            }
                        }
                    }
                }
            }
        }
        return fonts;
    }

    private void ReadColors(XmlElement element)
    {
        // The name attribute is stored as it is read.
        m_book.Theme.ColorSchemeName = CodeTranslator.GetAttributeValue(element, XmlConstants.nameString);
        XmlNodeList nodes = element.ChildNodes;
        for (int i = 0; i < nodes.Count; i++)
        {
            object current = nodes[i];
            if (current is XmlElement)
            {
                // A null entry has no usable color, so its slot in Colors keeps its old value.
                ColorEntry entry = ReadColorEntry((XmlElement)current);
                if (entry != null)
                {
                    // The slot comes from the entry's name, which ReadColorEntry takes from the
                    // wrapping element.
                    int index = CodeTranslator.IndexOfKeyword(entry.Name);
                    m_book.Theme.Colors[index] = entry;
                }
            }
        }
    }

    private ColorEntry ReadColorEntry(XmlElement element)
    {
        // Starting from Color.Empty means an entry with no recognized child is reported as null
        // below.
        ColorEntry entry = new ColorEntry();
        entry.SetColor(Color.Empty);
        XmlNodeList nodes = element.ChildNodes;
        for (int i = 0; i < nodes.Count; i++)
        {
            if (!(nodes[i] is XmlElement))
            {
                continue;
            }
            // Only the first element child is examined, because the loop breaks after it whatever
            // its kind.
            XmlElement cur = (XmlElement)nodes[i];
            string hex = null;
            if (cur.LocalName == XmlConstants.systemColorLbl)
            {
                // An explicit last color takes priority over the fallback chosen from the system
                // color name.
                XmlAttribute lastColor = XmlHelper2.GetAttribute(cur, XmlConstants.lastColorLbl);
                if (lastColor != null)
                {
                    hex = lastColor.Value;
                }
                XmlAttribute systemName = XmlHelper2.GetAttribute(cur, XmlConstants.valLbl);
                if (systemName != null)
                {
                    entry.SystemColorName = systemName.Value;
                    if (hex == null)
                    {
                        // Fallback when no last color is given: windowText maps to the dark hex
                        // and any other system name to the light hex. If both attributes are
                        // missing, hex stays null and the entry is discarded.
                        if (systemName.Value == XmlConstants.windowTextLbl)
                        {
                            hex = XmlConstants.darkColorHex;
                        }
                        else
                        {
                            hex = XmlConstants.lightColorHex;
                        }
                    }
                }
                // The entry is marked as a system color even when neither attribute was present.
                entry.SetSystemColor(true);
            }
            if (cur.LocalName == XmlConstants.rgbColorLbl)
            {
                XmlAttribute value = XmlHelper2.GetAttribute(cur, XmlConstants.valLbl);
                if (value != null)
                {
                    hex = value.Value;
                }
                // Attributes other than val are kept as name/value pairs so they can travel with
                // the entry. They are stored only when at least one exists.
                ArrayList extra = new ArrayList();
                IEnumerator enumerator = cur.Attributes.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    XmlAttribute attribute = (XmlAttribute)enumerator.Current;
                    if (attribute.Name == XmlConstants.valLbl)
                    {
                        continue;
                    }
                    extra.Add(new StringPair(attribute.Name, attribute.Value));
                }
                if (extra.Count > 0)
                {
                    entry.Properties.SetValue(ElementKind.ExtraAttributes, extra);
                }
            }
            if (hex != null)
            {
                // A child that yields no hex leaves the color empty.
                entry.Value = CodeTranslator.ParseHexColor(hex);
            }
            break;
        }
        // ReadColors uses this name to find the slot, so it must come from the wrapping element
        // rather than the color child.
        entry.Name = element.LocalName;
        if (ColorHelper.IsEmpty(entry.GetColor()))
        {
            return null;
        }
        return entry;
    }

    private XmlTextReader CreateElementReader(XmlElement element)
    {
        // The element is re-read from its outer XML so the color converter readers can consume it
        // as a stream. Whitespace is skipped, and the single Read positions the reader on the
        // element's start tag before it is handed over.
        string xml = element.OuterXml;
        XmlTextReader reader = XmlHelper.CreateReaderFromParts(xml, XmlNodeType.Element, null);
        reader.WhitespaceHandling = WhitespaceHandling.None;
        reader.Read();
        return reader;
    }
}
