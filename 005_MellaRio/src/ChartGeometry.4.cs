/*
 * Builds pixel geometry for area charts in which each category's values are stacked as percentages
 * of that category's absolute total. BuildLabelPoints maps the chosen series, and the series
 * stacked just below it, onto category slots within the plot bounds. It hands the resulting
 * per-series point lists to RenderCurveSegments, and it reports error bar extents for the chosen
 * series. DrawAreaFill turns one ordered point list into filled polygons down to a baseline,
 * splitting at gap indices, and queues label anchors into a caller-owned list. GetBounds and
 * ListContains are small helpers for pixel bounds and gap lookup.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartGeometry
{
    /// <summary>
    /// Returns an empty list when the series collection has no area series on the requested side;
    /// otherwise the list is filled by RenderCurveSegments.
    /// </summary>
    private static ArrayList BuildLabelPoints(RenderContext context, Analyzer analyzer, DataPoint point, Rectangle bounds, float baseline, AxisSide side)
    {
        ArrayList result = new ArrayList();
        FormatOptions format = FormatOptions.Area;
        SeriesCollection series = analyzer.vpr();
        DataPoint first = analyzer.vpr().sck(side, format);
        if (first == null)
        {
            return result;
        }

        ValueRange categoryAxis;
        ValueRange valueAxis;
        ArrayList categories;
        // Any side other than Secondary uses the primary pair of ranges and category list.
        if (side != AxisSide.Secondary)
        {
            categoryAxis = analyzer.vpn();
            valueAxis = analyzer.vpu();
            categories = ArrayUtil.sba(analyzer.vpr().scl(), analyzer.__n7a61b53701befdae0eeeffae());
        }
        else
        {
            categoryAxis = analyzer.__n3fdba35f04dc8c462986c992();
            valueAxis = analyzer.vpt();
            categories = ArrayUtil.sba(analyzer.vpr().scj(), analyzer.__n7a61b53701befdae0eeeffae());
        }

        float zeroY;
        // The flag on the value range decides whether the zero line is measured up from the bottom
        // edge or down from the top edge. It is placed at the fraction of the height that the
        // first range quantity forms of the span between the two.
        if (valueAxis.__n73475cb40a568e8da8a045ce())
        {
            zeroY = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }
        else
        {
            zeroY = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }

        valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        bool smooth = first.__n9400f1b21cb527d7fa3d3eab();
        LayoutOptions layout = first.avxi();
        int categoryCount = categories.Count;
        Grid2 grid = categoryAxis.__nd4735e3a265e16eee03f5971();
        int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int slots;
        // With the flag set, each category gets its own slot and is later centred in it, so one
        // slot is added. Otherwise the slot count is raised to at least 1 so that slotWidth stays
        // finite.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || analyzer.__ne29c9c180c6279b0b02abd6a())
        {
            slots = ChartRenderer.mha(grid, maximum, minimum, analyzer.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            slots = ChartRenderer.mha(grid, maximum, minimum, analyzer.__n7a61b53701befdae0eeeffae());
            if (slots == 0)
            {
                slots = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slots;
        ArrayList pointLists = new ArrayList();
        IList seriesPoints = series.sck(side, new FormatOptions[] { format });
        ArrayList stack = new ArrayList();
        // The chosen point's position among the area series on this side determines which
        // neighbour is stacked with it.
        int index = series.sck(point, side, new FormatOptions[] { format });
        DataPoint previous = null;
        if (index > 0)
        {
            previous = series.sck(index - 1, side, new FormatOptions[] { format });
        }

        // The stack holds at most two entries, the series just below the chosen one and then the
        // chosen one itself. pointLists receives one list per stack entry, in the same order.
        if (previous != null)
        {
            stack.Add(previous);
        }

        stack.Add(point);
        for (int stackIndex = 0; stackIndex < stack.Count; stackIndex++)
        {
            DataPoint current = (DataPoint)stack[stackIndex];
            // The number of series below the current one sets how many lower values are added to
            // its own value to give the stacked total.
            int below = series.sck(current, side, new FormatOptions[] { format });
            int seriesIndex = current.avxr();
            ArrayList points = new ArrayList();
            for (int category = 0; category < categoryCount; category++)
            {
                ChartElement element = series.sck(seriesIndex).avxf().psn(category);
                // Each category entry is parsed from its string form as an integer position before
                // being mapped onto the grid.
                int position = int.Parse(categories[category].ToString());
                position = ChartRenderer.mgy(grid, position, analyzer.__n7a61b53701befdae0eeeffae());
                int offset = ChartRenderer.mha(grid, position, minimum, analyzer.__n7a61b53701befdae0eeeffae());
                float offsetX = (float)(slotWidth * offset);
                ChartRenderer.mha(grid, ChartRenderer.mgy(categoryAxis.__nd4735e3a265e16eee03f5971(), categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), position, analyzer.__n7a61b53701befdae0eeeffae()), position, analyzer.__n7a61b53701befdae0eeeffae());
                // The same condition that added an extra slot above also shifts X by half a slot
                // to the slot centre.
                if (categoryAxis.__n5feceb66ffc86f38d952786c() || analyzer.__ne29c9c180c6279b0b02abd6a())
                {
                    offsetX += (float)(slotWidth / 2d);
                }

                float pointX;
                // When the category range flag is set, X is measured back from the right edge,
                // which mirrors the category order.
                if (!categoryAxis.__n73475cb40a568e8da8a045ce())
                {
                    pointX = bounds.X + offsetX;
                }
                else
                {
                    pointX = bounds.X + bounds.Width - offsetX;
                }

                // A category with no element for this series falls to the caller's baseline and
                // skips the stacking and error bar steps.
                if (element == null)
                {
                    points.Add(new PointF(pointX, baseline));
                    continue;
                }

                double value = element.Left();
                double total = value;
                for (int lower = 0; lower < below; lower++)
                {
                    ChartElement lowerElement = ((DataPoint)seriesPoints[lower]).avxf().psn(category);
                    if (lowerElement != null)
                    {
                        total += lowerElement.Left();
                    }
                }

                // The percentage is taken against the sum of absolute values over every area
                // series in this category, so negative values still count toward the whole.
                double absoluteTotal = 0d;
                for (int other = 0; other < seriesPoints.Count; other++)
                {
                    ChartElement otherElement = ((DataPoint)seriesPoints[other]).avxf().psn(category);
                    if (otherElement != null)
                    {
                        absoluteTotal += Math.Abs(otherElement.Left());
                    }
                }

                float pointY = 0f;
                // A category whose values are all zero keeps a height of 0 and lands on zeroY.
                // Example: own value 5, lower values summing to 3, absolute total 10 gives 80
                // percent; with a span of 100 and a height of 200 that is 160 pixels from zeroY.
                if (absoluteTotal != 0d)
                {
                    pointY = (float)Math.Abs(total) * 100f / (float)absoluteTotal / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                }

                // A non-positive total is drawn on the opposite side of zeroY from a positive one,
                // and the direction flips with the value range flag.
                if (valueAxis.__n73475cb40a568e8da8a045ce())
                {
                    pointY = total <= 0d ? zeroY - pointY : zeroY + pointY;
                }
                else
                {
                    pointY = total <= 0d ? zeroY + pointY : zeroY - pointY;
                }

                PointF key = new PointF(pointX, pointY);
                // Points are kept ordered by X. A new point goes before the first point with a
                // larger X and is appended if there is none, which keeps a mirrored axis in
                // left-to-right order.
                if (points.Count == 0)
                {
                    points.Add(key);
                }
                else
                {
                    int insertAt = 0;
                    for (; insertAt < points.Count; insertAt++)
                    {
                        if (points[insertAt] != null && key.X < ((PointF)points[insertAt]).X)
                        {
                            points.Insert(insertAt, key);
                            break;
                        }
                    }

                    if (insertAt == points.Count)
                    {
                        points.Add(key);
                    }
                }

                // Error bars are computed only for the chosen point, not for the series below it.
                if (!current.Equals(point))
                {
                    continue;
                }

                AxisScale errorBar = point.avwz();
                double firstValue = 0d;
                double secondValue = 0d;
                float firstHeight = 0f;
                float secondHeight = 0f;
                if (errorBar != null)
                {
                    switch (errorBar.__ne7f6c011776e8db7cd330b54())
                    {
                        // Custom amounts are looked up per category, and a list shorter than the
                        // category index yields 0 for that side.
                        case Alignment2.Custom:
                            firstValue = errorBar.__n4b227777d4dd1fc61c6f884f().Count > category ? errorBar.vng(errorBar.__n4b227777d4dd1fc61c6f884f()[category]) : 0d;
                            secondValue = errorBar.__nef2d127de37b942baad06145().Count > category ? errorBar.vng(errorBar.__nef2d127de37b942baad06145()[category]) : 0d;
                            break;
                        case Alignment2.FixedValue:
                            firstValue = errorBar.__nd4735e3a265e16eee03f5971();
                            secondValue = firstValue;
                            break;
                        // Percentage bars scale with the magnitude of this series' own value, not
                        // the stacked total. For example, 10 percent of a value of -40 gives 4 on
                        // both sides.
                        case Alignment2.Percentage:
                            firstValue = errorBar.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                            secondValue = firstValue;
                            break;
                    }

                    // The error amounts are converted to percentages of the category's absolute
                    // total, like the point heights, and then to pixels. They are then passed with
                    // the point's position to the error bar object.
                    secondValue = absoluteTotal != 0d ? secondValue * 100d / absoluteTotal : 0d;
                    firstValue = absoluteTotal != 0d ? firstValue * 100d / absoluteTotal : 0d;
                    firstHeight = (float)firstValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                    secondHeight = (float)secondValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                    errorBar.vng(key, firstHeight, secondHeight);
                }
            }

            pointLists.Add(points);
        }

        RenderCurveSegments(context, stack, pointLists, baseline, smooth, layout, result, categoryAxis, bounds);
        return result;
    }

    /// <summary>
    /// Returns a whole-pixel rectangle enclosing the points. An empty array yields (0, 0, 1, 1).
    /// </summary>
    internal static RectangleF GetBounds(PointF[] points)
    {
        float left = 0f;
        float right = 0f;
        float top = 0f;
        float bottom = 0f;
        if (points.Length > 0)
        {
            left = points[0].X;
            right = points[0].X;
            top = points[0].Y;
            bottom = points[0].Y;
        }

        for (int index = 1; index < points.Length; index++)
        {
            PointF current = points[index];
            if (current.X < left)
            {
                left = current.X;
            }

            if (current.X > right)
            {
                right = current.X;
            }

            if (current.Y < top)
            {
                top = current.Y;
            }

            if (current.Y > bottom)
            {
                bottom = current.Y;
            }
        }

        // Left and top are truncated toward zero and the extents are rounded up from them, so
        // fractional edges stay inside. Example: X values 2.7 and 8.1 give x = 2 and width =
        // ceil(6.1) = 7.
        float x = (int)left;
        float y = (int)top;
        float width = (int)Math.Ceiling((double)(right - x));
        // A zero extent, as when every point shares one X or Y, is widened to 1 so the rectangle
        // is never empty.
        if (width == 0f)
        {
            width = 1f;
        }

        float height = (int)Math.Ceiling((double)(bottom - y));
        if (height == 0f)
        {
            height = 1f;
        }

        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Needs at least two points. Gaps holds boxed int indices into points, and each label entry
    /// added is an object array of series index, point index, anchor position and range.
    /// </summary>
    private static void DrawAreaFill(RenderContext context, DataPoint dataPoint, IList points, ArrayList gaps, float baseline, bool dropLines, LayoutOptions layout, ArrayList labels, ValueRange range, Rectangle bounds)
    {
        if (points.Count < 2)
        {
            return;
        }

        // The graphics state is saved before the clip is set and restored at the end, so the clip
        // does not leak to later drawing. The clip starts one pixel below the bounds and is one
        // pixel taller.
        Rectangle clip = new Rectangle(bounds.X, bounds.Y + 1, bounds.Width, bounds.Height + 1);
        GraphicsState state = context.__n4b227777d4dd1fc61c6f884f();
        context.__ne7f6c011776e8db7cd330b54();
        context.__n3c4351361fa14f66fcf4aae9(clip);
        // With this flag set, the series gets a single label at the middle of the area rather than
        // one label per point.
        if (dataPoint.avye())
        {
            PointF center = PointF.Empty;
            // For an odd count, the middle point is used, halfway down to the baseline. For an
            // even count, the two middle points are averaged; with 4 points those are indices 1
            // and 2.
            if (points.Count % 2 != 0)
            {
                PointF middle = (PointF)points[points.Count / 2];
                center = new PointF(middle.X, (middle.Y + baseline) / 2f);
            }
            else
            {
                PointF upper = (PointF)points[points.Count / 2];
                PointF lower = (PointF)points[points.Count / 2 - 1];
                center.X = (upper.X + lower.X) / 2f;
                center.Y = ((upper.Y + baseline) / 2f + (lower.Y + baseline) / 2f) / 2f;
            }

            if (dataPoint.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(0) != null)
            {
                object[] label = new object[4];
                label[0] = dataPoint.avxr();
                label[1] = 0;
                label[2] = center;
                label[3] = range;
                labels.Add(label);
            }
        }
        else
        {
            for (int index = 0; index < points.Count; index++)
            {
                PointF current = (PointF)points[index];
                // Gap indices and indices without a label entry get no anchor, and each anchor
                // sits halfway between the point and the baseline.
                if (ListContains(index, gaps) || dataPoint.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index) == null)
                {
                    continue;
                }

                object[] label = new object[4];
                label[0] = dataPoint.avxr();
                label[1] = index;
                label[2] = new PointF(current.X, (current.Y + baseline) / 2f);
                label[3] = range;
                labels.Add(label);
            }
        }

        ArrayList segment = new ArrayList();
        for (int index = 0; index < points.Count; index++)
        {
            PointF current = (PointF)points[index];
            // A gap index or the last index closes the current run. A gap point itself is left
            // out, while the last point is included.
            bool isGap = ListContains(index, gaps);
            if (!isGap && index != points.Count - 1)
            {
                segment.Add(current);
                continue;
            }

            if (!isGap)
            {
                segment.Add(current);
            }

            // A run of a single point is dropped. A run of n points becomes a 2n-vertex polygon:
            // the top points left to right, then their baseline projections in reverse, closing
            // the shape.
            if (segment.Count > 1)
            {
                PointF[] polygon = new PointF[2 * segment.Count];
                for (int item = 0; item < segment.Count; item++)
                {
                    PointF top = (PointF)segment[item];
                    polygon[item] = top;
                    polygon[polygon.Length - 1 - item] = new PointF(top.X, baseline);
                }

                GraphicsPath path = new GraphicsPath();
                path.AddPolygon(polygon);
                dataPoint.avxc().__n5feceb66ffc86f38d952786c(path);
                dataPoint.avxb().__n5feceb66ffc86f38d952786c(path);
                PointF start = polygon[0];
                // The second object also gets a vertical line from the first top vertex down to
                // the baseline.
                dataPoint.avxb().__n5feceb66ffc86f38d952786c(start.X, start.Y, start.X, baseline);
            }

            segment = new ArrayList();
        }

        // Drop lines go only from interior non-gap points to the baseline; the first and last
        // points get none.
        if (dropLines)
        {
            for (int index = 1; index < points.Count - 1; index++)
            {
                PointF current = (PointF)points[index];
                if (!ListContains(index, gaps))
                {
                    layout.__n5feceb66ffc86f38d952786c(current.X, current.Y, current.X, baseline);
                }
            }
        }

        context.__n5feceb66ffc86f38d952786c(state);
    }

    /// <summary>
    /// Performs a linear scan that casts each entry to int, so every element of the list must be a
    /// boxed int.
    /// </summary>
    private static bool ListContains(int value, ArrayList list)
    {
        for (int index = 0; index < list.Count; index++)
        {
            if ((int)list[index] == value)
            {
                return true;
            }
        }

        return false;
    }
}
