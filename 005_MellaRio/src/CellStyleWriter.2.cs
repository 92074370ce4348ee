/*
 * Copies one chart series from the source model `cell` into the output writer `host`. It fills in
 * the series name, the value points, the X values and bubble sizes, and then the formatting,
 * lines, labels and layout settings. The steps run in a fixed order because later steps read what
 * earlier ones produced: points are created while values are written, and X values, sizes and
 * per-point formatting then look up those same points by index. A series with no collected values
 * stops right after its name and negative-value flag are set.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class CellStyleWriter : IDisposable {
    private void WriteNode(CellValue2 cell, IPlotHost host) {
        host.SetNameKind(ItemKeyFactory.ToKey(cell.GetNameKind()));
        string format = null;
        bool formatLinked = false;

        // A name source that is already a string is used as-is. When hidden cells are included and
        // cached text exists, that text is used. Otherwise the source is read as bytes and
        // resolved into cell entries.
        if (cell.GetNameSource() != null) {
            if (cell.GetNameSource() is string) {
                host.SetName(cell.GetNameText());
            } else if (includeHidden && cell.text != null) {
                host.SetName(cell.text);
            } else {
                bool failed = false;
                RangeDataSource reader = WriterFactory.Create(cell.GetNameBook(), cell.GetNameSheet());
                reader.Load((byte[])cell.GetNameSource());
                ArrayList parts = reader.Collect(false, includeHidden, ref failed);
                // If the name cannot be resolved, the cached text is used instead, when there is
                // any. When there is no cached text, the name is left unset.
                if (failed) {
                    if (cell.text != null) {
                        host.SetName(cell.text);
                    }
                } else if (parts != null && parts.Count != 0) {
                    // The name is rebuilt from empty by appending each part's text, with the
                    // separator from `RecordTableEnumerator.b` between parts but not after the
                    // last. For parts A, B, C the result is A, sep, B, sep, C.
                    host.SetName("");
                    for (int i = 0; i < parts.Count; i++) {
                        CellEntry part = (CellEntry)parts[i];
                        host.SetName(string.Concat(host.GetName(), ResolveCellText(part)));
                        if (i != parts.Count - 1) {
                            host.SetName(string.Concat(host.GetName(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)));
                        }
                    }
                }
            }
        }

        // Name parts are only taken from a range that is a single row or a single column. Any
        // other shape leaves the name parts unset.
        if (cell.GetNameRange() != null && cell.IsNameFromRange()) {
            CellRange5 range = cell.GetNameRange();
            int count;
            if (range.GetRowCount() == 1) {
                // The number of cells read is capped at the owner's limit. For example, with a
                // limit of 10 and a row of 12 columns, only the first 10 columns are read.
                if (range.GetColumnCount() >= cell.GetOwner().GetLimit()) {
                    count = cell.GetOwner().GetLimit();
                } else {
                    count = range.GetColumnCount();
                }
                host.SetNameParts(new List<string>());
                for (int column = 0; column < count; column++) {
                    Cell3 item = range.GetCell(0, column);
                    // Cells with a null value add nothing, so the list can be shorter than
                    // `count`.
                    if (item.GetValue() != null) {
                        host.GetNameParts().Add(item.GetDisplayString());
                    }
                }
            } else if (range.GetColumnCount() == 1) {
                if (range.GetRowCount() >= cell.GetOwner().GetLimit()) {
                    count = cell.GetOwner().GetLimit();
                } else {
                    count = range.GetRowCount();
                }
                host.SetNameParts(new List<string>());
                for (int row = 0; row < count; row++) {
                    Cell3 item = range.GetCell(row, 0);
                    if (item.GetValue() != null) {
                        host.GetNameParts().Add(item.GetDisplayString());
                    }
                }
            }
        }

        if (cell.ShowsNegatives()) {
            host.SetShowNegatives(cell.ShowsNegatives());
        }

        // `unresolved` is shared by the value, X-value and size collections below and is never
        // checked afterwards.
        bool unresolved = false;
        ArrayList values = cell.GetValues().Collect(true, includeHidden, ref unresolved);
        // With no values, the method returns here and writes no points, formatting or layout
        // settings.
        if (values == null || values.Count == 0) {
            return;
        }

        // Finds out whether any non-text entry's value parses as a double.
        bool hasNumber = false;
        for (int i = 0; i < values.Count; i++) {
            CellEntry entry = values[i] as CellEntry;
            if (entry.Kind == ValueKind5.Text) {
                continue;
            }
            double number = 0d;
            if (double.TryParse(entry.Value.ToString(), out number)) {
                hasNumber = true;
                break;
            }
        }
        // When no such number exists, the series border is given no line. This changes `cell`'s
        // border before it is written out below.
        if (!hasNumber) {
            cell.GetBorder().SetLineStyle(LineStyle2.None);
        }

        // Creates one point per value, except hidden entries when the workbook plots visible cells
        // only. Skipped entries get no point, so later point indexes can differ from value
        // indexes.
        for (int i = 0; i < values.Count; i++) {
            CellEntry entry = (CellEntry)values[i];
            if (workbook.PlotsVisibleOnly() && !entry.IsVisible) {
                continue;
            }
            double position;
            TryGetNumber(entry, out position);
            INodeWriter node = host.GetPoints().GetByValue(position);
            node.SetValueRaw(entry.Value);
            node.SetValueKind(ItemKeyFactory.ToKey(entry.Kind));
            // An empty format code falls back to the book's number format table via `FormatIndex`.
            // An index of 0 means no fallback.
            format = entry.FormatCode;
            if ((format == null || format == "") && entry.FormatIndex != 0) {
                format = context.GetBook().GetNumberFormats().GetCode(entry.FormatIndex);
            }
            node.SetValueFormat(format);
            // `formatLinked` is only assigned `false`, so every format is written as unlinked.
            node.SetValueFormatLinked(formatLinked);
            // Blank cells are marked skipped in NotPlotted mode, and both interpolated and skipped
            // in Interpolated mode. In any other mode they are left as ordinary points.
            if (entry.IsBlank) {
                if (workbook.GetBlankMode() == ActiveFilter.NotPlotted) {
                    node.SetSkipped(true);
                } else if (workbook.GetBlankMode() == ActiveFilter.Interpolated) {
                    node.SetInterpolated(true);
                    node.SetSkipped(true);
                }
            }
            if (entry.Kind == ValueKind5.Text) {
                node.SetValueIsText(true);
            }
        }

        bool useIndexes = false;
        if (ColorGroup.IsScatterKind(cell.GetChartKind()) || ColorGroup.IsBubbleKind(cell.GetChartKind())) {
            // Scatter and bubble series with no X values fall back to index-based X positions.
            if (cell.GetXValues() == null) {
                useIndexes = true;
            } else {
                // X values are matched to existing points by position. An X value with no matching
                // point is passed over.
                ArrayList xValues = cell.GetXValues().Collect(true, includeHidden, ref unresolved);
                for (int i = 0; xValues != null && i < xValues.Count; i++) {
                    CellEntry entry = (CellEntry)xValues[i];
                    int index = i;
                    double number;
                    TryGetNumber(entry, out number);
                    INodeWriter node = host.GetPoints().Get(index);
                    if (node == null) {
                        continue;
                    }
                    node.SetXNumber(number);
                    node.SetXRaw(entry.Value);
                    node.SetXKind(ItemKeyFactory.ToKey(entry.Kind));
                    format = entry.FormatCode;
                    if ((format == null || format == "") && entry.FormatIndex != 0) {
                        format = context.GetBook().GetNumberFormats().GetCode(entry.FormatIndex);
                    }
                    node.SetXFormat(format);
                    node.SetXFormatLinked(formatLinked);
                    if (entry.Kind == ValueKind5.Text) {
                        node.SetXIsText(true);
                    }
                    // In NotPlotted mode a blank X hides its point's X value. The `continue` also
                    // bypasses the last-point check below.
                    if (entry.IsBlank && workbook.GetBlankMode() == ActiveFilter.NotPlotted) {
                        host.GetPoints().Get(index).SetXHidden(true);
                        continue;
                    }
                    switch (entry.Kind) {
                    case ValueKind5.Text:
                        node.SetXHidden(true);
                        break;
                    // A single error or empty X value switches the whole series to index-based X
                    // positions.
                    case ValueKind5.Error:
                    case ValueKind5.Empty:
                        useIndexes = true;
                        break;
                    }
                    // Stops once the last point has been given an X value, so extra X values are
                    // ignored.
                    if (index == host.GetPoints().Count - 1) {
                        break;
                    }
                }

                // Removes trailing points whose source is the empty string or whose kind is Blank,
                // scanning backwards. The scan stops at the first point that is neither and never
                // removes the point at index 0.
                ValueList list = host.GetPoints() as ValueList;
                if (list != null) {
                    for (int i = host.GetPoints().Count - 1; i >= 1; i--) {
                        if (host.GetPoints().Get(i).GetSource() == (object)"" || host.GetPoints().Get(i).GetKind() == RecordKind4.Blank) {
                            list.RemoveAt(i);
                        } else {
                            break;
                        }
                    }
                }
            }
        }

        // Index-based X replaces each point's X with its 1-based position, so three points get 1,
        // 2, 3. Any earlier hidden or text flags are cleared. For bubble charts the scaling factor
        // is also reset to 1.
        if (useIndexes) {
            for (int i = 0; i < host.GetPoints().Count; i++) {
                INodeWriter point = host.GetPoints().Get(i);
                point.SetXHidden(false);
                point.SetXIsText(false);
                point.SetXNumber((double)(i + 1));
            }
            if (ColorGroup.IsBubbleKind(cell.GetChartKind())) {
                factory.GetScaling().SetFactor(1d);
            }
        }

        // For bubble series with sizes, this overrides the negative-value flag set earlier with
        // the bubble-specific setting.
        if (ColorGroup.IsBubbleKind(cell.GetChartKind()) && cell.GetSizes() != null) {
            host.SetShowNegatives(cell.ShowsNegativeBubbles());
            host.SetBubbleScale(cell.GetBubbleScale());
            host.SetSizeRepresentation(ItemKeyFactory.ToKey(cell.GetSizeRepresentation()));
            ArrayList sizes = cell.GetSizes().Collect(true, includeHidden, ref unresolved);
            int counter = 0;
            // Sizes are applied to points in order. The loop stops at the first missing point or
            // after the last point.
            foreach (CellEntry entry in sizes ?? new ArrayList()) {
                int index = counter;
                double size;
                TryGetNumber(entry, out size);
                INodeWriter point = host.GetPoints().Get(index);
                if (point == null) {
                    break;
                }
                point.SetSize(size);
                format = entry.FormatCode;
                if ((format == null || format == "") && entry.FormatIndex != 0) {
                    format = context.GetBook().GetNumberFormats().GetCode(entry.FormatIndex);
                }
                point.SetSizeFormat(format);
                point.SetSizeFormatLinked(formatLinked);
                counter++;
                if (index == host.GetPoints().Count - 1) {
                    break;
                }
            }
        }

        // The border written here may already have had its line style set to None by the no-number
        // check above.
        if (this.SupportsLineFormat(cell.GetChartKind())) {
            this.WriteBorder(cell.GetBorder(), host.GetLineWriter());
        }
        // Series-level marker and fill formats take priority over the default format's.
        if (cell.GetMarker() != null) {
            this.WriteNode(cell.GetMarkerFormat(), host.GetMarkerWriter());
        } else if (cell.GetDefaultFormat().GetMarker() != null) {
            this.WriteNode(cell.GetDefaultFormat().GetMarker(), host.GetMarkerWriter());
        }
        if (cell.GetFill() != null) {
            this.WriteFill(cell.GetFillFormat(), host.GetFillWriter());
        } else if (cell.GetDefaultFormat().GetFill() != null) {
            this.WriteFill(cell.GetDefaultFormat().GetFill(), host.GetFillWriter());
        }

        bool writeEachPoint = false;
        // When explicit per-point formats exist, each point is written together with its index.
        // Pie charts also get the template point, with index equal to the point count.
        if (cell.GetPoints() != null) {
            writeEachPoint = true;
            for (int i = 0; i < host.GetPoints().Count; i++) {
                this.WriteNode(cell, host.GetPoints().Get(i), i);
            }
            if (workbook.GetChartKind() == RecordKind2.PieExploded || workbook.GetChartKind() == RecordKind2.Pie) {
                this.WriteNode(cell, host.GetTemplatePoint(), host.GetPoints().Count);
            }
        } else if ((cell.GetFill() != null && !cell.GetFillFormat().IsAutomatic())
            || (cell.GetMarker() != null && (int)cell.GetMarkerFormat().GetKind() != 0)
            || (cell.GetBorderSettings() != null && ((int)cell.GetBorder().GetLineStyle() != 0
                || (int)cell.GetBorder().GetColor().GetColorKind() != 0
                || (int)cell.GetBorder().GetFill().GetKind() != 0))) {
            writeEachPoint = true;
            for (int i = 0; i < host.GetPoints().Count; i++) {
                this.WriteNode(cell, host.GetPoints().Get(i));
            }
            if (workbook.GetChartKind() == RecordKind2.PieExploded || workbook.GetChartKind() == RecordKind2.Pie) {
                this.WriteNode(cell, host.GetTemplatePoint());
            }
        }

        // When the series has a visible line, alternate element kinds are mapped to their primary
        // or secondary kind.
        if (host.GetLineWriter().GetStyle() != CellStyle8.None) {
            switch (host.GetElementKind()) {
            case ElementKind2.PrimaryAlternate:
                host.SetElementKind(ElementKind2.Primary);
                break;
            case ElementKind2.SecondaryAlternate:
                host.SetElementKind(ElementKind2.Secondary);
                break;
            }
        }

        host.SetIndex(cell.GetIndex());
        host.SetOrder(cell.GetOrder());
        if (cell.GetDataLabels() != null) {
            this.WriteFormatting(cell.GetLabelFormat(), host.GetLabelWriter(), cell.GetChartKind());
            // Per-point label formatting is only copied when the points were not already written
            // individually above.
            if (!writeEachPoint) {
                for (int i = 0; i < host.GetPoints().Count; i++) {
                    this.WriteFormatting(cell.GetLabelFormat(), host.GetPoints().Get(i).GetLabelWriter(), cell.GetChartKind());
                }
            }
        }
        if (cell.GetTrendline() != null) {
            this.WriteRunStyle(cell.GetTrendlineFormat(), host.GetTrendlineWriter());
        }
        if (cell.GetErrorBars() != null) {
            this.WriteBorders(cell.GetErrorBarFormat(), host.GetErrorBarWriter());
        }

        host.SetVariedByPoint(cell.GetVariedByPoint());
        host.SetHasDropLines(cell.HasDropLines());
        if (cell.HasDropLines()) {
            this.WriteBorder(cell.GetDropLines(), host.GetDropLinesWriter());
        }
        host.SetHasHighLowLines(cell.HasHighLowLines());
        if (cell.HasHighLowLines()) {
            this.WriteBorder(cell.GetHighLowLines(), host.GetHighLowLinesWriter());
        }
        host.SetHasSeriesLines(cell.HasSeriesLines());
        if (cell.HasSeriesLines()) {
            this.WriteBorder(cell.GetSeriesLines(), host.GetSeriesLinesWriter());
        }
        host.SetHasUpDownBars(cell.HasUpDownBars());
        if (cell.HasUpDownBars()) {
            this.WriteColumnProperties(cell.GetUpBars(), host.GetUpBarsWriter());
            this.WriteColumnProperties(cell.GetDownBars(), host.GetDownBarsWriter());
        }

        host.SetGapWidth((int)cell.GetGapWidth());
        host.SetOverlap((int)cell.GetOverlap());
        host.SetFirstSliceAngle((int)cell.GetFirstSliceAngle());
        host.SetVaryColors(cell.GetVaryColors());
        host.SetHoleSize((int)cell.GetHoleSize());
        // Explosion is only written when it is not automatic.
        if (!cell.IsAutoExplosion()) {
            host.SetExplosion((float)cell.GetExplosion());
        }
        // A default split writes the Auto separator. Otherwise the split type and split value are
        // written.
        if (cell.HasDefaultSplit()) {
            host.SetSeparator(Separator.Auto);
        } else {
            host.SetSplitType(ItemKeyFactory.ToKey(cell.GetSplitType()));
            host.SetSplitValue(cell.GetSplitValue());
        }
        host.SetHasShadow(cell.HasShadow());
        if (cell.HasShadow()) {
            this.WriteCell(cell.GetShadow(), host.GetShadowWriter());
        }
        host.SetSmoothing(cell.GetSmoothing());
        host.SetInvertIfNegative(cell.GetInvertIfNegative());
        // The series colour index is only copied when `hasCustomColors` is not set.
        if (!hasCustomColors) {
            host.SetColorIndex(cell.GetColorIndex());
        }
        host.SetPointCount(cell.GetPointCount());
    }
}
