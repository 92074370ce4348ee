/*
 * Serializes a WorksheetXmlData object as XML through a System.Xml.XmlTextWriter. WriteWorksheet
 * is the entry point. It stores the writer in a field, writes the entry list first, then opens one
 * wrapping element. Inside it go cells, headers, sheets, shapes, formats and relations, in that
 * fixed order, before the element is closed. Every helper writes through the shared writer field,
 * so that field must be set, by the two-argument constructor or by WriteWorksheet, before any
 * helper runs. Element and attribute names all come from RecordTableEnumerator.b, keyed by a
 * per-method num value.
 */
using System.Drawing;

internal partial class WorksheetXmlWriter2
{
    /// <summary>
    /// Output target shared by every Write method. The one-argument constructor leaves it null, so
    /// the internal WriteShapeItems and WriteShape can only be called directly after WriteWorksheet
    /// or the two-argument constructor has set it.
    /// </summary>
    private System.Xml.XmlTextWriter writer;

    /// <summary>
    /// Read-only input model. Its collections are only enumerated here and never changed.
    /// </summary>
    private WorksheetXmlData source;

    public WorksheetXmlWriter2(WorksheetXmlData A_0)
    {
        source = A_0;
    }

    /// <summary>
    /// Lets a caller that already owns a writer call the internal helpers, such as WriteShape,
    /// without going through WriteWorksheet.
    /// </summary>
    internal WorksheetXmlWriter2(WorksheetXmlData A_0, System.Xml.XmlTextWriter A_1)
    {
        source = A_0;
        writer = A_1;
    }

    /// <summary>
    /// The argument replaces any writer given to a constructor, so later direct helper calls also
    /// go to this writer.
    /// </summary>
    internal void WriteWorksheet(System.Xml.XmlTextWriter A_0)
    {
        // Every name written in this method comes from RecordTableEnumerator.b with this num
        // value. Keep the value with the calls if they are moved.
        int num = 10;
        writer = A_0;
        // Runs before WriteStartElement, so the entries element is written at the caller's current
        // depth, as a sibling in front of the wrapping element rather than inside it.
        WriteEntries();
        A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        // The order of these six calls sets the order of the child content inside the wrapping
        // element. Reordering them changes the output document.
        WriteCells();
        WriteHeaders();
        WriteSheets();
        WriteShapeItems();
        WriteFormats();
        WriteRelations();
        A_0.WriteEndElement();
    }

    /// <summary>
    /// Wraps all entries in a single container element, which is written even when source.Entries
    /// is empty, unlike relations, which are skipped when empty.
    /// </summary>
    private void WriteEntries()
    {
        int num = 4;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        foreach (ColumnGroup item in source.Entries)
        {
            WriteEntry(item);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Cells, headers and sheets are written back to back with no container element of their own.
    /// Each item becomes its own element directly under the wrapping element.
    /// </summary>
    private void WriteCells()
    {
        foreach (CellValue7 cell in source.Cells)
        {
            WriteCell(cell);
        }
    }

    private void WriteHeaders()
    {
        foreach (RangeEntry entry in source.Headers)
        {
            WriteHeader(entry);
        }
    }

    /// <summary>
    /// Sheets come from the workbook, not from a list on source, and are written in the order
    /// GetSheets yields them.
    /// </summary>
    private void WriteSheets()
    {
        foreach (SheetContext3 item in source.Workbook.GetSheets())
        {
            WriteSheet(item);
        }
    }

    /// <summary>
    /// Only shapes whose Series.GetImage() returns null are written. Any shape carrying an image is
    /// skipped entirely.
    /// </summary>
    internal void WriteShapeItems()
    {
        foreach (ShapeItem shape in source.Formulas)
        {
            if (shape.Series.GetImage() != null)
            {
                continue;
            }
            WriteShape(shape);
        }
    }

    /// <summary>
    /// Each format is written with the index it reports through GetIndex, not its loop position i.
    /// For example, a format at position 0 that reports index 5 is written with 5.
    /// </summary>
    private void WriteFormats()
    {
        System.Collections.ArrayList arrayList = source.Workbook.GetSheets().GetFormats();
        for (int i = 0; i < arrayList.Count; i++)
        {
            CellFormat9 format = (CellFormat9)arrayList[i];
            WriteFormat(format.GetIndex(), format);
        }
    }

    private void WriteRelations()
    {
        // A null or empty relation list writes nothing at all. No empty container is produced.
        if (source.Relations == null || source.Relations.Count <= 0)
        {
            return;
        }
        foreach (SectionInfo item in source.Relations)
        {
            WriteRelation(item);
        }
    }

    /// <summary>
    /// One element per ColumnGroup, with both attributes filled from GetName.
    /// </summary>
    private void WriteEntry(ColumnGroup A_0)
    {
        int num = 4;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, A_0.GetName());
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, A_0.GetName());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes an outer element holding the cell text plus one fixed attribute, and a nested child
    /// for the formatting. Both end calls are needed to close the child and then the parent.
    /// </summary>
    private void WriteCell(CellValue7 A_0)
    {
        int num = 15;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, A_0.Text());
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, ColorFormatter.ToText(A_0.Format()));
        // The number is formatted by FormulaConverter.ToNumberText and then has a fixed suffix
        // from RecordTableEnumerator.b appended.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, FormulaConverter.ToNumberText(A_0.Number()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Same two-level shape as WriteCell. The outer element carries the name plus a fixed
    /// attribute, and the child carries size (formatted number plus suffix), colour and style.
    /// </summary>
    private void WriteHeader(RangeEntry A_0)
    {
        int num = 6;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, A_0.GetName());
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, FormulaConverter.ToNumberText(A_0.GetSize()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, ColorFormatter.ToText(A_0.GetColor()));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, FormulaConverter.ToAttributeText(A_0.GetStyle()));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one sheet element with a nested child whose attribute value depends on IsVisible.
    /// </summary>
    private void WriteSheet(SheetContext3 A_0)
    {
        int num = 6;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        // The stored index is zero-based but the written id is one-based: a sheet with GetIndex()
        // of 0 is written as the fixed prefix followed by 1.
        int num2 = A_0.GetIndex() + 1;
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) + num2);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) + A_0.GetName());
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        writer.WriteAttributeString(
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num),
            null,
            A_0.IsVisible() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)
        );

        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Id and one fixed attribute are always written. Name and description are added only when
    /// non-empty, so a missing value leaves out the attribute rather than writing an empty one.
    /// </summary>
    internal void WriteShape(ShapeItem A_0)
    {
        int num = 11;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, A_0.GetId());
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        if (!FormulaConverter.IsNullOrEmpty(A_0.GetName()))
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, A_0.GetName());
        }
        if (!FormulaConverter.IsNullOrEmpty(A_0.Description))
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, A_0.Description);
        }
        // The style child is written only when at least one of the four style flags is set. A
        // shape with none of them gets no style element at all.
        if (A_0.HasRotation || A_0.HasBorders || A_0.HasImage || A_0.HasColor)
        {
            WriteShapeStyle(A_0, A_0.Series);
        }
        if (A_0.TextFrame != null)
        {
            // Passing true makes WriteTextFrame write the text attributes even when the text is
            // empty or the HasText flag is clear.
            WriteTextFrame(A_0.TextFrame, true);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// A_0 is the format's own index, used for the prefixed id attribute.
    /// </summary>
    private void WriteFormat(int A_0, CellFormat9 A_1)
    {
        int num = 0;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) + A_0);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        // The format is wrapped in a new TextFrame and written with false, so its text attributes
        // appear only when it has non-empty text and the HasText flag.
        WriteTextFrame(new TextFrame(A_1), false);
        writer.WriteEndElement();
    }

    /// <summary>
    /// A null section or one with no items writes nothing. Otherwise each ShapeEntry gets its own
    /// element, so one section can produce several sibling elements.
    /// </summary>
    private void WriteRelation(SectionInfo A_0)
    {
        int num = 10;
        if (A_0 == null)
        {
            return;
        }
        if (A_0.Items != null && A_0.Items.Count > 0)
        {
            foreach (ShapeEntry entry in A_0.Items)
            {
                writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
                // The id combines the section's sheet index with the shape's offset, one-based.
                // For example, sheet index 2 and offset 3 give 2 + 3 + 1 = 6, written after the
                // fixed prefix.
                int num2 = A_0.Sheet.GetIndex() + entry.Shape.GetOffset() + 1;
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) + num2);
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
                // Inside each relation element the shape-entry child comes first and the
                // line-style child second.
                WriteShapeEntry(entry);
                // The line style passed is the LeftLine value of the shape's properties, and a
                // fresh ChartSeries is built from the shape's SourceInfo for the width lookup.
                WriteLineStyle(entry.Shape.EnsureProperties().LeftLine(), new ChartSeries(entry.Shape.SourceInfo()));
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// A null entry returns before any element is started, so nothing is written for it.
    /// </summary>
    private void WriteShapeEntry(ShapeEntry A_0)
    {
        int num = 15;
        if (A_0 == null)
        {
            return;
        }
        DrawingShape shape = A_0.Shape;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        TextLayout layout = shape.EnsureProperties();
        // The visible attribute is always written. The two line attributes that follow depend on
        // it and appear only when Visible is true.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, FormulaConverter.ToText(layout.Visible));
        if (layout.Visible)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, FormulaConverter.ToAttributeText(layout.TopLine()));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, FormulaConverter.ToText(layout.LeftLine()));
        }
        ShapeFormat format = shape.GetShapeFormat();
        // Everything in this block depends on the format having raw data. Without it, the tile,
        // index and anchoring attributes are all left out.
        if (format.GetRawData() != null)
        {
            if (format.Mode() == AlignmentKind.Tile)
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            }
            // Built the same way as the relation id: source index plus shape offset plus one, then
            // prefixed. For example, 0 + 4 + 1 gives 5.
            int num2 = shape.SourceDetails().GetIndex() + shape.GetOffset() + 1;
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) + num2);
            // This fixed attribute is written only for shapes that are not anchored. Anchored
            // shapes simply omit it.
            if (!shape.IsAnchored)
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            }
        }
        FlagSet flags = shape.GetFlags();
        // The four flag attributes are written only when IsSet is true. The second scales by the
        // source's GetScale, cast to double, together with the flag kind.
        if (flags.IsSet())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, FormulaConverter.ToText((double)shape.SourceInfo().GetScale(), (int)flags.GetKind()));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, FormulaConverter.ToText(flags.GetStyle()));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, FormulaConverter.ToAngleText(flags.GetAngle()));
        }
        FillInfo fill = shape.GetFillInfo();
        // All four edges go through the same scale from SourceInfo, and are written in left, top,
        // right, bottom order, followed by two fixed attributes.
        if (!fill.IsEmpty())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, FormulaConverter.ToText((double)shape.SourceInfo().GetScale(), fill.GetLeft()));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, FormulaConverter.ToText((double)shape.SourceInfo().GetScale(), fill.GetTop()));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, FormulaConverter.ToText((double)shape.SourceInfo().GetScale(), fill.GetRight()));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, FormulaConverter.ToText((double)shape.SourceInfo().GetScale(), fill.GetBottom()));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Opens a style element and fills it from the shape's flags and the series. After closing it,
    /// writes a separate line-style element as its next sibling when HasRotation is set.
    /// </summary>
    private void WriteShapeStyle(ShapeItem A_0, ChartSeries A_1)
    {
        int num = 19;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        if (A_0.HasBorders)
        {
            // With border data, each of the six sides is written through WriteAttributeValue,
            // which drops sides whose binding is 0. Without border data, a single fixed attribute
            // is written instead.
            if (A_1.HasBorders())
            {
                WriteAttributeValue(A_1.GetBorders().Get(AccessFlags.Bottom), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
                WriteAttributeValue(A_1.GetBorders().Get(AccessFlags.DiagonalDown), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
                WriteAttributeValue(A_1.GetBorders().Get(AccessFlags.DiagonalUp), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
                WriteAttributeValue(A_1.GetBorders().Get(AccessFlags.Left), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
                WriteAttributeValue(A_1.GetBorders().Get(AccessFlags.Right), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
                WriteAttributeValue(A_1.GetBorders().Get(AccessFlags.Top), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            }
            else
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            }
        }
        // Read before the HasRotation branch because it is used twice: inside that branch, and for
        // the trailing WriteLineStyle call after the element is closed.
        FillStyle lineStyle = A_1.GetLineStyle();
        if (A_0.HasRotation)
        {
            int rotation = A_1.GetRotation();
            string text = null;
            string text2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            // A rotation of 0 writes none of these three attributes.
            if (rotation != 0)
            {
                // The value 255 is its own case: both the written value and the third attribute
                // take fixed strings instead of the number.
                if (rotation == 255)
                {
                    text2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
                    text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
                }
                else if (rotation >= 0)
                {
                    text = rotation.ToString();
                }
                else
                {
                    // Negative rotations are turned into the positive equivalent before writing:
                    // -90 becomes 360 + (-90) = 270.
                    rotation = 360 + rotation;
                    text = rotation.ToString();
                }
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, text);
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, text2);
            }
            if (A_1.IsMirrored())
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            }
            if (A_1.IsFlipped())
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            }
            string text3 = null;
            FillStyle fillStyle = A_1.GetFillStyle();
            // None writes nothing here. Solid, Dashed and Double each pick their own fixed string
            // for the attribute.
            if (fillStyle != FillStyle.None)
            {
                switch (fillStyle)
                {
                case FillStyle.Solid:
                    text3 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
                    break;
                case FillStyle.Dashed:
                    text3 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
                    break;
                case FillStyle.Double:
                    text3 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
                    break;
                }
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, text3);
            }
            // Only LongDash adds this extra attribute inside the style element. Other line styles
            // are expressed only by the trailing WriteLineStyle element.
            if (lineStyle == FillStyle.LongDash)
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            }
        }
        if (A_0.HasColor)
        {
            Color color = A_1.GetColor();
            // A colour mode of 0 or an empty Color gives the same fixed fallback value. Only a
            // non-empty colour in a non-zero mode is formatted with FormulaConverter.ToText.
            if (A_1.GetColorMode() == 0 || color.IsEmpty)
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            }
            else
            {
                string value = FormulaConverter.ToText(color);
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, value);
            }
        }
        if (A_0.HasImage)
        {
            // True when the series has no image or its image is visible. A present but invisible
            // image writes no fill-mode attribute.
            bool flag = A_1.GetImage() == null || A_1.IsImageVisible();
            if (flag)
            {
                // The stretched and tiled flags together choose one of four fixed values, for
                // example stretched and not tiled takes the second branch.
                if (A_1.IsStretched())
                {
                    if (A_1.IsTiled())
                    {
                        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
                    }
                    else
                    {
                        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
                    }
                }
                else
                {
                    if (A_1.IsTiled())
                    {
                        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
                    }
                    else
                    {
                        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
                    }
                }
            }
        }
        // Closes the style element before WriteLineStyle, so the line style is a sibling after it,
        // not a child.
        writer.WriteEndElement();
        if (A_0.HasRotation)
        {
            WriteLineStyle(lineStyle, A_1);
        }
    }

    /// <summary>
    /// A_1 and A_2 become the attribute prefix and local name, with no namespace.
    /// </summary>
    internal void WriteAttributeValue(ColorBinding A_0, string A_1, string A_2)
    {
        // A binding of 0 writes no attribute, so an unset border side is left out instead of being
        // written as 0.
        if (A_0.Binding() == 0)
        {
            return;
        }
        string text = FormulaConverter.ToText(A_0.Binding());
        // The display colour is appended only when the colour set is not default. Otherwise the
        // value is the binding text alone.
        if (!A_0.colors.IsDefault())
        {
            text += FormulaConverter.ToText(A_0.DisplayColor());
        }
        writer.WriteAttributeString(A_1, A_2, null, text);
    }

    /// <summary>
    /// The element is always written. It stays empty when the style maps to neither a pattern
    /// string nor a width, for example Solid or None.
    /// </summary>
    private void WriteLineStyle(FillStyle A_0, ChartSeries A_1)
    {
        int num = 19;
        string text = null;
        string text2 = null;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        // Styles are grouped in pairs onto a shared pattern string: Dashed and Dotted share one,
        // DashDot and DashDotDot another, LongDash and Custom a third, and RoundDot has its own.
        switch (A_0)
        {
        case FillStyle.Dashed:
        case FillStyle.Dotted:
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            break;
        case FillStyle.DashDot:
        case FillStyle.DashDotDot:
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            break;
        case FillStyle.LongDash:
        case FillStyle.Custom:
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            break;
        case FillStyle.RoundDot:
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            break;
        }
        if (A_0 == FillStyle.Custom)
        {
            // Only Custom adds a width, taken as the series line width times 0.353. For example, a
            // width of 2 gives 0.706, formatted by ToNumberText with a fixed suffix appended.
            double width = A_1.GetLineWidth() * 0.353;
            text2 = FormulaConverter.ToNumberText(width) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        }
        if (text != null)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, text);
        }
        if (text2 != null)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, text2);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// A_1 forces the text attributes. Every other attribute group below is written on every call,
    /// with a value chosen by the frame's flags.
    /// </summary>
    private void WriteTextFrame(TextFrame A_0, bool A_1)
    {
        int num = 4;
        AlignmentKind2 alignment = A_0.GetAlignment();
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        // With A_1 false, text is written only when it is non-empty and the HasText flag is
        // present. Either one alone is not enough.
        if (A_1 || (!FormulaConverter.IsNullOrEmpty(A_0.GetText()) && A_0.Flags.Contains(RecordFlag.HasText)))
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, A_0.GetText());
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, A_0.GetText());
        }
        // Wrapped and unwrapped frames each write the same count of attributes (three), only with
        // different fixed values.
        if (A_0.IsWrapped())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }
        else
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }
        // Auto-size is handled like wrapping: three attributes either way, with the values picked
        // by IsAutoSize.
        if (A_0.IsAutoSize())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }
        else
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }
        if (A_0.IsVertical())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }
        else
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }
        // A rotation of exactly 0 leaves all three rotation attributes out. Any other value writes
        // the same ToDecimalText result three times, each with its own fixed suffix.
        if (A_0.GetRotation() != 0d)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, FormulaConverter.ToDecimalText(A_0.GetRotation()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, FormulaConverter.ToDecimalText(A_0.GetRotation()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, FormulaConverter.ToDecimalText(A_0.GetRotation()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }
        // The default direction writes a fixed value. Any other direction is formatted from
        // GetDirection.
        if (A_0.IsDefaultDirection)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }
        else
        {
            string text = FormulaConverter.ToText(A_0.GetDirection());
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, text);
        }
        // Center and Distributed share two attributes, Top and Bottom share two others, and every
        // other alignment writes a single fallback attribute.
        if (alignment == AlignmentKind2.Center || alignment == AlignmentKind2.Distributed)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }
        else if (alignment == AlignmentKind2.Top || alignment == AlignmentKind2.Bottom)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }
        else
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }
        // Locked and hidden are written only when set. An unlocked, visible frame simply omits
        // both attributes.
        if (A_0.IsLocked())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }
        if (A_0.IsHidden())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }
        writer.WriteEndElement();
    }
}
