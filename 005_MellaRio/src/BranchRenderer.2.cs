/*
 * Computes screen points for one stacked series, plus the series stacked directly below it, inside
 * a plot rectangle, then passes both point lists to RenderTreeLinks to fill the returned list.
 * Each value is added to the values of the series of the same type that come before it. Each point
 * is then turned into pixels using the primary or secondary axes. Empty points borrow a point from
 * the lower series, or fall back to a supplied baseline.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BranchRenderer
{
    internal static ArrayList BuildSeriesPoints(RenderContext2 A_0, ChartModel4 A_1, ChartModel3 A_2, Rectangle A_3, float A_4, int A_5)
    {
        ArrayList arlst_res = new ArrayList();
        // Fewer than two categories give an empty result and render nothing.
        if (A_5 < 2)
        {
            return arlst_res;
        }

        LegendPosition obj_chartType = A_2.GetLegendPosition();
        TokenKind bv = TokenKind.Standard;

        ChartSeries2 obj_catAxis;
        ChartSeries2 obj_valAxis;
        // Only a Secondary legend position switches to the secondary axis pair; every other value
        // uses the primary axes.
        if (obj_chartType != LegendPosition.Secondary)
        {
            obj_catAxis = A_1.GetPrimaryCategoryAxis();
            obj_valAxis = A_1.GetPrimaryValueAxis();
        }
        else
        {
            obj_catAxis = A_1.GetSecondaryCategoryAxis();
            obj_valAxis = A_1.GetSecondaryValueAxis();
        }

        if (obj_catAxis.GetLabelPosition() == LabelPosition2.Vertical)
        {
            // A Vertical label position on the category axis is handed to the other overload,
            // which takes the legend position instead of the point count.
            return BuildSeriesPoints(A_0, A_1, A_2, A_3, A_4, obj_chartType);
        }

        float flt_start;
        if (obj_valAxis.IsReversed())
        {
            // Gives the y pixel of value zero, measured from the value axis maximum. For example,
            // max 100, min -50 and height 300 give 100/150*300 = 200, so zero sits 200 pixels
            // below the top, or 200 above the bottom when the axis is reversed.
            flt_start = A_3.Bottom - (float)obj_valAxis.GetMaximum() / (float)(obj_valAxis.GetMaximum() - obj_valAxis.GetMinimum()) * A_3.Height;
        }
        else
        {
            flt_start = A_3.Y + (float)obj_valAxis.GetMaximum() / (float)(obj_valAxis.GetMaximum() - obj_valAxis.GetMinimum()) * A_3.Height;
        }

        SeriesCollection obj_axises = A_1.GetSeries();
        bool is3d = A_2.Is3D();
        AxisLabelOptions obj_axis = A_2.GetLabelOptions();

        int int_ptsCount = A_5;
        // A fixed category maximum overrides the point count when spacing categories, though the
        // loop below still walks only A_5 points.
        if (obj_catAxis.HasFixedMaximum)
        {
            int_ptsCount = (int)obj_catAxis.GetMaximum();
        }

        int int_length;
        if (obj_catAxis.IsCrossBetween() || A_1.IsBetweenCategories())
        {
            int_length = int_ptsCount;
        }
        else
        {
            // Edge-aligned categories span count-1 gaps, clamped to one gap so the width is never
            // divided by zero.
            int_length = int_ptsCount - 1;
            if (int_length == 0)
            {
                int_length = 1;
            }
        }

        // For example, width 400 with 5 edge-aligned points gives 4 gaps of 100 pixels, so x
        // offsets are 1, 101, 201 and so on.
        double dbl_interval = (double)A_3.Width / (double)int_length;
        ArrayList var_7 = new ArrayList();
        IList alchartType = obj_axises.GetByType(obj_chartType, new TokenKind[] { bv });
        ArrayList arlst_x = new ArrayList();
        // Only the series immediately before A_2 among same-type series is processed with it, and
        // it is placed first so its points exist when A_2 needs them.
        int int_index = obj_axises.IndexOfByType(A_2, obj_chartType, new TokenKind[] { bv });
        ChartModel3 obj_prevSerie = null;
        if (int_index > 0)
        {
            obj_prevSerie = obj_axises.GetByTypeAt(int_index - 1, obj_chartType, new TokenKind[] { bv });
        }
        if (obj_prevSerie != null)
        {
            arlst_x.Add(obj_prevSerie);
        }
        arlst_x.Add(A_2);

        for (int var_9 = 0; var_9 < arlst_x.Count; var_9++)
        {
            ChartModel3 ser = (ChartModel3)arlst_x[var_9];
            int obj_serie = obj_axises.IndexOfByType(ser, obj_chartType, new TokenKind[] { bv });
            int int_serIndex = ser.GetIndex();
            ArrayList ad_serie = new ArrayList();
            DataPointCollection2 arVal_1 = obj_axises.GetAt(int_serIndex).GetPoints();

            for (int int_cat = 0; int_cat < A_5; int_cat++)
            {
                DataPoint3 obj_point = arVal_1.GetAt(int_cat);
                double dbl_x = (float)dbl_interval * int_cat + 1f;
                if (obj_catAxis.IsCrossBetween() || A_1.IsBetweenCategories())
                {
                    // Between-category layout centres each point in its slot by adding half an
                    // interval.
                    dbl_x += (float)(dbl_interval / 2d);
                }
                if (!obj_catAxis.IsReversed())
                {
                    dbl_x = A_3.X + dbl_x;
                }
                else
                {
                    dbl_x = A_3.X + A_3.Width - dbl_x;
                }

                if (obj_point == null || obj_point.IsEmpty())
                {
                    PointF entry = new PointF((float)dbl_x, A_4);
                    // Mirrors the category index on a reversed axis before looking up the earlier
                    // series' point at that position.
                    int int_lower = obj_catAxis.IsReversed() ? A_5 - 1 - int_cat : int_cat;
                    int var_6 = var_9;
                    // Walks back through earlier processed series until one has a point at this
                    // position; if none does, the point stays on the A_4 baseline.
                    while (var_6 > 0)
                    {
                        if (((ArrayList)var_7[var_6 - 1])[int_lower] != null)
                        {
                            entry = (PointF)((ArrayList)var_7[var_6 - 1])[int_lower];
                            break;
                        }
                        var_6--;
                    }
                    InsertPointSorted(entry, ad_serie);
                    continue;
                }

                double dblTempMaxVal = obj_point.GetValue();
                double dbl_temp = dblTempMaxVal;
                // Stacks the value by adding this category's values from every same-type series
                // ordered before this one; missing points count as zero.
                for (int var_2 = 0; var_2 < obj_serie; var_2++)
                {
                    DataPoint3 obj_below = ((ChartModel3)alchartType[var_2]).GetPoints().GetAt(int_cat);
                    if (obj_below != null)
                    {
                        dbl_temp += obj_below.GetValue();
                    }
                }

                float flt_height = (float)Math.Abs(dbl_temp) / (float)(obj_valAxis.GetMaximum() - obj_valAxis.GetMinimum()) * A_3.Height;
                float flt_y;
                if (obj_valAxis.IsReversed())
                {
                    // Positive totals rise above the zero line and negative ones fall below it,
                    // with the directions swapped on a reversed value axis.
                    flt_y = dbl_temp > 0d ? flt_start + flt_height : flt_start - flt_height;
                }
                else
                {
                    flt_y = dbl_temp > 0d ? flt_start - flt_height : flt_start + flt_height;
                }

                PointF pt_point = new PointF((float)dbl_x, flt_y);
                InsertPointSorted(pt_point, ad_serie);

                // Error-bar extents are collected only for A_2 itself, not for the series below
                // it.
                if (ser.Equals(A_2))
                {
                    BarSeries obj_bars = A_2.GetBarSeries();
                    if (obj_bars != null)
                    {
                        double dbl_plus = 0d;
                        double dbl_minus = 0d;
                        switch (obj_bars.GetMode())
                        {
                            case LabelMode.Custom:
                                // Custom mode reads per-category plus and minus values, using 0
                                // when a list is shorter than the category index.
                                dbl_plus = obj_bars.GetPlusValues().Count > int_cat ? obj_bars.ToDouble(obj_bars.GetPlusValues()[int_cat]) : 0d;
                                dbl_minus = obj_bars.GetMinusValues().Count > int_cat ? obj_bars.ToDouble(obj_bars.GetMinusValues()[int_cat]) : 0d;
                                break;
                            case LabelMode.Fixed:
                                dbl_plus = obj_bars.GetAmount();
                                dbl_minus = dbl_plus;
                                break;
                            case LabelMode.Percentage:
                                // Percentage mode scales by the point's own value, not the stacked
                                // total. For example, amount 10 on value -40 gives 4 in each
                                // direction.
                                dbl_plus = obj_bars.GetAmount() * Math.Abs(dblTempMaxVal) / 100d;
                                dbl_minus = dbl_plus;
                                break;
                        }
                        // Converts the value extents to pixel lengths with the same
                        // value-per-pixel scale used for the point heights.
                        float flt_tempMaxY = (float)dbl_plus / (float)(obj_valAxis.GetMaximum() - obj_valAxis.GetMinimum()) * A_3.Height;
                        float flt_tempMinY = (float)dbl_minus / (float)(obj_valAxis.GetMaximum() - obj_valAxis.GetMinimum()) * A_3.Height;
                        obj_bars.AddPoint(pt_point, flt_tempMaxY, flt_tempMinY);
                    }
                }
            }

            var_7.Add(ad_serie);
        }

        // RenderTreeLinks receives the series and their point lists in matching order and writes
        // its output into arlst_res.
        RenderTreeLinks(A_0, arlst_x, var_7, A_4, is3d, obj_axis, arlst_res, obj_catAxis, A_3);
        return arlst_res;
    }
}
