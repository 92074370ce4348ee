/*
 * Copies a sheet's cell, style, section, scale and body settings into the matching targets of
 * `factory` and of the per-element builders. The `WriteCell` overloads resolve each cell property
 * through a chain of fallbacks: a note at an index, then the cell's own peeked value, then its
 * drawing object. The sheet-level writers read `sheet` and write to `factory`, and several
 * branches depend on the shared `isDirty` flag. `WriteCellData` copies scale, gridline,
 * number-format, tick-mark and display-unit settings into an `ElementSequence`, writing a value
 * only when the data turns off its matching automatic setting.
 */
using System;

internal partial class DocumentExporter : IDisposable
{
    /// <summary>
    /// Link, format and geometry each come from the cell if it has one, else from its drawing
    /// object, and are written only when non-null. The validation rule has no drawing-object
    /// fallback. The hidden state is always written, last.
    /// </summary>
    private void WriteCell(RangeCell cell, Element2 element)
    {
        AttributeNode link = cell.PeekSecondaryStyle() != null ? cell.PeekSecondaryStyle() : cell.GetDrawingObject().GetLink();
        if (link != null)
        {
            WriteAttributeNode(link, element.LinkTarget());
        }

        CellFormat7 format = cell.PeekFormattingStyle() != null ? cell.PeekFormattingStyle() : cell.GetDrawingObject().GetRenderer();
        if (format != null)
        {
            WriteCellFormat(format, element.FormatTarget());
        }

        AttributeRecord geometry = cell.PeekGeometry() != null ? cell.PeekGeometry() : cell.GetDrawingObject().GetItem();
        if (geometry != null)
        {
            WriteGeometry(geometry, element.GeometryTarget());
        }

        BorderRecord2 rule = cell.PeekValidationRule();
        if (rule != null)
        {
            WriteTextRun(rule, element.TextRunTarget(), cell.GetCellKind());
        }

        element.SetHidden(cell.IsHiddenCell());
    }

    /// <summary>
    /// When a note exists at `index`, each property falls back from note to cell to drawing object.
    /// Without a note, the second path uses only cell then drawing object. For example, a note with
    /// no link on a cell with no secondary style takes the drawing object's link.
    /// </summary>
    private void WriteCell(RangeCell cell, Element2 element, int index)
    {
        BoundsSource note = cell.Notes().GetNote(index);
        if (note != null)
        {
            element.SetHidden(note.IsHidden());
            // Size is written only when the note's size is not the default, so a default-sized
            // note leaves the element's size untouched.
            if (!note.HasDefaultSize())
            {
                element.SetSize((float)note.GetSize());
            }

            AttributeNode noteLink = note.GetLink() != null ? note.GetLink() : cell.PeekSecondaryStyle();
            if (noteLink == null)
            {
                noteLink = cell.GetDrawingObject().GetLink();
            }
            if (noteLink != null)
            {
                WriteAttributeNode(noteLink, element.LinkTarget());
            }

            CellFormat7 noteFormat = note.GetFormat() != null ? note.GetFormat() : cell.PeekFormattingStyle();
            if (noteFormat == null)
            {
                noteFormat = cell.GetDrawingObject().GetRenderer();
            }
            if (noteFormat != null)
            {
                WriteCellFormat(noteFormat, element.FormatTarget());
            }

            AttributeRecord noteGeometry = note.GetGeometry() != null ? note.GetGeometry() : cell.PeekGeometry();
            if (noteGeometry == null)
            {
                noteGeometry = cell.GetDrawingObject().GetItem();
            }
            if (noteGeometry != null)
            {
                WriteGeometry(noteGeometry, element.GeometryTarget());
            }

            // The rule falls back from note to cell only, with no drawing-object level, matching
            // the rule handling of the non-note path.
            BorderRecord2 noteRule = note.GetValidationRule() != null ? note.GetValidationRule() : cell.PeekValidationRule();
            if (noteRule != null)
            {
                WriteTextRun(noteRule, element.TextRunTarget(), cell.GetCellKind());
            }
            // Returning here keeps the cell-only path below from writing the hidden state and
            // properties a second time over the note-resolved values.
            return;
        }

        // Here the hidden state comes from the cell and is written before the properties, unlike
        // the two-argument overload, which writes it last.
        element.SetHidden(cell.IsHiddenCell());

        AttributeNode link = cell.PeekSecondaryStyle();
        if (link == null)
        {
            link = cell.GetDrawingObject().GetLink();
        }
        if (link != null)
        {
            WriteAttributeNode(link, element.LinkTarget());
        }

        CellFormat7 format = cell.PeekFormattingStyle();
        if (format == null)
        {
            format = cell.GetDrawingObject().GetRenderer();
        }
        if (format != null)
        {
            WriteCellFormat(format, element.FormatTarget());
        }

        AttributeRecord geometry = cell.PeekGeometry();
        if (geometry == null)
        {
            geometry = cell.GetDrawingObject().GetItem();
        }
        if (geometry != null)
        {
            WriteGeometry(geometry, element.GeometryTarget());
        }

        BorderRecord2 rule = cell.PeekValidationRule();
        if (rule != null)
        {
            WriteTextRun(rule, element.TextRunTarget(), cell.GetCellKind());
        }
    }

    /// <summary>
    /// Writes the bounds style, then takes the layout's width and height as the bounds target's
    /// primary and secondary values.
    /// </summary>
    private void WriteBounds()
    {
        WriteStyleProperties((RecordBase5)sheet.GetBoundsStyle(), factory.BoundsTarget());
        factory.BoundsTarget().SetPrimary(sheet.GetLayout().GetWidth());
        factory.BoundsTarget().SetSecondary(sheet.GetLayout().GetHeight());
    }

    private void WriteStyles()
    {
        WriteStyleProperties((RecordBase5)sheet.GetCellStyle(), factory.CellStyleTarget());
        // The mask 24 covers two bits, and both must be set: flags 24 or 31 pass, while flags 8 or
        // 16 alone give 8 or 16, not 24, and skip the copy.
        if ((sheet.GetFlags() & 24) == 24)
        {
            factory.CellStyleTarget().SetInherit(sheet.GetCellStyle().GetInherit());
            factory.CellStyleTarget().SetFlag(sheet.GetCellStyle().GetFlag());
            factory.CellStyleTarget().SetPrimary(sheet.GetCellStyle().GetPrimary());
            factory.CellStyleTarget().SetSecondary(sheet.GetCellStyle().GetSecondary());
        }

        factory.SetStylesEnabled(sheet.GetCellStyle().IsEnabled());
        // This runs after the copies above so that, in the dirty state, an enabled style that is
        // not both locked and inherited ends with its default values. The earlier explicit values
        // are replaced.
        if (isDirty && sheet.GetCellStyle().IsEnabled()
            && (!sheet.GetCellStyle().IsLocked() || !sheet.GetCellStyle().IsInherited()))
        {
            factory.CellStyleTarget().SetFlag(false);
            factory.CellStyleTarget().SetInherit(sheet.GetCellStyle().GetDefaultInherit());
            factory.CellStyleTarget().SetFlag(sheet.GetCellStyle().GetDefaultFlag());
            factory.CellStyleTarget().SetPrimary(sheet.GetCellStyle().GetDefaultPrimary());
            factory.CellStyleTarget().SetSecondary(sheet.GetCellStyle().GetDefaultSecondary());
        }
    }

    /// <summary>
    /// Writes the four edge sections first, so the layout changes made in the drawing loop land on
    /// sections already filled.
    /// </summary>
    private void WriteItems()
    {
        WriteSection(sheet.GetTopSection(), factory.TopSection());
        WriteSection(sheet.GetBottomSection(), factory.BottomSection());
        WriteSection(sheet.GetLeftSection(), factory.LeftSection());
        WriteSection(sheet.GetRightSection(), factory.RightSection());

        for (int i = 0; i < sheet.Drawings.Count; i++)
        {
            DrawingObject item = sheet.Drawings.ItemAt(i);
            // Drawings whose kind `AttributeRules` does not support, and editable drawings, change
            // no layout. Each other drawing hides the left section if read-only, and the top
            // section otherwise.
            if (!AttributeRules.IsSupported(item.ObjectKind()) || item.IsEditable())
            {
                continue;
            }
            if (item.IsReadOnly())
            {
                factory.LeftSection().SetLayout(LayoutMode2.Hidden);
            }
            else
            {
                factory.TopSection().SetLayout(LayoutMode2.Hidden);
            }
        }

        // The extra section is written only when `IsNumberToken` accepts the sheet.
        if (IsNumberToken(sheet))
        {
            WriteSection(sheet.GetExtraSection(), factory.ExtraSection());
        }
    }

    private void WriteCellData(CellData data, ElementSequence sequence)
    {
        sequence.SetAxisId(data.GetAxisId());
        sequence.SetPosition(data.Position);
        sequence.SetDeleted(data.IsDeleted());
        // The merged flag is set only outside the dirty state and only for a full merge kind.
        // Otherwise it is left unset rather than set to false.
        if (!isDirty && data.GetMergeKind() == MergeKind.Full)
        {
            sequence.SetMerged(true);
        }

        if (data.GetTitle() != null)
        {
            WriteTitle(data.GetTitleText(), sequence.TitleTarget());
        }

        sequence.SetDataType(NameResolver.ToName(data.GetDataType()));
        // Label-skip, base-unit and major-unit-scale settings apply only to data types other than
        // `Value`. A label-skip value is written only when automatic skipping is off.
        if (data.GetDataType() != DataType3.Value)
        {
            sequence.SetAutoLabelSkip(data.IsAutoLabelSkip());
            if (!data.IsAutoLabelSkip())
            {
                sequence.SetLabelSkip(NameResolver.ToName(data.GetLabelSkip()));
            }
            sequence.SetBaseUnit(NameResolver.ToName(data.GetBaseUnit()));
            sequence.SetMajorUnitScale(NameResolver.ToName(data.GetMajorUnitScale()));
        }

        sequence.SetCrossMode(NameResolver.ToName(data.GetCrossMode()));
        // A custom cross mode carries an explicit cross value. When the cross mode is the zero
        // value and the scale is logarithmic, a scale factor of 1 is written instead.
        if (data.GetCrossMode() == ValueKind5.Custom)
        {
            sequence.SetCrossValue(data.GetCrossValue());
        }
        else if (data.GetCrossMode() == 0 && data.IsLogarithmic())
        {
            sequence.SetScaleFactor(1d);
        }

        sequence.SetLogarithmic(data.IsLogarithmic());
        sequence.SetReversedOrder(data.IsReversedOrder());
        sequence.SetLogBase(data.GetLogBase());

        sequence.SetAutoMax(data.IsAutoMax());
        // Max and min are written only when not automatic, rounded through `RoundToFifteenDigits`.
        if (!data.IsAutoMax())
        {
            sequence.SetMax(RoundToFifteenDigits(data.GetMax()));
        }

        sequence.SetAutoMin(data.IsAutoMin());
        if (!data.IsAutoMin())
        {
            sequence.SetMin(RoundToFifteenDigits(data.GetMin()));
        }

        sequence.SetAutoMajor(data.IsAutoMajor());
        if (!data.IsAutoMajor())
        {
            // A `DateTime` major unit becomes a serial date number, and the 1904 date setting
            // shifts which serial number a given date maps to. Any other value is cast to double
            // and rounded.
            if (data.GetMajor() is DateTime)
            {
                sequence.SetMajor(DateConverter.ToSerialDate((DateTime)data.GetMajor(), UsesDateSystem1904()));
            }
            else
            {
                sequence.SetMajor(RoundToFifteenDigits((double)data.GetMajor()));
            }
        }

        sequence.SetAutoMinor(data.IsAutoMinor());
        if (!data.IsAutoMinor())
        {
            // Minor units follow the same `DateTime`-or-double rule as major units, with the same
            // 1904 setting.
            if (data.GetMinor() is DateTime)
            {
                sequence.SetMinor(DateConverter.ToSerialDate((DateTime)data.GetMinor(), UsesDateSystem1904()));
            }
            else
            {
                sequence.SetMinor(RoundToFifteenDigits((double)data.GetMinor()));
            }
        }

        // Missing gridlines are marked explicitly with `AnchorMode.None` rather than left with the
        // target's existing mode.
        if (data.GetMajorGridlines() != null)
        {
            WriteGridlines(data.GetMajorGridlineFormat(), sequence.MajorGridTarget());
        }
        else
        {
            sequence.MajorGridTarget().SetMode(AnchorMode.None);
        }

        if (data.GetMinorGridlines() != null)
        {
            WriteGridlines(data.GetMinorGridlineFormat(), sequence.MinorGridTarget());
        }
        else
        {
            sequence.MinorGridTarget().SetMode(AnchorMode.None);
        }

        // A number format is written only when one exists and it either has a non-empty format
        // code or is linked to its source. An empty, unlinked format is skipped.
        if (data.GetNumberFormat() != null
            && (!string.IsNullOrEmpty(data.GetNumberFormatInfo().GetFormatCode()) || data.GetNumberFormatInfo().IsSourceLinked()))
        {
            WriteNumberFormat(data.GetNumberFormatInfo(), sequence.NumberFormatTarget(), false);
        }

        // Tick marks, label offset, alignment and font are all written only when the data reports
        // tick marks. The label offset is written only when not automatic.
        if (data.HasTickMarks())
        {
            sequence.SetMajorTickMark(NameResolver.ToName(data.GetMajorTickMark()));
            sequence.SetMinorTickMark(NameResolver.ToName(data.GetMinorTickMark()));
            sequence.SetTickLabelPosition(NameResolver.ToName(data.GetTickLabelPosition()));
            sequence.SetAutoLabelOffset(data.IsAutoLabelOffset());
            if (!data.IsAutoLabelOffset())
            {
                sequence.SetLabelOffset(data.GetLabelOffset());
            }
            sequence.SetLabelAlignment(data.GetLabelAlignment());
            if (data.GetFont() != null)
            {
                WriteFontProperties(data, data.GetFontInfo(), sequence.FontTarget());
            }
        }

        // A zero display unit ends the method here, so no display-unit target is touched at all.
        if (data.GetDisplayUnit() == 0)
        {
            return;
        }
        sequence.DisplayUnitTarget().SetUnit(NameResolver.ToName(data.GetDisplayUnit()));
        if (data.ShowsUnitLabel())
        {
            sequence.DisplayUnitTarget().SetShowLabel(true);
            WriteUnitLabel(data.GetUnitLabel(), sequence.DisplayUnitTarget());
        }
        else
        {
            sequence.DisplayUnitTarget().SetShowLabel(false);
        }
    }

    private bool UsesDateSystem1904()
    {
        // Reads the 1904 date flag through the workbook, owner, document, settings and calculation
        // chain on every call.
        return sheet.GetWorkbook().GetOwner().GetDocument().GetSettings().GetCalculation().Uses1904Dates();
    }

    /// <summary>
    /// When the sheet has no body, only the flag is cleared. When it has a body flag but a null
    /// body, the flag is set and nothing else is written.
    /// </summary>
    private void WriteBody()
    {
        if (!sheet.HasBody())
        {
            factory.SetHasBody(false);
            return;
        }

        factory.SetHasBody(true);
        if (sheet.GetBody() == null)
        {
            return;
        }

        CellValueWriter writer = sheet.GetBodyWriter();
        BlockBuilder block = factory.CreateBlock();
        block.SetName(writer.GetName());
        WriteStyleProperties((RecordBase5)writer, block.Style());
        block.SetAlignment(NameResolver.ToName(writer.GetAlignment()));
        // The base primary and secondary values set here are defaults. Later steps may override
        // them.
        block.Style().SetInherit(writer.IsInherited());
        block.Style().SetPrimary(writer.GetBasePrimary());
        block.Style().SetSecondary(writer.GetBaseSecondary());

        // Outside the dirty state, a custom alignment with no primary value, on a cell style that
        // is both inherited and locked, gets its primary forced to true.
        if (!isDirty)
        {
            Alignment5 alignment = writer.GetAlignment();
            if (alignment == Alignment5.Custom
                && !block.Style().HasPrimary()
                && sheet.GetCellStyle().IsInherited()
                && sheet.GetCellStyle().IsLocked())
            {
                block.Style().SetPrimary(true);
            }
        }

        // A writer that does not inherit replaces the base primary and secondary values with its
        // own, after the custom-alignment adjustment above.
        if (!writer.IsInherited())
        {
            block.Style().SetPrimary(writer.GetPrimary());
            block.Style().SetSecondary(writer.GetSecondary());
        }

        // `ApplyCellStyles` runs last and only when the writer has styles, so it sees the block as
        // fully written.
        if (writer.GetStyles() != null)
        {
            ApplyCellStyles();
        }
    }
}
