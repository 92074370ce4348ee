/*
 * Reads a spreadsheet XML fragment with an XmlTextReader into plain strings, and fills a FrameInfo
 * for a CellValue2 owner. ReadFormulaParts is the entry for a formula-bearing element and returns
 * a four-slot array. Its children go to ReadElementParts for flat indexed entries or to
 * ReadRichTextRuns for multi-level ones, and ReadElementParts may also fill slot 2. ReadStyle
 * passes each recognised child to a setter on a new FrameInfo and hands it to the owner at the
 * end. Every reader method expects to start on its element's start tag and leaves the reader past
 * the matching end tag, so the caller's loop can resume.
 */
using System;

internal partial class SheetXmlReader {
    /// <summary>
    /// Slot 0 holds the formula text, slot 1 the joined entries from whichever entry child came
    /// last, slot 2 is left to ReadElementParts, and slot 3 holds a preset string that the
    /// rich-text branch replaces.
    /// </summary>
    private string[] ReadFormulaParts(System.Xml.XmlTextReader reader) {
        int stringKey = 12;
        string[] parts = new string[4];
        parts[3] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        // An empty element has no end tag to consume, so it is skipped and returned with slots 0
        // to 2 still null.
        if (reader.IsEmptyElement) {
            reader.Skip();
            return parts;
        }
        string formula = null;
        string values = null;
        reader.Read();
        // Each branch must consume its whole child element; otherwise this loop would never reach
        // the parent's end tag.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            // Empty child elements are skipped along with text, whitespace and comments, so a
            // self-closing child never reaches a branch.
            if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.IsEmptyElement) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                string text = reader.ReadElementString();
                // The text is wrapped only if it has a comma, no '!', and does not start with '('
                // or '{'. For example "A1,B2" gets wrapped while "(A1,B2)" and "S!A1,B2" do not.
                // An empty string would make text[0] throw.
                if (text[0] != '(' && text.IndexOf('!') == -1 && text.IndexOf(',') != -1 && text[0] != '{') {
                    text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + text + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                }
                formula = text;
                // When the text contains the given substring, its first four characters are
                // dropped; this also applies to text wrapped just above.
                if (formula.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) != -1) {
                    formula = formula.Substring(4);
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
                || reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                // ReadElementParts receives the parts array so it can store slot 2 directly; a
                // later entry child replaces the values read here.
                values = this.ReadElementParts(reader, parts);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                values = this.ReadRichTextRuns(reader);
                parts[3] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        parts[0] = formula;
        parts[1] = values;
        return parts;
    }

    /// <summary>
    /// Levels are the outer child elements, and entries inside a level carry an index attribute.
    /// Text at the same index across levels is added to one line, with a separator before each
    /// level after the first. Lines are joined with a separator and placed between a prefix and a
    /// suffix.
    /// </summary>
    private string ReadRichTextRuns(System.Xml.XmlTextReader reader) {
        int stringKey = 5;
        System.Text.StringBuilder builder = new System.Text.StringBuilder(50);
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        reader.Read();
        int count = 0;
        System.Collections.ArrayList lines = new System.Collections.ArrayList();
        int levelIndex = -1;
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                // The level counter advances even for an empty level, so later levels still get
                // the separator at their indexes.
                levelIndex++;
                if (reader.IsEmptyElement) {
                    reader.Skip();
                    continue;
                }
                reader.Read();
                int previousIndex = -1;
                while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
                    reader.MoveToContent();
                    if (reader.NodeType != System.Xml.XmlNodeType.Element
                        || !(reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))) {
                        reader.Skip();
                        continue;
                    }
                    string text = null;
                    // int.Parse throws if the index attribute is missing or not a number.
                    int pointIndex = int.Parse(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)));
                    reader.Read();
                    while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
                        reader.MoveToContent();
                        if (reader.NodeType == System.Xml.XmlNodeType.Element
                            && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
                            && !reader.IsEmptyElement) {
                            text = reader.ReadElementString();
                        } else {
                            reader.Skip();
                        }
                    }
                    reader.ReadEndElement();
                    if (pointIndex >= lines.Count) {
                        // The loop runs from Count-1 up to pointIndex-1, so the list ends with
                        // pointIndex+1 entries. For example, Count 2 and pointIndex 4 add three
                        // entries, giving Count 5.
                        for (int last = lines.Count - 1; last < pointIndex; last++) {
                            lines.Add((object)"");
                        }
                    }
                    // Indexes skipped since the previous entry in this level still get the level
                    // separator, so each line has a slot for every level. Indexes after the last
                    // entry of a level are not padded.
                    if (pointIndex - previousIndex > 1) {
                        for (int gap = previousIndex + 1; gap < pointIndex; gap++) {
                            if (levelIndex > 0) {
                                lines[gap] = (string)lines[gap] + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                            }
                        }
                    }
                    if (levelIndex > 0) {
                        lines[pointIndex] = (string)lines[pointIndex] + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                    }
                    // An entry with no non-empty text child keeps text null and adds only the
                    // separator.
                    if (text != null) {
                        lines[pointIndex] = (string)lines[pointIndex] + text;
                    }
                    previousIndex = pointIndex;
                }
                reader.ReadEndElement();
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                // Pre-sizing appends count empty lines to whatever the list already holds, so this
                // element is expected before the entries.
                count = int.Parse(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)));
                for (int added = 0; added < count; added++) {
                    lines.Add((object)"");
                }
                reader.Skip();
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        for (int line = 0; line < lines.Count; line++) {
            if (line != 0) {
                // Trailing newlines are cut from each line before joining. The separator goes only
                // between lines, so an empty list gives just the prefix and the suffix.
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + this.TrimTrailingChar((string)lines[line], '\n'));
            } else {
                builder.Append(this.TrimTrailingChar((string)lines[line], '\n'));
            }
        }
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        return builder.ToString();
    }

    /// <summary>
    /// Removes every trailing copy of the character, not just one, so "ab\n\n" becomes "ab". An
    /// empty string is returned as it is.
    /// </summary>
    private string TrimTrailingChar(string value, char trailing) {
        while (value.Length > 0 && value[value.Length - 1] == trailing) {
            value = value.Substring(0, value.Length - 1);
        }
        return value;
    }

    /// <summary>
    /// Single-level counterpart of ReadRichTextRuns: entries are placed by their index attribute,
    /// joined with a separator and wrapped in a prefix and a suffix. A sibling element's text goes
    /// into parts[2] instead.
    /// </summary>
    private string ReadElementParts(System.Xml.XmlTextReader reader, string[] parts) {
        int stringKey = 16;
        System.Text.StringBuilder builder = new System.Text.StringBuilder(50);
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        reader.Read();
        int count = 0;
        System.Collections.ArrayList entries = new System.Collections.ArrayList();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                string value = null;
                int index = int.Parse(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)));
                reader.Read();
                while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
                    reader.MoveToContent();
                    if (reader.NodeType == System.Xml.XmlNodeType.Element
                        && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
                        && !reader.IsEmptyElement) {
                        // If an entry has several matching children, the last one wins; with none,
                        // value stays null.
                        value = reader.ReadElementString();
                    } else {
                        reader.Skip();
                    }
                }
                reader.ReadEndElement();
                if (index >= entries.Count) {
                    // Grows the list to index+1 entries, the same way ReadRichTextRuns does; a
                    // repeated index overwrites the earlier value.
                    for (int last = entries.Count - 1; last < index; last++) {
                        entries.Add((object)"");
                    }
                }
                entries[index] = (object)value;
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                parts[2] = reader.ReadElementString();
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                count = int.Parse(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)));
                for (int added = 0; added < count; added++) {
                    entries.Add((object)"");
                }
                reader.Skip();
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        for (int entry = 0; entry < entries.Count; entry++) {
            if (entry != 0) {
                // A null entry is cast to a null string, and appending it adds nothing, so only
                // the separator marks its slot.
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + (string)entries[entry]);
            } else {
                builder.Append((string)entries[entry]);
            }
        }
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        // When the joined result equals one specific string, another fixed string is returned in
        // its place.
        if (builder.ToString().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))) {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Builds a FrameInfo tied to owner from the child elements. Each recognised child feeds one
    /// setter, and values are parsed with CodeMapper's invariant-culture helpers. After the end tag
    /// the frame is passed to owner.atbu().hac.
    /// </summary>
    private void ReadStyle(System.Xml.XmlTextReader reader, CellValue2 owner) {
        int stringKey = 7;
        FrameInfo frame = new FrameInfo(owner);
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                frame.asyk(reader.ReadElementString());
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) && !reader.IsEmptyElement) {
                // ReadChartPart fills the object returned by frame.asyj(). Empty elements do not
                // match this branch and fall through to the later tests.
                this.ReadChartPart(reader, frame.asyj());
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                // ReadStringValue returning null leaves the matching setting unchanged; the same
                // holds in each branch below.
                string type = ReadStringValue(reader);
                if (type != null) {
                    frame.asyk(CodeMapper.amei(type));
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                string order = ReadStringValue(reader);
                if (order != null) {
                    frame.asyp(CodeMapper.ParseInvariantInt(order));
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                string period = ReadStringValue(reader);
                if (period != null) {
                    frame.asyj(CodeMapper.ParseInvariantInt(period));
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                string forward = ReadStringValue(reader);
                if (forward != null) {
                    frame.asyj(CodeMapper.ParseInvariantDouble(forward));
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                string backward = ReadStringValue(reader);
                if (backward != null) {
                    frame.asyk(CodeMapper.ParseInvariantDouble(backward));
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                string intercept = ReadStringValue(reader);
                if (intercept != null) {
                    frame.asym(CodeMapper.ParseInvariantDouble(intercept));
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                string firstFlag = ReadStringValue(reader);
                if (firstFlag != null) {
                    // The flag is set true for every value except the one compared string, which
                    // sets it false.
                    frame.asyj(!(firstFlag == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)));
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                string secondFlag = ReadStringValue(reader);
                if (secondFlag != null) {
                    frame.asyk(!(secondFlag == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)));
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                this.ReadElement(reader, frame.asyx());
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // The frame is handed to the owner only after the end tag is consumed, so it is complete
        // when passed on.
        owner.atbu().hac(frame);
    }
}
