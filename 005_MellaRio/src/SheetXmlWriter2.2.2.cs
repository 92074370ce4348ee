/*
 * Writes a sheet's view section as nested XML elements through a single XmlTextWriter.
 * WriteSheetViews opens the outer element, clears the sheet's modification flags when it reports
 * itself calculated, and writes the anchor. It then walks the record list and sends each record to
 * the first per-kind writer whose test matches. Each of those writers opens its own element, emits
 * every cell whose tag is that exact record instance, and finishes with the shared object body.
 * RenderFlags gathers state from every record so that node pairs, the root, extra content and the
 * extension can be written after the loop, inside the same outer element.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
    private void WriteSheetViews(XmlTextWriter writer)
    {
        // This element stays open for the whole method and is closed only by the final
        // WriteEndElement, so every element written below, including anchor, records, nodes and
        // extension, nests inside it.
        writer.WriteStartElement(RecordTableEnumerator.b("", 1), null);

        // The calculated state and all five modified flags are cleared before anything is written,
        // so they stay cleared even if a later write throws.
        if (sheetContext.GetSheet().IsCalculated())
        {
            sheetContext.SetCalculated(false, false);
            sheetContext.GetSheet().SetFormulaModified(false);
            sheetContext.GetSheet().SetEmptyModified(false);
            sheetContext.GetSheet().SetSstModified(false);
            sheetContext.GetSheet().SetDataModified(false);
            sheetContext.GetSheet().SetNameModified(false);
        }

        // The mask test passes unless both bits 8 and 16 are set: options 8 gives 8 != 24, true;
        // options 24 or 31 gives 24, false. All three sheet option checks must also hold, and
        // evaluation stops at the first false.
        bool allOptions = (sheetContext.GetOptions() & 24) != 24
            && sheetContext.GetSheet().HasOptionA()
            && sheetContext.GetSheet().HasOptionB()
            && sheetContext.GetSheet().HasOptionC();

        this.WriteAnchor(writer, sheetContext.GetSheet(), RecordTableEnumerator.b("", 1), false, allOptions, sheetContext.GetSheet().GetAnchorFlag());

        // Every record is registered, including those that match no branch below and write no
        // element, so the node decisions after the loop depend on the whole record list.
        RenderFlags flags = new RenderFlags();
        CellRecordList records = sheetContext.GetRecords();
        for (int index = 0; index < records.Count; index++)
        {
            DrawingObject drawingObject = records.GetItem(index);
            RecordKind kind = drawingObject.ObjectKind();

            // The tests are tried in order and only the first match writes, so a kind accepted by
            // more than one predicate is handled only by the earliest. Moving a branch can change
            // the output for such kinds.
            if (AttributeRules.IsFormulaKind(kind) || AttributeRules.IsFormulaVariant(kind))
                this.WriteFormulaElement(writer, drawingObject);
            else if (AttributeRules.IsGroupedKind(kind))
                WriteGroupedItems(writer, drawingObject);
            else if (kind == RecordKind.SpinValue || kind == RecordKind.SliderValue || kind == RecordKind.ScrollValue || kind == RecordKind.CounterValue)
                WriteSignedValue(writer, drawingObject);
            else if (kind == RecordKind.RangeEnd || kind == RecordKind.RangeStart)
                WriteRangeElement(writer, drawingObject);
            else if (AttributeRules.IsValidationKind(kind))
                WriteDataValidations(writer, drawingObject);
            else if (AttributeRules.IsTextRunKind(kind))
                WriteTextRuns(writer, drawingObject);
            else if (AttributeRules.IsSeriesKind(kind))
                WriteSeries(writer, drawingObject);
            else if (ValueFormatter.IsNumberFormatKind(kind))
                WriteNumberFormats(writer, drawingObject);
            else if (AttributeRules.IsColorKind(kind))
                WriteColorElements(writer, drawingObject);
            else if (AttributeRules.IsBorderKind(kind))
                WriteCellBorders(writer, drawingObject);
            else if (AttributeRules.IsFontKind(kind))
                WriteFontElements(writer, drawingObject);

            flags.Register(drawingObject);
        }

        // FirstMerged is tested before HasFirst, so a merged first group writes two pairs with
        // true in both directions and skips the single-node form. The second group is written
        // fourth node first, the reverse of the first group's order.
        if (flags.HasAny)
        {
            if (flags.FirstMerged)
            {
                this.WriteCellNodePair(writer, sheetContext.GetFirstNode(), sheetContext.GetSecondNode(), flags.FirstFlagA, flags.FirstFlagB, true);
                this.WriteCellNodePair(writer, sheetContext.GetSecondNode(), sheetContext.GetFirstNode(), flags.FirstFlagA, flags.FirstFlagB, true);
            }
            else if (flags.HasFirst)
            {
                this.WriteCellNode(writer, sheetContext.GetFirstNode(), sheetContext.GetSecondNode(), flags.FirstFlagA, flags.FirstFlagB);
                this.WriteCellNodePair(writer, sheetContext.GetSecondNode(), sheetContext.GetFirstNode(), flags.FirstFlagA, flags.FirstFlagB, false);
            }

            if (flags.HasSecond)
            {
                if (flags.SecondMerged)
                {
                    this.WriteCellNodePair(writer, sheetContext.GetFourthNode(), sheetContext.GetThirdNode(), flags.SecondFlagA, flags.SecondFlagB, true);
                    this.WriteCellNodePair(writer, sheetContext.GetThirdNode(), sheetContext.GetFourthNode(), flags.SecondFlagA, flags.SecondFlagB, true);
                }
                else
                {
                    this.WriteCellNode(writer, sheetContext.GetFourthNode(), sheetContext.GetThirdNode(), flags.SecondFlagA, flags.SecondFlagB);
                    this.WriteCellNodePair(writer, sheetContext.GetThirdNode(), sheetContext.GetFourthNode(), flags.SecondFlagA, flags.SecondFlagB, false);
                }
            }

            if (flags.HasRoot)
                WriteRoot(writer);
        }

        // Extra content comes after all node output, and the extension is written on every call,
        // just before the outer element closes.
        if (sheetContext.HasExtraContent())
            this.WriteExtraContent(writer);

        this.WriteExtension(writer, sheetContext.GetSheet().GetExtension());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element for a record. Its cells come first, then an optional comment block when
    /// the record is enabled, then an optional block holding margin, style and override when the
    /// record is visible, and finally the object body.
    /// </summary>
    private void WriteCellBorders(XmlTextWriter writer, DrawingObject drawingObject)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 0), null);

        CellCollection cells = sheetContext.GetCells();
        // Each call scans the whole cell collection, so total work grows with records times cells.
        // ReferenceEquals matches only cells tagged with this exact instance, even when another
        // object compares equal. The index passed is the cell's position in the collection.
        for (int index = 0; index < cells.Count; index++)
        {
            RangeCell cell = cells.GetCell(index);
            if (ReferenceEquals(cell.GetTag(), drawingObject))
                this.WriteNode(writer, cell, index);
        }

        if (drawingObject.IsEnabled())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 0), null);
            this.WriteCommentInfo(writer, drawingObject.CommentCollection());
            writer.WriteEndElement();
        }

        if (drawingObject.IsVisible())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 0), null);
            // A margin of 150 is treated as the default and left out. Any other value, such as
            // 120, is written through FormatInt.
            if (drawingObject.LeftMargin() != 150)
                WriteAttribute(writer, RecordTableEnumerator.b("", 0), ValueFormatter.FormatInt(drawingObject.LeftMargin()));

            // Style and override use the same helper on different CellBorderInfo sources, each
            // inside its own child element, with style always written first.
            writer.WriteStartElement(RecordTableEnumerator.b("", 0), null);
            CellBorderInfo borderInfo = drawingObject.FormatStyle();
            this.WriteBorderStyle(writer, borderInfo.GetEntries());
            writer.WriteEndElement();

            writer.WriteStartElement(RecordTableEnumerator.b("", 0), null);
            borderInfo = drawingObject.FormatOverride();
            this.WriteBorderStyle(writer, borderInfo.GetEntries());
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        this.WriteObjectBody(writer, drawingObject);
        writer.WriteEndElement();
    }

    private void WriteColorElements(XmlTextWriter writer, DrawingObject drawingObject)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 0), null);

        CellCollection cells = sheetContext.GetCells();
        for (int index = 0; index < cells.Count; index++)
        {
            RangeCell cell = cells.GetCell(index);
            if (ReferenceEquals(cell.GetTag(), drawingObject))
                this.WriteNode(writer, cell, index);
        }

        // Spacing of 100 is omitted as the default. The hidden and absolute-anchor markers are
        // written only when true, so an absent marker stands for false.
        if (drawingObject.Spacing() != 100)
            WriteAttribute(writer, RecordTableEnumerator.b("", 0), ValueFormatter.FormatInt(drawingObject.Spacing()));

        if (drawingObject.IsHidden())
            WriteAttribute(writer, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));

        if (drawingObject.Anchor() == AnchorPosition.Absolute)
            WriteAttribute(writer, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));

        this.WriteObjectBody(writer, drawingObject);
        writer.WriteEndElement();
    }

    /// <summary>
    /// FontHeader and FontBody take the first branch and every other font kind takes the second.
    /// The extra attribute is written only for FontFooter and FontBody, so FontBody gets both.
    /// </summary>
    private void WriteFontElements(XmlTextWriter writer, DrawingObject drawingObject)
    {
        RecordKind kind = drawingObject.ObjectKind();

        if (kind == RecordKind.FontHeader || kind == RecordKind.FontBody)
            writer.WriteStartElement(RecordTableEnumerator.b("", 4), null);
        else
            writer.WriteStartElement(RecordTableEnumerator.b("", 4), null);

        if (kind == RecordKind.FontFooter || kind == RecordKind.FontBody)
            WriteAttribute(writer, RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));

        CellCollection cells = sheetContext.GetCells();
        for (int index = 0; index < cells.Count; index++)
        {
            RangeCell cell = cells.GetCell(index);
            if (ReferenceEquals(cell.GetTag(), drawingObject))
                this.WriteNode(writer, cell, index);
        }

        this.WriteObjectBody(writer, drawingObject);
        writer.WriteEndElement();
    }

    private void WriteTextRuns(XmlTextWriter writer, DrawingObject drawingObject)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 13), null);
        // The name attribute comes from the record kind through ValueFormatter, and the state
        // attribute picks one of two strings depending on IsDirty. Both are written before any
        // cells.
        string kindName = ValueFormatter.GetTextRunName(drawingObject.ObjectKind());
        WriteAttribute(writer, RecordTableEnumerator.b("", 13), kindName);

        string state = drawingObject.IsDirty()
            ? RecordTableEnumerator.b("", 13)
            : RecordTableEnumerator.b("", 13);
        WriteAttribute(writer, RecordTableEnumerator.b("", 13), state);

        CellCollection cells = sheetContext.GetCells();
        for (int index = 0; index < cells.Count; index++)
        {
            RangeCell cell = cells.GetCell(index);
            if (ReferenceEquals(cell.GetTag(), drawingObject))
                this.WriteNode(writer, cell, index);
        }

        this.WriteObjectBody(writer, drawingObject);
        writer.WriteEndElement();
    }

    private void WriteNumberFormats(XmlTextWriter writer, DrawingObject drawingObject)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 7), null);
        // Follows the same order as text runs: kind name, dirty state, matching cells, then body.
        // The only differences are the ValueFormatter name lookup and the element string.
        string kindName = ValueFormatter.GetNumberFormatName(drawingObject.ObjectKind());
        WriteAttribute(writer, RecordTableEnumerator.b("", 7), kindName);

        string state = drawingObject.IsDirty()
            ? RecordTableEnumerator.b("", 7)
            : RecordTableEnumerator.b("", 7);
        WriteAttribute(writer, RecordTableEnumerator.b("", 7), state);

        CellCollection cells = sheetContext.GetCells();
        for (int index = 0; index < cells.Count; index++)
        {
            RangeCell cell = cells.GetCell(index);
            if (ReferenceEquals(cell.GetTag(), drawingObject))
                this.WriteNode(writer, cell, index);
        }

        this.WriteObjectBody(writer, drawingObject);
        writer.WriteEndElement();
    }

    private void WriteDataValidations(XmlTextWriter writer, DrawingObject drawingObject)
    {
        // The container test is computed once and reused twice: to choose the element and to
        // decide whether the default-margin attribute is considered.
        bool isContainer = AttributeRules.IsContainerKind(drawingObject.ObjectKind());

        if (isContainer)
            writer.WriteStartElement(RecordTableEnumerator.b("", 2), null);
        else
            writer.WriteStartElement(RecordTableEnumerator.b("", 2), null);

        string kindName = ValueFormatter.GetValidationName(drawingObject.ObjectKind());
        WriteAttribute(writer, RecordTableEnumerator.b("", 2), kindName);

        string state = drawingObject.IsDirty()
            ? RecordTableEnumerator.b("", 2)
            : RecordTableEnumerator.b("", 2);
        WriteAttribute(writer, RecordTableEnumerator.b("", 2), state);

        CellCollection cells = sheetContext.GetCells();
        for (int index = 0; index < cells.Count; index++)
        {
            RangeCell cell = cells.GetCell(index);
            if (ReferenceEquals(cell.GetTag(), drawingObject))
                this.WriteNode(writer, cell, index);
        }

        // Locked records get a nested block holding their shape collection, written after the
        // matching cells.
        if (drawingObject.IsLocked())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 2), null);
            this.WriteShapes(writer, drawingObject.ShapeCollection());
            writer.WriteEndElement();
        }

        // The margin comes from sheetContext, not from the record, so every container record on
        // the sheet writes the same value. It is written only when it differs from 150.
        if (isContainer && sheetContext.GetDefaultMargin() != 150)
            WriteAttribute(writer, RecordTableEnumerator.b("", 2), ValueFormatter.FormatInt(sheetContext.GetDefaultMargin()));

        this.WriteObjectBody(writer, drawingObject);
        writer.WriteEndElement();
    }
}
