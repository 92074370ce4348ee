/*
 * Lays out one label per entry of canvas.artn along a straight line between two corner points and
 * draws each label rotated and centred in its own rectangle. A pixel offset is first derived from
 * three values of plotArea.alei() and used to shift the line. CalculateDateDifference then
 * supplies the number of equal divisions the line is split into. For each label, text and colour
 * are formatted, and a rectangle is chosen by tick placement, by side and by the line's slope. The
 * rectangle goes to DrawRotatedText, and TraceOutline runs once at the end with the same offset.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
    #region Drawing Methods

    /// <summary>
    /// Places the labels along the segments of the axis line and draws them.
    /// </summary>
    /// <param name="context">The render context.</param>
    /// <param name="canvas">The axis canvas.</param>
    private static void PlaceSegmentLabels(RenderContext context, Canvas2 canvas)
    {
        PlotArea2 plotArea = canvas.arui();
        plotArea.alem();
        // Only corners[0] and corners[1] are used below, as the two ends of the label line.
        PointF[] corners = ChartLabelLayout2.GetLabelCorners(plotArea);

        // The choice between the two differences depends on the alei() flag. For example, with
        // b17=100, f5=0 and 4b2=25, a false flag gives 25 and a true flag gives 75.
        double crossOffset;
        if (plotArea.alei().__n73475cb40a568e8da8a045ce())
        {
            crossOffset = plotArea.alei().__nb17ef6d19c7a5b1ee83b907c() - plotArea.alei().__n4b227777d4dd1fc61c6f884f();
        }
        else
        {
            crossOffset = plotArea.alei().__n4b227777d4dd1fc61c6f884f() - plotArea.alei().__nf5ca38f748a1d6eaf726b8a4();
        }
        // Scales crossOffset as a fraction of the full range to pixels, truncated toward zero. For
        // example, 25/100 × aguf() 400 gives 100.
        int offset = (int)(crossOffset / (plotArea.alei().__nb17ef6d19c7a5b1ee83b907c() - plotArea.alei().__nf5ca38f748a1d6eaf726b8a4()) * plotArea.alem().aguf());

        // The shifted endpoint pair is passed only for a nonzero offset. The unshifted pair
        // follows below whenever __n6208ef0f7750c111548cf90b() is non-negative.
        if (offset != 0)
        {
            canvas.aruk().__n5feceb66ffc86f38d952786c(corners[0].X, corners[0].Y - offset, corners[1].X, corners[1].Y - offset);
        }
        if (plotArea.__n6208ef0f7750c111548cf90b() >= 0)
        {
            canvas.aruk().__n5feceb66ffc86f38d952786c(corners[0].X, corners[0].Y, corners[1].X, corners[1].Y);
        }
        // These two calls used the original corners, so the shift happens only after them. In
        // NextToAxis mode every rectangle below is measured from the shifted line.
        if (canvas.__n6f4b6612125fb3a0daecd279() == LayoutMode2.NextToAxis)
        {
            corners[0].Y -= offset;
            corners[1].Y -= offset;
        }

        plotArea.aleg();
        LabelStyle style = canvas.arun();
        // Read in parallel with canvas.artn by the same labelIndex, so the lists are expected to
        // line up entry for entry.
        ArrayList cellValues = plotArea.aleg().ovr();
        float gap = canvas.arun().abjr();
        // In None mode the base gap from the style is used unchanged.
        if (canvas.__n6f4b6612125fb3a0daecd279() != LayoutMode2.None)
        {
            gap += canvas.arut() + canvas.aruu();
        }

        // Angle of the line from the horizontal, in [0, π/2], taken from the absolute slope. For
        // example, (0,100) to (100,0) gives atan(1) = π/4, which falls in the shallow branches. A
        // vertical line is set to π/2 directly to avoid dividing by a zero X span.
        double angle;
        if (corners[1].X == corners[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan((double)Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
        }

        int maxValue = (int)canvas.__nb17ef6d19c7a5b1ee83b907c();
        int minValue = (int)canvas.__nf5ca38f748a1d6eaf726b8a4();
        ScaleInfo scale = canvas.__nd4735e3a265e16eee03f5971();
        // On-tick labels fill the cell between two boundaries, so one more division is needed. For
        // example, a difference of 4 over a 500-pixel line gives 5 steps of 100 on ticks, or 4
        // steps of 125 otherwise.
        bool onTicks = canvas.__n5feceb66ffc86f38d952786c() || plotArea.__ne29c9c180c6279b0b02abd6a();

        int count;
        if (onTicks)
        {
            count = CalculateDateDifference(scale, maxValue, minValue, canvas.arui().__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            count = CalculateDateDifference(scale, maxValue, minValue, canvas.arui().__n7a61b53701befdae0eeeffae());
            // Keeps the step division below from dividing by zero when the range is empty.
            if (count == 0)
            {
                count = 1;
            }
        }

        // Steps are signed, so the direction from corners[0] to corners[1] decides which cell edge
        // later serves as the left or top.
        float stepX = (corners[1].X - corners[0].X) / count;
        float stepY = (corners[1].Y - corners[0].Y) / count;
        ArrayList labels = canvas.artn;

        for (int index = 0; index < labels.Count; index++)
        {
            int labelIndex = index;
            // Reversal changes only which text is read; positions still follow index. With 3
            // labels, slot 0 shows label 2.
            if (canvas.__n73475cb40a568e8da8a045ce())
            {
                labelIndex = labels.Count - 1 - index;
            }

            string text = "";
            Color color = style.__n6b86b273ff34fce19d6b804e();
            if (labelIndex < canvas.artn.Count)
            {
                text = FormatCellValue(canvas, canvas.artn[labelIndex]);
                color = TextFormatter2.ybm(canvas.artn[labelIndex], style.__nd4735e3a265e16eee03f5971(), color);
                // Cells past the end of cellValues get an empty format and an unlinked flag
                // instead of failing on the index.
                if (style.__n4e07408562bedb8b60ce05c1() && cellValues.Count > 0)
                {
                    string format = labelIndex < cellValues.Count ? ((CellValue4)cellValues[labelIndex]).__nd4735e3a265e16eee03f5971() : "";
                    bool sourceLinked = labelIndex < cellValues.Count && ((CellValue4)cellValues[labelIndex]).__n6b86b273ff34fce19d6b804e();
                    text = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), canvas.artn[labelIndex], format, sourceLinked);
                    color = TextFormatter2.ybm(canvas.artn[labelIndex], format, color);
                }
            }

            // Placement and drawing are skipped for every label in this mode. TraceOutline still
            // runs after the loop.
            if (canvas.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None)
            {
                continue;
            }

            // Stays zero-sized when the side test is negative and the NextToAxis or
            // nonzero-crossOffset condition fails, and is still passed to DrawRotatedText.
            RectangleF bounds = new RectangleF(0f, 0f, 0f, 0f);
            if (onTicks)
            {
                if (plotArea.__n6208ef0f7750c111548cf90b() >= 0)
                {
                    if (corners[0].Y == corners[1].Y)
                    {
                        // The cell spans steps index to index+1, so a negative step puts its left
                        // edge at index+1. For example, X0=500, stepX=-100 and index 0 give X=400
                        // with width 100.
                        bounds.X = stepX < 0f ? corners[0].X + (index + 1) * stepX : corners[0].X + index * stepX;
                        bounds.Y = corners[0].Y + gap;
                        bounds.Width = Math.Abs(stepX);
                        bounds.Height = canvas.arti;
                    }
                    else if (angle <= Math.PI / 4)
                    {
                        bounds.X = stepX < 0f ? corners[0].X + (index + 1) * stepX : corners[0].X + index * stepX;
                        bounds.Y = stepY > 0f ? corners[0].Y + (index + 1) * stepY : corners[0].Y + index * stepY;
                        bounds.Width = canvas.arth;
                        bounds.Height = canvas.arti;
                    }
                    else
                    {
                        bounds.X = stepY > 0f ? corners[0].X + index * stepX : corners[0].X + (index + 1) * stepX;
                        // The box sits gap·sin(angle) to one side of the line. When it goes to the
                        // left, arth is also subtracted so that its right edge ends at that
                        // distance.
                        bounds.X = stepX * stepY <= 0f ? bounds.X + gap * (float)Math.Sin(angle) : bounds.X - gap * (float)Math.Sin(angle) - canvas.arth;
                        bounds.Y = stepY > 0f ? corners[0].Y + index * stepY : corners[0].Y + (index + 1) * stepY;
                        // Centres the box vertically in the cell. For example, stepY=60, arti=20
                        // and angle=π/2 add 20.
                        bounds.Y += (Math.Abs(stepY) - canvas.arti) * (float)Math.Sin(angle) / 2f;
                        bounds.Width = canvas.arth;
                        bounds.Height = canvas.arti;
                    }
                }
                else if (crossOffset != 0d && canvas.__n6f4b6612125fb3a0daecd279() == LayoutMode2.NextToAxis)
                {
                    if (corners[0].Y == corners[1].Y)
                    {
                        bounds.X = stepX > 0f ? corners[0].X + index * stepX : corners[0].X + (index + 1) * stepX;
                        bounds.Y = corners[0].Y - canvas.arti - gap;
                        bounds.Width = canvas.arth;
                        bounds.Height = canvas.arti;
                    }
                    else if (angle <= Math.PI / 4)
                    {
                        bounds.X = stepX < 0f ? corners[0].X + (index + 1) * stepX : corners[0].X + index * stepX;
                        bounds.Y = stepY < 0f ? corners[0].Y + (index + 1) * stepY : corners[0].Y + index * stepY;
                        bounds.Y -= canvas.arti;
                        bounds.Width = canvas.arth;
                        bounds.Height = canvas.arti;
                    }
                    else
                    {
                        bounds.X = stepY < 0f ? corners[0].X + index * stepX : corners[0].X + (index + 1) * stepX;
                        bounds.X = stepX * stepY >= 0f ? bounds.X + gap * (float)Math.Sin(angle) : bounds.X - gap * (float)Math.Sin(angle) - canvas.arth;
                        bounds.Y = stepY < 0f ? corners[0].Y + index * stepY : corners[0].Y + (index + 1) * stepY;
                        bounds.Y -= (Math.Abs(stepY) - canvas.arti) * (float)Math.Sin(angle) / 2f;
                        bounds.Y -= canvas.arti;
                        bounds.Width = canvas.arth;
                        bounds.Height = canvas.arti;
                    }
                }
            }
            else
            {
                if (plotArea.__n6208ef0f7750c111548cf90b() >= 0)
                {
                    if (corners[0].Y == corners[1].Y)
                    {
                        // Between ticks, each label is centred on boundary point index·step. For
                        // example, X0=0, stepX=100 and index 2 give a box from 150 to 250 around
                        // 200.
                        bounds.X = stepX < 0f ? corners[0].X + index * stepX + stepX / 2f : corners[0].X + index * stepX - stepX / 2f;
                        bounds.Y = corners[0].Y + gap;
                        bounds.Width = Math.Abs(stepX);
                        bounds.Height = canvas.arti;
                    }
                    else if (angle <= Math.PI / 4)
                    {
                        bounds.X = corners[0].X + index * stepX - Math.Abs(stepX) / 2f;
                        bounds.Y = corners[0].Y + index * stepY + gap;
                        bounds.Width = Math.Abs(stepX);
                        bounds.Height = canvas.arti;
                    }
                    else
                    {
                        bounds.X = corners[0].X + index * stepX;
                        bounds.X = stepX * stepY <= 0f ? bounds.X + gap * (float)Math.Sin(angle) : bounds.X - gap * (float)Math.Sin(angle) - canvas.arth;
                        // Subtracting half the height centres the box on the boundary point.
                        bounds.Y = corners[0].Y + index * stepY - canvas.arti / 2f;
                        bounds.Width = canvas.arth;
                        bounds.Height = canvas.arti;
                    }
                }
                else if (crossOffset != 0d && canvas.__n6f4b6612125fb3a0daecd279() == LayoutMode2.NextToAxis)
                {
                    if (corners[0].Y == corners[1].Y)
                    {
                        bounds.X = stepX > 0f ? corners[0].X + index * stepX - stepX / 2f : corners[0].X + index * stepX + stepX / 2f;
                        bounds.Y = corners[0].Y - canvas.arti - gap;
                        bounds.Width = Math.Abs(stepX);
                        bounds.Height = canvas.arti;
                    }
                    else if (angle <= Math.PI / 4)
                    {
                        bounds.X = corners[0].X + index * stepX - Math.Abs(stepX) / 2f;
                        bounds.Y = corners[0].Y + index * stepY;
                        bounds.Y -= canvas.arti + gap;
                        bounds.Width = Math.Abs(stepX);
                        bounds.Height = canvas.arti;
                    }
                    else
                    {
                        bounds.X = stepY < 0f ? corners[0].X + index * stepX : corners[0].X + index * stepX;
                        bounds.X = stepX * stepY >= 0f ? bounds.X + gap * (float)Math.Sin(angle) : bounds.X - gap * (float)Math.Sin(angle) - canvas.arth;
                        bounds.Y = corners[0].Y + index * stepY - canvas.arti / 2f;
                        bounds.Width = canvas.arth;
                        bounds.Height = canvas.arti;
                    }
                }
            }

            // Rectangle.Round snaps the floating bounds to whole pixels before the text is centred
            // in both directions.
            DrawRotatedText(context, Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Center);
        }

        // Runs after the loop with the same pixel offset used for shifting the line.
        TraceOutline(context, canvas, offset);
    }

    #endregion
}
