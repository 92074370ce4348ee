/*
 * Copies an element's visible, non-comment shape items into either a buffered resource or a bitmap
 * surface, and the surface variant also maps each item's anchor from a 4000-unit coordinate space
 * into pixel bounds inside a padding margin. RefreshRows walks the sheet's groups and calls
 * CollectColumns at most once per orientation to fill the row or column label tree, either as a
 * flat list or as a nested hierarchy built level by level. The remaining methods turn cell records
 * into display text or numbers through the document's format settings, converting the value to a
 * date for one record kind.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class ExponentFormatter : IDisposable
{
    #region Methods

    /// <summary>
    /// Returns early when the shape collection is null or empty; otherwise each item that is
    /// neither hidden nor of the Comment kind adds one shape, whose type is mapped from the item's
    /// kind, and then gets the item's properties.
    /// </summary>
    private void ProcessItems(ElementDescriptor element, BufferedResource resource)
    {
        if (element.GetShapeCollection() == null)
            return;
        if (element.GetShapeCollection().Count == 0)
            return;

        // The enumerator is driven by hand and disposed in the finally block, so an enumerator
        // that implements IDisposable is released even if mapping or copying throws.
        IEnumerator enumerator = element.GetShapeItems().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ShapeItem item = (ShapeItem)enumerator.Current;
                if (item.IsHidden())
                    continue;
                if (item.GetKind() == ItemKind.Comment)
                    continue;

                ResourceShape shape = resource.GetShapes().Add(BufferedShapeMapper.ToShapeType(item.GetKind()));
                BufferedShapeMapper.CopyProperties(item, shape);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Uses the same item filter as ProcessItems, then sets the new shape's left, top, width and
    /// height from the item's anchor, scaled to the surface size.
    /// </summary>
    private void LayoutShapes(ElementDescriptor element, BitmapSurface surface)
    {
        if (element.GetShapeCollection() == null)
            return;
        if (element.GetShapeCollection().Count == 0)
            return;

        // The padding is applied on every side, so it is subtracted twice from each dimension
        // below and added once to each coordinate.
        int margin = LayoutDefaults.Padding;
        IEnumerator enumerator = element.GetShapeItems().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ShapeItem item = (ShapeItem)enumerator.Current;
                if (item.IsHidden())
                    continue;
                if (item.GetKind() == ItemKind.Comment)
                    continue;

                LineStyle shape = surface.GetShapes().Add(SurfaceShapeMapper.ToShapeType(item.GetKind()));
                SurfaceShapeMapper.CopyProperties(item, shape);

                ShapeAnchor anchor = item.GetFormat().GetAnchor();
                Rectangle bounds = Rectangle.Empty;
                // Corners anchors give the size as right minus left and bottom minus top. Extent
                // anchors treat right and bottom as pixel sizes and rescale them into 4000 units,
                // e.g. a right of 200 on an 800-wide surface becomes 4000 * 200 / 800 = 1000. Any
                // other anchor type gets zero size at its left and top.
                if (anchor.GetAnchorType() == AnchorType.Corners)
                {
                    bounds = new Rectangle(anchor.GetLeft(), anchor.GetTop(),
                        anchor.GetRight() - anchor.GetLeft(), anchor.GetBottom() - anchor.GetTop());
                }
                else if (anchor.GetAnchorType() == AnchorType.Extent)
                {
                    bounds = new Rectangle(anchor.GetLeft(), anchor.GetTop(),
                        (int)(4000f * anchor.GetRight() / surface.GetWidth()),
                        (int)(4000f * anchor.GetBottom() / surface.GetHeight()));
                }
                else
                {
                    bounds = new Rectangle(anchor.GetLeft(), anchor.GetTop(), 0, 0);
                }

                Rectangle target = Rectangle.Empty;
                // Clamping at zero means that on a surface smaller than twice the padding, every
                // shape collapses to zero size at the margin instead of getting negative
                // dimensions.
                int width = surface.GetWidth() - 2 * margin;
                int height = surface.GetHeight() - 2 * margin;
                if (width < 0)
                    width = 0;
                if (height < 0)
                    height = 0;

                // Worked example: width 800 and padding 10 leave 780; a left of 2000 gives 2000 *
                // 780 / 4000 = 390, plus 10 = 400. The product is computed as an int before the
                // float division, and the cast truncates toward zero.
                target.X = (int)(bounds.Left * width / 4000f) + margin;
                target.Y = (int)(bounds.Top * height / 4000f) + margin;
                target.Width = (int)(bounds.Width * width / 4000f);
                target.Height = (int)(bounds.Height * height / 4000f);

                shape.SetLeft((float)target.X);
                shape.SetTop((float)target.Y);
                shape.SetWidth((float)target.Width);
                shape.SetHeight((float)target.Height);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Sets hasNodes to true on entry, and only the flat layout can set it to false. Returns null
    /// when there are no records or the layout is flat, where nodes go straight into the tree; in
    /// the nested layout it returns, per level, the nodes created at that level.
    /// </summary>
    private ArrayList[] CollectColumns(bool columnGroup, BinaryRecordReader reader, LabelTree tree, ref bool hasNodes)
    {
        int layout = 1;
        bool hasHeader = false;
        hasNodes = true;

        // Searches only groups of the requested orientation; the first one whose header reader
        // reports a header row decides that records are read with a header.
        for (int index = 0; index < sheet.GetGroups().Count; index++)
        {
            BinaryRecordReader headerReader = sheet.GetGroups().GetItem(index).GetHeaderReader();
            if (sheet.GetGroups().GetItem(index).IsColumnGroup() != columnGroup)
                continue;
            if (headerReader == null || !headerReader.HasHeaderRow())
                continue;

            hasHeader = true;
            break;
        }

        // The reader may change layout through the ref argument; it starts at 1, which selects the
        // flat path below.
        ArrayList records = reader.ReadRecords(hasHeader, hasCaption, ref layout);
        if (records == null || records.Count == 0)
            return null;

        // Flat path: each record becomes a top-level node. Invisible records are dropped only when
        // the sheet is filtered.
        if (layout == 1)
        {
            for (int i = 0; i < records.Count; i++)
            {
                CellRecord record = (CellRecord)records[i];
                if (sheet.IsFiltered() && !record.IsVisible)
                    continue;

                LabelNode node = tree.AddNode(record.Value);
                node.SetIsBlank(record.IsBlank);
                node.SetFormat(record.FormatString);
                if (record.Kind == Alignment.Text2)
                    node.SetRichText(record.RichText);
                // A nonzero format index replaces the format string set just above.
                if (record.FormatIndex != 0)
                    node.SetFormat(document.GetSettings().GetFormats().GetFormatString(record.FormatIndex));
            }

            // When nothing was added, for example because every record was filtered out, a single
            // blank node with an empty string keeps the tree from being empty, and hasNodes
            // reports false to the caller.
            hasNodes = tree.Count != 0;
            if (!hasNodes)
            {
                LabelNode blank = tree.AddNode((object)"");
                blank.SetIsBlank(true);
            }
            return null;
        }

        // Nested path: each record is itself an ArrayList of cell records for one level, and every
        // level is indexed up to levels[0].Count, so each level needs at least that many entries.
        int count = records.Count;
        ArrayList[] levels = new ArrayList[count];
        ArrayList[] nodes = new ArrayList[count];
        for (int i = 0; i < nodes.Length; i++)
        {
            levels[i] = (ArrayList)records[i];
            nodes[i] = new ArrayList();
        }

        int itemCount = levels[0].Count;
        // Level 0 nodes go to the tree root; a deeper node attaches to the last node created one
        // level up, which may come from an earlier position when this position skipped that level.
        for (int position = 0; position < itemCount; position++)
        {
            bool started = false;
            for (int level = 0; level < levels.Length; level++)
            {
                CellRecord record = (CellRecord)levels[level][position];
                // Unlike the flat path, invisible records are skipped here whether or not the
                // sheet is filtered.
                if (!record.IsVisible)
                    continue;

                // From the second position on, leading null or empty-string values are skipped at
                // every level but the last, until the first value is found. Example with three
                // levels and values "", "B", "": level 0 is skipped, "B" goes under the last
                // level-0 node, and "" is still added under "B" because started is now true.
                if (position != 0 && !started && level != levels.Length - 1)
                {
                    if (record.Value == null)
                        continue;
                    if (record.Value is string && (string)record.Value == "")
                        continue;
                }
                started = true;

                LabelNode node;
                if (level == 0)
                {
                    node = tree.AddNode(record.Value);
                }
                else
                {
                    ArrayList parents = nodes[level - 1];
                    LabelNode parent = (LabelNode)parents[parents.Count - 1];
                    node = parent.GetChildren().AddNode(record.Value);
                }

                node.SetIsBlank(record.IsBlank);
                node.SetFormat(record.FormatString);
                if (record.Kind == Alignment.Text2)
                    node.SetRichText(record.RichText);
                if (record.FormatIndex != 0)
                    node.SetFormat(document.GetSettings().GetFormats().GetFormatString(record.FormatIndex));

                nodes[level].Add(node);
            }
        }

        return nodes;
    }

    /// <summary>
    /// A group with no reader marks its orientation as done, so later groups of that orientation
    /// are ignored. Otherwise the first group per orientation that has a reader and non-empty
    /// bounds fills the matching tree, and the loop returns once both orientations are done.
    /// </summary>
    private void RefreshRows()
    {
        if (sheet.GetGroups().Count == 0)
            return;

        bool rowsDone = false;
        bool columnsDone = false;
        bool rowNodes = true;
        bool columnNodes = true;

        IEnumerator enumerator = sheet.GetGroups().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ColorGroup group = (ColorGroup)enumerator.Current;
                if (group.GetReader() == null)
                {
                    if (group.IsColumnGroup())
                        columnsDone = true;
                    else
                        rowsDone = true;
                    continue;
                }

                if (group.IsColumnGroup())
                {
                    if (!columnsDone && !BoundsHelper.IsEmpty(group.GetBounds()))
                    {
                        CollectColumns(true, group.GetReader(), output.GetLayout().GetColumnTree(), ref columnNodes);
                        columnsDone = true;
                    }
                }
                else
                {
                    if (!rowsDone && !BoundsHelper.IsEmpty(group.GetBounds()))
                    {
                        CollectColumns(false, group.GetReader(), output.GetLayout().GetRowTree(), ref rowNodes);
                        rowsDone = true;
                    }
                }

                if (columnsDone && rowsDone)
                    return;
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// A null raw value yields null and a string raw value yields the group's text; any other raw
    /// value is cast to a byte array and read as records. If the reader sets the cached flag, the
    /// group's cached text is returned instead of the formatted records.
    /// </summary>
    private string GetCellText(ColorGroup group)
    {
        if (group.GetRawValue() == null)
            return null;
        if (group.GetRawValue() is string)
            return group.GetText();

        bool cached = false;
        BinaryRecordReader reader = ReaderFactory.Create(group.GetRecordType(), group.GetRecordLength());
        reader.Load((byte[])group.GetRawValue());
        ArrayList records = reader.ReadRecords(false, hasCaption, ref cached);
        if (cached)
            return group.CachedText;

        if (records == null || records.Count == 0)
            return null;

        string text = "";
        for (int i = 0; i < records.Count; i++)
        {
            CellRecord record = (CellRecord)records[i];
            StyleRef formatted;
            if (record.FormatString == null || record.FormatString != "")
                formatted = document.GetSettings().GetFormats().Format(record.FormatString, record.Value, false);
            else
                formatted = document.GetSettings().GetFormats().Format((string)null, record.Value, false);

            // Each record is formatted through the document's formats and the results are
            // concatenated in record order.
            text += formatted.GetText();
            if (i != records.Count - 1)
                text += "";
        }

        return text;
    }

    /// <summary>
    /// Records of the Text2 kind are treated as OLE Automation dates, using the workbook's 1904
    /// date setting; all other kinds are formatted as their raw value. Null values and empty
    /// display text return the display text unchanged.
    /// </summary>
    private string FormatValue(CellRecord record)
    {
        if (record.Kind == Alignment.Text2)
        {
            if (record.Value == null || record.GetDisplayText() == "")
                return record.GetDisplayText();

            double number = 0d;
            try
            {
                // An unboxing cast succeeds only for a boxed double; any other type throws and
                // falls back to the display text.
                number = (double)record.Value;
            }
            catch
            {
                return record.GetDisplayText();
            }

            string dateFormat = record.FormatString;
            // An explicit format string takes precedence, and the format index is consulted only
            // when that string is null or empty; an empty result is passed on as null.
            if ((dateFormat == null || dateFormat == "") && record.FormatIndex != 0)
                dateFormat = document.GetSettings().GetFormats().GetFormatString(record.FormatIndex);

            DateTime date = DateConverter.FromOADate(number,
                sheet.GetWorksheet().GetWorkbook().GetSettings().IsDate1904());
            if (dateFormat == "")
                dateFormat = null;

            StyleRef dateText = document.GetSettings().GetFormats().Format(dateFormat, (object)date, false);
            return dateText.GetText();
        }

        if (record.Value == null || record.GetDisplayText() == "")
            return record.GetDisplayText();

        string format = record.FormatString;
        if ((format == null || format == "") && record.FormatIndex != 0)
            format = document.GetSettings().GetFormats().GetFormatString(record.FormatIndex);
        if (format == "")
            format = null;

        StyleRef valueText = document.GetSettings().GetFormats().Format(format, record.Value, false);
        return valueText.GetText();
    }

    /// <summary>
    /// Returns false only for Error records and for Text2 or Blank records with empty display text;
    /// every other kind returns true. Only None2 and non-empty Text2 or Blank records read the
    /// value, and every other kind yields 0.
    /// </summary>
    private bool TryGetNumber(CellRecord record, out double number)
    {
        switch (record.Kind)
        {
            case Alignment.None2:
                try
                {
                    // A failed conversion yields 0 but still returns true.
                    number = Convert.ToDouble(record.Value);
                }
                catch
                {
                    number = 0d;
                }
                return true;
            case Alignment.Text2:
            case Alignment.Blank:
                if (record.GetDisplayText() != "")
                {
                    number = Convert.ToDouble(record.Value);
                    return true;
                }
                number = 0d;
                return false;
            case Alignment.Formula2:
            case Alignment.Number:
            case Alignment.Boolean:
                number = 0d;
                return true;
            case Alignment.Error:
                number = 0d;
                return false;
            default:
                number = 0d;
                return true;
        }
    }

    #endregion
}
