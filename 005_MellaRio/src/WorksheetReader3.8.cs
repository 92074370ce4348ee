/*
 * Reads parts of a worksheet XML stream with a forward-only XmlTextReader. Each method consumes
 * one whole element, from its start tag to its end tag, so the caller's reader ends up just past
 * it. ReadEntryParts collects a reference, a content string and extra fields into a four-slot
 * array. It hands list-like children to ReadElementList and row-and-column children to
 * ReadTextRuns, and both rebuild sparse, index-addressed items into one delimited string.
 * ReadFormatting fills a Trendline2 from child elements through CodeTranslator conversions, then
 * passes it to the owning CellRecord3.
 */
using System.Collections;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader3 {
    /// <summary>
    /// The result holds four slots: slot 0 is the range text, slot 1 is the content string, slot 2
    /// is written only by ReadElementList, and slot 3 starts with a default that only the text-run
    /// branch replaces; slots 0 to 2 stay null when their children are absent.
    /// </summary>
    private string[] ReadEntryParts(XmlTextReader reader)
    {
        int key = 0;
        string range = null;
        string content = null;
        string reference = null;
        string[] parts = new string[4];
        parts[3] = RecordTableEnumerator.b("", key);
        // An empty element has no end tag, so Skip consumes it and ReadEndElement must not run on
        // this path.
        if (reader.IsEmptyElement) {
        	reader.Skip();
        	return parts;
        }
        // Steps past the start tag; the loop stops at this element's own end tag because every
        // child is consumed whole by a branch or by Skip.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
        	reader.MoveToContent();
        	if ((reader.NodeType != XmlNodeType.Element) || reader.IsEmptyElement) {
        		reader.Skip();
        		continue;
        	}
        	if (reader.LocalName == RecordTableEnumerator.b("", key)) {
        		reference = reader.ReadElementString();
        		// A reference that contains a comma, has no '!' and does not already start with
        		// '(' or '{' is wrapped with strings from RecordTableEnumerator.b; indexing
        		// reference[0] assumes the element text is non-empty.
        		if ((reference[0] != '(') && (reference.IndexOf('!') == -1) && (reference.IndexOf(',') != -1) && (reference[0] != '{')) {
        			reference = RecordTableEnumerator.b("", key) + reference + RecordTableEnumerator.b("", key);
        		}
        		range = reference;
        		// When the searched string appears anywhere in range, its first four characters
        		// are dropped, while reference keeps the full text.
        		if (range.IndexOf(RecordTableEnumerator.b("", key)) != -1) {
        			range = range.Substring(4);
        		}
        	}
        	else if ((reader.LocalName == RecordTableEnumerator.b("", key)) || (reader.LocalName == RecordTableEnumerator.b("", key))) {
        		// Either element name leads to the same list reader, which may also fill parts[2]
        		// through the shared array.
        		content = this.ReadElementList(reader, parts);
        	}
        	else if (reader.LocalName == RecordTableEnumerator.b("", key)) {
        		content = this.ReadTextRuns(reader);
        		// Overwrites the default set at the start, so slot 3 shows that content came from
        		// this branch.
        		parts[3] = RecordTableEnumerator.b("", key);
        	}
        	else {
        		reader.Skip();
        	}
        }
        reader.ReadEndElement();
        parts[0] = range;
        parts[1] = content;
        return parts;
    }

    /// <summary>
    /// Builds per-column texts row by row, then joins the columns between a leading and a trailing
    /// marker. For example, if row 0 names column 0 "a" and column 2 "c" and row 1 names column 1
    /// "b", the list becomes "a"+sep, sep+"b" and "c", because later rows add a separator only up
    /// to the last column they name.
    /// </summary>
    private string ReadTextRuns(XmlTextReader reader)
    {
        int key = 7;
        StringBuilder builder = new StringBuilder(50);
        builder.Append(RecordTableEnumerator.b("", key));
        reader.Read();
        int count = 0;
        ArrayList list = new ArrayList();
        int rowIndex = -1;
        while (reader.NodeType != XmlNodeType.EndElement) {
        	reader.MoveToContent();
        	if (reader.NodeType != XmlNodeType.Element) {
        		reader.Skip();
        		continue;
        	}
        	if (reader.LocalName == RecordTableEnumerator.b("", key)) {
        		// rowIndex counts every row element, including empty ones, so an empty first row
        		// still stops later rows being treated as row 0.
        		rowIndex++;
        		if (reader.IsEmptyElement) {
        			reader.Skip();
        			continue;
        		}
        		reader.Read();
        		int previous = -1;
        		while (reader.NodeType != XmlNodeType.EndElement) {
        			reader.MoveToContent();
        			if ((reader.NodeType != XmlNodeType.Element) || !(reader.LocalName == RecordTableEnumerator.b("", key))) {
        				reader.Skip();
        				continue;
        			}
        			string value = null;
        			// Each cell must carry a numeric index attribute, or int.Parse throws and
        			// reading stops.
        			int column = int.Parse(reader.GetAttribute(RecordTableEnumerator.b("", key)));
        			reader.Read();
        			while (reader.NodeType != XmlNodeType.EndElement) {
        				reader.MoveToContent();
        				if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == RecordTableEnumerator.b("", key)) && !reader.IsEmptyElement) {
        					value = reader.ReadElementString();
        				}
        				else {
        					reader.Skip();
        				}
        			}
        			reader.ReadEndElement();
        			// Grows the list to column+1 entries; with 1 entry and column 3, filled runs
        			// 0, 1 and 2, adding three.
        			if (column >= list.Count) {
        				for (int filled = list.Count - 1; filled < column; filled++) {
        					list.Add("");
        				}
        			}
        			// Columns skipped inside a row still receive the separator on rows after the
        			// first, so each column's row positions stay aligned.
        			if ((column - previous) > 1) {
        				for (int gap = previous + 1; gap < column; gap++) {
        					if (rowIndex > 0) {
        						list[gap] = (string) list[gap] + RecordTableEnumerator.b("", key);
        					}
        				}
        			}
        			if (rowIndex > 0) {
        				list[column] = (string) list[column] + RecordTableEnumerator.b("", key);
        			}
        			if (value != null) {
        				list[column] = (string) list[column] + value;
        			}
        			previous = column;
        		}
        		reader.ReadEndElement();
        	}
        	else if (reader.LocalName == RecordTableEnumerator.b("", key)) {
        		// Pre-sizes the list by appending count empty entries on top of any already
        		// present; later cells write into them by index.
        		count = int.Parse(reader.GetAttribute(RecordTableEnumerator.b("", key)));
        		for (int added = 0; added < count; added++) {
        			list.Add("");
        		}
        		reader.Skip();
        	}
        	else {
        		reader.Skip();
        	}
        }
        reader.ReadEndElement();
        // Trailing newlines are stripped from each column before joining, so rows that added only
        // separators leave no empty tail.
        for (int position = 0; position < list.Count; position++) {
        	if (position != 0) {
        		builder.Append(RecordTableEnumerator.b("", key) + this.TrimTrailingChar((string) list[position], '\n'));
        	}
        	else {
        		builder.Append(this.TrimTrailingChar((string) list[position], '\n'));
        	}
        }
        builder.Append(RecordTableEnumerator.b("", key));
        return builder.ToString();
    }

    /// <summary>
    /// Removes every trailing occurrence of val one character at a time; text made only of val
    /// becomes empty.
    /// </summary>
    private string TrimTrailingChar(string text, char val)
    {
        while ((text.Length > 0) && (text[text.Length - 1] == val)) {
        	text = text.Substring(0, text.Length - 1);
        }
        return text;
    }

    /// <summary>
    /// Gathers item texts by index, copies one child's text into parts[2], and joins the items with
    /// a separator between leading and trailing markers.
    /// </summary>
    private string ReadElementList(XmlTextReader reader, string[] parts)
    {
        int key = 1;
        StringBuilder builder = new StringBuilder(50);
        builder.Append(RecordTableEnumerator.b("", key));
        reader.Read();
        int count = 0;
        ArrayList list = new ArrayList();
        while (reader.NodeType != XmlNodeType.EndElement) {
        	reader.MoveToContent();
        	if (reader.NodeType != XmlNodeType.Element) {
        		reader.Skip();
        		continue;
        	}
        	if (reader.LocalName == RecordTableEnumerator.b("", key)) {
        		string value = null;
        		int index = int.Parse(reader.GetAttribute(RecordTableEnumerator.b("", key)));
        		reader.Read();
        		while (reader.NodeType != XmlNodeType.EndElement) {
        			reader.MoveToContent();
        			if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == RecordTableEnumerator.b("", key)) && !reader.IsEmptyElement) {
        				value = reader.ReadElementString();
        			}
        			else {
        				reader.Skip();
        			}
        		}
        		reader.ReadEndElement();
        		// Same padding rule as in ReadTextRuns: the list grows to index+1 entries before
        		// the assignment.
        		if (index >= list.Count) {
        			for (int filled = list.Count - 1; filled < index; filled++) {
        				list.Add("");
        			}
        		}
        		// A later item with the same index replaces the earlier one. An item without a
        		// value stores null, which joins as nothing apart from its separator.
        		list[index] = value;
        	}
        	else if (reader.LocalName == RecordTableEnumerator.b("", key)) {
        		// Writes into the caller's array, which is how ReadEntryParts receives slot 2.
        		parts[2] = reader.ReadElementString();
        	}
        	else if (reader.LocalName == RecordTableEnumerator.b("", key)) {
        		count = int.Parse(reader.GetAttribute(RecordTableEnumerator.b("", key)));
        		for (int added = 0; added < count; added++) {
        			list.Add("");
        		}
        		reader.Skip();
        	}
        	else {
        		reader.Skip();
        	}
        }
        reader.ReadEndElement();
        for (int position = 0; position < list.Count; position++) {
        	if (position != 0) {
        		builder.Append(RecordTableEnumerator.b("", key) + (string) list[position]);
        	}
        	else {
        		builder.Append((string) list[position]);
        	}
        }
        builder.Append(RecordTableEnumerator.b("", key));
        if (!builder.ToString().Equals(RecordTableEnumerator.b("", key))) {
        	return builder.ToString();
        }
        return RecordTableEnumerator.b("", key);
    }

    /// <summary>
    /// Creates a Trendline2 over format, applies each recognised child to it through its setters,
    /// and registers it with format.aukn().hcv only after the end tag is consumed.
    /// </summary>
    private void ReadFormatting(XmlTextReader reader, CellRecord3 format)
    {
        int key = 5;
        Trendline2 entry = new Trendline2(format);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
        	reader.MoveToContent();
        	if (reader.NodeType != XmlNodeType.Element) {
        		reader.Skip();
        		continue;
        	}
        	if (reader.LocalName == RecordTableEnumerator.b("", key)) {
        		entry.auhc(reader.ReadElementString());
        	}
        	else if ((reader.LocalName == RecordTableEnumerator.b("", key)) && !reader.IsEmptyElement) {
        		this.ReadCellValue(reader, entry.auht());
        	}
        	else if (reader.LocalName == RecordTableEnumerator.b("", key)) {
        		// ReadValueOrElement can return null; the setting is then left unchanged instead
        		// of being converted.
        		string value = this.ReadValueOrElement(reader);
        		if (value != null) {
        			entry.auhc(CodeTranslator.ParseTokenCategory(value));
        		}
        	}
        	else if (reader.LocalName == RecordTableEnumerator.b("", key)) {
        		string value = this.ReadValueOrElement(reader);
        		if (value != null) {
        			entry.auhc(CodeTranslator.anin(value));
        		}
        	}
        	else if (reader.LocalName == RecordTableEnumerator.b("", key)) {
        		string value = this.ReadValueOrElement(reader);
        		if (value != null) {
        			entry.auhj(CodeTranslator.anin(value));
        		}
        	}
        	else if (reader.LocalName == RecordTableEnumerator.b("", key)) {
        		string value = this.ReadValueOrElement(reader);
        		if (value != null) {
        			entry.auhc(CodeTranslator.anim(value));
        		}
        	}
        	else if (reader.LocalName == RecordTableEnumerator.b("", key)) {
        		string value = this.ReadValueOrElement(reader);
        		if (value != null) {
        			entry.auhb(CodeTranslator.anim(value));
        		}
        	}
        	else if (reader.LocalName == RecordTableEnumerator.b("", key)) {
        		string value = this.ReadValueOrElement(reader);
        		if (value != null) {
        			entry.auhe(CodeTranslator.anim(value));
        		}
        	}
        	else if (reader.LocalName == RecordTableEnumerator.b("", key)) {
        		string value = this.ReadValueOrElement(reader);
        		if (value != null) {
        			// The flag is true for any text that differs from the string returned by
        			// RecordTableEnumerator.b.
        			entry.auhj(value != RecordTableEnumerator.b("", key));
        		}
        	}
        	else if (reader.LocalName == RecordTableEnumerator.b("", key)) {
        		string value = this.ReadValueOrElement(reader);
        		if (value != null) {
        			entry.auhc(value != RecordTableEnumerator.b("", key));
        		}
        	}
        	else if (reader.LocalName == RecordTableEnumerator.b("", key)) {
        		// ReadFormulaCell reads into the object returned by entry.auhi(), not into a value
        		// returned here.
        		this.ReadFormulaCell(reader, entry.auhi());
        	}
        	else {
        		reader.Skip();
        	}
        }
        reader.ReadEndElement();
        format.aukn().hcv(entry);
    }
}
