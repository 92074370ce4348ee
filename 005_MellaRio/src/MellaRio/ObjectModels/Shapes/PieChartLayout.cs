/*
 * Lays out and draws a pie chart inside a rectangle. AdjustPlotArea shrinks a rectangle in place
 * by a fixed border and, for some label positions, a further margin taken from two chart values.
 * ApplyPerspective narrows it again to fit the chart's tilt angle and stores a depth ratio back on
 * the chart. RenderPieChart gathers colors, values and label texts for the first series, using
 * CalculatePointTitle for each text, and hands them with the adjusted rectangle to an sprᡕ object
 * that does the drawing. CalculatePlotArea builds the same kind of object, places every label with
 * CalculateLabelBounds (saving each rectangle in the label's vbg) and, when a chart flag is set,
 * shrinks the area by the furthest label overflow found by CalculateMaxSize and
 * AccumulateOverflow.
 */
using System;
using System.Collections;
using System.Drawing;

namespace MellaRio.ObjectModels.Shapes
{
    /// <summary>
    /// Has no fields and only static members, so it serves purely as a holder for these layout
    /// routines.
    /// </summary>
    internal struct PieChartLayout
    {
        /// <summary>
        /// Changes bounds in place and leaves it untouched if it has no area, if the chart kind is
        /// neither of the two accepted values, or if chart.ᝄ().ᜢ() is false. The 4-unit border is
        /// taken before serie.ᜱ() is checked, so it applies even when the later margin is skipped.
        /// </summary>
        internal static void AdjustPlotArea(ayr chart, ref Rectangle bounds, aul serie)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;
            if (chart.__n8b3ded6986c981496ff2e029() != spr‿.ᜭ && chart.__n8b3ded6986c981496ff2e029() != spr‿.ᜰ)
                return;
            if (!chart.ᝄ().ᜢ())
                return;

            int border = 4;
            bounds.X += border;
            bounds.Y += border;
            bounds.Width -= 2 * border;
            bounds.Height -= 2 * border;

            if (!serie.ᜱ())
                return;
            // An unset position (the enum default) gets the same extra margin as ᜄ.
            if (serie.ᝌ().__n01485efd6a05ab365aec7ee8() == sprᵮ.ᜄ || serie.ᝌ().__n01485efd6a05ab365aec7ee8() == default(sprᵮ))
            {
                // The margin is 6 percent of each chart value; for example a value of 200 gives
                // 200 / 100 * 6 = 12 passed to sprច.ᜅ, and it is subtracted twice from the size
                // because it is taken on both sides.
                int left = sprច.ᜅ(chart.ᜢ() / 100f * 6f);
                int top = sprច.ᜅ(chart.__n353581f5e56762bc03effb33() / 100f * 6f);
                bounds.X += left;
                bounds.Y += top;
                bounds.Width -= 2 * left;
                bounds.Height -= 2 * top;
            }
        }

        private static void ApplyPerspective(ref Rectangle bounds, ayr chart)
        {
            const double depth_ratio = 1 / 7d;
            // Trims 3/400 (0.75 percent) of each side, so a width of 400 yields 3 per side before
            // the tilt fit.
            int margin_x = sprច.ᜅ(bounds.Width / 400f * 3f);
            int margin_y = sprច.ᜅ(bounds.Height / 400f * 3f);
            bounds.X += margin_x;
            bounds.Y += margin_y;
            bounds.Width -= 2 * margin_x;
            bounds.Height -= 2 * margin_y;
            // Depth factor is (1/7) / cos(10°), about 0.145, later scaled by a chart percentage.
            double depth = depth_ratio / Math.Cos((Math.PI * 10) / 180);
            // The chart angle is held in degrees and converted to radians for the trigonometry.
            double alpha = chart.__n844e20388dd97f9e974f1348() * Math.PI / 180d;
            // w is the height the tilted pie needs at the current width, and h is the width that
            // fits the current height; at 90 degrees the cosine term vanishes, so w equals the
            // width and h equals the height, giving a square.
            double w = bounds.Width * (Math.Sin(alpha) + depth * chart.__n956e6de7a9f35b6174829277() / 100d * Math.Cos(alpha));
            double h = bounds.Height / (Math.Sin(alpha) + depth * chart.__n956e6de7a9f35b6174829277() / 100d * Math.Cos(alpha));
            // Whichever side is too long is shrunk and centred, so the rectangle ends up with the
            // tilted pie's proportions instead of being stretched.
            if (w <= bounds.Height)
            {
                bounds.Y = sprច.ᜃ(bounds.Y + bounds.Height / 2f - w / 2d);
                bounds.Height = sprច.ᜃ(w);
            }
            else
            {
                bounds.X = sprច.ᜃ(bounds.X + bounds.Width / 2f - h / 2d);
                bounds.Width = sprច.ᜃ(h);
            }
            // The side depth is computed from the final width and divided by the final height, and
            // this ratio is what gets stored on the chart.
            double l = bounds.Width * depth * chart.__n956e6de7a9f35b6174829277() / 100d * Math.Cos(alpha);
            double r = l / bounds.Height;
            chart.ᜀ((float)r);
        }

        /// <summary>
        /// Draws only the series at index 0; every other series of the chart is ignored here.
        /// </summary>
        internal static void RenderPieChart(hk context, ayr chart)
        {
            aul serie0 = (aul)chart.ᜪ().ᜆ()[0];
            sprἢ points = serie0.ᜏ();
            Color[] serie_color = new Color[points.Count];
            // Asks for one palette color per point.
            Color[] colors = chart.ᜬ().ᜀ().ᜀ(chart.__n8e460346e8391531988bbcb9(), points.Count);
            for (int i = 0; i < points.Count; i++)
            {
                bks point = points.ᜁ(i);
                // When serie0.ᜣ() is set, each point gets its own palette color, otherwise all
                // points get the series color; the color is then read back from the point so
                // serie_color matches what the point holds.
                if (serie0.ᜣ())
                    point.trf().ᜀ(colors[i]);
                else
                    point.trf().ᜀ(serie0.ᜎ().ᜀ());
                serie_color[i] = point.trf().ᜀ();
            }

            double[] y_values = new double[points.Count];
            for (int i = 0; i < points.Count; i++)
                y_values[i] = points.ᜁ(i).__nf49f21b85715087a7275ff65();

            string[] point_title = new string[points.Count];
            // The total uses absolute values, so negative values add to it rather than cancel.
            double sum_y = 0d;
            for (int i = 0; i < points.Count; i++)
                sum_y += Math.Abs(points.ᜀ(i).ᜎ());
            // A zero total, which includes a series with no points, stops before any rectangle or
            // drawing work.
            if (sum_y == 0d)
                return;

            for (int i = 0; i < points.Count; i++)
            {
                double y = points.ᜁ(i).__nf49f21b85715087a7275ff65();
                double d = 0d;
                // Each percentage is the point's value divided by that total and keeps the value's
                // sign.
                if (sum_y != 0d)
                    d = y / sum_y;
                point_title[i] = CalculatePointTitle(serie0, i, d);
            }

            // Rectangle is a value type, so ApplyPerspective changes this local copy and not the
            // chart's stored rectangle.
            Rectangle plot_rect = chart.ᝄ().fjl;
            ApplyPerspective(ref plot_rect, chart);
            using (sprᡕ render_data = new sprᡕ((float)plot_rect.X, (float)plot_rect.Y, (float)plot_rect.Width, (float)plot_rect.Height, y_values, serie_color, chart.ᜐ(), point_title, points))
            {
                // These three calls run in this order on the same object before the using block
                // disposes it.
                render_data.ᜀ(serie0);
                render_data.ᜁ(context);
                render_data.ᜀ(context);
            }
        }

        /// <summary>
        /// Builds a label from up to four parts in a fixed order (series title, category, value,
        /// percent), including only the parts whose flags are set. The separator goes before a part
        /// only when text is already present, so no label starts with a separator, but an empty
        /// part after text still adds one.
        /// </summary>
        private static string CalculatePointTitle(aul serie, int index, double percent)
        {
            ayr chart = serie.ᜯ();
            bks point = serie.ᜏ().ᜁ(index);
            ArrayList categories = chart.ᜪ().ᜅ();
            sprᤲ category_data = chart.rde();
            bph data_label = point.ᜠ();
            bool format_is_general = data_label.__n8e460346e8391531988bbcb9();
            bool source_linked = data_label.ᜃ();

            // When the percent part is enabled (the same flag tested before the percent is
            // appended), the value is formatted with an empty format.
            string value_format = data_label.ᜐ() ? "" : data_label.__ndaa8f60f065c43639695d66b();
            // If the label has no format of its own, the percent falls back to a fixed default
            // format.
            string percent_format = data_label.__ndaa8f60f065c43639695d66b() == ""
                ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)
                : data_label.__ndaa8f60f065c43639695d66b();
            string series_title = serie.ᝅ();

            // An index past the end of the category data gives an empty category text.
            string category_title = index < category_data.ttd.Count
                ? agx.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), category_data.ttd[index], value_format, format_is_general)
                : "";
            // When linked to the source, category and value formats come from the category and the
            // point, not from the label.
            if (source_linked)
            {
                // Out-of-range indexes give an empty format and a false general-format flag rather
                // than throwing.
                string category_format = index >= 0 && index < categories.Count ? ((sprṕ)categories[index]).ᜆ() : "";
                bool category_format_is_general = index >= 0 && index < categories.Count && ((sprṕ)categories[index]).ᜅ();
                category_title = index >= 0 && index < category_data.ttd.Count
                    ? agx.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), category_data.ttd[index], category_format, category_format_is_general)
                    : "";
            }

            string value_title = agx.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)point.__nf49f21b85715087a7275ff65(), value_format, format_is_general);
            if (source_linked)
                value_title = agx.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)point.__nf49f21b85715087a7275ff65(), point.ᜆ(), point.__n01485efd6a05ab365aec7ee8());

            string percent_title = agx.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)percent, percent_format, format_is_general);
            string separator = agx.ᜀ(data_label.ᜌ());
            data_label.vbo().__n31947bfb9e0da96472aaac41();
            data_label.__n6235e2d6b703075f237d6e78();
            data_label.ᜋ();
            data_label.__nb90eea43b1018d208bd0d121();

            string value = "";
            if (data_label.__nf49f21b85715087a7275ff65())
                value += series_title;
            if (data_label.__ne22aa5195d3e052c35b9387e())
            {
                if (value != "")
                    value += separator;
                value += category_title;
            }
            if (data_label.__n956e6de7a9f35b6174829277())
            {
                if (value != "")
                    value += separator;
                value += value_title;
            }
            if (data_label.ᜐ())
            {
                if (value != "")
                    value += separator;
                value += percent_title;
            }
            return value;
        }

        /// <summary>
        /// Returns bounds unchanged unless chart.ᝄ().ᜋ() is true, yet it still recomputes and
        /// stores every label rectangle in vbg in either case.
        /// </summary>
        internal static Rectangle CalculatePlotArea(hk context, aul serie, Rectangle bounds, double[] values, Color[] colors, string[] titles)
        {
            ayr chart = serie.ᜯ();
            sprἢ points = serie.ᜏ();
            using (sprᡕ render_data = new sprᡕ((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height, values, colors, chart.ᜐ(), titles, points))
            {
                render_data.ᜀ(serie);
                Rectangle real_rect = bounds;
                CalculateLabelBounds(context, render_data);
                if (serie.ᜯ().ᝄ().ᜋ())
                {
                    // Overflow is capped at 30 percent of each side; for a width of 200, at most
                    // 60 is taken from each side, leaving at least 80.
                    SizeF max_text_size = CalculateMaxSize(bounds, serie);
                    if (max_text_size.Width > bounds.Width * 0.3f)
                    {
                        max_text_size.Width = bounds.Width * 0.3f;
                    }
                    if (max_text_size.Height > bounds.Height * 0.3f)
                    {
                        max_text_size.Height = bounds.Height * 0.3f;
                    }
                    // The int cast drops the fractional part of the overflow before it is
                    // subtracted from both sides.
                    real_rect.X = bounds.X + (int)max_text_size.Width;
                    real_rect.Width = bounds.Width - 2 * (int)max_text_size.Width;
                    real_rect.Y = bounds.Y + (int)max_text_size.Height;
                    real_rect.Height = bounds.Height - 2 * (int)max_text_size.Height;
                    // Perspective is applied after the label shrink, so the tilt fit uses the
                    // smaller rectangle.
                    ApplyPerspective(ref real_rect, chart);
                }
                return real_rect;
            }
        }

        #region Pie
        private static ArrayList CalculateLabelBounds(hk context, sprᡕ render_data)
        {
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            ayr chart = render_data.ᜃ().ᜀ();
            // This total adds the values as stored, while each ratio below uses the point's
            // absolute value; a zero total gives a fixed ratio of 0.01.
            double sum_y_values = 0d;
            double[] y_values = render_data.jih();
            for (int i = 0; i < y_values.Length; i++)
            {
                double k = y_values[i];
                sum_y_values += k;
            }

            ArrayList label_rects = new ArrayList();
            bpe[] slices = render_data.ᜎ();
            for (int i = 0; i < slices.Length; i++)
            {
                bpe slice = slices[i];
                // Missing or empty slices are skipped, so their labels keep whatever vbg rectangle
                // they already had.
                if (slice == null || slice.uzt().Length < 1)
                    continue;

                bks point = slice.ᜎ();
                aul serie = point.tre().ᜁ();
                bph data_label = point.ᜠ();
                double ratio;
                if (sum_y_values != 0d)
                    ratio = Math.Abs(point.__nf49f21b85715087a7275ff65()) / sum_y_values;
                else
                    ratio = 0.01;

                // The font size is 17.5 or 20 percent of chart.ᜢ(), chosen by the label's font
                // setting.
                float font_size = data_label.vbo().ᜣ().ᜂ() ? chart.ᜢ() * 0.175f : chart.ᜢ() * 0.2f;
                float scale = chart.__n353581f5e56762bc03effb33();
                SizeF max_text_size = spr᪴.ᜀ(context, chart.ᜪ(), serie.pae(), point.trg(), ratio, font_size, scale, 0d);
                RectangleF area_rect = RectangleF.Empty;
                PointF midPoint;
                float sweepAngle;
                switch (data_label.__n01485efd6a05ab365aec7ee8())
                {
                    // Takes the point a quarter of the way along the slice and centres the text
                    // box on it.
                    case sprᵮ.ᜁ:
                        midPoint = slice.ᜀ(0.25f, out sweepAngle);
                        midPoint.X -= max_text_size.Width / 2f;
                        midPoint.Y -= max_text_size.Height / 2f;
                        break;
                    case sprᵮ.ᜃ:
                        midPoint = slice.ᜀ(0.5f, out sweepAngle);
                        // The text box is shifted against the direction of the slice's middle
                        // angle, by its width times the cosine and its height times the sine.
                        double angle = sweepAngle * Math.PI / 180d;
                        if (sweepAngle > 270f || sweepAngle < 90f)
                            midPoint.X -= (float)(max_text_size.Width * Math.Cos(angle));
                        if (sweepAngle > 0f && sweepAngle < 180f)
                            midPoint.Y -= (float)(max_text_size.Height * Math.Sin(angle));
                        break;
                    case sprᵮ.ᜂ:
                    default:
                        // The horizontal shift blends smoothly: none below 67.5 degrees, then
                        // growing to the full width at 112.5 (at 90 degrees it is (90 - 67.5) * W
                        // / 45 = W / 2, so the box is centred), full width up to 247.5, and back
                        // to none at 292.5.
                        midPoint = slice.ᜀ(0.5f, out sweepAngle);
                        if (sweepAngle > 67.5 && sweepAngle < 112.5)
                            midPoint.X = (float)(midPoint.X - (sweepAngle - 67.5) * max_text_size.Width / 45d);
                        else if (sweepAngle >= 112.5 && sweepAngle <= 247.5)
                            midPoint.X -= max_text_size.Width;
                        else if (sweepAngle > 247.5 && sweepAngle < 292.5)
                            midPoint.X = (float)(midPoint.X - max_text_size.Width + (sweepAngle - 247.5) * max_text_size.Width / 45d);

                        // Vertically, the lower half moves down by slice.ᜊ(); between 180 and 225
                        // degrees the box rises from half to full height, stays at full height up
                        // to 315, then eases back to half height at 360.
                        if (sweepAngle >= 0f && sweepAngle <= 180f)
                            midPoint.Y += slice.ᜊ();
                        else if (sweepAngle > 180f && sweepAngle < 225f)
                            midPoint.Y -= (sweepAngle - 135f) * max_text_size.Height / 90f;
                        else if (sweepAngle >= 225f && sweepAngle <= 315f)
                            midPoint.Y -= max_text_size.Height;
                        else if (sweepAngle > 315f && sweepAngle <= 360f)
                            midPoint.Y = midPoint.Y - max_text_size.Height + (sweepAngle - 315f) * max_text_size.Height / 90f;
                        break;
                }

                area_rect = new RectangleF(midPoint, max_text_size);
                // The stored copy in vbg is what CalculateMaxSize later reads.
                data_label.vbg = new RectangleF(area_rect.X, area_rect.Y, area_rect.Width, area_rect.Height);
                label_rects.Add(area_rect);
            }
            return label_rects;
        }

        private static SizeF CalculateMaxSize(Rectangle bounds, aul serie)
        {
            return CalculateMaxSize(sprច.ᜁ(bounds), serie);
        }

        /// <summary>
        /// Only labels whose position is the default, ᜄ or ᜉ add to the overflow.
        /// </summary>
        private static SizeF CalculateMaxSize(RectangleF bounds, aul serie)
        {
            SizeF max_size = new SizeF(0f, 0f);
            for (int i = 0; i < serie.ᜏ().Count; i++)
            {
                bks point = serie.ᜏ().ᜁ(i);
                bph data_label = point.ᜠ();
                if (data_label.__n01485efd6a05ab365aec7ee8() == default(sprᵮ) ||
                    data_label.__n01485efd6a05ab365aec7ee8() == sprᵮ.ᜄ ||
                    data_label.__n01485efd6a05ab365aec7ee8() == sprᵮ.ᜉ)
                {
                    AccumulateOverflow(bounds, data_label.vbg, ref max_size);
                }
            }
            return max_size;
        }

        /// <summary>
        /// Each axis keeps the largest distance a label sticks out past either edge rather than a
        /// sum; for example, if it sticks out 6 on the left and 9 on the right, the width overflow
        /// becomes 9. Empty rectangles add nothing.
        /// </summary>
        private static void AccumulateOverflow(RectangleF bounds, RectangleF label_bounds, ref SizeF overflow)
        {
                if (label_bounds.IsEmpty)
                    return;

                if (label_bounds.Left < bounds.Left)
                {
                    float add_width = bounds.Left - label_bounds.Left;
                    if (add_width > overflow.Width)
                        overflow.Width = add_width;
                }

                if (label_bounds.Top < bounds.Top)
                {
                    float add_height = bounds.Top - label_bounds.Top;
                    if (add_height > overflow.Height)
                        overflow.Height = add_height;
                }

                if (label_bounds.Right > bounds.Right)
                {
                    float add_width = label_bounds.Right - bounds.Right;
                    if (add_width > overflow.Width)
                        overflow.Width = add_width;
                }

                if (label_bounds.Bottom > bounds.Bottom)
                {
                    float add_height = label_bounds.Bottom - bounds.Bottom;
                    if (add_height > overflow.Height)
                        overflow.Height = add_height;
                }
        }
        #endregion
    }
}
