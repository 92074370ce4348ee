/*
 * Exports one sheet's data into builders supplied by the shared `factory` field. Cell formats
 * become named color lists, the sheet drawing sets outline, fill and line properties, and workbook
 * charts become positioned shapes. Encoded cell records are turned into row and column node trees.
 * `WriteConditionalFormats` drives `CollectRowGroups`, which reads each cell's record stream with
 * `abna` and writes into the factory's node lists; `ReadCellText` reuses the same stream reading
 * to produce display text. All methods read the shared `sheet`, `factory` and `context` fields
 * rather than taking them as parameters.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Drawing;

internal partial class DocumentExporter : IDisposable
{
    private void ApplyCellStyles()
    {
        // Each format in the value writer gets its own color list, keyed by the format's name, in
        // the block builder.
        CellValueWriter valueWriter = sheet.GetValueWriter();
        BlockBuilder builder = factory.GetBlockBuilder();
        for (int index = 0; index < valueWriter.GetFormats().Count; index++)
        {
            CellFormat6 format = valueWriter.GetFormats().GetAt(index);
            ColorList colors = builder.GetColorLists().Add(format.GetName());
            // The resolved color is set first, so a format with an empty RGB value still gets a
            // color; a non-empty RGB then overrides it.
            colors.Set(ResolveColor(format.GetColor()));
            Color color = format.GetColor().GetRgb();
            if (!color.IsEmpty)
            {
                Color rgb = format.GetColor().GetRgb();
                // An alpha of 0 is taken as "alpha not given" rather than fully transparent. For
                // example, RGB 0x00336699 is ORed with 0xFF000000 to give the opaque 0xFF336699.
                if (rgb.A != 0)
                {
                    colors.Set(format.GetColor().GetRgb());
                }
                else
                {
                    colors.Set(Color.FromArgb(format.GetColor().GetRgb().ToArgb() | unchecked((int)0xFF000000)));
                }
            }
            colors.Set(format.GetPattern());
        }
    }

    private void ApplyBorders()
    {
        // The factory flag is set before the early return, so it also records false when the sheet
        // has no drawing.
        factory.SetHasDrawing(sheet.HasDrawing());
        if (!sheet.HasDrawing())
        {
            return;
        }
        DrawingPart drawing = sheet.GetDrawing();
        ShapeWriter writer = factory.GetShapeWriter();
        WriteShapeInfo(drawing.GetShapeInfo(), writer.GetOutline());
        // Fill color is written only when the drawing has a fill object or a color index other
        // than -1; the opaque RGB form replaces the resolved color when RGB is present.
        if (drawing.GetFill() != null || drawing.GetColorIndex() != -1)
        {
            writer.SetColor(ResolveColor(drawing.GetForeColor()));
            Color color = drawing.GetForeColor().GetRgb();
            if (!color.IsEmpty)
            {
                writer.SetColor(ToOpaque(drawing.GetForeColor().GetRgb()));
            }
        }
        writer.SetLineWidth(drawing.GetLineWidth());
        // This is the same SetColor call used for the fill color above, so any fill color set
        // earlier is replaced by the line color.
        writer.SetColor(drawing.GetLineColor());
        writer.SetLineStyle(drawing.GetLineStyle());
        writer.SetTransparency(drawing.GetTransparency());
    }

    private void WriteSheetFills(WorkbookContext2 workbook, PlotArea2 plotArea)
    {
        // A null or empty chart list means no shapes are added.
        if (workbook.GetChartList() == null || workbook.GetChartList().Count == 0)
        {
            return;
        }
        foreach (ChartShape current in workbook.GetCharts())
        {
            if (current.PrintGridlines)
            {
                continue;
            }
            // Charts whose dock kind is Unsupported get no shape, since ImageExporter2 is asked
            // for a shape type based on that kind.
            if (current.Dock() != ElementKind4.Unsupported)
            {
                ShapeStyle3 style = plotArea.GetShapes().Add(ImageExporter2.GetShapeType(current.Dock()));
                ImageExporter2.ApplyStyle(current, style);
            }
        }
    }

    private void WriteChartLayout(WorkbookContext2 workbook, ChartModel2 model)
    {
        if (workbook.GetChartList() == null || workbook.GetChartList().Count == 0)
        {
            return;
        }
        // The margin is subtracted twice from each model dimension and added back as the offset,
        // so shapes are laid out inside an inset area.
        int margin = ChartLayoutHelper.ThirdValue;
        foreach (ChartShape current in workbook.GetCharts())
        {
            if (current.PrintGridlines || current.Dock() == ElementKind4.Unsupported)
            {
                continue;
            }
            ShapeStyle style = model.GetShapes().Add(EmfExporter.GetShapeType(current.Dock()));
            EmfExporter.ApplyStyle(current, style);
            CellLayout layout = current.GetProperties().GetLayout();
            Rectangle rectangle = Rectangle.Empty;
            // The layout is first expressed in a 0–4000 unit space. TwoCell takes the extent as
            // the difference between end and start values. Absolute scales raw sizes against the
            // model: a span of 400 on an 800-wide model gives 4000*400/800 = 2000. Any other kind
            // keeps the position but has zero size.
            if (layout.GetLineStyle() == AnchorKind2.TwoCell)
            {
                rectangle = new Rectangle(layout.GetRowIndex(), layout.GetColumnIndex(), layout.GetSpanCount() - layout.GetRowIndex(), layout.GetDepth() - layout.GetColumnIndex());
            }
            else if (layout.GetLineStyle() == AnchorKind2.Absolute)
            {
                rectangle = new Rectangle(layout.GetRowIndex(), layout.GetColumnIndex(), (int)(4000f * layout.GetSpanCount() / model.GetWidth()), (int)(4000f * layout.GetDepth() / model.GetHeight()));
            }
            else
            {
                rectangle = new Rectangle(layout.GetRowIndex(), layout.GetColumnIndex(), 0, 0);
            }
            Rectangle bounds = Rectangle.Empty;
            int width = model.GetWidth() - 2 * margin;
            int height = model.GetHeight() - 2 * margin;
            // Negative sizes are clamped to 0, so a model smaller than twice the margin places
            // every shape at the margin with zero size.
            if (width < 0)
            {
                width = 0;
            }
            if (height < 0)
            {
                height = 0;
            }
            // This maps 4000-unit values into the inset area. With a model width of 800 and a
            // margin of 10, width is 780, and a left of 2000 gives 2000*780/4000 + 10 = 400.
            bounds.X = (int)(rectangle.Left * width / 4000f) + margin;
            bounds.Y = (int)(rectangle.Top * height / 4000f) + margin;
            bounds.Width = (int)(rectangle.Width * width / 4000f);
            bounds.Height = (int)(rectangle.Height * height / 4000f);
            style.SetLeft((float)bounds.X);
            style.SetTop((float)bounds.Y);
            style.SetWidth((float)bounds.Width);
            style.SetHeight((float)bounds.Height);
        }
    }

    /// <summary>
    /// Returns null for a single level or no records. For multiple levels it returns one list per
    /// level of the nodes it created; hasNodes is set to false only when a single-level read leaves
    /// nodes empty.
    /// </summary>
    private ArrayList[] CollectRowGroups(bool emptyCells, BinaryStream stream, NodeList2 nodes, ref bool hasNodes)
    {
        int levelCount = 1;
        bool hasFormula = false;
        hasNodes = true;
        // The scan stops at the first cell on the requested side (empty or non-empty, per
        // emptyCells) whose formula stream has records; that flag then controls how the stream is
        // read.
        for (int cellIndex = 0; cellIndex < sheet.GetCells().Count; cellIndex++)
        {
            BinaryStream formula = sheet.GetCells().GetAt(cellIndex).GetFormula();
            if (sheet.GetCells().GetAt(cellIndex).IsEmptyCell() != emptyCells)
            {
                continue;
            }
            if (formula == null || !formula.HasRecords())
            {
                continue;
            }
            hasFormula = true;
            break;
        }
        // stream.Read reports through levelCount how many nesting levels the records form; it
        // starts at 1 before the call.
        ArrayList records = stream.Read(hasFormula, abna, ref levelCount);
        if (records == null || records.Count == 0)
        {
            return null;
        }
        if (levelCount == 1)
        {
            for (int index = 0; index < records.Count; index++)
            {
                CellRecord2 record = (CellRecord2)records[index];
                // Invisible records are dropped here only when the sheet skips hidden items; in
                // the multi-level path below they are always dropped.
                if (sheet.SkipsHiddenItems() && !record.IsVisible)
                {
                    continue;
                }
                ArgumentList node = nodes.Add(record.Value);
                node.SetHidden(record.IsHidden);
                node.SetFormat(record.NumberFormat);
                if (record.Kind == CellKind5.Total)
                {
                    node.SetLabel(record.Label);
                }
                // A non-zero FormatIndex replaces the NumberFormat set just above with the
                // workbook's resolved format.
                if (record.FormatIndex != 0)
                {
                    node.SetFormat(context.GetWorkbook().GetFormats().Resolve(record.FormatIndex));
                }
            }
            // The check is on the whole list, so nodes already present from earlier calls count as
            // well.
            hasNodes = !(nodes.Count == 0);
            if (!hasNodes)
            {
                // A hidden node with an empty-string value is added so the list is never left
                // empty.
                ArgumentList placeholder = nodes.Add((object)"");
                placeholder.SetHidden(true);
            }
            return null;
        }
        int count = records.Count;
        // In this path each entry of records is itself a list holding one level's records, indexed
        // by row.
        ArrayList[] levels = new ArrayList[count];
        ArrayList[] result = new ArrayList[count];
        for (int index = 0; index < result.Length; index++)
        {
            levels[index] = (ArrayList)records[index];
            result[index] = new ArrayList();
        }
        levels[count - 1] = (ArrayList)records[count - 1];
        // The row count comes from the first level, so every level list must have at least that
        // many entries.
        int rowCount = levels[0].Count;
        for (int row = 0; row < rowCount; row++)
        {
            bool started = false;
            for (int level = 0; level < levels.Length; level++)
            {
                CellRecord2 record = (CellRecord2)levels[level][row];
                if (!record.IsVisible)
                {
                    continue;
                }
                // After the first row, leading blank values (null or "") in non-last levels are
                // skipped until a non-blank one starts the row. This way repeated outer values do
                // not create new parents and deeper nodes attach to the previous parent. The last
                // level is always written.
                if (row != 0 && !started && level != levels.Length - 1)
                {
                    if (record.Value == null)
                    {
                        continue;
                    }
                    if (record.Value is string && (string)record.Value == "")
                    {
                        continue;
                    }
                }
                started = true;
                ArgumentList node;
                if (level == 0)
                {
                    node = nodes.Add(record.Value);
                }
                else
                {
                    ArrayList parentLevel = result[level - 1];
                    // A deeper node becomes a child of the most recently created node at the level
                    // above, which can come from an earlier row.
                    ArgumentList parent = (ArgumentList)parentLevel[parentLevel.Count - 1];
                    node = parent.GetChildren().Add(record.Value);
                }
                node.SetHidden(record.IsHidden);
                node.SetFormat(record.NumberFormat);
                if (record.Kind == CellKind5.Total)
                {
                    node.SetLabel(record.Label);
                }
                if (record.FormatIndex != 0)
                {
                    node.SetFormat(context.GetWorkbook().GetFormats().Resolve(record.FormatIndex));
                }
                result[level].Add(node);
            }
        }
        return result;
    }

    void WriteConditionalFormats()
    {
        if (this.sheet.GetCells().Count == 0)
        {
            return;
        }
        bool rowsDone = false;
        bool columnsDone = false;
        bool rowResult = true;
        bool columnResult = true;
        // The rows side (non-empty cells) and the columns side (empty cells) are each processed at
        // most once. A cell with no comment value still marks its side as done, so later cells on
        // that side are ignored.
        foreach (RangeCell current in this.sheet.GetCells())
        {
            if (current.GetCommentValue() == null)
            {
                if (!current.IsEmptyCell())
                {
                    rowsDone = true;
                }
                else
                {
                    columnsDone = true;
                }
                continue;
            }
            if (!current.IsEmptyCell())
            {
                if (!rowsDone && !AttributeRules.IsExcluded(current.GetCellKind()))
                {
                    this.CollectRowGroups(false, current.GetCommentValue(), this.factory.GetNodeLists().GetRows(), ref rowResult);
                    rowsDone = true;
                }
            }
            else
            {
                if (!columnsDone && !AttributeRules.IsExcluded(current.GetCellKind()))
                {
                    this.CollectRowGroups(true, current.GetCommentValue(), this.factory.GetNodeLists().GetColumns(), ref columnResult);
                    columnsDone = true;
                }
            }
            // The loop stops as soon as both sides are done.
            if (columnsDone && rowsDone)
            {
                return;
            }
        }
    }

    private string ReadCellText(RangeCell cell)
    {
        if (cell.GetValue() == null)
        {
            return null;
        }
        // A string value is returned as the cell's value text; any other non-null value is cast to
        // a byte array and read as an encoded record stream.
        if (cell.GetValue() is string)
        {
            return cell.GetValueText();
        }
        bool hasFormula = false;
        BinaryStream stream = FormulaFactory.Create(cell.GetSheetContext(), cell.GetColumnTable());
        stream.Read((byte[])cell.GetValue());
        ArrayList arrayList = stream.Read(false, this.abna, ref hasFormula);
        // When the read sets hasFormula, the cell's stored formula text is returned instead of the
        // formatted records.
        if (hasFormula)
        {
            return cell.formulaText;
        }
        if (arrayList == null || arrayList.Count == 0)
        {
            return null;
        }
        string text = "";
        for (int i = 0; i < arrayList.Count; i++)
        {
            CellRecord2 record = (CellRecord2)arrayList[i];
            FormatResult formatted;
            // An empty NumberFormat is passed as a null format string, so the workbook formats
            // resolve the value without a format string.
            if (record.NumberFormat == "")
            {
                formatted = this.context.GetWorkbook().GetFormats().Resolve((string)null, record.Value, false);
            }
            else
            {
                formatted = this.context.GetWorkbook().GetFormats().Resolve(record.NumberFormat, record.Value, false);
            }
            text += formatted.GetText();
            if (i != arrayList.Count - 1)
            {
                // The separator goes between records but not after the last one. For example, two
                // records give first, separator, second.
                text += RecordTableEnumerator.Decode("", 13);
            }
        }
        return text;
    }
}
