/*
 * Sizes the plot rectangle of a pie chart and draws its first series with data labels.
 * DrawChartSeries colours the points, builds each label from the point's share of the absolute
 * total via BuildDataLabelText, insets the plot area with ApplyPerspectiveInset and passes
 * everything to LabelLayout. LayoutChartElement runs MeasureDataLabels, which stores each label
 * rectangle in its point's element (amgq). GetLabelOverflow and AccumulateOverflow then read those
 * stored rectangles to shrink the bounds, so measuring must come before the overflow pass.
 * AdjustPieChartBounds applies fixed insets for the two 3D pie types.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial class ChartLayoutHelper
{
    /// <summary>
    /// Shrinks bounds in place, keeping it centred, for Pie3D and Pie3DExploded only and only when
    /// the check at the next guard passes. It first takes 4 pixels off each side. When the series
    /// check passes and labels sit OutsideEnd or BestFit, it takes a further 6% of two model values
    /// off each side. For example, a model value of 500 gives 500/100*6 = 30, so X grows by 30 and
    /// Width drops by 60.
    /// </summary>
    internal static void AdjustPieChartBounds(ChartModel2 model, ref Rectangle bounds, ChartSeries3 series)
    {
        // An empty or inverted rectangle is returned untouched rather than shrunk further into
        // negative sizes.
        if (bounds.Width <= 0 || bounds.Height <= 0)
        {
            return;
        }

        if (model.__n4a44dc15364204a80fe80e90() != ChartType_Chart.Pie3D && model.__n4a44dc15364204a80fe80e90() != ChartType_Chart.Pie3DExploded)
        {
            return;
        }

        if (!model.aghf().__n4fc82b26aecb47d2868c4efb())
        {
            return;
        }

        // Each inset is subtracted twice from the size, so a 100x80 rectangle becomes 92x72 at
        // X+4, Y+4.
        const int s = 4;
        bounds.X += s;
        bounds.Y += s;
        bounds.Width -= 2*s;
        bounds.Height -= 2*s;

        if (!series.avlk())
        {
            return;
        }

        LabelPosition position = series.avkh().__n2c624232cdd221771294dfbb();
        if (position == LabelPosition.OutsideEnd || position == LabelPosition.BestFit)
        {
            int hD = MathHelper.rcf(model.__n5feceb66ffc86f38d952786c()/100f*6f);
            int vD = MathHelper.rcf(model.__nc6f3ac57944a531490cd3990()/100f*6f);
            bounds.X += hD;
            bounds.Y += vD;
            bounds.Width -= 2*hD;
            bounds.Height -= 2*vD;
        }
    }

    /// <summary>
    /// First trims 3/400 of each dimension per side, so a width of 400 loses 3 pixels on each side
    /// and becomes 394. It then fits the rectangle to the ratio k = sin(angle) +
    /// fraction*value/100*cos(angle), where the angle is a model value converted from degrees and
    /// the second value is used as a percentage. Finally it stores a derived ratio on the model
    /// through aggy.
    /// </summary>
    private static void ApplyPerspectiveInset(ref Rectangle bounds, ChartModel2 model)
    {
        const int iDepthStrict = 3;
        int hD = MathHelper.rcf(bounds.Width/400f*iDepthStrict);
        int vD = MathHelper.rcf(bounds.Height/400f*iDepthStrict);
        bounds.X += hD;
        bounds.Y += vD;
        bounds.Width -= 2*hD;
        bounds.Height -= 2*vD;
        double fraction = .14285714285714285/Math.Cos(.17453292519943295);
        double graphAngle = model.__n5f9c4ab08cac7457e9111a30()*Math.PI/180;
        // height is what the current width needs at ratio k, and width is what the current height
        // allows, so only one of them is applied below.
        double height = bounds.Width*(Math.Sin(graphAngle) + fraction*model.__n670671cd97404156226e5079()/(double)100*Math.Cos(graphAngle));
        double width = bounds.Height/(Math.Sin(graphAngle) + fraction*model.__n670671cd97404156226e5079()/(double)100*Math.Cos(graphAngle));

        // Whichever dimension is too large is cut and the rectangle is recentred along it. For
        // example, an angle of 90 degrees gives k = 1, so a 300x200 rectangle would need a height
        // of 300 > 200. Its width therefore becomes 200 and X moves right by 50.
        if (height > bounds.Height)
        {
            bounds.X = MathHelper.rch(bounds.X + bounds.Width/2f - width/2);
            bounds.Width = MathHelper.rch(width);
        }
        else
        {
            bounds.Y = MathHelper.rch(bounds.Y + bounds.Height/2f - height/2);
            bounds.Height = MathHelper.rch(height);
        }
        
        // The ratio is the horizontal extent of the depth term over the final height. It is
        // computed after the fit, so it reflects the adjusted rectangle.
        double w = bounds.Width * fraction * model.__n670671cd97404156226e5079() / 100 * Math.Cos(graphAngle);
        double graphWeight = w / bounds.Height;
        model.aggy((float)graphWeight);
    }

    /// <summary>
    /// Only the series at index 0 is drawn. When the flag checked below is false, every point takes
    /// the series colour from avkl. Otherwise point i takes entry i of a palette generated for
    /// points.Count colours.
    /// </summary>
    internal static void DrawChartSeries(RenderContext2 context, ChartModel2 model)
    {
        ChartSeries3 pieChart = (ChartSeries3)(model.aghe().avme()[0]);
        PointCollection points = pieChart.avko();
        Color[] cols = new Color[points.Count];
        Color[] seriesColor = model.__ne629fa6598d732768f7c726b().ajrm().axrm(model.__nf5ca38f748a1d6eaf726b8a4(), points.Count);
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint3 point = points.aeog(i);
            if (!pieChart.__nb17ef6d19c7a5b1ee83b907c())
            {
                point.amie().__n5feceb66ffc86f38d952786c(pieChart.avkl().__n4e07408562bedb8b60ce05c1());
            }
            else
            {
                point.amie().__n5feceb66ffc86f38d952786c(seriesColor[i]);
            }

            cols[i] = point.amie().__n4e07408562bedb8b60ce05c1();
        }

        // The layout receives the raw signed values, while the percentages use the sum of absolute
        // values computed next.
        double[] relativeValues = new double[points.Count];
        for (int j = 0; j < points.Count; j++)
        {
            relativeValues[j] = (double)points.aeog(j).__n3fdba35f04dc8c462986c992();
        }

        string[] datalabelTxts = new string[points.Count];
        double weightAll = 0;
        for (int p = 0; p < points.Count; p++)
        {
            weightAll += Math.Abs(points.__n5feceb66ffc86f38d952786c(p).__n3fdba35f04dc8c462986c992());
        }

        // An empty series or all-zero values stop here before anything is drawn, which also keeps
        // the percentage division below from dividing by zero. For example, values 3 and -1 give a
        // total of 4 and shares of 0.75 and -0.25.
        if (weightAll == 0)
        {
            return;
        }

        for (int index = 0, count = points.Count; index < count; index++)
        {
            double value = points.aeog(index).__n3fdba35f04dc8c462986c992();
            datalabelTxts[index] = BuildDataLabelText(pieChart, index, value / weightAll);
        }

        // Rectangle is a struct, so the inset changes only this local copy.
        Rectangle plotArea = model.aghf().atho;
        ApplyPerspectiveInset(ref plotArea, model);
        var renderer = new LabelLayout(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height, relativeValues, cols, model.aghu(), datalabelTxts, points);
        renderer.avhk(pieChart);
        renderer.avhj(context);
        renderer.__nd4735e3a265e16eee03f5971(context);
    }

    /// <summary>
    /// Joins up to four parts in a fixed order: series name, category, value and percentage. Each
    /// part is added when its flag on the point's element is set, and the separator sVal goes in
    /// only when text already precedes it. For example, with only the category and percent flags
    /// set, the result is category + sVal + percent.
    /// </summary>
    private static string BuildDataLabelText(ChartSeries3 series, int index, double percentage)
    {
        var pieSerie = series.avkg();
        var point = series.avko().aeog(index);
        ArrayList categories = pieSerie.aghe().avlv();
        AxisScale scale = pieSerie.__n6b51d431df5d7f141cbececc();
        ChartElement cF = point.amig();
        bool multiLevelsForOther = cF.__ne629fa6598d732768f7c726b();
        bool vi = cF.__n8527a891e224136950ff32ca();

        // When the percentage flag (the same one tested before the percent part) is set, values
        // are formatted with an empty format.
        string numberFormat = cF.__n4b227777d4dd1fc61c6f884f() ? "" : cF.__n3fdba35f04dc8c462986c992();
        // An empty format string on the element falls back to the format returned by
        // TextLineFormatCollection.b.
        string percentFormat = cF.__n3fdba35f04dc8c462986c992() == ""
            ? Spire.Presentation.Collections.TextLineFormatCollection.b("", 3)
            : cF.__n3fdba35f04dc8c462986c992();
        string seriesName = series.__n19581e27de7ced00ff1ce50b();

        // An index past the end of scale.ahxh yields empty category text instead of throwing.
        string categoryText = index < scale.ahxh.Count ? TextFormatter.cud(scale.ahxh[index], numberFormat, multiLevelsForOther) : "";
        string valueText;
        // With vi set, the category is reformatted using that category item's own format and flag.
        // The text is empty when the index lies outside either list.
        if (vi)
        {
            bool hasCategory = index >= 0 && index < categories.Count;
            string categoryFormat = hasCategory ? ((Item)categories[index]).__nd4735e3a265e16eee03f5971() : "";
            bool categoryFlag = hasCategory && ((Item)categories[index]).__n6b86b273ff34fce19d6b804e();
            categoryText = index >= 0 && index < scale.ahxh.Count ? TextFormatter.cud(scale.ahxh[index], categoryFormat, categoryFlag) : "";
        }

        valueText = TextFormatter.cud((object)point.__n3fdba35f04dc8c462986c992(), numberFormat, multiLevelsForOther);
        // With vi set, the value text from the line above is replaced by one formatted with the
        // point's own format arguments.
        if (vi)
        {
            valueText = TextFormatter.cud((object)point.__n3fdba35f04dc8c462986c992(), point.__ne629fa6598d732768f7c726b(), point.__nb17ef6d19c7a5b1ee83b907c());
        }

        string percentText = TextFormatter.cud((object)percentage, percentFormat, multiLevelsForOther);
        string sVal = TextFormatter.cud(cF.__n19581e27de7ced00ff1ce50b());
        cF.amgy().__nb7a56873cd771f2c446d369b();
        cF.__n4a44dc15364204a80fe80e90();
        cF.__n4fc82b26aecb47d2868c4efb();
        cF.__n6b51d431df5d7f141cbececc();

        string @params = "";
        if (cF.__nd4735e3a265e16eee03f5971())
        {
            @params += seriesName;
        }

        if (cF.__n6b86b273ff34fce19d6b804e())
        {
            if (@params != "")
            {
                @params += sVal;
            }

            @params += categoryText;
        }

        if (cF.__nef2d127de37b942baad06145())
        {
            if (@params != "")
            {
                @params += sVal;
            }

            @params += valueText;
        }

        if (cF.__n4b227777d4dd1fc61c6f884f())
        {
            if (@params != "")
            {
                @params += sVal;
            }

            @params += percentText;
        }

        return @params;
    }

    /// <summary>
    /// Builds a LabelLayout on bounds and measures the labels, so their rectangles are stored even
    /// when the guard below returns bounds unchanged. Otherwise it removes the largest label
    /// overflow per axis from both sides, capped at 30% of that dimension, and then applies the
    /// perspective inset. For example, a width of 200 with an overflow of 80 is capped at 60,
    /// giving X+60 and a width of 80.
    /// </summary>
    internal static Rectangle LayoutChartElement(RenderContext2 context, ChartSeries3 series, Rectangle bounds, double[] values, Color[] colors, string[] labels)
    {
        ChartModel2 model = series.avkg();
        PointCollection points = series.avko();
        var renderer = new LabelLayout(bounds.X, bounds.Y, bounds.Width, bounds.Height, values, colors, model.aghu(), labels, points);
        renderer.avhk(series);
        Rectangle realSize = bounds;
        MeasureDataLabels(context, renderer);

        if (!model.aghf().__n19581e27de7ced00ff1ce50b())
        {
            return realSize;
        }

        SizeF plotSizeLoss = GetLabelOverflow(bounds, series);

        if (plotSizeLoss.Width > bounds.Width * 0.3f)
        {
            plotSizeLoss.Width = bounds.Width * 0.3f;
        }

        if (plotSizeLoss.Height > bounds.Height * 0.3f)
        {
            plotSizeLoss.Height = bounds.Height * 0.3f;
        }

        // The casts to int truncate the overflow toward zero before it is doubled.
        realSize.X = bounds.X + (int)plotSizeLoss.Width;
        realSize.Width = bounds.Width - 2 * (int)plotSizeLoss.Width;
        realSize.Y = bounds.Y + (int)plotSizeLoss.Height;
        realSize.Height = bounds.Height - 2 * (int)plotSizeLoss.Height;
        ApplyPerspectiveInset(ref realSize, model);

        return realSize;
    }

    /// <summary>
    /// For each text run with non-empty text, measures the label and gets an anchor point plus an
    /// angle in degrees from the run. It then shifts the anchor according to the label position.
    /// Each resulting rectangle is stored on the point's element and also collected in the returned
    /// list.
    /// </summary>
    private static ArrayList MeasureDataLabels(RenderContext2 context, LabelLayout layout)
    {
        ChartModel2 serie = layout.avhl().aeog();

        double totalValue = 0;
        double[] weights = layout.avhj();
        for (int k = 0; k < weights.Length; k++)
        {
            totalValue += weights[k];
        }

        var ret = new ArrayList();
        TextRun[] runs = layout.avhi();
        for (int index = 0; index < runs.Length; index++)
        {
            TextRun run = runs[index];
            if (run == null || run.avfr().Length < 1)
            {
                continue;
            }

            DataPoint3 segment = run.avgd();
            ChartSeries3 pieChart = segment.amic().aeof();
            ChartElement properties = segment.amig();

            // Each share uses the point's absolute value over the summed layout weights and falls
            // back to 0.01 when the total is zero.
            double weight = totalValue != 0 ? Math.Abs(segment.__n3fdba35f04dc8c462986c992()) / totalValue : 0.01;
            float offset = serie.__n5feceb66ffc86f38d952786c() * (properties.amgy().atid().tde() ? 0.175f : 0.2f);

            SizeF calcedLabelSize = PieChartRenderer.MeasureFormattedText(
                context,
                serie.aghe(),
                pieChart.avky(),
                segment.__n4e07408562bedb8b60ce05c1(),
                weight,
                offset,
                serie.__nc6f3ac57944a531490cd3990(),
                0d);

            LabelPosition labelPosition = properties.__n2c624232cdd221771294dfbb();
            PointF c;
            float rad;
            switch (labelPosition)
            {
                case LabelPosition.Center:
                {
                    // Center anchors at fraction 0.25 and places the label's middle on that point.
                    c = run.__n5feceb66ffc86f38d952786c(0.25f, out rad);
                    c.X -= calcedLabelSize.Width/2f;
                    c.Y -= calcedLabelSize.Height/2f;
                    break;
                }

                case LabelPosition.InsideEnd:
                {
                    c = run.__n5feceb66ffc86f38d952786c(0.5f, out rad);
                    double rad2 = rad * Math.PI / 180;
                    // The shift is proportional to cos and sin of the angle only in the right half
                    // and the 0 to 180 range respectively. At 45 degrees both shifts are about
                    // 0.707 of the label's width and height.
                    if (rad > 270f || rad < 90f)
                    {
                        c.X -= (float)(calcedLabelSize.Width * Math.Cos(rad2));
                    }

                    if (rad > 0f && rad < 180f)
                    {
                        c.Y -= (float)(calcedLabelSize.Height * Math.Sin(rad2));
                    }

                    break;
                }

                default:
                {
                    c = run.__n5feceb66ffc86f38d952786c(0.5f, out rad);
                    // The horizontal shift rises linearly from 0 to the full width between 67.5
                    // and 112.5 degrees, stays full up to 247.5 and falls back to 0 by 292.5. At
                    // 90 degrees it is 22.5*W/45 = W/2, which centres the label.
                    if (rad > 67.5 && rad < 112.5)
                    {
                        c.X = (float)(c.X - (rad - 67.5) * calcedLabelSize.Width / 45);
                    }
                    else if (rad >= 112.5 && rad <= 247.5)
                    {
                        c.X = c.X - calcedLabelSize.Width;
                    }
                    else if (rad > 247.5 && rad < 292.5)
                    {
                        c.X = (float)(c.X - calcedLabelSize.Width + (rad - 247.5) * calcedLabelSize.Width / 45);
                    }

                    // Between 0 and 180 degrees the label moves down by run.avfz(). From 180 to
                    // 225 degrees the upward shift grows from H/2 to H, it stays at H through 315,
                    // and it returns to H/2 at 360.
                    if (rad >= 0f && rad <= 180f)
                    {
                        c.Y += run.avfz();
                    }
                    else if (rad < 225f && rad > 180f)
                    {
                        c.Y = (float)(c.Y - (rad - 135f) * calcedLabelSize.Height / 90f);
                    }
                    else if (rad >= 225f && rad <= 315f)
                    {
                        c.Y = c.Y - calcedLabelSize.Height;
                    }
                    else if (rad > 315f && rad <= 360f)
                    {
                        c.Y = (float)(c.Y - calcedLabelSize.Height + (rad - 315f) * calcedLabelSize.Height / 90f);
                    }

                    break;
                }
            }

            RectangleF labelRelativeArea = new RectangleF(c, calcedLabelSize);

            // This stored copy is what GetLabelOverflow reads later.
            properties.amgq = new RectangleF(labelRelativeArea.X, labelRelativeArea.Y, labelRelativeArea.Width, labelRelativeArea.Height);

            ret.Add(labelRelativeArea);
        }

        return ret;
    }

    private static SizeF GetLabelOverflow(Rectangle plotArea, ChartSeries3 series)
    {
        return GetLabelOverflow(MathHelper.rci(plotArea), series);
    }

    /// <summary>
    /// Only points placed BestFit or OutsideEnd, or with either of the two element flags false,
    /// contribute. The result is the largest overflow per axis, not a sum.
    /// </summary>
    private static SizeF GetLabelOverflow(RectangleF plotArea, ChartSeries3 series)
    {
        SizeF plotSizeLoss = new SizeF(0, 0);

        for (int i = 0; i < series.avko().Count; i++)
        {
            DataPoint3 data = series.avko().aeog(i);
            ChartElement property = data.amig();
            LabelPosition position = property.__n2c624232cdd221771294dfbb();
            if (position == LabelPosition.BestFit
                || position == LabelPosition.OutsideEnd
                || !property.amgy().__n19581e27de7ced00ff1ce50b()
                || !property.amgy().__n4a44dc15364204a80fe80e90())
            {
                AccumulateOverflow(plotArea, property.amgq, ref plotSizeLoss);
            }
        }

        return plotSizeLoss;
    }

    /// <summary>
    /// loss.Width keeps the maximum of the left and right overflow and loss.Height the maximum of
    /// the top and bottom overflow. Labels lying inside give negative values, which never lower
    /// loss. For example, a plot Left of 10 and a label Left of 4 give 6. A label Right of 120
    /// against a plot Right of 110 gives 10, so Width becomes 10.
    /// </summary>
    private static void AccumulateOverflow(RectangleF plotArea, RectangleF labelArea, ref SizeF loss)
    {
        // Empty rectangles, such as those of points whose run had no text, are skipped.
        if (labelArea.IsEmpty)
        {
            return;
        }

        float n0 = plotArea.Left - labelArea.Left;
        float n1 = plotArea.Top - labelArea.Top;
        float n2 = labelArea.Bottom - plotArea.Bottom;
        float n3 = labelArea.Right - plotArea.Right;

        if (n0 > loss.Width)
        {
            loss.Width = n0;
        }

        if (n1 > loss.Height)
        {
            loss.Height = n1;
        }

        if (n2 > loss.Height)
        {
            loss.Height = n2;
        }

        if (!(n3 > loss.Width))
        {
            return;
        }

        loss.Width = n3;
    }
}
