/*
 * Serializes workbook parts to spreadsheet XML: cell and named styles, key/value entry lists and
 * the sheet's row data. WriteSheetData walks row numbers and hands each existing row to WriteCell,
 * which writes the row's attributes and then its cells. Named styles go out through WriteEntries
 * and WriteStyle, and xfIndexes maps each internal format index to the xfId written in the file.
 * The static Write*Attribute and Write*Element helpers write an item only when its value differs
 * from the given default, so default values are left out.
 */
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;

internal partial class XlsxSerializer
{
	private void WriteNode(System.Xml.XmlWriter writer, CellStyle4 format)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("styleWriter");
		}
		if (format == null)
		{
			throw new ArgumentNullException("format");
		}
		// Returns before anything is written unless this check on the format passes.
		if (!format.__ne22aa5195d3e052c35b9387e())
		{
			return;
		}
		// Hidden defaults to false and locked to true, so in this case both attributes would be
		// skipped and the element would be empty.
		if (!format.ᜀ() && format.ᝎ())
		{
			return;
		}
		string localName = "style";
		writer.WriteStartElement(localName);
		WriteBoolAttribute(writer, "hidden", format.ᜀ(), false);
		WriteBoolAttribute(writer, "locked", format.ᝎ(), true);
		writer.WriteEndElement();
	}

	private void WriteEntries(System.Xml.XmlWriter writer, Dictionary<int, int> xfIndexes)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("stylesWriter");
		}
		if (xfIndexes == null)
		{
			throw new ArgumentNullException("xfIndexes");
		}
		// The count attribute equals the collection count, and one cellStyle child follows per
		// entry, in collection order.
		XlsStylesCollection innerStyles = workbook.InnerStyles;
		int count = innerStyles.Count;
		string localName = "styles";
		writer.WriteStartElement(localName);
		writer.WriteAttributeString("count", count.ToString());
		int j;
		for (j = 0; j < count; j++)
		{
			XlsStyle style = (XlsStyle)innerStyles[j];
			WriteStyle(writer, style, xfIndexes);
		}
		writer.WriteEndElement();
	}

	private void WriteStyle(System.Xml.XmlWriter writer, XlsStyle style, Dictionary<int, int> xfIndexes)
	{
		if (writer == null)
		{
			throw new ArgumentNullException();
		}
		if (style == null)
		{
			throw new ArgumentNullException("style");
		}
		if (xfIndexes == null)
		{
			throw new ArgumentNullException("xfIndexes");
		}
		string localName = "cellStyle";
		writer.WriteStartElement(localName);
		writer.WriteAttributeString("name", style.Name);
		// The Dictionary indexer throws KeyNotFoundException if the style's format index has no
		// entry, so xfIndexes must cover every style's ExtendedFormatIndex.
		int xfIndex = xfIndexes[style.ExtendedFormatIndex];
		writer.WriteAttributeString("xfId", xfIndex.ToString());
		// builtinId and level are written only for built-in styles.
		if (style.BuiltIn)
		{
			sprᴁ record = style.Record;
			byte builtinId = record.ᜁ();
			writer.WriteAttributeString("builtinId", builtinId.ToString());
			// A value of 255 leaves the level attribute out. Any other value, for example 2,
			// writes level="2".
			if (record.ᜀ() != 255)
			{
				byte level = record.ᜀ();
				writer.WriteAttributeString("level", level.ToString());
			}
		}
		writer.WriteEndElement();
	}

	private void WriteEntries(System.Xml.XmlWriter writer, IDictionary<string, string> entries, string tagName, string keyAttribute, string valueAttribute, ExtensionContext context)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (entries == null)
		{
			throw new ArgumentNullException("entries");
		}
		if (tagName == null)
		{
			throw new ArgumentOutOfRangeException("tagName");
		}
		if (tagName.Length == 0)
		{
			throw new ArgumentOutOfRangeException("tagName");
		}
		if (keyAttribute == null)
		{
			throw new ArgumentOutOfRangeException("namespaceUri");
		}
		if (keyAttribute.Length == 0)
		{
			throw new ArgumentOutOfRangeException("namespaceUri");
		}
		if (valueAttribute == null)
		{
			throw new ArgumentOutOfRangeException("nameAttribute");
		}
		if (valueAttribute.Length == 0)
		{
			throw new ArgumentOutOfRangeException("nameAttribute");
		}
		// Writes one element per pair as siblings, with no wrapper, so the caller must already
		// have a parent element open. An empty dictionary writes nothing.
		foreach (KeyValuePair<string, string> item in entries)
		{
			string key = item.Key;
			string value = item.Value;
			writer.WriteStartElement(tagName);
			writer.WriteAttributeString(keyAttribute, key);
			writer.WriteAttributeString(valueAttribute, value);
			writer.WriteEndElement();
		}
	}

	internal static string LowerFirstLetter(string text)
	{
		// Turns "Solid" into "solid". An empty string throws at text[0], and the lowering uses the
		// current culture.
		return char.ToLower(text[0]) + text.Remove(0, 1);
	}

	internal static void WriteBoolAttribute(System.Xml.XmlWriter writer, string attributeName, bool value, bool defaultValue)
	{
		// For example, hidden=true with default false writes hidden="1". A value equal to its
		// default writes no attribute.
		if (value != defaultValue)
		{
			string text = (value ? "1" : "0");
			writer.WriteAttributeString(attributeName, text);
		}
	}

	internal static void WriteIntAttribute(System.Xml.XmlWriter writer, string attributeName, int value, int defaultValue)
	{
		if (value != defaultValue)
		{
			string text = value.ToString();
			writer.WriteAttributeString(attributeName, text);
		}
	}

	internal static void WriteDoubleAttribute(System.Xml.XmlWriter writer, string attributeName, double value, double defaultValue)
	{
		WriteQualifiedDoubleAttribute(writer, attributeName, value, defaultValue, null);
	}

	internal static void WriteQualifiedDoubleAttribute(System.Xml.XmlWriter writer, string attributeName, double value, double defaultValue, string namespaceUri)
	{
		// Both values are compared exactly. XmlConvert gives culture-invariant text, so 15.0
		// becomes "15". A null namespaceUri writes the attribute without a namespace.
		if (value != defaultValue)
		{
			string text = XmlConvert.ToString(value);
			writer.WriteAttributeString(attributeName, namespaceUri, text);
		}
	}

	internal static void WriteStringAttribute(System.Xml.XmlWriter writer, string attributeName, string value, string defaultValue)
	{
		// Uses string equality, so a null value against a null default is skipped as well.
		if (value != defaultValue)
		{
			writer.WriteAttributeString(attributeName, value);
		}
	}

	internal static void WriteEnumAttribute(System.Xml.XmlWriter writer, string attributeName, Enum value, Enum defaultValue)
	{
		// Static Equals compares the boxed enums, so two values of different enum types never
		// count as equal, even when their underlying numbers match.
		if (!Equals(value, defaultValue))
		{
			writer.WriteAttributeString(attributeName, LowerFirstLetter(value.ToString()));
		}
	}

	internal static void WriteStringElement(System.Xml.XmlWriter writer, string elementName, string value, string defaultValue)
	{
		if (value != defaultValue)
		{
			writer.WriteElementString(elementName, value);
		}
	}

	private static void WriteQualifiedStringElement(System.Xml.XmlWriter writer, string elementName, string value, string defaultValue, string prefix)
	{
		if (value != defaultValue)
		{
			writer.WriteElementString(prefix, elementName, null, value);
		}
	}

	private static void WriteIntElement(System.Xml.XmlWriter writer, string elementName, int value, int defaultValue)
	{
		if (value != defaultValue)
		{
			string text = value.ToString();
			writer.WriteElementString(elementName, text);
		}
	}

	public void WriteSheetData(System.Xml.XmlWriter writer, XlsCellRecordCollection cells, Dictionary<int, int> xfIndexes, string cellTag, Dictionary<string, string> attributes, bool writeSpans)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("sheetDataWriter");
		}
		if (cells == null)
		{
			throw new ArgumentNullException("cells");
		}
		writer.WriteStartElement("sheetData");
		// Extra attributes must be written before any child element, while the sheetData start tag
		// is still open.
		WriteAttributes(writer, attributes);
		int firstRow = cells.FirstRow;
		int lastRow = cells.LastRow;
		// FirstRow and LastRow are one-based and inclusive. Each i is shifted to a zero-based
		// index, and row numbers the collection doesn't contain are skipped.
		for (int i = firstRow; i <= lastRow; i++)
		{
			if (!cells.ContainsRow(i - 1))
			{
				continue;
			}
			sprỢ row = cells.Table.ᜄ().ᜁ(i - 1);
			WriteCell(writer, row, cells, i - 1, xfIndexes, cellTag, writeSpans);
		}
		writer.WriteEndElement();
	}

	private void WriteAttributes(System.Xml.XmlWriter writer, Dictionary<string, string> attributes)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (attributes == null || attributes.Count == 0)
		{
			return;
		}
		foreach (KeyValuePair<string, string> current in attributes)
		{
			writer.WriteAttributeString(current.Key, current.Value);
		}
	}

	private void WriteCell(System.Xml.XmlWriter writer, sprỢ row, XlsCellRecordCollection cells, int rowIndex, Dictionary<int, int> xfIndexes, string cellTag, bool writeSpans)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (row == null)
		{
			throw new ArgumentNullException("row");
		}
		writer.WriteStartElement("row");
		// Converts the zero-based index back to the one-based r attribute, so index 0 is written
		// as r="1".
		WriteStringAttribute(writer, "r", (rowIndex + 1).ToString(), string.Empty);
		if (writeSpans && row.hpz() >= 0)
		{
			// The column bounds are zero-based, so bounds 0 and 4 give spans="1:5". A negative
			// first bound leaves spans out.
			string value = (row.hpz() + 1).ToString() + ":" + (row.hqb() + 1).ToString();
			WriteStringAttribute(writer, "spans", value, string.Empty);
		}
		// s and customFormat are written only when the row's format index has an xfIndexes entry.
		// A mapped index of 0 still omits s.
		if (xfIndexes != null && xfIndexes.ContainsKey((int)row.ᜇ()))
		{
			WriteIntAttribute(writer, "s", xfIndexes[(int)row.ᜇ()], 0);
			WriteBoolAttribute(writer, "customFormat", row.hqk(), false);
		}
		// The stored height is divided by 20. A stored 300 gives 15, and 255 gives 12.75, which
		// equals the default and is omitted.
		WriteDoubleAttribute(writer, "customHeight", row.hqg() / 20.0, 12.75);
		// Changes a flag on the row record itself, so serializing has a side effect on the row.
		if (row.hqg() != cells.AppImplementation.ᜅ() && row.ᜌ())
		{
			row.ᜊ(true);
		}
		WriteBoolAttribute(writer, "hidden", row.ᜣ(), false);
		WriteBoolAttribute(writer, "heightChanged", row.hqf(), false);
		WriteBoolAttribute(writer, "collapsed", row.ᜅ(), false);
		WriteIntAttribute(writer, "outlineLevel", (int)row.hqh(), 0);
		WriteBoolAttribute(writer, "thickTop", row.ᜟ(), false);
		WriteBoolAttribute(writer, "thickBottom", row.ᜑ(), false);
		// Cell children are written inside the row element, before it is closed.
		WriteRows(writer, row, cells, xfIndexes, cellTag);
		writer.WriteEndElement();
	}
}
