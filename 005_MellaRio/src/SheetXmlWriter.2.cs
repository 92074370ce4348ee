/*
 * Writes the sheets of a ChartModel as XML through an XmlTextWriter. Each sheet becomes one
 * element with three attributes, followed by a header group and a footer group built from
 * three-part section lists. WriteSheets stores the writer in a field that every other method
 * reads, so it must run before any of them. The call path is WriteSheets, WriteSheet,
 * WriteHeader/WriteFooter, WriteSection, WriteValue. Element names and attribute text all come
 * from RecordTableEnumerator.b calls.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter
{
    /// <summary>
    /// Only stores the model. The writer field stays null until WriteSheets assigns it.
    /// </summary>
    public SheetXmlWriter(ChartModel model)
    {
        this.model = model;
    }

    internal void WriteSheets(XmlTextWriter writer)
    {
        // Keeping the writer in a field lets every helper append to the same open element stack
        // without passing it along.
        this.writer = writer;
        writer.WriteStartElement(RecordTableEnumerator.b("紝絢筧ꉫ滭☯㝱ຳ毵ⱷ䑹", 31614));
        // Walks model.abyz by index, and each entry must be a CellData5 or the cast throws. An
        // empty list yields just the empty outer element.
        for (int index = 0; index < model.abyz.Count; index++)
        {
            CellData5 sheet = (CellData5)model.abyz[index];
            WriteSheet(sheet);
        }
        writer.WriteEndElement();
    }

    private void WriteSheet(CellData5 sheet)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 5));
        // Both of the first two attributes concatenate a fixed prefix with the same afbp field.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5) + sheet.afbp);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5) + sheet.afbp);
        // Writes afbm.lpx() plus one, so a return of 0 is written as 1.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5) + (sheet.afbm.lpx() + 1));
        // Header elements are written before footer elements inside the same sheet element.
        WriteHeader(sheet);
        WriteFooter(sheet);
        writer.WriteEndElement();
    }

    private void WriteHeader(CellData5 sheet)
    {
        // With no afbw, writes two placeholder elements that each carry a single attribute and no
        // sections, then returns without reading afbt or afbu.
        if (sheet.afbw == null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 19));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, RecordTableEnumerator.b("", 19));
            writer.WriteEndElement();
            writer.WriteStartElement(RecordTableEnumerator.b("", 19));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, RecordTableEnumerator.b("", 19));
            writer.WriteEndElement();
            return;
        }
        // The first group reads afbw at indexes 0, 1 and 2, so afbw must hold at least three
        // entries. A null or empty entry produces nothing, because WriteSection skips it.
        writer.WriteStartElement(RecordTableEnumerator.b("", 19));
        WriteSection(RecordTableEnumerator.b("", 19), sheet.afbw[0]);
        WriteSection(RecordTableEnumerator.b("", 19), sheet.afbw[1]);
        WriteSection(RecordTableEnumerator.b("", 19), sheet.afbw[2]);
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 19));
        // The second group gets three sections from afbu only when afbt is set. Otherwise it gets
        // a single attribute instead of sections.
        if (sheet.afbt)
        {
            WriteSection(RecordTableEnumerator.b("", 19), sheet.afbu[0]);
            WriteSection(RecordTableEnumerator.b("", 19), sheet.afbu[1]);
            WriteSection(RecordTableEnumerator.b("", 19), sheet.afbu[2]);
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, RecordTableEnumerator.b("", 19));
        }
        writer.WriteEndElement();
    }

    private void WriteFooter(CellData5 sheet)
    {
        // Mirrors WriteHeader with afbx and afbv, sharing the same afbt flag to choose the second
        // group's content.
        if (sheet.afbx == null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 17));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RecordTableEnumerator.b("", 17));
            writer.WriteEndElement();
            writer.WriteStartElement(RecordTableEnumerator.b("", 17));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RecordTableEnumerator.b("", 17));
            writer.WriteEndElement();
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 17));
        WriteSection(RecordTableEnumerator.b("", 17), sheet.afbx[0]);
        WriteSection(RecordTableEnumerator.b("", 17), sheet.afbx[1]);
        WriteSection(RecordTableEnumerator.b("", 17), sheet.afbx[2]);
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 17));
        if (sheet.afbt)
        {
            WriteSection(RecordTableEnumerator.b("", 17), sheet.afbv[0]);
            WriteSection(RecordTableEnumerator.b("", 17), sheet.afbv[1]);
            WriteSection(RecordTableEnumerator.b("", 17), sheet.afbv[2]);
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RecordTableEnumerator.b("", 17));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// A null or empty list writes nothing at all, not even the named wrapper. Otherwise the values
    /// sit inside an inner element within the element named by the caller.
    /// </summary>
    private void WriteSection(string elementName, ArrayList values)
    {
        if (values == null || values.Count == 0)
        {
            return;
        }
        writer.WriteStartElement(elementName);
        writer.WriteStartElement(RecordTableEnumerator.b("", 2));
        for (int index = 0; index < values.Count; index++)
        {
            CellValue5 value = (CellValue5)values[index];
            // A FileName that directly follows a FilePath is dropped, and index 0 is never
            // dropped. For example, [Text, FilePath, FileName] writes only Text and FilePath.
            if (index != 0 && value.adlr() == ValueKind7.FileName)
            {
                CellValue5 previous = (CellValue5)values[index - 1];
                if (previous.adlr() == ValueKind7.FilePath)
                {
                    continue;
                }
            }
            WriteValue(value);
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Opens a value element with a style attribute, adds kind-specific content through the switch,
    /// and closes the element at the end.
    /// </summary>
    private void WriteValue(CellValue5 value)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 8));
        string style;
        // The style is a fixed string alone when adls() is null, otherwise that string followed by
        // adls().xpr().
        if (value.adls() == null)
        {
            style = RecordTableEnumerator.b("", 8);
        }
        else
        {
            style = RecordTableEnumerator.b("", 8) + value.adls().xpr();
        }
        writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, style);
        switch (value.adlr())
        {
            case ValueKind7.Text:
                {
                    string text = value.adlt();
                    // Splits on '\n' only, so "a\nb\nc" gives three lines, and any '\r' stays
                    // inside a line.
                    string[] lines = text.Split(new char[] { '\n' });
                    if (lines.Length == 1)
                    {
                        writer.WriteString(value.adlt());
                        break;
                    }
                    // With several lines, the first line closes both the value element and the
                    // inner element opened by WriteSection. Each later line reopens two elements
                    // with the same style attribute.
                    writer.WriteString(lines[0]);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    for (int line = 1; line < lines.Length; line++)
                    {
                        writer.WriteStartElement(RecordTableEnumerator.b("", 8));
                        writer.WriteStartElement(RecordTableEnumerator.b("", 8));
                        string lineStyle;
                        if (value.adls() == null)
                        {
                            lineStyle = RecordTableEnumerator.b("", 8);
                        }
                        else
                        {
                            lineStyle = RecordTableEnumerator.b("", 8) + value.adls().xpr();
                        }
                        writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, lineStyle);
                        writer.WriteString(lines[line]);
                        // Middle lines close both of their elements. The last line leaves them
                        // open, so the close at the end of this method and the first close in
                        // WriteSection balance the stack. For "a\nb", the second pair holds "b"
                        // and is closed by those two calls.
                        if (line < lines.Length - 1)
                        {
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                        }
                    }
                    break;
                }
            // PageNumber, PageCount and SheetName each write a nested element holding fixed text,
            // not a value taken from the sheet.
            case ValueKind7.PageNumber:
                writer.WriteStartElement(RecordTableEnumerator.b("", 8));
                writer.WriteString(RecordTableEnumerator.b("", 8));
                writer.WriteEndElement();
                break;
            case ValueKind7.PageCount:
                writer.WriteStartElement(RecordTableEnumerator.b("", 8));
                writer.WriteString(RecordTableEnumerator.b("", 8));
                writer.WriteEndElement();
                break;
            case ValueKind7.Date:
                {
                    // Date and Time read the clock at write time. Date captures one instant and
                    // formats it twice, so its attribute and text agree.
                    DateTime now = DateTime.Now;
                    writer.WriteStartElement(RecordTableEnumerator.b("", 8));
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, now.ToString(RecordTableEnumerator.b("", 8)));
                    writer.WriteString(now.ToString(RecordTableEnumerator.b("", 8)));
                    writer.WriteEndElement();
                    break;
                }
            case ValueKind7.Time:
                {
                    DateTime now = DateTime.Now;
                    writer.WriteStartElement(RecordTableEnumerator.b("", 8));
                    writer.WriteString(now.ToString(RecordTableEnumerator.b("", 8)));
                    writer.WriteEndElement();
                    break;
                }
            case ValueKind7.SheetName:
                writer.WriteStartElement(RecordTableEnumerator.b("", 8));
                writer.WriteString(RecordTableEnumerator.b("", 8));
                writer.WriteEndElement();
                break;
            // FileName and FilePath write fixed attribute and text strings. The pairing check in
            // WriteSection keeps FileName from following a FilePath.
            case ValueKind7.FileName:
                writer.WriteStartElement(RecordTableEnumerator.b("", 8));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
                writer.WriteString(RecordTableEnumerator.b("", 8));
                writer.WriteEndElement();
                break;
            case ValueKind7.FilePath:
                writer.WriteStartElement(RecordTableEnumerator.b("", 8));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
                writer.WriteString(RecordTableEnumerator.b("", 8));
                writer.WriteEndElement();
                break;
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Assigned by WriteSheets and used by every private writer.
    /// </summary>
    private XmlTextWriter writer;

    /// <summary>
    /// Set by the constructor and read through abyz when sheets are written.
    /// </summary>
    private ChartModel model;
}
