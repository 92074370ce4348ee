/*
 * Turns a bar chart series into screen points inside the plot rectangle, then hands them to
 * DrawSeries along with the indices of missing values and a summary of value signs. The public
 * BuildPoints picks the category and value axes based on the scale mode. It sends date category
 * axes to the private overload and places all other points at evenly spaced slots. Both overloads
 * lay out points the same way: x from the category position, y from the baseline shifted by the
 * scaled value, and an optional error bar range at each plotted location.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Returns the list that DrawSeries fills. The caller supplies the baseline pixel and the
    /// value-axis origin, and count is the number of points to lay out unless the category axis
    /// sets its own count.
    /// </summary>
    internal static ArrayList BuildPoints(RenderContext context, LayoutContext layout, ChartData data, Rectangle bounds, float baseline, double origin, int count)
    {
        ArrayList result = new ArrayList();
        // With fewer than two points nothing is laid out, so the result list comes back empty and
        // DrawSeries is never called.
        if (count < 2)
        {
            return result;
        }

        // In Horizontal mode the layout supplies a different pair of axes as category and value
        // axes.
        ScaleMode mode = data.mux();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        if (mode == ScaleMode.Horizontal)
        {
            categoryAxis = layout.__n4a44dc15364204a80fe80e90();
            valueAxis = layout.ahbj();
        }
        else
        {
            categoryAxis = layout.ahbd();
            valueAxis = layout.ahbk();
        }

        // For date categories, the origin is narrowed to float and layout moves to the overload
        // that places each point by its parsed category value.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Alignment3.Date)
        {
            return BuildPoints(context, layout, data, bounds, baseline, (float)origin);
        }

        // When the value-axis flag is set, max, min and origin all go through MathHelper.ayid, so
        // the scaling below works in one shared space.
        double max = valueAxis.__ne7f6c011776e8db7cd330b54()
            ? MathHelper.ayid(valueAxis.__nb17ef6d19c7a5b1ee83b907c())
            : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        double min = valueAxis.__ne7f6c011776e8db7cd330b54()
            ? MathHelper.ayid(valueAxis.__nf5ca38f748a1d6eaf726b8a4())
            : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        origin = valueAxis.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayid(origin) : origin;

        bool flag = data.__n9400f1b21cb527d7fa3d3eab();
        ValueList item = data.__nef2d127de37b942baad06145();

        // When the category axis has oye set, its upper bound replaces count. The loop then reads
        // that many slices even if data has fewer points.
        int pointCount = count;
        if (categoryAxis.oye)
        {
            pointCount = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        }

        // With the half-slot option, points sit in the middle of equal cells. Without it, points
        // sit on the cell edges, so there is one fewer division. For example, width 300 and 4
        // points give step 100 and x values 0, 100, 200, 300, or step 75 and x values 37.5, 112.5,
        // 187.5, 262.5. A single point would give zero divisions, so it is clamped to 1.
        int divisions;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || layout.__ne29c9c180c6279b0b02abd6a())
        {
            divisions = pointCount;
        }
        else
        {
            divisions = pointCount - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        double step = (double)bounds.Width / (double)divisions;
        data.muz();
        ArrayList points = new ArrayList();
        ArrayList gaps = new ArrayList();
        SliceCollection slices = data.muo();
        bool hasPositive = false;
        bool hasNegative = false;

        for (int index = 0; index < pointCount; index++)
        {
            DataPoint2 point = slices.owb(index);
            // The step is narrowed to float before it is multiplied, so x may carry float
            // rounding.
            double x = (float)step * index;
            if (categoryAxis.__n5feceb66ffc86f38d952786c() || layout.__ne29c9c180c6279b0b02abd6a())
            {
                x += (float)(step / 2d);
            }
            // A reversed category axis measures x back from the right edge instead of forward from
            // bounds.X.
            if (!categoryAxis.__n44cb730c420480a0477b505a())
            {
                x = bounds.X + x;
            }
            else
            {
                x = bounds.X + bounds.Width - x;
            }

            // A null point is recorded only by its index in gaps, with no location. A non-null
            // point whose flag is set is placed on the baseline and skips the sign tracking and
            // error bars.
            if (point == null || point.__n5feceb66ffc86f38d952786c())
            {
                if (point != null)
                {
                    InsertSorted(new PointF((float)x, baseline), points);
                }
                else
                {
                    gaps.Add(index);
                }
                continue;
            }

            double value = point.__n8527a891e224136950ff32ca();
            if (value > 0d)
            {
                hasPositive = true;
            }
            else if (value < 0d)
            {
                hasNegative = true;
            }

            double y = baseline;
            // The value is scaled by the axis span into pixels. For example, origin 0, max 100,
            // min 0, height 200 and value 25 give 50, so y sits 50 pixels above the baseline, or
            // below it on a reversed value axis. If max equals min, the division gives infinity or
            // NaN.
            double valueOffset = (value - origin) / (max - min) * bounds.Height;
            if (valueAxis.__n44cb730c420480a0477b505a())
            {
                y += valueOffset;
            }
            else
            {
                y -= valueOffset;
            }

            PointF location = new PointF((float)x, (float)y);
            // The last point is moved 1 pixel right when it lies within 1 pixel of the right edge
            // and data.muk().ayjj() is false.
            if (!data.muk().ayjj() && index == pointCount - 1 && bounds.Right - location.X <= 1f)
            {
                location.X += 1f;
            }
            // InsertSorted places each location into the shared points list rather than appending
            // it.
            InsertSorted(location, points);

            ChartAxis2 errorBars = data.mui();
            if (errorBars != null)
            {
                double plus = 0d;
                double minus = 0d;
                // Custom takes per-index plus and minus entries, falling back to 0 when the lists
                // are too short. Fixed uses one amount for both sides. Percentage scales that
                // amount by the absolute value: 10 with value -40 gives 4 each way. Any other mode
                // leaves both at 0.
                switch (errorBars.__ne7f6c011776e8db7cd330b54())
                {
                    case LabelAlignment.Custom:
                        plus = errorBars.__n4b227777d4dd1fc61c6f884f().Count > index
                            ? errorBars.ayjv(errorBars.__n4b227777d4dd1fc61c6f884f()[index])
                            : 0d;
                        minus = errorBars.__nef2d127de37b942baad06145().Count > index
                            ? errorBars.ayjv(errorBars.__nef2d127de37b942baad06145()[index])
                            : 0d;
                        break;
                    case LabelAlignment.Fixed:
                        plus = errorBars.__nd4735e3a265e16eee03f5971();
                        minus = plus;
                        break;
                    case LabelAlignment.Percentage:
                        plus = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                }
                // Error amounts use the same pixels-per-unit as the values: an amount of 4 on a
                // span of 100 and height 200 gives 8 pixels.
                float plusLength = (float)plus / (float)(max - min) * bounds.Height;
                float minusLength = (float)minus / (float)(max - min) * bounds.Height;
                errorBars.ayjv(location, plusLength, minusLength);
            }
        }

        // 1 means only positive values were seen, 2 only negative, 3 both. The value stays 0 when
        // every plotted value was exactly zero or nothing was plotted.
        int signMode = 0;
        if (hasPositive && hasNegative)
        {
            signMode = 3;
        }
        else if (hasPositive)
        {
            signMode = 1;
        }
        else if (hasNegative)
        {
            signMode = 2;
        }

        // DrawSeries receives the sorted points, the gap indices and the sign summary, and writes
        // its output into result.
        DrawSeries(context, data, points, gaps, baseline, flag, item, result, categoryAxis, bounds, signMode);
        return result;
    }

    /// <summary>
    /// The date overload places each point by its own category value instead of by its index. It
    /// has no minimum count check, uses the raw axis bounds without the MathHelper transform, and
    /// skips the right-edge nudge.
    /// </summary>
    private static ArrayList BuildPoints(RenderContext context, LayoutContext layout, ChartData data, Rectangle bounds, float baseline, float origin)
    {
        ArrayList result = new ArrayList();
        ScaleMode mode = data.mux();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        ArrayList categories;
        if (mode == ScaleMode.Horizontal)
        {
            categoryAxis = layout.__n4a44dc15364204a80fe80e90();
            valueAxis = layout.ahbj();
            // The category list is built by flattening the layout's nodes, so its length, not a
            // count argument, drives the loop below.
            categories = ArrangeLayoutHelper.FlattenNodes((IList)layout.ahbh().arwz(), layout.__n7a61b53701befdae0eeeffae());
        }
        else
        {
            categoryAxis = layout.ahbd();
            valueAxis = layout.ahbk();
            categories = ArrangeLayoutHelper.FlattenNodes((IList)layout.ahbh().arxb(), layout.__n7a61b53701befdae0eeeffae());
        }

        double min = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double max = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        bool flag = data.__n9400f1b21cb527d7fa3d3eab();
        ValueList item = data.__nef2d127de37b942baad06145();
        int categoryCount = categories.Count;
        ScaleInfo scale = categoryAxis.__nd4735e3a265e16eee03f5971();
        // The axis bounds are truncated to int to serve as the first and last category values for
        // Arithmetic.ayiz.
        int first = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int last = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

        // The number of divisions comes from Arithmetic.ayiz between last and first at the axis
        // scale. One is added for the half-slot option, and a result of 0 is clamped to 1,
        // matching the other overload.
        int divisions;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || layout.__ne29c9c180c6279b0b02abd6a())
        {
            divisions = Arithmetic.ayiz(scale, last, first, layout.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            divisions = Arithmetic.ayiz(scale, last, first, layout.__n7a61b53701befdae0eeeffae());
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        double step = (double)bounds.Width / (double)divisions;
        data.muz();
        ArrayList points = new ArrayList();
        ArrayList gaps = new ArrayList();

        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint2 point = data.muo().owb(index);
            // Each category must print as an integer, since int.Parse throws FormatException
            // otherwise. Data points are still read by loop index, so categories and slices must
            // line up one to one.
            int date = int.Parse(categories[index].ToString());
            date = Arithmetic.ayix(scale, date, layout.__n7a61b53701befdae0eeeffae());
            // The adjusted category value is measured from first in scale units, so x equals step
            // times that offset and gaps between dates leave matching gaps in x.
            int offset = Arithmetic.ayiz(scale, date, first, layout.__n7a61b53701befdae0eeeffae());
            float x = (float)(step * offset);
            if (categoryAxis.__n5feceb66ffc86f38d952786c() || layout.__ne29c9c180c6279b0b02abd6a())
            {
                x += (float)(step / 2d);
            }

            float left;
            if (!categoryAxis.__n44cb730c420480a0477b505a())
            {
                left = bounds.X + x;
            }
            else
            {
                left = bounds.X + bounds.Width - x;
            }

            if (point == null || point.__n5feceb66ffc86f38d952786c())
            {
                if (point != null)
                {
                    InsertSorted(new PointF(left, baseline), points);
                }
                else
                {
                    gaps.Add(index);
                }
                continue;
            }

            float y = baseline;
            float value = (float)point.__n8527a891e224136950ff32ca();
            float valueOffset = (value - origin) / (float)(max - min) * bounds.Height;
            if (valueAxis.__n44cb730c420480a0477b505a())
            {
                y += valueOffset;
            }
            else
            {
                y -= valueOffset;
            }

            PointF location = new PointF(left, y);
            InsertSorted(location, points);

            ChartAxis2 errorBars = data.mui();
            if (errorBars != null)
            {
                double plus = 0d;
                double minus = 0d;
                switch (errorBars.__ne7f6c011776e8db7cd330b54())
                {
                    case LabelAlignment.Custom:
                        plus = errorBars.__n4b227777d4dd1fc61c6f884f().Count > index
                            ? errorBars.ayjv(errorBars.__n4b227777d4dd1fc61c6f884f()[index])
                            : 0d;
                        minus = errorBars.__nef2d127de37b942baad06145().Count > index
                            ? errorBars.ayjv(errorBars.__nef2d127de37b942baad06145()[index])
                            : 0d;
                        break;
                    case LabelAlignment.Fixed:
                        plus = errorBars.__nd4735e3a265e16eee03f5971();
                        minus = plus;
                        break;
                    case LabelAlignment.Percentage:
                        plus = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                }
                float plusLength = (float)plus / (float)(max - min) * bounds.Height;
                float minusLength = (float)minus / (float)(max - min) * bounds.Height;
                errorBars.ayjv(location, plusLength, minusLength);
            }
        }

        // The sign mode is always passed as 1 here, because this path does not track value signs.
        DrawSeries(context, data, points, gaps, baseline, flag, item, result, categoryAxis, bounds, 1);
        return result;
    }
}
