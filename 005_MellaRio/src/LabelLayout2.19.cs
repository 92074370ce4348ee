/*
 * Draws the value-axis line, date labels and tick marks for a vertical axis whose values are whole
 * numbers counted in periods. DrawDateLabels draws the axis line and an optional second line
 * shifted right by an offset, places each label in the middle of its period band, and then calls
 * DrawDateTickMarks. DrawTickMarks does the same work for evenly divided ticks. Both tick methods
 * draw once at the axis and, when the offset is positive, once more at the shifted line. They rely
 * on IsWithin to decide when stepping has left the axis span.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
    /// <summary>
    /// Each label is centred in its own band of the axis height. Labels and axis lines are drawn
    /// before the tick marks.
    /// </summary>
    private static void DrawDateLabels(RenderContext context, ValueRange range)
    {
        ChartModel2 model = range.ozg();
        IBoxMetrics box = model.ahcd();
        PointF[] corners = ChartLabelLayout.ComputeLabelCorners(model);
        ChartLabelLayout.ComputeLabelAnchor(model);

        double span;
        // The model's flag picks which part of the model's scale counts toward the offset: the
        // distance from the third value up to the upper bound, or from the lower bound up to the
        // third value.
        if (model.ahbz().__n44cb730c420480a0477b505a())
        {
            span = model.ahbz().__nb17ef6d19c7a5b1ee83b907c() - model.ahbz().__n4b227777d4dd1fc61c6f884f();
        }
        else
        {
            span = model.ahbz().__n4b227777d4dd1fc61c6f884f() - model.ahbz().__nf5ca38f748a1d6eaf726b8a4();
        }

        // The offset is the span's share of the full range, scaled to the box width and cut to an
        // int. For example, a span of 25 in a range of 0 to 100 with width 400 gives 100.
        int offset = (int)(span / (model.ahbz().__nb17ef6d19c7a5b1ee83b907c() - model.ahbz().__nf5ca38f748a1d6eaf726b8a4()) * model.ahcd().hlw());
        // The axis line runs from the corner point upward by the box height.
        PenFactory.ycb(context, corners[0].X, corners[0].Y, corners[0].X, corners[0].Y - model.ahcd().hly(), range.ozj());
        // A zero or negative offset draws no second line.
        if (offset > 0)
        {
            PenFactory.ycb(context, corners[0].X + offset, corners[0].Y, corners[0].X + offset, corners[0].Y - model.ahcd().hly(), range.ozj());
        }

        if (range.__n6f4b6612125fb3a0daecd279() == LayoutMode2.NextToAxis)
        {
            // Changes only this local copy of the corners, so labels sit next to the shifted line.
            // DrawDateTickMarks computes its own corners.
            corners[0].X += offset;
        }

        ArrayList values = range.oym;
        float labelGap = range.ozm().hmn();
        float halfHeight = range.oyh / 2f;
        TextAlignment alignment = TextAlignment.Right;
        // Labels are right-aligned in a box of width oyg that ends labelGap to the left of the
        // axis line.
        float left = corners[0].X - range.oyg - labelGap;
        TextStyle style = range.ozm();
        ArrayList seriesItems = range.ozg().ahbx().arxp();
        int maximum = (int)range.__nb17ef6d19c7a5b1ee83b907c();
        int minimum = (int)range.__nf5ca38f748a1d6eaf726b8a4();
        ScaleInfo scale = range.__nd4735e3a265e16eee03f5971();
        // The +1 gives each period from minimum to maximum, both included, its own band. If
        // CountYearsBetween returns 4 and the height is 300, the count is 5 and the unit is 60.
        int periodCount = CountYearsBetween(scale, maximum, minimum, range.ozg().__n7a61b53701befdae0eeeffae()) + 1;
        float unit = box.hly() / periodCount;

        for (int index = 0; index < values.Count; index++)
        {
            int value = int.Parse(range.oym[index].ToString());
            int period = CountYearsBetween(scale, value, minimum, range.ozg().__n7a61b53701befdae0eeeffae());
            float position = (float)(unit * period);
            // Adding half a unit moves the label to the middle of its band. With unit 60, a value
            // 2 periods from the minimum sits at 150.
            position += unit / 2f;

            float top;
            // When the range's flag is set, positions are measured down from the top of the axis
            // instead of up from the corner.
            if (range.__n44cb730c420480a0477b505a())
            {
                top = (float)(corners[0].Y - model.ahcd().hly() + position);
            }
            else
            {
                top = (float)(corners[0].Y - position);
            }

            // Only every n-th value gets a label. With an interval of 2, indices 0, 2 and 4 are
            // drawn. A mode of None hides all labels, but the loop still runs.
            if (range.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None
                || index % range.__n535fa30d7e25dd8a49f15367() != 0
                || index >= range.oym.Count)
            {
                continue;
            }

            string text = FormatCellText(range, (object)value);
            Color color = style.__n6b86b273ff34fce19d6b804e();
            color = TextFormatter.bbif((object)value, style.__nd4735e3a265e16eee03f5971(), color);

            // When the style asks for it and the flag is set, the first series item whose
            // converted value matches this label supplies the number format and the source-linked
            // flag. These replace the range's default text and colour.
            if (style.__n4e07408562bedb8b60ce05c1() && model.ahbx().arxk)
            {
                foreach (SeriesItem item in seriesItems)
                {
                    if (ChartLayoutHelper.ConvertToInt(item.__n5feceb66ffc86f38d952786c(), model.__n7a61b53701befdae0eeeffae()) == Convert.ToInt32(value))
                    {
                        string numberFormat = item.__nd4735e3a265e16eee03f5971();
                        bool sourceLinked = item.__n6b86b273ff34fce19d6b804e();
                        text = TextFormatter.bbif(range.ozg().__n3d914f9348c9cc0ff8a79716(), (object)value, numberFormat, sourceLinked);
                        color = TextFormatter.bbif((object)value, numberFormat, color);
                        break;
                    }
                }
            }

            // The box is centred on top, so the text is centred vertically on its band.
            RectangleF bounds = new RectangleF(left, top - halfHeight, range.oyg, range.oyh);
            DrawRotatedString(context, Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Center);
        }

        DrawDateTickMarks(context, offset, range);
    }

    /// <summary>
    /// Ticks split the axis height into the given number of divisions. A major tick is drawn at
    /// each step of the range's interval, and a minor tick halfway back toward the previous major
    /// tick.
    /// </summary>
    private static void DrawTickMarks(RenderContext context, ValueRange range, int offset, int divisions)
    {
        ChartModel2 model = range.ozg();
        IBoxMetrics box = model.ahcd();
        // Nothing is drawn when both major and minor tick positions are None, or when the pen
        // check fails.
        if (range.__n3fdba35f04dc8c462986c992() == LabelPosition4.None
            && range.__n4523540f1504cd17100c4835() == LabelPosition4.None)
        {
            return;
        }

        if (!range.ozj().aykb())
        {
            return;
        }

        PointF[] corners = ChartLabelLayout.ComputeLabelCorners(model);
        // This loop runs once, or twice when the offset is positive. The second pass draws the
        // same ticks along the shifted line.
        while (true)
        {
            bool majorInside = false;
            bool majorOutside = false;
            switch (range.__n3fdba35f04dc8c462986c992())
            {
                case LabelPosition4.Cross:
                    majorInside = true;
                    majorOutside = true;
                    break;
                case LabelPosition4.Inside:
                    majorInside = true;
                    break;
                case LabelPosition4.Outside:
                    majorOutside = true;
                    break;
            }

            bool minorInside = false;
            bool minorOutside = false;
            switch (range.__n4523540f1504cd17100c4835())
            {
                case LabelPosition4.Cross:
                    minorInside = true;
                    minorOutside = true;
                    break;
                case LabelPosition4.Inside:
                    minorInside = true;
                    break;
                case LabelPosition4.Outside:
                    minorOutside = true;
                    break;
            }

            PointF start;
            PointF end;
            // The flag makes stepping run from the top of the axis down to the corner. Otherwise
            // it runs upward, so unit can be negative.
            if (range.__n44cb730c420480a0477b505a())
            {
                start = new PointF(corners[0].X, corners[0].Y - box.hly());
                end = new PointF(corners[0].X, corners[0].Y);
            }
            else
            {
                start = new PointF(corners[0].X, corners[0].Y);
                end = new PointF(corners[0].X, corners[0].Y - box.hly());
            }

            float unit = (end.Y - start.Y) / divisions;
            float x = start.X;
            float y = start.Y;
            while (IsWithin(y, start.Y, end.Y))
            {
                if (majorInside)
                {
                    // Inside ticks go right of the axis line, outside ticks go left, each ozt
                    // long. Cross draws both.
                    PenFactory.ycb(context, x, y, x + range.ozt(), y, range.ozj());
                }

                if (majorOutside)
                {
                    PenFactory.ycb(context, x - range.ozt(), y, x, y, range.ozj());
                }

                // The minor tick is half a major step behind the current major tick. IsWithin
                // keeps it on the axis.
                float minorY = y - range.__nb7a56873cd771f2c446d369b() * unit / 2f;
                if (IsWithin(minorY, start.Y, end.Y))
                {
                    if (minorInside)
                    {
                        PenFactory.ycb(context, x, minorY, x + range.ozt(), minorY, range.ozj());
                    }

                    if (minorOutside)
                    {
                        PenFactory.ycb(context, x - range.ozt(), minorY, x, minorY, range.ozj());
                    }
                }

                y += range.__nb7a56873cd771f2c446d369b() * unit;
            }

            // When one major step is longer than the whole span, only the first major tick fits.
            // This adds the minor tick halfway past it.
            if (range.__nb7a56873cd771f2c446d369b() * unit > end.Y - start.Y)
            {
                float lastMinorY = y - range.__nb7a56873cd771f2c446d369b() * unit / 2f;
                if (IsWithin(lastMinorY, start.Y, end.Y))
                {
                    if (minorInside)
                    {
                        PenFactory.ycb(context, x, lastMinorY, x + range.ozt(), lastMinorY, range.ozj());
                    }

                    if (minorOutside)
                    {
                        PenFactory.ycb(context, x - range.ozt(), lastMinorY, x, lastMinorY, range.ozj());
                    }
                }
            }

            if (offset <= 0)
            {
                return;
            }

            corners[0].X += offset;
            offset = 0;
        }
    }

    /// <summary>
    /// Major and minor ticks are stepped separately. Each step is the number of periods covered
    /// when one tick unit is added to the minimum, times the height of one period.
    /// </summary>
    private static void DrawDateTickMarks(RenderContext context, int offset, ValueRange range)
    {
        ChartModel2 model = range.ozg();
        IBoxMetrics box = model.ahcd();
        if (range.__n3fdba35f04dc8c462986c992() == LabelPosition4.None
            && range.__n4523540f1504cd17100c4835() == LabelPosition4.None)
        {
            return;
        }

        if (!range.ozj().aykb())
        {
            return;
        }

        PointF[] corners = ChartLabelLayout.ComputeLabelCorners(model);
        while (true)
        {
            bool majorInside = false;
            bool majorOutside = false;
            switch (range.__n3fdba35f04dc8c462986c992())
            {
                case LabelPosition4.Cross:
                    majorInside = true;
                    majorOutside = true;
                    break;
                case LabelPosition4.Inside:
                    majorInside = true;
                    break;
                case LabelPosition4.Outside:
                    majorOutside = true;
                    break;
            }

            PointF start;
            PointF end;
            if (range.__n44cb730c420480a0477b505a())
            {
                start = new PointF(corners[0].X, corners[0].Y - box.hly());
                end = new PointF(corners[0].X, corners[0].Y);
            }
            else
            {
                start = new PointF(corners[0].X, corners[0].Y);
                end = new PointF(corners[0].X, corners[0].Y - box.hly());
            }

            ScaleInfo scale = range.__nd4735e3a265e16eee03f5971();
            double periodCount;
            // With a zero ozh and a Years scale, the count of periods with both ends included sets
            // the period height, matching the bands in DrawDateLabels. Otherwise the plain numeric
            // range is used.
            if (range.ozh() == 0 && range.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Years)
            {
                periodCount = CountYearsBetween(scale, (int)range.__nb17ef6d19c7a5b1ee83b907c(), (int)range.__nf5ca38f748a1d6eaf726b8a4(), range.ozg().__n7a61b53701befdae0eeeffae()) + 1;
            }
            else
            {
                periodCount = range.__nb17ef6d19c7a5b1ee83b907c() - range.__nf5ca38f748a1d6eaf726b8a4();
            }

            float unit = (float)((end.Y - start.Y) / periodCount);
            float x = start.X;
            float y = start.Y;
            while (IsWithin(y, start.Y, end.Y))
            {
                if (majorInside)
                {
                    PenFactory.ycb(context, x, y, x + range.ozt(), y, range.ozj());
                }

                if (majorOutside)
                {
                    PenFactory.ycb(context, x - range.ozt(), y, x, y, range.ozj());
                }

                // Each step is the number of years covered by one major unit added to the minimum.
                // If that count is zero, only the first tick is drawn.
                float majorStep = unit * CountYearsBetween(scale, AddDateUnits(range.__nd4735e3a265e16eee03f5971(), range.__ne629fa6598d732768f7c726b(), (int)range.__n8527a891e224136950ff32ca(), (int)range.__nf5ca38f748a1d6eaf726b8a4(), range.ozg().__n7a61b53701befdae0eeeffae()), (int)range.__nf5ca38f748a1d6eaf726b8a4(), range.ozg().__n7a61b53701befdae0eeeffae());
                if (majorStep == 0)
                {
                    break;
                }

                y += majorStep;
            }

            bool minorInside = false;
            bool minorOutside = false;
            switch (range.__n4523540f1504cd17100c4835())
            {
                case LabelPosition4.Cross:
                    minorInside = true;
                    minorOutside = true;
                    break;
                case LabelPosition4.Inside:
                    minorInside = true;
                    break;
                case LabelPosition4.Outside:
                    minorOutside = true;
                    break;
            }

            // The minor pass restarts from the start point, so minor ticks are laid independently
            // and can land on major positions. They use the minor length ozu.
            x = start.X;
            y = start.Y;
            while (IsWithin(y, start.Y, end.Y))
            {
                if (minorInside)
                {
                    PenFactory.ycb(context, x, y, x + range.ozu(), y, range.ozj());
                }

                if (minorOutside)
                {
                    PenFactory.ycb(context, x - range.ozu(), y, x, y, range.ozj());
                }

                float minorStep = unit * CountYearsBetween(scale, AddDateUnits(range.__nd4735e3a265e16eee03f5971(), range.__n9400f1b21cb527d7fa3d3eab(), (int)range.__n4ec9599fc203d176a301536c(), (int)range.__nf5ca38f748a1d6eaf726b8a4(), range.ozg().__n7a61b53701befdae0eeeffae()), (int)range.__nf5ca38f748a1d6eaf726b8a4(), range.ozg().__n7a61b53701befdae0eeeffae());
                if (minorStep == 0)
                {
                    break;
                }

                y += minorStep;
            }

            // Same two-pass scheme as DrawTickMarks. The second pass draws at the shifted line and
            // then stops.
            if (offset <= 0)
            {
                return;
            }

            corners[0].X += offset;
            offset = 0;
        }
    }

    /// <summary>
    /// Works whichever way start and end are ordered, with both ends included. Rounding to the
    /// nearest whole number at either end absorbs float drift, so a tick at -0.3 still counts as
    /// reaching an end at 0.
    /// </summary>
    private static bool IsWithin(float value, float start, float end)
    {
        return (start <= value && value <= end)
            || (start >= value && value >= end)
            || Math.Round(value) == Math.Round(start)
            || Math.Round(value) == Math.Round(end);
    }
}
