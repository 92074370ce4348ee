/*
 * Converts cell kinds, arrow kinds, fill patterns, horizontal alignments and edge kinds to and
 * from their text forms, and adds small XML and path-string helpers. Each Parse method compares
 * its input with RecordTableEnumerator.b results and falls back to a fixed default member on null
 * or no match, while each matching ToText maps back through a switch. ParseHorizontalAlignment
 * alone uses a lookup table, built on first use and kept in the shared LookupTables.bbhj field.
 * The XML helpers look only at one element's attributes or direct children, and the path helpers
 * cut strings at the last occurrence of a separator string.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CodeMapper {
    /// <summary>
    /// Uses string ==, so matching is ordinal and case-sensitive and the first matching branch
    /// wins; null or unmatched text gives CellKind.Unknown.
    /// </summary>
    internal static CellKind ParseCellKind(string value) {
        string text/* = default*/;
        if ((text = value) == null) {
            return CellKind.Unknown;
        }
        if (text == RecordTableEnumerator.b("", 7)) {
            return CellKind.Text;
        }
        if (text == RecordTableEnumerator.b("", 7)) {
            return CellKind.Number;
        }
        if (text == RecordTableEnumerator.b("", 7)) {
            return CellKind.Blank;
        }
        return CellKind.Unknown;
    }
    /// <summary>
    /// A value outside Blank, Number and Text reaches the final return instead of throwing.
    /// </summary>
    internal static string ToText(CellKind kind) {
        switch (kind) {
            case CellKind.Blank:
                return RecordTableEnumerator.b("", 12);
            case CellKind.Number:
                return RecordTableEnumerator.b("", 12);
            case CellKind.Text:
                return RecordTableEnumerator.b("", 12);
        }
        return RecordTableEnumerator.b("", 12);
    }
    /// <summary>
    /// Null and unmatched input both give ArrowKind.None, the same result as one explicit branch,
    /// so callers cannot tell them apart.
    /// </summary>
    internal static ArrowKind ParseBorderStyle2(string value) {
        string text/* = default*/;
        if ((text = value) == null) {
            return ArrowKind.None;
        }
        if (text == RecordTableEnumerator.b("", 18)) {
            return ArrowKind.Oval;
        }
        if (text == RecordTableEnumerator.b("", 18)) {
            return ArrowKind.None;
        }
        if (text == RecordTableEnumerator.b("", 18)) {
            return ArrowKind.Diamond;
        }
        if (text == RecordTableEnumerator.b("", 18)) {
            return ArrowKind.Stealth;
        }
        if (text == RecordTableEnumerator.b("", 18)) {
            return ArrowKind.Triangle;
        }
        return ArrowKind.None;
    }
    /// <summary>
    /// Every enum member has its own case, and any other numeric value cast to ArrowKind reaches
    /// the final return.
    /// </summary>
    internal static string ToText(ArrowKind kind) {
        switch (kind) {
            case ArrowKind.None:
                return RecordTableEnumerator.b("", 1);
            case ArrowKind.Triangle:
                return RecordTableEnumerator.b("", 1);
            case ArrowKind.Stealth:
                return RecordTableEnumerator.b("", 1);
            case ArrowKind.Diamond:
                return RecordTableEnumerator.b("", 1);
            case ArrowKind.Oval:
                return RecordTableEnumerator.b("", 1);
        }
        return RecordTableEnumerator.b("", 1);
    }
    /// <summary>
    /// The fallback is Solid, not None: null or unrecognized text yields a solid fill.
    /// </summary>
    internal static FillPattern2 ParseFillPattern(string value) {
        string text/* = default*/;
        if ((text = value) == null) {
            return FillPattern2.Solid;
        }
        if (text == RecordTableEnumerator.b("", 15)) {
            return FillPattern2.Gradient;
        }
        if (text == RecordTableEnumerator.b("", 15)) {
            return FillPattern2.Solid;
        }
        if (text == RecordTableEnumerator.b("", 15)) {
            return FillPattern2.None;
        }
        return FillPattern2.Solid;
    }
    internal static string ToText(FillPattern2 pattern) {
        switch (pattern) {
            case FillPattern2.None:
                return RecordTableEnumerator.b("", 3);
            case FillPattern2.Solid:
                return RecordTableEnumerator.b("", 3);
            case FillPattern2.Gradient:
                return RecordTableEnumerator.b("", 3);
        }
        return RecordTableEnumerator.b("", 3);
    }
    /// <summary>
    /// Null or unmatched text gives Left, and the General, Justify and other results come only from
    /// a key found in the table.
    /// </summary>
    internal static HorizontalAlignment2 ParseHorizontalAlignment(string value) {
        string text/* = default*/;
        int index /* = default(int)*/;
        if ((text = value) == null) {
            return HorizontalAlignment2.Left;
        }
        // The table is built once, with six keys mapped to indices 0 through 5, and later calls
        // reuse it from LookupTables.bbhj.
        if (LookupTables.bbhj == null) {
            Dictionary<string, int> table = new Dictionary<string, int>(6);
            table.Add(RecordTableEnumerator.b("", 9), 0);
            table.Add(RecordTableEnumerator.b("", 9), 1);
            table.Add(RecordTableEnumerator.b("", 9), 2);
            table.Add(RecordTableEnumerator.b("", 9), 3);
            table.Add(RecordTableEnumerator.b("", 9), 4);
            table.Add(RecordTableEnumerator.b("", 9), 5);
            LookupTables.bbhj = table;
        }
        // The lookup uses the dictionary's default string comparer, which is ordinal and
        // case-sensitive, and the index then picks the enum member in the switch below.
        if (LookupTables.bbhj.TryGetValue(text, out index)) {
            switch (index) {
                case 0:
                    return HorizontalAlignment2.General;
                case 1:
                    return HorizontalAlignment2.Justify;
                case 2:
                    return HorizontalAlignment2.Left;
                case 3:
                    return HorizontalAlignment2.Distributed;
                case 4:
                    return HorizontalAlignment2.Right;
                case 5:
                    return HorizontalAlignment2.Center;
            }
        }
        return HorizontalAlignment2.Left;
    }
    /// <summary>
    /// Covers all six alignments, and any other value falls through to the last return.
    /// </summary>
    internal static string ToText(HorizontalAlignment2 alignment) {
        switch (alignment) {
            case HorizontalAlignment2.Left:
                return RecordTableEnumerator.b("", 2);
            case HorizontalAlignment2.Center:
                return RecordTableEnumerator.b("", 2);
            case HorizontalAlignment2.Right:
                return RecordTableEnumerator.b("", 2);
            case HorizontalAlignment2.Justify:
                return RecordTableEnumerator.b("", 2);
            case HorizontalAlignment2.Distributed:
                return RecordTableEnumerator.b("", 2);
            case HorizontalAlignment2.General:
                return RecordTableEnumerator.b("", 2);
        }
        return RecordTableEnumerator.b("", 2);
    }
    /// <summary>
    /// Null or unmatched text gives Soft, so Soft is both an explicit match and the fallback.
    /// </summary>
    internal static SoftEdgeKind ParseTextOrientation(string value) {
        string text/* = default*/;
        if ((text = value) == null) {
            return SoftEdgeKind.Soft;
        }
        if (text == RecordTableEnumerator.b("", 16)) {
            return SoftEdgeKind.Round;
        }
        if (text == RecordTableEnumerator.b("", 16)) {
            return SoftEdgeKind.Soft;
        }
        if (text == RecordTableEnumerator.b("", 16)) {
            return SoftEdgeKind.Sharp;
        }
        return SoftEdgeKind.Soft;
    }
    internal static string ToText(SoftEdgeKind kind) {
        switch (kind) {
            case SoftEdgeKind.Sharp:
                return RecordTableEnumerator.b("", 6);
            case SoftEdgeKind.Soft:
                return RecordTableEnumerator.b("", 6);
            case SoftEdgeKind.Round:
                return RecordTableEnumerator.b("", 6);
        }
        return RecordTableEnumerator.b("", 6);
    }
    /// <summary>
    /// Returns null both when the node is not an XmlElement and when no attribute is found. A null
    /// node also returns null, because the is test fails, rather than throwing.
    /// </summary>
    internal static string GetAttributeValue(XmlNode node, string name) {
        XmlAttribute attribute/* = default*/;
        if ((attribute = (node is XmlElement) ? XmlHelper.FindAttributeByLocalName((XmlElement)node, name) : null) != null) {
            return attribute.Value;
        }
        return null;
    }
    /// <summary>
    /// Walks only the direct children in document order and skips non-element nodes such as text or
    /// comments. It returns the first match by local name, or null; a null node throws when
    /// ChildNodes is read.
    /// </summary>
    internal static XmlElement FindChildElement(XmlNode node, string localName) {
        XmlNodeList children = node.ChildNodes;
        for (int i = 0; i < children.Count; i++) {
            if (children[i] is XmlElement) {
                XmlElement element = (XmlElement)children[i];
                if (element.LocalName == localName) {
                    return element;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Keeps the path up to and including its last separator, then appends fileName. For example,
    /// with a separator at index 4 the first five characters are kept; with none, fileName goes
    /// after the whole path.
    /// </summary>
    internal static string AppendToDirectory(string path, string fileName) {
        int index = path.LastIndexOf(RecordTableEnumerator.b("", 14));
        if (index != -1) {
            path = path.Substring(0, index + 1);
        }
        return path + fileName;
    }
    /// <summary>
    /// Works in two passes: the first drops the last separator and all that follows, and the second
    /// keeps only what follows the new last separator. For a path shaped A&lt;s&gt;B&lt;s&gt;C the
    /// first pass leaves A&lt;s&gt;B and the second returns B.
    /// </summary>
    internal static string GetParentDirectoryName(string path) {
        int index = path.LastIndexOf(RecordTableEnumerator.b("", 16));
        if (index != -1) {
            path = path.Substring(0, index);
        }
        index = path.LastIndexOf(RecordTableEnumerator.b("", 16));
        // The length check means a path that is just one separator character is returned unchanged
        // rather than cut to an empty string.
        if (index != -1 && path.Length > 1) {
            path = path.Substring(index + 1);
        }
        return path;
    }
    /// <summary>
    /// Splits at the last marker, keeps the marker at the end of the directory part, then adds one
    /// marker before the name and one after it. With no marker found, one marker is only appended.
    /// </summary>
    internal static string WrapFileName(string path) {
        int index = path.LastIndexOf(RecordTableEnumerator.b("", 1));
        if (index != -1) {
            string directory = path.Substring(0, index + 1);
            string name = path.Substring(index + 1);
            return directory + RecordTableEnumerator.b("", 1) + name + RecordTableEnumerator.b("", 1);
        }
        return path + RecordTableEnumerator.b("", 1);
    }
    /// <summary>
    /// Looks only at the first and last characters: " a" and "a\n" give true, "a b" gives false,
    /// and tab is not counted. An empty string gives false.
    /// </summary>
    internal static bool IsBlankLine(string text) {
        if (text.Length == 0) {
            return false;
        }
        char ch = text[0];
        if (ch == ' ' || ch == '\n' || ch == '\r') {
            return true;
        }
        ch = text[text.Length - 1];
        if (ch == ' ' || ch == '\n' || ch == '\r') {
            return true;
        }
        return false;
    }
}
