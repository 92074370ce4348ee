/*
 * Writes formatting data as XML through an XmlWriter: one element per extended format, its
 * alignment and protection children, a list of named cell styles, and key/value dictionaries.
 * WriteExtendedFormat looks up fill and border indexes by the format's own index and remaps custom
 * parent indexes through xfIndexMap, which WriteCellStyles and WriteCellStyle also read. Most
 * attributes go through the static Write*Attribute helpers, which skip the attribute when the
 * value equals the given default. Each element-writing method opens and closes its own element, so
 * callers only need to place the calls where the output should appear.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class SheetXmlWriter
{
	/// <summary>
	/// The fill and border arrays are indexed by the format's own extended-format index, so both
	/// must be long enough to hold that index or an IndexOutOfRangeException is thrown.
	/// </summary>
	private void WriteExtendedFormat(XmlWriter writer, int[] fillIndexes, int[] borderIndexes, ExtendedFormat format, Dictionary<int, int> xfIndexMap, bool defaultApply)
	{
		// Starts at 0 and is filled only by the TryGetValue below or by its fallback.
		int num = default(int);
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ۤ۳۵ۭ۱", 7));
		}
		if (fillIndexes == null)
		{
			throw new ArgumentNullException("fillIndexes");
		}
		if (borderIndexes == null)
		{
			throw new ArgumentNullException("borderIndexes");
		}
		if (format != null)
		{
			int num2 = format.GetExtendedFormatIndex();
			writer.WriteStartElement(RecordTableEnumerator.b("۞۪ۡۧ۸", 7));
			writer.WriteAttributeString(RecordTableEnumerator.b("۰۰۾ۥ۬۰۫", 7), num2.ToString());
			XmlWriter obj = writer;
			string text = RecordTableEnumerator.b("۞۪ۡۧ۸", 7);
			int num3 = format.__neb624dbe56eb6620ae62080c();
			obj.WriteAttributeString(text, num3.ToString());
			XmlWriter obj2 = writer;
			string text2 = RecordTableEnumerator.b("۴ۣ۪ۧۧ", 7);
			int num4 = format.GetFontIndex();
			obj2.WriteAttributeString(text2, num4.ToString());
			writer.WriteAttributeString(RecordTableEnumerator.b("۳ۣ۪ۧۧ", 7), fillIndexes[num2].ToString());
			writer.WriteAttributeString(RecordTableEnumerator.b("ۢۯ۷۬۷۰۱", 7), borderIndexes[num2].ToString());
			// For a custom format the parent index is remapped. For example, with map {21→5},
			// index 21 is written as 5, while index 30 is not in the map and is written unchanged
			// as 30.
			if (format.IsCustomXf())
			{
				if (!xfIndexMap.TryGetValue(format.GetXfIndex(), out num))
				{
					num = format.GetXfIndex();
				}
				writer.WriteAttributeString(RecordTableEnumerator.b("ۣۤ۶ۥۥۣۧۦ", 7), num.ToString());
			}
			WriteBoolAttribute(writer, RecordTableEnumerator.b("ۣۤ۶ۥۥۣۧۦ", 7), format.__naea92132c4cbeb263e6ac2bf(), defaultApply);
			WriteBoolAttribute(writer, RecordTableEnumerator.b("ۣۤ۶ۥۥۣۧۦ", 7), format.__nb7a56873cd771f2c446d369b(), defaultApply);
			WriteBoolAttribute(writer, RecordTableEnumerator.b("ۣۤ۶ۥۥۣۧۦ", 7), format.__na68b412c4282555f15546cf6(), defaultApply);
			WriteBoolAttribute(writer, RecordTableEnumerator.b("ۣۤ۶ۥۥۣۧۦ", 7), format.__nd029fa3a95e174a19934857f(), defaultApply);
			WriteBoolAttribute(writer, RecordTableEnumerator.b("ۣۤ۶ۥۥۣۧۦ", 7), format.__nbbb965ab0c80d6538cf2184b(), defaultApply);
			WriteBoolAttribute(writer, RecordTableEnumerator.b("ۣۤ۶ۥۥۣۧۦ", 7), format.__n535fa30d7e25dd8a49f15367(), defaultApply);
			// This last flag is compared with a fixed false rather than defaultApply, so it is
			// written only when it is true.
			WriteBoolAttribute(writer, RecordTableEnumerator.b("ۣۤ۶ۥۥۣۧۦ", 7), format.__n9400f1b21cb527d7fa3d3eab(), defaultValue: false);
			// The children are written after all attributes, because XmlWriter cannot add
			// attributes to an element once child content has started.
			WriteAlignment(writer, format);
			WriteProtection(writer, format);
			writer.WriteEndElement();
			return;
		}
		// A null format only reaches this throw after the writer and array checks have passed.
		throw new ArgumentNullException(RecordTableEnumerator.b("ۤ۳۵ۭ۱", 7));
	}

	private void WriteAlignment(XmlWriter writer, ExtendedFormat alignment)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ۤۥۧۨ۲", 6));
		}
		if (alignment == null)
		{
			throw new ArgumentNullException("alignment");
		}
		// When every alignment property is at its default, no element is written at all.
		if (IsDefaultAlignment(alignment))
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("ۣۦۣ۫۰۬", 6));
		// The enum value is cast to HAlign2007 and written by its enum name, which relies on both
		// enums sharing numeric values; 0 is the default and is left out.
		if (alignment.__n4fc82b26aecb47d2868c4efb() != 0)
		{
			string text = ((HAlign2007)alignment.__n4fc82b26aecb47d2868c4efb()).ToString();
			writer.WriteAttributeString(RecordTableEnumerator.b("ۥۣ۪۱ۡۥ", 6), text);
		}
		// Bottom is the vertical default, matching IsDefaultAlignment, so it is never written.
		if (alignment.__n35135aaa6cc23891b40cb3f3() != VerticalAlignType.Bottom)
		{
			string text2 = ((VAlign2007)alignment.__n35135aaa6cc23891b40cb3f3()).ToString();
			writer.WriteAttributeString(RecordTableEnumerator.b("۶ۧۤ۬۫ۧ۷ۦ", 6), text2);
		}
		WriteIntAttribute(writer, RecordTableEnumerator.b("ۯۯ۷۳ۣۮۭ۫", 6), alignment.__n670671cd97404156226e5079(), 0);
		WriteBoolAttribute(writer, RecordTableEnumerator.b("ۯۯ۷۳ۣۮۭ۫", 6), alignment.__n031b4af5197ec30a926f48cf(), defaultValue: false);
		WriteIntAttribute(writer, RecordTableEnumerator.b("ۯۯ۷۳ۣۮۭ۫", 6), alignment.__n5f9c4ab08cac7457e9111a30(), 0);
		WriteBoolAttribute(writer, RecordTableEnumerator.b("ۯۯ۷۳ۣۮۭ۫", 6), alignment.__n0e17daca5f3e175f448bacac(), defaultValue: false);
		WriteBoolAttribute(writer, RecordTableEnumerator.b("ۯۯ۷۳ۣۮۭ۫", 6), alignment.__n98a3ab7c340e8a033e7b37b6(), defaultValue: false);
		WriteIntAttribute(writer, RecordTableEnumerator.b("ۯۯ۷۳ۣۮۭ۫", 6), (int)alignment.__n59e19706d51d39f66711c265(), 0);
		writer.WriteEndElement();
	}

	/// <summary>
	/// This must check the same properties and defaults as the attribute writes in WriteAlignment.
	/// Otherwise an empty element could be written, or a non-default alignment could be skipped.
	/// </summary>
	private bool IsDefaultAlignment(ExtendedFormat alignment)
	{
		return alignment.__n4fc82b26aecb47d2868c4efb() == HorizontalAlignType.General && alignment.__n5f9c4ab08cac7457e9111a30() == 0 && !alignment.__n0e17daca5f3e175f448bacac() && (int)alignment.__n59e19706d51d39f66711c265() == 0 && !alignment.__n98a3ab7c340e8a033e7b37b6() && alignment.__n670671cd97404156226e5079() == 0 && !alignment.__n031b4af5197ec30a926f48cf() && alignment.__n35135aaa6cc23891b40cb3f3() == VerticalAlignType.Bottom;
	}

	private void WriteProtection(XmlWriter writer, ExtendedFormat protection)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (protection == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ۢۤۦ۳۲۰ۣۨ", 12));
		}
		// The attributes below default to false and true. This condition lets the element through
		// only when the first flag is true or the second is false, so any element written has at
		// least one attribute.
		if (protection.__n535fa30d7e25dd8a49f15367() && (protection.__nb4944c6ff08dc6f43da2e9c8() || !protection.__n349c41201b62db851192665c()))
		{
			writer.WriteStartElement(RecordTableEnumerator.b("ۢۤۦ۳۲۰ۣۨ", 12));
			WriteBoolAttribute(writer, RecordTableEnumerator.b("ۢۤۦ۳۲۰ۣۨ", 12), protection.__nb4944c6ff08dc6f43da2e9c8(), defaultValue: false);
			WriteBoolAttribute(writer, RecordTableEnumerator.b("ۢۤۦ۳۲۰ۣۨ", 12), protection.__n349c41201b62db851192665c(), defaultValue: true);
			writer.WriteEndElement();
		}
	}

	private void WriteCellStyles(XmlWriter writer, Dictionary<int, int> xfIndexMap)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("۠۫ۥۦ۰۹۱ۡ\u06dd\u06de", 14));
		}
		if (xfIndexMap == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("۠۫ۥۦ۰۹۱ۡ\u06dd\u06de", 14));
		}
		// The count attribute is written before the children and equals the number of styles
		// looped over below. Each item is cast to XlsStyle, which throws InvalidCastException for
		// any other type.
		XlsStylesCollection innerStyles = aido.InnerStyles;
		int count = innerStyles.Count;
		writer.WriteStartElement(RecordTableEnumerator.b("۴ۣ۪ۧۧۦۥۥ\u06dcۤ", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("ۧۤۢ۬ۥ", 14), count.ToString());
		for (int i = 0; i < count; i++)
		{
			XlsStyle style = (XlsStyle)innerStyles[i];
			WriteCellStyle(writer, style, xfIndexMap);
		}
		writer.WriteEndElement();
	}

	private void WriteCellStyle(XmlWriter writer, XlsStyle style, Dictionary<int, int> xfIndexMap)
	{
		if (writer == null)
		{
			throw new ArgumentNullException();
		}
		if (style == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ۤۢ۰ۧۧۤ۸۷ۥ", 11));
		}
		if (xfIndexMap == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ۤۢ۰ۧۧۤ۸۷ۥ", 11));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("ۤۢ۰ۧۧۤ۸۷ۥ", 11));
		string value = UtilityMethods.SpecialSymbolConvertForStyleName(style.Name);
		writer.WriteAttributeString(RecordTableEnumerator.b("ۥۯ۰ۣۣ۬ۡۤۧۤ", 11), value);
		// The indexer throws KeyNotFoundException when the style's format index is missing from
		// the map. There is no fallback here, unlike in WriteExtendedFormat.
		int value2 = xfIndexMap[style.ExtendedFormatIndex];
		writer.WriteAttributeString(RecordTableEnumerator.b("ۣۭۣۤۥۣۧۯۧۤ", 11), value2.ToString());
		// Only built-in styles carry the extra values taken from their StyleRecord.
		if (style.BuiltIn)
		{
			StyleRecord record = style.Record;
			XmlWriter obj = writer;
			string text = RecordTableEnumerator.b("ۦ۶۬۷ۣۤ", 11);
			byte value3 = record.njk();
			obj.WriteAttributeString(text, value3.ToString());
			// A value of 255 means this attribute is left out.
			if (record.nji() != 255)
			{
				XmlWriter obj2 = writer;
				string text2 = RecordTableEnumerator.b("ۧۡۥۣۤ", 11);
				byte value4 = record.nji();
				obj2.WriteAttributeString(text2, value4.ToString());
			}
		}
		writer.WriteEndElement();
	}

	private void WriteDictionary(XmlWriter writer, IDictionary<string, string> dictionary, string elementName, string keyAttributeName, string valueAttributeName, PathHelperBase pathHelper)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ۣۤۧۦۥۥ۬۶۪", 14));
		}
		if (dictionary == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ۣۤۧۦۥۥ۬۶۪", 14));
		}
		// Empty or null names are rejected with ArgumentOutOfRangeException rather than
		// ArgumentNullException, so callers catching one type will not see the other.
		if (elementName == null)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("ۣۤۧۦۥۥ۬۶۪", 14));
		}
		if (elementName.Length == 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("ۣۤۧۦۥۥ۬۶۪", 14));
		}
		if (keyAttributeName == null)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("ۣۤۧۦۥۥ۬۶۪", 14));
		}
		if (keyAttributeName.Length == 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("ۣۤۧۦۥۥ۬۶۪", 14));
		}
		if (valueAttributeName == null)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("ۣۤۧۦۥۥ۬۶۪", 14));
		}
		if (valueAttributeName.Length == 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("ۣۤۧۦۥۥ۬۶۪", 14));
		}
		// One element with two attributes is written per pair, in the dictionary's enumeration
		// order. An empty dictionary writes nothing.
		using (IEnumerator<KeyValuePair<string, string>> enumerator = dictionary.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, string> current = enumerator.Current;
				string key = current.Key;
				string value = current.Value;
				writer.WriteStartElement(elementName);
				writer.WriteAttributeString(keyAttributeName, key);
				writer.WriteAttributeString(valueAttributeName, value);
				writer.WriteEndElement();
			}
		}
	}

	/// <summary>
	/// Lowercases only the first character, so "Center" becomes "center". The value must be
	/// non-empty, because value[0] throws on an empty string.
	/// </summary>
	internal static string ToCamelCase(string value)
	{
		return char.ToLower(value[0]) + value.Remove(0, 1);
	}

	internal static void WriteBoolAttribute(XmlWriter writer, string name, bool value, bool defaultValue)
	{
		// An attribute equal to its default is left out. Readers must therefore apply the same
		// default when the attribute is absent.
		if (value == defaultValue)
		{
			return;
		}
		string text = (!value) ? RecordTableEnumerator.b("۲۲", 9) : RecordTableEnumerator.b("۹۹", 9);
		writer.WriteAttributeString(name, text);
	}

	internal static void WriteIntAttribute(XmlWriter writer, string name, int value, int defaultValue)
	{
		if (value != defaultValue)
		{
			string text = value.ToString();
			writer.WriteAttributeString(name, text);
		}
	}

	internal static void WriteDoubleAttribute(XmlWriter writer, string name, double value, double defaultValue)
	{
		WriteDoubleAttribute(writer, name, value, defaultValue, null);
	}

	/// <summary>
	/// XmlConvert.ToString gives culture-independent text. NaN never compares equal, so a NaN value
	/// is always written.
	/// </summary>
	internal static void WriteDoubleAttribute(XmlWriter writer, string name, double value, double defaultValue, string ns)
	{
		if (value != defaultValue)
		{
			string text = XmlConvert.ToString(value);
			writer.WriteAttributeString(name, ns, text);
		}
	}

	internal static void WriteStringAttribute(XmlWriter writer, string name, string value, string defaultValue)
	{
		if (value != defaultValue)
		{
			writer.WriteAttributeString(name, value);
		}
	}

	internal static void WriteEnumAttribute(XmlWriter writer, string name, Enum value, Enum defaultValue)
	{
		// The static object.Equals compares the boxed enums by type and value, so values of
		// different enum types never count as equal.
		if (!Equals(value, defaultValue))
		{
			string text = ToCamelCase(value.ToString());
			writer.WriteAttributeString(name, text);
		}
	}
}
