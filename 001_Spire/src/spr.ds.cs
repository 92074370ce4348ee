/*
 * Fits a chart's plot rectangle and places its data labels, then draws the chart through bzo. The
 * Draw method collects per-item colors, values and label strings, and passes them to a layout pass
 * that builds a temporary bzo. That pass stores each label's rectangle in its format's szf field,
 * measures how far those rectangles spill outside the bounds, and shrinks the rectangle to match.
 * The result is written back to chartInfo.ᜌ().vga before aym.ᜀ runs and before the final bzo is
 * built and drawn with the same arrays.
 */
using System;
using System.Collections;
using System.Drawing;

internal struct spr⃓
{
    private const string DefaultPercentFormat = "";

    /// <summary>
    /// Applies only to the two sprᰈ kinds tested below, and only to a rectangle with positive width
    /// and height. Otherwise the bounds are left untouched.
    /// </summary>
    internal static void ᜀ(hw chartInfo, ref Rectangle bounds)
    {
        if (bounds.Width <= 0)
            return;
        if (bounds.Height <= 0)
            return;

        sprᰈ type = chartInfo.__nc88af6188d74664f0fe4e959();
        if (type != sprᰈ.ᜭ && type != sprᰈ.ᜰ)
            return;

        // Takes the smaller of the two chartInfo values, so padding follows whichever is lower.
        int i = chartInfo.__n9d088a6996e792cf3545a42f();
        if (chartInfo.ᜤ() < i)
            i = chartInfo.ᜤ();

        int padding = 6;
        // The argument rises by 14 for every 230 units above 70: it is 0 at 70 and (300-70)*14/230
        // = 14 at 300. It goes negative below 70.
        padding += sprⲴ.ᜆ((i - 70) * 14f / 230f);

        // When this flag is set, the padding is taken off every side here, and the overload below
        // takes it off again on its height-limited path.
        if (chartInfo.ᜌ().__n7e6de8310002e8a3b1672ab1())
        {
            bounds.X += padding;
            bounds.Y += padding;
            bounds.Width -= 2 * padding;
            bounds.Height -= 2 * padding;
        }

        ᜀ(ref bounds, chartInfo, padding);
    }
    internal static void ᜀ(ref Rectangle bounds, hw chartInfo, int padding)
    {
        // The factor is 1 / (7 * cos 10°), about 0.145; it scales the share that the cos(angle)
        // term adds to the height.
        double factor = 1 / 7d / Math.Cos(Math.PI / 18d);
        double angle = chartInfo.__nf49f21b85715087a7275ff65() * Math.PI / 180d;
        // The multiplier k is sin(angle) + factor * p/100 * cos(angle), where p is the __n31947…
        // value. "width" is the height needed at the full width, and "height" is the width allowed
        // by the full height. At 90° k is 1, so both equal the other side and the shape is square.
        double width = bounds.Width * (Math.Sin(angle) + factor * chartInfo.__n31947bfb9e0da96472aaac41() / 100d * Math.Cos(angle));
        double height = bounds.Height / (Math.Sin(angle) + factor * chartInfo.__n31947bfb9e0da96472aaac41() / 100d * Math.Cos(angle));

        // If the full width fits vertically, the width is kept (less padding) and the height is
        // centered to W*k. Otherwise the height is kept and the width is centered to H/k, with no
        // padding taken on that path.
        if (width <= bounds.Height)
        {
            bounds.X += padding;
            bounds.Y += padding;
            bounds.Width -= 2 * padding;
            bounds.Height -= 2 * padding;

            width = bounds.Width * (Math.Sin(angle) + factor * chartInfo.__n31947bfb9e0da96472aaac41() / 100d * Math.Cos(angle));

            bounds.Y = sprⲴ.ᜄ(bounds.Y + bounds.Height / 2f - width / 2);
            bounds.Height = sprⲴ.ᜄ(width);
        }
        else
        {
            bounds.X = sprⲴ.ᜄ(bounds.X + bounds.Width / 2f - height / 2);
            bounds.Width = sprⲴ.ᜄ(height);
        }

        // This is the part of the fitted height that comes from the cos(angle) term; its ratio to
        // the height is stored on chartInfo. At 90° it is 0.
        double length = bounds.Width * factor * chartInfo.__n31947bfb9e0da96472aaac41() / 100d * Math.Cos(angle);
        double img_ratio = length / bounds.Height;
        chartInfo.ᜀ((float)img_ratio);
    }

    #region Chart

    #region Draw
    internal static void ᜀ(alt renderer, hw chartInfo)
    {
        // Only the first entry of chartInfo.jzg().ᜆ() is drawn, cast to qr.
        qr chart = (qr)chartInfo.jzg().ᜆ()[0];
        yi series_vals = chart.ᜐ();
        Color[] colors = new Color[series_vals.Count];

        for (int i = 0; i < series_vals.Count; i++)
        {
            afz axis = series_vals.ᜁ(i);
            // Each item gets its own color from chartInfo.ᜅ when chart.ᜡ() is true; otherwise
            // every item is given the same chart.ᜏ().ᜇ() color. The color actually applied is read
            // back into the array.
            if (chart.ᜡ())
                axis.tax().ᜀ(chartInfo.ᜅ(chart.__n01485efd6a05ab365aec7ee8()).ᜁ(i));
            else
                axis.tax().ᜀ(chart.ᜏ().ᜇ());
            colors[i] = axis.tax().ᜇ();
        }

        double[] angles = new double[series_vals.Count];
        for (int i = 0; i < series_vals.Count; i++)
        {
            afz vals = series_vals.ᜁ(i);
            // Despite the array's name, these are the raw item values from __ne22…, not angles;
            // bzo receives them as values.
            angles[i] = (double)vals.__ne22aa5195d3e052c35b9387e();
        }

        //Set data format
        string[] legendString = new string[series_vals.Count];
        double sum = 0;
        // The percentage denominator sums absolute values of series_vals.ᜀ(k).ᜍ(), while each
        // numerator below is the signed __ne22… value.
        for (int k = 0; k < series_vals.Count; k++)
            sum += Math.Abs(series_vals.ᜀ(k).ᜍ());
        for (int i = 0; i < series_vals.Count; i++)
        {
            afz valsAxis = series_vals.ᜁ(i);
            double number = (double)valsAxis.__ne22aa5195d3e052c35b9387e();
            double pro = number / sum;
            legendString[i] = GetDataLabelText(chart, i, pro);
        }

        Rectangle rect = chartInfo.ᜌ().vga;
        if (chartInfo.__nc88af6188d74664f0fe4e959() == sprᰈ.ᜰ)
        {
            // For the ᜰ kind, 5 pixels are trimmed from the top and from the bottom before layout.
            rect.Y += 5;
            rect.Height -= 10;
        }

        // The layout pass can shrink the rectangle to leave room for outside labels. The final bzo
        // must use this result so the drawn chart matches where the labels were laid out.
        rect = ᜀ(renderer, chart, rect, angles, colors, legendString);

        chartInfo.ᜌ().vga = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);

        aym.ᜀ(renderer, chartInfo.ᜌ());

        bzo chartGDIHelper = new bzo(rect.X, rect.Y, rect.Width, rect.Height, angles, colors, chartInfo.ᜮ(), legendString, series_vals);
        chartGDIHelper.ᜀ(chart);
        chartGDIHelper.ᜁ(renderer);
        chartGDIHelper.ᜀ(renderer);
    }
    #region Dataformat
    /// <summary>
    /// Joins up to four parts in a fixed order: series name, category, value, percentage. Each part
    /// is included only if its flag on the label format is set. A separator goes only between a
    /// non-empty prefix and the next part.
    /// </summary>
    private static string GetDataLabelText(qr chart, int index, double percentage)
    {
        hw chartInfo = chart.ᜫ();
        afz pos = chart.ᜐ().ᜁ(index);
        ArrayList points = chartInfo.jzg().ᜅ();
        cnn chartModel = chartInfo.jze();
        sprᨽ nr = pos.tay();
        bool dl = nr.ᜁ();
        bool useSourceFormat = nr.ᜌ();

        string numberFormat = nr.ᜆ() ? "" : nr.ᜍ();
        string percentFormat = nr.ᜍ() == "" ? DefaultPercentFormat : nr.ᜍ();
        string seriesName = chart.__n19d038114b8b41930381dd60();

        string categoryText;
        string valueText;
        // With source formatting, the category uses the format and link flag of the matching entry
        // in jzg().ᜅ(), and the value uses the item's own format. Both index checks fall back to
        // an empty category when out of range.
        if (useSourceFormat)
        {
            bool inRange = index >= 0 && index < points.Count;
            string categoryFormat = inRange ? ((sprᣪ)points[index]).ᜆ() : "";
            bool categoryLinked = inRange && ((sprᣪ)points[index]).ᜅ();
            if (index >= 0 && index < chartModel.zxd.Count)
                categoryText = cnm.ᜀ(chartModel.zxd[index], categoryFormat, categoryLinked);
            else
                categoryText = "";
            valueText = cnm.ᜀ((object)pos.__ne22aa5195d3e052c35b9387e(), pos.ᜅ(), pos.ᜀ());
        }
        else
        {
            // Without source formatting, the category and value share numberFormat and the dl
            // flag. Only the upper index bound is checked here.
            if (index < chartModel.zxd.Count)
                categoryText = cnm.ᜀ(chartModel.zxd[index], numberFormat, dl);
            else
                categoryText = "";
            valueText = cnm.ᜀ((object)pos.__ne22aa5195d3e052c35b9387e(), numberFormat, dl);
        }

        string percentText = cnm.ᜀ((object)percentage, percentFormat, dl);
        string separator = cnm.ᜀ(nr.ᜏ());

        string s = "";
        if (nr.ᜉ())
            s += seriesName;
        if (nr.ᜄ())
        {
            if (s != "")
                s += separator;
            s += categoryText;
        }
        if (nr.ᜈ())
        {
            if (s != "")
                s += separator;
            s += valueText;
        }
        if (nr.ᜆ())
        {
            if (s != "")
                s += separator;
            s += percentText;
        }
        return s;
    }
    #endregion
    #region Space Occupation
    /// <summary>
    /// Lays out all labels on a throwaway bzo built from the unshrunk bounds. If chart.ᜫ().ᜌ().ᜊ()
    /// is set, it then shrinks the rectangle by the labels' overflow and refits it with zero
    /// padding.
    /// </summary>
    internal static Rectangle ᜀ(alt renderer, qr chart, Rectangle bounds, double[] values, Color[] colors, string[] labels)
    {
        hw chartFormat = chart.ᜫ();
        yi valsAxis = chart.ᜐ();
        bzo tempChart = new bzo(bounds.X, bounds.Y, bounds.Width, bounds.Height, values, colors, chartFormat.ᜮ(), labels, valsAxis);
        tempChart.ᜀ(chart);
        Rectangle rectangle = bounds;

        LayoutDataLabels(renderer, tempChart);

        if (chart.ᜫ().ᜌ().ᜊ())
        {
            SizeF sp = GetLabelOverflow(bounds, chart);
            // Each margin is capped at 30% of its side. For example, an 80 px overflow on a 200 px
            // width becomes 60, giving X+60 and width 80.
            if (sp.Width > bounds.Width * 0.3f)
            {
                sp.Width = bounds.Width * 0.3f;
            }
            if (sp.Height > bounds.Height * 0.3f)
            {
                sp.Height = bounds.Height * 0.3f;
            }

            rectangle.X = bounds.X + (int)sp.Width;
            rectangle.Width = bounds.Width - 2 * (int)sp.Width;
            rectangle.Y = bounds.Y + (int)sp.Height;
            rectangle.Height = bounds.Height - 2 * (int)sp.Height;

            ᜀ(ref rectangle, chartFormat, 0);
        }

        return rectangle;
    }
    /// <summary>
    /// Positions each slice's label relative to its slice and stores the rectangle in
    /// labelFormat.szf, which GetLabelOverflow reads next. Slices that are null or have no ᜍ()
    /// entries get no rectangle.
    /// </summary>
    private static ArrayList LayoutDataLabels(alt renderer, bzo chartHelper)
    {
        ArrayList legendList = new ArrayList();

        hw chartInfo = chartHelper.ᜃ().ᜀ();
        // This sum is signed, while each ratio uses the absolute value. A zero sum falls back to a
        // fixed 1% ratio.
        double sum = 0;
        double[] valueArr = chartHelper.ydx();
        for (int m = 0; m < valueArr.Length; m++)
        {
            sum += (double)valueArr[m];
        }

        cgk[] slices = chartHelper.ᜍ();
        for (int sliceIndex = 0; sliceIndex < slices.Length; sliceIndex++)
        {
            cgk slice = slices[sliceIndex];
            if (slice == null || slice.ᜍ().Length < 1)
                continue;

            afz pos = slice.ᜉ();
            qr chart = pos.taw().ᜁ();
            sprᨽ labelFormat = pos.tay();

            double ratio;
            if (sum != 0)
                ratio = Math.Abs(pos.__ne22aa5195d3e052c35b9387e()) / sum;
            else
                ratio = 0.01;

            float offset;
            if (labelFormat.ᜂ().ᜟ().ᜆ())
                offset = chartInfo.__n9d088a6996e792cf3545a42f() * 0.175f;
            else
                offset = chartInfo.__n9d088a6996e792cf3545a42f() * 0.2f;

            float fontSize = chartInfo.ᜤ();
            SizeF legendSize = bzn.ᜀ(renderer, chartInfo.jzg(), chart.llj(), pos.taz(), ratio, offset, fontSize, 0d);

            PointF legendPos;
            float angle;
            switch (labelFormat.__n8e460346e8391531988bbcb9())
            {
                // ᜁ centers the label on the point a quarter of the way along the slice.
                case diy.ᜁ:
                    legendPos = slice.ᜀ(0.25f, out angle);
                    legendPos.X -= legendSize.Width / 2f;
                    legendPos.Y -= legendSize.Height / 2f;
                    break;
                // ᜃ starts at mid-slice and pulls the label back by width*cos on the right half
                // (above 270° or below 90°), and by height*sin between 0° and 180°.
                case diy.ᜃ:
                    {
                        legendPos = slice.ᜀ(0.5f, out angle);
                        double angleA = angle * Math.PI / 180d;
                        if (angle > 270f || angle < 90f)
                            legendPos.X = legendPos.X - (float)(legendSize.Width * Math.Cos(angleA));
                        if (angle > 0f && angle < 180f)
                            legendPos.Y = legendPos.Y - (float)(legendSize.Height * Math.Sin(angleA));
                    }
                    break;
                default:
                    legendPos = slice.ᜀ(0.5f, out angle);

                    // The horizontal shift blends linearly across 45° bands. For example, at 90°
                    // the shift is (90-67.5)/45 = half the width. From 112.5° to 247.5° the label
                    // sits fully left of the point, and after 292.5° there is no shift.
                    if (angle > 67.5 && angle < 112.5)
                        legendPos.X = (float)(legendPos.X - (angle - 67.5) * legendSize.Width / 45d);
                    else if (angle >= 112.5 && angle <= 247.5)
                        legendPos.X = legendPos.X - legendSize.Width;
                    else if (angle > 247.5 && angle < 292.5)
                        legendPos.X = (float)(legendPos.X - legendSize.Width + (angle - 247.5) * legendSize.Width / 45d);

                    // From 0° to 180° inclusive, the label is pushed down by slice.ᜆ(). Between
                    // 180° and 225° it rises by (angle-135)/90 of its height, so 200° gives about
                    // 0.72. From 225° to 315° it rises by the full height, then eases back to 0 at
                    // 360°.
                    if (angle >= 0f && angle <= 180f)
                        legendPos.Y += slice.ᜆ();
                    else if (angle > 180f && angle < 225f)
                        legendPos.Y = legendPos.Y - (angle - 135f) * legendSize.Height / 90f;
                    else if (angle >= 225f && angle <= 315f)
                        legendPos.Y = legendPos.Y - legendSize.Height;
                    else if (angle > 315f && angle <= 360f)
                        legendPos.Y = legendPos.Y - legendSize.Height + (angle - 315f) * legendSize.Height / 90f;
                    break;
            }

            RectangleF rect = new RectangleF(legendPos, legendSize);
            // A copy of the rectangle is stored on the format so later overflow checks see this
            // layout.
            labelFormat.szf = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
            legendList.Add(rect);
        }
        return legendList;
    }

    private static SizeF GetLabelOverflow(RectangleF bounds, qr chart)
    {
        SizeF delta = new SizeF(0, 0);

        for (int i = 0; i < chart.ᜐ().Count; i++)
        {
            sprᨽ labelFormat = chart.ᜐ().ᜁ(i).tay();
            diy position = labelFormat.__n8e460346e8391531988bbcb9();

            // Labels skipped here have a position other than the default and ᜄ, with both ᜂ().ᜊ()
            // and ᜂ().ᜑ() true. Every other label's szf counts toward the overflow.
            if (position != default(diy) && position != diy.ᜄ && labelFormat.ᜂ().ᜊ() && labelFormat.ᜂ().ᜑ())
                continue;

            ExpandOverflow(bounds, labelFormat.szf, ref delta);
        }
        return delta;
    }
    private static SizeF GetLabelOverflow(Rectangle bounds, qr chart)
    {
        RectangleF rect = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        return GetLabelOverflow(rect, chart);
    }

    /// <summary>
    /// Keeps the largest overflow seen per axis: width takes the larger of the left and right
    /// spill, and height the larger of the top and bottom. This is why the caller trims the same
    /// margin from both sides. For example, a label starting at 90 against a left bound of 100
    /// gives 10.
    /// </summary>
    private static void ExpandOverflow(RectangleF bounds, RectangleF label, ref SizeF delta)
    {
        // An empty rectangle, such as a szf never set by layout, contributes nothing.
        if (label.IsEmpty)
            return;

        float x, y, z, w;
        if (label.Left < bounds.Left)
        {
            x = bounds.Left - label.Left;
            if (x > delta.Width)
                delta.Width = x;
        }
        if (label.Bottom > bounds.Bottom)
        {
            w = label.Bottom - bounds.Bottom;
            if (w > delta.Height)
                delta.Height = w;
        }
        if (label.Top < bounds.Top)
        {
            z = bounds.Top - label.Top;
            if (z > delta.Height)
                delta.Height = z;
        }
        if (label.Right > bounds.Right)
        {
            y = label.Right - bounds.Right;
            if (y > delta.Width)
                delta.Width = y;
        }
    }
    #endregion
    #endregion
    #endregion
}
