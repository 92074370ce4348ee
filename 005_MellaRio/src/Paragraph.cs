/*
 * Represents one text paragraph as optional paragraph properties, an ordered list of text items
 * and optional end-of-paragraph run properties. LoadXml fills it from XML and resolves
 * AlternateContent blocks by recursing into their Choice or Fallback children. ToXml writes the
 * parts back in the order properties, items, end properties. Serialize and Deserialize use a
 * tagged binary form: tag 0 holds the properties, tag 1 the end run properties and tag 2 the item
 * list. When read back from binary, each item is rebuilt as a TextRun, TextField, LineBreak or
 * RawContent and wrapped in a TextItem2 before it is added to Runs.
 */
using System;
using System.Collections.Generic;
using System.Xml;

internal class Paragraph : ChartElement
{
    internal ParagraphProperties Properties;

    /// <summary>
    /// Holds runs, fields, line breaks and raw items in document order, not only text runs.
    /// </summary>
    internal List<TextItem2> Runs;

    /// <summary>
    /// Properties of the paragraph end mark, written as a:endParaRPr; null when the source had
    /// none.
    /// </summary>
    internal RunProperties EndRunProperties;

    internal Paragraph()
    {
        Runs = new List<TextItem2>();
    }



    /// <summary>
    /// Walks node's child elements, adding items and replacing Properties or EndRunProperties as
    /// they appear, so a later pPr or endParaRPr overwrites an earlier one. AlternateContent
    /// branches call it with clearRuns false, so their items are appended to those already
    /// collected.
    /// </summary>
    private void LoadChildren(XmlNode node, bool clearRuns)
    {
        if (clearRuns)
        {
            Runs.Clear();
        }
        foreach (XmlNode childNode in node.ChildNodes)
        {
            switch (childNode.LocalName)
            {
                case "AlternateContent":
                    {
                        // Only the last Choice and the last Fallback child are kept. With no
                        // Choice the whole block is ignored, even if a Fallback exists.
                        XmlNode choice = null;
                        XmlNode fallback = null;
                        foreach (XmlNode alternative in childNode.ChildNodes)
                        {
                            switch (alternative.LocalName)
                            {
                                case "Choice":
                                    choice = alternative;
                                    break;
                                case "Fallback":
                                    fallback = alternative;
                                    break;
                            }
                        }
                        if (choice == null)
                        {
                            break;
                        }
                        foreach (XmlAttribute attribute in choice.Attributes)
                        {
                            if (attribute.LocalName == "Requires")
                            {
                                // For each attribute named Requires on the Choice, the Choice is
                                // loaded when its prefix contains "mc"; otherwise the Fallback is
                                // loaded, if there is one. A Choice without a Requires attribute
                                // loads nothing.
                                if (choice.Prefix.IndexOf("mc") != -1)
                                {
                                    LoadChildren(choice, false);
                                }
                                else if (fallback != null)
                                {
                                    LoadChildren(fallback, false);
                                }
                            }
                        }
                        break;
                    }
                case "br":
                case "fld":
                case "r":
                // Line breaks, fields, runs and m elements are all parsed by TextItem2 from the
                // same child node.
                case "m":
                    {
                        TextItem2 item = new TextItem2();
                        item.LoadXml(childNode);
                        Runs.Add(item);
                        break;
                    }
                case "pPr":
                    Properties = new ParagraphProperties();
                    Properties.LoadXml(childNode);
                    break;
                case "endParaRPr":
                    EndRunProperties = new RunProperties();
                    EndRunProperties.LoadXml(childNode);
                    break;
            }
        }
    }



    internal override string ToXml(string tagName)
    {
        stringBuilder_0.Append("<").Append(tagName).Append(">");
        vmethod_39(Properties, "a:pPr");
        foreach (TextItem2 item in Runs)
        {
            // Items whose class403_0 is a TextField are written with the tag "fld". Every other
            // item, line breaks included, is written with "a:r".
            if (item.class403_0 is TextField)
            {
                vmethod_39(item, "fld");
            }
            else
            {
                vmethod_39(item, "a:r");
            }
        }
        vmethod_39(EndRunProperties, "a:endParaRPr");
        stringBuilder_0.Append("</").Append(tagName).Append(">");
        return stringBuilder_0.ToString();
    }



    internal override void LoadXml(XmlNode node)
    {
        // base.LoadXml runs first; the children then replace the current Runs.
        base.LoadXml(node);
        LoadChildren(node, true);
    }



    internal override byte[] Serialize()
    {
        // Writes the properties as tag 0, the end run properties as tag 1 and the item list as tag
        // 2, the same tags Deserialize switches on.
        method_10(0, Properties);
        method_10(1, EndRunProperties);
        method_9(2, 0, Runs);
        return class61_0.GetTrimmedBuffer();
    }



    internal override void Deserialize(PacketBuffer reader)
    {
        // end is the position after the Int32 length plus the length: read at 40 with length 100,
        // it is 144. Runs is not cleared, so decoded items are appended to any already present.
        long end = reader.GetReadPosition() + reader.ReadInt32() + 4;
        while (reader.GetReadPosition() < end)
        {
            switch (reader.ReadByte())
            {
                case 0:
                    Properties = new ParagraphProperties();
                    Properties.Deserialize(reader);
                    break;
                case 1:
                    EndRunProperties = new RunProperties();
                    EndRunProperties.method_3("a:endParaRPr");
                    EndRunProperties.Deserialize(reader);
                    break;
                case 2:
                    {
                        // The 4 bytes before the UInt32 item count are skipped. Each item then
                        // starts with 5 skipped bytes and a type byte: 1 is a run, 2 a field, 3 a
                        // line break, and 4 or 5 raw data.
                        reader.SkipRead(4L);
                        long itemCount = reader.ReadUInt32();
                        for (long index = 0L; index < itemCount; index++)
                        {
                            reader.SkipRead(5L);
                            switch (reader.ReadByte())
                            {
                                case 1:
                                    {
                                        // Each run has its own length prefix; runEnd bounds the
                                        // run's child blocks and the final SeekRead.
                                        long runEnd = reader.GetReadPosition() + reader.ReadInt32() + 4;
                                        // Skips the byte that opens the run's tag list, which ends
                                        // at SecondaryByteLimit. Only tag 0 carries a value, a
                                        // sized string passed to vmethod_43; other tags read
                                        // nothing.
                                        reader.SkipRead(1L);
                                        TextRun run = new TextRun();
                                        byte runTag;
                                        while ((runTag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                                        {
                                            if (runTag == 0)
                                            {
                                                run.vmethod_43(reader.ReadSizedString());
                                            }
                                        }
                                        // Child blocks are read until runEnd. Tag 0 is the run's
                                        // RunProperties, and any other tag is passed over with
                                        // SkipPrefixedBlock.
                                        while (reader.GetReadPosition() < runEnd)
                                        {
                                            byte runChildTag = reader.ReadByte();
                                            if (runChildTag == 0)
                                            {
                                                run.class409_0 = new RunProperties();
                                                run.class409_0.method_3("");
                                                run.class409_0.Deserialize(reader);
                                            }
                                            else
                                            {
                                                reader.SkipPrefixedBlock();
                                            }
                                        }
                                        TextItem2 runItem = new TextItem2();
                                        runItem.method_14(run);
                                        Runs.Add(runItem);
                                        // Seeking to runEnd keeps the item loop aligned even if
                                        // the children did not consume the whole block.
                                        reader.SeekRead(runEnd);
                                        continue;
                                    }
                                case 2:
                                    {
                                        long fieldEnd = reader.GetReadPosition() + reader.ReadInt32() + 4;
                                        reader.SkipRead(1L);
                                        TextField field = new TextField();
                                        byte fieldTag;
                                        // Same layout as a run's tag list but with three string
                                        // tags: tags 0, 1 and 2 feed string_3, string_4 and
                                        // vmethod_43.
                                        while ((fieldTag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                                        {
                                            if (fieldTag == 0)
                                            {
                                                field.string_3 = reader.ReadSizedString();
                                            }
                                            else if (1 == fieldTag)
                                            {
                                                field.string_4 = reader.ReadSizedString();
                                            }
                                            else if (2 == fieldTag)
                                            {
                                                field.vmethod_43(reader.ReadSizedString());
                                            }
                                        }
                                        // Besides tag 0 for RunProperties, a field's children add
                                        // tag 1 for its own ParagraphProperties; other tags are
                                        // skipped.
                                        while (reader.GetReadPosition() < fieldEnd)
                                        {
                                            byte fieldChildTag;
                                            switch (fieldChildTag = reader.ReadByte())
                                            {
                                                case 0:
                                                    field.class409_0 = new RunProperties();
                                                    field.class409_0.method_3("");
                                                    field.class409_0.Deserialize(reader);
                                                    break;
                                                case 1:
                                                    field.class287_0 = new ParagraphProperties();
                                                    field.class287_0.method_3("");
                                                    field.class287_0.Deserialize(reader);
                                                    break;
                                                default:
                                                    reader.SkipPrefixedBlock();
                                                    break;
                                            }
                                        }
                                        TextItem2 fieldItem = new TextItem2();
                                        fieldItem.method_14(field);
                                        Runs.Add(fieldItem);
                                        reader.SeekRead(fieldEnd);
                                        continue;
                                    }
                                case 3:
                                    {
                                        // A line break has no tag list, so its child blocks follow
                                        // the length directly.
                                        long breakEnd = reader.GetReadPosition() + reader.ReadInt32() + 4;
                                        LineBreak lineBreak = new LineBreak();
                                        while (reader.GetReadPosition() < breakEnd)
                                        {
                                            byte breakTag = reader.ReadByte();
                                            if (breakTag == 0)
                                            {
                                                lineBreak.class409_0 = new RunProperties();
                                                lineBreak.class409_0.method_3("");
                                                lineBreak.class409_0.Deserialize(reader);
                                            }
                                            else
                                            {
                                                reader.SkipPrefixedBlock();
                                            }
                                        }
                                        TextItem2 breakItem = new TextItem2();
                                        breakItem.method_14(lineBreak);
                                        Runs.Add(breakItem);
                                        reader.SeekRead(breakEnd);
                                        continue;
                                    }
                                case 4:
                                    {
                                        // Raw items skip 4 bytes, read an Int32 byte count and
                                        // keep those bytes unparsed in a RawContent. No end
                                        // position is kept; the read itself moves the reader past
                                        // the data.
                                        reader.SkipRead(4L);
                                        long dataLength = reader.ReadInt32();
                                        byte[] data = reader.ReadBytes(dataLength);
                                        RawContent dataContent = new RawContent();
                                        dataContent.method_14(data);
                                        TextItem2 dataItem = new TextItem2();
                                        dataItem.method_14(dataContent);
                                        Runs.Add(dataItem);
                                        continue;
                                    }
                                case 5:
                                    // Type 5 leaves the switch and reaches the raw-data read
                                    // below, which repeats what case 4 does. Every other case
                                    // continues the loop before reaching it.
                                    break;
                                default:
                                    // An unknown type byte reads nothing more, so the next item is
                                    // read from the byte right after it.
                                    continue;
                            }
                            reader.SkipRead(4L);
                            long rawLength = reader.ReadInt32();
                            byte[] rawData = reader.ReadBytes(rawLength);
                            RawContent rawContent = new RawContent();
                            rawContent.method_14(rawData);
                            TextItem2 rawItem = new TextItem2();
                            rawItem.method_14(rawContent);
                            Runs.Add(rawItem);
                        }
                        break;
                    }
            }
        }
        // Whatever the tags consumed, the reader ends exactly at this paragraph's block end.
        reader.SeekRead(end);
    }
}
