/*
 * Writes a workbook's cell formats and named cell styles as XML through an XmlWriter, along with
 * helpers that write an attribute only when its value differs from a given default.
 * SerializeCellXfs writes one format element with index attributes and flags, then calls
 * WriteAlignment and WriteProtection, which may each add a child element. WriteCellStyles loops
 * over aibg.InnerStyles and writes one element per style through WriteCellStyle. Both paths read
 * dictXFIndex, whose values are written in place of its keys, so the caller must fill it before
 * either path runs.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter
{
	private void SerializeCellXfs(XmlWriter writer, int[] fontsArray, int[] borderArray, ExtendedFormat iStyle, Dictionary<int, int> dictXFIndex, bool isStyleXf)
	{
		// Every element and attribute name in this method comes from RecordTableEnumerator.b
		// called with this key.
		int key = 15;

		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		if (fontsArray == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		if (borderArray == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		if (iStyle == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));

		// formatIndex also indexes fontsArray and borderArray, so both arrays need more than
		// formatIndex entries or an IndexOutOfRangeException is thrown.
		int formatIndex = iStyle.GetExtendedFormatIndex();
		writer.WriteStartElement(RecordTableEnumerator.b("", key));
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), formatIndex.ToString());
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), iStyle.__neb624dbe56eb6620ae62080c().ToString());
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), iStyle.GetFontIndex().ToString());
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), fontsArray[formatIndex].ToString());
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), borderArray[formatIndex].ToString());

		// The parent index is translated through dictXFIndex and falls back to the raw GetXfIndex
		// value when there is no entry. For example, with the map {3→1}, index 3 writes "1" and
		// index 7 writes "7".
		if (iStyle.HasOwnXf())
		{
			int val;

			if (!dictXFIndex.TryGetValue(iStyle.GetXfIndex(), out val))
			{
				val = iStyle.GetXfIndex();
			}

			writer.WriteAttributeString(RecordTableEnumerator.b("", key), val.ToString());
		}

		// These six flags use isStyleXf as their default, so a flag equal to isStyleXf is left
		// out. With isStyleXf true, only the false flags appear. The seventh flag always uses
		// false as its default.
		WriteBoolAttribute(writer, RecordTableEnumerator.b("", key), iStyle.__naea92132c4cbeb263e6ac2bf(), isStyleXf);
		WriteBoolAttribute(writer, RecordTableEnumerator.b("", key), iStyle.__nb7a56873cd771f2c446d369b(), isStyleXf);
		WriteBoolAttribute(writer, RecordTableEnumerator.b("", key), iStyle.__na68b412c4282555f15546cf6(), isStyleXf);
		WriteBoolAttribute(writer, RecordTableEnumerator.b("", key), iStyle.__nd029fa3a95e174a19934857f(), isStyleXf);
		WriteBoolAttribute(writer, RecordTableEnumerator.b("", key), iStyle.__nbbb965ab0c80d6538cf2184b(), isStyleXf);
		WriteBoolAttribute(writer, RecordTableEnumerator.b("", key), iStyle.__n535fa30d7e25dd8a49f15367(), isStyleXf);
		WriteBoolAttribute(writer, RecordTableEnumerator.b("", key), iStyle.__n9400f1b21cb527d7fa3d3eab(), false);

		// Both child writers run before WriteEndElement, so their output nests inside this
		// element; either may write nothing.
		this.WriteAlignment(writer, iStyle);
		this.WriteProtection(writer, iStyle);

		writer.WriteEndElement();
	}

	private void WriteAlignment(XmlWriter writer, ExtendedFormat iStyle)
	{
		int key = 3;

		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		if (iStyle == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));

		// When every value matches the default used below, no attribute would be written, so the
		// whole element is skipped rather than written empty.
		if (this.IsDefaultAlignment(iStyle))
			return;

		writer.WriteStartElement(RecordTableEnumerator.b("", key));

		if (iStyle.__n4fc82b26aecb47d2868c4efb() != HorizontalAlignType.General)
		{
			// The name comes from casting the numeric value to HAlign2007, so the text written is
			// the HAlign2007 member with the same underlying number; VAlign2007 below works the
			// same way.
			string horizontal = ((HAlign2007)iStyle.__n4fc82b26aecb47d2868c4efb()).ToString();
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), horizontal);
		}

		if (iStyle.__n35135aaa6cc23891b40cb3f3() != VerticalAlignType.Bottom)
		{
			string vertical = ((VAlign2007)iStyle.__n35135aaa6cc23891b40cb3f3()).ToString();
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), vertical);
		}

		// Each attribute is left out when it equals 0 or false, which are the same defaults
		// IsDefaultAlignment checks.
		WriteIntAttributeIfChanged(writer, RecordTableEnumerator.b("", key), iStyle.__n670671cd97404156226e5079(), 0);
		WriteBoolAttribute(writer, RecordTableEnumerator.b("", key), iStyle.__n031b4af5197ec30a926f48cf(), false);
		WriteIntAttributeIfChanged(writer, RecordTableEnumerator.b("", key), iStyle.__n5f9c4ab08cac7457e9111a30(), 0);
		WriteBoolAttribute(writer, RecordTableEnumerator.b("", key), iStyle.__n0e17daca5f3e175f448bacac(), false);
		WriteBoolAttribute(writer, RecordTableEnumerator.b("", key), iStyle.__n98a3ab7c340e8a033e7b37b6(), false);
		WriteIntAttributeIfChanged(writer, RecordTableEnumerator.b("", key), (int)iStyle.__n59e19706d51d39f66711c265(), 0);

		writer.WriteEndElement();
	}

	/// <summary>
	/// Returns true only when horizontal is General, vertical is Bottom, the three integer values
	/// are 0 and the three flags are false.
	/// </summary>
	private bool IsDefaultAlignment(ExtendedFormat format)
	{
		if (format.__n4fc82b26aecb47d2868c4efb() != HorizontalAlignType.General)
			return false;
		if (format.__n5f9c4ab08cac7457e9111a30() != 0)
			return false;
		if (format.__n0e17daca5f3e175f448bacac())
			return false;
		if ((int)format.__n59e19706d51d39f66711c265() != 0)
			return false;
		if (format.__n98a3ab7c340e8a033e7b37b6())
			return false;
		if (format.__n670671cd97404156226e5079() != 0)
			return false;
		if (format.__n031b4af5197ec30a926f48cf())
			return false;

		return format.__n35135aaa6cc23891b40cb3f3() == VerticalAlignType.Bottom;
	}

	private void WriteProtection(XmlWriter writer, ExtendedFormat format)
	{
		int key = 3;

		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		if (format == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));

		// Nothing is written when this flag is false; SerializeCellXfs writes the same flag as an
		// attribute.
		if (!format.__n535fa30d7e25dd8a49f15367())
			return;

		// With the first value false and the second true, both attributes below would equal their
		// defaults (false, true), so the element would be empty and is skipped.
		if (!format.__nb4944c6ff08dc6f43da2e9c8() && format.__n349c41201b62db851192665c())
			return;

		writer.WriteStartElement(RecordTableEnumerator.b("", key));
		WriteBoolAttribute(writer, RecordTableEnumerator.b("", key), format.__nb4944c6ff08dc6f43da2e9c8(), false);
		WriteBoolAttribute(writer, RecordTableEnumerator.b("", key), format.__n349c41201b62db851192665c(), true);
		writer.WriteEndElement();
	}

	private void WriteCellStyles(XmlWriter writer, Dictionary<int, int> dictXFIndex)
	{
		int key = 1;

		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		if (dictXFIndex == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));

		XlsStylesCollection styles = aibg.InnerStyles;
		int count = styles.Count;

		writer.WriteStartElement(RecordTableEnumerator.b("", key));
		// The count attribute equals the number of child elements, because each loop pass calls
		// WriteCellStyle, which always writes exactly one element.
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), count.ToString());

		for (int i = 0; i < count; i++)
		{
			XlsStyle style = (XlsStyle)styles[i];
			this.WriteCellStyle(writer, style, dictXFIndex);
		}

		writer.WriteEndElement();
	}

	private void WriteCellStyle(XmlWriter writer, XlsStyle style, Dictionary<int, int> dictXFIndex)
	{
		int key = 5;

		if (writer == null)
			throw new ArgumentNullException();
		if (style == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		if (dictXFIndex == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));

		writer.WriteStartElement(RecordTableEnumerator.b("", key));

		string name = UtilityMethods.SpecialSymbolConvertForStyleName(style.Name);
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), name);

		// The indexer throws KeyNotFoundException when the style's ExtendedFormatIndex has no
		// entry, unlike the TryGetValue fallback in SerializeCellXfs.
		int xfIndex = dictXFIndex[style.ExtendedFormatIndex];
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), xfIndex.ToString());

		// Built-in styles also get attributes from their StyleDefinition record; the second one is
		// left out when nhd() returns 255.
		if (style.BuiltIn)
		{
			StyleDefinition record = style.Record;
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), record.nhf().ToString());

			if (record.nhd() != 255)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", key), record.nhd().ToString());
			}
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one element per pair, named elementName, with the pair's key and value as attributes.
	/// An empty dictionary writes nothing, and the order follows dictionary enumeration. A null or
	/// empty name argument throws ArgumentOutOfRangeException.
	/// </summary>
	private void WriteDictionary(XmlWriter writer, IDictionary<string, string> items, string elementName, string keyAttribute, string valueAttribute, WriteOptions options)
	{
		int key = 19;

		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		if (items == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		if (elementName == null || elementName.Length == 0)
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", key));
		if (keyAttribute == null || keyAttribute.Length == 0)
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", key));
		if (valueAttribute == null || valueAttribute.Length == 0)
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", key));

		foreach (KeyValuePair<string, string> pair in items)
		{
			writer.WriteStartElement(elementName);
			writer.WriteAttributeString(keyAttribute, pair.Key);
			writer.WriteAttributeString(valueAttribute, pair.Value);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Lowercases only the first character with the current culture, so "CenterContinuous" becomes
	/// "centerContinuous". An empty string throws IndexOutOfRangeException at value[0].
	/// </summary>
	internal static string ToCamelCase(string value)
	{
		return string.Concat(char.ToLower(value[0]), value.Remove(0, 1));
	}

	internal static void WriteBoolAttribute(XmlWriter writer, string attributeName, bool value, bool defaultValue)
	{
		int key = 17;

		// An attribute equal to its default is left out entirely. For example, value false with
		// defaultValue false writes nothing.
		if (value == defaultValue)
			return;

		string text = value ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key);
		writer.WriteAttributeString(attributeName, text);
	}

	internal static void WriteIntAttributeIfChanged(XmlWriter writer, string attributeName, int value, int defaultValue)
	{
		if (value != defaultValue)
		{
			writer.WriteAttributeString(attributeName, value.ToString());
		}
	}

	internal static void WriteDoubleAttribute(XmlWriter writer, string attributeName, double value, double defaultValue)
	{
		// Passes a null namespace, so the attribute is written without one.
		WriteDoubleAttribute(writer, attributeName, value, defaultValue, null);
	}

	internal static void WriteDoubleAttribute(XmlWriter writer, string attributeName, double value, double defaultValue, string namespaceUri)
	{
		if (value != defaultValue)
		{
			// XmlConvert.ToString gives culture-invariant text, so 1.5 is written as "1.5" under
			// any locale; the comparison with the default is exact.
			writer.WriteAttributeString(attributeName, namespaceUri, XmlConvert.ToString(value));
		}
	}

	internal static void WriteStringAttributeIfChanged(XmlWriter writer, string attributeName, string value, string defaultValue)
	{
		// String != compares content, so a value equal to the default, including null against
		// null, writes nothing.
		if (value != defaultValue)
		{
			writer.WriteAttributeString(attributeName, value);
		}
	}

	internal static void WriteEnumAttribute(XmlWriter writer, string attributeName, Enum value, Enum defaultValue)
	{
		// object.Equals compares the boxed values, so two values of different enum types count as
		// different even when their numbers match. The member name is camel-cased before it is
		// written.
		if (!object.Equals(value, defaultValue))
		{
			writer.WriteAttributeString(attributeName, ToCamelCase(value.ToString()));
		}
	}
}
