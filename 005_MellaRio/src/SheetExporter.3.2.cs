/*
 * Copies one chart series from a RecordSource into a FormulaNode in a fixed order: name, then
 * categories, then values, then XY categories and sizes, then line and fill formatting, then
 * per-point formatting, then series-level options. The method reads the shared fields
 * includeHidden, context, book, factory and hasCustomPalette. When the series has no values it
 * returns before any formatting or options are written. When the source carries non-default line,
 * fill or marker settings, WriteNode calls itself once for each written point, so the whole
 * sequence also runs at point level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetExporter : IDisposable
{
    private void WriteNode(RecordSource source, FormulaNode target)
    {
        // The chart kind is set first but may be narrowed later to its non-varied form once the
        // color mode of the target format is known.
        target.SetChartKind(ValueConverter2.Map(source.Kind()));
        string format = null;
        bool formatLinked = false;

        // The raw name is used in one of three ways: as direct text, as the cached name when
        // hidden cells are included, or as bytes that are parsed below.
        if (source.RawName() != null)
        {
            if (source.RawName() is string)
            {
                target.SetName(source.NameText());
            }
            else if (includeHidden && source.CachedName != null)
            {
                target.SetName(source.CachedName);
            }
            else
            {
                bool isError = false;
                // The archive is built for the source's book and sheet so the byte-encoded
                // reference is read in that context before its values are collected.
                ArchiveFactory archive = ArchiveFactory.Create(source.Book(), source.Sheet());
                archive.Load((byte[])source.RawName());
                ArrayList nameParts = archive.ReadValues(false, includeHidden, ref isError);
                // On a read error only the cached name is used, and if that is null the target
                // name stays unset.
                if (isError)
                {
                    if (source.CachedName != null)
                    {
                        target.SetName(source.CachedName);
                    }
                }
                else if (nameParts != null && nameParts.Count != 0)
                {
                    int separatorKey = 10;
                    // The name is built by appending each part's text, with a decoded separator
                    // between parts but not after the last one; three parts give "A", separator,
                    // "B", separator, "C".
                    target.SetName("");
                    for (int i = 0; i < nameParts.Count; i++)
                    {
                        CellValue2 part = (CellValue2)nameParts[i];
                        target.SetName(string.Concat(target.GetName(), ReadCellText(part)));
                        if (i != nameParts.Count - 1)
                        {
                            target.SetName(string.Concat(target.GetName(), RecordTableEnumerator.Decode("℀", separatorKey)));
                        }
                    }
                }
            }
        }

        // Categories come from the range only when the source says to use it, and only for a
        // single-row or single-column range; other shapes leave categories unset.
        if (source.CategoryRange() != null && source.UsesCategoryRange())
        {
            CellArea area = source.CategoryRange();
            if (area.RowCount() == 1 || area.ColumnCount() == 1)
            {
                int count;
                if (area.RowCount() == 1)
                {
                    // Reads are capped at MaxPoints; for example 300 columns with a limit of 255
                    // reads columns 0 to 254. Cells whose computed value is null are skipped, so
                    // the list can be shorter than count and its positions need not match columns.
                    if (area.ColumnCount() >= source.Limits().MaxPoints())
                    {
                        count = source.Limits().MaxPoints();
                    }
                    else
                    {
                        count = area.ColumnCount();
                    }
                    target.SetCategories(new List<string>());
                    for (int column = 0; column < count; column++)
                    {
                        CellRecord3 cell = area.CellAt(0, column);
                        if (cell.ComputedValue() != null)
                        {
                            string text = cell.FormatText();
                            target.Categories().Add(text);
                        }
                    }
                }
                else
                {
                    if (area.RowCount() >= source.Limits().MaxPoints())
                    {
                        count = source.Limits().MaxPoints();
                    }
                    else
                    {
                        count = area.RowCount();
                    }
                    target.SetCategories(new List<string>());
                    for (int row = 0; row < count; row++)
                    {
                        CellRecord3 cell = area.CellAt(row, 0);
                        if (cell.ComputedValue() != null)
                        {
                            string text = cell.FormatText();
                            target.Categories().Add(text);
                        }
                    }
                }
            }
        }

        // Hidden is only ever set to true here; a visible source leaves the target's default
        // unchanged.
        if (source.IsHidden())
        {
            target.SetHidden(source.IsHidden());
        }

        bool hasError = false;
        ArrayList values = source.Values().ReadValues(true, includeHidden, ref hasError);
        // With no values the method ends here, so formats, per-point data and series options are
        // all left unwritten.
        if (values == null || values.Count == 0)
        {
            return;
        }

        // Text values are ignored in this scan; if no other value parses as a double, the source
        // format's kind is switched to Text, which changes the source as well as what is written
        // later.
        bool hasNumber = false;
        for (int i = 0; i < values.Count; i++)
        {
            if ((values[i] as CellValue2).Kind == ValueKind6.Text)
            {
                continue;
            }
            double parsed = 0d;
            if (double.TryParse((values[i] as CellValue2).Value.ToString(), out parsed))
            {
                hasNumber = true;
                break;
            }
        }
        if (!hasNumber)
        {
            source.Format().SetKind(CellKind.Text);
        }

        for (int i = 0; i < values.Count; i++)
        {
            CellValue2 value = (CellValue2)values[i];
            // Skipping excluded values means a point's index can be lower than the index of its
            // value, and the category and size passes below match by point index.
            if (context.OnlyIncluded() && !value.Included)
            {
                continue;
            }
            double number;
            // The return value of TryReadNumber is not checked, so the point gets whatever number
            // it puts out.
            TryReadNumber(value, out number);
            IOutputWriter point = target.Points().Add(number);
            point.SetValue(value.Value);
            point.SetValueKind(ValueConverter2.Map(value.Kind));
            // An explicit format string wins; an empty or null one falls back to the book's format
            // table only when FormatIndex is non-zero. formatLinked is never changed in this
            // method, so every point is written with it false.
            format = value.FormatString;
            if ((format == null || format == "") && value.FormatIndex != 0)
            {
                format = book.Settings().Formats().Get(value.FormatIndex);
            }
            point.SetNumberFormat(format);
            point.SetFormatLinked(formatLinked);
            // Hidden values are handled by grouping: Standard hides the point, PercentStacked also
            // excludes it, and any other grouping writes it as visible.
            if (value.Hidden)
            {
                if (context.Grouping() == DataFormatInfo.Standard)
                {
                    point.SetHidden(true);
                }
                else if (context.Grouping() == DataFormatInfo.PercentStacked)
                {
                    point.SetExcluded(true);
                    point.SetHidden(true);
                }
            }
            if (value.Kind == ValueKind6.Text)
            {
                point.SetIsText(true);
            }
        }

        // Category values are matched to already-written points by index, and the loop stops at
        // the last point, so extra categories are ignored.
        if (FlagChecker.IsNumericCategoryCode(source.Code()) || FlagChecker.IsXYCode(source.Code()))
        {
            bool resetCategories = false;
            if (source.CategorySource() == null)
            {
                resetCategories = true;
            }
            else
            {
                values = source.CategorySource().ReadValues(true, includeHidden, ref hasError);
                for (int i = 0; values != null && i < values.Count; i++)
                {
                    CellValue2 category = (CellValue2)values[i];
                    int index = i;
                    double number;
                    TryReadNumber(category, out number);
                    IOutputWriter point = target.Points().GetAt(index);
                    if (point == null)
                    {
                        continue;
                    }
                    point.SetCategory(number);
                    point.SetCategoryValue(category.Value);
                    point.SetCategoryKind(ValueConverter2.Map(category.Kind));
                    format = category.FormatString;
                    if ((format == null || format == "") && category.FormatIndex != 0)
                    {
                        format = book.Settings().Formats().Get(category.FormatIndex);
                    }
                    point.SetCategoryFormat(format);
                    point.SetCategoryFormatLinked(formatLinked);
                    if (category.Kind == ValueKind6.Text)
                    {
                        point.SetCategoryIsString(true);
                    }
                    // A hidden category under Standard grouping is marked as text and skips the
                    // kind switch, so a hidden error or blank does not trigger the reset below.
                    if (category.Hidden && context.Grouping() == DataFormatInfo.Standard)
                    {
                        target.Points().GetAt(index).SetCategoryAsText(true);
                        continue;
                    }
                    switch (category.Kind)
                    {
                        case ValueKind6.Text:
                            point.SetCategoryAsText(true);
                            break;
                        // A single error or blank category is enough to discard every category and
                        // fall back to sequential numbering.
                        case ValueKind6.Error:
                        case ValueKind6.Blank:
                            resetCategories = true;
                            break;
                    }
                    if (index == target.Points().Count - 1)
                    {
                        break;
                    }
                }

                // Trailing points are trimmed from the end down to index 1, so index 0 is never
                // removed. Keys are compared by reference with the literal empty string, and a
                // point is dropped when that comparison matches or its status is Removed. The scan
                // stops at the first point that fails both tests.
                ItemGroup group = (object)target.Points() as ItemGroup;
                if (group != null)
                {
                    for (int last = target.Points().Count - 1; last >= 1; last--)
                    {
                        if ((object)target.Points().GetAt(last).GetKey() != (object)""
                            && target.Points().GetAt(last).GetStatus() != Status.Removed)
                        {
                            break;
                        }
                        group.RemoveAt(last);
                    }
                }
            }

            // The reset numbers categories from 1, so four points get 1, 2, 3 and 4 as plain
            // numbers, and for XY codes the axis scale is set to 1.
            if (resetCategories)
            {
                for (int i = 0; i < target.Points().Count; i++)
                {
                    IOutputWriter point = target.Points().GetAt(i);
                    point.SetCategoryAsText(false);
                    point.SetCategoryIsString(false);
                    point.SetCategory((double)(i + 1));
                }
                if (FlagChecker.IsXYCode(source.Code()))
                {
                    factory.Axis().SetScale(1d);
                }
            }
        }

        // Sizes are applied by point index, and the loop stops at the first missing point or after
        // the last point, so surplus sizes are ignored.
        if (FlagChecker.IsXYCode(source.Code()) && source.SizeSource() != null)
        {
            target.SetSizeRepresentation(source.SizeRepresentation());
            target.SetSizeScale(source.SizeScale());
            target.SetSizeKind(ValueConverter2.Map(source.SizeKind()));
            ArrayList sizes = source.SizeSource().ReadValues(true, includeHidden, ref hasError);
            int index = 0;
            foreach (object item in sizes ?? new ArrayList())
            {
                CellValue2 size = (CellValue2)item;
                int current = index;
                double number;
                TryReadNumber(size, out number);
                IOutputWriter point = target.Points().GetAt(current);
                if (point == null)
                {
                    break;
                }
                point.SetSize(number);
                format = size.FormatString;
                if ((format == null || format == "") && size.FormatIndex != 0)
                {
                    format = book.Settings().Formats().Get(size.FormatIndex);
                }
                point.SetSizeFormat(format);
                point.SetSizeFormatLinked(formatLinked);
                index++;
                if (current == target.Points().Count - 1)
                {
                    break;
                }
            }
        }

        if (IsSpecialCode(source.Code()))
        {
            WriteItem(source.Format(), target.Format());
        }

        // The custom fill is copied when present, otherwise the defaults' fill; if neither exists
        // the target fill is untouched. Line below follows the same rule.
        if (source.CustomFill() != null)
        {
            WriteFillFormat(source.Fill(), target.Fill());
        }
        else if (source.Defaults().Fill() != null)
        {
            WriteFillFormat(source.Defaults().Fill(), target.Fill());
        }

        if (source.CustomLine() != null)
        {
            WriteLineFormat(source.Line(), target.Line());
        }
        else if (source.Defaults().Line() != null)
        {
            WriteLineFormat(source.Defaults().Line(), target.Line());
        }

        // With explicit point formats, each point is written by index, and radar codes also write
        // a closing point at index Count. Otherwise, any non-default line, fill or marker setting
        // reruns this method on each point.
        bool hasPointFormats = false;
        if (source.PointFormats() != null)
        {
            hasPointFormats = true;
            for (int i = 0; i < target.Points().Count; i++)
            {
                WriteNodeAt(source, target.Points().GetAt(i), i);
            }
            if (context.Code() == FormatCode.RadarFilled || context.Code() == FormatCode.Radar)
            {
                WriteNodeAt(source, target.ClosingPoint(), target.Points().Count);
            }
        }
        else if ((source.CustomLine() != null && !source.Line().IsDefault())
            || (source.CustomFill() != null && (int)source.Fill().FillKind() != 0)
            || (source.PointFormat() != null && (int)source.Format().LineKind() != 0)
            || (source.PointFormat() != null && (int)source.Format().Marker().MarkerKind() != 0)
            || (source.PointFormat() != null && (int)source.Format().Fill().FillKind() != 0))
        {
            hasPointFormats = true;
            for (int i = 0; i < target.Points().Count; i++)
            {
                WriteNode(source, target.Points().GetAt(i));
            }
            if (context.Code() == FormatCode.RadarFilled || context.Code() == FormatCode.Radar)
            {
                WriteNode(source, target.ClosingPoint());
            }
        }

        // Varied chart kinds only stay varied when the color mode is Varied; Basic and Stacked
        // variants are narrowed, and other kinds are left as set at the start.
        if (target.Format().ColorMode() != ColorRole.Varied)
        {
            switch (target.ChartKind())
            {
                case CellKind4.BasicVaried:
                    target.SetChartKind(CellKind4.Basic);
                    break;
                case CellKind4.StackedVaried:
                    target.SetChartKind(CellKind4.Stacked);
                    break;
            }
        }

        target.SetOrder(source.Order());
        target.SetIndex(source.Index());

        // Label style goes to the series, and is copied to each point only when neither per-point
        // pass above ran.
        if (source.LabelSource() != null)
        {
            WriteCellStyle(source.Labels(), target.Labels(), source.Code());
            if (!hasPointFormats)
            {
                for (int i = 0; i < target.Points().Count; i++)
                {
                    WriteCellStyle(source.Labels(), target.Points().GetAt(i).Labels(), source.Code());
                }
            }
        }

        if (source.HeaderSource() != null)
        {
            WriteTextRun(source.Header(), target.Header());
        }
        if (source.ShapeSource() != null)
        {
            WriteBoundedShape(source.Shape(), target.Shape());
        }

        // Each line or bar flag is always written, but its formatting is copied only when the flag
        // is true.
        target.SetSmooth(source.IsSmooth());
        target.SetHasSeriesLines(source.HasSeriesLines());
        if (source.HasSeriesLines())
        {
            WriteShapeGroup(source.SeriesLines(), target.SeriesLines());
        }
        target.SetHasHighLowLines(source.HasHighLowLines());
        if (source.HasHighLowLines())
        {
            WriteCharacterProperties(source.HighLowLines(), target.HighLowLines());
        }
        target.SetHasDropLines(source.HasDropLines());
        if (source.HasDropLines())
        {
            WriteElementGroup(source.DropLines(), target.DropLines());
        }
        target.SetHasUpDownBars(source.HasUpDownBars());
        if (source.HasUpDownBars())
        {
            WriteEntries(source.UpBars(), target.UpBars());
            WriteEntries(source.DownBars(), target.DownBars());
        }

        // These double options are truncated to int, so a gap width of 150.7 becomes 150.
        target.SetGapWidth((int)source.GapWidth());
        target.SetOverlap((int)source.Overlap());
        target.SetFirstSliceAngle((int)source.FirstSliceAngle());
        target.SetHoleSize(source.HoleSize());
        target.SetSplitValue((int)source.SplitValue());
        // Explosion is written only when the source marks it as non-default; otherwise the target
        // keeps its own value.
        if (!source.IsDefaultExplosion())
        {
            target.SetExplosion((float)source.Explosion());
        }
        // Rotation is written only with an explicit alignment; automatic alignment leaves rotation
        // unset.
        if (source.IsAutoAlignment())
        {
            target.SetAlignment(Justification.Automatic);
        }
        else
        {
            target.SetAlignment(ValueConverter2.Map(source.Alignment()));
            target.SetRotation(source.Rotation());
        }

        target.SetHasErrorBars(source.HasErrorBars());
        if (source.HasErrorBars())
        {
            WriteToken(source.ErrorBars(), target.ErrorBars());
        }

        target.SetAxisGroup(source.AxisGroup());
        target.SetShapeKind(source.ShapeKind());
        // The series palette is copied only when no custom palette is in use, so a custom palette
        // is not overwritten per series.
        if (!hasCustomPalette)
        {
            target.SetPalette(source.Palette());
        }
        target.SetPointSource(source.PointSource());
    }
}
