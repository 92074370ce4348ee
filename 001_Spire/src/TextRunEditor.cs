/*
 * Edits entries in a format table reached through a DocumentHost, each tied to the current
 * TextFrame2 by the id the frame returns from dkx(); that id also picks a matching TextLine2 in a
 * paragraph list. The write methods (WriteRuns, WriteBlock, WriteText) set two values on the
 * frame, remove any line and paragraph already held for the current id, then build a new line
 * through CreateLine, add named records to it and append it to the table. The read methods
 * (ReadIndex, ReadValue, BuildText) check the frame's dkz() and dle() values, find the line for
 * the frame's id and read its records at positions 2 and 3. The size and capacity accessors pass
 * through to an optional DataBuffer.
 */
using System;
using Spire.Presentation.Collections;

internal sealed class TextRunEditor
{
    /// <summary>
    /// Record kind codes passed to NamedRecord; every writer tags its first record with 0 and its
    /// last with 3, and only WriteText uses 1, for the plain part of its value.
    /// </summary>
    private const short NameRecord = 0;
    private const short PlainRecord = 1;
    private const short ValueRecord = 3;

    /// <summary>
    /// The frame's id from dkx() selects the line and paragraph this editor works on; the fields
    /// are set only in the constructor.
    /// </summary>
    private TextFrame2 m_reader;
    private DataBuffer m_containerXmlNode;
    private DocumentHost m_containerAttribute;

    internal TextFrame2 GetFrame()
    {
        return m_reader;
    }

    internal TextRunEditor(TextFrame2 reader, DataBuffer node, DocumentHost attribute)
    {
        m_reader = reader;
        m_containerXmlNode = node;
        m_containerAttribute = attribute;
    }

    public int GetSize()
    {
        // With no buffer the getters report 0 and the setters do nothing.
        if (m_containerXmlNode != null)
        {
            return (int)m_containerXmlNode.amta();
        }
        return 0;
    }

    public void SetSize(int value)
    {
        if (m_containerXmlNode != null)
        {
            // A negative value wraps when cast to uint, so -1 is stored as 4294967295.
            m_containerXmlNode.amta((uint)value);
        }
    }

    public int GetCapacity()
    {
        if (m_containerXmlNode != null)
        {
            return (int)m_containerXmlNode.amtb();
        }
        return 0;
    }

    public void SetCapacity(int value)
    {
        if (m_containerXmlNode != null)
        {
            m_containerXmlNode.__n5feceb66ffc86f38d952786c((uint)value);
        }
    }

    public PaperSize GetFirstRun()
    {
        // The raw frame value is cast without checking that it is a defined PaperSize member.
        return (PaperSize)m_reader.dkz();
    }

    public RunKind GetSecondRun()
    {
        return (RunKind)m_reader.dky();
    }

    internal void RemoveEmptyRuns()
    {
        // Drops the line and paragraph for the current id without writing a replacement.
        FormatTable stg = m_containerAttribute.agqr();

        RemoveCurrentLine(stg);
    }

    public void WriteRuns(RunKind type)
    {
        // This writer passes 3 to dkw, while WriteBlock and WriteText pass 4.
        m_reader.dkw((byte)3);
        m_reader.__n5feceb66ffc86f38d952786c((byte)type);

        FormatTable stg = m_containerAttribute.agqr();
        RecordWriter table = stg.bazp();

        // Clearing first means a rewrite replaces the existing entry for this id instead of adding
        // a second one.
        RemoveCurrentLine(stg);

        ItemCollection2 line = CreateLine(table, (byte)1);

        string name;
        name = "F";
        // Each listed kind adds the same two records named "F"; a RunKind not listed here leaves
        // the line with no records, and it is still appended.
        switch (type)
        {
            case RunKind.Element:
                {
                    line.dke.Add(new NamedRecord(name, NameRecord));
                    line.dke.Add(new NamedRecord(name, ValueRecord));
                    break;
                }
            case RunKind.Attribute:
                {
                    line.dke.Add(new NamedRecord(name, NameRecord));
                    line.dke.Add(new NamedRecord(name, ValueRecord));
                    break;
                }
            case RunKind.Text:
                {
                    line.dke.Add(new NamedRecord(name, NameRecord));
                    line.dke.Add(new NamedRecord(name, ValueRecord));
                    break;
                }
            case RunKind.CDATA:
                {
                    line.dke.Add(new NamedRecord(name, NameRecord));
                    line.dke.Add(new NamedRecord(name, ValueRecord));
                    break;
                }
            case RunKind.EntityReference:
                {
                    line.dke.Add(new NamedRecord(name, NameRecord));
                    line.dke.Add(new NamedRecord(name, ValueRecord));
                    break;
                }
            case RunKind.ProcessingInstruction:
                {
                    line.dke.Add(new NamedRecord(name, NameRecord));
                    line.dke.Add(new NamedRecord(name, ValueRecord));
                    break;
                }
        }

        stg.dke.Add(line);
    }

    public int ReadIndex()
    {
        // Both checks must pass before any lookup; 7 is also the kind WriteBlock passes to
        // CreateLine.
        if (m_reader.dkz() != 4)
        {
            return -1;
        }

        if (m_reader.dle() != 7)
        {
            return -1;
        }

        ItemCollection2 line = FindLine(m_reader.dkx());

        if (line == null)
        {
            return -1;
        }

        // At least three records are needed because the value is read from the third.
        if (line.dke.Count <= 2)
        {
            return -1;
        }

        NamedRecord tmp;
        tmp = line.dke[2] as NamedRecord;
        if (tmp == null)
        {
            return -1;
        }
        int value;
        try
        {
            // Takes the text before the first comma, so "300,45,45" gives 300; with no comma,
            // Substring gets length -1 and throws, and the catch logs the error and returns -1.
            value = int.Parse(tmp.aybl().Substring(0, tmp.aybl().IndexOf(',')));
        }
        catch (Exception ex)
        {
            ErrorLogger.aepy(ex);
            return -1;
        }
        return value;
    }

    public int ReadValue()
    {
        int ival;
        int lineNumber;
        lineNumber = -1;
        try
        {
            ival = ReadIndex();
            if (ival != -1)
            {
                // The index from ReadIndex is cast to uint and resolved through the host's dhy
                // entry; any exception on the way, including a failed cast, is logged and -1 is
                // returned.
                lineNumber = ((EntryResolver)m_containerAttribute.dhy).aczz((uint)ival).fik();
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.aepy(ex);
        }
        return lineNumber;
    }

    public string BuildText()
    {
        if (m_reader.dkz() != 4)
        {
            return null;
        }

        // Only dle() values 8, 9 and 10 are accepted.
        if (m_reader.dle() != 8 && m_reader.dle() != 9 && m_reader.dle() != 10)
        {
            return null;
        }

        ItemCollection2 line = FindLine(m_reader.dkx());

        if (line == null)
        {
            return null;
        }

        if (line.dke.Count <= 2)
        {
            return null;
        }

        string text;
        // A failed check above returns null, but a non-record third entry returns this empty
        // string, so callers can tell the two apart.
        text = "";
        NamedRecord tmp;
        tmp = line.dke[2] as NamedRecord;
        if (tmp == null)
        {
            return text;
        }
        text = tmp.aybl();

        if (line.dke.Count <= 3)
        {
            return text;
        }

        tmp = line.dke[3] as NamedRecord;
        if (tmp == null)
        {
            return text;
        }

        // Joins the third and fourth record values with the separator from
        // TextLineFormatCollection.b.
        text = text + TextLineFormatCollection.b(",", 1) + tmp.aybl();
        return text;
    }

    /// <summary>
    /// Linear search returning the first line whose ParagraphInfo id equals the given one; null if
    /// the table is missing or no line matches.
    /// </summary>
    private ItemCollection2 FindLine(uint nodeIdentification)
    {
        FormatTable stg = m_containerAttribute.agqr();

        if (stg == null)
        {
            return null;
        }

        for (int index = 0; index < stg.dke.Count; index++)
        {
            ItemCollection2 tmpTextLineFormat = stg.dke[index] as ItemCollection2;

            if (tmpTextLineFormat == null)
            {
                continue;
            }

            if (tmpTextLineFormat.avsy() == null)
            {
                continue;
            }

            if (tmpTextLineFormat.avsy().aybi() != nodeIdentification)
            {
                continue;
            }

            return tmpTextLineFormat;
        }
        return null;
    }

    /// <summary>
    /// An id of 0 means no paragraph; a failure anywhere in the chain that reaches the paragraph
    /// list is logged and treated like a missing list.
    /// </summary>
    private TextLine2 FindParagraph()
    {
        if (m_reader.dkx() == 0)
        {
            return null;
        }

        ParagraphList3 formatting = null;

        try
        {
            formatting = m_containerAttribute.agqs().amub().__n5feceb66ffc86f38d952786c("1").dkl();
        }
        catch (Exception ex)
        {
            ErrorLogger.aepy(ex);
        }

        if (formatting == null)
        {
            return null;
        }

        for (int index = 0; index < formatting.dke.Count; index++)
        {
            TextLine2 tmpParagraphProperty = formatting.dke[index] as TextLine2;

            if (tmpParagraphProperty == null)
            {
                continue;
            }

            if (tmpParagraphProperty.pgr() != m_reader.dkx())
            {
                continue;
            }

            return tmpParagraphProperty;
        }
        return null;
    }

    /// <summary>
    /// Removes only the first paragraph whose pgr() matches the frame id, then stops.
    /// </summary>
    private void RemoveParagraph()
    {
        if (m_reader.dkx() == 0)
        {
            return;
        }

        ParagraphList3 pf = null;

        try
        {
            pf = m_containerAttribute.agqs().amub().__n5feceb66ffc86f38d952786c("1").dkl();
        }
        catch (Exception ex)
        {
            ErrorLogger.aepy(ex);
        }

        if (pf == null)
        {
            return;
        }

        for (int index = 0; index < pf.dke.Count; index++)
        {
            TextLine2 tmpProperty = pf.dke[index] as TextLine2;

            if (tmpProperty == null)
            {
                continue;
            }

            if (tmpProperty.pgr() != m_reader.dkx())
            {
                continue;
            }

            pf.dke.RemoveAt(index);

            return;
        }
    }

    /// <summary>
    /// Returns the matching paragraph, or appends a new TextLine2 for the frame id when none
    /// exists; null only when the id is 0 or the list cannot be reached.
    /// </summary>
    private TextLine2 GetOrAddParagraph()
    {
        if (m_reader.dkx() == 0)
        {
            return null;
        }

        ParagraphList3 pf = null;

        try
        {
            pf = m_containerAttribute.agqs().amub().__n5feceb66ffc86f38d952786c("1").dkl();
        }
        catch (Exception ex)
        {
            ErrorLogger.aepy(ex);
        }

        if (pf == null)
        {
            return null;
        }

        for (int index = 0; index < pf.dke.Count; index++)
        {
            TextLine2 tmpProperty = pf.dke[index] as TextLine2;

            if (tmpProperty == null)
            {
                continue;
            }

            if (tmpProperty.pgr() != m_reader.dkx())
            {
                continue;
            }

            return tmpProperty;
        }

        TextLine2 newProperty;
        newProperty = new TextLine2(m_reader.dkx(), null, 1u);

        pf.dke.Add(newProperty);

        return newProperty;
    }

    private void RemoveCurrentLine(FormatTable stg)
    {
        // An id of 0 or less skips both the line removal and the paragraph removal.
        if (m_reader.dkx() <= 0)
        {
            return;
        }

        for (int index = 0; index < stg.dke.Count; index++)
        {
            ItemCollection2 tmpTextLineFormat = stg.dke[index] as ItemCollection2;

            if (tmpTextLineFormat == null)
            {
                continue;
            }

            if (tmpTextLineFormat.avsy() == null)
            {
                continue;
            }

            if (tmpTextLineFormat.avsy().aybi() != m_reader.dkx())
            {
                continue;
            }

            // Only the first matching line is removed; RemoveParagraph below still runs when no
            // line matched.
            stg.dke.RemoveAt(index);

            break;
        }

        RemoveParagraph();
    }

    private ItemCollection2 CreateLine(RecordWriter table, byte kind)
    {
        ItemCollection2 textlineproperty;
        textlineproperty = new ItemCollection2();

        ParagraphInfo pii;
        pii = textlineproperty.avsy();

        // The new id is the table counter plus one, written back to the table and to the new
        // line's ParagraphInfo; a counter of 5 gives id 6.
        uint index = table.pgf() + 1u;
        table.__n5feceb66ffc86f38d952786c(index);

        pii.__n5feceb66ffc86f38d952786c(index);

        // The frame's dky is set to the new counter while GetOrAddParagraph runs, then overwritten
        // with the kind, so afterwards it holds the kind.
        m_reader.dky(table.pgf());

        GetOrAddParagraph();

        m_reader.dky(kind);

        return textlineproperty;
    }

    public void WriteBlock(uint nodeIdentification)
    {
        // Only ids from 256 to 0x7FFFFFFF are accepted; anything else throws ValidationException.
        if (nodeIdentification < 256u || (nodeIdentification & 0x80000000u) != 0u)
        {
            throw new ValidationException(TextLineFormatCollection.b("", 14));
        }

        m_reader.dkw((byte)4);
        m_reader.__n5feceb66ffc86f38d952786c((byte)0);

        FormatTable stg = m_containerAttribute.agqr();
        RecordWriter table = stg.bazp();

        RemoveCurrentLine(stg);

        ItemCollection2 textlineproperty = CreateLine(table, (byte)7);

        string separator = TextLineFormatCollection.b("", 14);
        // Converts the id to a 1-based number, so 256 gives 1 and 300 gives 45.
        uint number = nodeIdentification - 256u + 1u;

        textlineproperty.dke.Add(new NamedRecord(separator + number.ToString(), NameRecord));

        // For id 300 this record is "300", the separator, "45", the separator and "45" again.
        textlineproperty.dke.Add(new NamedRecord(nodeIdentification.ToString() + separator + number.ToString() + separator + number.ToString(), ValueRecord));

        stg.dke.Add(textlineproperty);
    }

    public void WriteFromSource(ContextSource source)
    {
        // Same validation as WriteBlock, applied to the id the source supplies.
        WriteBlock(source.__n6b86b273ff34fce19d6b804e());
    }

    public void WriteText(string value)
    {
        m_reader.dkw((byte)4);
        m_reader.__n5feceb66ffc86f38d952786c((byte)0);

        FormatTable stg = m_containerAttribute.agqr();
        RecordWriter table = stg.bazp();

        RemoveCurrentLine(stg);

        ItemCollection2 nodeValueLine = CreateLine(table, (byte)8);

        nodeValueLine.dke.Add(new NamedRecord(value, NameRecord));

        // The value is split at its first '#', so "abc#int" gives records "abc#int" with kind 0,
        // "abc" with kind 1 and "int" with kind 3; without '#' the value is stored twice, with
        // kinds 0 and 1.
        if (value.IndexOf('#') >= 0)
        {
            string nameValue = value.Substring(0, value.IndexOf('#'));
            string typeValue = value.Substring(value.IndexOf('#') + 1);

            nodeValueLine.dke.Add(new NamedRecord(nameValue, PlainRecord));
            nodeValueLine.dke.Add(new NamedRecord(typeValue, ValueRecord));
        }
        else
        {
            nodeValueLine.dke.Add(new NamedRecord(value, PlainRecord));
        }

        stg.dke.Add(nodeValueLine);
    }
}
