/*
 * Builds cell records and their formats from an XML subtree with a forward-only XmlTextReader.
 * ReadRecords walks the children of the current element and, by local name, hands each one to
 * ReadAttributes, ReadCell or ReadStyle. Each of those reads its own element, so the caller's loop
 * moves on. ReadStyle fills a CellFormatRecord from attributes and then from child elements, and
 * returns null when format.ᜉ() is true. The instance helpers work on CellEntry4 values and the
 * entries list, and ThrowError raises a FormulaException.
 */
using System;
using System.Collections;

internal partial class WorksheetReader {
    /// <summary>
    /// The reader must sit on an element's start tag. Cells found in either cell branch go into
    /// record.ᜈ, and the first one is remembered in first. That decides at the end whether first.ᜁ
    /// gets a prefix or a placeholder cell is added.
    /// </summary>
    internal static void ReadRecords(System.Xml.XmlTextReader reader, CellRecord3 record, bool skipTail) {
        CellFormatRecord format = null;
        CellRecord5 first = null, cell, tail;
        // An empty element is stepped over and record is left untouched, so the caller's loop
        // still moves forward.
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        // Moves from the start tag onto the first child node. The loop runs while
        // ReaderHelper.ᜀ(reader) holds.
        reader.Read();
        while (ReaderHelper.ᜀ(reader)) {
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) {
                ReadAttributes(reader, record);
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) {
                cell = ReadCell(reader);
                // record.ᜈ is created only when the first cell arrives.
                if (record.ᜈ == null) {
                    record.ᜈ = new System.Collections.ArrayList();
                }
                record.ᜈ.Add(cell);
                if (first == null) {
                    first = cell;
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) {
                record.ᜆ = ReadStyle(reader);
                // ReadStyle returns null when format.ᜉ() is true, and in that case record.ᜇ is set
                // instead.
                if (record.ᜆ == null) {
                    record.ᜇ = true;
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) {
                cell = ReadCell(reader);
                if (record.ᜈ == null) {
                    record.ᜈ = new System.Collections.ArrayList();
                }
                record.ᜈ.Add(cell);
                if (first == null) {
                    first = cell;
                }
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) {
                // Before any cell has been read, this element is parsed as a style into format,
                // and a later one overwrites it. After a cell, the raw markup is kept in record.ᜊ,
                // and ReadOuterXml also moves past it.
                if (first != null) {
                    record.ᜊ = reader.ReadOuterXml();
                } else {
                    format = ReadStyle(reader);
                }
            } else {
                reader.Skip();
            }
        }
        // With skipTail the children are read, but no prefix is added and no placeholder cell.
        if (skipTail) {
            return;
        }
        if (first != null) {
            // Only the first cell of the whole element gets the fixed prefix in front of its ᜁ.
            first.ᜁ = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + first.ᜁ;
            return;
        }
        // No cell was found, so one CellRecord5 is appended. It carries a fixed ᜁ and the format
        // read before any cell, which may still be null.
        tail = new CellRecord5();
        tail.ᜁ = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        tail.ᜀ = format;
        if (record.ᜈ == null) {
            record.ᜈ = new System.Collections.ArrayList();
        }
        record.ᜈ.Add(tail);
    }
    /// <summary>
    /// Both attributes are read while the reader is still on the start tag, before moving into the
    /// children. A kind that does not match, or is missing, leaves record.ᜉ unchanged. A missing
    /// level skips record.ᜁ.
    /// </summary>
    private static void ReadAttributes(System.Xml.XmlTextReader reader, CellRecord3 record) {
        string kind, level;
        kind = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        level = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        if (kind != null && kind == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)) {
            record.ᜉ = sprỢ.ᜂ;
        }
        if (level != null) {
            record.ᜁ(ValueConverter2.ᝅ(level));
        }
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        // Only child elements matching the style name are parsed. Every other child is skipped,
        // and record.ᜇ is set when the style comes back null.
        reader.Read();
        while (ReaderHelper.ᜀ(reader)) {
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)) {
                record.ᜆ = ReadStyle(reader);
                if (record.ᜆ == null) {
                    record.ᜇ = true;
                }
            } else {
                reader.Skip();
            }
        }
    }
    /// <summary>
    /// Steps straight into the children. A style child sets cell.ᜀ, possibly to null, and a text
    /// child sets cell.ᜁ after conversion by ValueConverter2.ᝬ. Later matching children overwrite
    /// earlier ones.
    /// </summary>
    private static CellRecord5 ReadCell(System.Xml.XmlTextReader reader) {
        CellRecord5 cell;
        CellFormatRecord format;
        cell = new CellRecord5();
        reader.Read();
        while (ReaderHelper.ᜀ(reader)) {
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)) {
                format = ReadStyle(reader);
                cell.ᜀ = format;
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)) {
                // Whitespace handling is set to All so that whitespace-only text inside the
                // element is read too. Afterwards it is set to Significant, whatever it was
                // before.
                reader.WhitespaceHandling = System.Xml.WhitespaceHandling.All;
                cell.ᜁ = ValueConverter2.ᝬ(reader.ReadElementString());
                reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
            } else {
                reader.Skip();
            }
        }
        return cell;
    }
    /// <summary>
    /// Attributes are handled first and then child elements, and both feed the same
    /// CellFormatRecord.
    /// </summary>
    private static CellFormatRecord ReadStyle(System.Xml.XmlTextReader reader) {
        double offset;
        string value;
        CellFormatRecord format;
        format = new CellFormatRecord();
        if (reader.HasAttributes) {
            while (reader.MoveToNextAttribute()) {
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) {
                    format.ᜀ(reader.Value);
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) {
                    format.ᜄ(reader.Value);
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) {
                    // ᝌ gives an integral value, so this is integer division. For example 12
                    // becomes 2 and the remainder is dropped.
                    format.ᜁ(ValueConverter2.ᝌ(reader.Value) / 5);
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) {
                    format.ᜃ(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) {
                    format.ᜂ(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) {
                    format.ᜄ(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) {
                    format.ᜀ(ValueConverter2.ᝎ(reader.Value));
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) {
                    // Only the two listed values set the flag. Any other value leaves it as it
                    // was.
                    if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) || reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) {
                        format.ᜁ(true);
                    }
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) {
                    offset = ValueConverter2.ᝍ(reader.Value);
                    // Only values beyond plus or minus 10000 set a flag. For example 15000 calls
                    // ᜀ(true), -20000 calls ᜅ(true), and 500 changes nothing.
                    if (offset > 10000d) {
                        format.ᜀ(true);
                    } else if (offset < -10000d) {
                        format.ᜅ(true);
                    }
                }
            }
            // Returns from the last attribute to the element node, so IsEmptyElement and Read
            // below act on the element itself.
            reader.MoveToElement();
        }
        // An empty element has no children, so the same null rule as at the end is applied right
        // after skipping it.
        if (reader.IsEmptyElement) {
            reader.Skip();
            if (format.ᜉ()) {
                return null;
            }
            return format;
        }
        reader.Read();
        while (ReaderHelper.ᜀ(reader)) {
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) {
                // The null argument is cast to FormulaOptions so the call picks that overload of
                // ColorParser.ᜀ.
                format.ᜀ(ColorParser.ᜀ(reader, (FormulaOptions)null));
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) {
                value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                // A value is applied only while format.ᜈ() returns null. Skip is then needed
                // because GetAttribute does not move the reader.
                if (value != null && format.ᜈ() == null) {
                    format.ᜃ(value);
                }
                reader.Skip();
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) {
                value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                if (value != null && format.ᜈ() == null) {
                    format.ᜃ(value);
                }
                reader.Skip();
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) {
                value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                if (value != null && format.ᜈ() == null) {
                    format.ᜃ(value);
                }
                reader.Skip();
            } else {
                reader.Skip();
            }
        }
        if (format.ᜉ()) {
            return null;
        }
        return format;
    }
    /// <summary>
    /// Returns 0 for an empty element or when no matching child is found. Otherwise the last
    /// matching child gives the result.
    /// </summary>
    private double ReadOpacity(System.Xml.XmlTextReader reader) {
        string value;
        double opacity;
        int alpha;
        opacity = 0d;
        if (reader.IsEmptyElement) {
            reader.Skip();
            return opacity;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            // MoveToContent steps over whitespace and comments. The loop stops at the closing tag,
            // which ReadEndElement then reads.
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
            } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)) {
                value = ReadValueAttribute(reader);
                if (value != null) {
                    try {
                        alpha = ValueConverter2.ᝌ(value);
                        // The integer difference is divided as a double. For example an alpha of
                        // 25000 gives 0.75, and 100000 gives 0.
                        opacity = (100000 - alpha) / 100000d;
                    } catch (System.Exception) {
                    }
                }
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        return opacity;
    }
    /// <summary>
    /// Always throws, with ErrorCode2.ᜆ and the message put after a fixed prefix.
    /// </summary>
    private void ThrowError(string message) {
        throw new FormulaException(ErrorCode2.ᜆ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + message);
    }
    /// <summary>
    /// Only the non-null fields of source are converted and written into target.ᜀ. Null fields
    /// leave the target's current values alone.
    /// </summary>
    private void MergeEntry(CellEntry4 source, CellEntry4 target) {
        if (source.ᜄ != null) {
            target.ᜀ.ᜁ(ValueConverter2.rzs(source.ᜄ));
        }
        if (source.ᜅ != null) {
            target.ᜀ.ᜂ(ValueConverter2.ᝍ(source.ᜅ));
        }
        if (source.ᜆ != null) {
            IRecordSink sink = target.ᜀ;
            // The flag is true only when the text equals the fixed string exactly.
            sink.ᜂ(source.ᜆ == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        }
    }
    /// <summary>
    /// A linear scan of entries that returns the first entry whose ᜂ equals name, or null if there
    /// is none.
    /// </summary>
    private CellEntry4 FindByName(string name) {
        CellEntry4 entry;
        for (int i = 0; i < entries.Count; i++) {
            entry = (CellEntry4)entries[i];
            if (entry.ᜂ == name) {
                return entry;
            }
        }
        return null;
    }
    /// <summary>
    /// Finds the first entry whose ᜂ equals source.ᜃ and cross-assigns the values: entry.ᜁ takes
    /// source.ᜀ and source.ᜁ takes entry.ᜀ. Nothing changes and null is returned when no entry
    /// matches.
    /// </summary>
    private CellEntry4 SwapValues(CellEntry4 source) {
        CellEntry4 entry;
        for (int i = 0; i < entries.Count; i++) {
            entry = (CellEntry4)entries[i];
            if (entry.ᜂ == source.ᜃ) {
                entry.ᜁ = source.ᜀ;
                source.ᜁ = entry.ᜀ;
                return entry;
            }
        }
        return null;
    }
}
