/*
 * Copies workbook formatting and layout into the writer objects the factory supplies: named cell
 * styles with fonts and colors, sheet-level fill and font properties, drawing shapes positioned
 * within the chart's size, and row and column group trees built from range data sources. It also
 * turns a cell's stored data into display text. The methods share the workbook, factory, context
 * and includeHidden fields, and each method reads its own part of the workbook.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class CellStyleWriter : IDisposable
{
    /// <summary>
    /// For each tag entry, adds a style named after the entry to one new row writer, then applies
    /// its font, font color and value in that order.
    /// </summary>
    private void ApplyFillColors()
    {
        CellFormat5 tags = this.workbook.Tags();
        IRowWriter rowWriter = this.factory.CreateRowWriter();
        for (int i = 0; i < tags.GetEntries().Count; i++)
        {
            CellInfo info = tags.GetEntries().GetAt(i);
            TextBuffer buffer = rowWriter.GetStyles().Add(info.GetName());
            buffer.Apply(this.CreateFont(info.GetFont()));
            Color color = info.GetFont().GetColor();
            if (!color.IsEmpty)
            {
                Color fontColor = info.GetFont().GetColor();
                // A non-empty color whose alpha is zero is made opaque rather than applied as
                // transparent. ORing the ARGB with -16777216 (0xFF000000) sets only the alpha
                // byte, so 0x00336699 becomes 0xFF336699 and keeps its RGB.
                if (fontColor.A != 0)
                {
                    buffer.Apply(info.GetFont().GetColor());
                }
                else
                {
                    Color opaque = info.GetFont().GetColor();
                    buffer.Apply(Color.FromArgb(opaque.ToArgb() | -16777216));
                }
            }
            buffer.Apply(info.GetValue());
        }
    }

    private void WriteSheetProperties()
    {
        // Visibility is passed to the factory before the early return, so a hidden sheet still
        // records that it is hidden but writes no other properties.
        this.factory.SetVisible(this.workbook.IsShown());
        if (!this.workbook.IsShown())
        {
            return;
        }
        ColorReference shapes = this.workbook.Shapes();
        PropertyWriter writer = this.factory.CreatePropertyWriter();
        this.WriteFill(shapes.GetPattern(), writer.Fill());
        // Font and font color are written only when the shapes have a theme or an index other than
        // -1. Fill, shade, tint, alpha and the automatic flag are written in every case.
        if (shapes.GetTheme() != null || shapes.GetIndex() != -1)
        {
            writer.Write(this.CreateFont(shapes.GetFont()));
            Color color = shapes.GetFont().GetColor();
            if (!color.IsEmpty)
            {
                writer.Write(this.CreateColor(shapes.GetFont().GetColor()));
            }
        }
        writer.Fill(shapes.GetShade());
        writer.Write(shapes.GetTint());
        writer.WriteOption(shapes.GetAlpha());
        writer.WriteFlag(shapes.GetAutomatic());
    }

    /// <summary>
    /// Adds one shape per record to the area, skipping deleted and comment records. A null or empty
    /// range leaves the area unchanged.
    /// </summary>
    private void WriteEntries(SheetRenderer2 sheet, ChartArea area)
    {
        if (sheet.RowRangeField() == null)
        {
            return;
        }
        if (sheet.RowRangeField().Count == 0)
        {
            return;
        }
        foreach (RecordBase record in sheet.RowRangeValue())
        {
            if (record.IsDeleted() || record.GetKind() == RecordKind3.Comment)
            {
                continue;
            }
            // RecordHelper maps the record kind to a shape kind, then copies the record's
            // properties onto the new style.
            ShapeStyle style = area.GetShapes().Add(RecordHelper.GetShapeKind(record.GetKind()));
            RecordHelper.Apply(record, style);
        }
    }

    /// <summary>
    /// Works like WriteEntries, but also sets each shape's left, top, width and height from its
    /// anchor, scaled to the chart size.
    /// </summary>
    private void WriteDrawingAnchors(SheetRenderer2 sheet, ChartModel chart)
    {
        if (sheet.RowRangeField() == null)
        {
            return;
        }
        if (sheet.RowRangeField().Count == 0)
        {
            return;
        }
        // Margin inset applied on every side of the chart before positions are scaled.
        int margin = LayoutEngine2.InitialDepthLimit;
        foreach (RecordBase record in sheet.RowRangeValue())
        {
            if (record.IsDeleted() || record.GetKind() == RecordKind3.Comment)
            {
                continue;
            }
            ShapeStyle2 style = chart.GetShapes().Add(CacheHelper.GetShapeKind(record.GetKind()));
            CacheHelper.Apply(record, style);
            CellRange2 range = record.GetAnchor().GetRange();
            Rectangle anchor = Rectangle.Empty;
            // TwoCell anchors take their size from right minus left and bottom minus top. Relative
            // anchors scale right and bottom by 4000 over the chart size. Any other alignment
            // gives a zero-sized box at left and top.
            if (range.GetAlignment() == Alignment.TwoCell)
            {
                anchor = new Rectangle(range.GetLeft(), range.GetTop(), range.GetRight() - range.GetLeft(), range.GetBottom() - range.GetTop());
            }
            else if (range.GetAlignment() == Alignment.Relative)
            {
                anchor = new Rectangle(range.GetLeft(), range.GetTop(), (int)(4000f * range.GetRight() / chart.GetWidth()), (int)(4000f * range.GetBottom() / chart.GetHeight()));
            }
            else
            {
                anchor = new Rectangle(range.GetLeft(), range.GetTop(), 0, 0);
            }
            Rectangle bounds = Rectangle.Empty;
            // Usable area is the chart size minus both margins, clamped to zero so a small chart
            // gives zero-sized shapes instead of negative ones.
            int width = chart.GetWidth() - 2 * margin;
            int height = chart.GetHeight() - 2 * margin;
            if (width < 0)
            {
                width = 0;
            }
            if (height < 0)
            {
                height = 0;
            }
            // Anchor values are read as parts of 4000 of the usable area. Example: chart width
            // 1000 and margin 50 give width 900, so anchor Left 2000 maps to 2000*900/4000 = 450,
            // plus 50, giving X = 500.
            bounds.X = (int)(anchor.Left * width / 4000f) + margin;
            bounds.Y = (int)(anchor.Top * height / 4000f) + margin;
            bounds.Width = (int)(anchor.Width * width / 4000f);
            bounds.Height = (int)(anchor.Height * height / 4000f);
            style.SetLeft((float)bounds.X);
            style.SetTop((float)bounds.Y);
            style.SetWidth((float)bounds.Width);
            style.SetHeight((float)bounds.Height);
        }
    }

    /// <summary>
    /// Builds group nodes from a data source. It returns null when there are no rows or only one
    /// level. Otherwise it returns one list per level holding the nodes created at that level.
    /// hasItems becomes false only when a one-level source adds no nodes.
    /// </summary>
    private ArrayList[] BuildRowGroups(bool isColumn, RangeDataSource source, NodeList2 nodes, ref bool hasItems)
    {
        int depth = 1;
        bool withHeader = false;
        hasItems = true;
        // withHeader is true if any workbook cell on the same axis has a data source with a
        // header. It is passed on to GetRows.
        for (int i = 0; i < this.workbook.Cells().Count; i++)
        {
            RangeDataSource cell = this.workbook.Cells().GetItem(i).GetCell();
            if (this.workbook.Cells().GetItem(i).IsColumn() != isColumn)
            {
                continue;
            }
            if (cell != null && cell.HasHeader())
            {
                withHeader = true;
                break;
            }
        }
        // GetRows reports the number of levels through depth. Depth 1 means rows holds CellEntry
        // items directly.
        ArrayList rows = source.GetRows(withHeader, this.includeHidden, ref depth);
        if (rows == null)
        {
            return null;
        }
        if (rows.Count == 0)
        {
            return null;
        }
        if (depth == 1)
        {
            for (int i = 0; i < rows.Count; i++)
            {
                CellEntry entry = (CellEntry)rows[i];
                // When the workbook is right aligned, hidden entries are left out of the flat
                // list.
                if (this.workbook.IsRightAligned() && !entry.Visible)
                {
                    continue;
                }
                DepthCounter node = nodes.Add(entry.Value);
                node.SetCollapsed(entry.Collapsed);
                node.Apply(entry.FormatCode);
                if (entry.Kind == ValueKind5.Formula)
                {
                    node.SetFormula(entry.Formula);
                }
                if (entry.StyleIndex != 0)
                {
                    node.Apply(this.context.GetWorkbook().GetFormats().Resolve(entry.StyleIndex));
                }
            }
            hasItems = nodes.Count != 0;
            // An empty result still gets one collapsed node with an empty string value, so the
            // collection is never left empty.
            if (!hasItems)
            {
                DepthCounter emptyNode = nodes.Add((object)"");
                emptyNode.SetCollapsed(true);
            }
            return null;
        }
        // For several levels, rows holds one ArrayList per level, each indexed by the same column
        // positions. The column count is taken from the first level.
        int levelCount = rows.Count;
        ArrayList[] levels = new ArrayList[levelCount];
        ArrayList[] groups = new ArrayList[levelCount];
        for (int i = 0; i < groups.Length; i++)
        {
            levels[i] = (ArrayList)rows[i];
            groups[i] = new ArrayList();
        }
        levels[levelCount - 1] = (ArrayList)rows[levelCount - 1];
        int columnCount = levels[0].Count;
        for (int column = 0; column < columnCount; column++)
        {
            // started records whether this column has already placed a node at some level.
            bool started = false;
            for (int level = 0; level < levels.Length; level++)
            {
                CellEntry entry = (CellEntry)levels[level][column];
                if (!entry.Visible)
                {
                    continue;
                }
                // In columns after the first, leading null or empty values above the last level
                // are skipped. The column then nests under earlier columns' nodes. Example: if
                // column 1 holds "" then "B", level 0 is skipped and "B" becomes a child of the
                // level-0 node created by column 0.
                if (column != 0 && !started && level != levels.Length - 1)
                {
                    if (entry.Value == null)
                    {
                        continue;
                    }
                    if (entry.Value is string && (string)entry.Value == "")
                    {
                        continue;
                    }
                }
                started = true;
                DepthCounter node;
                if (level != 0)
                {
                    // The parent is the most recently added node one level up, which can come from
                    // an earlier column.
                    ArrayList parents = groups[level - 1];
                    DepthCounter parent = (DepthCounter)parents[parents.Count - 1];
                    node = parent.GetChildren().Add(entry.Value);
                }
                else
                {
                    node = nodes.Add(entry.Value);
                }
                node.SetCollapsed(entry.Collapsed);
                node.Apply(entry.FormatCode);
                if (entry.Kind == ValueKind5.Formula)
                {
                    node.SetFormula(entry.Formula);
                }
                if (entry.StyleIndex != 0)
                {
                    node.Apply(this.context.GetWorkbook().GetFormats().Resolve(entry.StyleIndex));
                }
                groups[level].Add(node);
            }
        }
        return groups;
    }

    /// <summary>
    /// Builds row groups from the first eligible row cell and column groups from the first eligible
    /// column cell. A cell without a group source marks its axis as done, so later cells on that
    /// axis are ignored. Excluded group keys are passed over, and the loop stops once both axes are
    /// done.
    /// </summary>
    private void WriteSheetContents()
    {
        if (this.workbook.Cells().Count == 0)
        {
            return;
        }
        bool rowsDone = false;
        bool columnsDone = false;
        bool rowItems = true;
        bool columnItems = true;
        foreach (CellValue2 cell in this.workbook.Cells())
        {
            if (cell.GetGroupSource() == null)
            {
                if (!cell.IsColumn())
                {
                    rowsDone = true;
                }
                else
                {
                    columnsDone = true;
                }
                continue;
            }
            if (!cell.IsColumn())
            {
                if (!rowsDone && !ColorGroup.IsExcluded(cell.GetGroupKey()))
                {
                    this.BuildRowGroups(false, cell.GetGroupSource(), this.factory.GetGroups().GetRowGroups(), ref rowItems);
                    rowsDone = true;
                }
            }
            else if (!columnsDone && !ColorGroup.IsExcluded(cell.GetGroupKey()))
            {
                this.BuildRowGroups(true, cell.GetGroupSource(), this.factory.GetGroups().GetColumnGroups(), ref columnItems);
                columnsDone = true;
            }
            if (columnsDone && rowsDone)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Returns null when there is no data and the display text for string data. Other data is
    /// loaded as bytes into a data source, and the formatted text of each entry is concatenated.
    /// </summary>
    private string GetCellText(CellValue2 cell)
    {
        if (cell.GetData() == null)
        {
            return null;
        }
        if (cell.GetData() is string)
        {
            return cell.GetDisplayText();
        }
        bool useText = false;
        RangeDataSource source = WriterFactory.Create(cell.GetSourceKind(), cell.GetFormat());
        source.Load((byte[])cell.GetData());
        ArrayList entries = source.GetRows(false, this.includeHidden, ref useText);
        // When GetRows sets the flag, the cell's stored text field is returned instead of
        // formatted entries.
        if (useText)
        {
            return cell.text;
        }
        if (entries == null)
        {
            return null;
        }
        if (entries.Count == 0)
        {
            return null;
        }
        string text = "";
        for (int i = 0; i < entries.Count; i++)
        {
            CellEntry entry = (CellEntry)entries[i];
            CellWriter writer;
            // An empty format code is passed to Resolve as null rather than as an empty string.
            if (entry.FormatCode == "")
            {
                writer = this.context.GetWorkbook().GetFormats().Resolve((string)null, entry.Value, false);
            }
            else
            {
                writer = this.context.GetWorkbook().GetFormats().Resolve(entry.FormatCode, entry.Value, false);
            }
            text += writer.GetText();
            if (i != entries.Count - 1)
            {
                text += "";
            }
        }
        return text;
    }
}
