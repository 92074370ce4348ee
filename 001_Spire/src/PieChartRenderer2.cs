/*
 * Sizes a pie chart's plot rectangle, builds each data point's label text, places labels around
 * the slices and measures how far those labels spill outside the plot. DrawChartSeries uses the
 * first series only: it sets point colors, computes each point's share of the absolute sum, builds
 * labels with BuildLabelText, fits the rectangle with FitPlotRectangle and passes everything to a
 * PieChart. RenderPieChart builds a PieChart, runs LayoutLabels, which stores each label's bounds
 * in its amgk, and then, when a flag on aggz() is set, reads those bounds back through
 * MeasureLabelOverflow to shrink the rectangle. LayoutLabels must therefore run before
 * MeasureLabelOverflow.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using Spire.Presentation;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;

internal struct PieChartRenderer2
{
    /// <summary>
    /// Changes re only for Pie3D and Pie3DExploded charts when the aggz() flag holds; a rectangle
    /// with no positive width or height is left as it is.
    /// </summary>
    internal static void InsetPlotArea(ChartModel iv, ref System.Drawing.Rectangle re, ChartSeries2 ch)
    {
        if (re.Width <= 0)
            return;
        if (re.Height <= 0)
            return;
        if (iv.__n4a44dc15364204a80fe80e90() != Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Pie3D &&
            iv.__n4a44dc15364204a80fe80e90() != Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Pie3DExploded)
            return;
        if (!iv.aggz().__n4fc82b26aecb47d2868c4efb())
            return;
        // Each side moves in by ee, so width and height each lose 8; a 200 by 100 rectangle
        // becomes 192 by 92.
        int ee = 4;
        re.X += ee;
        re.Y += ee;
        re.Width -= (2 * ee);
        re.Height -= (2 * ee);
        if (!ch.avlf())
            return;
        LabelPosition2 position = ch.avkc().__n2c624232cdd221771294dfbb();
        // Default and InsideBase labels take a further 6/100 of the two model values from each
        // side; a value of 500 gives MathHelper3.rcc(30), so that dimension loses about 60 more.
        if (position == LabelPosition2.InsideBase || position == LabelPosition2.Default)
        {
            int x = MathHelper3.rcc(iv.__n5feceb66ffc86f38d952786c() / 100f * 6f);
            int y = MathHelper3.rcc(iv.__nc6f3ac57944a531490cd3990() / 100f * 6f);
            re.X += x;
            re.Y += y;
            re.Width -= (2 * x);
            re.Height -= (2 * y);
        }
    }

    /// <summary>
    /// Trims 3/400 of each dimension from every side, then reshapes the rectangle so that width
    /// times (sin ct + x0·d/100·cos ct) equals height, where d is the value of
    /// __n670671cd97404156226e5079(). The resulting depth-to-height ratio is written back through
    /// iv.aggs.
    /// </summary>
    private static void FitPlotRectangle(ref System.Drawing.Rectangle rcp, ChartModel iv)
    {
        // A 400-wide rectangle gives ex about 3, leaving a width of about 394.
        int ex = MathHelper3.rcc(rcp.Width / 400f * 3f);
        int ey = MathHelper3.rcc(rcp.Height / 400f * 3f);
        rcp.X += ex;
        rcp.Y += ey;
        rcp.Width -= (2 * ex);
        rcp.Height -= (2 * ey);
        double x0 = 1d / 7d / Math.Cos(Math.PI / 180 * 10);
        // The angle comes in degrees and is converted to radians.
        double ct = iv.__n5f9c4ab08cac7457e9111a30() * Math.PI / 180;
        double dy = rcp.Width * (Math.Sin(ct) + x0 * iv.__n670671cd97404156226e5079() / 100 * Math.Cos(ct));
        double dx = rcp.Height / (Math.Sin(ct) + x0 * iv.__n670671cd97404156226e5079() / 100 * Math.Cos(ct));
        // The shape is centered inside the space. When the height needed for the full width fits,
        // only Y and Height change; otherwise the width is recomputed from the height and only X
        // and Width change. With ct 30°, d 100 and a 394 square, the factor is about 0.5 +
        // 0.145·0.866 ≈ 0.626, so dy ≈ 246.5 and Y moves down by about 74.
        if (dy <= rcp.Height)
        {
            rcp.Y = MathHelper3.rce(rcp.Y + rcp.Height / 2f - dy / 2);
            rcp.Height = MathHelper3.rce(dy);
        }
        else
        {
            rcp.X = MathHelper3.rce((rcp.X + rcp.Width / 2f - dx / 2));
            rcp.Width = MathHelper3.rce(dx);
        }
        // For the same example, depth ≈ 394·0.1256 ≈ 49.5, so r33 ≈ 0.2.
        double depth = rcp.Width * x0 * iv.__n670671cd97404156226e5079() / 100 * Math.Cos(ct);
        double r33 = depth / rcp.Height;
        iv.aggs((float)r33);
    }

    internal static void DrawChartSeries(RenderContext3 context, ChartModel iv)
    {
        ChartSeries2 the1ChartSerie = (ChartSeries2)iv.aggy().avlz()[0];
        DataPointCollection2 serie = the1ChartSerie.avkj();
        System.Drawing.Color[] colors = new System.Drawing.Color[serie.Count];
        // Asks the palette for one color per data point.
        System.Drawing.Color[] newcolors = iv.__ne629fa6598d732768f7c726b().ajrg().axrh(iv.__nf5ca38f748a1d6eaf726b8a4(), serie.Count);
        for (int index = 0; index < serie.Count; index++)
        {
            DataPoint iir3 = serie.aeoa(index);
            // When the series flag is set, each point gets its own palette color; otherwise every
            // point takes the series color.
            if (the1ChartSerie.__nb17ef6d19c7a5b1ee83b907c())
                iir3.amhy().__n5feceb66ffc86f38d952786c(newcolors[index]);
            else
                iir3.amhy().__n5feceb66ffc86f38d952786c(the1ChartSerie.avkg().__n4e07408562bedb8b60ce05c1());
            colors[index] = iir3.amhy().__n4e07408562bedb8b60ce05c1();
        }
        // The values keep their sign, while dSum adds absolute values, so no slice cancels another
        // out of the total.
        double[] values = new double[serie.Count];
        double dSum = 0;
        for (int index = 0; index < serie.Count; index++)
        {
            dSum += Math.Abs(serie.__n5feceb66ffc86f38d952786c(index).__n3fdba35f04dc8c462986c992());
        }
        DataPoint javutrid;
        double dValue;
        double dPct;
        for (int index = 0; index < serie.Count; index++)
        {
            javutrid = serie.aeoa(index);
            values[index] = javutrid.__n3fdba35f04dc8c462986c992();
        }
        // All-zero data leaves the chart undrawn, which also keeps the percentage division below
        // from dividing by zero.
        if (dSum == 0)
            return;

        dPct = 0;
        string[] esPct = new string[serie.Count];
        for (int index = 0; index < serie.Count; index++)
        {
            dValue = serie.aeoa(index).__n3fdba35f04dc8c462986c992();
            // Signed value over the absolute sum: values 3 and -1 give a sum of 4 and shares of
            // 0.75 and -0.25.
            dPct = dValue / (double)dSum;
            esPct[index] = BuildLabelText(the1ChartSerie, index, dPct);
        }
        // Rectangle is a struct, so fitting this copy leaves aggz().athj unchanged.
        System.Drawing.Rectangle rctot = iv.aggz().athj;
        FitPlotRectangle(ref rctot, iv);
        PieChart pie = new PieChart(rctot.X, rctot.Y, rctot.Width, rctot.Height, values, colors, iv.agho(), esPct, serie);
        pie.avhf(the1ChartSerie);
        pie.avhe(context);
        pie.__nd4735e3a265e16eee03f5971(context);
    }

    /// <summary>
    /// Joins series name, category, value and percentage in that fixed order. Each part is added
    /// only when its flag on the point's data label is set, and sSep goes in only after text that
    /// is not empty. With the category "Q1", value "30" and percent "25%" shown, the result is
    /// "Q1", sSep, "30", sSep, "25%".
    /// </summary>
    private static string BuildLabelText(ChartSeries2 Object, int index, double fPct)
    {
        string ret = "";
        ChartModel ip3 = Object.avkb();
        DataPoint iir3 = Object.avkj().aeoa(index);
        ArrayList l = ip3.aggy().avlq();
        AxisScale2 gdd = ip3.__n6b51d431df5d7f141cbececc();
        DataLabel gc = iir3.amia();
        bool bVal = gc.__ne629fa6598d732768f7c726b();
        bool bCustom = gc.__n8527a891e224136950ff32ca();
        // When the percentage flag is on, values and categories are formatted with no format
        // string.
        string sNumFmt = gc.__n4b227777d4dd1fc61c6f884f() ? "" : gc.__n3fdba35f04dc8c462986c992();
        string sPctFmt = gc.__n3fdba35f04dc8c462986c992() == "" ? TextLineFormatCollection.b("", 0) : gc.__n3fdba35f04dc8c462986c992();
        string sSeries = Object.__n19581e27de7ced00ff1ce50b();
        string sCategory;
        string sValue;
        // In custom mode the category format and flag come from the matching list entry when the
        // index is in range, and the value uses the point's own format; otherwise category and
        // value share sNumFmt and bVal.
        if (bCustom)
        {
            string sItemFmt = "";
            bool bItem = false;
            if ((index >= 0) && (index < l.Count))
            {
                sItemFmt = ((ListItem)l[index]).__nd4735e3a265e16eee03f5971();
                bItem = ((ListItem)l[index]).__n6b86b273ff34fce19d6b804e();
            }
            if ((index >= 0) && (index < gdd.ahxb.Count))
                sCategory = TextLayoutHelper.FormatValue(gdd.ahxb[index], sItemFmt, bItem);
            else
                sCategory = "";
            sValue = TextLayoutHelper.FormatValue(iir3.__n3fdba35f04dc8c462986c992(), iir3.__ne629fa6598d732768f7c726b(), iir3.__nb17ef6d19c7a5b1ee83b907c());
        }
        else
        {
            if (index < gdd.ahxb.Count)
                sCategory = TextLayoutHelper.FormatValue(gdd.ahxb[index], sNumFmt, bVal);
            else
                sCategory = "";
            sValue = TextLayoutHelper.FormatValue(iir3.__n3fdba35f04dc8c462986c992(), sNumFmt, bVal);
        }
        // The percentage always uses bVal, in both modes.
        string sPct = TextLayoutHelper.FormatValue(fPct, sPctFmt, bVal);
        string sSep = TextLayoutHelper.GetKindName(gc.__n19581e27de7ced00ff1ce50b());

        if (gc.__nd4735e3a265e16eee03f5971())
            ret += sSeries;
        if (gc.__n6b86b273ff34fce19d6b804e())
        {
            if (ret != "")
                ret += sSep;
            ret += sCategory;
        }
        if (gc.__nef2d127de37b942baad06145())
        {
            if (ret != "")
                ret += sSep;
            ret += sValue;
        }
        if (gc.__n4b227777d4dd1fc61c6f884f())
        {
            if (ret != "")
                ret += sSep;
            ret += sPct;
        }

        return ret;
    }

    /// <summary>
    /// Returns re unchanged unless the aggz() flag is set. In that case the rectangle is inset on
    /// both sides by the label overflow, capped at 30% of each dimension so at least 40% remains:
    /// width 500 with 180 overflow is capped at 150, which gives X+150 and width 200. The ratio
    /// from FitPlotRectangle is also written into the model.
    /// </summary>
    internal static System.Drawing.Rectangle RenderPieChart(RenderContext3 A_0, ChartSeries2 pls, System.Drawing.Rectangle re, double[] values, System.Drawing.Color[] colors, string[] esPct)
    {
        System.Drawing.Rectangle ret = re;
        {
            ChartModel l = pls.avkb();
            // CHART DEFINITION

            DataPointCollection2 serie = pls.avkj();
            PieChart Pie = new PieChart(re.X, re.Y, re.Width, re.Height, values, colors, l.agho(), esPct, serie);
            Pie.avhf(pls);

            // Called for its side effect: it writes each label's bounds into amgk, which
            // MeasureLabelOverflow reads next.
            LayoutLabels(A_0, Pie);
            if (l.aggz().__n19581e27de7ced00ff1ce50b())
            {
                System.Drawing.SizeF margen = MeasureLabelOverflow(re, pls);
                if (margen.Width > re.Width * 0.3f)
                    margen.Width = re.Width * 0.3f;
                if (margen.Height > re.Height * 0.3f)
                    margen.Height = re.Height * 0.3f;
                ret.X = re.X + (int)margen.Width;
                ret.Width = re.Width - 2 * (int)margen.Width;
                ret.Y = re.Y + (int)margen.Height;
                ret.Height = re.Height - 2 * (int)margen.Height;
                FitPlotRectangle(ref ret, l);
            }
        }
        return ret;
    }

    private static ArrayList LayoutLabels(RenderContext3 context, PieChart pie)
    {
        ChartModel model = pie.avhg().aeoa();
        // The total adds signed values, while each share below uses the point's absolute value.
        double total = 0;
        double[] values = pie.avhe();
        for (int index = 0; index < values.Length; index++)
        {
            total += values[index];
        }
        ArrayList rects = new ArrayList();
        LabelItem[] items = pie.avhd();
        for (int index = 0; index < items.Length; index++)
        {
            LabelItem item = items[index];
            // Null items and items with an empty avfm() are skipped, and their label's amgk keeps
            // whatever it held.
            if (item == null || item.avfm().Length < 1)
                continue;
            DataPoint point = item.avfy();
            ChartSeries2 series = point.amhw().aenz();
            DataLabel label = point.amia();
            double pct;
            // A zero total falls back to a 1% share so that measuring still has a value.
            if (total != 0)
                pct = Math.Abs(point.__n3fdba35f04dc8c462986c992()) / total;
            else
                pct = 0.01;
            float fontScale;
            if (label.amgs().athy().tcy())
                fontScale = model.__n5feceb66ffc86f38d952786c() * 0.175f;
            else
                fontScale = model.__n5feceb66ffc86f38d952786c() * 0.2f;
            float height = model.__nc6f3ac57944a531490cd3990();
            System.Drawing.SizeF size = PieLabelLayout.MeasureMergedText(context, model.aggy(), series.avkt(), point.__n4e07408562bedb8b60ce05c1(), pct, fontScale, height, 0d);
            System.Drawing.PointF location;
            float angle;
            // Center anchors on the point given for 0.25 and centers the box there. BestFit and
            // OutsideEnd anchor on the point given for 0.5, with the angle in degrees.
            switch (label.__n2c624232cdd221771294dfbb())
            {
                case LabelPosition2.Center:
                    location = item.__n5feceb66ffc86f38d952786c(0.25f, out angle);
                    location.X -= size.Width / 2f;
                    location.Y -= size.Height / 2f;
                    break;
                case LabelPosition2.BestFit:
                    location = item.__n5feceb66ffc86f38d952786c(0.5f, out angle);
                    double radians = angle * Math.PI / 180d;
                    // BestFit moves the box left by width·cos for angles on the 270–90 side and up
                    // by height·sin for angles between 0 and 180.
                    if (angle > 270f || angle < 90f)
                        location.X = location.X - (float)(size.Width * Math.Cos(radians));
                    if (angle > 0f && angle < 180f)
                        location.Y = location.Y - (float)(size.Height * Math.Sin(radians));
                    break;
                case LabelPosition2.OutsideEnd:
                default:
                    location = item.__n5feceb66ffc86f38d952786c(0.5f, out angle);
                    // The horizontal shift blends from 0 to the full width between 67.5° and
                    // 112.5°, stays at the full width to 247.5° and blends back by 292.5°; at 90°
                    // the box moves left by half its width.
                    if (angle > 67.5 && angle < 112.5)
                        location.X = (float)(location.X - (angle - 67.5) * size.Width / 45d);
                    else if (angle >= 112.5 && angle <= 247.5)
                        location.X = location.X - size.Width;
                    else if (angle > 247.5 && angle < 292.5)
                        location.X = (float)(location.X - size.Width + (angle - 247.5) * size.Width / 45d);

                    // The vertical shift moves from half the height at 180° to the full height at
                    // 225°, holds to 315° and returns to half at 360°. Angles from 0 to 180 add
                    // avfu() instead, and angles outside 0–360 get no shift.
                    if (angle >= 0f && angle <= 180f)
                        location.Y += item.avfu();
                    else if (angle > 180f && angle < 225f)
                        location.Y = (float)(location.Y - (angle - 135f) * size.Height / 90f);
                    else if (angle >= 225f && angle <= 315f)
                        location.Y = location.Y - size.Height;
                    else if (angle > 315f && angle <= 360f)
                        location.Y = (float)(location.Y - size.Height + (angle - 315f) * size.Height / 90f);
                    break;
            }
            System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, size);
            // A stored copy that MeasureLabelOverflow reads later.
            label.amgk = new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            rects.Add(bounds);
        }
        return rects;
    }

    private static System.Drawing.SizeF MeasureLabelOverflow(System.Drawing.Rectangle iFwA2, ChartSeries2 spPIEPLOT)
    {
        // Converts the rectangle through MathHelper3.rcf and uses the float overload.
        return MeasureLabelOverflow(MathHelper3.rcf(iFwA2), spPIEPLOT);
    }

    /// <summary>
    /// Scans every point's label. A label counts when it is Default or InsideBase or when either
    /// amgs() flag is false. The result starts at zero, so it never goes negative.
    /// </summary>
    private static System.Drawing.SizeF MeasureLabelOverflow(System.Drawing.RectangleF iFwA2, ChartSeries2 Object)
    {
        DataLabel gc = null;
        System.Drawing.SizeF ret = new System.Drawing.SizeF(0, 0);
        DataPoint wSerie;
        for (int countS = 0; countS < Object.avkj().Count; countS++)
        {
            wSerie = Object.avkj().aeoa(countS);
            gc = wSerie.amia();
            if (gc.__n2c624232cdd221771294dfbb() == LabelPosition2.Default ||
                gc.__n2c624232cdd221771294dfbb() == LabelPosition2.InsideBase ||
                !gc.amgs().__n19581e27de7ced00ff1ce50b() ||
                !gc.amgs().__n4a44dc15364204a80fe80e90())
            {
                AccumulateOverflow(iFwA2, gc.amgk, ref ret);
            }
        }
        return ret;
    }

    /// <summary>
    /// Altura.Width keeps the larger of the left and right overflow, and Altura.Height the larger
    /// of the top and bottom, so the caller applies one value per axis to both sides. For a plot
    /// spanning 10 to 110 and a label spanning 0 to 40, f1 is 10. Empty label rectangles add
    /// nothing.
    /// </summary>
    private static void AccumulateOverflow(System.Drawing.RectangleF iFwA2, System.Drawing.RectangleF Texto, ref System.Drawing.SizeF Altura)
    {
        float f1 = 0, f2 = 0, f3 = 0, f4 = 0;
        if (!Texto.IsEmpty)
        {

            f1 = iFwA2.Left - Texto.Left;
            f4 = Texto.Bottom - iFwA2.Bottom;
            f3 = iFwA2.Top - Texto.Top;
            f2 = Texto.Right - iFwA2.Right;

            if (Texto.Left < iFwA2.Left && f1 > Altura.Width)
                Altura.Width = f1;

            if (Texto.Bottom > iFwA2.Bottom && f4 > Altura.Height)
                Altura.Height = f4;

            if (Texto.Top < iFwA2.Top && f3 > Altura.Height)
            {
                Altura.Height = f3;
            }
            if (Texto.Right > iFwA2.Right && f2 > Altura.Width)
            {
                Altura.Width = f2;
            }
        }
    }
}
