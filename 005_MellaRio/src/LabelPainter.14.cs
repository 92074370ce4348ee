/*
 * Draws a vertical value axis: its line upward from the origin, a label and major tick at each
 * evenly spaced value in the canvas's Values list, then minor ticks along the whole axis. The
 * canvas supplies the pen, scale, tick settings and label sizes, and the plot area supplies the
 * origin, axis height and axis centre. The centre decides which side of the line labels and ticks
 * go on. Major ticks are drawn per value inside the label loop, and minor ticks are drawn once
 * after it over the same span.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelPainter
{
    /// <summary>
    /// Draw labels on axis with provided style
    /// </summary>
    internal static void DrawAxisLabels(RenderContext context, ChartCanvas canvas)
    {
        // A deleted axis returns before anything is drawn, so its line and ticks are skipped too.
        if (canvas.GetPlotArea().GetAxisOptions().IsDeleted())
            return;

        // Init local properties
        PlotArea2 plotArea = canvas.GetPlotArea();
        AxisInfo axisInfo = plotArea.GetAxisInfo();
        ChartAxis axis = plotArea.GetAxis();
        PointF origin = GeometryHelper.GetOrigin(plotArea);
        // The line runs from the origin up by the axis height, so screen y gets smaller toward the
        // top of the axis.
        canvas.GetLine().DrawLine(origin.X, origin.Y, origin.X, origin.Y - axis.Height());

        ChartLabelStyle style = canvas.LabelStyle();
        ChartSeries series = plotArea.GetSeries().Get(0);
        // Only the first cell of the first series supplies the number format and source-link flag;
        // with no cell the format is empty and source formatting stays off.
        CellItem cell = series.GetCells().Get(0);
        string format = cell != null ? cell.NumberFormat() : "";
        bool sourceLinked = cell != null && cell.IsSourceLinked();
        bool useSourceFormat = false;
        if (style.LinkedToSource() && cell != null)
            useSourceFormat = true;

        float labelX = 0f;
        Alignment alignment = Alignment.Right;
        // Past the axis centre, labels sit one tick length right of the origin and are left
        // aligned; otherwise the box ends one tick length left of it and is right aligned.
        // Example: origin X 50, LabelWidth 40, tick 5 gives labelX 5.
        if (origin.X > plotArea.GetAxis().CenterX())
        {
            alignment = Alignment.Left;
            labelX = origin.X;
            labelX += canvas.TickLength();
        }
        else
        {
            labelX = origin.X - canvas.LabelWidth;
            labelX -= canvas.TickLength();
        }

        ArrayList values = canvas.Values;

        // On log axes the bounds and major unit move into log space to match the positions in
        // Values, which the loop converts back for display.
        double maximum;
        if (canvas.IsLogarithmic())
            maximum = canvas.ToLogScale(canvas.Maximum());
        else
            maximum = canvas.Maximum();

        double minimum;
        if (canvas.IsLogarithmic())
            minimum = canvas.ToLogScale(canvas.Minimum());
        else
            minimum = canvas.Minimum();

        double majorUnit;
        if (canvas.IsLogarithmic())
            majorUnit = canvas.ToLogScale(canvas.MajorUnit());
        else
            majorUnit = canvas.MajorUnit();

        int index = 0;
        while (index < canvas.Values.Count)
        {
            double position = (double)canvas.Values[index];
            double value;
            if (canvas.IsLogarithmic())
                value = canvas.FromLogScale(position);
            else
                value = position;

            // Indices 0 and 1 are checked against the next value and later ones against the
            // previous value; any value whose gap differs exactly from the major unit is skipped,
            // getting neither a label nor a tick. A lone value has no neighbour and is kept.
            if (index - 1 <= 0)
            {
                if (index + 1 < values.Count
                    && Math.Abs(MathHelper.Difference(position, Convert.ToDouble(values[index + 1]))) != majorUnit)
                {
                    index = index + 1;
                    continue;
                }
            }
            else if (Math.Abs(MathHelper.Difference(position, Convert.ToDouble(values[index - 1]))) != majorUnit)
            {
                index = index + 1;
                continue;
            }

            // Example: minimum 0, maximum 100, height 200, position 25 gives 50; normally that is
            // 50 above the origin, and reversed it is 50 below the axis top. Equal minimum and
            // maximum divide by zero.
            float y = (float)((position - minimum) / (maximum - minimum) * plotArea.GetAxis().Height());
            if (canvas.IsReversed())
                y = origin.Y - axis.Height() + y;
            else
                y = origin.Y - y;

            if (canvas.LabelLayout() != LayoutMode.None)
            {
                if (AngleMath.IsPercent(axisInfo))
                {
                    // Clearing the format here persists for later values too, but it is only read
                    // on the source-format path.
                    value /= 100d;
                    format = "";
                }

                string text = "";
                if (!canvas.IsLogarithmic())
                    value = value * Math.Pow(10d, (int)canvas.DisplayUnit().Exponent());

                Color color = style.Color();
                if (useSourceFormat)
                {
                    text = TextFormatter.Format(plotArea.Workbook(), (object)value, format, sourceLinked);
                    color = TextFormatter.ResolveColor((object)value, format, color);
                }
                else
                {
                    text = FormatLabel(canvas, (object)value);
                    color = TextFormatter.ResolveColor((object)value, style.Label(), color);
                }

                // The label box is centred vertically on the tick's y.
                RectangleF bounds = new RectangleF(labelX, y - canvas.LabelHeight / 2f, canvas.LabelWidth, canvas.LabelHeight);
                DrawRotatedText(context, Rectangle.Round(bounds), text, style.Rotation(), style.Font(), color, alignment, Alignment.Center);
            }

            // The major tick is drawn even when the layout hides the label.
            DrawTickLeader(context, canvas, origin.X, y);
            index = index + 1;
        }

        // Minor ticks cover the full axis, from its top down to the origin.
        DrawAlignedLabel(context, canvas, origin.X, origin.Y - axis.Height(), origin.Y);
    }

    /// <summary>
    /// Draw the major tick mark at the given point of the axis
    /// </summary>
    private static void DrawTickLeader(RenderContext context, ChartCanvas canvas, float x, float y)
    {
        if (canvas.MajorTickMark() == LabelPosition.None)
            return;
        if (!canvas.GetLine().IsVisible())
            return;

        PlotArea2 plotArea = canvas.GetPlotArea();
        bool drawRight = false;
        bool drawLeft = false;
        // Inside points toward the plot: right when the axis is left of centre, otherwise left.
        // Outside points the other way, and Cross draws both. Any other value leaves both flags
        // off.
        switch (canvas.MajorTickMark())
        {
            case LabelPosition.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case LabelPosition.Inside:
                drawRight = true;
                if (x > plotArea.GetAxis().CenterX())
                {
                    drawRight = false;
                    drawLeft = true;
                }
                break;
            case LabelPosition.Outside:
                drawLeft = true;
                if (x > plotArea.GetAxis().CenterX())
                {
                    drawLeft = false;
                    drawRight = true;
                }
                break;
        }

        if (drawRight)
            canvas.GetLine().DrawLine(x, y, x + canvas.TickLength(), y);
        if (drawLeft)
            canvas.GetLine().DrawLine(x - canvas.TickLength(), y, x, y);
    }

    /// <summary>
    /// Draw the minor tick marks between start and end of the axis
    /// </summary>
    private static void DrawAlignedLabel(RenderContext context, ChartCanvas canvas, float x, float start, float end)
    {
        if (canvas.MinorTickMark() == LabelPosition.None)
            return;
        if (!canvas.GetLine().IsVisible())
            return;

        PlotArea2 plotArea = canvas.GetPlotArea();
        bool drawRight = false;
        bool drawLeft = false;
        switch (canvas.MinorTickMark())
        {
            case LabelPosition.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case LabelPosition.Inside:
                drawRight = true;
                if (x > plotArea.GetAxis().CenterX())
                {
                    drawRight = false;
                    drawLeft = true;
                }
                break;
            case LabelPosition.Outside:
                drawLeft = true;
                if (x > plotArea.GetAxis().CenterX())
                {
                    drawLeft = false;
                    drawRight = true;
                }
                break;
        }

        // The pixel step is the minor unit's share of the linear range times the span, even on log
        // axes. Example: minor unit 10, range 0–100, span 200 gives a step of 20.
        float step = (float)(canvas.MinorUnit() / (canvas.Maximum() - canvas.Minimum()) * (end - start));
        float first;
        // Reversed axes start at the top and move down; otherwise ticks start at the origin and
        // climb, hence the negated step.
        if (canvas.IsReversed())
        {
            first = start;
        }
        else
        {
            first = end;
            step = -step;
        }

        float y = first;
        // The first tick is always drawn; the loop ends once y leaves start..end, or at once if
        // the step is zero, which would otherwise repeat forever.
        do
        {
            if (drawRight)
                canvas.GetLine().DrawLine(x, y, x + canvas.MinorTickLength(), y);
            if (drawLeft)
                canvas.GetLine().DrawLine(x - canvas.MinorTickLength(), y, x, y);
            y += step;
        }
        while (step != 0f && start <= y && y <= end);
    }
}
