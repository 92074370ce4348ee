/*
 * Parses child elements from a forward-only XmlTextReader into strings and into a rich-text
 * builder. Each method expects the reader on a start element, reads its children, and leaves the
 * reader just past the matching end element, so callers can keep reading siblings.
 * ReadFormulaParts fills a four-slot string array: slot 0 gets a child's text, slot 1 gets a
 * delimited string built by ReadStringList or ReadTextLines, slot 2 may be set by ReadStringList,
 * and slot 3 holds a marker that starts with a default and is replaced when the line-list branch
 * runs. ReadRichTextRuns converts child values through ValueConverter into a RichTextRunBuilder
 * and then passes that builder to the entry.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections;
using System.Text;
using System.Xml;

internal partial class SheetXmlReader
{
    private string[] ReadFormulaParts(XmlTextReader reader)
    {
        // Slots 0 and 1 are filled only after the loop, so any early return leaves them null.
        string[] fTable = new string[4];
        fTable[3] = RecordTableEnumerator.b("", 13);
        // A self-closing element has no children, so the array goes back with only slot 3 set.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return fTable;
        }
        string formula = null;
        string cache = null;
        // Moves from the parent start tag to its first child. The loop below ends at the parent's
        // end tag, so every branch must consume a whole child or the loop would not advance.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    // Empty children are skipped before the name tests, so ReadElementString and
                    // the list readers only ever see elements that have content.
                    if (reader.IsEmptyElement)
                    {
                        reader.Skip();
                    }
                    else if (reader.LocalName == RecordTableEnumerator.b("", 13))
                    {
                        string sourceRange = reader.ReadElementString();
                        // A comma list with no sheet separator and no leading parenthesis or brace
                        // is wrapped so it reads as one group. For example, "A1,B1" becomes
                        // "(A1,B1)", while "S!A1,B1" and "{1,2}" stay as they are. Indexing the
                        // first character needs non-empty text.
                        if (sourceRange[0] != '(' && sourceRange.IndexOf('!') == -1 && sourceRange.IndexOf(',') != -1 && sourceRange[0] != '{')
                        {
                            sourceRange = '(' + sourceRange + ')';
                        }
                        formula = sourceRange;
                        // When the marker string occurs anywhere in the text, the first four
                        // characters are removed, whatever position the match was at.
                        if (formula.IndexOf(RecordTableEnumerator.b("", 13)) != -1)
                        {
                            formula = formula.Substring(4);
                        }
                    }
                    else if (reader.LocalName == RecordTableEnumerator.b("", 13) || reader.LocalName == RecordTableEnumerator.b("", 13))
                    {
                        // ReadStringList receives the same array because it may write slot 2
                        // directly.
                        cache = ReadStringList(reader, fTable);
                    }
                    else if (reader.LocalName == RecordTableEnumerator.b("", 13))
                    {
                        cache = ReadTextLines(reader);
                        // Overwrites the default marker, so slot 3 tells the caller which list
                        // reader produced slot 1.
                        fTable[3] = RecordTableEnumerator.b("", 13);
                    }
                    else
                    {
                        reader.Skip();
                    }
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        // Consumes the parent's end tag so that the caller resumes at the next sibling.
        reader.ReadEndElement();
        fTable[0] = formula;
        fTable[1] = cache;
        return fTable;
    }

    /// <summary>
    /// Builds a table of lines from one or more groups of indexed entries. Within each line, the
    /// group texts are joined by a separator, and the result is wrapped in a prefix and a suffix.
    /// The first group writes plain text, and each later group first appends a separator to every
    /// line it touches, including gaps, so the segments stay aligned by position.
    /// </summary>
    private string ReadTextLines(XmlTextReader reader)
    {
        StringBuilder summary = new StringBuilder(50);
        summary.Append(RecordTableEnumerator.b("", 15));
        reader.Read();
        int pointCount = 0;
        ArrayList lines = new ArrayList();
        // Starts at -1 so the first group element raises it to 0. Only groups with level above 0
        // add separators inside a line.
        int level = -1;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    if (reader.LocalName == RecordTableEnumerator.b("", 15))
                    {
                        level++;
                        if (reader.IsEmptyElement)
                        {
                            reader.Skip();
                            break;
                        }
                        reader.Read();
                        // Reset for each group, so gap filling compares indexes only within the
                        // current group.
                        int previousIndex = -1;
                        while (reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.MoveToContent();
                            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 15))
                            {
                                string text = null;
                                // int.Parse throws if the index attribute is missing or not
                                // numeric.
                                int index = int.Parse(reader.GetAttribute(RecordTableEnumerator.b("", 15)));
                                reader.Read();
                                while (reader.NodeType != XmlNodeType.EndElement)
                                {
                                    reader.MoveToContent();
                                    if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 15) && !reader.IsEmptyElement)
                                    {
                                        text = reader.ReadElementString();
                                    }
                                    else
                                    {
                                        reader.Skip();
                                    }
                                }
                                reader.ReadEndElement();
                                while (lines.Count <= index)
                                {
                                    lines.Add("");
                                }
                                if (index - previousIndex > 1 && level > 0)
                                {
                                    for (int i = previousIndex + 1; i < index; i++)
                                    {
                                        lines[i] = (string)lines[i] + RecordTableEnumerator.b("", 15);
                                    }
                                }
                                if (level > 0)
                                {
                                    lines[index] = (string)lines[index] + RecordTableEnumerator.b("", 15);
                                }
                                // An entry with no text child still keeps its separator, leaving
                                // an empty segment.
                                if (text != null)
                                {
                                    lines[index] = (string)lines[index] + text;
                                }
                                previousIndex = index;
                            }
                            else
                            {
                                reader.Skip();
                            }
                        }
                        reader.ReadEndElement();
                    }
                    else if (reader.LocalName == RecordTableEnumerator.b("", 15))
                    {
                        // The declared count appends that many empty lines to whatever is already
                        // in the list. If this element comes after the entries, the list grows
                        // past them instead of presizing.
                        pointCount = int.Parse(reader.GetAttribute(RecordTableEnumerator.b("", 15)));
                        for (int i = 0; i < pointCount; i++)
                        {
                            lines.Add("");
                        }
                        reader.Skip();
                    }
                    else
                    {
                        reader.Skip();
                    }
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        reader.ReadEndElement();
        // Lines are joined with the separator string, and trailing newlines are stripped from each
        // line before it is appended.
        for (int i = 0; i < lines.Count; i++)
        {
            if (i != 0)
            {
                summary.Append(RecordTableEnumerator.b("", 15) + TrimTrailingChar((string)lines[i], '\n'));
            }
            else
            {
                summary.Append(TrimTrailingChar((string)lines[i], '\n'));
            }
        }
        summary.Append(RecordTableEnumerator.b("", 15));
        return summary.ToString();
    }

    /// <summary>
    /// 用于去掉多余的换行符
    /// </summary>
    private string TrimTrailingChar(string originalString, char trimChar)
    {
        // Removes only a run at the end. For example, "ab\n\n" becomes "ab", and an all-newline
        // string becomes "".
        while (originalString.Length > 0 && originalString[originalString.Length - 1] == trimChar)
        {
            originalString = originalString.Substring(0, originalString.Length - 1);
        }

        return originalString;
    }

    /// <summary>
    /// Collects indexed values into a list, joins them with a separator between prefix and suffix,
    /// and may store one child's text in table[2] for the caller.
    /// </summary>
    private string ReadStringList(XmlTextReader reader, string[] table)
    {
        StringBuilder summary = new StringBuilder(50);
        summary.Append(RecordTableEnumerator.b("", 15));
        reader.Read();
        int count = 0;
        ArrayList values = new ArrayList();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    if (reader.LocalName == RecordTableEnumerator.b("", 15))
                    {
                        string value = null;
                        int index = int.Parse(reader.GetAttribute(RecordTableEnumerator.b("", 15)));
                        reader.Read();
                        while (reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.MoveToContent();
                            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 15) && !reader.IsEmptyElement)
                            {
                                value = reader.ReadElementString();
                            }
                            else
                            {
                                reader.Skip();
                            }
                        }
                        reader.ReadEndElement();
                        // Same padding rule as in ReadTextLines. A later index extends the list,
                        // and any gaps stay as empty strings.
                        while (values.Count <= index)
                        {
                            values.Add("");
                        }
                        // If the entry has no non-empty value child, null is stored, and it adds
                        // nothing between the separators when joined.
                        values[index] = value;
                    }
                    else if (reader.LocalName == RecordTableEnumerator.b("", 15))
                    {
                        // Written straight into the caller's array. It is not part of the returned
                        // string.
                        table[2] = reader.ReadElementString();
                    }
                    else if (reader.LocalName == RecordTableEnumerator.b("", 15))
                    {
                        count = int.Parse(reader.GetAttribute(RecordTableEnumerator.b("", 15)));
                        for (int i = 0; i < count; i++)
                        {
                            values.Add("");
                        }
                        reader.Skip();
                    }
                    else
                    {
                        reader.Skip();
                    }
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        reader.ReadEndElement();
        for (int i = 0; i < values.Count; i++)
        {
            if (i != 0)
            {
                summary.Append(RecordTableEnumerator.b("", 15) + (string)values[i]);
            }
            else
            {
                summary.Append((string)values[i]);
            }
        }
        summary.Append(RecordTableEnumerator.b("", 15));
        return summary.ToString();
    }

    /// <summary>
    /// Reads run properties from each child element into the builder, converting each value with
    /// the ValueConverter method matching that element. A null value from ReadStringValue leaves
    /// the builder unchanged for that property.
    /// </summary>
    private void ReadRichTextRuns(XmlTextReader reader, IndexedEntry entry)
    {
        RichTextRunBuilder builder = new RichTextRunBuilder(entry);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    if (reader.LocalName == RecordTableEnumerator.b("", 5))
                    {
                        builder.arlb(reader.ReadElementString());
                    }
                    else if (reader.LocalName == RecordTableEnumerator.b("", 5) && !reader.IsEmptyElement)
                    {
                        ReadProperties(reader, builder.arla());
                    }
                    else if (reader.LocalName == RecordTableEnumerator.b("", 5))
                    {
                        string value = ReadStringValue(reader);
                        if (value != null)
                        {
                            builder.arlb(ValueConverter.akrp(value));
                        }
                    }
                    else if (reader.LocalName == RecordTableEnumerator.b("", 5))
                    {
                        string value = ReadStringValue(reader);
                        if (value != null)
                        {
                            builder.arlg(ValueConverter.akrf(value));
                        }
                    }
                    else if (reader.LocalName == RecordTableEnumerator.b("", 5))
                    {
                        string value = ReadStringValue(reader);
                        if (value != null)
                        {
                            builder.arla(ValueConverter.akrf(value));
                        }
                    }
                    else if (reader.LocalName == RecordTableEnumerator.b("", 5))
                    {
                        string value = ReadStringValue(reader);
                        if (value != null)
                        {
                            builder.arla(ValueConverter.akre(value));
                        }
                    }
                    else if (reader.LocalName == RecordTableEnumerator.b("", 5))
                    {
                        string value = ReadStringValue(reader);
                        if (value != null)
                        {
                            builder.arlb(ValueConverter.akre(value));
                        }
                    }
                    else if (reader.LocalName == RecordTableEnumerator.b("", 5))
                    {
                        string value = ReadStringValue(reader);
                        if (value != null)
                        {
                            builder.arld(ValueConverter.akre(value));
                        }
                    }
                    else if (reader.LocalName == RecordTableEnumerator.b("", 5))
                    {
                        string value = ReadStringValue(reader);
                        if (value != null)
                        {
                            // Any value other than the compared string sets the flag to true, so
                            // an unrecognised value counts as on.
                            builder.arla(value != RecordTableEnumerator.b("", 5));
                        }
                    }
                    else if (reader.LocalName == RecordTableEnumerator.b("", 5))
                    {
                        string value = ReadStringValue(reader);
                        if (value != null)
                        {
                            builder.arlb(value != RecordTableEnumerator.b("", 5));
                        }
                    }
                    else if (reader.LocalName == RecordTableEnumerator.b("", 5))
                    {
                        ReadExtension(reader, builder.arll());
                    }
                    else
                    {
                        reader.Skip();
                    }
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        reader.ReadEndElement();
        // The builder is handed to the entry only after the end tag is consumed, so every property
        // read above is already applied.
        entry.aroj().fsm(builder);
    }
}
