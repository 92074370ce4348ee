/*
 * Turns the XML content of a cell into a RichTextBuilder by reading forward with an XmlTextReader.
 * ReadCellElements walks the child elements and passes some to ReadRowElements. It collects
 * TextRun2 runs from ReadPropertyEntry into builder.runs and font formats from ReadStyleInfo,
 * which reads attributes and then child elements into one FontFormat. Each reader loops while
 * ReaderHelper.mzb returns true and skips elements it does not handle, so the reader ends up past
 * the element it started on. Smaller helpers test a string prefix, convert an opacity value, throw
 * a parse error and copy ConditionFilter fields.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlParser
{
    /// <summary>
    /// Reads the children of the current element into builder. When stopAtEnd is false it then
    /// makes sure a run exists: it either adds a new run that uses the font captured before any
    /// run, or prefixes text to the first run read here.
    /// </summary>
    internal static void ReadCellElements(XmlTextReader reader, RichTextBuilder builder, bool stopAtEnd)
    {
        // Holds a style that was parsed before any run appeared; at the end it becomes the font of
        // the added run.
        FontFormat font = null;
        // Once set, a later matching style element is kept as raw XML instead of being parsed, and
        // the final step prefixes text to this run.
        TextRun2 firstRun = null;
        int i = 15;

        // A self-closing element has no children, so Skip steps past it and the method returns
        // before the final step, even when stopAtEnd is false.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        // Moves from the start tag onto the first child so the loop sees only the children.
        reader.Read();
        while (ReaderHelper.mzb(reader))
        {
            if (reader.LocalName == RecordTableEnumerator.b("", i))
            {
                ReadRowElements(reader, builder);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", i))
            {
                TextRun2 run = ReadPropertyEntry(reader);
                // The list is created only when a run is added, so builder.runs stays null if no
                // run is ever read.
                if (builder.runs == null)
                {
                    builder.runs = new ArrayList();
                }
                builder.runs.Add(run);
                if (firstRun == null)
                {
                    firstRun = run;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", i))
            {
                // ReadStyleInfo returns null when font.yra() reports true; in that case isFirstRun
                // is set instead of keeping a font.
                builder.currentFont = ReadStyleInfo(reader);
                if (builder.currentFont == null)
                {
                    builder.isFirstRun = true;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", i))
            {
                TextRun2 run = ReadPropertyEntry(reader);
                if (builder.runs == null)
                {
                    builder.runs = new ArrayList();
                }
                builder.runs.Add(run);
                if (firstRun == null)
                {
                    firstRun = run;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", i))
            {
                // After a run has been read, this element is stored whole through ReadOuterXml in
                // defaultName; before any run it is parsed as a font for the added run.
                if (firstRun != null)
                {
                    builder.defaultName = reader.ReadOuterXml();
                }
                else
                {
                    font = ReadStyleInfo(reader);
                }
            }
            else
            {
                reader.Skip();
            }
        }

        // With stopAtEnd set, the caller gets only what was read, and no run is added or changed.
        if (stopAtEnd)
        {
            return;
        }

        // Example: if the children held only a style element, one new TextRun2 is appended with
        // the looked-up text and that style as its font; if two runs were read, only the first
        // gets the text prepended.
        if (firstRun == null)
        {
            TextRun2 run = new TextRun2();
            run.hus = RecordTableEnumerator.b("", i);
            run.hur = font;
            if (builder.runs == null)
            {
                builder.runs = new ArrayList();
            }
            builder.runs.Add(run);
        }
        else
        {
            firstRun.hus = RecordTableEnumerator.b("", i) + firstRun.hus;
        }
    }

    /// <summary>
    /// Reads the attributes first, because GetAttribute works from the start tag, and then walks
    /// the children.
    /// </summary>
    private static void ReadRowElements(XmlTextReader reader, RichTextBuilder builder)
    {
        int i = 12;
        string kind = reader.GetAttribute(RecordTableEnumerator.b("", i));
        string text = reader.GetAttribute(RecordTableEnumerator.b("", i));
        // Only a matching kind sets EmptyValue; any other value leaves it unchanged.
        if (kind != null && kind == RecordTableEnumerator.b("", i))
        {
            builder.EmptyValue = ValueKind2.Empty;
        }
        if (text != null)
        {
            // A text attribute replaces the builder's content with a single run of the converted
            // text.
            builder.SetSingleRun(ValueFormatter.anhz(text));
        }

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (ReaderHelper.mzb(reader))
        {
            if (reader.LocalName == RecordTableEnumerator.b("", i))
            {
                builder.currentFont = ReadStyleInfo(reader);
                if (builder.currentFont == null)
                {
                    builder.isFirstRun = true;
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", i))
            {
                reader.Read();
                // If the first child does not have the expected name, empty elements and
                // whitespace nodes are skipped to reach one with content before its attributes are
                // scanned.
                if (reader.LocalName != RecordTableEnumerator.b("", i))
                {
                    while (reader.IsEmptyElement || reader.NodeType == XmlNodeType.Whitespace)
                    {
                        reader.Skip();
                    }
                }
                while (reader.MoveToNextAttribute())
                {
                    if (reader.LocalName == RecordTableEnumerator.b("", i))
                    {
                        // anhs returns an int, so this is integer division: 4500 gives 45, and
                        // 12345 gives 123, which is 100 or more and so becomes -1.
                        builder.appx = ValueFormatter.anhs(reader.Value) / 100;
                        if (builder.appx >= 100f)
                        {
                            builder.appx = -1f;
                        }
                    }
                    reader.Read();
                }
                // Steps past the rest of this element once its attributes have been scanned.
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Builds one TextRun2 from the children: a style child sets its font and a text child sets its
    /// text.
    /// </summary>
    private static TextRun2 ReadPropertyEntry(XmlTextReader reader)
    {
        int i = 14;
        TextRun2 run = new TextRun2();
        reader.Read();
        while (ReaderHelper.mzb(reader))
        {
            if (reader.LocalName == RecordTableEnumerator.b("", i))
            {
                FontFormat font = ReadStyleInfo(reader);
                run.hur = font;
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", i))
            {
                // Whitespace handling is set to All only for this read so that spaces around the
                // run text survive. It is then set to Significant no matter what the setting was
                // before.
                reader.WhitespaceHandling = WhitespaceHandling.All;
                run.hus = ValueFormatter.angg(reader.ReadElementString());
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
            }
            else
            {
                reader.Skip();
            }
        }
        return run;
    }

    private static FontFormat ReadStyleInfo(XmlTextReader reader)
    {
        int i = 15;
        FontFormat font = new FontFormat();
        if (reader.HasAttributes)
        {
            // Attributes are read while the reader is on the start tag; MoveToElement later
            // returns it to the element so that IsEmptyElement and Read work.
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == RecordTableEnumerator.b("", i))
                {
                    font.yqr(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", i))
                {
                    font.yqn(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", i))
                {
                    // Integer division by 5, so a converted 55 becomes 11.
                    font.yqn(ValueFormatter.anhs(reader.Value) / 5);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", i))
                {
                    font.yqp(reader.Value == RecordTableEnumerator.b("", i));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", i))
                {
                    font.yqn(reader.Value == RecordTableEnumerator.b("", i));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", i))
                {
                    font.yqj(reader.Value == RecordTableEnumerator.b("", i));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", i))
                {
                    font.yqj(ValueFormatter.anho(reader.Value));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", i))
                {
                    // Either of the two looked-up values turns the flag on; any other value leaves
                    // it as it is.
                    if (reader.Value == RecordTableEnumerator.b("", i) || reader.Value == RecordTableEnumerator.b("", i))
                    {
                        font.yqr(true);
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", i))
                {
                    double offset = ValueFormatter.anhr(reader.Value);
                    // Only values beyond ±10000 set a flag: 30000 calls yqo(true), -30000 calls
                    // yql(true), and 5000 or 0 sets neither.
                    if (offset != 0d)
                    {
                        if (offset > 10000d)
                        {
                            font.yqo(true);
                        }
                        else if (offset < -10000d)
                        {
                            font.yql(true);
                        }
                    }
                }
            }
            reader.MoveToElement();
        }

        // For a self-closing element only the attributes count.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            if (font.yra())
            {
                // Returning null lets callers treat this format as absent when yra() reports true.
                return null;
            }
            return font;
        }

        reader.Read();
        while (ReaderHelper.mzb(reader))
        {
            if (reader.LocalName == RecordTableEnumerator.b("", i))
            {
                // Passes a null PairList to bbmv.
                font.yqj(StyleSheetReader2.bbmv(reader, (PairList)null));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", i))
            {
                // Each of these three children stores its attribute in its own field, but the
                // value goes to yqo only while yqn() is still null. For the first two, values that
                // IsSpecialValue flags are stored but not passed on; the third only needs to be
                // non-null.
                font.ypv = reader.GetAttribute(RecordTableEnumerator.b("", i));
                if (!IsSpecialValue(font.ypv) && font.yqn() == null)
                {
                    font.yqo(font.ypv);
                }
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", i))
            {
                font.ypw = reader.GetAttribute(RecordTableEnumerator.b("", i));
                if (!IsSpecialValue(font.ypw) && font.yqn() == null)
                {
                    font.yqo(font.ypw);
                }
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", i))
            {
                font.ypx = reader.GetAttribute(RecordTableEnumerator.b("", i));
                if (font.ypx != null && font.yqn() == null)
                {
                    font.yqo(font.ypx);
                }
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }

        if (font.yra())
        {
            return null;
        }
        return font;
    }

    /// <summary>
    /// Compares the three characters that start at index 1 of value against two looked-up strings.
    /// Null, empty and one-character values always give false.
    /// </summary>
    internal static bool IsSpecialValue(string value)
    {
        bool flag = false;
        if (!string.IsNullOrEmpty(value))
        {
            if (value.Length > 1)
            {
                if (string.Compare(value, 1, RecordTableEnumerator.b("", 10), 0, 3) == 0)
                {
                    flag = true;
                }
                else if (string.Compare(value, 1, RecordTableEnumerator.b("", 10), 0, 3) == 0)
                {
                    flag = true;
                }
            }
        }
        return flag;
    }

    /// <summary>
    /// Returns 0.0 for an empty element or when no matching child converts. Otherwise a converted v
    /// gives (100000 - v) / 100000, so 25000 gives 0.75, and the last matching child wins.
    /// </summary>
    private double ReadOpacity(XmlTextReader reader)
    {
        int i = 14;
        double num = 0.0;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return num;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent skips whitespace and comments; any other non-element node is then
            // skipped so the loop only compares element names.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", i))
            {
                string s = this.ReadStringValue(reader);
                if (s != null)
                {
                    // A failed conversion is ignored and keeps the earlier value of num.
                    try
                    {
                        int num1 = ValueFormatter.anhs(s);
                        num = ((double)(100000 - num1) / 100000.0);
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
        // Consumes the closing tag that stopped the loop.
        reader.ReadEndElement();
        return num;
    }

    /// <summary>
    /// Always throws a RecordException with code mcs, whose message is the looked-up prefix
    /// followed by name; it never returns.
    /// </summary>
    private void ThrowParseError(string name)
    {
        int i = 14;
        throw new RecordException(ErrorCode.mcs, RecordTableEnumerator.b("", i) + name);
    }

    /// <summary>
    /// Copies only the non-null fields of source into target.FirstExpression, which must be
    /// non-null if any field is set. Suffix and Pattern both go through txr, so Pattern's value is
    /// applied last when both are present.
    /// </summary>
    private void CopyRecordFields(ConditionFilter source, ConditionFilter target)
    {
        int i = 0;
        if (source.Suffix != null)
        {
            target.FirstExpression.txr(ValueFormatter.anhk(source.Suffix));
        }
        if (source.Pattern != null)
        {
            target.FirstExpression.txr(ValueFormatter.anhr(source.Pattern));
        }
        if (source.Comment != null)
        {
            // Comment becomes a boolean: true only when it equals the looked-up string.
            target.FirstExpression.tya(source.Comment == RecordTableEnumerator.b("", i));
        }
    }
}
