/*
 * Serializes the rows held by a ChartModel2 into XML through an XmlTextWriter, taking every
 * element name, attribute name and fixed value from RecordTableEnumerator.b. WriteComments is the
 * entry point: it stores the writer in a field, opens one wrapping element and passes each entry
 * of the sheet's abzu list to AddComment. Each row becomes an element with three attributes,
 * followed by two section groups whose lists of Cell3 objects are written by WriteElementList and
 * WriteCell. All private methods write through m_writer, so they work only after WriteComments has
 * set it.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter
{
    #region Fields

    /// <summary>
    /// Set at the start of WriteComments and shared by every private writer method; it stays null
    /// until then.
    /// </summary>
    private System.Xml.XmlTextWriter m_writer;
    /// <summary>
    /// Holds the source rows; they are read only when WriteComments runs, not at construction.
    /// </summary>
    private ChartModel2 m_vtSheet;

    #endregion

    #region Constructors

    public SheetXmlWriter(ChartModel2 sheet)
    {
        m_vtSheet = sheet;
    }

    #endregion

    #region Internal Methods

    internal void WriteComments(System.Xml.XmlTextWriter writer)
    {
        m_writer = writer;

        writer.WriteStartElement(RecordTableEnumerator.b("", 16));

        int index = 0;
        while (index < m_vtSheet.abzu.Count)
        {
            // Rows are read by index and cast to Row2, so an entry of any other type throws
            // InvalidCastException.
            var row = (Row2)m_vtSheet.abzu[index];
            AddComment(row);
            index = index + 1;
        }

        writer.WriteEndElement();
    }

    #endregion

    #region Private Methods

    private void AddComment(Row2 row)
    {
        m_writer.WriteStartElement(RecordTableEnumerator.b("", 16));
        // These attributes must be written before the section groups, because XmlTextWriter
        // accepts attributes only while the start tag is still open. The third value adds one to
        // the result of row.afch.lqs().
        m_writer.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null, RecordTableEnumerator.b("", 16) + row.afck);
        m_writer.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null, RecordTableEnumerator.b("", 16) + row.afck);
        m_writer.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null, RecordTableEnumerator.b("", 16) + (row.afch.lqs() + 1));

        WriteFirstSectionGroup(row);

        WriteSecondSectionGroup(row);

        m_writer.WriteEndElement();
    }

    private void WriteFirstSectionGroup(Row2 row)
    {
        // A row with no afcr data still gets two elements, each with one fixed attribute, so this
        // method writes two elements on either path.
        if (row.afcr == null)
        {
            m_writer.WriteStartElement(RecordTableEnumerator.b("", 19));
            m_writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, RecordTableEnumerator.b("", 19));
            m_writer.WriteEndElement();

            m_writer.WriteStartElement(RecordTableEnumerator.b("", 19));
            m_writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, RecordTableEnumerator.b("", 19));
            m_writer.WriteEndElement();
            return;
        }

        // afcr is indexed 0 to 2 with no length check, so a non-null afcr needs at least three
        // entries. Null or empty entries add nothing, because WriteElementList skips them.
        m_writer.WriteStartElement(RecordTableEnumerator.b("", 19));
        WriteElementList(RecordTableEnumerator.b("", 19), row.afcr[0]);
        WriteElementList(RecordTableEnumerator.b("", 19), row.afcr[1]);
        WriteElementList(RecordTableEnumerator.b("", 19), row.afcr[2]);
        m_writer.WriteEndElement();

        m_writer.WriteStartElement(RecordTableEnumerator.b("", 19));

        // afco decides whether the second element holds the afcp lists or only a fixed attribute.
        // afcp is read only when afco is true.
        if (row.afco)
        {
            WriteElementList(RecordTableEnumerator.b("", 19), row.afcp[0]);
            WriteElementList(RecordTableEnumerator.b("", 19), row.afcp[1]);
            WriteElementList(RecordTableEnumerator.b("", 19), row.afcp[2]);
        }
        else
        {
            m_writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, RecordTableEnumerator.b("", 19));
        }
        m_writer.WriteEndElement();
    }

    private void WriteSecondSectionGroup(Row2 row)
    {
        // Mirrors WriteFirstSectionGroup with afcs and afcq in place of afcr and afcp. It reads
        // the same afco flag, so one flag controls the second element of both groups.
        if (row.afcs == null)
        {
            m_writer.WriteStartElement(RecordTableEnumerator.b("", 2));
            m_writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), null, RecordTableEnumerator.b("", 2));
            m_writer.WriteEndElement();

            m_writer.WriteStartElement(RecordTableEnumerator.b("", 2));
            m_writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), null, RecordTableEnumerator.b("", 2));
            m_writer.WriteEndElement();
            return;
        }

        m_writer.WriteStartElement(RecordTableEnumerator.b("", 2));
        WriteElementList(RecordTableEnumerator.b("", 2), row.afcs[0]);
        WriteElementList(RecordTableEnumerator.b("", 2), row.afcs[1]);
        WriteElementList(RecordTableEnumerator.b("", 2), row.afcs[2]);
        m_writer.WriteEndElement();

        m_writer.WriteStartElement(RecordTableEnumerator.b("", 2));

        if (row.afco)
        {
            WriteElementList(RecordTableEnumerator.b("", 2), row.afcq[0]);
            WriteElementList(RecordTableEnumerator.b("", 2), row.afcq[1]);
            WriteElementList(RecordTableEnumerator.b("", 2), row.afcq[2]);
        }
        else
        {
            m_writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), null, RecordTableEnumerator.b("", 2));
        }
        m_writer.WriteEndElement();
    }

    private void WriteElementList(string tagName, System.Collections.ArrayList elements)
    {
        // Returning early on a null or empty list means no empty wrapper elements are written.
        if (elements == null)
            return;

        if (elements.Count == 0)
            return;

        m_writer.WriteStartElement(tagName);
        m_writer.WriteStartElement(RecordTableEnumerator.b("", 12));

        int index = 0;
        while (index < elements.Count)
        {
            Cell3 element = (Cell3)elements[index];
            // Every cell is written except a SheetName cell that directly follows a FilePath cell,
            // and the first cell is always written. For the types FilePath, SheetName, Text, the
            // SheetName at index 1 is skipped, while Text, SheetName keeps both cells.
            if (index == 0 || element.admm() != CellType2.SheetName || ((Cell3)elements[index - 1]).admm() != CellType2.FilePath)
            {
                WriteCell(element);
            }

            index++;
        }

        m_writer.WriteEndElement();
        m_writer.WriteEndElement();
    }

    private void WriteCell(Cell3 cell)
    {
        System.DateTime dateTime;
        string str;

        m_writer.WriteStartElement(RecordTableEnumerator.b("", 10));
        // The attribute value is a fixed prefix, followed by admn().xqm() when admn() returns an
        // object.
        if (cell.admn() != null)
        {
            str = RecordTableEnumerator.b("", 10) + cell.admn().xqm();
        }
        else
        {
            str = RecordTableEnumerator.b("", 10);
        }
        m_writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), null, str);

        switch (cell.admm())
        {
            case CellType2.Text:
                // Text is split on '\n'. Text without a newline yields a one-element array and is
                // written as plain content.
                string[] strArray = cell.admo().Split('\n');
                if (strArray.Length == 1)
                {
                    m_writer.WriteString(cell.admo());
                    break;
                }
                m_writer.WriteString(strArray[0]);
                // For multi-line text, the cell element and the list element opened in
                // WriteElementList are both closed after the first line. Each later line reopens
                // such a pair with its own style attribute. The last pair is left open, so the
                // closes at the end of WriteCell and WriteElementList still balance, and any later
                // cells in the list land inside that last pair. Two lines produce one extra pair;
                // three lines produce two.
                m_writer.WriteEndElement();
                m_writer.WriteEndElement();
                for (int i = 1; i < strArray.Length; i++)
                {
                    m_writer.WriteStartElement(RecordTableEnumerator.b("", 10));
                    m_writer.WriteStartElement(RecordTableEnumerator.b("", 10));
                    string lineStyle;
                    if (cell.admn() != null)
                    {
                        lineStyle = RecordTableEnumerator.b("", 10) + cell.admn().xqm();
                    }
                    else
                    {
                        lineStyle = RecordTableEnumerator.b("", 10);
                    }
                    m_writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), null, lineStyle);
                    m_writer.WriteString(strArray[i]);
                    if (i < strArray.Length - 1)
                    {
                        m_writer.WriteEndElement();
                        m_writer.WriteEndElement();
                    }
                }
                break;
            case CellType2.PageNumber:
                m_writer.WriteStartElement(RecordTableEnumerator.b("", 10));
                m_writer.WriteString(RecordTableEnumerator.b("", 10));
                m_writer.WriteEndElement();
                break;
            case CellType2.PageCount:
                m_writer.WriteStartElement(RecordTableEnumerator.b("", 10));
                m_writer.WriteString(RecordTableEnumerator.b("", 10));
                m_writer.WriteEndElement();
                break;
            case CellType2.Date:
                // DateTime.Now is read once, so the attribute and the text show the same instant.
                // The output depends on the local clock at write time.
                dateTime = DateTime.Now;
                m_writer.WriteStartElement(RecordTableEnumerator.b("", 10));
                m_writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), null, dateTime.ToString(RecordTableEnumerator.b("", 10)));
                m_writer.WriteString(dateTime.ToString(RecordTableEnumerator.b("", 10)));
                m_writer.WriteEndElement();
                break;
            case CellType2.Time:
                // Uses the moment of writing as well, formatted once as text content.
                dateTime = DateTime.Now;
                m_writer.WriteStartElement(RecordTableEnumerator.b("", 10));
                m_writer.WriteString(dateTime.ToString(RecordTableEnumerator.b("", 10)));
                m_writer.WriteEndElement();
                break;
            case CellType2.FileName:
                m_writer.WriteStartElement(RecordTableEnumerator.b("", 10));
                m_writer.WriteString(RecordTableEnumerator.b("", 10));
                m_writer.WriteEndElement();
                break;
            case CellType2.SheetName:
                m_writer.WriteStartElement(RecordTableEnumerator.b("", 10));
                m_writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), null, RecordTableEnumerator.b("", 10));
                m_writer.WriteString(RecordTableEnumerator.b("", 10));
                m_writer.WriteEndElement();
                break;
            case CellType2.FilePath:
                m_writer.WriteStartElement(RecordTableEnumerator.b("", 10));
                m_writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), null, RecordTableEnumerator.b("", 10));
                m_writer.WriteString(RecordTableEnumerator.b("", 10));
                m_writer.WriteEndElement();
                break;
            // Other cell types get only the element and its style attribute, with no content.
            default:
                break;
        }

        // Closes the cell element, or, for multi-line text, the last reopened one.
        m_writer.WriteEndElement();
    }
    #endregion
}
