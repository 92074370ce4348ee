/*
 * Parses spreadsheet XML with a forward-only XmlTextReader. Each method starts on a parent
 * element, steps into its children and consumes the parent's end tag before returning.
 * ReadRecordText gathers the text of indexed cells inside row elements into one list of columns,
 * then joins the columns between fixed prefix and suffix strings. ReadCellValues does the same for
 * a flat list of indexed items. ReadSheetRecord fills a CellRowBuffer from child elements, passes
 * some of them to ReadCellValues with arrays taken from the buffer, and attaches the buffer to the
 * record once the whole element has been read.
 */
using System.Collections;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader
{
	private string ReadRecordText(XmlTextReader reader)
	{
		StringBuilder sb = new StringBuilder(50);
		sb.Append(RecordTableEnumerator.b("<?字`", 0));
		// Moves past the parent's start tag so the loop sees its children; the loop stops at the
		// parent's end tag.
		reader.Read();

		int count = 0;
		ArrayList innerData = new ArrayList();
		// Starts at -1 so the first row element becomes row 0; only later rows prepend a separator
		// to their cells.
		int row = -1;
		while (true)
		{
			if (reader.NodeType == XmlNodeType.EndElement)
			{
				reader.ReadEndElement();
				break;
			}
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
				reader.Skip();
			else if (reader.LocalName == RecordTableEnumerator.b("ᝁ巀䙂ᡄ坆攈", 0))
			{
				row++;
				if (reader.IsEmptyElement)
				{
					reader.Skip();
					continue;
				}
				reader.Read();
				int lastIndex = -1;

				while (true)
				{
					if (reader.NodeType == XmlNodeType.EndElement)
					{
						reader.ReadEndElement();
						break;
					}
					reader.MoveToContent();
					if (reader.NodeType != XmlNodeType.Element)
						reader.Skip();
					else if (reader.LocalName == RecordTableEnumerator.b("固瘊朌簎", 0))
					{
						string innerText = null;
						// int.Parse throws if the index attribute is missing or not numeric.
						int index = int.Parse(reader.GetAttribute(RecordTableEnumerator.b("ⵀ蕂趄ͦ杈荊", 0)));
						reader.Read();

						// Keeps the text of the last non-empty matching child; all other children
						// are skipped. The loop leaves the cell's end tag for ReadEndElement
						// below.
						while (true)//读多个标签
						{
							if (reader.NodeType == XmlNodeType.EndElement)
								break;
							reader.MoveToContent();
							if (reader.NodeType == XmlNodeType.Element
								&& reader.LocalName == RecordTableEnumerator.b("㑀猂ġ䭄᥆樈ﱊ崌縎", 0)
								&& !reader.IsEmptyElement)
							{
								innerText = reader.ReadElementString();//读入文本
							}
							else
								reader.Skip();
						}
						reader.ReadEndElement();

						// Pads the list so that index is valid: with 2 entries and index 4,
						// entries 2, 3 and 4 are added.
						for (int k = innerData.Count; k <= index; k++)
							innerData.Add("");
						// Cells skipped in this row still get the row separator. For example,
						// lastIndex 0 and index 3 give columns 1 and 2 a separator, which keeps
						// each column's pieces aligned by row.
						if (index - lastIndex > 1)
						{
							for (int n = lastIndex + 1; n < index; n++)
							{
								if (row > 0)
									innerData[n] = (string)innerData[n] + RecordTableEnumerator.b("ᜀ崂灄簆", 0);
							}
						}
						if (row > 0)
							innerData[index] = (string)innerData[index] + RecordTableEnumerator.b("ᜀ崂灄簆", 0);
						if (innerText != null)
							innerData[index] = (string)innerData[index] + innerText;
						lastIndex = index;
					}
					else
						reader.Skip();
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("腀瀂譄ꬆ繈贊׌定ꬎ", 0))
			{
				// Pre-sizes the column list with empty strings; if this element comes after rows,
				// the new entries are appended after the existing ones.
				count = int.Parse(reader.GetAttribute(RecordTableEnumerator.b("瘀禂羄", 0)));
				for (int i = 0; i < count; i++)
					innerData.Add("");
				reader.Skip();
			}
			else
				reader.Skip();
		}

		// Column 0 is appended alone, and every later column is preceded by a fixed separator.
		// TrimTrailingChar removes the newline that a trailing row separator may leave.
		for (int r = 0; r < innerData.Count; r++)
		{
			if (r != 0)
				sb.Append(RecordTableEnumerator.b("ᔀ崂Ǆग़案", 0) + this.TrimTrailingChar((string)innerData[r], '\n'));
			else
				sb.Append(this.TrimTrailingChar((string)innerData[r], '\n'));
		}
		return sb.Append(RecordTableEnumerator.b("<?字`", 0)).ToString();
	}

	private string TrimTrailingChar(string str, char c)
	{
		// Removes at most one character, so "a\n\n" becomes "a\n"; an empty string is returned
		// unchanged.
		if (str.Length > 0 && str[str.Length - 1] == c)
		{
			str = str.Substring(0, str.Length - 1);
		}
		return str;
	}

	private string ReadCellValues(XmlTextReader reader, string[] strData)
	{
		StringBuilder sb = new StringBuilder(50);
		sb.Append(RecordTableEnumerator.b("耂琄⹆莈媊", 15));
		reader.Read();
		int count = 0;
		ArrayList innerData = new ArrayList();
		while (true)
		{
			if (reader.NodeType == XmlNodeType.EndElement)
			{
				reader.ReadEndElement();
				break;
			}
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
				reader.Skip();
			else if (reader.LocalName == RecordTableEnumerator.b("猀羂", 15))
			{
				string innerText = null;
				int index = int.Parse(reader.GetAttribute(RecordTableEnumerator.b("滀", 15)));
				reader.Read();

				while (true)
				{
					if (reader.NodeType == XmlNodeType.EndElement)
						break;
					reader.MoveToContent();
					if (reader.NodeType == XmlNodeType.Element
						&& reader.LocalName == RecordTableEnumerator.b("滀", 15)
						&& !reader.IsEmptyElement)
						innerText = reader.ReadElementString();
					else
						reader.Skip();
				}
				reader.ReadEndElement();
				for (int k = innerData.Count; k <= index; k++)
					innerData.Add("");
				// innerText stays null when no matching child had text; a null entry adds nothing
				// to the joined output.
				innerData[index] = innerText;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("紀薂", 15))
			{
				// strData needs at least three elements whenever this child appears;
				// ReadElementString consumes the whole element.
				strData[2] = reader.ReadElementString();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("猀達", 15))
			{
				count = int.Parse(reader.GetAttribute(RecordTableEnumerator.b("滀", 15)));
				for (int i = 0; i < count; i++)
					innerData.Add("");
				reader.Skip();
			}
			else
				reader.Skip();
		}

		// Joins the items with the same rule as ReadRecordText, but does not trim.
		for (int rowcount = 0; rowcount < innerData.Count; rowcount++)
		{
			if (rowcount != 0)
			{
				sb.Append(RecordTableEnumerator.b("猀", 15) + (string)innerData[rowcount]);
			}
			else
			{
				sb.Append((string)innerData[rowcount]);
			}
		}
		sb.Append(RecordTableEnumerator.b("耂琄⹆荈姊", 15));
		return sb.ToString();
	}

	private void ReadSheetRecord(XmlTextReader reader, CellRecord4 record)
	{
		CellRowBuffer buffer = new CellRowBuffer(record);
		string count;
		string val;
		string i;
		string l;
		string t;
		string t1;
		string t2;
		string flag1;
		string flag2;

		reader.Read();
		while (true)
		{
			if (reader.NodeType == XmlNodeType.EndElement)
			{
				reader.ReadEndElement();
				break;
			}
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
				reader.Skip();
			else if (reader.LocalName == RecordTableEnumerator.b("伀匂㥄", 2))
			{
				// Only some branches call ReadValueAttribute. When it returns null, the buffer is
				// left as it was.
				buffer.ᜀ(reader.ReadElementString());
			}
			else if (reader.LocalName == RecordTableEnumerator.b("匀䩂㱄", 2) && !reader.IsEmptyElement)
			{
				this.ReadCellValues(reader, buffer.ᜁ());
			}
			else if (reader.LocalName == RecordTableEnumerator.b("亀匂", 2))
			{
				val = ReadValueAttribute(reader);
				if (val != null)
					buffer.ᜀ(ValueConverter2.ᝂ(val));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("推异簄ꑆﴈ", 2))
			{
				count = ReadValueAttribute(reader);
				if (count != null)
					buffer.ᜄ(ValueConverter2.ᝌ(count));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("礀䩂", 2))
			{
				t2 = ReadValueAttribute(reader);
				if (t2 != null)
					buffer.ᜁ(ValueConverter2.ᝌ(t2));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("倀匂", 2))
			{
				l = ReadValueAttribute(reader);
				if (l != null)
					buffer.ᜁ(ValueConverter2.ᝍ(l));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("㑀匂", 2))
			{
				t = ReadValueAttribute(reader);
				if (t != null)
					buffer.ᜀ(ValueConverter2.ᝍ(t));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("头望", 2))
			{
				i = ReadValueAttribute(reader);
				if (i != null)
					buffer.ᜂ(ValueConverter2.ᝍ(i));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("攀䩂", 2))
			{
				t1 = ReadValueAttribute(reader);
				if (t1 != null)
					buffer.ᜁ(t1 != RecordTableEnumerator.b("刀", 2));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("猀䩂", 2))
			{
				flag1 = ReadValueAttribute(reader);
				if (flag1 != null)
					buffer.ᜀ(flag1 != RecordTableEnumerator.b("刀", 2));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("儀匂㱄", 2))
			{
				this.ReadCellValues(reader, buffer.ᜌ());
			}
			else
				reader.Skip();
		}
		// The buffer reaches the record only after the loop ends, so an exception while parsing
		// leaves the record unchanged.
		record.ᝃ().ᜀ(buffer);
	}
}
