/*
 * Writes a worksheet as nested XML through an XmlTextWriter, with element and attribute names
 * taken from RecordTableEnumerator.b calls. WriteWorksheet is the only entry point: it stores the
 * writer in a field that every private method then uses, emits one element per row from the
 * worksheet's row collection, and then one element per CellInfo3 entry, numbered from 1. Each row
 * element holds a style element built from the row's Cell6, followed by two part elements whose
 * sizes are derived from that same cell. Every start element is closed in the method that opened
 * it, so the output nests strictly.
 */
using System;
using System.Drawing;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetWriter2
{
    #region Fields
    /// <summary>
    /// Assigned only by WriteWorksheet and null before then, so the private writers must not run
    /// until WriteWorksheet has started.
    /// </summary>
    private XmlTextWriter writer;
    /// <summary>
    /// Source of all rows and cell infos; set once by the constructor and not checked for null.
    /// </summary>
    private Worksheet4 worksheet;
    #endregion

    #region Constructor
    public SheetWriter2(Worksheet4 worksheet)
    {
        this.worksheet = worksheet;
    }
    #endregion

    #region Methods
    #region Internal
    /// <summary>
    /// The writer arrives as a parameter rather than through the constructor, so one instance
    /// writes to whichever writer was passed last; rows are written before cell infos, and both in
    /// index order.
    /// </summary>
    internal void WriteWorksheet(XmlTextWriter xmlWriter)
    {
        this.writer = xmlWriter;
        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 12));
        // Count and afnh() are evaluated on every pass, so the loop reads the collection as it
        // stands at each step.
        for (int i = 0; i < worksheet.abye.afnh().Count; i++)
        {
            Workbook2 row = worksheet.abye.afnh().tbz(i);
            WriteRow(row);
        }
        if (worksheet.abyp.Count > 0)
        {
            for (int i = 0; i < worksheet.abyp.Count; i++)
            {
                // The cast throws InvalidCastException if an entry is not a CellInfo3, which
                // leaves the outer element open.
                CellInfo3 info = (CellInfo3)worksheet.abyp[i];
                // Numbering starts at 1, so entry 0 is written with index 1 and entry 4 with index
                // 5.
                WriteCellInfo(i + 1, info);
            }
        }
        xmlWriter.WriteEndElement();
    }
    #endregion

    #region Private
    private void WriteRow(Workbook2 row)
    {
        Cell6 cell = row.lop();
        writer.WriteStartElement(RecordTableEnumerator.b("", 11));
        // The attribute value is a prefix string followed by lpi() plus one; when lpi() returns 0,
        // the number appended is 1.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), null,
            RecordTableEnumerator.b("", 11) + (row.lpi() + 1));
        // The style comes first and the two parts follow in a fixed order, all as children of the
        // row element.
        WriteCellStyle(cell);
        WriteFirstPart(cell);
        WriteSecondPart(cell);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a single element whose attributes follow the cell's flags; several branches choose
    /// between alternative values from RecordTableEnumerator.b rather than cell data, and some
    /// flags write nothing when false.
    /// </summary>
    private void WriteCellStyle(Cell6 cell)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 18));
        // Any nonzero result from whb() takes the first branch; only exactly zero takes the
        // second.
        if (cell.whb() != 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, RecordTableEnumerator.b("", 18));
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, RecordTableEnumerator.b("", 18));
        }

        double left, top;
        // Both out values are filled by the call and rounded to four places before formatting, so
        // 3.14159 becomes 3.1416.
        TextHelper2.bbin(cell, out left, out top);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null,
            ValueConverter.abxb(Math.Round(left, 4)) + RecordTableEnumerator.b("", 18));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null,
            ValueConverter.abxb(Math.Round(top, 4)) + RecordTableEnumerator.b("", 18));

        // When wgo() is true, one attribute is written from wha(); otherwise two separate
        // attributes come from wgv() and wgt().
        if (cell.wgo())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null,
                ValueConverter.abww(cell.wha()) + RecordTableEnumerator.b("", 18));
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, ValueConverter.abww(cell.wgv()));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, ValueConverter.abww(cell.wgt()));
        }

        // Only Text and the zero value of DataKind add an attribute here; every other kind adds
        // none.
        if (cell.wfq() == DataKind.Text)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, RecordTableEnumerator.b("", 18));
        }
        else if (cell.wfq() == 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, RecordTableEnumerator.b("", 18));
        }

        // The same four-place rounding applies to these four values; wgk() and wgi() reappear in
        // WritePart as the amounts subtracted from wgq() and wfp().
        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null,
            ValueConverter.abxb(Math.Round(cell.wgd(), 4)) + RecordTableEnumerator.b("", 18));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null,
            ValueConverter.abxb(Math.Round(cell.wfu(), 4)) + RecordTableEnumerator.b("", 18));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null,
            ValueConverter.abxb(Math.Round(cell.wgk(), 4)) + RecordTableEnumerator.b("", 18));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null,
            ValueConverter.abxb(Math.Round(cell.wgi(), 4)) + RecordTableEnumerator.b("", 18));

        // One attribute is written either way: a fixed value when whh() is true, otherwise the
        // converted wgs().
        if (cell.whh())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, RecordTableEnumerator.b("", 18));
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, ValueConverter.abww(cell.wgs()));
        }

        // There are three outcomes: wfz with wga, wfz without wga, and wga alone each write one
        // attribute; when both are false, nothing is written.
        if (cell.wfz())
        {
            if (cell.wga())
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, RecordTableEnumerator.b("", 18));
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, RecordTableEnumerator.b("", 18));
            }
        }
        else if (cell.wga())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, RecordTableEnumerator.b("", 18));
        }

        // The builder starts from a fixed text and gains one piece per true flag, plus one when
        // alignment is anything other than Left; the attribute is written even when nothing was
        // appended.
        StringBuilder styleText = new StringBuilder(RecordTableEnumerator.b("", 18));
        if (cell.whe())
        {
            styleText.Append(RecordTableEnumerator.b("", 18));
        }
        if (cell.whf())
        {
            styleText.Append(RecordTableEnumerator.b("", 18));
        }
        if (cell.wge())
        {
            styleText.Append(RecordTableEnumerator.b("", 18));
        }
        if (cell.whc() != AlignmentKind2.Left)
        {
            styleText.Append(RecordTableEnumerator.b("", 18));
        }
        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, styleText.ToString());
        writer.WriteEndElement();
    }

    private void WriteFirstPart(Cell6 cell)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 11));
        WritePart(cell, true);
        writer.WriteEndElement();
    }

    private void WriteSecondPart(Cell6 cell)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 2));
        WritePart(cell, false);
        writer.WriteEndElement();
    }

    /// <summary>
    /// isFirst selects which pair of cell values is subtracted; both branches write four
    /// attributes, three of them not taken from the cell.
    /// </summary>
    private void WritePart(Cell6 cell, bool isFirst)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 10));
        if (isFirst)
        {
            // Rounding happens after the subtraction, so wgq() 10.5 and wgk() 2.25 give 8.25.
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), null,
                ValueConverter.abxb(Math.Round(cell.wgq() - cell.wgk(), 4)) + RecordTableEnumerator.b("", 10));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), null, RecordTableEnumerator.b("", 10));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), null, RecordTableEnumerator.b("", 10));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), null, RecordTableEnumerator.b("", 10));
        }
        else
        {
            // The second part uses the same computation with wfp() minus wgi(); a larger wgi()
            // yields a negative value, which is still written.
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), null,
                ValueConverter.abxb(Math.Round(cell.wfp() - cell.wgi(), 4)) + RecordTableEnumerator.b("", 10));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), null, RecordTableEnumerator.b("", 10));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), null, RecordTableEnumerator.b("", 10));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), null, RecordTableEnumerator.b("", 10));
        }
        writer.WriteEndElement();
    }

    private void WriteCellInfo(int index, CellInfo3 info)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 7));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null,
            RecordTableEnumerator.b("", 7) + index);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null, RecordTableEnumerator.b("", 7));
        // A new CellFormat10 is built from each info, so no format object is shared between
        // entries.
        WriteFormat(new CellFormat10(info));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element whose attributes are added only for the format properties that are set;
    /// kind is read once at the start and decides the final pair of attributes.
    /// </summary>
    private void WriteFormat(CellFormat10 format)
    {
        ValueKind4 kind = format.abyd();
        writer.WriteStartElement(RecordTableEnumerator.b("", 17));
        if (!ValueConverter.abwu(format.abyb()))
        {
            // The same abyb() text goes into two attributes, and only when abwu returns false for
            // it.
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, format.abyb());
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, format.abyb());
        }
        if (format.abxx())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RecordTableEnumerator.b("", 17));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RecordTableEnumerator.b("", 17));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RecordTableEnumerator.b("", 17));
        }
        if (format.abxz())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RecordTableEnumerator.b("", 17));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RecordTableEnumerator.b("", 17));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RecordTableEnumerator.b("", 17));
        }
        if (format.abya())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RecordTableEnumerator.b("", 17));
        }
        // Compared with exact zero, so any nonzero value, including a negative or very small one,
        // is written.
        if (format.abxy() != 0d)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null,
                ValueConverter.abxa(format.abxy()) + RecordTableEnumerator.b("", 17));
        }
        Color color = format.abxv();
        // IsEmpty is true only for the default Color, so a transparent color that is not
        // Color.Empty is still written.
        if (!color.IsEmpty)
        {
            string colorText = ValueConverter.abww(format.abxv());
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, colorText);
        }
        // Double and DoubleAccounting share one pair of attributes, and Single and
        // SingleAccounting share another; any other kind writes neither.
        if (kind == ValueKind4.Double || kind == ValueKind4.DoubleAccounting)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RecordTableEnumerator.b("", 17));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RecordTableEnumerator.b("", 17));
        }
        else if (kind == ValueKind4.Single || kind == ValueKind4.SingleAccounting)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RecordTableEnumerator.b("", 17));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RecordTableEnumerator.b("", 17));
        }
        if (format.abyc())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RecordTableEnumerator.b("", 17));
        }
        if (format.abxw())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RecordTableEnumerator.b("", 17));
        }
        writer.WriteEndElement();
    }
    #endregion
    #endregion
}
