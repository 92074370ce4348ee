/*
 * Draws a chart shape by building a separate chart object from the shape's own data and
 * formatting, rendering it to an in-memory PNG, and painting that bitmap into the shape's frame.
 * The order matters: series are loaded first, then the chart gets its format, theme colors and
 * size, then each series and the category tree, then area and line formatting, title, axes and
 * plot-area layout. Only once everything is set is the chart rendered and drawn, followed by any
 * child shapes.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using Spire.Presentation;
using Spire.Presentation.Charts;
using Spire.Presentation.Drawing;

partial class ChartDataWriter : ShapeBase, IChart
{

    internal override void Draw(ShapeRenderer3 graphics, SlideTransitionState childConstraint)
    {
        // A hidden chart returns before any series are loaded or anything is rendered.
        if (IsHidden)
            return;

        bool hasSecondaryAxis = false;
        // Runs before DataSource is read below.
        LoadSeries(AutoFlag);
        PrintLayout chartObj = (PrintLayout)ChartElementFactory.Create(ChartElementKind.Chart, null);
        // The chart's format is looked up in ChartRegistry by the shape's chart type. Each series
        // is looked up the same way by its own type further on, so a series can use a different
        // format from the chart.
        chartObj.SetFormat((SymbolSet)ChartRegistry[GetChartType()]);
        ApplyThemeColors(chartObj);
        // The render size is 1.4 times the shape size, truncated to int. For example, a width of
        // 300 gives 420. The bitmap is scaled back into the frame when drawn.
        chartObj.SetPageWidth((int)(Width * 1.4));
        chartObj.SetPageHeight((int)(Height * 1.4));

        foreach (ChartSeriesDataFormat serieData in DataSource.GetSeriesFormats())
        {
            ChartSeries2 barSeries = chartObj.GetSeriesCollection().Add((SymbolSet)ChartRegistry[serieData.Type]);

            for (int i = 0; i < serieData.Values.Count; i++)
            {
                barSeries.AddValues(new double[] { Convert.ToDouble(serieData.Values[i].Value, CultureInfo.InvariantCulture) });
                barSeries.GetPoints().GetItem(i).SetFormat(serieData.DefaultPointFormat);
                if (serieData.Values[i].Value == null)
                    barSeries.GetPoints().GetItem(barSeries.GetPoints().Count - 1).SetEmpty(true);
            }

            // YValues are appended to the same series after Values. A blank cell adds 0 without
            // converting its value, and a null value flags the newly added point empty.
            for (int i = 0; i < serieData.YValues.Count; i++)
            {
                if (serieData.YValues[i].InternalCell.GetKind() != AttributeKind.Blank)
                    barSeries.AddValues(new double[] { Convert.ToDouble(serieData.YValues[i].Value, CultureInfo.InvariantCulture) });
                else
                    barSeries.AddValues(new double[] { 0d });
                if (serieData.YValues[i].Value == null)
                    barSeries.GetPoints().GetItem(barSeries.GetPoints().Count - 1).SetEmpty(true);
            }

            // Blank X cells stay at the array's default of 0, so the array keeps one slot per X
            // value.
            double[] numbers = new double[serieData.XValues.Count];
            for (int i = 0; i < serieData.XValues.Count; i++)
            {
                if (serieData.XValues[i].InternalCell.GetKind() != AttributeKind.Blank)
                    numbers[i] = Convert.ToDouble(serieData.XValues[i].Value, CultureInfo.InvariantCulture);
            }
            barSeries.SetXValues(numbers);

            // Bubble sizes follow the same pattern as X values, reusing the array variable.
            numbers = new double[serieData.Bubbles.Count];
            for (int i = 0; i < serieData.Bubbles.Count; i++)
            {
                if (serieData.Bubbles[i].InternalCell.GetKind() != AttributeKind.Blank)
                    numbers[i] = Convert.ToDouble(serieData.Bubbles[i].Value, CultureInfo.InvariantCulture);
            }
            barSeries.SetBubbleSizes(numbers);

            // Any shape type not listed leaves the series shape untouched.
            switch (serieData.ShapeTypeValue)
            {
                case ChartShapeType.Box:
                    barSeries.SetShape(LayoutPhase.Box);
                    break;
                case ChartShapeType.Cone:
                    barSeries.SetShape(LayoutPhase.Cone);
                    break;
                case ChartShapeType.ConeToMax:
                    barSeries.SetShape(LayoutPhase.ConeToMax);
                    break;
                case ChartShapeType.Cylinder:
                    barSeries.SetShape(LayoutPhase.Cylinder);
                    break;
                case ChartShapeType.Pyramid:
                    barSeries.SetShape(LayoutPhase.Pyramid);
                    break;
                case ChartShapeType.PyramidToMaximum:
                    barSeries.SetShape(LayoutPhase.PyramidToMaximum);
                    break;
            }

            // Called only after the values and shape are set, so WriteSeries sees a filled series.
            WriteSeries(serieData, barSeries, chartObj);
            // A single series on the second axis is enough to enable the secondary category axis
            // for non-scatter charts.
            if (serieData.PlotOnSecondAxis)
                hasSecondaryAxis = true;
        }

        if (DataSource.GetCategories().Count > 0)
        {
            // Categories are stored level by level, with each level holding pointCount entries, so
            // point p at level l sits at p + l*pointCount. With 6 entries in 2 levels, pointCount
            // is 3 and point 1 at level 1 is entry 4.
            int pointCount = DataSource.GetCategories().Count / DataSource.GetCategories().LevelCount;
            // parents keeps the last non-null entry added at each level and persists across
            // points. A null cell adds a blank entry and then continues into the children of that
            // earlier parent. For example, with level 0 holding "A" then null, point 1 adds a
            // blank at the root and places its level-1 entry under "A".
            EffectEntry[] parents = new EffectEntry[DataSource.GetCategories().LevelCount];
            for (int index = 0; index < pointCount; index++)
            {
                // Each point starts again from the root category list.
                ItemList items = chartObj.GetSeriesCollection().GetCategories();
                for (int level = 0; level < DataSource.GetCategories().LevelCount; level++)
                {
                    if (DataSource.GetCategories()[index + level * pointCount].InternalCell.GetValue() == null)
                    {
                        EffectEntry blank = items.Add("");
                        blank.SetBlank(true);
                        if (parents[level] != null)
                            items = parents[level].GetChildren();
                    }
                    else
                    {
                        parents[level] = items.Add(DataSource.GetCategories()[index + level * pointCount].InternalCell.GetValue());
                        items = parents[level].GetChildren();
                    }
                }
            }
        }

        WritePlotAreaFormat(chartObj);
        WriteChartLayout(chartObj);
        WriteLineProperties(chartObj);

        //chart title.
        if (HasTitle())
        {
            // An empty title on a chart with exactly one series takes that series' name from its
            // cells. If NameCells is null, no title text is set.
            if ((TextArea.TextProperties as TextFrame2).GetText() == "" && GetSeriesData().GetSeriesFormats().Count == 1)
            {
                if (GetSeriesData().GetSeriesFormats()[0].NameCells != null)
                    chartObj.GetTitle().SetText(GetSeriesData().GetSeriesFormats()[0].NameCells.GetConcateNameFromCells);
            }
            else
            {
                chartObj.GetTitle().SetText(TextArea.TextProperties.Text != "" ? (TextArea.TextProperties as TextFrame2).GetText() : "");
            }

            // The font color can be set up to three times, and each later match replaces the
            // earlier one. The first text run's fill wins over the title frame's paragraph
            // default, which in turn wins over TitleText.
            if (TitleText != null && TitleText.GetParagraphs().Count > 0 &&
                TitleText.GetParagraphs()[0].ParagraphProperties.DefaultTextRangeProperties.Fill.FillType == FillFormatType.Solid)
            {
                chartObj.GetTitle().GetTextArea().SetFontColor(TitleText.GetParagraphs()[0].ParagraphProperties.DefaultTextRangeProperties.Fill.SolidColor.Color);
            }

            // CustomText is used when present, otherwise DefaultText. The same choice is repeated
            // as titleFrame below.
            chartObj.GetTitle().GetTextArea().SetFont(BuildFont(TextArea.CustomText != null ? TextArea.CustomText : TextArea.DefaultText, true, true));

            TextFrame2 titleFrame = TextArea.CustomText != null ? TextArea.CustomText : TextArea.DefaultText;
            if (titleFrame != null && titleFrame.GetParagraphs().Count > 0 &&
                titleFrame.GetParagraphs()[0].ParagraphProperties.DefaultTextRangeProperties.Fill.FillType == FillFormatType.Solid)
            {
                chartObj.GetTitle().GetTextArea().SetFontColor(titleFrame.GetParagraphs()[0].ParagraphProperties.DefaultTextRangeProperties.Fill.SolidColor.Color);
            }
            if (titleFrame != null && titleFrame.GetParagraphs().Count > 0 &&
                titleFrame.GetParagraphs()[0].TextRanges.Count > 0 &&
                titleFrame.GetParagraphs()[0].TextRanges[0].Format.Fill.FillType == FillFormatType.Solid)
            {
                chartObj.GetTitle().GetTextArea().SetFontColor(titleFrame.GetParagraphs()[0].TextRanges[0].Format.Fill.SolidColor.Color);
            }
        }

        // NaN means automatic positioning. A real value is scaled by 4000, so 0.25 becomes 1000,
        // and the auto flag is cleared. These steps run whether or not the chart has a title.
        if (!float.IsNaN(TextArea.Left))
        {
            chartObj.GetTitle().GetTextArea().SetLeft((int)(TextArea.Left * 4000f));
            chartObj.GetTitle().GetTextArea().SetAutoLeft(false);
        }
        if (!float.IsNaN(TextArea.Top))
        {
            chartObj.GetTitle().GetTextArea().SetTop((int)(TextArea.Top * 4000f));
            chartObj.GetTitle().GetTextArea().SetAutoTop(false);
        }
        // Size is applied only when both width and height are given.
        if (!float.IsNaN(TextArea.Width) && !float.IsNaN(TextArea.Height))
        {
            chartObj.GetTitle().GetTextArea().SetAutoSize(false);
            chartObj.GetTitle().GetTextArea().SetWidth((int)(TextArea.Width * 4000f));
            chartObj.GetTitle().GetTextArea().SetHeight((int)(TextArea.Height * 4000f));
        }

        // For bubble and scatter charts, the secondary category axis formats GetThirdPage and the
        // primary category axis formats FirstPage. FirstPage is also passed the primary value axis
        // further on.
        if (GetChartType() == ChartType.Bubble ||
            GetChartType() == ChartType.ScatterMarkers ||
            GetChartType() == ChartType.ScatterSmoothLinesAndMarkers ||
            GetChartType() == ChartType.ScatterStraightLines ||
            GetChartType() == ChartType.ScatterStraightLinesAndMarkers ||
            GetChartType() == ChartType.ScatterSmoothLines)
        {
            ApplyAxisFormat(GetSecondaryCategoryAxis() as ChartAxis, chartObj.GetThirdPage());
            ApplyAxisFormat(GetPrimaryCategoryAxis() as ChartAxis, chartObj.FirstPage());
        }
        else
        {
            ApplyAxisFormat(GetPrimaryCategoryAxis() as ChartAxis, chartObj.GetThirdPage());
            // The secondary category axis is applied only when some series plots on the second
            // axis.
            if (hasSecondaryAxis)
                ApplyAxisFormat(GetSecondaryCategoryAxis() as ChartAxis, chartObj.GetSecondPage());
        }

        // A MidCategory crossing on the primary category axis turns off SetBetweenCategories on
        // FirstPage. This needs both primary axes to exist.
        if (GetPrimaryCategoryAxis() != null && GetPrimaryValueAxis() != null &&
            (GetPrimaryCategoryAxis() as ChartAxis).CrossBetween != null &&
            (GetPrimaryCategoryAxis() as ChartAxis).CrossBetween.Kind == AxisKind2.MidCategory)
        {
            chartObj.FirstPage().SetBetweenCategories(false);
        }

        ApplyAxisFormat(GetPrimaryValueAxis() as ChartAxis, chartObj.FirstPage());
        ApplyAxisFormat(GetSecondaryValueAxis() as ChartAxis, chartObj.GetSecondaryValueAxis());
        ApplyAxisFormat(DepthAxis, chartObj.GetDepthAxis());
        chartObj.SetFirstPageVisible(true);

        //Plot Area
        if (!float.IsNaN(GetPlotArea().Left))
        {
            // Uses the same NaN check and scale of 4000 as the title layout.
            chartObj.GetPlotAreaLayout().SetLeft((int)(GetPlotArea().Left * 4000f));
            chartObj.GetPlotAreaLayout().SetAutoLeft(false);
        }
        if (!float.IsNaN(GetPlotArea().Top))
        {
            chartObj.GetPlotAreaLayout().SetTop((int)(GetPlotArea().Top * 4000f));
            chartObj.GetPlotAreaLayout().SetAutoTop(false);
        }
        if (!float.IsNaN(GetPlotArea().Width) && !float.IsNaN(GetPlotArea().Height))
        {
            chartObj.GetPlotAreaLayout().SetAutoSize(false);
            chartObj.GetPlotAreaLayout().SetWidth((int)(GetPlotArea().Width * 4000f));
            chartObj.GetPlotAreaLayout().SetHeight((int)(GetPlotArea().Height * 4000f));
        }

        chartObj.SetPageCount(Gap);
        // All chart settings must be complete here, since the chart is rasterized to PNG at this
        // point.
        MemoryStream chartStream = RenderToStream(chartObj, System.Drawing.Imaging.ImageFormat.Png);
        CachedResource resource = new CachedResource("", chartStream.GetBuffer());
        BitmapImageData image = new BitmapImageData(resource, (PresentationPackage)null);
        Shape[] oleShapes = GetRealShapes();
        // The frame comes from the real shapes. If any of its values is NaN, the method returns
        // after rendering but before drawing anything.
        GraphicFrame frame = GetFrameRect(oleShapes);

        float left = frame.Left;
        float top = frame.Top;
        float width = frame.Width;
        float height = frame.Height;
        if (float.IsNaN(left) || float.IsNaN(top) || float.IsNaN(width) || float.IsNaN(height))
            return;
        // Drawing is clipped to the extended frame, and the bitmap is stretched to the frame's
        // rectangle.
        graphics.SetClip(Shape.ExtendFrameRect(frame));
        graphics.DrawImage(image, new RectangleF(left, top, width, height), (ImageAttributes)null);

        // Child shapes are drawn after the image, so they appear on top of it.
        DrawShapes(graphics, childConstraint);
    }
}
