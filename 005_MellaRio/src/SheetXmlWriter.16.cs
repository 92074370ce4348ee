/*
 * Serializes a workbook's shared string table and table-style list into XML through a
 * caller-supplied XmlWriter. WriteSharedStrings walks the table by index and routes each entry by
 * content: entries holding certain marker characters get a control-character substitution, plain
 * strings are escaped, and rich text is split into font runs. WriteStringItem, WriteRichTextItem
 * and WriteRichTextRun nest in that order, each writing its own elements. The string table and
 * font collection are both read from the shared aido object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;

internal partial class SheetXmlWriter {
	/// <summary>
	/// 将序列字符串写入 XML。
	/// </summary>
	/// <param name="writer">XML 写入器。</param>
	public void WriteSharedStrings(XmlWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		}
		// When aido is not marked as created, unneeded strings are pruned before Count is read, so
		// the count attribute matches the number of items the loop writes.
		SSTDictionary innerSST = aido.InnerSST;
		if (!aido.IsCreated)
		{
			innerSST.RemoveUnnecessaryStrings();
		}
		writer.WriteStartDocument();
		writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
		// The count is read once, so the loop runs over exactly the indices 0 to count-1 that the
		// attribute reports.
		int count = innerSST.Count;
		writer.WriteAttributeString(RecordTableEnumerator.b("", 13), count.ToString());
		for (int num = 0; num < count; num++)
		{
			object contents = innerSST.GetSSTContentByIndex(num);
			// Four marker strings are rebuilt for every entry via XmlConvert.DecodeName; the
			// entry's text is then tested for any of them.
			string text = XmlConvert.DecodeName(RecordTableEnumerator.b("", 13));
			string text2 = XmlConvert.DecodeName(RecordTableEnumerator.b("", 13));
			string text3 = XmlConvert.DecodeName(RecordTableEnumerator.b("", 13));
			string text4 = XmlConvert.DecodeName(RecordTableEnumerator.b("", 13));
			// A null entry still produces an item, written as an empty string, so item positions
			// stay aligned with their indices.
			if (contents == null)
			{
				contents = string.Empty;
				WriteStringItem(writer, contents);
			}
			else if (Convert.ToString(contents).Contains(text) || Convert.ToString(contents).Contains(text2) || Convert.ToString(contents).Contains(text3) || Convert.ToString(contents).Contains(text4))
			{
				// Entries containing a marker skip rich-text handling and the escape steps; they
				// are written as two nested elements holding the ReplaceControlChars output.
				writer.WriteStartElement(RecordTableEnumerator.b("", 13));
				writer.WriteStartElement(RecordTableEnumerator.b("", 13));
				string s = ReplaceControlChars(contents);
				writer.WriteString(s);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			else
			{
				WriteStringItem(writer, contents);
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// 替换指定对象中特定的控制字符。
	/// </summary>
	/// <param name="value">指定要替换控制字符的对象。</param>
	/// <returns>替换控制字符后的字符串。</returns>
	private string ReplaceControlChars(object value)
	{
		// Builds the result one character at a time; any character not matched below is copied
		// unchanged.
		char[] array = Convert.ToString(value).ToCharArray();
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < array.Length; i++)
		{
			// Each character's hash code is compared with four fixed values, and a match is
			// replaced by a fixed string.
			if (array[i].GetHashCode() == 1835036)
			{
				stringBuilder.Append(RecordTableEnumerator.b("", 15));
			}
			else if (array[i].GetHashCode() == 1966110)
			{
				stringBuilder.Append(RecordTableEnumerator.b("", 15));
			}
			else if (array[i].GetHashCode() == 1900573)
			{
				stringBuilder.Append(RecordTableEnumerator.b("", 15));
			}
			else if (array[i].GetHashCode() == 2031647)
			{
				stringBuilder.Append(RecordTableEnumerator.b("", 15));
			}
			else
			{
				stringBuilder.Append(array[i].ToString());
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// 将对象写入 XML。
	/// </summary>
	/// <param name="writer">XML 写入器。</param>
	/// <param name="item">要写入 XML 的数据对象。</param>
	private void WriteStringItem(XmlWriter writer, object item)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		if (item == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 8));
		// Only a RichTextString whose imi() result is positive goes to the run writer; other
		// RichTextString values fall back to their imd() text.
		RichTextString obj = item as RichTextString;
		if (obj != null && obj.imi() > 0)
		{
			WriteRichTextItem(writer, obj);
		}
		else
		{
			string text = ((obj != null) ? obj.imd() : item.ToString());
			text = text.Replace(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
			int length = text.Length;
			writer.WriteStartElement(RecordTableEnumerator.b("", 8));
			// The extra attribute is written only for non-empty text whose first or last character
			// is a space; an empty string gets none.
			if (length > 0 && (text[0] == ' ' || text[length - 1] == ' '))
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
			}
			// Marker insertion runs on the raw text before invalid characters are encoded, so
			// sequences produced by the encoding step are not marked.
			text = InsertEscapeMarkers(text);
			text = EncodeInvalidXmlChars(text);
			writer.WriteString(text);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// 转换成 XML 可以识别的字符串。
	/// </summary>
	/// <param name="value">要转换的字符串。</param>
	/// <returns>可以 XML 识别的字符串。</returns>
	private string EncodeInvalidXmlChars(string value)
	{
		StringBuilder stringBuilder = new StringBuilder();
		char[] array = value.ToCharArray();
		for (int i = 0; i < array.Length; i++)
		{
			char c = array[i];
			int num = c;
			// Keeps tab, LF, CR and the ranges 0x20–0xD7FF and 0xE000–0xFFFD, the characters XML
			// 1.0 allows; lone surrogate halves and other control characters fall outside.
			if (c == '\t' || c == '\n' || c == '\r' || (c >= ' ' && c <= 55295) || (c >= '\ue000' && c <= 65533))
			{
				stringBuilder.Append(c);
			}
			else
			{
				// A rejected character is replaced by its code formatted through two fixed strings
				// instead of being passed to the writer.
				stringBuilder.Append(string.Format(RecordTableEnumerator.b("", 2), num.ToString(RecordTableEnumerator.b("", 2))));
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// 为形如转义序列的文本插入转义标记。
	/// </summary>
	/// <param name="value">待处理的字符串。</param>
	/// <returns>处理过的字符串。</returns>
	private string InsertEscapeMarkers(string value)
	{
		StringBuilder stringBuilder = new StringBuilder(value);
		// num holds the total length inserted so far, since positions found in value lag behind
		// the growing builder by that amount.
		int num = 0;
		int num2 = 0;
		while (num2 < value.Length)
		{
			// Searches start at num2, so each closing marker found below can act as the opening
			// marker of the next candidate.
			int num3 = value.IndexOf(RecordTableEnumerator.b("", 10), num2);
			if (num3 == -1)
			{
				break;
			}
			// The payload is taken to start two characters past the opening match.
			num3 += 2;
			int num4 = value.IndexOf(RecordTableEnumerator.b("", 10), num3);
			if (num4 == -1)
			{
				break;
			}
			int num5 = num4 - num3;
			// Only a payload of exactly four hex digits gets a marker; for an opening match at 3,
			// num3 becomes 5, and a closing match at 9 gives length 4.
			if (num5 == 4 && IsHexCode(value.Substring(num3, 4)))
			{
				// In that example the marker goes in at builder position 3 + num, ahead of the
				// original opening sequence.
				stringBuilder.Insert(num3 - 2 + num, RecordTableEnumerator.b("", 10));
				num += RecordTableEnumerator.b("", 10).Length;
			}
			num2 = num4;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// 判断字符串是否为十六进制数。
	/// </summary>
	/// <param name="value">要判断的字符串。</param>
	/// <returns>是十六进制数为 true 否则为 false。</returns>
	private static bool IsHexCode(string value)
	{
		// Any string int.TryParse accepts as hex counts, with the parsed value discarded.
		return int.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var _);
	}

	/// <summary>
	/// 将富文本对象写入 XML。
	/// </summary>
	/// <param name="writer">XML 写入器。</param>
	/// <param name="richText">要写入 XML 的数据对象。</param>
	private void WriteRichTextItem(XmlWriter writer, RichTextString richText)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		if (richText == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		// iml() is called before the runs and text are read from richText.
		richText.iml();
		XlsFontsCollection innerFonts = aido.InnerFonts;
		// Keys are run start positions and values are font indices; the sorted order is what lets
		// each run end at the next key.
		SortedList<int, int> characterFormattingRuns = richText.imf();
		string text = richText.imd();
		string text2 = string.Empty;
		// -1 marks the text before the first run, which is written without a font element.
		int num = -1;
		int num3 = 0;
		foreach (KeyValuePair<int, int> item in characterFormattingRuns)
		{
			// Each key closes the previous segment; for text "abcdef" and runs {2:5, 4:7}, "ab" is
			// written with -1, "cd" with font 5, then the tail "ef" with font 7. A key of 0 yields
			// an empty first segment.
			int num4 = item.Key - num3;
			text2 = text.Substring(num3, num4);
			WriteRichTextRun(writer, innerFonts, text2, num);
			num = item.Value;
			num3 += num4;
		}
		// The tail after the last key is written only if non-empty, so text ending exactly at a
		// key adds no run.
		text2 = text.Substring(num3);
		if (!string.IsNullOrEmpty(text2))
		{
			WriteRichTextRun(writer, innerFonts, text2, num);
		}
	}

	/// <summary>
	/// 将字符串写入 XML。
	/// </summary>
	/// <param name="writer">XML 写入器。</param>
	/// <param name="fonts">字体集。</param>
	/// <param name="text">字符串。</param>
	/// <param name="fontIndex">字体索引。</param>
	private void WriteRichTextRun(XmlWriter writer, XlsFontsCollection fonts, string text, int fontIndex)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		if (fonts == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		if (text == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		text = text.Replace(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
		writer.WriteStartElement(RecordTableEnumerator.b("", 5));
		// fontIndex -1 means no font element; any other value indexes fonts directly.
		if (fontIndex != -1)
		{
			IFont font = fonts[fontIndex];
			WriteFont(writer, font, RecordTableEnumerator.b("", 5));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 5));
		int length = text.Length;
		// The attribute is added for leading or trailing spaces and also when the text starts or
		// ends with certain fixed strings.
		if (length > 0 && (text[0] == ' ' || text[length - 1] == ' ' || text.StartsWith(RecordTableEnumerator.b("", 5)) || text.EndsWith(RecordTableEnumerator.b("", 5)) || text.EndsWith(RecordTableEnumerator.b("", 5)) || text.StartsWith(RecordTableEnumerator.b("", 5))))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5));
		}
		// WriteValue writes the text, escaped by the XmlWriter, without the marker and
		// invalid-character steps used for plain strings.
		writer.WriteValue(text);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// 将表格样式写入 XML
	/// </summary>
	/// <param name="writer">xml 写入器</param>
	private void WriteTableStyles(XmlWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 4));
		// The count attribute reflects CustomTableStyles.Count, matching the number of
		// WriteTableStyle calls in the loop below.
		writer.WriteAttributeString(RecordTableEnumerator.b("", 4), aido.CustomTableStyles.Count.ToString());
		writer.WriteAttributeString(RecordTableEnumerator.b("", 4), aido.DefaultTableStyleName);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 4), aido.DefaultPivotStyleName);
		// Each custom style is written under its dictionary key as the name.
		foreach (KeyValuePair<string, CustomTableStyle> customTableStyle in aido.CustomTableStyles)
		{
			WriteTableStyle(writer, customTableStyle.Key, customTableStyle.Value);
		}
		writer.WriteEndElement();
	}
}
