/*
 * Serializes cell formats and named styles into spreadsheet XML through an XmlWriter, leaving out
 * any attribute whose value equals its default. WriteExtendedFormat opens one element per format,
 * writes index-mapped values and flag attributes, then nests the optional alignment and border
 * children from WriteAlignment and WriteCellFlags before closing it. WriteCellStyles walks the
 * workbook's style collection and emits one cellStyle per entry through WriteCellStyle,
 * translating each style's format index through the shared xfIndexMap. The static Write*Attribute
 * helpers hold the default-suppression rule, and each needs a start element already open on the
 * writer.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Helper class for xml writing
/// </summary>
internal partial class SheetXmlWriter4
{	

    #region Private methods

    /// <summary>
    /// applyDefault is the default for six of the seven flag attributes; the last flag is always
    /// compared against false.
    /// </summary>
    private void WriteExtendedFormat( XmlWriter writer, int[] firstIndexMap, int[] secondIndexMap, CellFormat3 format, 
        Dictionary<int, int> xfIndexMap, bool applyDefault)
    {
        int index;
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (firstIndexMap == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }

        if (secondIndexMap == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }

        if (format == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }

        // This value is written as an attribute and also indexes both firstIndexMap and
        // secondIndexMap, so each array must be longer than it or the lookup throws after the
        // start element is already written.
        int formatIndex = format.kzs();
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), formatIndex.ToString());

        int secondValue = format.__nc837649cce43f2729138e72c();
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), secondValue.ToString());

        int thirdValue = format.kzh();
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), thirdValue.ToString());

        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), firstIndexMap[formatIndex].ToString());
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), secondIndexMap[formatIndex].ToString());

        // The format's index is translated through xfIndexMap when present and written unchanged
        // otherwise: with a map {3→1}, an index of 3 writes xf="1" while 7 writes xf="7".
        if (format.__n6b51d431df5d7f141cbececc())
        {
            if (!xfIndexMap.TryGetValue(format.kzu(), out index))
            {
                index = format.kzu();
            }
            writer.WriteAttributeString("xf", index.ToString());
        }

        // Each flag is written as "1" or "0" only when it differs from applyDefault; with
        // applyDefault true, a false flag writes "0" and a true one writes nothing.
        WriteBoolAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), format.__n31489056e0916d59fe3add79(), applyDefault);
        WriteBoolAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), format.__n44cb730c420480a0477b505a(), applyDefault);
        WriteBoolAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), format.__n2fca346db656187102ce806a(), applyDefault);
        WriteBoolAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), format.__n44c8031cb036a7350d8b9b86(), applyDefault);
        WriteBoolAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), format.__nd029fa3a95e174a19934857f(), applyDefault);
        WriteBoolAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), format.__n3ada92f28b4ceda38562ebf0(), applyDefault);
        WriteBoolAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), format.__n4fc82b26aecb47d2868c4efb(), false);

        // All attributes must come before these calls, because XmlWriter cannot add attributes to
        // an element once child content has been written.
        this.WriteAlignment(writer, format);
        this.WriteCellFlags(writer, format);

        writer.WriteEndElement();
    }
    private void WriteAlignment( XmlWriter writer, CellFormat3 format)
    {
        string serText;

        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (format == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        }

        // Returning early when every value is at its default avoids emitting an empty alignment
        // element.
        if (!this.IsDefaultAlignment(format))
        {
            writer.WriteStartElement("alignment");
        }
        else
        {
            return;
        }

        // Zero counts as the default horizontal value; other values are cast to HAlign2007, whose
        // ToString gives the member name, or the number if no member matches.
        if ((int)format.__n2858dcd1057d3eae7f7d5f78() != 0)
        {
            serText = ((HAlign2007)format.__n2858dcd1057d3eae7f7d5f78()).ToString();
            writer.WriteAttributeString("horizontal", serText);
        }

        // Bottom is treated as the default vertical alignment and is never written.
        if (format.__nda4ea2a5506f2693eae190d9() != VerticalAlignType.Bottom)
        {
            serText = ((VAlign2007)format.__nda4ea2a5506f2693eae190d9()).ToString();
            writer.WriteAttributeString("vertical", serText);
        }

        // Indent, reading order and text rotation are all omitted when zero.
        WriteIntAttribute(writer, "indent", format.__nbbb965ab0c80d6538cf2184b(), 0);

        WriteBoolAttribute(writer, "justifyLastLine", format.__nf74efabef12ea619e30b79bd(), false);

        WriteIntAttribute(writer, "readingOrder", format.__n8b940be7fb78aaa6b6567dd7(), 0);

        WriteBoolAttribute(writer, "relativeIndent", format.__n4523540f1504cd17100c4835(), false);

        WriteBoolAttribute(writer, "shrinkToFit", format.__n73475cb40a568e8da8a045ce(), false);

        WriteIntAttribute(writer, "textRotation", (int)format.__n031b4af5197ec30a926f48cf(), 0);

        writer.WriteEndElement();
    }
    /// <summary>
    /// Returns true only when every value WriteAlignment tests is at the default WriteAlignment
    /// uses, so the two methods must change together or an alignment element could be opened with
    /// no attributes.
    /// </summary>
    private bool IsDefaultAlignment(CellFormat3 format)
    {
        if (format.__n2858dcd1057d3eae7f7d5f78() != 0 ||
            format.__nbbb965ab0c80d6538cf2184b() != 0 ||
            format.__nf74efabef12ea619e30b79bd() ||
            format.__n8b940be7fb78aaa6b6567dd7() != 0 ||
            format.__n4523540f1504cd17100c4835() ||
            format.__n73475cb40a568e8da8a045ce() ||
            (int)format.__n031b4af5197ec30a926f48cf() != 0)
            return false;
        return format.__nda4ea2a5506f2693eae190d9() == VerticalAlignType.Bottom;
    }
    private void WriteCellFlags(XmlWriter writer, CellFormat3 format)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (format == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        }

        // This flag is also written as an attribute of the parent element; the border child is
        // only considered when it is true.
        if (!format.__n3ada92f28b4ceda38562ebf0())
        {
            return;
        }

        // With the first value false and the second true, both attributes below would equal their
        // defaults, so nothing is written instead of an empty border element.
        if (!format.__n86e50149658661312a9e0b35() && format.__nc75cb66ae28d8ebc6eded002())
        {
            return;
        }

        writer.WriteStartElement("border");

        WriteBoolAttribute(writer, "outline", format.__n86e50149658661312a9e0b35(), false);
        // The default here is true, so this attribute only ever appears as "0".
        WriteBoolAttribute(writer, "diagonalUp", format.__nc75cb66ae28d8ebc6eded002(), true);

        writer.WriteEndElement();
    }
    private void WriteCellStyles(XmlWriter writer, Dictionary<int, int> xfIndexMap)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        if (xfIndexMap == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }

        // The styles come from the shared workbook field; count is written before the loop and
        // matches the number of cellStyle children.
        XlsStylesCollection styles = workbook.InnerStyles;
        int count = styles.Count;

        writer.WriteStartElement("cellStyles");
        writer.WriteAttributeString("count", count.ToString());

        for (int i = 0; i < count; i++)
        {
            // Every entry must be an XlsStyle; any other type throws InvalidCastException.
            XlsStyle style = (XlsStyle)styles[i];
            WriteCellStyle(writer, style, xfIndexMap);
        }

        writer.WriteEndElement();
    }
    private void WriteCellStyle(XmlWriter writer, XlsStyle style,
        Dictionary<int, int> xfIndexMap)
    {
        if (writer == null)
        {
            throw new ArgumentNullException();
        }
        if (style == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        }
        if (xfIndexMap == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        }

        writer.WriteStartElement("cellStyle");
        writer.WriteAttributeString("name", MellaRio.Core.Spreadsheet.UtilityMethods.SpecialSymbolConvertForStyleName(style.Name));

        // Unlike the fallback in WriteExtendedFormat, the indexer throws KeyNotFoundException if
        // the style's format index is missing from the map.
        int xfIndex = xfIndexMap[style.ExtendedFormatIndex];
        writer.WriteAttributeString("xfId", xfIndex.ToString());

        // builtinId and the following attribute are written only for built-in styles, and the
        // second is skipped when its value is 255.
        if (style.BuiltIn)
        {
            StyleRecord3 record = style.Record;
            writer.WriteAttributeString("builtinId", record.nqy().ToString());

            if (record.nqz() != 255)
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), record.nqz().ToString());
            }
        }

        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one element per dictionary pair in the dictionary's enumeration order; an empty
    /// dictionary writes nothing, and all three names must be non-null and non-empty.
    /// </summary>
    private void WriteKeyValueElements(XmlWriter writer,
        System.Collections.Generic.IDictionary<string, string> values,
        string elementName, string keyAttributeName, string valueAttributeName, AttributeWriteOptions options)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (values == null)
        {
            throw new ArgumentNullException("ext = null");
        }

        if (elementName == null)
        {
            throw new ArgumentOutOfRangeException("extensionUri");
        }

        if (elementName.Length == 0)
        {
            throw new ArgumentOutOfRangeException("extensionUri");
        }

        if (keyAttributeName == null)
        {
            throw new ArgumentOutOfRangeException("attributeName = null");
        }

        if (keyAttributeName.Length == 0)
        {
            throw new ArgumentOutOfRangeException("attributeName = null");
        }

        if (valueAttributeName == null)
        {
            throw new ArgumentOutOfRangeException("attributeValue = null");
        }

        if (valueAttributeName.Length == 0)
        {
            throw new ArgumentOutOfRangeException("attributeValue = null");
        }

        foreach (KeyValuePair<string, string> kvp in values)
        {
            string key = kvp.Key;
            string value = kvp.Value;

            // Each pair becomes its own self-closed element carrying the key and value as
            // attributes.
            writer.WriteStartElement(elementName);
            writer.WriteAttributeString(keyAttributeName, key);
            writer.WriteAttributeString(valueAttributeName, value);
            writer.WriteEndElement();
        }
    }

    #endregion

    #region Static helpers

    /// <summary>
    /// Conversion of first char of string to lower case
    /// </summary>
    /// <param name="str">string to convert</param>
    /// <returns>converted string</returns>
    internal static string ToCamelCase(string str)
    {
        // Only the first character is lowered, using the current culture: "DarkGray" becomes
        // "darkGray". An empty string throws IndexOutOfRangeException at str[0].
        return str[0].ToString().ToLower() + str.Remove(0, 1);
    }




    /// <summary>
    /// Booleans serialize as "1" or "0"; with default false, true writes "1" and false writes
    /// nothing.
    /// </summary>
    internal static void WriteBoolAttribute(XmlWriter writer, string name, bool value, bool defaultValue)
    {
        if (value != defaultValue)
        {
            string serBool = value ? "1" : "0";
            writer.WriteAttributeString(name, serBool);
        }
    }
    internal static void WriteIntAttribute(XmlWriter writer, string name, int value, int defaultValue)
    {
        if (value != defaultValue)
        {
            string serString = value.ToString();
            writer.WriteAttributeString(name, serString);
        }
    }
    internal static void WriteDoubleAttribute(XmlWriter writer, string name, double value, double defaultValue)
    {
        WriteDoubleAttribute(writer, name, value, defaultValue, null);
    }
    /// <summary>
    /// XmlConvert gives culture-invariant text, so 1.5 is always written "1.5"; the default check
    /// is exact floating-point equality.
    /// </summary>
    internal static void WriteDoubleAttribute(XmlWriter writer, string name, double value, double defaultValue, string namespaceUri)
    {
        if (value != defaultValue)
        {
            string serString = XmlConvert.ToString(value);
            writer.WriteAttributeString(name, namespaceUri, serString);
        }
    }
    internal static void WriteStringAttribute(XmlWriter writer, string name, string value, string defaultValue)
    {
        // String comparison here is by value, not reference.
        if (value != defaultValue)
        {
            writer.WriteAttributeString(name, value);
        }
    }
    internal static void WriteEnumAttribute(XmlWriter writer, string name, Enum value, Enum defaultValue)
    {
        // object.Equals compares the boxed enums, so a value of a different enum type never
        // matches the default; the name is then camel-cased, as with "Bottom" becoming "bottom".
        if (!object.Equals(value, defaultValue))
        {
            writer.WriteAttributeString(name, SheetXmlWriter4.ToCamelCase(value.ToString()));
        }
    }
    internal static void WriteStringElement(XmlWriter writer, string name, string value, string defaultValue)
    {
        // Writes a whole child element rather than an attribute, so unlike the other helpers it
        // may follow child content.
        if (value != defaultValue)
        {
            writer.WriteElementString(name, value);
        }
    }

    #endregion
}
