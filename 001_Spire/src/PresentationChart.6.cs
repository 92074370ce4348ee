/*
 * Renders a chart shape by copying its series data, fills, categories, title, axes, plot area and
 * data table into a separate chart model, turning that model into an image and drawing the image
 * on the render target. Draw runs in a fixed order: series first, then chart area, floor and back
 * wall, then categories, title, axes and layout, and the image last. The hasSecondaryAxis flag
 * links the series loop to the axis step, and the series list read from the plot group serves both
 * the category step and the plot-area height. Positions are scaled into a 4000-unit space relative
 * to the rotated shape bounds.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using Spire.Presentation;
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using ChartType_Chart = Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart;

internal partial class PresentationChart : ChartElementBase, IChart
{
    /// <summary>
    /// Key passed to TextLineFormatCollection.DecodeString for the fallback title text and the
    /// separator placed between joined category labels.
    /// </summary>
    private const int StringKey = 14;

    /// <summary>
    /// Builds the model from this chart's state and draws it. It returns early, drawing nothing,
    /// when the chart is hidden, when the plot has no group, or when the render frame has any NaN
    /// coordinate.
    /// </summary>
    internal override void Draw(RenderContext2 render, RenderContext4 context)
    {
        if (IsHidden)
        {
            return;
        }

        // Set to true if any series uses the second axis. Without this flag the model's secondary
        // value axis is never written for non-XY charts.
        bool hasSecondaryAxis = false;
        RebuildSeries(IsSelected);
        ChartModel model = (ChartModel)FontRendererFactory.CreateRenderer(RenderMode.Chart, null);
        // Lookup translates this chart's type into the model's chart-type enum. The same table is
        // used again for each series type below.
        model.SetChartType((ChartType_Chart)Lookup[GetChartType()]);
        LoadColorScheme(model);
        LoadFontScheme(this);
        // The model is sized at 1.4 times the shape's size, truncated to int. For example, Width
        // 500.3 gives 700.
        model.SetWidth((int)(Width * 1.4));
        model.SetHeight((int)(Height * 1.4));

        // Each series format adds one model series. The values, Y values, shadows, X values,
        // bubble sizes, bar shape, format and gap width below all apply to that series.
        foreach (ChartSeriesDataFormat format in ActiveBuilder.GetSeries())
        {
            ChartSeries2 series = (ChartSeries2)model.GetSeriesCollection().Add((ChartType_Chart)Lookup[format.Type]);
            // When the plot group varies colors, every series format is flagged to vary colors.
            if (ChartData.Plot.GetGroup().VaryColors())
            {
                format.IsVaryColor = true;
            }

            // Point i is created by the AddValues call in the same pass, so Get(i) addresses the
            // point just added. A null value still adds 0 so later indexes stay aligned with the
            // source.
            for (int i = 0; i < format.Values.Count; i++)
            {
                if (format.Values[i].Value != null)
                {
                    double value = 0d;
                    // TryParse uses the current culture, and a value that fails to parse leaves 0.
                    // For example, "abc" becomes 0 and is not marked blank, unlike a null.
                    double.TryParse(format.Values[i].Value.ToString(), out value);
                    series.AddValues(new double[] { value });
                    series.GetPoints().Get(i).SetSeriesText(format.seriesText);
                    series.GetPoints().Get(i).SetExplosion(format.Distance);
                }
                else
                {
                    series.AddValues(new double[] { 0d });
                    series.GetPoints().Get(series.GetPoints().Count - 1).SetBlank(true);
                }
            }

            // A solid leader line sets the label color and turns automatic coloring off.
            if (format.DataLabels.LeaderFormat != null && format.DataLabels.LeaderFormat.Line != null
                && format.DataLabels.LeaderFormat.Line.FillType == FillFormatType.Solid)
            {
                series.GetLabelFormat().SetColor(format.DataLabels.LeaderFormat.Line.SolidFillColor.Color);
                series.GetLabelFormat().SetAutomatic(false);
            }

            // This check runs after the leader check, so when both lines are solid, the border
            // line's color is the one kept.
            if (format.DataLabels.BorderFormat != null && format.DataLabels.BorderFormat.Line != null
                && format.DataLabels.BorderFormat.Line.FillType == FillFormatType.Solid)
            {
                series.GetLabelFormat().SetColor(format.DataLabels.BorderFormat.Line.SolidFillColor.Color);
                series.GetLabelFormat().SetAutomatic(false);
            }

            // Null Y values add a blank zero point. Text cells are skipped with no point added, so
            // fewer points than Y values can be created.
            for (int i = 0; i < format.YValues.Count; i++)
            {
                if (format.YValues[i].Value == null)
                {
                    series.AddValues(new double[] { 0d });
                    series.GetPoints().Get(series.GetPoints().Count - 1).SetBlank(true);
                }
                else if (format.YValues[i].InternalCell.GetValueType() != TextDirection.Text)
                {
                    series.AddValues(new double[] { Convert.ToDouble(format.YValues[i].Value, CultureInfo.InvariantCulture) });
                }
            }

            // Shadows are matched to points by position, so data point i marks model point i.
            for (int i = 0; i < format.DataPoints.Count; i++)
            {
                if (format.DataPoints[i].Effect.OuterShadowEffect != null)
                {
                    series.GetPoints().Get(i).SetHasShadow(true);
                }
            }

            // Missing, empty and text X values leave their slot at 0. A text X value also flags
            // the whole series as having text X values.
            double[] xValues = new double[format.XValues.Count];
            for (int i = 0; i < format.XValues.Count; i++)
            {
                if (format.XValues[i].Value == null || object.Equals(format.XValues[i].Value, string.Empty))
                {
                    series.GetPoints().Get(i).SetXMissing(true);
                }
                else if (format.XValues[i].InternalCell.GetValueType() == TextDirection.Text)
                {
                    series.HasTextXValues = true;
                }
                else
                {
                    // Parsing uses the invariant culture, so "2.5" gives 2.5 whatever the current
                    // culture is.
                    xValues[i] = Convert.ToDouble(format.XValues[i].Value, CultureInfo.InvariantCulture);
                }
            }
            series.SetXValues(xValues);

            // Bubble cells that hold text keep a size of 0 in this array.
            double[] bubbleSizes = new double[format.Bubbles.Count];
            for (int i = 0; i < format.Bubbles.Count; i++)
            {
                if (format.Bubbles[i].InternalCell.GetValueType() != TextDirection.Text)
                {
                    bubbleSizes[i] = Convert.ToDouble(format.Bubbles[i].Value, CultureInfo.InvariantCulture);
                }
            }
            series.SetBubbleSizes(bubbleSizes);

            // Only the six listed shapes set a bar shape. Any other marker shape leaves the
            // model's default.
            switch (format.markerShape)
            {
                case ChartShapeType.Box:
                    series.SetBarShape(BarType.Box);
                    break;
                case ChartShapeType.Cone:
                    series.SetBarShape(BarType.Cone);
                    break;
                case ChartShapeType.ConeToMax:
                    series.SetBarShape(BarType.ConeToMax);
                    break;
                case ChartShapeType.Cylinder:
                    series.SetBarShape(BarType.Cylinder);
                    break;
                case ChartShapeType.Pyramid:
                    series.SetBarShape(BarType.Pyramid);
                    break;
                case ChartShapeType.PyramidToMaximum:
                    series.SetBarShape(BarType.PyramidToMax);
                    break;
            }

            ApplySeriesFormat(format, series, model);
            if (format.UseSecondAxis)
            {
                hasSecondaryAxis = true;
            }

            // A gap width is set only when the first scale defines one. A positive GetGapWidth()
            // overrides the scale value. For example, GetGapWidth() 0 with a scale value of 150
            // gives 150, while GetGapWidth() 80 gives 80.
            ChartScale scale = ChartData.Plot.Scales[0] as ChartScale;
            if (scale != null && scale.GapWidth != null)
            {
                if (GetGapWidth() <= 0)
                {
                    series.SetGapWidth(scale.GapWidth.Value);
                }
                else
                {
                    series.SetGapWidth(GetGapWidth());
                }
            }
        }

        // Copies the chart-area fill and border onto the model. When there is no area format, the
        // model keeps its defaults.
        if (GetAreaFormat() != null)
        {
            // UnDefined, None and Group all map to no fill. Types that are not listed leave the
            // fill kind unchanged.
            switch (GetAreaFormat().Fill.FillType)
            {
                case FillFormatType.UnDefined:
                case FillFormatType.None:
                case FillFormatType.Group:
                    model.GetChartArea().GetFill().SetFillKind(SixAlignment.None);
                    break;
                case FillFormatType.Solid:
                    model.GetChartArea().GetFill().SetFillKind(SixAlignment.Solid);
                    break;
                case FillFormatType.Gradient:
                    model.GetChartArea().GetFill().SetFillKind(SixAlignment.Gradient);
                    model.GetChartArea().GetFill().GetDetails().GetGradient().SetKind((GradientKind)GetAreaFormat().Fill.Gradient.GradientShape);
                    // The linear angle is applied only when the gradient kind is 0.
                    if ((int)model.GetChartArea().GetFill().GetDetails().GetGradient().GetKind() == 0)
                    {
                        model.GetChartArea().GetFill().GetDetails().GetGradient().SetAngle(GetAreaFormat().Fill.Gradient.LinearGradientFill.Angle);
                    }
                    if (GetAreaFormat().Fill.Gradient.GradientStops.Count != 0)
                    {
                        GradientStopCollection stops = GetAreaFormat().Fill.Gradient.GradientStops;
                        // Gradient stops are copied in source order with their color and position.
                        for (int i = 0; i < stops.Count; i++)
                        {
                            Color color = stops[i].Color.Color;
                            float position = stops[i].Position;
                            model.GetChartArea().GetFill().GetDetails().GetGradient().GetStops().Add(color, position);
                        }
                    }
                    break;
                case FillFormatType.Pattern:
                    model.GetChartArea().GetFill().SetFillKind(SixAlignment.Pattern);
                    Color foreColor = GetAreaFormat().Fill.Pattern.ForegroundColor.Color;
                    Color backColor = GetAreaFormat().Fill.Pattern.BackgroundColor.Color;
                    model.GetChartArea().GetFill().GetDetails().SetPattern(foreColor, backColor, ToHatchStyle(GetAreaFormat().Fill.Pattern.PatternType));
                    break;
                case FillFormatType.Picture:
                    model.GetChartArea().GetFill().SetFillKind(SixAlignment.Picture);
                    FillTarget picture = (FillTarget)model.GetChartArea().GetFill().GetDetails().GetPicture();
                    picture.SetImage(GetAreaFormat().Fill.PictureFill.Picture.EmbedImage.Image);
                    // Tile sets tile mode on the picture fill, and Stretch only sets the fill
                    // mode. Other fill types keep the picture's defaults.
                    switch (GetAreaFormat().Fill.PictureFill.FillType)
                    {
                        case PictureFillType.Tile:
                            picture.SetFillMode(TripleKind.Default);
                            picture.SetTile(true);
                            break;
                        case PictureFillType.Stretch:
                            picture.SetFillMode(TripleKind.Default);
                            break;
                    }
                    // The nine rectangle alignments map one to one onto the model's alignments.
                    // Any other value leaves the default.
                    switch (GetAreaFormat().Fill.PictureFill.Alignment)
                    {
                        case RectangleAlignment.TopLeft:
                            picture.SetAlignment(NineCode.TopLeft);
                            break;
                        case RectangleAlignment.Top:
                            picture.SetAlignment(NineCode.TopCenter);
                            break;
                        case RectangleAlignment.TopRight:
                            picture.SetAlignment(NineCode.TopRight);
                            break;
                        case RectangleAlignment.Left:
                            picture.SetAlignment(NineCode.Left);
                            break;
                        case RectangleAlignment.Center:
                            picture.SetAlignment(NineCode.Center);
                            break;
                        case RectangleAlignment.Right:
                            picture.SetAlignment(NineCode.Right);
                            break;
                        case RectangleAlignment.BottomLeft:
                            picture.SetAlignment(NineCode.BottomLeft);
                            break;
                        case RectangleAlignment.Bottom:
                            picture.SetAlignment(NineCode.BottomCenter);
                            break;
                        case RectangleAlignment.BottomRight:
                            picture.SetAlignment(NineCode.BottomRight);
                            break;
                    }
                    picture.SetCropBottom(GetAreaFormat().Fill.PictureFill.CropBottom);
                    picture.SetCropLeft(GetAreaFormat().Fill.PictureFill.CropLeft);
                    picture.SetCropRight(GetAreaFormat().Fill.PictureFill.CropRight);
                    picture.SetCropTop(GetAreaFormat().Fill.PictureFill.CropTop);
                    picture.SetScaleX(GetAreaFormat().Fill.PictureFill.ScaleX);
                    picture.SetScaleY(GetAreaFormat().Fill.PictureFill.ScaleY);
                    break;
            }

            // The resolved fill color is set for every fill type, including None.
            model.GetChartArea().GetFill().SetColor(GetAreaFormat().Fill.ResolvedColor.Color);
            // An undefined line is drawn automatically. A solid line gets an explicit color with
            // automatic coloring off, and other line types leave the model's line unchanged.
            switch (GetAreaFormat().Line.FillFormat.FillType)
            {
                case FillFormatType.UnDefined:
                    model.GetChartArea().GetLine().SetFillKind(SixAlignment.Automatic);
                    break;
                case FillFormatType.None:
                    model.GetChartArea().GetLine().SetFillKind(SixAlignment.None);
                    break;
                case FillFormatType.Solid:
                    model.GetChartArea().GetLine().SetFillKind(SixAlignment.Solid);
                    model.GetChartArea().GetLine().SetColor(GetAreaFormat().Line.FillFormat.ActualColor.Color);
                    model.GetChartArea().GetLine().SetAutomatic(false);
                    break;
            }
        }

        // The floor and back wall use the same line mapping as the chart area. The back wall also
        // checks that its Line and FillFormat exist.
        if (GetFloor() != null)
        {
            switch (GetFloor().Line.FillFormat.FillType)
            {
                case FillFormatType.UnDefined:
                    model.GetFloor().GetLine().SetFillKind(SixAlignment.Automatic);
                    break;
                case FillFormatType.None:
                    model.GetFloor().GetLine().SetFillKind(SixAlignment.None);
                    break;
                case FillFormatType.Solid:
                    model.GetFloor().GetLine().SetFillKind(SixAlignment.Solid);
                    model.GetFloor().GetLine().SetColor(GetFloor().Line.FillFormat.ActualColor.Color);
                    model.GetFloor().GetLine().SetAutomatic(false);
                    break;
            }
        }

        if (GetBackWall() != null && GetBackWall().Line != null && GetBackWall().Line.FillFormat != null)
        {
            switch (GetBackWall().Line.FillFormat.FillType)
            {
                case FillFormatType.UnDefined:
                    model.GetBackWall().GetLine().SetFillKind(SixAlignment.Automatic);
                    break;
                case FillFormatType.None:
                    model.GetBackWall().GetLine().SetFillKind(SixAlignment.None);
                    break;
                case FillFormatType.Solid:
                    model.GetBackWall().GetLine().SetFillKind(SixAlignment.Solid);
                    model.GetBackWall().GetLine().SetColor(GetBackWall().Line.FillFormat.ActualColor.Color);
                    model.GetBackWall().GetLine().SetAutomatic(false);
                    break;
            }
        }

        // With no plot group, there are no categories to read, and drawing stops before any image
        // is made.
        if (ChartData.Plot.GetGroup() == null)
        {
            return;
        }

        // This branch applies when the first series takes categories from a reference whose source
        // has a section with exactly two levels. It reads the outer level for group labels and the
        // inner level for the items.
        ArrayList seriesList = ChartData.Plot.GetGroup().Series;
        if (seriesList.Count != 0 && seriesList[0] is ChartSeries3
            && (seriesList[0] as ChartSeries3).GetCategoryReference() != null
            && (seriesList[0] as ChartSeries3).GetCategoryReference().Source != null)
        {
            NestedSection section = (seriesList[0] as ChartSeries3).GetCategoryReference().Source.Section;
            if (section != null && section.Levels.Count == 2)
            {
                EntryCollection outerEntries = section.Levels[0] as EntryCollection;
                EntryCollection innerEntries = section.Levels[1] as EntryCollection;
                if (outerEntries != null && innerEntries != null && outerEntries.Count() > 0)
                {
                    int first = 0;
                    int last = 0;
                    IValueHolder[] labels = new IValueHolder[outerEntries.Count()];
                    IItemList categories = model.GetSeriesCollection().GetCategoryItems();
                    for (int level = 0; level < outerEntries.Count(); level++)
                    {
                        labels[level] = categories.Add(outerEntries.GetEntry(level).Node.InnerText);
                        // Each outer entry's Index marks the first inner item of its group, and
                        // the group runs up to the item before the next outer entry. For example,
                        // outer indexes 0 and 3 with 5 inner items give items 0..2 and 3..4.
                        first = outerEntries.GetEntry(level).Index;
                        if (level != outerEntries.Count() - 1)
                        {
                            last = outerEntries.GetEntry(level + 1).Index - 1;
                        }
                        else
                        {
                            last = innerEntries.Count() - 1;
                        }

                        for (int item = first; item <= last; item++)
                        {
                            string itemText = innerEntries.GetEntry(item).Node.InnerText;
                            string separator = TextLineFormatCollection.DecodeString(string.Empty, StringKey);
                            // Multi-level axis labels keep inner items as child labels. Otherwise
                            // the items are joined into the group label's text, and the join order
                            // depends on the axis text direction and rotation.
                            if (GetPrimaryCategoryAxis().HasMultiLvlLbl)
                            {
                                labels[level].GetChildren().Add(itemText);
                            }
                            else if (AxisX.TextProperties.VerticalTextType == VerticalTextType.Vertical)
                            {
                                // Vertical text appends each item after the current label.
                                labels[level].SetValue(labels[level].GetValue() + separator + itemText);
                            }
                            else if (AxisX.TextProperties.VerticalTextType != VerticalTextType.Horizontal
                                || AxisX.TextRotationAngle == 90f
                                || AxisX.TextRotationAngle == -90f
                                || AxisX.TextRotationAngle == 0f
                                || AxisX.TextRotationAngle == -1000f)
                            {
                                // Under these conditions each item is placed before the existing
                                // label text.
                                labels[level].SetValue(itemText + separator + labels[level].GetValue());
                            }
                            else
                            {
                                // In the remaining case, each item replaces the label text, so the
                                // last item of the group is the one shown.
                                labels[level].SetValue(itemText + separator);
                            }
                        }
                    }
                }
            }
        }
        else if (ActiveBuilder.GetCategories().Count > 0)
        {
            // The categories are stored level by level, so the cell for category index at level is
            // index + level * perLevel. For example, Count 6 and LevelCount 2 give perLevel 3, and
            // index 1 at level 1 reads cell 4.
            int levelCount = ActiveBuilder.GetCategories().LevelCount;
            int perLevel = ActiveBuilder.GetCategories().Count / levelCount;
            IValueHolder[] parents = new IValueHolder[levelCount];
            for (int index = 0; index < perLevel; index++)
            {
                // Each category index starts again at the top-level item list and descends one
                // level per non-null cell.
                IItemList target = model.GetSeriesCollection().GetCategoryItems();
                for (int level = 0; level < ActiveBuilder.GetCategories().LevelCount; level++)
                {
                    if (ActiveBuilder.GetCategories()[index + level * perLevel].InternalCell.GetValue() != null)
                    {
                        parents[level] = target.Add(ActiveBuilder.GetCategories()[index + level * perLevel].InternalCell.GetValue());
                        target = parents[level].GetChildren();
                    }
                    else
                    {
                        // A null cell adds a blank placeholder. Descent then continues under that
                        // level's earlier parent, if one exists, so later levels still nest.
                        IValueHolder blank = target.Add("");
                        blank.SetBlank(true);
                        if (parents[level] != null)
                        {
                            target = parents[level].GetChildren();
                        }
                    }
                }
            }
        }

        if (ActiveBuilder.GetCategories() != null && ActiveBuilder.GetCategories().Count > 0)
        {
            // Every category item gets the builder's number format.
            for (int i = 0; i < model.GetSeriesCollection().GetCategoryItems().Count; i++)
            {
                model.GetSeriesCollection().GetCategoryItems().Get(i).SetNumberFormat(ActiveBuilder.GetCategories().NumberFormat);
            }
        }

        ApplyFill(model);
        ApplyLegendFormatting(model);
        ApplyValueRanges(model);

        // When the title is shown, its text, bold state, font and color are taken from the title
        // text area.
        if (IsTitleShown())
        {
            // An empty title on a single-series chart gets the decoded fallback text. Otherwise
            // the text-area text is used, or the same fallback when that text is empty.
            if ((TextArea.TextProperties as ActiveSlideWriter).GetText() == "" && GetSeriesSource().GetSeries().Count == 1)
            {
                model.GetTitle().SetText(TextLineFormatCollection.DecodeString(string.Empty, StringKey));
            }
            else
            {
                IEntryInfo title = model.GetTitle();
                string titleText;
                if (TextArea.TextProperties.Text != "")
                {
                    titleText = (TextArea.TextProperties as ActiveSlideWriter).GetText();
                }
                else
                {
                    titleText = TextLineFormatCollection.DecodeString(string.Empty, StringKey);
                }
                title.SetText(titleText);
            }

            if (TextArea.TextFrame != null)
            {
                // The first paragraph and first run copy their bold state from the default text
                // frame, so the font built below follows the default's weight.
                if (TextArea.TextFrame.GetParagraphs().Count > 0 && TextArea.DefaultTextFrame.GetParagraphs().Count > 0)
                {
                    TextArea.TextFrame.GetParagraphs()[0].ParagraphProperties.DefaultTextRangeProperties.IsBold =
                        TextArea.DefaultTextFrame.GetParagraphs()[0].ParagraphProperties.DefaultTextRangeProperties.IsBold;
                }

                if (TextArea.TextFrame.GetParagraphs()[0].TextRanges.Count > 0 && TextArea.DefaultTextFrame.GetParagraphs()[0].TextRanges.Count > 0)
                {
                    TextArea.TextFrame.GetParagraphs()[0].TextRanges[0].Format.IsBold =
                        TextArea.DefaultTextFrame.GetParagraphs()[0].TextRanges[0].Format.IsBold;
                }
            }

            IColorBox titleBox = model.GetTitle().GetFormat();
            // The title's explicit text frame is used when present. Otherwise the default frame is
            // used.
            ActiveSlideWriter textFrame = TextArea.TextFrame != null ? TextArea.TextFrame : TextArea.DefaultTextFrame;
            titleBox.SetFont(CreateFont((ITextFrameProperties)textFrame, true, true));

            if (textFrame != null && textFrame.GetParagraphs().Count > 0 && textFrame.GetParagraphs()[0].DefaultCharacterProperties != null)
            {
                // A non-empty resolved paragraph fill color sets the title color first.
                Color titleColor = ResolveFillColor(textFrame.GetParagraphs()[0].ParagraphProperties.DefaultTextRangeProperties.Fill, model.GetTheme());
                if (titleColor != Color.Empty)
                {
                    model.GetTitle().GetFormat().SetColor(titleColor);
                }
            }

            // A solid fill on the first run is applied after the paragraph color, so it wins when
            // both are present.
            if (textFrame != null && textFrame.GetParagraphs().Count > 0 && textFrame.GetParagraphs()[0].TextRanges.Count > 0
                && textFrame.GetParagraphs()[0].TextRanges[0].Format.Fill.FillType == FillFormatType.Solid)
            {
                model.GetTitle().GetFormat().SetColor(textFrame.GetParagraphs()[0].TextRanges[0].Format.Fill.SolidColor.Color);
            }
        }

        // NaN text-area coordinates mean the model keeps automatic placement. Set values are
        // scaled into 4000 units of the shape size. For example, Top 50 on a 200-high shape gives
        // 1000.
        RectangleF shapeBounds = ShapeRectangleRotated;
        if (!float.IsNaN(TextArea.Left))
        {
            model.GetTitle().GetFormat().SetHeight((int)(TextArea.Left * 4000f / shapeBounds.Width));
            model.GetTitle().GetFormat().SetAutoLeft(false);
        }

        if (!float.IsNaN(TextArea.Top))
        {
            model.GetTitle().GetFormat().SetTop((int)(TextArea.Top * 4000f / shapeBounds.Height));
            model.GetTitle().GetFormat().SetAutoTop(false);
        }

        // A fixed title size is applied only when both width and height are set. Automatic sizing
        // is then turned off.
        if (!float.IsNaN(TextArea.Width) && !float.IsNaN(TextArea.Height))
        {
            model.GetTitle().GetFormat().SetAutoSize(false);
            model.GetTitle().GetFormat().SetWidth((int)(TextArea.Width * 4000f / shapeBounds.Width));
            model.GetTitle().GetFormat().SetBoxHeight((int)(TextArea.Height * 4000f / shapeBounds.Height));
        }

        // Only None and Solid title fills are mapped. The color's Parent is assigned before
        // RawFloatColor is read, so the read sees this chart's parent.
        switch (TextArea.Fill.FillType)
        {
            case FillFormatType.None:
                model.GetTitle().GetFormat().GetFill().SetFillKind(SixAlignment.None);
                break;
            case FillFormatType.Solid:
                model.GetTitle().GetFormat().GetFill().SetFillKind(SixAlignment.Solid);
                TextArea.Fill.SolidColor.Parent = (IActiveSlide)Parent;
                model.GetTitle().GetFormat().GetFill().SetColor(TextArea.Fill.SolidColor.RawFloatColor.ToColor());
                break;
        }

        // Only None and Solid title borders are mapped. A solid border also turns automatic
        // coloring off.
        switch (TextArea.Line.FillType)
        {
            case FillFormatType.None:
                model.GetTitle().GetFormat().GetLine().SetFillKind(SixAlignment.None);
                break;
            case FillFormatType.Solid:
                model.GetTitle().GetFormat().GetLine().SetFillKind(SixAlignment.Solid);
                model.GetTitle().GetFormat().GetLine().SetAutomatic(false);
                TextArea.Line.SolidFillColor.Parent = (IActiveSlide)Parent;
                model.GetTitle().GetFormat().GetLine().SetColor(TextArea.Line.SolidFillColor.RawFloatColor.ToColor());
                break;
        }

        ChartType chartType = GetChartType();
        // Bubble and scatter charts write the secondary value axis into the model's value axis and
        // the primary value axis into its category axis. Both axes of these charts carry values.
        if (chartType == ChartType.Bubble
            || chartType == ChartType.Bubble3D
            || chartType == ChartType.ScatterMarkers
            || chartType == ChartType.ScatterSmoothLinesAndMarkers
            || chartType == ChartType.ScatterStraightLines
            || chartType == ChartType.ScatterStraightLinesAndMarkers
            || chartType == ChartType.ScatterSmoothLines)
        {
            WriteAxis(GetSecondaryValueAxis() as ChartAxis, (AxisScale2)model.GetValueAxis());
            WriteAxis(GetPrimaryValueAxis() as ChartAxis, (AxisScale2)model.GetCategoryAxis());
        }
        else
        {
            WriteAxis(GetPrimaryValueAxis() as ChartAxis, (AxisScale2)model.GetValueAxis());
            // For other charts, the secondary value axis is written only if some series asked for
            // the second axis.
            if (hasSecondaryAxis)
            {
                WriteAxis(GetSecondaryValueAxis() as ChartAxis, (AxisScale2)model.GetSecondaryValueAxis());
            }
        }

        if (GetPrimaryValueAxis() != null && GetPrimaryCategoryAxis() != null)
        {
            ChartAxis valueAxis = GetPrimaryValueAxis() as ChartAxis;
            // Midpoint-of-category crossing makes the model place the category axis on the
            // categories rather than between them.
            if (valueAxis.CrossBetween != null && valueAxis.CrossBetween.Value == CrossBetweenType.MidpointOfCategory)
            {
                model.GetCategoryAxis().SetBetweenCategories(false);
            }
        }

        // The category and depth axes are written for every chart type, after the value-axis step
        // above.
        WriteAxis(GetPrimaryCategoryAxis() as ChartAxis, (AxisScale2)model.GetCategoryAxis());
        WriteAxis(GetSecondaryCategoryAxis() as ChartAxis, (AxisScale2)model.GetSecondaryCategoryAxis());
        WriteAxis(DepthAxis, (AxisScale2)model.GetSeriesAxis());
        model.SetShowAxes(true);

        // The plot area uses the same 4000-unit scaling as the title. NaN values keep automatic
        // layout.
        if (!float.IsNaN(GetPlotArea().Left))
        {
            model.GetPlotArea().SetHeight((int)(GetPlotArea().Left * 4000f / shapeBounds.Width));
            model.GetPlotArea().SetAutoLeft(false);
        }

        if (!float.IsNaN(GetPlotArea().Top))
        {
            model.GetPlotArea().SetTop((int)(GetPlotArea().Top * 4000f / shapeBounds.Height));
            model.GetPlotArea().SetAutoTop(false);
        }

        if (!float.IsNaN(GetPlotArea().Width) && !float.IsNaN(GetPlotArea().Height))
        {
            model.GetPlotArea().SetAutoSize(false);
            model.GetPlotArea().SetWidth((int)(GetPlotArea().Width * 4000f / shapeBounds.Width));
            // With referenced categories, the box height runs from the plot-area top to the
            // shape's bottom edge. For example, a shape height of 300 and a top of 60 give 240 *
            // 4000 / 300 = 3200.
            if (seriesList.Count != 0 && seriesList[0] is ChartSeries3
                && (seriesList[0] as ChartSeries3).GetCategoryReference() != null
                && (seriesList[0] as ChartSeries3).GetCategoryReference().Source != null)
            {
                model.GetPlotArea().SetBoxHeight((int)((shapeBounds.Height - GetPlotArea().Top) * 4000f / shapeBounds.Height));
            }
            else
            {
                model.GetPlotArea().SetBoxHeight((int)(GetPlotArea().Height * 4000f / shapeBounds.Height));
            }
        }

        // Only a pattern fill on the plot area is copied here.
        if (GetPlotArea().Fill != null && GetPlotArea().Fill.FillType == FillFormatType.Pattern)
        {
            model.GetPlotAreaFormat().GetFill().GetDetails().SetPattern(
                GetPlotArea().Fill.Pattern.ForegroundColor.Color,
                GetPlotArea().Fill.Pattern.BackgroundColor.Color,
                ToHatchStyle(GetPlotArea().Fill.Pattern.PatternType));
        }

        model.SetChartScale(ChartScale);
        model.SetRotation(GetRotation());
        if (IsDataTableShown())
        {
            model.SetHasDataTable(true);
            model.GetDataTable().SetShowLegendKey(GetDataTable().ShowLegendKey);
            model.GetDataTable().SetHorizontalBorder(GetDataTable().HasHorzBorder);
            model.GetDataTable().SetVerticalBorder(GetDataTable().HasVertBorder);
            model.GetDataTable().SetVerticalBorder(GetDataTable().HasBorders);
        }

        // Creating a 1x1 metafile on a bitmap's device context tests whether EMF output can be
        // produced. Any exception switches the output to PNG.
        bool canUseMetafile = true;
        Bitmap bitmap = null;
        Graphics graphics = null;
        IntPtr hdc = IntPtr.Zero;
        MemoryStream stream = null;
        Metafile metafile = null;
        try
        {
            bitmap = new Bitmap(1, 1);
            graphics = Graphics.FromImage(bitmap);
            hdc = graphics.GetHdc();
            stream = new MemoryStream();
            metafile = new Metafile(stream, hdc, new RectangleF(0f, 0f, 1f, 1f), MetafileFrameUnit.Pixel, EmfType.EmfOnly);
        }
        catch
        {
            canUseMetafile = false;
        }
        finally
        {
            // All probe objects are disposed in the finally block. The device context is released
            // before its Graphics object is disposed.
            if (metafile != null)
            {
                metafile.Dispose();
            }
            if (hdc != IntPtr.Zero)
            {
                graphics.ReleaseHdc(hdc);
            }
            if (graphics != null)
            {
                graphics.Dispose();
            }
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
            if (stream != null)
            {
                stream.Dispose();
            }
        }

        // EMF is used when the probe succeeded and the target is not XPS. PNG is used otherwise.
        if (canUseMetafile && render.OutputFormat != FileFormat.XPS)
        {
            stream = RenderImageToStream((ISlideElement)model, ImageFormat.Emf);
        }
        else
        {
            stream = RenderImageToStream((ISlideElement)model, ImageFormat.Png);
        }

        string name = "Image";
        PresentationSvgWriter svgWriter = render as PresentationSvgWriter;
        // SVG output needs a unique image resource name. When "Image" is taken, the loop tries
        // "Image0", "Image1" and so on. For example, if "Image" and "Image0" exist, the name
        // becomes "Image1".
        if (svgWriter != null)
        {
            object existing = svgWriter.Resources.Images[name];
            int index = 0;
            string key = name;
            while (existing != null)
            {
                key = name + index.ToString();
                existing = svgWriter.Resources.Images[key];
                index++;
            }
            name = key;
        }

        PartEntry entry = new PartEntry(name, stream.GetBuffer());
        EmbeddedImage image = new EmbeddedImage(entry, (AllowedFormatType)null);
        Spire.Presentation.Shape[] parentShapes = GetParentShapes();
        Spire.Presentation.Drawing.GraphicFrame frame = GetRenderFrame(parentShapes);
        float left = frame.Left;
        float top = frame.Top;
        float width = frame.Width;
        float height = frame.Height;
        // If the frame has any NaN coordinate, the rendered image is not drawn.
        if (float.IsNaN(left) || float.IsNaN(top) || float.IsNaN(width) || float.IsNaN(height))
        {
            return;
        }

        // The frame's transform is set before drawing, so the border and image below are placed in
        // frame coordinates.
        render.SetTransform(Spire.Presentation.Shape.GetTransform(frame));
        // A border is drawn only when the model's area border has a non-zero style and its fill
        // alpha is exactly 1. The fully transparent body limits it to an outline, inset by half a
        // unit on the right and bottom.
        if ((int)model.GetAreaBorderFormat().GetBorder().GetStyle() != 0 && model.GetAreaBorderFormat().GetFill().GetAlpha() == 1f)
        {
            RectangleF borderRect = new RectangleF(left, top, width - 0.5f, height - 0.5f);
            BrushStyle brush = new BrushStyle(model.GetAreaBorderFormat().GetBorder().GetColor(), 0.15f);
            CellBody body = new CellBody(Color.FromArgb(0, 255, 255, 255));
            render.DrawRectangle(borderRect, brush, body);
        }

        // PDF canvas output uses the overload that also takes the frame's top-left point. Other
        // targets use the plain call.
        if (render is CanvasRenderer && render.OutputFormat == FileFormat.PDF)
        {
            (render as CanvasRenderer).DrawImage(image, new RectangleF(left, top, width, height), (ImageOptions)null, new PointF(left, top), true);
        }
        else
        {
            render.DrawImage(image, new RectangleF(left, top, width, height), (ImageOptions)null);
        }

        // Group shapes are drawn last, so they appear over the chart image.
        DrawGroupShapes(render, context);
    }
}
