/*
 * Parses spreadsheet XML fragments with a forward-only XmlTextReader into run, font and scale
 * objects that are stored on a RunWriter. ReadEntries walks the children of one element and hands
 * each child element to ReadScaleAttributes, ReadNamedValue or ReadFontInfo according to its local
 * name. ReadFontInfo returns null when no font setting was found, and its callers treat that null
 * as a signal. Element and attribute names are matched against strings returned by
 * RecordTableEnumerator.Decrypt. The remaining helpers turn parsed text into a transparency level,
 * a typed error, or property values copied between records.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
    /// <summary>
    /// Reads the child elements of the element under the reader and appends runs to writer.Runs. It
    /// remembers the first run read and any font that appears before a run. When keepText is false,
    /// it then either prefixes the first run's text or adds a fallback run.
    /// </summary>
    internal static void ReadEntries(XmlTextReader reader, RunWriter writer, bool keepText)
    {
        // An empty element has no children, so it is skipped and nothing is added to the writer.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        // font holds a font from the last branch that was read before any run, and first is the
        // first run read; both shape the fallback step after the loop.
        FontInfo3 font = null;
        NamedValue2 first = null;
        // Moves off the start tag so that ReadNextChild starts at the first child node.
        reader.Read();
        while (XmlReaderFactory2.ReadNextChild(reader))
        {
            if (reader.LocalName == RecordTableEnumerator.Decrypt("", 6))
            {
                // Scale and kind attributes, together with their nested children, are written
                // straight onto the writer.
                ReadScaleAttributes(reader, writer);
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", 6))
            {
                // The run is appended in document order, and writer.Runs is only created when the
                // first run arrives.
                NamedValue2 run = ReadNamedValue(reader);
                if (writer.Runs == null)
                {
                    writer.Runs = new ArrayList();
                }
                writer.Runs.Add(run);
                if (first == null)
                {
                    first = run;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", 6))
            {
                // ReadFontInfo returns null for a font with nothing set, and that case switches
                // IsEnabled on instead of leaving CurrentText empty.
                writer.CurrentText = ReadFontInfo(reader);
                if (writer.CurrentText == null)
                {
                    writer.IsEnabled = true;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", 6))
            {
                // This branch has the same body as the second branch, so both element names
                // produce ordinary runs.
                NamedValue2 run = ReadNamedValue(reader);
                if (writer.Runs == null)
                {
                    writer.Runs = new ArrayList();
                }
                writer.Runs.Add(run);
                if (first == null)
                {
                    first = run;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", 6))
            {
                // The meaning of this element depends on order: after a run it is kept verbatim as
                // writer.Note, and before any run it is parsed as the fallback font.
                if (first != null)
                {
                    writer.Note = reader.ReadOuterXml();
                }
                else
                {
                    font = ReadFontInfo(reader);
                }
            }
            else
            {
                // Unrecognised children are skipped whole so the loop stays at sibling level.
                reader.Skip();
            }
        }

        // With keepText set, the runs are left exactly as they were read.
        if (keepText)
        {
            return;
        }

        if (first != null)
        {
            // When at least one run was read, only the first run's text gets the decoded prefix
            // and no extra run is added.
            first.Text = RecordTableEnumerator.Decrypt("", 6) + first.Text;
            return;
        }

        // With no runs read, a single synthetic run is added that carries the decoded text and any
        // font found before it (font may be null).
        NamedValue2 entry = new NamedValue2();
        entry.Text = RecordTableEnumerator.Decrypt("", 6);
        entry.Font = font;
        if (writer.Runs == null)
        {
            writer.Runs = new ArrayList();
        }
        writer.Runs.Add(entry);
    }

    /// <summary>
    /// Reads the mode and kind attributes, then walks the children for font settings and a scale
    /// value.
    /// </summary>
    private static void ReadScaleAttributes(XmlTextReader reader, RunWriter writer)
    {
        // GetAttribute does not move the reader, so both attributes are read before the
        // empty-element check.
        string mode = reader.GetAttribute(RecordTableEnumerator.Decrypt("", 15));
        string kind = reader.GetAttribute(RecordTableEnumerator.Decrypt("", 15));
        if (mode != null && mode == RecordTableEnumerator.Decrypt("", 15))
        {
            writer.DefaultValue = ColorMode.Custom;
        }
        if (kind != null)
        {
            // The kind is applied only when the attribute is present, and
            // CodeMapper.ParseKindLookup converts its text.
            writer.SetKind(CodeMapper.ParseKindLookup(kind));
        }

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (XmlReaderFactory2.ReadNextChild(reader))
        {
            if (reader.LocalName == RecordTableEnumerator.Decrypt("", 15))
            {
                writer.CurrentText = ReadFontInfo(reader);
                if (writer.CurrentText == null)
                {
                    writer.IsEnabled = true;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", 15))
            {
                // Steps into the child element, passing over empty elements and whitespace until a
                // node with a matching name or some other node is reached.
                reader.Read();
                if (reader.LocalName != RecordTableEnumerator.Decrypt("", 15))
                {
                    while (reader.IsEmptyElement || reader.NodeType == XmlNodeType.Whitespace)
                    {
                        reader.Skip();
                    }
                }
                while (reader.MoveToNextAttribute())
                {
                    if (reader.LocalName == RecordTableEnumerator.Decrypt("", 15))
                    {
                        // The raw value is divided by 100, so 5000 becomes 50. A result of 100 or
                        // more, for example from 10000, is stored as -1.
                        writer.Scale = CodeMapper.ParseInvariantInt(reader.Value) / 100;
                        if (writer.Scale >= 100f)
                        {
                            writer.Scale = -1f;
                        }
                    }
                    reader.Read();
                }
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Builds one run from its children: a font child sets Font and a text child sets Text.
    /// </summary>
    private static NamedValue2 ReadNamedValue(XmlTextReader reader)
    {
        NamedValue2 value = new NamedValue2();
        reader.Read();
        while (XmlReaderFactory2.ReadNextChild(reader))
        {
            if (reader.LocalName == RecordTableEnumerator.Decrypt("", 13))
            {
                FontInfo3 font = ReadFontInfo(reader);
                value.Font = font;
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", 13))
            {
                // Whitespace handling is set to All only while the text is read, so leading and
                // trailing spaces in a run are kept. It is then set back to Significant.
                reader.WhitespaceHandling = WhitespaceHandling.All;
                value.Text = CodeMapper.DecodeText(reader.ReadElementString());
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
            }
            else
            {
                reader.Skip();
            }
        }
        return value;
    }

    /// <summary>
    /// Collects font settings from the attributes and then from the children, and returns null if
    /// FontInfo3.IsEmpty reports that nothing was set.
    /// </summary>
    private static FontInfo3 ReadFontInfo(XmlTextReader reader)
    {
        FontInfo3 font = new FontInfo3();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == RecordTableEnumerator.Decrypt("", 16))
                {
                    font.Apply(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.Decrypt("", 16))
                {
                    font.ApplyFace(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.Decrypt("", 16))
                {
                    // The attribute value is divided by 5 before it is applied, so 1100 becomes
                    // 220.
                    font.ApplySize(CodeMapper.ParseInvariantInt(reader.Value) / 5);
                }
                else if (reader.LocalName == RecordTableEnumerator.Decrypt("", 16))
                {
                    font.ApplyColor(reader.Value == RecordTableEnumerator.Decrypt("", 16));
                }
                else if (reader.LocalName == RecordTableEnumerator.Decrypt("", 16))
                {
                    font.ApplyBold(reader.Value == RecordTableEnumerator.Decrypt("", 16));
                }
                else if (reader.LocalName == RecordTableEnumerator.Decrypt("", 16))
                {
                    font.ApplyFace(reader.Value == RecordTableEnumerator.Decrypt("", 16));
                }
                else if (reader.LocalName == RecordTableEnumerator.Decrypt("", 16))
                {
                    font.Apply(CodeMapper.ResolveKeyword(reader.Value));
                }
                else if (reader.LocalName == RecordTableEnumerator.Decrypt("", 16))
                {
                    if (reader.Value == RecordTableEnumerator.Decrypt("", 16) || reader.Value == RecordTableEnumerator.Decrypt("", 16))
                    {
                        font.ApplySize(true);
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.Decrypt("", 16))
                {
                    // A value of zero, or one between -10000 and 10000 inclusive, changes nothing.
                    // For example 30000 calls Apply(true) and -25000 calls ApplySubscript(true).
                    double baseline = CodeMapper.ParseInvariantDouble(reader.Value);
                    if (baseline != 0d)
                    {
                        if (baseline > 10000d)
                        {
                            font.Apply(true);
                        }
                        else if (baseline < -10000d)
                        {
                            font.ApplySubscript(true);
                        }
                    }
                }
            }
            // Returns the reader from the attribute nodes to the element so that IsEmptyElement
            // and Read act on the element itself.
            reader.MoveToElement();
        }

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            if (font.IsEmpty())
            {
                return null;
            }
            return font;
        }

        reader.Read();
        while (XmlReaderFactory2.ReadNextChild(reader))
        {
            if (reader.LocalName == RecordTableEnumerator.Decrypt("", 16))
            {
                font.Apply(GroupParser.Parse(reader, null));
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", 16))
            {
                // The three color children below apply a color only while GetColor() is still
                // null, so the first usable color wins while each raw string is still stored.
                font.PresetColor = reader.GetAttribute(RecordTableEnumerator.Decrypt("", 16));
                // Preset and system color strings are applied only when IsDefaultValueString
                // returns false for them.
                if (!IsDefaultValueString(font.PresetColor) && font.GetColor() == null)
                {
                    font.ApplyColor(font.PresetColor);
                }
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", 16))
            {
                font.SystemColor = reader.GetAttribute(RecordTableEnumerator.Decrypt("", 16));
                if (!IsDefaultValueString(font.SystemColor) && font.GetColor() == null)
                {
                    font.ApplyColor(font.SystemColor);
                }
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.Decrypt("", 16))
            {
                font.ColorValue = reader.GetAttribute(RecordTableEnumerator.Decrypt("", 16));
                if (font.ColorValue != null && font.GetColor() == null)
                {
                    font.ApplyColor(font.ColorValue);
                }
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }

        if (font.IsEmpty())
        {
            return null;
        }
        return font;
    }

    /// <summary>
    /// Returns true when the three characters after the first character match either of two decoded
    /// strings. Null, empty and one-character values return false.
    /// </summary>
    internal static bool IsDefaultValueString(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return false;
        }
        if (value.Length <= 1)
        {
            return false;
        }
        // string.Compare with these arguments compares up to 3 characters from index 1 of value
        // with the start of the decoded string, and the comparison is culture-sensitive and
        // case-sensitive.
        if (string.Compare(value, 1, RecordTableEnumerator.Decrypt("", 8), 0, 3) == 0)
        {
            return true;
        }
        return string.Compare(value, 1, RecordTableEnumerator.Decrypt("", 8), 0, 3) == 0;
    }

    /// <summary>
    /// Returns 1 minus a matched child's integer value divided by 100000, or 0 when the element is
    /// empty or no child matched.
    /// </summary>
    private double ReadTransparencyLevel(XmlTextReader reader)
    {
        double level = 0d;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return level;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over comments, whitespace and processing instructions so that
            // only elements are tested.
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == RecordTableEnumerator.Decrypt("", 2))
                {
                    string value = ReadStringValue(reader);
                    if (value != null)
                    {
                        try
                        {
                            int amount = CodeMapper.ParseInvariantInt(value);
                            // For example 25000 gives 0.75 and 100000 gives 0. When several
                            // children match, the last one that parses wins.
                            level = (100000 - amount) / 100000d;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the closing tag of the element so the caller resumes after it.
        reader.ReadEndElement();
        return level;
    }

    private void ThrowInvalidValue(string value)
    {
        // The message is a decoded prefix followed by the offending value, and the error code is
        // ErrorCode3.InvalidValue.
        throw new FormulaException(ErrorCode3.InvalidValue, RecordTableEnumerator.Decrypt("", 8) + value);
    }

    /// <summary>
    /// Copies the optional unit, amount and enabled texts from source into target.Properties after
    /// parsing them. A null text leaves the matching target property unchanged.
    /// </summary>
    private void CopyValueRecord(Record2 source, Record2 target)
    {
        if (source.UnitText != null)
        {
            target.Properties.UnitKind = CodeMapper.ParseUnitKind(source.UnitText);
        }
        if (source.AmountText != null)
        {
            target.Properties.Amount = CodeMapper.ParseInvariantDouble(source.AmountText);
        }
        if (source.EnabledText != null)
        {
            ShapeProperties properties = target.Properties;
            // IsEnabled is true only when the text equals the decoded string exactly, and any
            // other text sets it to false.
            properties.IsEnabled = source.EnabledText == RecordTableEnumerator.Decrypt("", 18);
        }
    }
}
