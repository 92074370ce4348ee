/*
 * Copies one cell's series data and formatting into a RecordSink. It sets the series name, caption
 * text and category labels first. It then builds data points from the formula values and, for list
 * and custom kinds, lays comment values and error-message values over those same points. Style,
 * marker, label, bar and layout settings are copied last. The order matters: the later passes find
 * points through sink.Points(), so the formula pass must run first, and the pointsWritten flag
 * from the FillDataPoint passes decides whether text runs are also written to each point.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class DocumentExporter : IDisposable {
    /// <summary>
    /// Besides writing to sink, this can change the cell's format line style and the factory layout
    /// scale, and it returns early when the formula yields no values.
    /// </summary>
    private void WriteRecord(RangeCell cell, RecordSink sink)
    {
        sink.Set(NameResolver.Resolve(cell.GetSeriesType()));
        string text = null;
        // Nothing in this method changes inherited, so every point gets false for its inherited,
        // override and linked flags.
        bool inherited = false;

        if (cell.GetValue() != null)
        {
            // A string value is used through its text and takes precedence over formula text; only
            // a non-string value reaches the binary decode, which casts it to byte[].
            if (cell.GetValue() is string)
            {
                sink.Set(cell.GetValueText());
            }
            else if (useFormulaText && cell.formulaText != null)
            {
                sink.Set(cell.formulaText);
            }
            else
            {
                bool failed = false;
                BinaryStream stream = FormulaFactory.Create(cell.GetSheetContext(), cell.GetColumnTable());
                stream.Load((byte[])cell.GetValue());
                ArrayList values = stream.ReadValues(false, useFormulaText, ref failed);
                // If decoding fails, the formula text is used when it exists; otherwise no caption
                // is set here.
                if (failed)
                {
                    if (cell.formulaText != null)
                    {
                        sink.Set(cell.formulaText);
                    }
                }
                else if (values != null && values.Count != 0)
                {
                    // The caption is built by appending to sink.Caption(), so it is cleared first.
                    // For example, values A, B and C give A, separator, B, separator, C, with no
                    // separator after the last value.
                    sink.Set("");
                    for (int i = 0; i < values.Count; i++)
                    {
                        CellRecord2 value = (CellRecord2)values[i];
                        sink.Set(string.Concat(sink.Caption(), ResolveStringValue(value)));
                        if (i != values.Count - 1)
                        {
                            sink.Set(string.Concat(sink.Caption(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 14)));
                        }
                    }
                }
            }
        }

        // Categories come only from a range one cell wide or one cell high; for any other range
        // shape no category list is set.
        if (cell.GetCategoryRange() != null && cell.UsesCategoryRange())
        {
            CellRange3 range = cell.GetCategoryRange();
            int count = 0;
            if (range.Width == 1)
            {
                // The count is capped by the Notes limit: a 20-row column with a limit of 8 reads
                // rows 0 to 7.
                if (range.Height >= cell.Notes().GetLimit())
                {
                    count = cell.Notes().GetLimit();
                }
                else
                {
                    count = range.Height;
                }
                // A fresh list replaces any earlier categories, and null cells are skipped, so the
                // list can be shorter than count.
                sink.Set(new List<string>());
                for (int row = 0; row < count; row++)
                {
                    CellValue8 value = range.GetValueAt(0, row);
                    if (value.ReadValue() != null)
                    {
                        string display = value.GetDisplayValue();
                        sink.Categories().Add(display);
                    }
                }
            }
            else if (range.Height == 1)
            {
                if (range.Width >= cell.Notes().GetLimit())
                {
                    count = cell.Notes().GetLimit();
                }
                else
                {
                    count = range.Width;
                }
                sink.Set(new List<string>());
                for (int column = 0; column < count; column++)
                {
                    CellValue8 value = range.GetValueAt(column, 0);
                    if (value.ReadValue() != null)
                    {
                        string display = value.GetDisplayValue();
                        sink.Categories().Add(display);
                    }
                }
            }
        }

        if (cell.IsSmooth())
        {
            sink.Format(cell.IsSmooth());
        }

        bool hasError = false;
        // Without formula values the method ends here, and none of the point, style, marker or
        // layout settings below are written.
        ArrayList items = cell.GetFormula().ReadValues(true, useFormulaText, ref hasError);
        if (items == null || items.Count == 0)
        {
            return;
        }

        // The scan stops at the first non-string item whose value text parses as a double.
        bool hasNumber = false;
        for (int i = 0; i < items.Count; i++)
        {
            if ((items[i] as CellRecord2).Kind != CellKind5.String)
            {
                double number = 0d;
                bool parsed = double.TryParse((items[i] as CellRecord2).Value.ToString(), out number);
                if (parsed)
                {
                    hasNumber = true;
                    break;
                }
            }
        }
        // If there is no such item, because every item is a string or fails to parse, the cell
        // format's line style is set to Thick.
        if (!hasNumber)
        {
            cell.GetCellFormat().SetLineStyle(BorderLineStyle.Thick);
        }

        for (int i = 0; i < items.Count; i++)
        {
            CellRecord2 record = (CellRecord2)items[i];
            // While a sheet filter is active, hidden records are skipped and get no point.
            if (!sheet.IsFilterActive() || record.IsVisible)
            {
                double position;
                // The return value is ignored, so position is whatever TryConvertToDouble leaves
                // in its out parameter, and the point is looked up by that number.
                TryConvertToDouble(record, out position);
                Element2 point = sink.Points().At(position);
                point.SetInfo(record.Value);
                point.SetInfo(NameResolver.Resolve(record.Kind));
                text = record.Text;
                // Empty text with a nonzero string index is resolved through the workbook's shared
                // strings; an index of 0 means no lookup. The later passes use the same rule.
                if ((text == null || text == "") && record.StringIndex != 0)
                {
                    text = context.GetWorkbook().GetStrings().GetString(record.StringIndex);
                }
                point.SetInfo(text);
                point.SetInherited(inherited);
                // Highlighted records get the data flag when there is no frame, and both the entry
                // and data flags for a custom frame; any other frame type sets neither flag.
                if (record.IsHighlighted)
                {
                    if (sheet.GetFrameType() == FrameType.None)
                    {
                        point.SetData(true);
                    }
                    else if (sheet.GetFrameType() == FrameType.Custom)
                    {
                        point.SetEntry(true);
                        point.SetData(true);
                    }
                }
                if (record.Kind == CellKind5.String)
                {
                    point.SetStringFlag(true);
                }
            }
        }

        if (AttributeRules.IsList(cell.GetCellKind()) || AttributeRules.IsCustom(cell.GetCellKind()))
        {
            bool useIndexes = false;
            // With no comment value, the points fall back to index numbering below.
            if (cell.GetCommentValue() == null)
            {
                useIndexes = true;
            }
            else
            {
                items = cell.GetCommentValue().ReadValues(true, useFormulaText, ref hasError);
                for (int i = 0; items != null && i < items.Count; i++)
                {
                    CellRecord2 record = (CellRecord2)items[i];
                    // Comment items are matched to points by their position in the list, not by
                    // their value.
                    int index = i;
                    double value;
                    TryConvertToDouble(record, out value);
                    Element2 point = sink.Points().At(index);
                    if (point == null)
                    {
                        // A missing point is skipped and the loop moves on to the next item.
                        continue;
                    }
                    point.SetData(value);
                    point.SetData(record.Value);
                    point.SetData(NameResolver.Resolve(record.Kind));
                    text = record.Text;
                    if ((text == null || text == "") && record.StringIndex != 0)
                    {
                        text = context.GetWorkbook().GetStrings().GetString(record.StringIndex);
                    }
                    point.SetData(text);
                    point.SetOverride(inherited);
                    if (record.Kind == CellKind5.String)
                    {
                        point.SetTextFlag(true);
                    }
                    // A highlighted item with no frame sets the info flag and skips both the kind
                    // switch and the last-point check.
                    if (record.IsHighlighted && sheet.GetFrameType() == FrameType.None)
                    {
                        sink.Points().At(index).SetInfo(true);
                        continue;
                    }
                    switch (record.Kind)
                    {
                        case CellKind5.String:
                            point.SetInfo(true);
                            break;
                        case CellKind5.Boolean:
                        case CellKind5.Error:
                            break;
                        // An Empty or Missing item anywhere switches all points to index
                        // numbering.
                        case CellKind5.Empty:
                        case CellKind5.Missing:
                            useIndexes = true;
                            break;
                    }
                    // Once the last point is filled, the loop stops and any remaining items are
                    // ignored.
                    if (index == sink.Points().Count - 1)
                    {
                        break;
                    }
                }

                DataPointList list = sink.Points() as DataPointList;
                if (list != null)
                {
                    // The list is trimmed from the end, removing each trailing point until one has
                    // a caption that is not "" and a kind that is not Blank. Index 0 is never
                    // removed.
                    for (int index = sink.Points().Count - 1; index >= 1; index--)
                    {
                        if (sink.Points().At(index).Caption() != (object)"" && sink.Points().At(index).Kind() != ItemKind.Blank)
                        {
                            break;
                        }
                        (sink.Points() as DataPointList).RemoveAt(index);
                    }
                }
            }

            if (useIndexes)
            {
                // Renumbering clears the info and text flags and sets 1 to Count, so three points
                // get 1, 2 and 3.
                for (int index = 0; index < sink.Points().Count; index++)
                {
                    Element2 point = sink.Points().At(index);
                    point.SetInfo(false);
                    point.SetTextFlag(false);
                    point.SetData((double)(index + 1));
                }
                if (AttributeRules.IsCustom(cell.GetCellKind()))
                {
                    // Custom kinds also reset the layout scale to 1.
                    factory.GetLayout().SetScale(1d);
                }
            }
        }

        // Error-message values are only applied for custom kinds, and the order, title and legend
        // kind are set with them.
        if (AttributeRules.IsCustom(cell.GetCellKind()) && cell.GetErrorMessageValue() != null)
        {
            sink.Format(cell.GetOrder());
            sink.Caption(cell.GetTitle());
            sink.Set(NameResolver.Resolve(cell.GetLegendKind()));
            items = cell.GetErrorMessageValue().ReadValues(true, useFormulaText, ref hasError);
            int position = 0;
            // Null items are treated as an empty list, so the loop does not run.
            foreach (CellRecord2 record in items ?? new ArrayList())
            {
                int index = position;
                double value;
                TryConvertToDouble(record, out value);
                Element2 point = sink.Points().At(index);
                if (point == null)
                {
                    // Unlike the comment pass, this pass stops at the first missing point instead
                    // of skipping it.
                    break;
                }
                point.SetEntry(value);
                text = record.Text;
                if ((text == null || text == "") && record.StringIndex != 0)
                {
                    text = context.GetWorkbook().GetStrings().GetString(record.StringIndex);
                }
                point.SetEntry(text);
                point.SetLinked(inherited);
                position++;
                if (index == sink.Points().Count - 1)
                {
                    break;
                }
            }
        }

        if (IsFormatCharacter(cell.GetCellKind()))
        {
            WriteFormatting(cell.GetCellFormat(), sink.MarkerInfo());
        }

        // The cell's own formatting style wins over the theme's; if neither exists, no format
        // properties are written.
        if (cell.PeekFormattingStyle() != null)
        {
            WriteStyleProperties(cell.GetFormatting(), sink.Format());
        }
        else if (cell.GetTheme().GetFormattingStyle() != null)
        {
            WriteStyleProperties(cell.GetTheme().GetFormattingStyle(), sink.Format());
        }

        // The presence check is on the secondary style, but the cell's primary style value is
        // written; otherwise the theme's primary style is used.
        if (cell.PeekSecondaryStyle() != null)
        {
            WriteElement(cell.GetPrimaryStyleValue(), sink.Line());
        }
        else if (cell.GetTheme().GetPrimaryStyle() != null)
        {
            WriteElement(cell.GetTheme().GetPrimaryStyle(), sink.Line());
        }

        bool pointsWritten = false;
        // When notes exist, each point is filled with its index. For scatter and line kinds the
        // default point is also filled, with index Count, one past the last point.
        if (cell.PeekNotes() != null)
        {
            pointsWritten = true;
            for (int index = 0; index < sink.Points().Count; index++)
            {
                FillDataPoint(cell, sink.Points().At(index), index);
            }
            if (sheet.GetRecordKind() == RecordKind.Scatter || sheet.GetRecordKind() == RecordKind.Line)
            {
                FillDataPoint(cell, sink.DefaultPoint(), sink.Points().Count);
            }
        }
        else if ((cell.PeekSecondaryStyle() != null && !cell.GetPrimaryStyleValue().IsAutomatic())
            || (cell.PeekFormattingStyle() != null && (int)cell.GetFormatting().GetKind() != 0)
            || (cell.PeekCellFormat() != null && (int)cell.GetCellFormat().GetFormatKind() != 0)
            || (cell.PeekCellFormat() != null && (int)cell.GetCellFormat().GetNumberFormat().GetKind() != 0)
            || (cell.PeekCellFormat() != null && (int)cell.GetCellFormat().GetPattern().GetKind() != 0))
        {
            // This branch runs when the line is not automatic or any formatting, format, number
            // format or pattern kind is nonzero. It fills the points without an index.
            pointsWritten = true;
            for (int index = 0; index < sink.Points().Count; index++)
            {
                FillDataPoint(cell, sink.Points().At(index));
            }
            if (sheet.GetRecordKind() == RecordKind.Scatter || sheet.GetRecordKind() == RecordKind.Line)
            {
                FillDataPoint(cell, sink.DefaultPoint());
            }
        }

        // With a marker shape, InsideBase becomes Center and InsideEnd becomes OutsideEnd; any
        // other token is left as it is.
        if (sink.MarkerInfo().GetShape() != MarkerShape.None)
        {
            TokenKind token = sink.Token();
            switch (token)
            {
                case TokenKind.InsideBase:
                    sink.Set(TokenKind.Center);
                    break;
                case TokenKind.OutsideEnd:
                    break;
                case TokenKind.InsideEnd:
                    sink.Set(TokenKind.OutsideEnd);
                    break;
            }
        }

        sink.Set(cell.IsEmptyCell());
        sink.DefaultPoint(cell.GetSpacing());
        if (cell.PeekValidationRule() != null)
        {
            WriteTextRun(cell.ValidationRule(), sink.Labels(), cell.GetCellKind());
            // Per-point text runs are written only when neither FillDataPoint pass ran.
            if (!pointsWritten)
            {
                for (int index = 0; index < sink.Points().Count; index++)
                {
                    WriteTextRun(cell.ValidationRule(), sink.Points().At(index).Labels(), cell.GetCellKind());
                }
            }
        }

        if (cell.PeekBorderStyle() != null)
        {
            WriteElement(cell.BorderStyle(), sink.Border());
        }
        if (cell.PeekFillStyle() != null)
        {
            WriteSheetFills(cell.FillStyle(), sink.Fill());
        }

        // For labels, shadow, extent and bars, the flag is always set, but the matching format is
        // written only when the flag is true.
        sink.Mark(cell.HasValidation());
        sink.Labels(cell.HasLabels());
        if (cell.HasLabels())
        {
            WriteShapeInfo(cell.GetLabels(), sink.LabelFormat());
        }
        sink.Fill(cell.HasShadow());
        if (cell.HasShadow())
        {
            WriteGeometry(cell.GetShadow(), sink.FillFormat());
        }
        sink.Line(cell.HasExtent());
        if (cell.HasExtent())
        {
            WriteChartLayout(cell.GetExtent(), sink.LineFormat());
        }
        sink.Border(cell.HasBars());
        if (cell.HasBars())
        {
            WriteNodeContents(cell.GetUpBar(), sink.UpFormat());
            WriteNodeContents(cell.GetDownBar(), sink.DownFormat());
        }

        // Gap width, overlap, first angle and hole size are cast to int, so any fractional part is
        // dropped.
        sink.DefaultPoint((int)cell.GetGapWidth());
        sink.Labels((int)cell.GetOverlap());
        sink.Fill((int)cell.GetFirstAngle());
        sink.Border(cell.GetVaryColors());
        sink.Line((int)cell.GetHoleSize());
        // An explicit size is written only when auto size is off.
        if (!cell.HasAutoSize())
        {
            sink.Set((float)cell.GetSize());
        }
        // With no marker, the kind and size are not written.
        if (cell.HasNoMarker())
        {
            sink.Set(Marker.None);
        }
        else
        {
            sink.Set(NameResolver.Resolve(cell.GetMarkerKind()));
            sink.Set(cell.GetMarkerSize());
        }
        sink.MarkerInfo(cell.HasMarkerFormat());
        if (cell.HasMarkerFormat())
        {
            WriteMarkerFormat(cell.GetMarkerFormat(), sink.MarkerFormat());
        }
        sink.Set(cell.GetIndex());
        sink.Mark(cell.GetColumnIndex());
        // The no-formatting flag is copied only while isDirty is false.
        if (!isDirty)
        {
            sink.NoFormatting(cell.HasNoFormatting());
        }
        sink.Points(cell.IsHiddenCell());
    }
}
