/*
 * Copies style, layout and shape settings from cells, shapes and the workbook into writer objects.
 * The WriteNode overloads for cells pick each of border, fill, format target and chart node by
 * falling back from a per-index record to the cell and then to the cell's parent style. Each value
 * that ends up non-null is passed to a helper along with the matching sub-writer. WriteDimensions,
 * WriteSettings, WriteItems and WriteContent read workbook state and write it into the style
 * objects of the shared factory, and the hasCustomColors field changes several of those choices.
 */
using System;

internal partial class CellStyleWriter : IDisposable
{
    /// <summary>
    /// Writes a cell's style with no per-index record. Border, fill and format target each come
    /// from the cell when set, otherwise from its parent style. The chart node has no parent
    /// fallback, so a cell without one writes no formatting. The style index is set last, after all
    /// sub-writers.
    /// </summary>
    private void WriteNode(CellValue2 cell, INodeWriter writer)
    {
        BorderInfo border = cell.GetBorder() != null ? cell.GetBorder() : cell.GetParentStyle().GetBorder();
        if (border != null)
        {
            this.WriteBorder(border, writer.Border());
        }

        AreaFill fill = cell.GetAreaFill() != null ? cell.GetAreaFill() : cell.GetParentStyle().GetAreaFill();
        if (fill != null)
        {
            // The fill is written through the writer's TextStyle sub-writer.
            this.WriteTextStyle(fill, writer.TextStyle());
        }

        FormatTarget target = cell.GetFormatTarget() != null ? cell.GetFormatTarget() : cell.GetParentStyle().GetFormatTarget();
        if (target != null)
        {
            this.WriteColumnProperties(target, writer.ColumnProperties());
        }

        ChartNode node = cell.GetChartNode();
        if (node != null)
        {
            // The value kind is passed so WriteFormatting can render the chart node for this
            // cell's kind of value.
            this.WriteFormatting(node, writer.Formatting(), cell.GetValueKind());
        }

        writer.SetStyleIndex(cell.GetStyleIndex());
    }

    /// <summary>
    /// Prefers the record at index in the cell's records. When that record exists, border, fill and
    /// format target resolve in three levels (record, then cell, then parent style), and the chart
    /// node resolves from record to cell only. Here the style index is written first, unlike the
    /// overload above.
    /// </summary>
    private void WriteNode(CellValue2 cell, INodeWriter writer, int index)
    {
        CellRecord3 record = cell.GetRecords().GetRecord(index);
        if (record != null)
        {
            writer.SetStyleIndex(record.GetStyleIndex());
            // Size is written only for a non-default record and is cast to float. A default-sized
            // record leaves the writer's size as it is.
            if (!record.IsDefaultSize())
            {
                writer.SetSize((float)record.GetSize());
            }

            BorderInfo border = record.GetBorder() != null ? record.GetBorder() : cell.GetBorder();
            if (border == null)
            {
                border = cell.GetParentStyle().GetBorder();
            }
            if (border != null)
            {
                this.WriteBorder(border, writer.Border());
            }

            AreaFill fill = record.GetAreaFill() != null ? record.GetAreaFill() : cell.GetAreaFill();
            if (fill == null)
            {
                fill = cell.GetParentStyle().GetAreaFill();
            }
            if (fill != null)
            {
                this.WriteTextStyle(fill, writer.TextStyle());
            }

            FormatTarget target = record.GetFormatTarget() != null ? record.GetFormatTarget() : cell.GetFormatTarget();
            if (target == null)
            {
                target = cell.GetParentStyle().GetFormatTarget();
            }
            if (target != null)
            {
                this.WriteColumnProperties(target, writer.ColumnProperties());
            }

            ChartNode node = record.GetChartNode() != null ? record.GetChartNode() : cell.GetChartNode();
            if (node != null)
            {
                // The value kind always comes from the cell, even when the chart node comes from
                // the record.
                this.WriteFormatting(node, writer.Formatting(), cell.GetValueKind());
            }
        }
        else
        {
            // With no record, this branch repeats the record-less overload, except that the style
            // index is set before the sub-writers instead of after them.
            writer.SetStyleIndex(cell.GetStyleIndex());

            BorderInfo border = cell.GetBorder() != null ? cell.GetBorder() : cell.GetParentStyle().GetBorder();
            if (border != null)
            {
                this.WriteBorder(border, writer.Border());
            }

            AreaFill fill = cell.GetAreaFill() != null ? cell.GetAreaFill() : cell.GetParentStyle().GetAreaFill();
            if (fill != null)
            {
                this.WriteTextStyle(fill, writer.TextStyle());
            }

            FormatTarget target = cell.GetFormatTarget() != null ? cell.GetFormatTarget() : cell.GetParentStyle().GetFormatTarget();
            if (target != null)
            {
                this.WriteColumnProperties(target, writer.ColumnProperties());
            }

            ChartNode node = cell.GetChartNode();
            if (node != null)
            {
                this.WriteFormatting(node, writer.Formatting(), cell.GetValueKind());
            }
        }
    }

    /// <summary>
    /// Writes the row cursor value as a run style into the factory's view style. It then sets the
    /// bottom and right edges from the workbook's view state.
    /// </summary>
    private void WriteDimensions()
    {
        this.WriteRunStyle((ElementState)this.workbook.RowCursorValue(), this.factory.ViewStyle());
        // These calls come after WriteRunStyle, so if it also sets bottom or right, the view-state
        // values are the ones that remain.
        this.factory.ViewStyle().SetBottom(this.workbook.ViewState().GetBottom());
        this.factory.ViewStyle().SetRight(this.workbook.ViewState().GetRight());
    }

    private void WriteSettings()
    {
        this.WriteRunStyle((ElementState)this.workbook.Layout(), this.factory.LayoutStyle());
        // Both bits of mask 24 must be set. With flags 8 alone, 8 & 24 = 8 ≠ 24, so the raw edges
        // are skipped.
        if ((this.workbook.GetFlags() & 24) == 24)
        {
            this.factory.LayoutStyle().SetLeft(this.workbook.Layout().GetLeftRaw());
            this.factory.LayoutStyle().SetTop(this.workbook.Layout().GetTopRaw());
            this.factory.LayoutStyle().SetBottom(this.workbook.Layout().GetBottom());
            this.factory.LayoutStyle().SetRight(this.workbook.Layout().GetRight());
        }

        this.factory.SetPinned(this.workbook.Layout().IsPinned());
        // This block runs after the raw-edge block. When it applies, it replaces those four edges
        // with the layout defaults and clears top-auto.
        if (this.hasCustomColors && this.workbook.Layout().IsPinned())
        {
            if (!this.workbook.Layout().IsAutoSized() || !this.workbook.Layout().GetEnabledState())
            {
                this.factory.LayoutStyle().SetTopAuto(false);
                this.factory.LayoutStyle().SetLeft(this.workbook.Layout().GetDefaultLeft());
                this.factory.LayoutStyle().SetTop(this.workbook.Layout().GetDefaultTop());
                this.factory.LayoutStyle().SetBottom(this.workbook.Layout().GetDefaultBottom());
                this.factory.LayoutStyle().SetRight(this.workbook.Layout().GetDefaultRight());
            }
        }
    }

    /// <summary>
    /// Writes the four edge borders, then marks a border as shared for render-state items that have
    /// a defined colour and are not hidden. Row items affect the bottom border and other items the
    /// left one. Repeated matches only set the same kind again.
    /// </summary>
    private void WriteItems()
    {
        this.WriteBorder(this.workbook.LeftBorder(), this.factory.LeftBorder());
        this.WriteBorder(this.workbook.RightBorder(), this.factory.RightBorder());
        this.WriteBorder(this.workbook.BottomBorder(), this.factory.BottomBorder());
        this.WriteBorder(this.workbook.TopBorder(), this.factory.TopBorder());
        for (int i = 0; i < this.workbook.renderState.Count; i++)
        {
            CellKey key = this.workbook.renderState.GetItem(i);
            if (ColorGroup.IsDefined(key.GetColor()) && !key.IsHidden())
            {
                if (key.IsRow())
                {
                    this.factory.BottomBorder().SetKind(ItemKind.Shared);
                }
                else
                {
                    this.factory.LeftBorder().SetKind(ItemKind.Shared);
                }
            }
        }

        // The diagonal border is written only when HasSignPrefix holds for the workbook.
        if (this.HasSignPrefix(this.workbook))
        {
            this.WriteBorder(this.workbook.DiagonalBorder(), this.factory.DiagonalBorder());
        }
    }

    /// <summary>
    /// Writes one shape's settings into a style writer. Many values are written only when the
    /// related flag leaves them meaningful, for example scale when not auto and the line keys when
    /// fill is not None.
    /// </summary>
    private void WriteNode(ShapeProperties shape, IStyleWriter writer)
    {
        writer.SetAltered(shape.IsAltered);
        writer.SetName(shape.Name);
        writer.SetEnabled(shape.IsEnabled);
        // Without custom colours, a chart shape is always written as enabled, which overrides the
        // value set just above.
        if (!this.hasCustomColors && shape.Kind == ShapeKind.Chart)
        {
            writer.SetEnabled(true);
        }

        if (shape.PeekFormat() != null)
        {
            this.WriteFill(shape.Format, writer.FormatWriter());
        }

        writer.SetFill(ItemKeyFactory.ToKey(shape.Fill));
        // Outline and side lines are written only for a fill other than None. The outline key is
        // also skipped when the outline is auto.
        if (shape.Fill != BorderStyle4.None)
        {
            writer.SetOutlineAuto(shape.IsOutlineAuto);
            if (!shape.IsOutlineAuto)
            {
                writer.SetOutline(ItemKeyFactory.ToKey(shape.Outline));
            }
            writer.SetLeftLine(ItemKeyFactory.ToKey(shape.LeftLine));
            writer.SetRightLine(ItemKeyFactory.ToKey(shape.RightLine));
        }

        writer.SetUnitKind(ItemKeyFactory.ToKey(shape.UnitKind));
        // Custom units write the shape's amount. Default units on a locked shape write 1, and any
        // other case writes no amount.
        if (shape.UnitKind == Alignment2.Custom)
        {
            writer.SetAmount(shape.Amount);
        }
        else if (shape.UnitKind == Alignment2.Default && shape.IsLocked)
        {
            writer.SetAmount(1d);
        }

        writer.SetLocked(shape.IsLocked);
        writer.SetFontSize(shape.FontSize);
        writer.SetSelected(shape.IsSelected);
        writer.SetAuto(shape.IsAutoInternal);
        if (!shape.IsAutoInternal)
        {
            writer.SetScale(this.RoundToPrecision(shape.Scale));
        }

        writer.SetDefault(shape.IsDefaultInternal);
        if (!shape.IsDefaultInternal)
        {
            writer.SetFactor(this.RoundToPrecision(shape.Factor));
        }

        writer.SetTextPresent(shape.IsTextPresent);
        if (!shape.IsTextPresent)
        {
            // A DateTime is written as a serial number using the workbook's 1904 date setting. Any
            // other value is unboxed as a double and rounded.
            if (shape.AltValue is DateTime)
            {
                writer.SetAltValue(DateConverter3.ToSerial((DateTime)shape.AltValue, this.workbook.Settings().GetBook().GetOptions().GetDateOptions().GetCalendar().IsDate1904()));
            }
            else
            {
                writer.SetAltValue(this.RoundToPrecision((double)shape.AltValue));
            }
        }

        writer.SetNumericSet(shape.IsNumericSet);
        if (!shape.IsNumericSet)
        {
            if (shape.NumericValue is DateTime)
            {
                writer.SetNumericValue(DateConverter3.ToSerial((DateTime)shape.NumericValue, this.workbook.Settings().GetBook().GetOptions().GetDateOptions().GetCalendar().IsDate1904()));
            }
            else
            {
                writer.SetNumericValue(this.RoundToPrecision((double)shape.NumericValue));
            }
        }

        // A missing shadow or glow is still written, as FillMode.None, so the writer records its
        // absence.
        if (shape.PeekShadow() != null)
        {
            this.WriteBorder(shape.Shadow, writer.ShadowWriter());
        }
        else
        {
            writer.ShadowWriter().SetFillMode(FillMode.None);
        }

        if (shape.PeekGlow() != null)
        {
            this.WriteBorder(shape.Glow, writer.GlowWriter());
        }
        else
        {
            writer.GlowWriter().SetFillMode(FillMode.None);
        }

        // A drawing is written only if it has a non-empty caption or is filled.
        if (shape.PeekDrawing() != null && (!string.IsNullOrEmpty(shape.Drawing.GetCaption()) || shape.Drawing.IsFilled()))
        {
            this.WriteCell(shape.Drawing, writer.DrawingWriter(), false);
        }

        // Alignment, orientation, columns and children are written only for a dirty shape. The
        // start column is also skipped when the shape is stacked.
        if (shape.IsDirty)
        {
            writer.SetHorizontalAlign(ItemKeyFactory.ToKey(shape.HorizontalAlign));
            writer.SetVerticalAlign(ItemKeyFactory.ToKey(shape.VerticalAlign));
            writer.SetOrientation(ItemKeyFactory.ToKey(shape.Orientation));
            writer.SetStacked(shape.IsStacked);
            if (!shape.IsStacked)
            {
                writer.SetStartColumn(shape.StartColumn);
            }
            writer.SetEndColumn(shape.EndColumn);
            if (shape.PeekChildren() != null)
            {
                this.WriteRichCell(shape, shape.Children, writer.ChildrenWriter());
            }
        }

        // A target of 0 means no binding, so nothing is written to the binding writer.
        if (shape.Target == 0)
        {
            return;
        }

        writer.BindingWriter().SetTarget(ItemKeyFactory.ToKey(shape.Target));
        // An invisible binding records only its target and visible = false. The data binding
        // itself is written only when it is visible.
        if (!shape.IsVisible)
        {
            writer.BindingWriter().SetVisible(false);
            return;
        }

        writer.BindingWriter().SetVisible(true);
        this.WriteCellValue(shape.DataBinding, writer.BindingWriter());
    }

    /// <summary>
    /// Writes grid visibility, and when the grid is visible and tags exist, writes the tags' row
    /// style.
    /// </summary>
    private void WriteContent()
    {
        if (!this.workbook.IsGridVisibleValue())
        {
            this.factory.SetGridVisible(false);
            return;
        }

        this.factory.SetGridVisible(true);
        // The tags field is checked for null before Tags() is read, so a workbook without tags
        // stops after setting the grid as visible.
        if (this.workbook.TagsField() == null)
        {
            return;
        }

        CellFormat5 tags = this.workbook.Tags();
        IRowWriter rowWriter = this.factory.RowWriter();
        rowWriter.SetName(tags.GetName());
        this.WriteRunStyle((ElementState)tags, rowWriter.Style());
        rowWriter.SetCellType(ItemKeyFactory.ToKey(tags.GetCellType()));
        rowWriter.Style().SetEnabled(tags.GetEnabledState());
        rowWriter.Style().SetAutoWidth(tags.IsAutoWidth());
        rowWriter.Style().SetAutoHeight(tags.IsAutoHeight());

        // Without custom colours, a custom-type row with auto-width off gets auto-width forced on
        // when the workbook layout is both enabled and auto-sized.
        if (!this.hasCustomColors
            && tags.GetCellType() == CellType.Custom
            && !rowWriter.Style().GetAutoWidth()
            && this.workbook.Layout().GetEnabledState()
            && this.workbook.Layout().IsAutoSized())
        {
            rowWriter.Style().SetAutoWidth(true);
        }

        // Explicit bottom and right edges are written only when the tags are not enabled.
        if (!tags.GetEnabledState())
        {
            rowWriter.Style().SetBottom(tags.GetBottom());
            rowWriter.Style().SetRight(tags.GetRight());
        }

        // Fill colours are applied only when the tags have them.
        if (tags.GetFillColors() != null)
        {
            this.ApplyFillColors();
        }
    }
}
