/*
 * Copies a sheet's settings into the exporter's output objects and turns stored values into
 * display text. WriteCells fills a fresh value buffer from the sheet scope. WriteItems and
 * WriteLayout copy shapes into a context or a layout; WriteLayout also maps anchor coordinates
 * from a 0 to 4000 grid onto pixel bounds inside a margin. ReadAll hands item data from at most
 * one row field and one column field to BuildGroups, which fills a GroupBuilder either as a flat
 * list or as a tree. The methods share the sheet, writer, colorPalette and hasTextValue fields.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class EmfImageExporter : IDisposable
{
    private void WriteCells()
    {
        // The writer's content flag is set before the early return, so an empty sheet is still
        // recorded as having no content.
        writer.SetHasContent(sheet.HasContent());

        if (!sheet.HasContent())
            return;

        ElementScope scope = sheet.GetScope();
        ValueBuffer buffer = writer.CreateBuffer();
        CopyFormatting(scope.GetFormat(), buffer.GetFormat());

        // A font is applied when an explicit font exists or the font index is not -1; both the
        // font and its colour are read from the resolved font.
        if (scope.GetFont() != null || scope.GetFontIndex() != -1)
        {
            buffer.SetFont(CreateFont(scope.GetResolvedFont()));
            Color fontColor = scope.GetResolvedFont().GetColor();

            // An empty colour leaves the buffer's colour unset instead of writing a blank value.
            if (!fontColor.IsEmpty)
                buffer.SetColor(ToOpaqueColor(scope.GetResolvedFont().GetColor()));
        }

        buffer.SetHorizontalAlignment(scope.GetHorizontalAlignment());
        buffer.SetVerticalAlignment(scope.GetVerticalAlignment());
        buffer.SetWrapText(scope.GetWrapText());
        buffer.SetRotation(scope.GetRotation());
    }

    private void WriteItems(Workbook5 workbook, LayoutContext context)
    {
        // A missing or empty shape collection means nothing is added to the context.
        if (workbook.GetShapeCollection() == null || workbook.GetShapeCollection().Count == 0)
            return;

        foreach (ShapeObject shape in workbook.GetShapes())
        {
            // Protected shapes and comment shapes are skipped, so they never reach the output.
            if (shape.GetProtected() || shape.GetKind() == FormatKind2.Comment)
                continue;

            ShapeData shapeData = context.GetShapes().Add(ExtendedReader.GetShapeType(shape.GetKind()));
            ExtendedReader.CopyShape(shape, shapeData);
        }
    }

    private void WriteLayout(Workbook5 workbook, Layout2 layout)
    {
        if (workbook.GetShapeCollection() == null || workbook.GetShapeCollection().Count == 0)
            return;

        // The margin is taken once and applies to all four sides of every shape.
        int margin = Defaults.Margin;

        foreach (ShapeObject shape in workbook.GetShapes())
        {
            if (shape.GetProtected() || shape.GetKind() == FormatKind2.Comment)
                continue;

            ShapeProperties properties = layout.GetShapes().Add(BitmapExporter.GetShapeType(shape.GetKind()));
            BitmapExporter.CopyShape(shape, properties);
            CellState anchor = shape.GetAnchor().GetState();
            Rectangle bounds = Rectangle.Empty;

            // For a two-cell anchor, right and bottom are edges on the 0 to 4000 grid, so the size
            // is their difference from left and top.
            if (anchor.GetAnchorKind() == NodeKind3.TwoCell)
            {
                bounds = new Rectangle(anchor.GetLeft(), anchor.GetTop(), anchor.GetRight() - anchor.GetLeft(), anchor.GetBottom() - anchor.GetTop());
            }
            else if (anchor.GetAnchorKind() == NodeKind3.Absolute)
            {
                // For an absolute anchor, right and bottom are scaled into grid units against the
                // layout size: right 500 on a layout 2000 wide gives a grid width of 1000.
                bounds = new Rectangle(anchor.GetLeft(), anchor.GetTop(), (int)(4000f * anchor.GetRight() / layout.GetWidth()), (int)(4000f * anchor.GetBottom() / layout.GetHeight()));
            }
            else
            {
                // Any other anchor kind keeps only its position and gets a zero size.
                bounds = new Rectangle(anchor.GetLeft(), anchor.GetTop(), 0, 0);
            }

            Rectangle target = Rectangle.Empty;
            // The drawable area excludes the margin on both sides and is clamped to zero, so the
            // computed sizes are never negative.
            int width = layout.GetWidth() - 2 * margin;
            int height = layout.GetHeight() - 2 * margin;

            if (width < 0)
                width = 0;

            if (height < 0)
                height = 0;

            // A grid value maps linearly onto the drawable area: left 1000 with width 800 gives
            // 1000 * 800 / 4000 = 200, plus the margin.
            target.X = (int)(bounds.Left * width / 4000f) + margin;
            target.Y = (int)(bounds.Top * height / 4000f) + margin;
            target.Width = (int)(bounds.Width * width / 4000f);
            target.Height = (int)(bounds.Height * height / 4000f);

            properties.SetLeft((float)target.X);
            properties.SetTop((float)target.Y);
            properties.SetWidth((float)target.Width);
            properties.SetHeight((float)target.Height);
        }
    }

    /// <summary>
    /// Returns one item list per level in tree mode and null otherwise. hasItems becomes false only
    /// when flat mode adds no items.
    /// </summary>
    private ArrayList[] BuildGroups(bool isColumn, DataCompressor compressor, GroupBuilder groups, ref bool hasItems)
    {
        int layoutMode = 1;
        bool hasData = false;
        hasItems = true;

        // This only checks whether any field on the requested axis has cached data; the first
        // match is enough to set hasData.
        for (int i = 0; i < sheet.GetFields().Count; i++)
        {
            DataCompressor fieldData = sheet.GetFields().Get(i).GetCacheData();

            if (sheet.GetFields().Get(i).IsColumnField() != isColumn)
                continue;

            if (fieldData == null || !fieldData.HasData())
                continue;

            hasData = true;
            break;
        }

        // ReadEntries may change layoutMode; a value of 1 selects the flat list handled below.
        ArrayList entries = compressor.ReadEntries(hasData, hasTextValue, ref layoutMode);

        if (entries == null || entries.Count == 0)
            return null;

        if (layoutMode == 1)
        {
            for (int i = 0; i < entries.Count; i++)
            {
                CellEntry entry = (CellEntry)entries[i];

                // Entries that are not visible are dropped only when the sheet shows visible items
                // only.
                if (sheet.ShowVisibleItemsOnly() && !entry.IsVisible)
                    continue;

                RowItem item = groups.Add(entry.Value);
                item.SetSelected(entry.IsSelected);
                item.SetFormat(entry.FormatString);

                if (entry.Kind == ValueKind4.Date)
                    item.SetDateValue(entry.DateValue);

                // A nonzero format index replaces FormatString with the workbook's number format
                // for that index.
                if (entry.FormatIndex != 0)
                    item.SetFormat(colorPalette.GetBook().GetNumberFormats().GetFormatString(entry.FormatIndex));
            }

            hasItems = groups.Count != 0;

            // When nothing was added, one selected item with an empty value is added so the group
            // still holds an entry.
            if (!hasItems)
            {
                RowItem emptyItem = groups.Add((object)"");
                emptyItem.SetSelected(true);
            }

            return null;
        }

        // In tree mode, each entry is itself a list holding one level's values, and each level is
        // read with the row count of the first level.
        int columnCount = entries.Count;
        ArrayList[] columns = new ArrayList[columnCount];
        ArrayList[] result = new ArrayList[columnCount];

        for (int i = 0; i < result.Length; i++)
        {
            columns[i] = (ArrayList)entries[i];
            result[i] = new ArrayList();
        }

        columns[columnCount - 1] = (ArrayList)entries[columnCount - 1];
        int rowCount = columns[0].Count;

        // Each row walks the levels from left to right. Level 0 adds a top-level item, and each
        // deeper level adds a child to the item most recently added one level up.
        for (int row = 0; row < rowCount; row++)
        {
            bool started = false;

            for (int column = 0; column < columns.Length; column++)
            {
                CellEntry entry = (CellEntry)columns[column][row];

                if (!entry.IsVisible)
                    continue;

                // After the first row, leading blank values are skipped until a value is placed;
                // the last level is never skipped this way. For example, a row of "", "", "x"
                // attaches x under the parents from an earlier row.
                if (row != 0 && !started && column != columns.Length - 1
                    && (entry.Value == null || (entry.Value is string && (string)entry.Value == "")))
                    continue;

                started = true;
                RowItem item;

                if (column == 0)
                {
                    item = groups.Add(entry.Value);
                }
                else
                {
                    ArrayList parentItems = result[column - 1];
                    RowItem parent = (RowItem)parentItems[parentItems.Count - 1];
                    item = parent.GetChildren().Add(entry.Value);
                }

                item.SetSelected(entry.IsSelected);
                item.SetFormat(entry.FormatString);

                if (entry.Kind == ValueKind4.Date)
                    item.SetDateValue(entry.DateValue);

                if (entry.FormatIndex != 0)
                    item.SetFormat(colorPalette.GetBook().GetNumberFormats().GetFormatString(entry.FormatIndex));

                // Recording the item here makes it the parent for the next level in later steps.
                result[column].Add(item);
            }
        }

        return result;
    }

    private void ReadAll()
    {
        if (sheet.GetFields().Count == 0)
            return;

        // An axis counts as done once a field on it has been built or has no item data. Fields
        // that come later on a done axis are ignored.
        bool rowsDone = false;
        bool columnsDone = false;
        bool rowsHaveItems = true;
        bool columnsHaveItems = true;

        foreach (PivotFieldItem field in sheet.GetFields())
        {
            if (field.GetItemData() == null)
            {
                if (field.IsColumnField())
                    columnsDone = true;
                else
                    rowsDone = true;

                continue;
            }

            if (field.IsColumnField())
            {
                // A hidden field does not mark its axis done, so a later field on the same axis
                // can still be used.
                if (!columnsDone && !FlagHelper.IsHidden(field.GetFlags()))
                {
                    // The array that BuildGroups returns is discarded; only its changes to the
                    // writer's groups and to the ref flag are kept.
                    BuildGroups(true, field.GetItemData(), writer.GetGroups().GetColumnGroups(), ref columnsHaveItems);
                    columnsDone = true;
                }
            }
            else if (!rowsDone && !FlagHelper.IsHidden(field.GetFlags()))
            {
                BuildGroups(false, field.GetItemData(), writer.GetGroups().GetRowGroups(), ref rowsHaveItems);
                rowsDone = true;
            }

            // Stops scanning as soon as both axes are settled.
            if (columnsDone && rowsDone)
                return;
        }
    }

    private string FormatRecord(PivotFieldItem record)
    {
        // A null raw value gives null, and a string raw value gives the record's own text.
        if (record.GetRawValue() == null)
            return null;

        if (record.GetRawValue() is string)
            return record.GetText();

        bool useCachedText = false;
        // Other raw values are byte arrays, decoded by a compressor chosen by the record's kind
        // and version.
        DataCompressor compressor = CompressionFactory.Create(record.GetKind(), record.GetVersion());
        compressor.Load((byte[])record.GetRawValue());
        ArrayList entries = compressor.ReadEntries(false, hasTextValue, ref useCachedText);

        // When ReadEntries sets the flag, the record's cached text is used instead of the decoded
        // entries.
        if (useCachedText)
            return record.CachedText;

        if (entries == null || entries.Count == 0)
            return null;

        string text = "";

        for (int i = 0; i < entries.Count; i++)
        {
            CellEntry entry = (CellEntry)entries[i];
            CellData formatted;

            // An empty format string is passed to Format as null.
            if (entry.FormatString != null && entry.FormatString == "")
                formatted = colorPalette.GetBook().GetNumberFormats().Format((string)null, entry.Value, false);
            else
                formatted = colorPalette.GetBook().GetNumberFormats().Format(entry.FormatString, entry.Value, false);

            text += formatted.GetText();

            if (i != entries.Count - 1)
                text += "";
        }

        return text;
    }

    /// <summary>
    /// Dates and other values follow the same format lookup; dates are first converted through the
    /// workbook's 1904 date setting.
    /// </summary>
    private string GetDisplayText(CellEntry entry)
    {
        ValueKind4 kind = entry.Kind;

        if (kind == ValueKind4.Date)
        {
            if (entry.Value == null || entry.GetText() == "")
                return entry.GetText();

            double value = 0d;

            try
            {
                // This unboxing cast succeeds only for a boxed double, so any other stored type
                // falls back to the entry's text.
                value = (double)entry.Value;
            }
            catch
            {
                return entry.GetText();
            }

            string dateFormat = entry.FormatString;

            // The format index is consulted only when no format string is present.
            if ((dateFormat == null || dateFormat == "") && entry.FormatIndex != 0)
                dateFormat = colorPalette.GetBook().GetNumberFormats().GetFormatString(entry.FormatIndex);

            DateTime date = DateConverter.ToDateTime(value, sheet.GetWorkbook().GetSettings().GetOptions().IsDate1904());

            if (dateFormat != null && dateFormat == "")
                dateFormat = null;

            CellData formattedDate = colorPalette.GetBook().GetNumberFormats().Format(dateFormat, (object)date, false);
            return formattedDate.GetText();
        }

        // A null value or empty text returns the entry's own text without formatting.
        if (entry.Value == null || entry.GetText() == "")
            return entry.GetText();

        string format = entry.FormatString;

        if ((format == null || format == "") && entry.FormatIndex != 0)
            format = colorPalette.GetBook().GetNumberFormats().GetFormatString(entry.FormatIndex);

        if (format != null && format == "")
            format = null;

        CellData formatted = colorPalette.GetBook().GetNumberFormats().Format(format, entry.Value, false);
        return formatted.GetText();
    }
}
