/*
 * Reads a sheet-level XML element into a Brush2 target. ReadSheetData walks the child elements and
 * hands each to ReadSheetProperties, ReadNamedValue or ReadCell, collecting every NamedValue in
 * the target's amwz ArrayList. After the loop it either adds a default entry built from a loose
 * cell or prefixes the first named value's glc. ReadCell fills a CellData from attributes first
 * and child elements second, and returns null instead when cell.wka() reports true. The instance
 * helpers convert a scaled integer into a fraction, copy optional RecordEntry fields, and search
 * or cross-link entries held in apje.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader {
    internal static void ReadSheetData(XmlTextReader reader, Brush2 target, bool skipDefaultEntry) {
        // Holds a cell read before any named value appears; if several such elements come first,
        // the last one read wins.
        CellData cell = null;
        // Tracks the first NamedValue read, which decides both how later elements are stored and
        // what happens after the loop.
        NamedValue first = null;
        // An empty element returns here before the default-entry step, so no entry is added even
        // when skipDefaultEntry is false.
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (ReaderHelper.lgo(reader)) {
            if (reader.LocalName == RecordTableEnumerator.b("", 0)) {
                ReadSheetProperties(reader, target);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 0)) {
                NamedValue value = ReadNamedValue(reader);
                if (target.amwz == null) {
                    target.amwz = new ArrayList();
                }
                target.amwz.Add(value);
                if (first == null) {
                    first = value;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 0)) {
                // amwy is only ever set to true here, never cleared, so one null cell keeps it
                // true even if a later read succeeds.
                target.amwx = ReadCell(reader);
                if (target.amwx == null) {
                    target.amwy = true;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 0)) {
                NamedValue value = ReadNamedValue(reader);
                if (target.amwz == null) {
                    target.amwz = new ArrayList();
                }
                target.amwz.Add(value);
                if (first == null) {
                    first = value;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 0)) {
                // This branch depends on element order: once a named value exists, the raw outer
                // XML is kept in amxb instead of being parsed.
                if (first != null) {
                    target.amxb = reader.ReadOuterXml();
                }
                else {
                    cell = ReadCell(reader);
                }
            }
            else {
                reader.Skip();
            }
        }
        // With skipDefaultEntry set, neither the default entry nor the prefix on the first value's
        // glc is applied.
        if (skipDefaultEntry) {
            return;
        }
        // With no named value read, a single entry wrapping the loose cell (possibly null) is
        // added, so amwz holds at least one item afterwards.
        if (first == null) {
            NamedValue entry = new NamedValue();
            entry.glc = RecordTableEnumerator.b("", 0);
            entry.glb = cell;
            if (target.amwz == null) {
                target.amwz = new ArrayList();
            }
            target.amwz.Add(entry);
        }
        else {
            first.glc = RecordTableEnumerator.b("", 0) + first.glc;
        }
    }

    private static void ReadSheetProperties(XmlTextReader reader, Brush2 target) {
        // GetAttribute does not move the reader, so both attributes are read before the
        // empty-element check and the child loop.
        string kind = reader.GetAttribute(RecordTableEnumerator.b("", 18));
        string value = reader.GetAttribute(RecordTableEnumerator.b("", 18));
        if (kind != null && kind == RecordTableEnumerator.b("", 18)) {
            target.amxa = Orientation.lkw;
        }
        if (value != null) {
            target.amxd(ValueConverter.akrm(value));
        }
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (ReaderHelper.lgo(reader)) {
            if (reader.LocalName == RecordTableEnumerator.b("", 18)) {
                target.amwx = ReadCell(reader);
                if (target.amwx == null) {
                    target.amwy = true;
                }
            }
            else {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Calls Read straight away with no empty-element check, then collects a cell into glb and a
    /// converted string into glc.
    /// </summary>
    private static NamedValue ReadNamedValue(XmlTextReader reader) {
        NamedValue result = new NamedValue();
        reader.Read();
        while (ReaderHelper.lgo(reader)) {
            if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
                CellData cell = ReadCell(reader);
                result.glb = cell;
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
                // Whitespace is switched to All so ReadElementString keeps the value's spaces,
                // then set back to Significant rather than to whatever setting was there before.
                reader.WhitespaceHandling = WhitespaceHandling.All;
                result.glc = ValueConverter.akpt(reader.ReadElementString());
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
            }
            else {
                reader.Skip();
            }
        }
        return result;
    }

    /// <summary>
    /// Returns null rather than a CellData when wka() is true, on both the empty-element path and
    /// the path with children.
    /// </summary>
    private static CellData ReadCell(XmlTextReader reader) {
        CellData cell = new CellData();
        if (reader.HasAttributes) {
            while (reader.MoveToNextAttribute()) {
                if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
                    cell.wjp(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
                    cell.wjj(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
                    // akrf returns an int here, so this is integer division, for example 12
                    // becomes 2 and 4 becomes 0.
                    cell.wju(ValueConverter.akrf(reader.Value) / 5);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
                    cell.wjm(reader.Value == RecordTableEnumerator.b("", 5));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
                    cell.wjl(reader.Value == RecordTableEnumerator.b("", 5));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
                    cell.wjj(reader.Value == RecordTableEnumerator.b("", 5));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
                    cell.wjp(ValueConverter.akrb(reader.Value));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
                    if (reader.Value == RecordTableEnumerator.b("", 5) || reader.Value == RecordTableEnumerator.b("", 5)) {
                        cell.wju(true);
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
                    // A zero offset changes nothing, and so does any value from -10000 to 10000
                    // inclusive; 10000.5 calls wjp(true) and -10001 calls wjo(true).
                    double offset = ValueConverter.akre(reader.Value);
                    if (offset != 0d) {
                        if (offset > 10000d) {
                            cell.wjp(true);
                        }
                        else if (offset < -10000d) {
                            cell.wjo(true);
                        }
                    }
                }
            }
            // Moves back from the last attribute to the element so that IsEmptyElement and Read
            // below act on the element itself.
            reader.MoveToElement();
        }
        if (reader.IsEmptyElement) {
            reader.Skip();
            if (cell.wka()) {
                return null;
            }
            return cell;
        }
        reader.Read();
        while (ReaderHelper.lgo(reader)) {
            if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
                cell.wjp(CellReader2.aypk(reader, (ReadContext)null));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
                string value = reader.GetAttribute(RecordTableEnumerator.b("", 5));
                // Only the first non-null value among these child elements is kept, because each
                // branch checks that wjs() is still null.
                if (value != null && cell.wjs() == null) {
                    cell.wjm(value);
                }
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
                string value = reader.GetAttribute(RecordTableEnumerator.b("", 5));
                if (value != null && cell.wjs() == null) {
                    cell.wjm(value);
                }
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 5)) {
                string value = reader.GetAttribute(RecordTableEnumerator.b("", 5));
                if (value != null && cell.wjs() == null) {
                    cell.wjm(value);
                }
                reader.Skip();
            }
            else {
                reader.Skip();
            }
        }
        if (cell.wka()) {
            return null;
        }
        return cell;
    }

    /// <summary>
    /// Returns 0 for an empty element or when no matching child converts without error.
    /// </summary>
    private double ReadPercentage(XmlTextReader reader) {
        string text = null;
        double result = 0d;
        if (reader.IsEmptyElement) {
            reader.Skip();
            return result;
        }
        reader.Read();
        // The loop ends on the element's own end tag, which ReadEndElement then consumes.
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 7)) {
                text = ReadStringValue(reader);
                if (text != null) {
                    try {
                        int amount = ValueConverter.akrf(text);
                        // The subtraction is done in integers and then divided as a double, for
                        // example 25000 gives (100000 - 25000) / 100000 = 0.75.
                        result = (100000 - amount) / 100000d;
                    }
                    catch (Exception) {
                    }
                }
            }
            else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        return result;
    }

    private void ThrowInvalidArgument(string argument) {
        // Always throws; the message is a fixed prefix followed by the argument text.
        throw new SpreadsheetException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 4) + argument);
    }

    /// <summary>
    /// Only the source fields that are non-null are converted and applied to target.lgy; fields
    /// that are null leave the target as it was.
    /// </summary>
    private void CopyEntryValues(RecordEntry source, RecordEntry target) {
        if (source.lhc != null) {
            target.lgy.sbi(ValueConverter.akqx(source.lhc));
        }
        if (source.lhd != null) {
            target.lgy.sbj(ValueConverter.akre(source.lhd));
        }
        if (source.lhe != null) {
            CellFormat3 format = target.lgy;
            format.sbj(source.lhe == RecordTableEnumerator.b("", 4));
        }
    }

    /// <summary>
    /// A linear search that returns the first entry whose lha equals the key by string equality, or
    /// null when none matches.
    /// </summary>
    private RecordEntry FindEntryByKey(string key) {
        for (int index = 0; index < apje.Count; index++) {
            RecordEntry entry = (RecordEntry)apje[index];
            if (entry.lha == key) {
                return entry;
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the first entry whose lha equals source.lhb and points each entry's lgz at the other's
    /// lgy; when nothing matches it returns null and leaves source unchanged.
    /// </summary>
    private RecordEntry LinkEntry(RecordEntry source) {
        for (int index = 0; index < apje.Count; index++) {
            RecordEntry entry = (RecordEntry)apje[index];
            if (entry.lha == source.lhb) {
                entry.lgz = source.lgy;
                source.lgz = entry.lgy;
                return entry;
            }
        }
        return null;
    }
}
