/*
 * Lays out and draws a pie chart. It shrinks the plot rectangle for borders, label room and the
 * view angle, builds each point's label text, and hands values, colors and labels to an sprᡗ
 * object together with the canvas. DrawPieChart reads the first series, fills point colors, values
 * and labels, then fits the chart's stored rectangle with AdjustFor3DView before drawing.
 * CalcPlotRectangle works in a fixed order: CalcLabelBounds first writes each label's rectangle
 * into label.uzs, and CalcLabelOverflow then reads those rectangles to find how far labels spill
 * outside the bounds. AdjustFor3DView also writes a ratio back onto the chart, so calling it
 * changes chart state as well as the rectangle.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio;

namespace MellaRio.Core.Spreadsheet.Charts
{
    /// <summary>
    /// Has no fields; every member is a static helper.
    /// </summary>
    internal struct PieChartLayout
    {
        /// <summary>
        /// Shrinks plotRect in place. It is left untouched when it has no positive width or height,
        /// when the chart's value is neither aha.ᜭ nor aha.ᜰ, or when chart.ᝄ().ᜢ() is false.
        /// Passing those checks always applies the fixed border. The percentage inset follows only
        /// when series.ᜱ() is true and the position value is sprᵰ.ᜄ or the enum default.
        /// </summary>
        internal static void ApplyPlotAreaInset(ayk chart, ref System.Drawing.Rectangle plotRect, auh series)
        {
            if (plotRect.Width <= 0)
            {
                return;
            }
            if (plotRect.Height <= 0)
            {
                return;
            }
            if (chart.__n8b3ded6986c981496ff2e029() != aha.ᜭ && chart.__n8b3ded6986c981496ff2e029() != aha.ᜰ)
            {
                return;
            }
            if (!chart.ᝄ().ᜢ())
            {
                return;
            }

            // A 4-pixel border on every side takes 8 from each dimension: a 200 by 100 rectangle
            // at (0,0) becomes 192 by 92 at (4,4).
            int border = 4;
            plotRect.X += border;
            plotRect.Y += border;
            plotRect.Width -= 2 * border;
            plotRect.Height -= 2 * border;

            if (!series.ᜱ())
            {
                return;
            }

            if (series.ᝌ().__n01485efd6a05ab365aec7ee8() == sprᵰ.ᜄ || series.ᝌ().__n01485efd6a05ab365aec7ee8() == default(sprᵰ))
            {
                // The second inset is 6 percent of chart.ᜢ() across and 6 percent of the other
                // chart value down, per side, rounded by sprឈ.ᜅ. With chart.ᜢ() at 500 the offset
                // is 30, so X grows by 30 and Width drops by 60.
                int xOffset = sprឈ.ᜅ(chart.ᜢ() / 100f * 6f);
                int yOffset = sprឈ.ᜅ(chart.__n353581f5e56762bc03effb33() / 100f * 6f);
                plotRect.X += xOffset;
                plotRect.Y += yOffset;
                plotRect.Width -= 2 * xOffset;
                plotRect.Height -= 2 * yOffset;
            }
        }

        /// <summary>
        /// Fits innerRect to the chart's angle and stores on the chart, through chart.ᜀ, the ratio
        /// of realHeight to the final height.
        /// </summary>
        private static void AdjustFor3DView(ref Rectangle innerRect, ayk chart)
        {
            // First comes a margin of 3/400 of each dimension per side, so a 400-pixel width loses
            // 3 on each side.
            int xOffset = sprឈ.ᜅ(innerRect.Width / 400f * 3f);
            int yOffset = sprឈ.ᜅ(innerRect.Height / 400f * 3f);
            innerRect.X += xOffset;
            innerRect.Y += yOffset;
            innerRect.Width -= 2 * xOffset;
            innerRect.Height -= 2 * yOffset;

            // radianAngle is the chart value read as degrees. The sum sin(angle) + a * k / 100 *
            // cos(angle), with k from __n956e6de7a9f35b6174829277(), multiplies the width to give
            // width and divides the height to give height.
            double a = 1.0 / 7.0 / Math.Cos(10 * Math.PI / 180);
            double radianAngle = chart.__n844e20388dd97f9e974f1348() * Math.PI / 180;
            double width = innerRect.Width * (Math.Sin(radianAngle) + a * chart.__n956e6de7a9f35b6174829277() / 100 * Math.Cos(radianAngle));

            double height = innerRect.Height / (Math.Sin(radianAngle) + a * chart.__n956e6de7a9f35b6174829277() / 100 * Math.Cos(radianAngle));

            // Whichever side is too large is cut and the rectangle is re-centred on that axis. At
            // 90 degrees cos is 0 and sin is 1, so width equals the current Width: after the
            // margin, a 300 by 200 rectangle takes the else branch and becomes 200 by 200, moved
            // 50 to the right.
            if (width <= innerRect.Height)
            {
                innerRect.Y = sprឈ.ᜃ(innerRect.Y + innerRect.Height / 2f - width / 2d);
                innerRect.Height = sprឈ.ᜃ(width);
            }
            else
            {
                innerRect.X = sprឈ.ᜃ(innerRect.X + innerRect.Width / 2f - height / 2d);
                innerRect.Width = sprឈ.ᜃ(height);
            }

            // With the same 90-degree angle cos is 0, so realHeight and the stored ratio are both
            // 0.
            double realHeight = innerRect.Width * a * chart.__n956e6de7a9f35b6174829277() / 100 * Math.Cos(radianAngle);
            double heightRatio = realHeight / innerRect.Height;
            chart.ᜀ((float)heightRatio);
        }

        /// <summary>
        /// Draws the chart from its first series, so chart.ᜪ().ᜆ() must hold at least one entry.
        /// Point colors are written onto the points before the zero-total check, so they stay
        /// changed even when nothing is drawn.
        /// </summary>
        internal static void DrawPieChart(hh canvas, ayk chart)
        {
            auh series = (auh)chart.ᜪ().ᜆ()[0];
            sprἤ points = series.ᜏ();
            Color[] pointColors = new Color[points.Count];
            Color[] varyColors = chart.ᜬ().ᜀ().ᜀ(chart.__n8e460346e8391531988bbcb9(), points.Count);
            for (int l = 0; l < points.Count; l++)
            {
                bkf point = points.ᜁ(l);
                // When series.ᜣ() is true each point takes its own color from varyColors;
                // otherwise all points take the series color. The color read back from the point
                // is the one passed on for drawing.
                if (series.ᜣ())
                {
                    point.tpt().ᜀ(varyColors[l]);
                }
                else
                {
                    point.tpt().ᜀ(series.ᜎ().ᜀ());
                }
                pointColors[l] = point.tpt().ᜀ();
            }

            double[] values = new double[points.Count];
            for (int m = 0; m < points.Count; m++)
            {
                bkf point = points.ᜁ(m);
                values[m] = (double)point.__nf49f21b85715087a7275ff65();
            }

            string[] labels = new string[points.Count];
            double total = 0.0;
            // The total adds absolute values from points.ᜀ(s).ᜎ(). An empty point list or all-zero
            // values give 0, and the method then returns without building labels or drawing.
            for (int s = 0; s < points.Count; s++)
            {
                total += Math.Abs(points.ᜀ(s).ᜎ());
            }
            if (total == 0.0)
            {
                return;
            }

            for (int t = 0; t < points.Count; t++)
            {
                bkf point = points.ᜁ(t);
                double value = point.__nf49f21b85715087a7275ff65();
                double percent = 0.0;
                if (total != 0.0)
                {
                    // percent is a fraction, not a multiple of 100: a value of 1 against a total
                    // of 4 gives 0.25, and a negative value gives a negative fraction.
                    percent = value / total;
                }
                labels[t] = BuildLabelText(series, t, percent);
            }

            // The chart's stored rectangle is fitted to the angle before the pie object is built
            // from it; the using block disposes that object after the three calls on series and
            // canvas.
            Rectangle plotRect = chart.ᝄ().fic;
            AdjustFor3DView(ref plotRect, chart);
            using (sprᡗ pie = new sprᡗ((float)plotRect.X, (float)plotRect.Y, (float)plotRect.Width, (float)plotRect.Height, values, pointColors, chart.ᜐ(), labels, points))
            {
                pie.ᜀ(series);
                pie.ᜁ(canvas);
                pie.ᜀ(canvas);
            }
        }

        /// <summary>
        /// Builds one point's label from up to four parts in a fixed order (series name, category,
        /// value, percent), each included only when its flag on the label is set.
        /// </summary>
        private static string BuildLabelText(auh series, int index, double percent)
        {
            ayk chart = series.ᜯ();
            bkf point = series.ᜏ().ᜁ(index);
            ArrayList categoryFormats = chart.ᜪ().ᜅ();
            sprᤵ categories = chart.rbs();
            bpa label = point.ᜠ();
            bool formatLinked = label.__n8e460346e8391531988bbcb9();
            bool useSourceFormat = label.ᜃ();

            // When label.ᜐ() is true the category and value are formatted with an empty format
            // string, and the same flag decides whether the percent part is shown. An empty label
            // format falls back to RecordTableEnumerator.b for the percent format.
            string numberFormat = label.ᜐ() ? "" : label.__ndaa8f60f065c43639695d66b();
            string percentFormat = label.__ndaa8f60f065c43639695d66b() == ""
                ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)
                : label.__ndaa8f60f065c43639695d66b();
            string seriesName = series.ᝅ();

            // An index past the category list yields an empty category rather than an exception.
            string categoryText = index < categories.trq.Count
                ? agv.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), categories.trq[index], numberFormat, formatLinked)
                : "";
            // With useSourceFormat, each category uses its own format and link flag from
            // categoryFormats, falling back to an empty format and false when the index is outside
            // that list.
            if (useSourceFormat)
            {
                string categoryFormat = index >= 0 && index < categoryFormats.Count ? ((sprṖ)categoryFormats[index]).ᜆ() : "";
                bool categoryLinked = index >= 0 && index < categoryFormats.Count ? ((sprṖ)categoryFormats[index]).ᜅ() : false;
                categoryText = index >= 0 && index < categories.trq.Count
                    ? agv.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), categories.trq[index], categoryFormat, categoryLinked)
                    : "";
            }

            string valueText = agv.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)point.__nf49f21b85715087a7275ff65(), numberFormat, formatLinked);
            // With useSourceFormat the value is formatted with the point's own format and flag
            // instead of the label's.
            if (useSourceFormat)
            {
                valueText = agv.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)point.__nf49f21b85715087a7275ff65(), point.ᜆ(), point.__n01485efd6a05ab365aec7ee8());
            }

            string percentText = agv.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)percent, percentFormat, formatLinked);
            string separator = agv.ᜀ(label.ᜌ());
            label.vaa().__n31947bfb9e0da96472aaac41();
            label.__n6235e2d6b703075f237d6e78();
            label.ᜋ();
            label.__nb90eea43b1018d208bd0d121();

            // A separator goes in front of a part only when text is already non-empty, so an empty
            // earlier part adds none. With series name "S", category "A" and separator ", " the
            // result is "S, A", while an empty series name gives just "A".
            string text = "";
            if (label.__nf49f21b85715087a7275ff65())
            {
                text += seriesName;
            }
            if (label.__ne22aa5195d3e052c35b9387e())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += categoryText;
            }
            if (label.__n956e6de7a9f35b6174829277())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += valueText;
            }
            if (label.ᜐ())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += percentText;
            }
            return text;
        }

        /// <summary>
        /// Returns bounds unchanged unless series.ᜯ().ᝄ().ᜋ() is true. In that case it shrinks
        /// bounds by the label overflow on each side and fits the result to the angle.
        /// </summary>
        internal static System.Drawing.Rectangle CalcPlotRectangle(hh canvas, auh series, System.Drawing.Rectangle bounds, double[] values, System.Drawing.Color[] colors, string[] labels)
        {
            ayk chart = series.ᜯ();
            sprἤ points = series.ᜏ();
            using (sprᡗ pie = new sprᡗ((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height, values, colors, chart.ᜐ(), labels, points))
            {
                pie.ᜀ(series);
                Rectangle plotRect = bounds;
                // Must run before CalcLabelOverflow, since it writes the label.uzs rectangles that
                // the overflow reads; its returned list is not used here.
                CalcLabelBounds(canvas, pie);
                if (series.ᜯ().ᝄ().ᜋ())
                {
                    SizeF size = CalcLabelOverflow(bounds, series);
                    // Each overflow is capped at 30 percent of its dimension. For bounds 400 wide,
                    // a 150-pixel overflow is capped at 120, giving X + 120 and a width of 160.
                    if (size.Width > bounds.Width * 0.3f)
                    {
                        size.Width = bounds.Width * 0.3f;
                    }
                    if (size.Height > bounds.Height * 0.3f)
                    {
                        size.Height = bounds.Height * 0.3f;
                    }
                    plotRect.X = bounds.X + (int)size.Width;
                    plotRect.Width = bounds.Width - 2 * (int)size.Width;
                    plotRect.Y = bounds.Y + (int)size.Height;
                    plotRect.Height = bounds.Height - 2 * (int)size.Height;
                    AdjustFor3DView(ref plotRect, chart);
                }
                return plotRect;
            }
        }

        /// <summary>
        /// Computes a rectangle for each slice's label, saves it on the label as uzs and collects
        /// it in the returned list. Null slices and slices whose uyh() is empty are skipped and get
        /// no rectangle.
        /// </summary>
        private static System.Collections.ArrayList CalcLabelBounds(hh canvas, sprᡗ pie)
        {
            ayk chart = pie.ᜃ().ᜀ();
            // The total is a signed sum, while ratio below uses the point's absolute value; a zero
            // total gives every label the fixed ratio 0.01.
            double total = 0;
            double[] allvalues = pie.jgz();
            for (int k = 0; k < allvalues.Length; k++)
            {
                double value = (double)allvalues[k];
                total += (double)value;
            }

            System.Collections.ArrayList result = new System.Collections.ArrayList();
            box[] slices = pie.ᜎ();
            for (int i = 0; i < slices.Length; i++)
            {
                box slice = slices[i];
                if (slice == null || slice.uyh().Length < 1)
                {
                    continue;
                }

                bkf point = slice.ᜎ();
                auh series = point.tps().ᜁ();
                bpa label = point.ᜠ();
                double ratio = total != 0 ? Math.Abs(point.__nf49f21b85715087a7275ff65()) / total : 0.01;
                // margin is 17.5 or 20 percent of chart.ᜢ(), depending on label.vaa().ᜣ().ᜂ(). The
                // margin and ratio go into spr᪵.ᜀ to get the label size.
                float margin = label.vaa().ᜣ().ᜂ() ? chart.ᜢ() * 0.175f : chart.ᜢ() * 0.2f;
                float fontSize = chart.__n353581f5e56762bc03effb33();
                SizeF bounds = spr᪵.ᜀ(canvas, chart.ᜪ(), series.oys(), point.tpu(), ratio, margin, fontSize, 0d);

                float angle;
                PointF location;
                switch (label.__n01485efd6a05ab365aec7ee8())
                {
                    // For sprᵰ.ᜁ the label is centred on the location returned for 0.25.
                    case sprᵰ.ᜁ:
                        {
                            location = slice.ᜀ(0.25f, out angle);
                            location.X -= bounds.Width / 2f;
                            location.Y -= bounds.Height / 2f;
                            break;
                        }
                    case sprᵰ.ᜃ:
                        {
                            // For sprᵰ.ᜃ the label is pulled back by its width times cos(angle)
                            // when the angle lies outside 90 to 270. It is also pulled up by its
                            // height times sin(angle) for angles strictly between 0 and 180.
                            location = slice.ᜀ(0.5f, out angle);
                            double radian = angle * Math.PI / 180.0;
                            if (angle > 270f || angle < 90f)
                            {
                                location.X -= (float)(bounds.Width * Math.Cos(radian));
                            }
                            if (angle > 0f && angle < 180f)
                            {
                                location.Y -= (float)(bounds.Height * Math.Sin(radian));
                            }
                            break;
                        }
                    default:
                        {
                            location = slice.ᜀ(0.5f, out angle);
                            // Otherwise X shifts left by a share of the width. The share grows
                            // linearly from 0 at 67.5 degrees to the full width at 112.5, stays
                            // full through 247.5, and falls back to 0 at 292.5. At 90 degrees the
                            // shift is 22.5 * W / 45 = W / 2, which centres the label.
                            if (angle > 67.5 && angle < 112.5)
                            {
                                location.X = (float)(location.X - (angle - 67.5) * bounds.Width / 45d);
                            }
                            else if (angle >= 112.5 && angle <= 247.5)
                            {
                                location.X = location.X - bounds.Width;
                            }
                            else if (angle > 247.5 && angle < 292.5)
                            {
                                location.X = (float)(location.X - bounds.Width + (angle - 247.5) * bounds.Width / 45d);
                            }

                            // Vertically, angles from 0 to 180 add slice.ᜊ(). From 180 to 225 the
                            // label rises by (angle - 135) * H / 90, which is H/2 just past 180
                            // and H at 225. From 225 to 315 it rises by the full H, and past 315
                            // the rise falls from H back to H/2 at 360.
                            if (angle >= 0f && angle <= 180f)
                            {
                                location.Y += slice.ᜊ();
                            }
                            else if (angle > 180f && angle < 225f)
                            {
                                location.Y = (float)(location.Y - (angle - 135f) * bounds.Height / 90f);
                            }
                            else if (angle >= 225f && angle <= 315f)
                            {
                                location.Y = location.Y - bounds.Height;
                            }
                            else if (angle > 315f && angle <= 360f)
                            {
                                location.Y = (float)(location.Y - bounds.Height + (angle - 315f) * bounds.Height / 90f);
                            }
                            break;
                        }
                }

                RectangleF labelRect = new RectangleF(location, bounds);
                // A copy of the rectangle is stored on the label so CalcLabelOverflow can read it
                // later.
                label.uzs = new RectangleF(labelRect.X, labelRect.Y, labelRect.Width, labelRect.Height);
                result.Add(labelRect);
            }
            return result;
        }

        /// <summary>
        /// Converts the rectangle with sprឈ.ᜁ and delegates to the RectangleF overload.
        /// </summary>
        private static System.Drawing.SizeF CalcLabelOverflow(System.Drawing.Rectangle plotRect, auh series)
        {
            return CalcLabelOverflow(sprឈ.ᜁ(plotRect), series);
        }

        /// <summary>
        /// Only labels whose position is the enum default, sprᵰ.ᜄ or sprᵰ.ᜉ count. Others add
        /// nothing, so the result stays 0 by 0 if none match.
        /// </summary>
        private static System.Drawing.SizeF CalcLabelOverflow(System.Drawing.RectangleF plotRect, auh series)
        {
            SizeF result = new SizeF(0f, 0f);
            for (int i = 0; i < series.ᜏ().Count; i++)
            {
                bkf point = series.ᜏ().ᜁ(i);
                bpa label = point.ᜠ();
                if (label.__n01485efd6a05ab365aec7ee8() == default(sprᵰ)
                    || label.__n01485efd6a05ab365aec7ee8() == sprᵰ.ᜄ
                    || label.__n01485efd6a05ab365aec7ee8() == sprᵰ.ᜉ)
                {
                    AccumulateOverflow(plotRect, label.uzs, ref result);
                }
            }
            return result;
        }

        /// <summary>
        /// Grows boundSize to the largest spill seen on any side. Width keeps the larger of the
        /// left and right gaps rather than their sum, so one label 10 out on the left and another
        /// 25 out on the right give 25. An empty textRect, including the all-zero default, adds
        /// nothing.
        /// </summary>
        private static void AccumulateOverflow(RectangleF plotRect, RectangleF textRect, ref SizeF boundSize)
        {
            if (textRect.IsEmpty)
            {
                return;
            }
            if (textRect.Left < plotRect.Left)
            {
                var leftGap = plotRect.Left - textRect.Left;
                if (leftGap > boundSize.Width)
                {
                    boundSize.Width = leftGap;
                }
            }
            if (textRect.Right > plotRect.Right)
            {
                var width = textRect.Right - plotRect.Right;
                if (width > boundSize.Width)
                {
                    boundSize.Width = width;
                }
            }
            if (textRect.Top < plotRect.Top)
            {
                var topGap = plotRect.Top - textRect.Top;
                if (topGap > boundSize.Height)
                {
                    boundSize.Height = topGap;
                }
            }
            if (textRect.Bottom > plotRect.Bottom)
            {
                var height = textRect.Bottom - plotRect.Bottom;
                if (height > boundSize.Height)
                {
                    boundSize.Height = height;
                }
            }
        }
    }
}
