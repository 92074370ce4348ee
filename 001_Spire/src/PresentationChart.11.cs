/*
 * Copies the formatting of one parsed source series (ChartSeriesDataFormat) onto an output series
 * (ChartSeries2), using a ChartModel for the theme color palette and the application name. Refresh
 * runs as one long sequence. It starts with series flags and the series name. Next come the point
 * data labels and the error bars. After that it handles trendlines, the series line and per-point
 * lines, fills, dashes and markers. It then applies per-point fills and explosion, and finishes
 * with chart-type extras such as high-low lines, hole size, up/down bars and the first slice
 * angle. Several later steps read back values written earlier on the series line and marker (fill
 * kind, automatic flag, color), so changing the order changes the output. The partial-class
 * helpers ResolveFont, CreateFont, ResolveFillColor, ToHatchStyle and the Convert* family turn
 * source formats into output values.
 */
using System;
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial class PresentationChart : ChartElementBase, IChart
{
    /// <summary>
    /// Writes every supported setting of range onto exponentSerie and returns nothing; all results
    /// are side effects on the series, its points and its sub-objects. title is a member of this
    /// class that is read as a number for the smoothing rule, and listStyle supplies the theme
    /// palette for scheme colors. Every per-point loop runs to exponentSerie.GetPoints().Count, so
    /// the output point collection must already hold its final size before this is called.
    /// </summary>
    void Refresh(ChartSeriesDataFormat range, ChartSeries2 exponentSerie, ChartModel listStyle)
    {
        // The last point index and the vary-colors flag are copied unchanged before any other
        // step, and nothing later in the method overwrites them.
        exponentSerie.SetLastPointIndex(range.lastPointIndex);
        exponentSerie.SetVaryColors(range.IsVaryColor);

        if (range.IsSmooth == TriState.True
            || (range.IsSmooth == TriState.Null && title != ""
                && Convert.ToInt32(Convert.ToDouble(title)) >= 14
                && listStyle.GetApplication().ToString().Contains(TextLineFormatCollection.b("", 6))))
        {
            exponentSerie.SetSmooth(true);
        }

        // The explicit source text takes priority as the name; otherwise the text of the first
        // named-range cell is used; with neither, the series keeps whatever name it already had.
        if (range.sourceText != "")
        {
            exponentSerie.SetName(range.sourceText);
        }
        else if (range.namedRange.Count > 0)
        {
            // Only the first cell of the named range is read; any further cells do not contribute
            // to the name.
            exponentSerie.SetName(range.namedRange[0].InternalCell.GetText());
        }

        // All label work, and also the error-bar setup nested inside the point loop, runs only
        // when a label collection exists, is not marked deleted, and the series has at least one
        // point. A deleted collection leaves every point label and both error-bar sets at their
        // current state.
        if (range.DataLabels != null && !range.DataLabels.IsDelete)
        {
            ChartDataLabelCollection dataLabels = range.DataLabels;
            // Walks output points by position. Source labels refer to points through their ID,
            // which is compared with this index, so an ID is a zero-based point position.
            for (int index = 0; index < exponentSerie.GetPoints().Count; index++)
            {
                // With neither Values nor YValues the series has nothing to label, so every point
                // is skipped. The test sits inside the loop, so it is evaluated once per point
                // with the same result.
                if (range.Values.Count == 0 && range.YValues.Count == 0)
                {
                    continue;
                }
                // A point whose value cell has the Error cell type gets no label settings at all.
                // Indexes at or past the end of Values are not tested here and are processed
                // normally.
                if (range.Values.Count > index && range.Values[index].InternalCell.GetCellType() == TextDirection.Error)
                {
                    continue;
                }

                // The object from GetSize is this point's label; every remaining step of this
                // iteration writes to it.
                var pointLabel = exponentSerie.GetPoints().Get(index).GetSize();

                // found records whether any source label has this point's ID. If none does, the
                // collection-level font is applied at the later check.
                bool found = false;
                // Only the first source label whose ID equals index is used, because the match
                // ends with a break.
                for (int shapeIndex = 0; shapeIndex < dataLabels.Count; shapeIndex++)
                {
                    ChartDataLabel dataLabel = dataLabels[shapeIndex];
                    if (dataLabel.ID != index)
                    {
                        continue;
                    }
                    found = true;
                    // The collection-level font is the baseline: its name, style and size are kept
                    // wherever the matching label leaves a property unset.
                    Font defaultFont = ResolveFont(range.DataLabels.TextProperties, false, false, true);
                    string textStyleName = defaultFont.Name;
                    FontStyle fontStyle = defaultFont.Style;
                    float size = defaultFont.Size;
                    // There are three font sources in priority order. First come the label's own
                    // text properties, built through CreateFont. Next is the latin font of its
                    // text range, used with a range height and bold state. Last are the paragraph
                    // and range character properties combined with the baseline font name.
                    if (dataLabel.TextProperties != null)
                    {
                        pointLabel.GetFrame().SetFont(CreateFont(dataLabel.TextProperties, false, false));
                    }
                    else if (dataLabel.TextFrame != null && dataLabel.TextFrame.TextRange != null && dataLabel.TextFrame.TextRange.Format.LatinFont != null)
                    {
                        textStyleName = dataLabel.TextFrame.TextRange.Format.LatinFont.FontName;
                        // A NaN height means unset and keeps the baseline size.
                        if (!float.IsNaN(dataLabel.TextFrame.TextRange.Format.FontHeight))
                        {
                            size = dataLabel.TextFrame.TextRange.Format.FontHeight;
                        }
                        // Bold is tri-state: Null keeps the baseline style, while False and True
                        // assign Regular or Bold outright. That assignment replaces the whole
                        // FontStyle value, so other baseline flags such as Italic are dropped.
                        if (dataLabel.TextFrame.TextRange.Format.IsBold == TriState.False)
                        {
                            fontStyle = FontStyle.Regular;
                        }
                        else if (dataLabel.TextFrame.TextRange.Format.IsBold == TriState.True)
                        {
                            fontStyle = FontStyle.Bold;
                        }
                        pointLabel.GetFrame().SetFont(new Font(textStyleName, size, fontStyle));
                    }
                    else
                    {
                        // Paragraph defaults are read first and then overridden by the text range
                        // when one exists, so with both present the range decides size and bold.
                        if (dataLabel.TextFrame != null && dataLabel.TextFrame.Paragraphs.Count > 0)
                        {
                            if (!float.IsNaN(dataLabel.TextFrame.Paragraphs[0].DefaultCharacterProperties.FontHeight))
                            {
                                size = dataLabel.TextFrame.Paragraphs[0].DefaultCharacterProperties.FontHeight;
                            }
                            if (dataLabel.TextFrame.Paragraphs[0].DefaultCharacterProperties.IsBold == TriState.False)
                            {
                                fontStyle = FontStyle.Regular;
                            }
                            else if (dataLabel.TextFrame.Paragraphs[0].DefaultCharacterProperties.IsBold == TriState.True)
                            {
                                fontStyle = FontStyle.Bold;
                            }
                        }
                        if (dataLabel.TextFrame != null && dataLabel.TextFrame.TextRange != null)
                        {
                            // Here an unset range height falls back to the baseline size and
                            // discards any size taken from the paragraph. Example: paragraph
                            // height 12, range height NaN and baseline 10 give 10.
                            size = float.IsNaN(dataLabel.TextFrame.TextRange.Format.FontHeight) ? defaultFont.Size : dataLabel.TextFrame.TextRange.Format.FontHeight;
                            if (dataLabel.TextFrame.TextRange.Format.IsBold == TriState.False)
                            {
                                fontStyle = FontStyle.Regular;
                            }
                            else if (dataLabel.TextFrame.TextRange.Format.IsBold == TriState.True)
                            {
                                fontStyle = FontStyle.Bold;
                            }
                        }
                        // The font name in this branch always comes from the baseline font; only
                        // size and style vary.
                        pointLabel.GetFrame().SetFont(new Font(textStyleName, size, fontStyle));
                    }
                    break;
                }

                // Labels in LabelList color the fill and border of the point named by their own
                // ID, not by the current index. Their writes are therefore the same on every outer
                // iteration.
                int labelCount = range.DataLabels.LabelList.Count;
                for (int listIndex = 0; listIndex < labelCount; listIndex++)
                {
                    ChartDataLabel customLabel = (ChartDataLabel)range.DataLabels.LabelList[listIndex];
                    int pointIndex = customLabel.ID;
                    // Only solid fills and solid lines are transferred; any other fill type leaves
                    // that part of the label frame unchanged.
                    if (customLabel.Fill.FillType == FillFormatType.Solid)
                    {
                        exponentSerie.GetPoints().Get(pointIndex).GetSize().GetFrame().GetArea().SetColor(customLabel.Fill.SolidColor.Color);
                    }
                    if (customLabel.Line.FillType == FillFormatType.Solid)
                    {
                        exponentSerie.GetPoints().Get(pointIndex).GetSize().GetFrame().GetBorder().SetColor(customLabel.Line.SolidFillColor.Color);
                    }
                }

                // A point with no matching source label gets the collection font, which is the
                // same value used as the baseline above.
                if (!found)
                {
                    pointLabel.GetFrame().SetFont(ResolveFont(range.DataLabels.TextProperties, false, false, true));
                }

                // A collection-level text color is written to the frame when it resolves. The
                // label-specific color step further down runs later, so it overrides this one.
                if (range.DataLabels.TextProperties != null
                    && range.DataLabels.TextProperties.Paragraphs.Count > 0
                    && range.DataLabels.TextProperties.Paragraphs[0].DefaultCharacterProperties != null)
                {
                    Color color = ResolveFillColor(range.DataLabels.TextProperties.Paragraphs[0].ParagraphProperties.DefaultTextRangeProperties.Fill, exponentSerie.GetModel().GetTheme());
                    // Color.Empty is treated as no color, so the frame keeps its previous color
                    // instead of being cleared.
                    if (color != Color.Empty)
                    {
                        pointLabel.GetFrame().SetColor(color);
                    }
                    // Word wrap is only ever switched off here and never switched back on.
                    if (!range.DataLabels.TextProperties.WordWrap)
                    {
                        exponentSerie.GetDownBars().SetTextWrap(false);
                    }
                }

                // The first source label with this point's ID decides the label color. If it has a
                // text range fill, its colors come from its text runs. Otherwise, if it has text
                // properties, the color comes from their paragraph default. Both paths end with a
                // break.
                for (int shapeIndex = 0; shapeIndex < range.DataLabels.Count; shapeIndex++)
                {
                    ChartDataLabel dataLabel = range.DataLabels[shapeIndex];
                    if (dataLabel.ID == index && dataLabel.TextFrame != null && dataLabel.TextFrame.TextRange != null && dataLabel.TextFrame.TextRange.Fill != null)
                    {
                        // Every non-blank run is resolved in turn, so the last run with a
                        // resolvable color sets the frame color. Example: runs "12" in red and "%"
                        // in blue leave blue.
                        for (int paragraphIndex = 0; paragraphIndex < dataLabel.TextFrame.Paragraphs.Count; paragraphIndex++)
                        {
                            TextParagraph paragraph = dataLabel.TextFrame.Paragraphs[paragraphIndex];
                            for (int textRangeIndex = 0; textRangeIndex < paragraph.TextRanges.Count; textRangeIndex++)
                            {
                                TextRange textRange = paragraph.TextRanges[textRangeIndex];
                                // Whitespace-only runs are ignored. The Trim call requires each
                                // run's Text to be non-null.
                                if (!string.IsNullOrEmpty(textRange.Text.Trim()))
                                {
                                    Color color = ResolveFillColor(textRange.Fill, exponentSerie.GetModel().GetTheme());
                                    if (color != Color.Empty)
                                    {
                                        pointLabel.GetFrame().SetColor(color);
                                    }
                                }
                            }
                        }
                        // This break also stops the later text-properties check for the same
                        // label, so a text range fill takes priority over text properties.
                        break;
                    }
                    if (dataLabel.ID == index && dataLabel.TextProperties != null
                        && dataLabel.TextProperties.Paragraphs.Count > 0
                        && dataLabel.TextProperties.Paragraphs[0].DefaultCharacterProperties != null)
                    {
                        Color color = ResolveFillColor(dataLabel.TextProperties.Paragraphs[0].ParagraphProperties.DefaultTextRangeProperties.Fill, exponentSerie.GetModel().GetTheme());
                        if (color != Color.Empty)
                        {
                            pointLabel.GetFrame().SetColor(color);
                        }
                        break;
                    }
                }

                // X error bars are configured inside the point loop. Their settings do not depend
                // on index, so each iteration writes the same values.
                if (range.errorBarsX != null)
                {
                    var errorBarsX = exponentSerie.GetErrorBarsX();
                    // The bar value count follows the output point count. The X bars are flagged
                    // non-vertical, and the Y block below never calls SetVertical.
                    errorBarsX.SetValueCount(exponentSerie.GetPoints().Count);
                    errorBarsX.SetVertical(false);
                    // End caps are shown unless the source reports that it has none.
                    errorBarsX.SetShowEndCap(!range.errorBarsX.HasNoEndCap());

                    // A positive explicit value is used as given. Zero, a negative value or a
                    // missing element falls back to a default chosen by value type: 0.1 for
                    // FixedValue, 5 for Percentage, 1 for StandardDeviation. For Custom or
                    // StandardError no value is written. The fallback reads ValueTypeElement
                    // without a null test, so in that case the element must exist.
                    if (range.errorBarsX.ValueElement != null && range.errorBarsX.ValueElement.Value > 0f)
                    {
                        errorBarsX.SetValue((double)range.errorBarsX.ValueElement.Value);
                    }
                    else
                    {
                        switch (range.errorBarsX.ValueTypeElement.Value)
                        {
                            case ErrorValueType.FixedValue:
                                errorBarsX.SetValue(0.1);
                                break;
                            case ErrorValueType.Percentage:
                                errorBarsX.SetValue(5d);
                                break;
                            case ErrorValueType.StandardDeviation:
                                errorBarsX.SetValue(1d);
                                break;
                        }
                    }

                    // Maps the source value-type enum onto the TabStop values the writer uses; a
                    // value outside the five cases leaves the type unchanged.
                    if (range.errorBarsX.ValueTypeElement != null)
                    {
                        switch (range.errorBarsX.ValueTypeElement.Value)
                        {
                            case ErrorValueType.CustomErrorBars:
                                errorBarsX.SetValueType(TabStop.Custom);
                                break;
                            case ErrorValueType.FixedValue:
                                errorBarsX.SetValueType(TabStop.FixedValue);
                                break;
                            case ErrorValueType.Percentage:
                                errorBarsX.SetValueType(TabStop.Percentage);
                                break;
                            case ErrorValueType.StandardDeviation:
                                errorBarsX.SetValueType(TabStop.StandardDeviation);
                                break;
                            case ErrorValueType.StandardError:
                                errorBarsX.SetValueType(TabStop.StandardError);
                                break;
                        }
                    }

                    // Direction comes from the bar type. With a Custom value type, the formula of
                    // the first cell of the plus and/or minus reference is passed on as a
                    // one-element object array. That first cell must exist and be a CellElement
                    // because it is indexed and cast without checks. Empty formulas are not passed
                    // on.
                    if (range.errorBarsX.BarTypeElement != null)
                    {
                        switch (range.errorBarsX.BarTypeElement.Value)
                        {
                            case ErrorBarSimpleType.Both:
                                errorBarsX.SetDirection(ErrorBarDirectionCode.Both);
                                // GetValueType reads back the type just set above, so this Custom
                                // test depends on the value-type switch running first.
                                if (errorBarsX.GetValueType() == TabStop.Custom)
                                {
                                    CellElement plusCell = (CellElement)range.errorBarsX.PlusValues.Reference.Cells[0];
                                    if (!string.IsNullOrEmpty(plusCell.Formula))
                                    {
                                        exponentSerie.GetErrorBarsY().SetPlusValues(new object[] { plusCell.Formula });
                                    }
                                    CellElement minusCell = (CellElement)range.errorBarsX.MinusValues.Reference.Cells[0];
                                    if (!string.IsNullOrEmpty(minusCell.Formula))
                                    {
                                        exponentSerie.GetErrorBarsY().SetPlusValues(new object[] { minusCell.Formula });
                                    }
                                }
                                break;
                            case ErrorBarSimpleType.Minus:
                                errorBarsX.SetDirection(ErrorBarDirectionCode.Minus);
                                if (errorBarsX.GetValueType() == TabStop.Custom)
                                {
                                    CellElement plusCell = (CellElement)range.errorBarsX.PlusValues.Reference.Cells[0];
                                    if (!string.IsNullOrEmpty(plusCell.Formula))
                                    {
                                        exponentSerie.GetErrorBarsY().SetPlusValues(new object[] { plusCell.Formula });
                                    }
                                }
                                break;
                            case ErrorBarSimpleType.Plus:
                                errorBarsX.SetDirection(ErrorBarDirectionCode.Plus);
                                if (errorBarsX.GetValueType() == TabStop.Custom)
                                {
                                    CellElement minusCell = (CellElement)range.errorBarsX.MinusValues.Reference.Cells[0];
                                    if (!string.IsNullOrEmpty(minusCell.Formula))
                                    {
                                        exponentSerie.GetErrorBarsY().SetPlusValues(new object[] { minusCell.Formula });
                                    }
                                }
                                break;
                        }
                    }

                    // Line formatting comes from GetLineFormat when it has a real fill (neither
                    // UnDefined nor None); otherwise it comes from the shape properties wrapped in
                    // a ChartEffectFormat. With neither, the bar line keeps its current look.
                    var lineFormat = range.errorBarsX.GetLineFormat();
                    if (lineFormat != null && lineFormat.FillType != FillFormatType.UnDefined && lineFormat.FillType != FillFormatType.None)
                    {
                        // Only a solid effective fill sets a color and switches off automatic
                        // coloring; other fill types still copy width, compound type, dash, cap,
                        // join and arrows.
                        if (lineFormat.FillFormat.EffectiveFillType == FillFormatType.Solid)
                        {
                            errorBarsX.GetLine().SetFillKind(SixAlignment.Solid);
                            errorBarsX.GetLine().SetAutomatic(false);
                            // A scheme color is rebuilt from the theme when its name matches the
                            // given constant and its scheme index is below the palette length. The
                            // palette color is wrapped in a ColorAdjuster, the stored color
                            // transforms are applied to it, and the adjusted result becomes the
                            // line color. Otherwise the stored color is used directly.
                            if (lineFormat.FillFormat.SolidFillColor.SchemeColor != SchemeColor.None
                                && lineFormat.FillFormat.SolidFillColor.Color.Name == TextLineFormatCollection.b("", 6)
                                && listStyle.GetTheme().GetColorScheme().GetColors().Length > lineFormat.FillFormat.ThemeColor.SchemeIndex)
                            {
                                Color defaultColor = listStyle.GetTheme().GetColorScheme().GetColors()[lineFormat.FillFormat.ThemeColor.SchemeIndex];
                                ColorFormat.ColorAdjuster defaultValue = new ColorFormat.ColorAdjuster(defaultColor);
                                lineFormat.FillFormat.SolidFillColor.ColorTransforms.Apply(defaultValue);
                                errorBarsX.GetLine().SetColor(defaultValue.ToColor());
                            }
                            else
                            {
                                errorBarsX.GetLine().SetColor(lineFormat.FillFormat.SolidFillColor.Color);
                            }
                        }
                        var lineStyle = errorBarsX.GetLine().GetStyle();
                        // A NaN width is replaced by 1 so the style always receives a number.
                        lineStyle.SetWidth(double.IsNaN(lineFormat.Width) ? 1d : lineFormat.Width);
                        // Compound type, dash, cap, join and both arrow ends are each translated
                        // through the matching Convert* helper of this class.
                        lineStyle.SetCompound(ConvertTextLineStyle(lineFormat.Style));
                        lineStyle.SetDash(ConvertDashStyle(lineFormat.DashStyle));
                        lineStyle.SetCap(ConvertCapStyle(lineFormat.CapStyle));
                        lineStyle.SetJoin(ConvertJoinType(lineFormat.JoinStyle));
                        lineStyle.SetBeginArrow(ConvertEndType(lineFormat.LineBeginType));
                        lineStyle.SetBeginArrow(ConvertEndLength(lineFormat.LineBeginLength));
                        lineStyle.SetBeginArrow(ConvertEndWidth(lineFormat.LineBeginWidth));
                        lineStyle.SetEndArrow(ConvertEndType(lineFormat.LineEndType));
                        lineStyle.SetEndArrow(ConvertEndLength(lineFormat.LineEndLength));
                        lineStyle.SetEndArrow(ConvertEndWidth(lineFormat.LineEndWidth));
                    }
                    else if (range.errorBarsX.ShapeProperties != null)
                    {
                        // The shape properties are wrapped with this chart as context so their
                        // Line can be read in the same way as the line format above.
                        ChartEffectFormat chartEffectFormat = new ChartEffectFormat(range.errorBarsX.ShapeProperties, this);
                        if (chartEffectFormat.Line.FillFormat.EffectiveFillType == FillFormatType.Solid)
                        {
                            errorBarsX.GetLine().SetFillKind(SixAlignment.Solid);
                            errorBarsX.GetLine().SetAutomatic(false);
                            if (chartEffectFormat.Line.FillFormat.SolidFillColor.SchemeColor != SchemeColor.None
                                && chartEffectFormat.Line.FillFormat.SolidFillColor.Color.Name == TextLineFormatCollection.b("", 6)
                                && listStyle.GetTheme().GetColorScheme().GetColors().Length > chartEffectFormat.Line.FillFormat.ThemeColor.SchemeIndex)
                            {
                                Color defaultColor = listStyle.GetTheme().GetColorScheme().GetColors()[chartEffectFormat.Line.FillFormat.ThemeColor.SchemeIndex];
                                ColorFormat.ColorAdjuster defaultValue = new ColorFormat.ColorAdjuster(defaultColor);
                                chartEffectFormat.Line.FillFormat.SolidFillColor.ColorTransforms.Apply(defaultValue);
                                errorBarsX.GetLine().SetColor(defaultValue.ToColor());
                            }
                            else
                            {
                                errorBarsX.GetLine().SetColor(chartEffectFormat.Line.FillFormat.SolidFillColor.Color);
                            }
                        }
                        if (chartEffectFormat.Line != null)
                        {
                            var lineStyle = errorBarsX.GetLine().GetStyle();
                            // As in the other branch, a NaN width becomes 1.
                            lineStyle.SetWidth(double.IsNaN(chartEffectFormat.Line.Width) ? 1d : chartEffectFormat.Line.Width);
                            lineStyle.SetCompound(ConvertTextLineStyle(chartEffectFormat.Line.Style));
                            lineStyle.SetDash(ConvertDashStyle(chartEffectFormat.Line.DashStyle));
                            lineStyle.SetCap(ConvertCapStyle(chartEffectFormat.Line.CapStyle));
                            lineStyle.SetJoin(ConvertJoinType(chartEffectFormat.Line.JoinStyle));
                            lineStyle.SetBeginArrow(ConvertEndType(chartEffectFormat.Line.LineBeginType));
                            lineStyle.SetBeginArrow(ConvertEndLength(chartEffectFormat.Line.LineBeginLength));
                            lineStyle.SetBeginArrow(ConvertEndWidth(chartEffectFormat.Line.LineBeginWidth));
                            lineStyle.SetEndArrow(ConvertEndType(chartEffectFormat.Line.LineEndType));
                            lineStyle.SetEndArrow(ConvertEndLength(chartEffectFormat.Line.LineEndLength));
                            lineStyle.SetEndArrow(ConvertEndWidth(chartEffectFormat.Line.LineEndWidth));
                        }
                    }
                }

                // Y error bars follow the same steps as the X bars, except that SetVertical is not
                // called: count, end caps, value with type-based defaults, value type, direction
                // with custom formulas, and line formatting.
                if (range.errorBarsY != null)
                {
                    ErrorBarWriter errorBarsY = exponentSerie.GetErrorBarsY();
                    errorBarsY.SetValueCount(exponentSerie.GetPoints().Count);
                    errorBarsY.SetShowEndCap(!range.errorBarsY.HasNoEndCap());

                    // Defaults for a missing or non-positive value match the X bars: 0.1 fixed, 5
                    // percent, 1 standard deviation, nothing for the other types.
                    if (range.errorBarsY.ValueElement != null && range.errorBarsY.ValueElement.Value > 0f)
                    {
                        errorBarsY.SetValue((double)range.errorBarsY.ValueElement.Value);
                    }
                    else
                    {
                        switch (range.errorBarsY.ValueTypeElement.Value)
                        {
                            case ErrorValueType.FixedValue:
                                errorBarsY.SetValue(0.1);
                                break;
                            case ErrorValueType.Percentage:
                                errorBarsY.SetValue(5d);
                                break;
                            case ErrorValueType.StandardDeviation:
                                errorBarsY.SetValue(1d);
                                break;
                        }
                    }

                    // An unlisted value type leaves the current type in place, which the Custom
                    // checks below then read.
                    if (range.errorBarsY.ValueTypeElement != null)
                    {
                        switch (range.errorBarsY.ValueTypeElement.Value)
                        {
                            case ErrorValueType.CustomErrorBars:
                                errorBarsY.SetValueType(TabStop.Custom);
                                break;
                            case ErrorValueType.FixedValue:
                                errorBarsY.SetValueType(TabStop.FixedValue);
                                break;
                            case ErrorValueType.Percentage:
                                errorBarsY.SetValueType(TabStop.Percentage);
                                break;
                            case ErrorValueType.StandardDeviation:
                                errorBarsY.SetValueType(TabStop.StandardDeviation);
                                break;
                            case ErrorValueType.StandardError:
                                errorBarsY.SetValueType(TabStop.StandardError);
                                break;
                        }
                    }

                    // For the Custom value type, the first cells of the plus and minus references
                    // must exist and be CellElement instances; each non-empty formula is wrapped
                    // as a single-element object array.
                    if (range.errorBarsY.BarTypeElement != null)
                    {
                        switch (range.errorBarsY.BarTypeElement.Value)
                        {
                            case ErrorBarSimpleType.Both:
                                errorBarsY.SetDirection(ErrorBarDirectionCode.Both);
                                if (errorBarsY.GetValueType() == TabStop.Custom)
                                {
                                    CellElement plusCell = (CellElement)range.errorBarsY.PlusValues.Reference.Cells[0];
                                    if (!string.IsNullOrEmpty(plusCell.Formula))
                                    {
                                        exponentSerie.GetErrorBarsY().SetPlusValues(new object[] { plusCell.Formula });
                                    }
                                    CellElement minusCell = (CellElement)range.errorBarsY.MinusValues.Reference.Cells[0];
                                    if (!string.IsNullOrEmpty(minusCell.Formula))
                                    {
                                        exponentSerie.GetErrorBarsY().SetMinusValues(new object[] { minusCell.Formula });
                                    }
                                }
                                break;
                            case ErrorBarSimpleType.Minus:
                                errorBarsY.SetDirection(ErrorBarDirectionCode.Minus);
                                if (errorBarsY.GetValueType() == TabStop.Custom)
                                {
                                    CellElement plusCell = (CellElement)range.errorBarsY.PlusValues.Reference.Cells[0];
                                    if (!string.IsNullOrEmpty(plusCell.Formula))
                                    {
                                        exponentSerie.GetErrorBarsY().SetPlusValues(new object[] { plusCell.Formula });
                                    }
                                }
                                break;
                            case ErrorBarSimpleType.Plus:
                                errorBarsY.SetDirection(ErrorBarDirectionCode.Plus);
                                if (errorBarsY.GetValueType() == TabStop.Custom)
                                {
                                    CellElement minusCell = (CellElement)range.errorBarsY.MinusValues.Reference.Cells[0];
                                    if (!string.IsNullOrEmpty(minusCell.Formula))
                                    {
                                        exponentSerie.GetErrorBarsY().SetMinusValues(new object[] { minusCell.Formula });
                                    }
                                }
                                break;
                        }
                    }

                    // The line source is chosen exactly as for the X bars: a line format with a
                    // real fill first, otherwise the shape properties.
                    var lineFormat = range.errorBarsY.GetLineFormat();
                    if (lineFormat != null && lineFormat.FillType != FillFormatType.UnDefined && lineFormat.FillType != FillFormatType.None)
                    {
                        if (lineFormat.FillFormat.EffectiveFillType == FillFormatType.Solid)
                        {
                            errorBarsY.GetLine().SetFillKind(SixAlignment.Solid);
                            errorBarsY.GetLine().SetAutomatic(false);
                            // A theme-derived color is used only when the scheme index fits the
                            // palette; otherwise the stored solid color is copied.
                            if (lineFormat.FillFormat.SolidFillColor.SchemeColor != SchemeColor.None
                                && lineFormat.FillFormat.SolidFillColor.Color.Name == TextLineFormatCollection.b("", 6)
                                && listStyle.GetTheme().GetColorScheme().GetColors().Length > lineFormat.FillFormat.ThemeColor.SchemeIndex)
                            {
                                Color defaultColor = listStyle.GetTheme().GetColorScheme().GetColors()[lineFormat.FillFormat.ThemeColor.SchemeIndex];
                                ColorFormat.ColorAdjuster defaultValue = new ColorFormat.ColorAdjuster(defaultColor);
                                lineFormat.FillFormat.SolidFillColor.ColorTransforms.Apply(defaultValue);
                                errorBarsY.GetLine().SetColor(defaultValue.ToColor());
                            }
                            else
                            {
                                errorBarsY.GetLine().SetColor(lineFormat.FillFormat.SolidFillColor.Color);
                            }
                        }
                        var lineStyle = errorBarsY.GetLine().GetStyle();
                        // A NaN width again defaults to 1.
                        lineStyle.SetWidth(double.IsNaN(lineFormat.Width) ? 1d : lineFormat.Width);
                        lineStyle.SetCompound(ConvertTextLineStyle(lineFormat.Style));
                        lineStyle.SetDash(ConvertDashStyle(lineFormat.DashStyle));
                        lineStyle.SetCap(ConvertCapStyle(lineFormat.CapStyle));
                        lineStyle.SetJoin(ConvertJoinType(lineFormat.JoinStyle));
                        lineStyle.SetBeginArrow(ConvertEndType(lineFormat.LineBeginType));
                        lineStyle.SetBeginArrow(ConvertEndLength(lineFormat.LineBeginLength));
                        lineStyle.SetBeginArrow(ConvertEndWidth(lineFormat.LineBeginWidth));
                        lineStyle.SetEndArrow(ConvertEndType(lineFormat.LineEndType));
                        lineStyle.SetEndArrow(ConvertEndLength(lineFormat.LineEndLength));
                        lineStyle.SetEndArrow(ConvertEndWidth(lineFormat.LineEndWidth));
                    }
                    else if (range.errorBarsY.ShapeProperties != null)
                    {
                        // ChartEffectFormat gives the shape properties a Line view that matches
                        // the line-format branch.
                        ChartEffectFormat chartEffectFormat = new ChartEffectFormat(range.errorBarsY.ShapeProperties, this);
                        if (chartEffectFormat.Line.FillFormat.EffectiveFillType == FillFormatType.Solid)
                        {
                            errorBarsY.GetLine().SetFillKind(SixAlignment.Solid);
                            errorBarsY.GetLine().SetAutomatic(false);
                            if (chartEffectFormat.Line.FillFormat.SolidFillColor.SchemeColor != SchemeColor.None
                                && chartEffectFormat.Line.FillFormat.SolidFillColor.Color.Name == TextLineFormatCollection.b("", 6)
                                && listStyle.GetTheme().GetColorScheme().GetColors().Length > chartEffectFormat.Line.FillFormat.ThemeColor.SchemeIndex)
                            {
                                Color defaultColor = listStyle.GetTheme().GetColorScheme().GetColors()[chartEffectFormat.Line.FillFormat.ThemeColor.SchemeIndex];
                                ColorFormat.ColorAdjuster defaultValue = new ColorFormat.ColorAdjuster(defaultColor);
                                chartEffectFormat.Line.FillFormat.SolidFillColor.ColorTransforms.Apply(defaultValue);
                                errorBarsY.GetLine().SetColor(defaultValue.ToColor());
                            }
                            else
                            {
                                errorBarsY.GetLine().SetColor(chartEffectFormat.Line.FillFormat.SolidFillColor.Color);
                            }
                        }
                        if (chartEffectFormat.Line != null)
                        {
                            var lineStyle = errorBarsY.GetLine().GetStyle();
                            lineStyle.SetWidth(double.IsNaN(chartEffectFormat.Line.Width) ? 1d : chartEffectFormat.Line.Width);
                            lineStyle.SetCompound(ConvertTextLineStyle(chartEffectFormat.Line.Style));
                            lineStyle.SetDash(ConvertDashStyle(chartEffectFormat.Line.DashStyle));
                            lineStyle.SetCap(ConvertCapStyle(chartEffectFormat.Line.CapStyle));
                            lineStyle.SetJoin(ConvertJoinType(chartEffectFormat.Line.JoinStyle));
                            lineStyle.SetBeginArrow(ConvertEndType(chartEffectFormat.Line.LineBeginType));
                            lineStyle.SetBeginArrow(ConvertEndLength(chartEffectFormat.Line.LineBeginLength));
                            lineStyle.SetBeginArrow(ConvertEndWidth(chartEffectFormat.Line.LineBeginWidth));
                            lineStyle.SetEndArrow(ConvertEndType(chartEffectFormat.Line.LineEndType));
                            lineStyle.SetEndArrow(ConvertEndLength(chartEffectFormat.Line.LineEndLength));
                            lineStyle.SetEndArrow(ConvertEndWidth(chartEffectFormat.Line.LineEndWidth));
                        }
                    }
                }

                // A non-empty collection number format unlinks the label from the source data
                // format and applies that format; an empty string keeps the source link.
                if (range.DataLabels.NumberFormat != "")
                {
                    pointLabel.SetSourceLinked(false);
                    pointLabel.SetNumberFormat(range.DataLabels.NumberFormat);
                }
                // The separator text selects one of the PaperSize2 values. Null and any text that
                // matches none of the compared constants both give Default.
                string separator = range.DataLabels.Separator;
                if (separator == null)
                {
                    pointLabel.SetSeparator(PaperSize2.Default);
                }
                else if (separator == TextLineFormatCollection.b("", 6))
                {
                    pointLabel.SetSeparator(PaperSize2.Space);
                }
                else if (separator == TextLineFormatCollection.b("", 6))
                {
                    pointLabel.SetSeparator(PaperSize2.Semicolon);
                }
                else if (separator == TextLineFormatCollection.b("", 6))
                {
                    pointLabel.SetSeparator(PaperSize2.NewLine);
                }
                else if (separator == TextLineFormatCollection.b("", 6))
                {
                    pointLabel.SetSeparator(PaperSize2.Period);
                }
                else if (separator == TextLineFormatCollection.b("", 6))
                {
                    pointLabel.SetSeparator(PaperSize2.Comma);
                }
                else
                {
                    pointLabel.SetSeparator(PaperSize2.Default);
                }

                // The collection visibility flags only switch label parts on; a false flag leaves
                // the label part in whatever state it already had.
                if (range.DataLabels.LegendKeyVisible)
                {
                    pointLabel.SetShowLegendKey(true);
                }
                if (range.DataLabels.CategoryNameVisible)
                {
                    pointLabel.SetShowCategoryName(true);
                }
                if (range.DataLabels.PercentValueVisible)
                {
                    pointLabel.SetShowPercent(true);
                }
                if (range.DataLabels.LabelValueVisible)
                {
                    pointLabel.SetShowValue(true);
                }
                if (range.DataLabels.BubbleSizeVisible)
                {
                    pointLabel.SetShowBubbleSize(true);
                }
                if (range.DataLabels.SeriesNameVisible)
                {
                    pointLabel.SetShowSeriesName(true);
                }
                if (range.DataLabels.ShowRange)
                {
                    pointLabel.SetShowRange(true);
                }
                // NaN rotation means unset. Otherwise the int cast truncates toward zero, so -45.7
                // becomes -45.
                if (!float.IsNaN(range.DataLabels.BodyProperties.Rotation))
                {
                    pointLabel.SetRotation((int)range.DataLabels.BodyProperties.Rotation);
                }
                // Leader lines are a series-wide setting and are only ever switched off here.
                if (!range.DataLabels.LeaderLinesVisible)
                {
                    exponentSerie.SetShowLeaderLines(false);
                }

                // Per-label flags for this point run after the collection flags and can only add
                // parts. A deleted label then clears six parts (legend key, category, value,
                // bubble size, series name, percent), overriding both flag sets. ShowRange and
                // rotation are not reset by a deletion.
                foreach (ChartDataLabel res in range.DataLabels)
                {
                    if (res.ID != index)
                    {
                        continue;
                    }
                    if (res.LegendKeyVisible)
                    {
                        pointLabel.SetShowLegendKey(true);
                    }
                    if (res.CategoryNameVisible)
                    {
                        pointLabel.SetShowCategoryName(true);
                    }
                    if (res.LabelValueVisible)
                    {
                        pointLabel.SetShowValue(true);
                    }
                    if (res.BubbleSizeVisible)
                    {
                        pointLabel.SetShowBubbleSize(true);
                    }
                    if (res.SeriesNameVisible)
                    {
                        pointLabel.SetShowSeriesName(true);
                    }
                    if (res.PercentageVisible)
                    {
                        pointLabel.SetShowPercent(true);
                    }
                    if (res.IsDelete)
                    {
                        pointLabel.SetShowLegendKey(false);
                        pointLabel.SetShowCategoryName(false);
                        pointLabel.SetShowValue(false);
                        pointLabel.SetShowBubbleSize(false);
                        pointLabel.SetShowSeriesName(false);
                        pointLabel.SetShowPercent(false);
                    }
                }

                if (range.DataLabels.NumberFormat != "")
                {
                    pointLabel.SetNumberFormat(range.DataLabels.NumberFormat);
                }
                // A position defined in ChartDataLabelPosition is converted. Any undefined value
                // falls back to what TextLayoutHelper.GetChartGroup returns for the series chart
                // type.
                pointLabel.SetPosition(Enum.IsDefined(typeof(ChartDataLabelPosition), range.DataLabels.Position)
                    ? ConvertLabelPosition(range.DataLabels.Position)
                    : TextLayoutHelper.GetChartGroup(exponentSerie.GetChartType()));

                // Plain pie series, and exploded pie series whose distance is zero, do not keep a
                // Center position: it is replaced by Auto. Exploded pies with a non-zero distance
                // keep Center.
                if (exponentSerie.GetChartType() == ChartType_Chart.Pie
                    || (exponentSerie.GetChartType() == ChartType_Chart.PieExploded && range.Distance == 0))
                {
                    if (pointLabel.GetLabelPosition() == LabelPosition2.Center)
                    {
                        pointLabel.SetPosition(LabelPosition2.Auto);
                    }
                }
            }

            // This second pass runs after all per-point collection settings, so each label's own
            // number format, position, manual offset and text override them. The inner loop only
            // locates the point whose index equals the label ID; labels whose ID falls outside the
            // point range change nothing.
            foreach (ChartDataLabel dataLabel in range.DataLabels)
            {
                for (int pointIndex = 0; pointIndex < exponentSerie.GetPoints().Count; pointIndex++)
                {
                    if (dataLabel.ID != pointIndex)
                    {
                        continue;
                    }
                    var label = exponentSerie.GetPoints().Get(pointIndex).GetSize();
                    if (dataLabel.NumberFormat != "")
                    {
                        // As with the collection format, a label-specific format also turns off
                        // the source link.
                        label.SetSourceLinked(false);
                        label.SetNumberFormat(dataLabel.NumberFormat);
                    }
                    // An undefined position leaves the label's position as set in the first pass;
                    // there is no chart-type fallback here.
                    if (Enum.IsDefined(typeof(ChartDataLabelPosition), dataLabel.Position))
                    {
                        label.SetPosition(ConvertLabelPosition(dataLabel.Position));
                    }
                    // A manual X or Y offset turns off auto layout and is scaled by 4000 and
                    // truncated. Example: 0.05 becomes 200 and 0.12345 becomes 493.
                    if (!float.IsNaN(dataLabel.X))
                    {
                        label.GetFrame().SetAutoLayout(false);
                        label.GetFrame().SetX((int)(dataLabel.X * 4000f));
                    }
                    if (!float.IsNaN(dataLabel.Y))
                    {
                        label.GetFrame().SetAutoLayout(false);
                        label.GetFrame().SetY((int)(dataLabel.Y * 4000f));
                    }
                    // The text frame must be an ActiveSlideWriter, because the as cast yields null
                    // otherwise and GetText is then called on null. A non-empty text replaces the
                    // generated label text.
                    if (dataLabel.TextFrame != null && (dataLabel.TextFrame as ActiveSlideWriter).GetText() != "")
                    {
                        label.SetText((dataLabel.TextFrame as ActiveSlideWriter).GetText());
                    }
                    break;
                }
            }
        }

        // Trendlines are added in source order. trendlineIndex advances once per source entry,
        // which lines up with the one trendline added by each of the six listed types.
        if (range.TrendLines != null && range.TrendLines.Count > 0)
        {
            int trendlineIndex = 0;
            foreach (TrendlinesPart trendLine in range.TrendLines)
            {
                switch (trendLine.TypeData.Value)
                {
                    case TrendlinesType.Exponential:
                        exponentSerie.GetTrendlines().Add(SixKind.Exponential);
                        break;
                    case TrendlinesType.Linear:
                        exponentSerie.GetTrendlines().Add(SixKind.Linear);
                        break;
                    case TrendlinesType.Logarithmic:
                        exponentSerie.GetTrendlines().Add(SixKind.Logarithmic);
                        break;
                    case TrendlinesType.MovingAverage:
                        exponentSerie.GetTrendlines().Add(SixKind.MovingAverage);
                        break;
                    case TrendlinesType.Polynomial:
                        exponentSerie.GetTrendlines().Add(SixKind.Polynomial);
                        break;
                    case TrendlinesType.Power:
                        exponentSerie.GetTrendlines().Add(SixKind.Power);
                        break;
                }
                // Polynomial order is written whenever the source provides one, whatever the
                // trendline type.
                if (trendLine.PolynomialOrderData != null)
                {
                    exponentSerie.GetTrendlines().Get(trendlineIndex).SetOrder(trendLine.PolynomialOrderData.Value);
                }
                if (trendLine.ExtensionList != null)
                {
                    // Trendline line formatting is read from the extension list through
                    // ChartEffectFormat; nothing is styled when there is no extension list.
                    ChartEffectFormat chartEffectFormat = new ChartEffectFormat(trendLine.ExtensionList, this);
                    var trendlineLine = exponentSerie.GetTrendlines().Get(trendlineIndex).GetLine();
                    if (chartEffectFormat.Line.FillFormat.EffectiveFillType == FillFormatType.Solid)
                    {
                        trendlineLine.SetFillKind(SixAlignment.Solid);
                        trendlineLine.SetAutomatic(false);
                        // As with error bars, a theme color is rebuilt only when the name matches
                        // the constant and the scheme index lies inside the palette.
                        if (chartEffectFormat.Line.FillFormat.SolidFillColor.SchemeColor != SchemeColor.None
                            && chartEffectFormat.Line.FillFormat.SolidFillColor.Color.Name == TextLineFormatCollection.b("", 6)
                            && listStyle.GetTheme().GetColorScheme().GetColors().Length > chartEffectFormat.Line.FillFormat.ThemeColor.SchemeIndex)
                        {
                            Color defaultColor = listStyle.GetTheme().GetColorScheme().GetColors()[chartEffectFormat.Line.FillFormat.ThemeColor.SchemeIndex];
                            ColorFormat.ColorAdjuster defaultValue = new ColorFormat.ColorAdjuster(defaultColor);
                            chartEffectFormat.Line.FillFormat.SolidFillColor.ColorTransforms.Apply(defaultValue);
                            trendlineLine.SetColor(defaultValue.ToColor());
                        }
                        else
                        {
                            trendlineLine.SetColor(chartEffectFormat.Line.FillFormat.SolidFillColor.Color);
                        }
                    }
                    if (chartEffectFormat.Line != null)
                    {
                        var lineStyle = trendlineLine.GetStyle();
                        // The width is copied as stored, with no NaN default as the error bars
                        // have.
                        lineStyle.SetWidth(chartEffectFormat.Line.Width);
                        lineStyle.SetCompound(ConvertTextLineStyle(chartEffectFormat.Line.Style));
                        lineStyle.SetDash(ConvertDashStyle(chartEffectFormat.Line.DashStyle));
                        lineStyle.SetCap(ConvertCapStyle(chartEffectFormat.Line.CapStyle));
                        lineStyle.SetJoin(ConvertJoinType(chartEffectFormat.Line.JoinStyle));
                        lineStyle.SetBeginArrow(ConvertEndType(chartEffectFormat.Line.LineBeginType));
                        lineStyle.SetBeginArrow(ConvertEndLength(chartEffectFormat.Line.LineBeginLength));
                        lineStyle.SetBeginArrow(ConvertEndWidth(chartEffectFormat.Line.LineBeginWidth));
                        lineStyle.SetEndArrow(ConvertEndType(chartEffectFormat.Line.LineEndType));
                        lineStyle.SetEndArrow(ConvertEndLength(chartEffectFormat.Line.LineEndLength));
                        lineStyle.SetEndArrow(ConvertEndWidth(chartEffectFormat.Line.LineEndWidth));
                    }
                }
                trendlineIndex++;
            }
        }

        // Series line: a solid effective fill fixes the color and turns off automatic coloring.
        // With a scheme color inside the palette, the color is rebuilt from the theme with the
        // stored transforms; otherwise the stored color is used. Unlike the error-bar checks,
        // there is no name comparison here.
        if (range.BaseEffectFormat.Line.FillFormat.EffectiveFillType == FillFormatType.Solid)
        {
            exponentSerie.GetLine().SetFillKind(SixAlignment.Solid);
            exponentSerie.GetLine().SetAutomatic(false);
            if (range.BaseEffectFormat.Line.FillFormat.SolidFillColor.SchemeColor != SchemeColor.None
                && listStyle.GetTheme().GetColorScheme().GetColors().Length > range.BaseEffectFormat.Line.FillFormat.ThemeColor.SchemeIndex)
            {
                Color defaultColor = listStyle.GetTheme().GetColorScheme().GetColors()[range.BaseEffectFormat.Line.FillFormat.ThemeColor.SchemeIndex];
                ColorFormat.ColorAdjuster defaultValue = new ColorFormat.ColorAdjuster(defaultColor);
                range.BaseEffectFormat.Line.FillFormat.SolidFillColor.ColorTransforms.Apply(defaultValue);
                exponentSerie.GetLine().SetColor(defaultValue.ToColor());
            }
            else
            {
                exponentSerie.GetLine().SetColor(range.BaseEffectFormat.Line.FillFormat.SolidFillColor.Color);
            }
            // The series width is applied only when it is a positive number; NaN and zero keep the
            // current width.
            if (!double.IsNaN(range.Line.Width) && range.Line.Width > 0d)
            {
                exponentSerie.GetLine().GetStyle().SetWidth(range.Line.Width);
            }
            // Every point line copies fill kind, automatic flag and color from the series line
            // just set, then takes a width. The source point is taken by list position i. With
            // series width 2: point NaN gives 2, point 3 gives 3, point 0 writes nothing. Points
            // past the source list take the series width when it is positive.
            for (int i = 0; i < exponentSerie.GetPoints().Count; i++)
            {
                var pointLine = exponentSerie.GetPoints().Get(i).GetLine();
                pointLine.SetFillKind(exponentSerie.GetLine().GetFillKind());
                pointLine.SetAutomatic(exponentSerie.GetLine().GetAutomatic());
                pointLine.SetColor(exponentSerie.GetLine().GetColor());
                if (i < range.DataPoints.Count)
                {
                    if (double.IsNaN(range.DataPoints[i].Line.Width) && !double.IsNaN(range.Line.Width) && range.Line.Width > 0d)
                    {
                        pointLine.GetStyle().SetWidth(range.Line.Width);
                    }
                    if (range.DataPoints[i].Line.Width > 0d)
                    {
                        pointLine.GetStyle().SetWidth(range.DataPoints[i].Line.Width);
                    }
                }
                else if (!double.IsNaN(range.Line.Width) && range.Line.Width > 0d)
                {
                    pointLine.GetStyle().SetWidth(range.Line.Width);
                }
            }
        }

        // Visits the smaller of the source point count and the output point count; for example, 5
        // source points and 3 output points give 3. Each source point is paired by list position
        // j, not by its Index property.
        int count = range.DataPoints.Count <= exponentSerie.GetPoints().Count ? range.DataPoints.Count : exponentSerie.GetPoints().Count;
        for (int j = 0; j < count; j++)
        {
            ChartDataPoint dataPoint = range.DataPoints[j];
            // Points with an undefined fill, an undefined line and no effects are skipped. Points
            // whose line is not a solid scheme color with an index inside the known scheme names
            // are skipped as well.
            if (dataPoint.ChartEffectFormat.Fill.FillType == FillFormatType.UnDefined
                && dataPoint.ChartEffectFormat.Line.FillType == FillFormatType.UnDefined
                && !dataPoint.Effect.HasEffects)
            {
                continue;
            }
            if (dataPoint.Line.FillType != FillFormatType.Solid
                || dataPoint.Line.FillFormat.SolidFillColor.SchemeColor == SchemeColor.None
                || dataPoint.Line.FillFormat.SolidFillColor.SchemeIndex >= ColorFormat.SchemeColorNames.Names.Length)
            {
                continue;
            }
            // The scheme index is turned into a scheme name, and that name selects the theme
            // color. The theme color is combined with the point's own transforms through
            // ColorAdjuster.
            string name = ColorFormat.SchemeColorNames.GetName(dataPoint.Line.FillFormat.SolidFillColor.SchemeIndex);
            Color defaultColor = listStyle.GetTheme().GetColorScheme().GetColor(name);
            ColorFormat.ColorAdjuster defaultValue = new ColorFormat.ColorAdjuster(defaultColor);
            dataPoint.Line.FillFormat.SolidFillColor.ColorTransforms.Apply(defaultValue);
            var pointLine = exponentSerie.GetPoints().Get(j).GetLine();
            pointLine.SetColor(defaultValue.ToColor());
            // The automatic flag follows the series line rather than the point.
            pointLine.SetAutomatic(exponentSerie.GetLine().GetAutomatic());
            // Here a positive series width beats the point's own width, the reverse of the loop
            // above. Example: series 2 with point 4 gives 2, while series NaN with point 4 gives
            // 4. A point width of 0 with no series width writes nothing.
            if (!double.IsNaN(dataPoint.Line.Width))
            {
                if (!double.IsNaN(range.Line.Width) && range.Line.Width > 0d)
                {
                    pointLine.GetStyle().SetWidth(range.Line.Width);
                }
                else if (dataPoint.Line.Width > 0d)
                {
                    pointLine.GetStyle().SetWidth(dataPoint.Line.Width);
                }
            }
            else if (!double.IsNaN(range.Line.Width) && range.Line.Width > 0d)
            {
                pointLine.GetStyle().SetWidth(range.Line.Width);
            }
        }

        // The cap defaults to Round, which covers None and any style outside the three listed
        // cases, and it is always written to the series line style.
        CapKind capKind = CapKind.Round;
        if (range.BaseEffectFormat.Line.CapStyle != LineCapStyle.None)
        {
            switch (range.BaseEffectFormat.Line.CapStyle)
            {
                case LineCapStyle.Round:
                    capKind = CapKind.Round;
                    break;
                case LineCapStyle.Square:
                    capKind = CapKind.Square;
                    break;
                case LineCapStyle.Flat:
                    capKind = CapKind.Flat;
                    break;
            }
        }
        exponentSerie.GetLine().GetStyle().SetCap(capKind);

        // Series fill: a solid resolved fill sets the area color when one resolves and switches
        // the kind to Solid. None switches the kind to None, and any other type keeps the current
        // kind.
        if (range.BaseEffectFormat.Fill.ResolvedFillType == FillFormatType.Solid)
        {
            Color fillColor = ResolveFillColor(range.BaseEffectFormat.Fill, listStyle.GetTheme());
            if (fillColor != Color.Empty)
            {
                exponentSerie.GetLine().SetAreaColor(fillColor);
            }
            exponentSerie.GetLine().SetFillKind(SixAlignment.Solid);
        }
        if (range.BaseEffectFormat.Fill.ResolvedFillType == FillFormatType.None)
        {
            exponentSerie.GetLine().SetFillKind(SixAlignment.None);
        }

        // Every point inherits the series fill kind and area color; the per-point pattern, solid
        // and gradient steps below then override individual points.
        for (int i = 0; i < exponentSerie.GetPoints().Count; i++)
        {
            exponentSerie.GetPoints().Get(i).GetFill().SetFillKind(exponentSerie.GetLine().GetFillKind());
            exponentSerie.GetPoints().Get(i).GetFill().SetColor(exponentSerie.GetLine().GetAreaColor());
        }

        // Pattern fills are looked up by the data point's Index, not its list position. The as
        // cast assumes each point fill is a PathStyle. The foreground and background colors and
        // the converted hatch style are passed on together.
        for (int i = 0; i < range.DataPoints.Count; i++)
        {
            if (range.DataPoints[i].Fill == null)
            {
                continue;
            }
            IPresentationState point = exponentSerie.GetPoints().Get(range.DataPoints[i].Index);
            if (range.DataPoints[i].Fill.FillType != FillFormatType.Pattern)
            {
                continue;
            }
            point.GetFill().SetFillKind(SixAlignment.Pattern);
            (point.GetFill() as PathStyle).GetPattern().SetColors(range.DataPoints[i].Fill.Pattern.ForegroundColor.Color, range.DataPoints[i].Fill.Pattern.BackgroundColor.Color, ToHatchStyle(range.DataPoints[i].Fill.Pattern.PatternType));
        }

        // An explicit None line fill hides the series line. Point lines copied the series fill
        // kind earlier, so they keep their earlier kind.
        if (range.ChartEffectFormat.Line.FillFormat.FillType == FillFormatType.None)
        {
            exponentSerie.GetLine().SetFillKind(SixAlignment.None);
        }
        // Five dash styles are mapped to TextDirection2 values. Any other style, including solid,
        // leaves the dash of the series and of every point untouched.
        bool hasDash = true;
        TextDirection2 dashKind = TextDirection2.Dash;
        switch (range.ChartEffectFormat.Line.DashStyle)
        {
            case LineDashStyleType.Dot:
                dashKind = TextDirection2.Dot;
                break;
            case LineDashStyleType.Dash:
                dashKind = TextDirection2.Dash;
                break;
            case LineDashStyleType.LargeDash:
                dashKind = TextDirection2.LongDash;
                break;
            case LineDashStyleType.DashDot:
                dashKind = TextDirection2.DashDot;
                break;
            case LineDashStyleType.LargeDashDot:
                dashKind = TextDirection2.LongDashDot;
                break;
            default:
                hasDash = false;
                break;
        }
        if (hasDash)
        {
            exponentSerie.GetLine().GetStyle().SetDash(dashKind);
            for (int j = 0; j < exponentSerie.GetPoints().Count; j++)
            {
                exponentSerie.GetPoints().Get(j).GetLine().GetStyle().SetDash(dashKind);
            }
        }
        // Every point line again copies the series automatic flag, so points not reached in the
        // solid-line step also follow the series.
        for (int j = 0; j < exponentSerie.GetPoints().Count; j++)
        {
            exponentSerie.GetPoints().Get(j).GetLine().SetAutomatic(exponentSerie.GetLine().GetAutomatic());
        }

        // Marker size is copied as given. The style switch leaves the style unchanged for a value
        // outside the eleven listed cases.
        exponentSerie.GetMarker().SetSize(range.MarkerSize);
        switch (range.MarkerStyle)
        {
            case ChartMarkerType.UnDefined:
                exponentSerie.GetMarker().SetStyle(ShapeKind3.Automatic);
                break;
            case ChartMarkerType.Circle:
                exponentSerie.GetMarker().SetStyle(ShapeKind3.Circle);
                break;
            case ChartMarkerType.Dash:
                exponentSerie.GetMarker().SetStyle(ShapeKind3.Dash);
                break;
            case ChartMarkerType.Diamond:
                exponentSerie.GetMarker().SetStyle(ShapeKind3.Diamond);
                break;
            case ChartMarkerType.Dot:
                exponentSerie.GetMarker().SetStyle(ShapeKind3.Dot);
                break;
            case ChartMarkerType.None:
                exponentSerie.GetMarker().SetStyle(ShapeKind3.None);
                break;
            case ChartMarkerType.Picture:
                exponentSerie.GetMarker().SetStyle(ShapeKind3.Picture);
                break;
            case ChartMarkerType.Square:
                exponentSerie.GetMarker().SetStyle(ShapeKind3.Square);
                break;
            case ChartMarkerType.Star:
                exponentSerie.GetMarker().SetStyle(ShapeKind3.Star);
                break;
            case ChartMarkerType.Triangle:
                exponentSerie.GetMarker().SetStyle(ShapeKind3.Triangle);
                break;
            case ChartMarkerType.X:
                exponentSerie.GetMarker().SetStyle(ShapeKind3.X);
                break;
        }

        // Marker fill: solid uses a resolved theme color, picture copies the embedded image, and
        // None clears the fill. Other fill types keep the current marker fill.
        if (range.MarkerFill != null)
        {
            if (range.MarkerFill.Fill.FillType == FillFormatType.Solid)
            {
                Color markerColor = ResolveFillColor(range.MarkerFill.Fill, listStyle.GetTheme());
                if (markerColor != Color.Empty)
                {
                    exponentSerie.GetMarker().GetFill().SetColor(markerColor);
                }
                exponentSerie.GetMarker().GetFill().SetFillKind(SixAlignment.Solid);
            }
            else if (range.MarkerFill.Fill.FillType == FillFormatType.Picture)
            {
                exponentSerie.GetMarker().GetFill().SetFillKind(SixAlignment.Picture);
                exponentSerie.GetMarker().GetFill().GetPictureFill().GetPicture().SetImage(range.MarkerFill.Fill.InternalPictureFill.Picture.EmbedImage.Image);
            }
            else if (range.MarkerFill.Fill.FillType == FillFormatType.None)
            {
                exponentSerie.GetMarker().GetFill().SetFillKind(SixAlignment.None);
            }
            if (range.MarkerFill.Line.FillType == FillFormatType.Solid)
            {
                // The solid marker line color is copied into a new FillFormat owned by Parent, so
                // ResolveFillColor can resolve it in the same way as any other fill.
                FillFormat fillFormat = new FillFormat(Parent);
                fillFormat.FillType = FillFormatType.Solid;
                fillFormat.SolidColor.CopyFrom(range.MarkerFill.Line.SolidFillColor);
                Color borderColor = ResolveFillColor(fillFormat, listStyle.GetTheme());
                if (borderColor != Color.Empty)
                {
                    exponentSerie.GetMarker().GetBorder().SetColor(borderColor);
                }
                exponentSerie.GetMarker().GetBorder().SetFillKind(SixAlignment.Solid);
                // A NaN marker line width means unset and keeps the current border width.
                if (!double.IsNaN(range.MarkerFill.Line.Width))
                {
                    exponentSerie.GetMarker().GetBorder().GetStyle().SetWidth(range.MarkerFill.Line.Width);
                }
            }
            // The marker border's automatic flag is cleared whenever a marker fill exists, even
            // when its line is not solid.
            exponentSerie.GetMarker().GetBorder().SetAutomatic(false);
        }

        // Every point marker, taken from GetPosition, copies style, size, fill and border from the
        // series marker set above. The image is copied only for picture fills, so other fill types
        // never touch the picture object.
        for (int i = 0; i < exponentSerie.GetPoints().Count; i++)
        {
            var pointMarker = exponentSerie.GetPoints().Get(i).GetPosition();
            pointMarker.SetStyle(exponentSerie.GetMarker().GetMarkerStyle());
            pointMarker.SetSize(exponentSerie.GetMarker().GetMarkerSize());
            pointMarker.GetFill().SetColor(exponentSerie.GetMarker().GetFill().GetColor());
            pointMarker.GetFill().SetFillKind(exponentSerie.GetMarker().GetFill().GetFillKind());
            if (range.MarkerFill != null && range.MarkerFill.Fill.FillType == FillFormatType.Picture)
            {
                pointMarker.GetFill().GetPictureFill().GetPicture().SetImage(exponentSerie.GetMarker().GetFill().GetPictureFill().GetPicture().GetImage());
            }
            pointMarker.GetBorder().SetColor(exponentSerie.GetMarker().GetBorder().GetColor());
            pointMarker.GetBorder().SetAutomatic(exponentSerie.GetMarker().GetBorder().GetAutomatic());
            pointMarker.GetBorder().SetFillKind(exponentSerie.GetMarker().GetBorder().GetFillKind());
        }

        // The secondary-axis flag is copied unchanged, so it can also switch the secondary axis
        // off.
        exponentSerie.SetUseSecondaryAxis(range.UseSecondAxis);
        // Data points are matched to output points by Index, and source points whose Index is
        // outside the point range are ignored. A solid fill sets color and kind. A gradient takes
        // the color of a stop at exactly position 1, and the last such stop wins. A None line
        // hides the point line. Explosion distance is copied for every matched point.
        foreach (ChartDataPoint dataPoint in range.DataPoints)
        {
            for (int pointIndex = 0; pointIndex < exponentSerie.GetPoints().Count; pointIndex++)
            {
                if (dataPoint.Index != pointIndex)
                {
                    continue;
                }
                IPresentationState point = exponentSerie.GetPoints().Get(pointIndex);
                if (dataPoint.ChartEffectFormat.Fill.FillType == FillFormatType.Solid)
                {
                    Color fillColor = ResolveFillColor(dataPoint.ChartEffectFormat.Fill, listStyle.GetTheme());
                    if (fillColor != Color.Empty)
                    {
                        point.GetFill().SetColor(fillColor);
                    }
                    point.GetFill().SetFillKind(SixAlignment.Solid);
                }
                if (dataPoint.ChartEffectFormat.Fill.FillType == FillFormatType.Gradient)
                {
                    for (int stopIndex = 0; stopIndex < dataPoint.ChartEffectFormat.Fill.Gradient.GradientStops.Count; stopIndex++)
                    {
                        if (dataPoint.ChartEffectFormat.Fill.Gradient.GradientStops[stopIndex].Position == 1f)
                        {
                            point.GetFill().SetColor(dataPoint.ChartEffectFormat.Fill.Gradient.GradientStops[stopIndex].Color.Color);
                        }
                    }
                }
                if (dataPoint.ChartEffectFormat.Line.FillFormat.FillType == FillFormatType.None)
                {
                    point.GetLine().SetFillKind(SixAlignment.None);
                }
                point.SetExplosion(dataPoint.Distance);
                break;
            }
        }

        // Only the stock high-low-close type turns on high-low lines, and the flag is never
        // cleared here.
        if (range.Type == ChartType.StockHighLowClose)
        {
            exponentSerie.SetHasHighLowLines(true);
        }

        // Hole size is read from the plot area's chart only for doughnut types, with each link
        // checked for null. GetChartType here is this chart's own type, not the series type.
        if ((GetChartType() == ChartType.Doughnut || GetChartType() == ChartType.DoughnutExploded)
            && ChartData != null && ChartData.PlotArea != null && ChartData.PlotArea.GetChart() != null)
        {
            ChartAxisHolder axisHolder = ChartData.PlotArea.GetChart() as ChartAxisHolder;
            if (axisHolder != null && axisHolder.HoleSize != null)
            {
                exponentSerie.SetHoleSize(axisHolder.HoleSize.Value);
            }
        }

        // Up and down bars copy only solid fills and solid borders, and a copied border is also
        // given a solid dash. range.UpBars and range.DownBars must be non-null whenever
        // HasUpDownBars is true, because their getters are called directly.
        if (range.HasUpDownBars)
        {
            exponentSerie.SetHasUpDownBars(true);
            if (range.UpBars.GetFill() != null && range.UpBars.GetFill().FillType == FillFormatType.Solid)
            {
                exponentSerie.GetUpBars().GetFill().SetFillKind(SixAlignment.Solid);
                exponentSerie.GetUpBars().GetFill().SetColor(range.UpBars.GetFill().SolidColor.Color);
            }
            if (range.UpBars.GetLine() != null && range.UpBars.GetLine().FillFormat.FillType == FillFormatType.Solid)
            {
                exponentSerie.GetUpBars().GetBorder().GetStyle().SetDash(TextDirection2.Solid);
                exponentSerie.GetUpBars().GetBorder().SetColor(range.UpBars.GetLine().FillFormat.SolidFillColor.Color);
            }
            if (range.DownBars.GetFill() != null && range.DownBars.GetFill().FillType == FillFormatType.Solid)
            {
                exponentSerie.GetDownBars().GetFill().SetFillKind(SixAlignment.Solid);
                exponentSerie.GetDownBars().GetFill().SetColor(range.DownBars.GetFill().SolidColor.Color);
            }
            if (range.DownBars.GetLine() != null && range.DownBars.GetLine().FillFormat.FillType == FillFormatType.Solid)
            {
                exponentSerie.GetDownBars().GetBorder().GetStyle().SetDash(TextDirection2.Solid);
                exponentSerie.GetDownBars().GetBorder().SetColor(range.DownBars.GetLine().FillFormat.SolidFillColor.Color);
            }
        }

        // The first slice angle is truncated to int, so 90.9 becomes 90, and it is written for
        // every series type.
        exponentSerie.SetFirstSliceAngle((int)range.FirstSliceAngleInPieChart);
    }
}
