/*
 * Serialises one worksheet record as a standalone XML document through an XmlTextWriter.
 * WriteDocument opens the root element and writes its attributes first, then the optional parts
 * and record group, then the cell list, then a closing options element. The element and attribute
 * names all come from RecordTableEnumerator.b, called with a key local to each method: 5 for the
 * sheet attributes, 10 for the cell list and 11 elsewhere. Optional values are left out of the
 * output when they are null, -1 or 0, depending on the member.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class WorksheetXmlWriter4
{
    private PackageWriter2 packageWriter;
    private AttributeRecord2 record;

    internal WorksheetXmlWriter4(PackageWriter2 packageWriter, AttributeRecord2 record)
    {
        this.record = record;
        this.packageWriter = packageWriter;
    }

    /// <summary>
    /// Writes the whole document and flushes it. The caller keeps ownership of the writer.
    /// </summary>
    internal void WriteDocument(XmlTextWriter writer)
    {
        int key = 11;

        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, key));
        writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), CodeTranslator.angr);
        // XmlTextWriter only accepts attributes before any child content, so every root attribute
        // has to be written here, ahead of the first child element below.
        WriteSheetAttributes(writer);

        // Parts are written only when qtu() is non-null and agsx() is positive. An empty
        // collection produces no element.
        if (record.qtu() != null && record.qtu().agsx() > 0)
            SheetXmlWriter5.WriteParts(writer, record.qtu());

        if (record.qqx != null)
            SheetXmlWriter5.WriteRecordGroup(writer, record.qqx);

        // Cells come before options, so the options element is always the last child of the root.
        WriteCells(writer);
        WriteOptions(writer);
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Writes one element holding the quj() value and four attributes chosen from the boolean flags
    /// qtz, qua, quc and qud. Each of the four attributes is always written, whichever branch runs.
    /// </summary>
    private void WriteOptions(XmlTextWriter writer)
    {
        int key = 11;
        string value;

        writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, key));

        // quj() is omitted when it is null or equal to the name produced for this key.
        if (record.quj() != null && record.quj() != RecordTableEnumerator.b(string.Empty, key))
            writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), record.quj());

        if (record.qtz())
            value = RecordTableEnumerator.b(string.Empty, key);
        else
            value = RecordTableEnumerator.b(string.Empty, key);
        writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), value);

        if (record.qua())
            value = RecordTableEnumerator.b(string.Empty, key);
        else
            value = RecordTableEnumerator.b(string.Empty, key);
        writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), value);

        if (record.quc())
            value = RecordTableEnumerator.b(string.Empty, key);
        else
            value = RecordTableEnumerator.b(string.Empty, key);
        writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), value);

        if (record.qud())
            value = RecordTableEnumerator.b(string.Empty, key);
        else
            value = RecordTableEnumerator.b(string.Empty, key);
        writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), value);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a container element whose first attribute is the cell count, followed by one child
    /// per cell. The count is read once, so cells added during the loop are not written.
    /// </summary>
    private void WriteCells(XmlTextWriter writer)
    {
        int key = 10;

        writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, key));
        int count = record.qso().Count;
        writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), CodeTranslator.anil(count));

        for (int i = 0; i < count; i++)
        {
            XmlMappedCell cell = record.qso().atul(i);
            WriteCell(writer, cell);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one cell. Its attributes come first, in a fixed order, and its child elements follow,
    /// because no attribute can be written once a child has started.
    /// </summary>
    private void WriteCell(XmlTextWriter writer, XmlMappedCell cell)
    {
        int key = 11;
        string value;

        writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, key));
        // The stored position is shifted up by one before output, so a stored 0 is written as 1.
        int position = cell.aakd() + 1;
        writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), CodeTranslator.anil(position));

        if (cell.aakj() != null)
            writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), CodeTranslator.angz(cell.aakj()));

        writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), CodeTranslator.angz(cell.aaka()));

        // The three indexed values go out in the order 1, 0, 2, and that order sets their position
        // in the cell's attribute list. Each one is skipped if FormatCellIndexedValue returns
        // null.
        value = FormatCellIndexedValue(cell, 1);
        if (value != null)
            writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), value);

        // -1 marks an absent value and 0 marks an unset flag value. Neither produces an attribute.
        if (cell.aakn() != -1)
            writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), CodeTranslator.anil(cell.aakn()));

        if (cell.aakf() != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), CodeTranslator.angw(cell.aakf()));

        if (cell.aakk() != null)
            writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), cell.aakk());

        value = FormatCellIndexedValue(cell, 0);
        if (value != null)
            writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), value);

        value = FormatCellIndexedValue(cell, 2);
        if (value != null)
            writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), value);

        if (cell.aaix != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, key));
            writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), CodeTranslator.anil(cell.aaix.tlu));
            writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), cell.aaix.tlv);
            writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), cell.aaix.tlw);
            writer.WriteEndElement();
        }

        if (cell.aaki() != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, key));
            // When aakb() is true, the same extra attribute goes on both text children.
            // WriteString escapes the cell text rather than writing raw markup.
            if (cell.aakb())
                writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), RecordTableEnumerator.b(string.Empty, key));
            writer.WriteString(cell.aaki());
            writer.WriteEndElement();
        }

        if (cell.aakh() != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, key));
            if (cell.aakb())
                writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), RecordTableEnumerator.b(string.Empty, key));
            writer.WriteString(cell.aakh());
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Builds the bounds text from four record values. When qsj() equals qsi(), aeer is increased
    /// by one, so the span is never empty. For example, qsi=3 and qsj=3 give aeer=4, while qsi=3
    /// and qsj=7 leave aeer at 7.
    /// </summary>
    private string BuildBoundsText()
    {
        CellBounds bounds = default(CellBounds);
        bounds.Left = record.qsi();
        bounds.aees = record.qsk();
        bounds.aeer = record.qsj();

        if (record.qsj() - record.qsi() == 0)
            bounds.aeer = bounds.aeer + 1;

        bounds.Bottom = record.qsm();
        return CodeTranslator.angx(bounds);
    }

    /// <summary>
    /// Writes the root element's attributes. It must run while the root start tag is still open.
    /// The qsg value and the bounds text are always present; most of the others are conditional.
    /// </summary>
    private void WriteSheetAttributes(XmlTextWriter writer)
    {
        int key = 5;
        string value;

        writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), CodeTranslator.anil(record.qsg()));

        value = record.qta();
        if (value != null)
            writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), value);

        value = record.qtw();
        if (value != null)
            writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), value);

        writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), BuildBoundsText());

        if (record.qtc() != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), CodeTranslator.angw(record.qtc()));

        value = record.qtx();
        if (value != null)
            writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), value);

        if (record.qte())
            writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), RecordTableEnumerator.b(string.Empty, key));

        // A -1 level is treated as 1, and level 1 is never written. For example, qtf()=-1 and
        // qtf()=1 both write nothing, while qtf()=3 writes 3.
        int level = record.qtf() == -1 ? 1 : record.qtf();
        if (level != 1)
            writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), CodeTranslator.anil(level));

        if (record.qtg())
        {
            // The count is clamped to at least 1, so qum() values of 0 or -2 are both written as
            // 1.
            int count = record.qum() > 1 ? record.qum() : 1;
            writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), CodeTranslator.anil(count));
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), RecordTableEnumerator.b(string.Empty, key));
        }

        if (record.qsu())
            writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), RecordTableEnumerator.b(string.Empty, key));

        // Slots 0 through 5 are written in index order, and each slot holding -1 is skipped.
        for (int index = 0; index <= 5; index++)
        {
            value = FormatIndexedValue(index);
            if (value != null)
                writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), value);
        }

        if (record.qts() != -1)
            writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, key), CodeTranslator.anil(record.qts()));
    }

    /// <summary>
    /// Returns null when the array is missing, the index falls outside 0 to 5, or the slot holds
    /// -1. Otherwise it returns the slot value formatted by anil. A non-null array shorter than the
    /// requested index throws IndexOutOfRangeException.
    /// </summary>
    private string FormatIndexedValue(int index)
    {
        if (record.qsd == null)
            return null;
        if (index < 0 || index > 5)
            return null;
        if (record.qsd[index] == -1)
            return null;
        return CodeTranslator.anil(record.qsd[index]);
    }

    /// <summary>
    /// Same rule as FormatIndexedValue, but for the cell's three-slot array, indices 0 to 2. A -1
    /// slot yields null, so the caller leaves that attribute out.
    /// </summary>
    private string FormatCellIndexedValue(XmlMappedCell cell, int index)
    {
        if (cell.aajn == null)
            return null;
        if (index < 0 || index > 2)
            return null;
        if (cell.aajn[index] == -1)
            return null;
        return CodeTranslator.anil(cell.aajn[index]);
    }
}
