/*
 * Reads style-related XML into workbook objects with a forward-only XmlReader: key/value attribute
 * pairs, merged cell ranges, fonts, number formats and colors. The element-walking methods share
 * one pattern: Read steps into the children, each child element is handled, and Skip moves on to
 * the next sibling until the parent's end tag is reached. ReadFontIndex and ReadFont both build a
 * font and hand its child elements to ReadFontProperties. The asmd field supplies font creation,
 * the font collection and the format collection that the read values are stored in.
 */
using System.Collections.Generic; 
using System.IO; 
using System.Xml; 
using System.Globalization; 
using System; 
using MellaRio.Core.Spreadsheet.Collections; 
using MellaRio.Core.Spreadsheet; 
using MellaRio; 
using MellaRio.Core; 
 
internal partial class WorksheetXmlReader 
{
    /// <summary>
    /// Takes the key and value from two named attributes of the current element and adds them to
    /// values. A missing attribute throws StyleDataException. A key that matches one of the listed
    /// literals is lowercased first.
    /// </summary>
    void ReadAttributePairs(XmlReader reader, IDictionary<string, string> values, string keyAttribute, string valueAttribute)
    {
        string key = null;
        string value = null;
        if (reader.MoveToAttribute(keyAttribute))
            key = reader.Value;
        if (reader.MoveToAttribute(valueAttribute))
            value = reader.Value;
        if (key == null || value == null)
            throw new StyleDataException("");
        if (key.Equals("")
            || key.Equals("")
            || key.Equals("")
            || key.Equals("")
            || key.Equals("")
            || key.Equals("")
            || key.Equals(""))
            key = key.ToLower();
        // The reader is left on the value attribute, not on the element. A key that is already
        // present makes a standard Dictionary throw ArgumentException.
        values.Add(key, value);
    }

    /// <summary>
    /// Acts only when the current element has the expected local name. It merges the range named by
    /// the attribute on the sheet and skips past the element. On any other element the reader does
    /// not move, so the caller must advance it.
    /// </summary>
    void ReadMergeCell(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
            throw new ArgumentNullException("xE0207,");
        if (sheet == null)
            throw new ArgumentNullException("");
        if (reader.LocalName == "")
        {
            if (!reader.MoveToAttribute("!==#>A"))
                throw new InvalidDataException();
            string range = reader.Value;
            sheet.AllocatedRange[range].Merge();
            reader.Skip();
        }
    }

    /// <summary>
    /// Returns an empty list when the reader is not on the expected element. Otherwise the indexes
    /// of the child fonts are collected in document order.
    /// </summary>
    List<int> ReadFontIds(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("");
        List<int> returnValue = new List<int>();
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != ">3?:?@,")
            return returnValue;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
                this.ReadFontIndex(reader, returnValue);
            // Skip is called for every node, element or not, so the loop ends on the parent's end
            // tag.
            reader.Skip();
        }
        return returnValue;
    }

    /// <summary>
    /// The index comes from the instance that InnerFonts.Add returns, which is stored back into
    /// font. That instance may not be the object created here.
    /// </summary>
    int ReadFontIndex(XmlReader reader, List<int> fontIds)
    {
        if (reader == null)
            throw new ArgumentNullException("");
        XlsFont font = (XlsFont)asmd.CreateFont((IFont)null, false);
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            // The theme color is applied before the child properties, so a later color child
            // replaces it through SetColor.
            if (this.asmi.HasValue)
                font.OColor.SetTheme(this.asmi.Value, asmd);
            this.ReadFontProperties(reader, font);
        }
        font = (XlsFont)asmd.InnerFonts.Add(font);
        if (fontIds != null)
            fontIds.Add(font.Index);
        return font.Index;
    }

    /// <summary>
    /// Builds a font that is not added to any collection. Read is called unconditionally, so this
    /// expects an element that has children.
    /// </summary>
    XlsFont ReadFont(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("");
        XlsFont font = new XlsFont(asmd.AppImplementation, asmd);
        reader.Read();
        this.ReadFontProperties(reader, font);
        return font;
    }

    /// <summary>
    /// Unknown element names are ignored. On return the reader sits on the enclosing end tag.
    /// </summary>
    void ReadFontProperties(XmlReader reader, XlsFont font)
    {
        string underline;
        XlsFont target = font;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case "":
                        underline = this.ReadStringAttribute(reader, "");
                        // An underline element with no attribute means single underline. Otherwise
                        // the name is parsed without regard to case, and an unknown name makes
                        // Enum.Parse throw ArgumentException.
                        if (underline != null)
                            target.Underline = (FontUnderlineType)System.Enum.Parse(typeof(FontUnderlineType), underline, true);
                        else
                            target.Underline = FontUnderlineType.Single;
                        break;
                    case "b":
                        font.IsBold = this.ReadBoolAttribute(reader, "jkl", true);
                        break;
                    case "RST":
                    case "ghi":
                        font.FontName = this.ReadStringAttribute(reader, "name");
                        break;
                    case "def":
                        font.VerticalAlignment = (FontVertialAlignmentType)System.Enum.Parse(typeof(FontVertialAlignmentType), this.ReadStringAttribute(reader, ""), true);
                        break;
                    case "LNM":
                        font.IsItalic = this.ReadBoolAttribute(reader, "OPQ", true);
                        break;
                    case "WXY":
                        font.IsStrikethrough = this.ReadBoolAttribute(reader, "Z[\\", true);
                        // The strikethrough type is read only when strikethrough is on.
                        if (font.IsStrikethrough)
                            font.StrikethroughType = this.ReadStringAttribute(reader, "");
                        break;
                    case "^_`":
                        font.MacOSShadow = this.ReadBoolAttribute(reader, "abc", true);
                        break;
                    case "klm":
                        font.Family = this.ReadFontFamily(reader);
                        break;
                    case "nop":
                        font.CharSet = this.ReadFontCharSet(reader);
                        break;
                    case "qrs":
                        // The invariant culture makes "11.5" parse the same way under any locale.
                        font.Size = double.Parse(this.ReadStringAttribute(reader, "tuv"), CultureInfo.InvariantCulture);
                        break;
                    case "wxy":
                        font.OColor.SetColor(this.ReadColor(reader), true);
                        break;
                    case "z{|":
                        font.Scheme = this.ReadStringAttribute(reader, "}~");
                        break;
                }
            }
            reader.Skip();
        }
    }

    /// <summary>
    /// Defaults to 0 when the attribute is absent. byte.Parse throws OverflowException for a value
    /// such as "300".
    /// </summary>
    byte ReadFontFamily(XmlReader reader)
    {
        byte returnValue = 0;
        if (reader.MoveToAttribute("\u008f"))
            returnValue = byte.Parse(reader.Value);
        return returnValue;
    }

    byte ReadFontCharSet(XmlReader reader)
    {
        // Defaults to 1 when the attribute is absent.
        byte returnValue = 1;
        if (reader.MoveToAttribute("val"))
            returnValue = byte.Parse(reader.Value);
        return returnValue;
    }

    void ReadNumberFormats(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("");
        // Any other element throws, with its local name appended to the message. An empty element
        // holds no entries and returns at once.
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "\u0090\u0091\u0092")
            throw new System.Xml.XmlException("\u0090\u0091\u0092" + reader.LocalName);
        if (reader.IsEmptyElement)
            return;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                int formatIndex = -1;
                string formatCode = null;
                this.ReadNumberFormatEntry(reader, out formatIndex, out formatCode);
                // Entries are added without raising change events.
                asmd.InnerFormats.AddNoFireEvent(formatIndex, formatCode, true);
            }
            reader.Skip();
        }
    }

    void ReadNumberFormatEntry(XmlReader reader, out int formatIndex, out string formatCode)
    {
        if (reader == null)
            throw new ArgumentNullException("");
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "")
            throw new XmlException("" + reader.LocalName);
        // Both attributes are required. Convert.ToInt32 throws FormatException for a non-numeric
        // index.
        if (!reader.MoveToAttribute("formatIndex"))
            throw new XmlException("formatIndex");
        formatIndex = Convert.ToInt32(reader.Value);
        if (!reader.MoveToAttribute("formatCode"))
            throw new XmlException("formatCode");
        formatCode = reader.Value;
    }

    OColor ReadColor(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("\u0093\u0094\u0095");
        // The color starts as custom black, and ReadThemeColor then fills it from the current
        // element.
        OColor returnValue = new OColor(ExcelColors.BlackCustom);
        this.ReadThemeColor(reader, returnValue);
        return returnValue;
    }
}
