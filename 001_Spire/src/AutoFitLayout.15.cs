/*
 * Computes positions for text items spread along a straight segment taken from the shape's parent
 * layout, and hands each one to DrawRotatedText. PaintLabels first derives a vertical shift, top,
 * from the parent's timing values and passes the segment to the timeline, shifted, unshifted or
 * both. It then splits the segment into equal steps and works out one rectangle per entry of
 * pathPoints. Each rectangle's position depends on the step index, the segment's slope, which side
 * of the segment is used, and whether items sit between step points or centred on them. The same
 * top value is passed to ock once every entry is handled.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AutoFitLayout
{
    private static void PaintLabels(RenderContext parent, AnimationEffect6 currShape)
    {
        PrintLayout parentShape = currShape.Slide();
        parentShape.GetPageOneHost();

        PointF[] vertices = LayoutHelper.kfy(parentShape);

        // offset is the numerator of the shift ratio below; which pair of timing values forms it
        // depends on whether the view is looping.
        double offset = 0.0;
        if (parentShape.GetPageThreeView().IsLooping())
        {
            offset = parentShape.GetPageThreeView().StartOffset() - parentShape.GetPageThreeView().Duration();
        }
        else
        {
            offset = parentShape.GetPageThreeView().Duration() - parentShape.GetPageThreeView().MoveDistance();
        }

        // The ratio of offset to (StartOffset - MoveDistance) scales rbz() into whole units,
        // truncated toward zero by the int cast. For example, offset 5, a span of 20 and rbz() 40
        // give top = 10.
        int top = (int)(offset / (parentShape.GetPageThreeView().StartOffset() - parentShape.GetPageThreeView().MoveDistance()) *
                        parentShape.GetPageOneHost().rbz());

        // A zero shift skips the shifted copy, so only the unshifted segment may be passed on
        // below.
        if (top != 0)
            currShape.Timeline().wng(vertices[0].X, vertices[0].Y - top, vertices[1].X, vertices[1].Y - top);

        // A non-negative MarginValue also selects the below-the-segment placements in the loop, so
        // both decisions share this test.
        if (parentShape.MarginValue() >= 0)
            currShape.Timeline().wng(vertices[0].X, vertices[0].Y, vertices[1].X, vertices[1].Y);

        // for line shape.
        if (currShape.FillMode() == QuadKind.Line)
        {
            // Only Line shapes move their working vertices, so later rectangles follow the shifted
            // copy. Other fill modes keep the original endpoints.
            vertices[0].Y -= top;
            vertices[1].Y -= top;
        }

        parentShape.GetPageList();
        ShapeTextFormat lineFormat = currShape.KeyFrames();
        // xEnds is indexed in parallel with pathPoints when the per-item caption override is
        // active.
        ArrayList xEnds = parentShape.GetPageList().sre();
        // width is the gap kept between the segment and each text box. For non-freeform shapes it
        // grows by two amounts scaled from the default font size.
        float width = currShape.KeyFrames().GetAlphaLevel();

        if (currShape.FillMode() != QuadKind.Freeform)
        {
            float fontSize = currShape.KeyFrames().GetDefaultSpacing().Size;
            width += ScaleByZeroPointFour(fontSize) + ScaleByZeroPointTwoEight(fontSize);
        }

        double angle;
        // A vertical segment would put a zero X difference in the divisor, so its angle is set
        // directly to pi/2. Otherwise Atan of the absolute slope keeps angle within 0 to pi/2.
        if (vertices[1].X == vertices[0].X) // 90 or 270 degree
        {
            angle = Math.PI / (double)2.0;
        }
        else
        {
            angle = System.Math.Atan(System.Math.Abs((vertices[0].Y - vertices[1].Y) / (vertices[1].X - vertices[0].X)));
        }

        int left = (int)currShape.StartOffset();
        int top2 = (int)currShape.MoveDistance();
        CropMode lineWidth = currShape.Easing();
        bool start = (currShape.__n5feceb66ffc86f38d952786c() || parentShape.IsModified()) ? true : false;
        // triangleSize is the number of equal steps the segment is cut into. Placing items between
        // step points (start) needs one extra step. Otherwise a zero count is raised to 1 so the
        // step division below cannot divide by zero.
        int triangleSize = DiffInPeriodUnits(lineWidth, left, top2, currShape.Slide().IsModifiedFlag());

        if (start)
        {
            triangleSize = triangleSize + 1;
        }
        else if (triangleSize == 0)
            triangleSize = 1;

        // Worked example: vertices (0,100) and (200,100) with 4 steps give xStep 50 and yStep 0.
        // Steps are signed, so a segment drawn right-to-left yields a negative xStep.
        float xStep = (float)(vertices[1].X - vertices[0].X) / triangleSize;
        float yStep = (float)(vertices[1].Y - vertices[0].Y) / triangleSize;

        ArrayList dashLine = currShape.pathPoints;
        for (int i = 0; i < dashLine.Count; i++)
        {
            System.Drawing.RectangleF arrowFocusPoint = new System.Drawing.RectangleF(0, 0, 0, 0);
            int AddDashStep = i;
            // When the shape is looping, items are read in reverse. With 5 entries, i = 0 reads
            // entry 4 and i = 4 reads entry 0, while the position still uses i.
            int AddEndStep = currShape.IsLooping() ? dashLine.Count - 1 - i : i;

            string lineColor = "";
            // The line format's ForeColor is the fallback color whenever ParseColorOrDefault does
            // not replace it.
            System.Drawing.Color wrkColor = lineFormat.ForeColor();

            if (AddEndStep < currShape.pathPoints.Count)
            {
                lineColor = FormatCellValue(currShape, currShape.pathPoints[AddEndStep]);
                wrkColor = TextBlockRenderer.ParseColorOrDefault(currShape.pathPoints[AddEndStep], lineFormat.Caption(), wrkColor);

                // When this flag is set and xEnds has entries, the string and color come from the
                // matching LabelItem2. Missing indices fall back to an empty name and false.
                if (lineFormat.__n4e07408562bedb8b60ce05c1() && xEnds.Count > 0)
                {
                    string colorName = (AddEndStep < xEnds.Count) ? ((LabelItem2)xEnds[AddEndStep]).__nd4735e3a265e16eee03f5971() : "";
                    bool linked = (AddEndStep < xEnds.Count) ? ((LabelItem2)xEnds[AddEndStep]).__n6b86b273ff34fce19d6b804e() : false;
                    lineColor = TextBlockRenderer.FormatCellValue(currShape.pathPoints[AddEndStep], colorName, linked);
                    wrkColor = TextBlockRenderer.ParseColorOrDefault(currShape.pathPoints[AddEndStep], colorName, wrkColor);
                }
            }

            // Freeform shapes format each entry but get no rectangle and no DrawRotatedText call.
            if (currShape.FillMode() == QuadKind.Freeform)
                continue;

            if (start)
            {
                if (parentShape.MarginValue() >= 0)
                {
                    // Horizontal case for items between step points: the box spans one whole step
                    // below the line. Adding 1 to the index for a negative xStep makes X the left
                    // edge of the cell. With the example above, i = 1 gives X = 50 and Width = 50.
                    if (vertices[0].Y == vertices[1].Y)
                    {
                        arrowFocusPoint.X = (xStep < 0) ?
                        (vertices[0].X + (AddDashStep + 1) * xStep) :
                        (vertices[0].X + (AddDashStep) * xStep);
                        arrowFocusPoint.Y = vertices[0].Y + width;
                        arrowFocusPoint.Width = Math.Abs(xStep);
                        arrowFocusPoint.Height = currShape.scaleY;
                    }
                    else if (angle <= (Math.PI / 4))
                    {
                        arrowFocusPoint.X = (xStep < 0) ?
                        (vertices[0].X + (AddDashStep + 1) * xStep) :
                        (vertices[0].X + (AddDashStep) * xStep);

                        arrowFocusPoint.Y = (yStep > 0) ?
                        (vertices[0].Y + (AddDashStep + 1) * yStep) :
                        (vertices[0].Y + (AddDashStep) * yStep);

                        arrowFocusPoint.Width = currShape.scaleX;
                        arrowFocusPoint.Height = currShape.scaleY;
                    }
                    else
                    {
                        // Steep slopes push the box sideways by width times sin(angle). When xStep
                        // and yStep have the same sign, it goes to the left and also loses its own
                        // width, so it ends up fully on the other side.
                        arrowFocusPoint.X = (yStep > 0) ?
                        (vertices[0].X + (AddDashStep) * xStep) :
                        (vertices[0].X + (AddDashStep + 1) * xStep);
                        arrowFocusPoint.X = (yStep * xStep <= 0) ?
                        (arrowFocusPoint.X + width * (float)Math.Sin(angle)) :
                        (arrowFocusPoint.X - width * (float)Math.Sin(angle) - currShape.scaleX);
                        arrowFocusPoint.Y = (yStep > 0) ?
                        (vertices[0].Y + (AddDashStep) * yStep) :
                        (vertices[0].Y + (AddDashStep + 1) * yStep);

                        // Centres the box vertically within the step by half the leftover height,
                        // scaled by sin(angle).
                        arrowFocusPoint.Y += ((float)Math.Abs(yStep) - currShape.scaleY) * (float)Math.Sin(angle) / 2;
                        arrowFocusPoint.Width = currShape.scaleX;
                        arrowFocusPoint.Height = currShape.scaleY;
                    }
                }
                else if (offset != 0 && currShape.FillMode() == QuadKind.Line)
                {
                    if (vertices[0].Y == vertices[1].Y)
                    {
                        arrowFocusPoint.X = (xStep > 0) ?
                        (vertices[0].X + (AddDashStep) * xStep) :
                        (vertices[0].X + (AddDashStep + 1) * xStep);
                        // Above the segment, the box's top is moved up by its own height plus the
                        // gap, so its bottom edge sits width above the line.
                        arrowFocusPoint.Y = vertices[0].Y - currShape.scaleY - width;
                        arrowFocusPoint.Width = currShape.scaleX;
                        arrowFocusPoint.Height = currShape.scaleY;
                    }
                    else if (angle <= (Math.PI / 4))
                    {
                        arrowFocusPoint.X = (xStep < 0) ?
                        (vertices[0].X + (AddDashStep + 1) * xStep) :
                        (vertices[0].X + (AddDashStep) * xStep);

                        arrowFocusPoint.Y = (yStep < 0) ?
                        (vertices[0].Y + (AddDashStep + 1) * yStep) :
                        (vertices[0].Y + (AddDashStep) * yStep);

                        // Moves the box up by its height so it sits above the step point rather
                        // than below it.
                        arrowFocusPoint.Y -= currShape.scaleY;
                        arrowFocusPoint.Width = currShape.scaleX;
                        arrowFocusPoint.Height = currShape.scaleY;
                    }
                    else
                    {
                        arrowFocusPoint.X = (yStep < 0) ?
                        (vertices[0].X + (AddDashStep) * xStep) :
                        (vertices[0].X + (AddDashStep + 1) * xStep);
                        arrowFocusPoint.X = (xStep * yStep >= 0) ?
                        (arrowFocusPoint.X + width * (float)Math.Sin(angle)) :
                        (arrowFocusPoint.X - width * (float)Math.Sin(angle) - currShape.scaleX);
                        arrowFocusPoint.Y = (yStep < 0) ?
                        (vertices[0].Y + (AddDashStep) * yStep) :
                        (vertices[0].Y + (AddDashStep + 1) * yStep);
                        // Same centring as the below-side steep case, applied upward, followed by
                        // a shift of one box height.
                        arrowFocusPoint.Y -= ((float)Math.Abs(yStep) - currShape.scaleY) * (float)Math.Sin(angle) / 2;
                        arrowFocusPoint.Y -= currShape.scaleY;
                        arrowFocusPoint.Width = currShape.scaleX;
                        arrowFocusPoint.Height = currShape.scaleY;
                    }
                }
            }
            else
            {
                // Without the extra step, items are centred on step points. Subtracting half a
                // step centres the box on the point, so in the example, i = 1 gives X = 25 with
                // Width 50.
                if (parentShape.MarginValue() >= 0)
                {
                    if (vertices[0].Y == vertices[1].Y)
                    {
                        arrowFocusPoint.X = (xStep < 0) ?
                        (vertices[0].X + (AddDashStep) * xStep + xStep / 2) :
                        (vertices[0].X + (AddDashStep) * xStep - xStep / 2);
                        arrowFocusPoint.Y = vertices[0].Y + width;
                        arrowFocusPoint.Width = Math.Abs(xStep);
                        arrowFocusPoint.Height = currShape.scaleY;
                    }
                    else if (angle <= (Math.PI / 4))
                    {
                        // Shallow on-point placement: the box is one step wide, centred
                        // horizontally on the point, and sits width below it.
                        arrowFocusPoint.X = (vertices[0].X + (AddDashStep) * xStep - Math.Abs(xStep) / 2);
                        arrowFocusPoint.Y = (vertices[0].Y + (AddDashStep) * yStep + width);
                        arrowFocusPoint.Width = Math.Abs(xStep);
                        arrowFocusPoint.Height = currShape.scaleY;
                    }
                    else
                    {
                        arrowFocusPoint.X = (vertices[0].X + (AddDashStep) * xStep);
                        arrowFocusPoint.X = (xStep * yStep <= 0) ?
                        (arrowFocusPoint.X + width * (float)Math.Sin(angle)) :
                        (arrowFocusPoint.X - width * (float)Math.Sin(angle) - currShape.scaleX);
                        // Steep on-point placement centres the box vertically on the point by
                        // lifting it half its height.
                        arrowFocusPoint.Y = (vertices[0].Y + (AddDashStep) * yStep - currShape.scaleY / 2);
                        arrowFocusPoint.Width = currShape.scaleX;
                        arrowFocusPoint.Height = currShape.scaleY;
                    }
                }
                else if (offset != 0 && currShape.FillMode() == QuadKind.Line)
                {
                    if (vertices[0].Y == vertices[1].Y)
                    {
                        arrowFocusPoint.X = (xStep > 0) ?
                        (vertices[0].X + (AddDashStep) * xStep - xStep / 2) :
                        (vertices[0].X + (AddDashStep) * xStep + xStep / 2);
                        arrowFocusPoint.Y = vertices[0].Y - currShape.scaleY - width;
                        arrowFocusPoint.Width = Math.Abs(xStep);
                        arrowFocusPoint.Height = currShape.scaleY;
                    }
                    else if (angle <= (Math.PI / 4))
                    {
                        arrowFocusPoint.X = vertices[0].X + (AddDashStep) * xStep - Math.Abs(xStep) / 2;
                        arrowFocusPoint.Y = vertices[0].Y + (AddDashStep) * yStep;
                        // The box is lifted by its height plus the gap so its bottom edge stays
                        // width above the point.
                        arrowFocusPoint.Y -= (currShape.scaleY + width);
                        arrowFocusPoint.Width = Math.Abs(xStep);
                        arrowFocusPoint.Height = currShape.scaleY;
                    }
                    else
                    {
                        arrowFocusPoint.X = (xStep < 0) ?
                        (vertices[0].X + (AddDashStep) * xStep) :
                        (vertices[0].X + (AddDashStep) * xStep);
                        arrowFocusPoint.X = (xStep * yStep >= 0) ?
                        (arrowFocusPoint.X + width * (float)Math.Sin(angle)) :
                        (arrowFocusPoint.X - width * (float)Math.Sin(angle) - currShape.scaleX);
                        arrowFocusPoint.Y = (vertices[0].Y + (AddDashStep) * yStep - currShape.scaleY / 2);
                        arrowFocusPoint.Width = currShape.scaleX;
                        arrowFocusPoint.Height = currShape.scaleY;
                    }
                }
            }

            // Rectangle.Round snaps the float layout to whole pixels before the text, rotation
            // value, font and color are handed over.
            DrawRotatedText(parent, Rectangle.Round(arrowFocusPoint),
                    lineColor,
                    (int)lineFormat.__nef2d127de37b942baad06145(),
                    lineFormat.GetDefaultSpacing(),
                    wrkColor,
                    TextAlignment.Thin, TextAlignment.Thin);
        }

        // ock receives the same top shift that was applied to the segment and vertices above.
        ock(parent, currShape, top);
    }
}
