/*
 * Writes a sheet's settings as XML through an XmlTextWriter. WriteSheet2 reads flags and values
 * from the CellReader that sheet.ᝇ() returns and emits three elements in sequence. It then calls
 * WriteHeaderFooter and WriteEntries, which append their own elements at the writer's current
 * position. WriteHeaderFooter builds six strings, each from three parts normalised by FormatPart,
 * and writes each non-empty one through WriteValueElement. WriteEntries emits up to two lists, one
 * from sheet.ᜤ() and one from sheet.ᜟ(), and omits a list entirely when it is null or empty.
 */
using System;
using System.Xml;
internal partial class WorksheetXmlWriter
{
    private void WriteSheet2(System.Xml.XmlTextWriter writer)
    {
        string id;
        CellReader reader;
        reader = sheet.ᝇ();
        // The first element gets an attribute only for each flag that is true, and every such flag
        // is written with the same fixed value, so an all-false reader produces an empty element.
        writer.WriteStartElement("ᜌ");
        if (reader.ᜑ())
        {
            writer.WriteAttributeString("ᜑ", "ᜈ");
        }
        if (reader.ᜅ())
        {
            writer.WriteAttributeString("᜞", "ᜈ");
        }
        if (reader.kus())
        {
            writer.WriteAttributeString("᜴ᜨ", "ᜈ");
        }
        if (reader.ᜍ())
        {
            writer.WriteAttributeString("ᜍ", "ᜈ");
        }
        writer.WriteEndElement();
        // Unlike its neighbours, this element writes all six attributes unconditionally.
        writer.WriteStartElement("ᜮ");
        writer.WriteAttributeString("ᜩ", ValueConverter2.ᜀ(reader.kux()));
        writer.WriteAttributeString("ᜎ", ValueConverter2.ᜀ(reader.ᜎ()));
        writer.WriteAttributeString("ᜋ", ValueConverter2.ᜀ(reader.ᜈ()));
        writer.WriteAttributeString("ᜊ", ValueConverter2.ᜀ(reader.kva()));
        writer.WriteAttributeString("ᜉ", ValueConverter2.ᜀ(reader.kuu()));
        writer.WriteAttributeString("ᜇ", ValueConverter2.ᜀ(reader.ᜆ()));
        writer.WriteEndElement();
        // Attributes in this element are mostly skipped when they hold their default (RowKind.ᜁ,
        // FormulaKind.ᜂ, 1, 0 or 100), so that only non-default settings reach the output.
        writer.WriteStartElement("ᜯ");
        if (reader.ᜐ())
        {
            writer.WriteAttributeString("ᜤ", "ᜈ");
        }
        if (reader.ᜭ() != RowKind.ᜁ)
        {
            writer.WriteAttributeString("ᜭ", ValueConverter2.ᜀ(reader.ᜭ()));
        }
        if (reader.ᜥ())
        {
            writer.WriteAttributeString("ᜏ", "ᜈ");
        }
        if (reader.ᜇ() != FormulaKind.ᜂ)
        {
            writer.WriteAttributeString("ᜢ", ValueConverter2.ᜀ(reader.ᜇ()));
        }
        // This is an inverted test: both attributes are written only when ᜪ() is false.
        if (!reader.ᜪ())
        {
            writer.WriteAttributeString("ᜒ", ValueConverter2.ᜅ(reader.ᜰ()));
            writer.WriteAttributeString("ᜰ", "ᜈ");
        }
        if (reader.ᜮ() != 1)
        {
            writer.WriteAttributeString("᜛", ValueConverter2.ᜅ(reader.ᜮ()));
        }
        if (reader.kvb() != 1)
        {
            writer.WriteAttributeString("ᜏ", ValueConverter2.ᜅ(reader.kvb()));
        }
        // The same ᜌ() value goes into two attributes, and only when it is positive and kud is
        // false. Zero or a negative value writes neither.
        if (reader.ᜌ() > 0 && !reader.kud)
        {
            writer.WriteAttributeString("᜖", ValueConverter2.ᜅ(reader.ᜌ()));
            writer.WriteAttributeString("᜔", ValueConverter2.ᜅ(reader.ᜌ()));
        }
        writer.WriteAttributeString("ᜢ", ValueConverter2.ᜀ(reader.ᜨ()));
        if ((int)reader.kvc() != 0)
        {
            writer.WriteAttributeString("ᜋ", ValueConverter2.ᜀ(reader.kvc()));
        }
        if (reader.ᜁ() != CellKind4.ᜀ)
        {
            writer.WriteAttributeString("ᜐ", ValueConverter2.ᜅ((int)reader.ᜁ()));
        }
        if (reader.ᜤ() != 100)
        {
            writer.WriteAttributeString("ᜤ", ValueConverter2.ᜅ(reader.ᜤ()));
        }
        // Only null suppresses the attribute; an empty Id is still written.
        id = options.Id;
        if (id != null)
        {
            writer.WriteAttributeString("ᜣ", id);
        }
        writer.WriteEndElement();
        WriteHeaderFooter(writer);
        WriteEntries(writer);
    }
    private void WriteHeaderFooter(System.Xml.XmlTextWriter writer)
    {
        CellReader reader;
        string first;
        string second;
        string third;
        string fourth;
        string fifth;
        string sixth;
        reader = sheet.ᝇ();
        // Each string concatenates parts 0, 1 and 2, each passed through FormatPart. A null part
        // contributes an empty string, so a reader whose parts are all null leaves all six strings
        // empty.
        first = FormatPart(reader.ᜊ(0), 0) + FormatPart(reader.ᜊ(1), 1) + FormatPart(reader.ᜊ(2), 2);
        second = FormatPart(reader.ᜑ(0), 0) + FormatPart(reader.ᜑ(1), 1) + FormatPart(reader.ᜑ(2), 2);
        third = FormatPart(reader.ᜈ(0), 0) + FormatPart(reader.ᜈ(1), 1) + FormatPart(reader.ᜈ(2), 2);
        fourth = FormatPart(reader.ᜁ(0), 0) + FormatPart(reader.ᜁ(1), 1) + FormatPart(reader.ᜁ(2), 2);
        fifth = FormatPart(reader.ᜐ(0), 0) + FormatPart(reader.ᜐ(1), 1) + FormatPart(reader.ᜐ(2), 2);
        sixth = FormatPart(reader.kvh(0), 0) + FormatPart(reader.kvh(1), 1) + FormatPart(reader.kvh(2), 2);
        // If every string is empty, nothing is written, not even the enclosing element.
        if (first.Length <= 0 && second.Length <= 0 && third.Length <= 0 && fourth.Length <= 0 && fifth.Length <= 0 && sixth.Length <= 0)
        {
            return;
        }
        writer.WriteStartElement("ᜪ");
        // The first two flag attributes are written when true, and the next two when false.
        if (reader.ᜡ())
        {
            writer.WriteAttributeString("ᜎ", "ᜈ");
        }
        if (reader.ᜱ())
        {
            writer.WriteAttributeString("ᜰ", "ᜈ");
        }
        if (!reader.ᜯ())
        {
            writer.WriteAttributeString("ᜯ", "ᜈ");
        }
        if (!reader.ᜉ())
        {
            writer.WriteAttributeString("ᜤ", "ᜈ");
        }
        // Writing order (fifth, sixth, third, fourth, first, second) differs from the order the
        // strings were built in. The element names alternate as shown rather than following one
        // pattern.
        if (fifth.Length > 0)
        {
            WriteValueElement(writer, "ᜩ", fifth);
        }
        if (sixth.Length > 0)
        {
            WriteValueElement(writer, "ᜬ", sixth);
        }
        if (third.Length > 0)
        {
            WriteValueElement(writer, "ᜩ", third);
        }
        if (fourth.Length > 0)
        {
            WriteValueElement(writer, "ᜬ", fourth);
        }
        if (first.Length > 0)
        {
            WriteValueElement(writer, "ᜬ", first);
        }
        if (second.Length > 0)
        {
            WriteValueElement(writer, "ᜬ", second);
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Caps text at 255 characters and lets null through unchanged. For example, a 300-character
    /// string returns its first 255 characters, and a 255-character string comes back as is.
    /// </summary>
    private static string TruncateText(string text)
    {
        if (text != null && text.Length > 255)
        {
            text = text.Substring(0, 255);
        }
        return text;
    }
    /// <summary>
    /// Returns an empty string for null input. For parts 0, 1 and 2, it prepends that part's marker
    /// unless the upper-cased text already contains the searched string. Any other part value
    /// returns the text unchanged.
    /// </summary>
    private string FormatPart(string text, int part)
    {
        int index;
        string result;
        result = text;
        if (text != null)
        {
            index = part;
            switch (index)
            {
                case 0:
                    // For part 0 the searched string differs from the prefix that gets added, so
                    // text that already holds the prefix but not the searched string is prefixed
                    // again.
                    if (text.ToUpper().IndexOf("᜴ᜈ") == -1)
                    {
                        result = "᜴᜔" + text;
                    }
                    break;
                case 1:
                    if (text.ToUpper().IndexOf("ᜁ") == -1)
                    {
                        result = "ᜁ" + text;
                    }
                    break;
                case 2:
                    if (text.ToUpper().IndexOf("ᜀ") == -1)
                    {
                        result = "ᜀ" + text;
                    }
                    break;
            }
        }
        else
        {
            result = "";
        }
        return result;
    }
    /// <summary>
    /// Writes value as the text of a new element named name. WriteString escapes markup characters,
    /// so the value needs no pre-escaping.
    /// </summary>
    private void WriteValueElement(System.Xml.XmlTextWriter writer, string name, string value)
    {
        writer.WriteStartElement(name);
        // The extra attribute is added when the value begins with the given sequence containing a
        // CRLF or ends with the given string. It is passed with a null namespace.
        if (value.StartsWith("ᜁ\r\nᜁ") || value.EndsWith("ᜁ"))
        {
            writer.WriteAttributeString("ᜁ", null, "ᜁ");
        }
        writer.WriteString(value);
        writer.WriteEndElement();
    }
    private void WriteEntries(System.Xml.XmlTextWriter writer)
    {
        int positionCount;
        int positionIndex;
        PositionData position;
        int dimensionCount;
        int dimensionIndex;
        DimensionData dimension;
        // The first list is written only when sheet.ᜤ() is non-null and has at least one item.
        if (sheet.ᜤ() != null && sheet.ᜤ().Count > 0)
        {
            writer.WriteStartElement("ᜟ");
            // Count includes null slots, which the loop skips, so the two count attributes can
            // exceed the number of child elements written.
            positionCount = sheet.ᜤ().Count;
            writer.WriteAttributeString("᜔ᜮ", ValueConverter2.ᜅ(positionCount));
            writer.WriteAttributeString("᜔ᜪ", ValueConverter2.ᜅ(positionCount));
            for (positionIndex = 0;positionIndex < positionCount;positionIndex++)
            {
                position = sheet.ᜤ().ᜁ(positionIndex);
                if (position == null)
                {
                    continue;
                }
                writer.WriteStartElement("᜜ᜥ");
                writer.WriteAttributeString("᜛ᜭ", ValueConverter2.ᜅ(position.ᜁ()));
                // The middle attribute is omitted when it is zero.
                if (position.ᜀ() != 0)
                {
                    writer.WriteAttributeString("ᜤ", ValueConverter2.ᜅ(position.ᜀ()));
                }
                writer.WriteAttributeString("ᜥ", ValueConverter2.ᜅ(position.ᜂ()));
                writer.WriteAttributeString("ᜭ", "ᜈ");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        // The second list has the same guard as the first, but returns early instead of wrapping
        // its code in an if. This guard must stay last, or it would cut off any code placed after
        // it.
        if (sheet.ᜟ() == null || sheet.ᜟ().Count <= 0)
        {
            return;
        }
        writer.WriteStartElement("ᜯ");
        dimensionCount = sheet.ᜟ().Count;
        // As with the first list, null slots are counted here but skipped in the loop.
        writer.WriteAttributeString("ᜭ", ValueConverter2.ᜅ(dimensionCount));
        writer.WriteAttributeString("᜔ᜮ", ValueConverter2.ᜅ(dimensionCount));
        for (dimensionIndex = 0;dimensionIndex < dimensionCount;dimensionIndex++)
        {
            dimension = sheet.ᜟ().ᜁ(dimensionIndex);
            if (dimension == null)
            {
                continue;
            }
            writer.WriteStartElement("ᜟ");
            writer.WriteAttributeString("ᜤ", ValueConverter2.ᜅ(dimension.ᜁ()));
            if (dimension.ᜂ() != 0)
            {
                writer.WriteAttributeString("᜖", ValueConverter2.ᜅ(dimension.ᜂ()));
            }
            writer.WriteAttributeString("ᜥ", ValueConverter2.ᜅ(dimension.ᜀ()));
            writer.WriteAttributeString("ᜭ", "ᜈ");
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
}
