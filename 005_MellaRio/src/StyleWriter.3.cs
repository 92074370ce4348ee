/*
 * Copies one chart series description (CellFormulaData) into an OutputBuffer. The series formula
 * text comes first, then the category labels and the point values with their number formats. Line
 * and scatter charts then get category and X values added to those same points. Fill, border,
 * per-point formatting, labels, markers, drop lines, trendline, bars, up/down bars, layout
 * numbers, error bars and the name follow. The method reads instance state shared with the rest of
 * StyleWriter (parseFlag, palette, outputFactory, hasPalette) and the static ParseContext, and
 * calls itself for the up and down bars.
 */
using System;
using System.Collections;
using System.Collections.Generic;


using System.IO;

using System.Runtime.Remoting.Lifetime;

using System.Data;

using System.Drawing.Drawing2D;




using System.Data.OleDb;

using System.Xml.Serialization;

using System.IO.Compression;
using System.Drawing.Imaging;
using MellaRio.Charts;
using MellaRio.Charts.Texts;
using System.Security.Cryptography;
using MellaRio.Core.Shapes;
using MellaRio.Core.ConditionalFormatting;
using MellaRio.Core.FormulaParsing.Excel.Functions;
using MellaRio.Core.Collections;
using MellaRio.Core.RecordsHelper;
using MellaRio.Integration.Emf.Core;
using MellaRio.Integration.Emf.Core.Drawing;
using MellaRio.Core.MetaDataStructure;
using MellaRio.Core.SpreadsheetML.Charts;
using MellaRio.Core.RestrictionInterface;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Cloning;
using MellaRio.Core.Parsing;
using MellaRio.Core.Spreadsheet.QueryTables;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections.Charts;
using MellaRio.Core.Spreadsheet.Charts.Trendlines;
using MellaRio.Core.Spreadsheet.Vml;
using MellaRio.Core.Spreadsheet.Charts.Complex;
using MellaRio.Core.FormulaParsing.Ast.Operands;
using MellaRio.Core.Spreadsheet.ODF;
using MellaRio.Core.FormulaParsing.Excel;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Exceptions;

internal partial class StyleWriter : System.IDisposable {
    /// <summary>
    /// Works in fixed stages. The values pass creates the points that the later category, X-value
    /// and formatting passes look up by index. Because of that order, those later passes must stay
    /// after it.
    /// </summary>
    private void WriteNode(CellFormulaData data, OutputBuffer output) {
        int separatorKey = 6;
        string formatCode;
        bool linked;

        // The data kind is written before anything else, whether or not a formula is present.
        output.SetValue(ValueConverter.ToText(data.GetDataKind()));
        // formatCode is reused by the three point loops below. linked is never set to true, so
        // every SetCached, SetShared and SetLocked call receives false.
        formatCode = null;
        linked = false;

        // The stored formula is either plain text, which is copied directly, or a byte array that
        // has to be tokenized. The middle branch skips tokenizing when parseFlag is set and cached
        // text already exists.
        if (data.GetFormula() != null) {
            if (data.GetFormula() is string) {
                output.SetValue(data.GetFormulaText());
            } else if (parseFlag && data.CachedText != null) {
                output.SetValue(data.CachedText);
            } else {
                bool failed = false;
                // The reader is created for this series' workbook and worksheet, and then fed the
                // formula bytes; the cast assumes a non-string formula is a byte[].
                ByteStreamWriter reader = BinaryWriter.Create(data.GetWorkbook(), data.GetWorksheet());
                reader.Read((byte[])data.GetFormula());
                ArrayList tokens = reader.Read(false, parseFlag, ref failed);
                // When tokenizing fails, the cached text is used if present; otherwise nothing
                // more is written for the formula.
                if (failed) {
                    if (data.CachedText != null) {
                        output.SetValue(data.CachedText);
                    }
                } else if (tokens != null && tokens.Count != 0) {
                    // The output text is reset and then built by concatenation. For example,
                    // tokens A, B and C give A, sep, B, sep, C, with no separator after the last
                    // token.
                    output.SetValue("");
                    for (int i = 0; i < tokens.Count; i++) {
                        CellData3 token = (CellData3)tokens[i];
                        output.SetValue(string.Concat(output.Text(), ResolveCellText(token)));
                        if (i != tokens.Count - 1) {
                            // The separator is whatever RecordTableEnumerator.b returns for this
                            // literal and separatorKey.
                            output.SetValue(string.Concat(output.Text(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("✆", separatorKey)));
                        }
                    }
                }
            }
        }

        // Categories are read only when the range is linked and has exactly one row or one column;
        // two-dimensional ranges write no category list.
        if (data.GetCategoryRange() != null && data.IsCategoryLinked()) {
            ArrayRange range = data.GetCategoryRange();
            if (range.RowCount() == 1 || range.ColumnCount() == 1) {
                if (range.RowCount() == 1) {
                    int count;
                    // The count is capped at the settings' maximum. For example, with a maximum of
                    // 100, a single row of 150 columns reads only columns 0 to 99.
                    if (range.ColumnCount() >= data.GetSettings().GetMaxCategoryCount()) {
                        count = data.GetSettings().GetMaxCategoryCount();
                    } else {
                        count = range.ColumnCount();
                    }
                    output.SetValue(new List<string>());
                    for (int column = 0; column < count; column++) {
                        Cell cell = range.GetCell(0, column);
                        // Cells whose value is null are skipped, so the category list can be
                        // shorter than count, and later labels shift to earlier positions.
                        if (cell.GetValue() != null) {
                            string text = cell.GetText();
                            output.Categories().Add(text);
                        }
                    }
                } else if (range.ColumnCount() == 1) {
                    int count;
                    if (range.RowCount() >= data.GetSettings().GetMaxCategoryCount()) {
                        count = data.GetSettings().GetMaxCategoryCount();
                    } else {
                        count = range.RowCount();
                    }
                    output.SetValue(new List<string>());
                    for (int row = 0; row < count; row++) {
                        Cell cell = range.GetCell(row, 0);
                        if (cell.GetValue() != null) {
                            string text = cell.GetText();
                            output.Categories().Add(text);
                        }
                    }
                }
            }
        }

        // The smooth flag is written only when it is set.
        if (data.IsSmooth()) {
            output.Fill(data.IsSmooth());
        }

        // readFailed is shared by the values, category and X-value reads and is not checked
        // afterwards.
        bool readFailed = false;
        ArrayList values = data.GetValuesData().Read(true, parseFlag, ref readFailed);
        // An empty or missing value list ends the method here, so no fill, border, label or
        // error-bar data is written for such a series.
        if (values == null || values.Count == 0) {
            return;
        }

        // Looks for at least one non-string item whose value text parses as a double. If there is
        // none, for example when the values are only "a" and "b", the series format is switched to
        // the Text cell type.
        bool hasNumber = false;
        for (int i = 0; i < values.Count; i++) {
            if ((values[i] as CellData3).Kind != CellValueKind2.String) {
                double parsed = 0d;
                bool isNumber = double.TryParse((values[i] as CellData3).Value.ToString(), out parsed);
                if (isNumber) {
                    hasNumber = true;
                    break;
                }
            }
        }
        if (!hasNumber) {
            data.GetFormat().SetCellType(CellType.Text);
        }

        for (int i = 0; i < values.Count; i++) {
            CellData3 item = (CellData3)values[i];
            // While a filter is active, excluded items get no point at all.
            if (ParseContext.IsFilterActive() && !item.IsIncluded) {
                continue;
            }
            double position;
            // The point is looked up by the number TryConvertToDouble produces for the item.
            TryConvertToDouble(item, out position);
            CellRecord point = output.Points().Get(position);
            point.SetData(item.Value);
            point.SetData(ValueConverter.ToText(item.Kind));
            formatCode = item.FormatString;
            // An empty FormatString falls back to the workbook's number format table when
            // FormatIndex is non-zero; index 0 keeps the empty or null code. The category and
            // X-value loops repeat this rule.
            if ((formatCode == null || formatCode == "") && item.FormatIndex != 0) {
                formatCode = palette.GetWorkbook().GetNumberFormats().GetFormatCode(item.FormatIndex);
            }
            point.SetData(formatCode);
            point.SetCached(linked);
            // Filtered items set one flag in Default mode and two in Extended mode; other modes
            // mark nothing.
            if (item.IsFiltered) {
                if (ParseContext.GetMode() == ParseResult.Default) {
                    point.SetValue(true);
                } else if (ParseContext.GetMode() == ParseResult.Extended) {
                    point.SetEntry(true);
                    point.SetValue(true);
                }
            }
            if (item.Kind == CellValueKind2.String) {
                point.SetIsString(true);
            }
        }

        // Line and scatter charts get a second pass that stores category values on the points
        // already created.
        if (CharClassifier.IsLineChart(data.GetChartKind()) || CharClassifier.IsScatterChart(data.GetChartKind())) {
            bool hasBlanks = false;
            // Having no category data counts as having blanks, which triggers the 1-based
            // renumbering below.
            if (data.GetCategoryData() == null) {
                hasBlanks = true;
            } else {
                values = data.GetCategoryData().Read(true, parseFlag, ref readFailed);
                for (int index = 0; values != null && index < values.Count; index++) {
                    CellData3 item = (CellData3)values[index];
                    double number;
                    TryConvertToDouble(item, out number);
                    CellRecord point = output.Points().Get(index);
                    // Categories past the existing points are skipped rather than creating new
                    // points.
                    if (point == null) {
                        continue;
                    }
                    point.SetValue(number);
                    point.SetValue(item.Value);
                    point.SetValue(ValueConverter.ToText(item.Kind));
                    formatCode = item.FormatString;
                    if ((formatCode == null || formatCode == "") && item.FormatIndex != 0) {
                        formatCode = palette.GetWorkbook().GetNumberFormats().GetFormatCode(item.FormatIndex);
                    }
                    point.SetValue(formatCode);
                    point.SetShared(linked);
                    if (item.Kind == CellValueKind2.String) {
                        point.SetSelected(true);
                    }
                    // Filtered items in Default mode are flagged and then skip the kind switch.
                    // Their string or blank kinds therefore never set the string flag or
                    // hasBlanks.
                    if (item.IsFiltered && ParseContext.GetMode() == ParseResult.Default) {
                        output.Points().Get(index).SetData(true);
                        continue;
                    }
                    switch (item.Kind) {
                        case CellValueKind2.String:
                            point.SetData(true);
                            break;
                        case CellValueKind2.Error:
                        case CellValueKind2.Empty:
                            hasBlanks = true;
                            break;
                    }
                    // Stops once the last point has received a category, so surplus category
                    // values are ignored.
                    if (index == output.Points().Count - 1) {
                        break;
                    }
                }

                // Trailing trimming happens only when the points collection is a TokenList. Points
                // from the end whose value is the empty-string instance, or whose kind is Missing,
                // are removed, and index 0 is always kept.
                TokenList pointList = (object)output.Points() as TokenList;
                if (pointList != null) {
                    int last = output.Points().Count - 1;
                    while (last >= 1
                        && (object.ReferenceEquals(output.Points().Get(last).Value(), "")
                            || output.Points().Get(last).Kind() == ArgumentKind.Missing)) {
                        pointList.RemoveAt(last);
                        last--;
                    }
                }
            }

            // Any blank, error or absent category replaces every point's category with its 1-based
            // position; for example, three points get 1, 2 and 3. Scatter charts also reset the
            // default scale to 1.
            if (hasBlanks) {
                for (int index = 0; index < output.Points().Count; index++) {
                    CellRecord point = output.Points().Get(index);
                    point.SetData(false);
                    point.SetSelected(false);
                    point.SetValue((double)(index + 1));
                }
                if (CharClassifier.IsScatterChart(data.GetChartKind())) {
                    outputFactory.GetDefaults().SetScale(1d);
                }
            }
        }

        // Only scatter charts with X-value data store X values per point. A null read is treated
        // as an empty list.
        if (CharClassifier.IsScatterChart(data.GetChartKind()) && data.GetXValuesData() != null) {
            output.Fill(data.GetXValuesSource());
            output.Text(data.GetXValuesText());
            output.SetValue(ValueConverter.ToText(data.GetXValuesKind()));
            values = data.GetXValuesData().Read(true, parseFlag, ref readFailed);
            int position = 0;
            foreach (object entry in values ?? new ArrayList()) {
                CellData3 item = (CellData3)entry;
                int current = position;
                double number;
                TryConvertToDouble(item, out number);
                CellRecord point = output.Points().Get(current);
                // Stops at the first index without a point and after the last point, so X values
                // never create points.
                if (point == null) {
                    break;
                }
                point.SetEntry(number);
                formatCode = item.FormatString;
                if ((formatCode == null || formatCode == "") && item.FormatIndex != 0) {
                    formatCode = palette.GetWorkbook().GetNumberFormats().GetFormatCode(item.FormatIndex);
                }
                point.SetEntry(formatCode);
                point.SetLocked(linked);
                position++;
                if (current == output.Points().Count - 1) {
                    break;
                }
            }
        }

        // Chart kinds accepted by IsDelimiterCode also get the series format written into the
        // layout.
        if (IsDelimiterCode(data.GetChartKind())) {
            WriteCell(data.GetFormat(), output.Layout());
        }

        // An explicitly set fill or border wins over the one from the series defaults.
        if (data.GetFillSource() != null) {
            WriteBackground(data.GetFill(), output.Fill());
        } else if (data.GetDefaults().GetFill() != null) {
            WriteBrush(data.GetDefaults().GetFill(), output.Fill());
        }

        if (data.GetBorderSource() != null) {
            WriteBorder(data.GetBorder(), output.Lines());
        } else if (data.GetDefaults().GetBorder() != null) {
            WriteChildren(data.GetDefaults().GetBorder(), output.Lines());
        }

        // Per-point formatting runs in at most one of two ways. WriteIndexedNode is used when
        // explicit point data exists. WriteContentNode is used when the series has a non-automatic
        // border, a non-zero fill type, or a format with a non-zero pattern, border style or fill
        // type. Pie charts also format the summary entry, at index equal to the point count.
        bool pointsWritten = false;
        if (data.GetPointsSource() != null) {
            pointsWritten = true;
            for (int index = 0; index < output.Points().Count; index++) {
                WriteIndexedNode(data, output.Points().Get(index), index);
            }
            if (ParseContext.GetChartKind() == TokenKind.PieExploded || ParseContext.GetChartKind() == TokenKind.Pie) {
                WriteIndexedNode(data, output.Summary(), output.Points().Count);
            }
        } else if ((data.GetBorderSource() != null && !data.GetBorder().IsAutomatic())
            || (data.GetFillSource() != null && (int)data.GetFill().GetFillType() != 0)
            || (data.GetFormatSource() != null
                && ((int)data.GetFormat().GetPattern() != 0
                    || (int)data.GetFormat().GetBorder().GetStyle() != 0
                    || (int)data.GetFormat().GetFill().GetFillType() != 0))) {
            pointsWritten = true;
            for (int index = 0; index < output.Points().Count; index++) {
                WriteContentNode(data, output.Points().Get(index));
            }
            if (ParseContext.GetChartKind() == TokenKind.PieExploded || ParseContext.GetChartKind() == TokenKind.Pie) {
                WriteContentNode(data, output.Summary());
            }
        }

        // When the layout reference is not absolute, inclusive comparisons become strict
        // (LessOrEqual to LessThan, GreaterOrEqual to GreaterThan); other operators stay as they
        // are.
        if (output.Layout().GetRefKind() != RefKind2.Absolute) {
            ComparisonOperator comparison = output.Operator();
            switch (comparison) {
                case ComparisonOperator.LessOrEqual:
                    output.SetValue(ComparisonOperator.LessThan);
                    break;
                case ComparisonOperator.GreaterOrEqual:
                    output.SetValue(ComparisonOperator.GreaterThan);
                    break;
            }
        }

        output.SetValue(data.GetOrder());
        output.Summary(data.GetIndex());
        // The element is always applied to the labels. It is copied onto each point's format only
        // when no per-point pass ran above, so it never replaces formatting those passes wrote.
        if (data.GetElementSource() != null) {
            WriteElement(data.GetElement(), output.Labels(), data.GetChartKind());
            if (!pointsWritten) {
                for (int index = 0; index < output.Points().Count; index++) {
                    WriteElement(data.GetElement(), output.Points().Get(index).Format(), data.GetChartKind());
                }
            }
        }

        if (data.GetMarkerSource() != null) {
            WriteShapeItem(data.GetMarker(), output.Markers());
        }
        if (data.GetLabelSource() != null) {
            WriteTextItem(data.GetLabels(), output.Values());
        }

        // Each optional part has its presence flag written whether or not the part exists, and the
        // part's content follows only when the flag is true.
        output.SetFlag(data.IsVaryColors());
        output.Labels(data.HasDropLines());
        if (data.HasDropLines()) {
            WriteElement(data.GetDropLines(), output.DropLines());
        }
        output.Values(data.HasTrendline());
        if (data.HasTrendline()) {
            WriteRuns(data.GetTrendline(), output.Trendline());
        }
        output.Lines(data.HasBars());
        if (data.HasBars()) {
            WriteText(data.GetBars(), output.Bars());
        }
        output.Markers(data.HasUpDownBars());
        if (data.HasUpDownBars()) {
            // Up and down bars are themselves CellFormulaData, so they are written by this same
            // method into their own buffers.
            WriteNode(data.GetUpBars(), output.UpBars());
            WriteNode(data.GetDownBars(), output.DownBars());
        }

        output.Summary((int)data.GetAxisGroup());
        output.Labels((int)data.GetGapWidth());
        output.Values((int)data.GetOverlap());
        output.Markers(data.GetExplosion());
        output.Lines((int)data.GetBubbleScale());
        // An explicit size is written only when automatic sizing is off.
        if (!data.IsAutoSize()) {
            output.SetValue((float)data.GetSize());
        }
        // When there are no error bars, only ErrorKind.None is written; otherwise the type text
        // and the value are written.
        if (data.IsErrorBarNone()) {
            output.SetValue(ErrorKind.None);
        } else {
            output.SetValue(ValueConverter.ToText(data.GetErrorType()));
            output.SetValue(data.GetErrorValue());
        }
        output.Layout(data.HasErrorBars());
        if (data.HasErrorBars()) {
            ApplyCellStyles(data.GetErrorBars(), output.ErrorBars());
        }

        output.SetValue(data.GetName());
        output.SetFlag(data.IsVisible());
        // The shape is written only when hasPalette is false.
        if (!hasPalette) {
            output.Shape(data.GetShape());
        }
        output.Points(data.GetPoints());
    }
}
