/*
 * Draws major and minor tick marks along the axis segment between the two corner points that
 * ChartLayoutEngine.GetCornerPoints returns for the chart model. It returns without drawing when
 * both tick modes are Flip, when tde() on the object from ahxy() is false, or when the two corners
 * coincide. The segment's angle picks the layout: at 45 degrees or less, ticks are vertical
 * strokes stepped along X; steeper segments get horizontal strokes stepped along Y. Each layout
 * runs a major pass and then a minor pass, and each pass uses its mode to choose which sides of
 * the line get strokes. A positive A_2 adds a second run of both passes with the corners moved up
 * by A_2.
 */
using System;
using System.Drawing;

internal partial struct AxisLabelLayout
{
    /// <summary>
    /// A_2 is a vertical offset in the same units as the corner coordinates, and it is consumed by
    /// at most one shift of the corners. A_0 is not read in this method; every stroke goes through
    /// A_1.ahxy().
    /// </summary>
    private static void StrokeSegment(RenderContext2 A_0, AxisScale A_1, int A_2)
    {
        ChartModel2 model = A_1.ahxw();
        model.aghk();
        // Flip sets no side flags in any of the switches below, so when both the major and minor
        // modes are Flip the method would draw nothing and can stop here.
        if (A_1.__n3fdba35f04dc8c462986c992() == LayoutMode.Flip && A_1.__n4523540f1504cd17100c4835() == LayoutMode.Flip)
        {
            return;
        }
        if (!A_1.ahxy().tde())
        {
            return;
        }

        // Both tick lengths come from the same Size value: the major length through
        // ScaleByPointFour and the minor length through ScaleByPointTwoEight.
        float majorLength = ScaleByPointFour(A_1.ahyc().__n5feceb66ffc86f38d952786c().Size);
        float minorLength = ScaleByPointTwoEight(A_1.ahyc().__n5feceb66ffc86f38d952786c().Size);
        PointF[] corners = ChartLayoutEngine.GetCornerPoints(model);
        // Identical corners give a zero-length segment, so there is no direction to step along and
        // no angle to measure.
        if (corners[0] == corners[1])
        {
            return;
        }

        double angle;
        // For a vertical segment the slope quotient would divide by zero, so the angle is set to
        // pi/2 directly.
        if (corners[1].X == corners[0].X)
        {
            angle = 1.5707963267948966;
        }
        else
        {
            // Because the slope is taken as an absolute value, the angle is always between 0 and
            // pi/2, whichever way the segment runs.
            angle = Math.Atan((double)Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
        }

        int firstCount = (int)A_1.__nb17ef6d19c7a5b1ee83b907c();
        int secondCount = (int)A_1.__nf5ca38f748a1d6eaf726b8a4();
        SeriesRange range = A_1.__n4523540f1504cd17100c4835();

        bool extraTick;
        // When extraTick is true, divisions gets one added below. Otherwise a zero count from paf
        // is raised to 1, so the step division never divides by zero.
        if (A_1.__n5feceb66ffc86f38d952786c())
        {
            extraTick = true;
        }
        else
        {
            extraTick = model.__n624b60c58c9d8bfb6ff1886c();
        }

        int divisions;
        if (!extraTick)
        {
            divisions = paf(range, firstCount, secondCount, A_1.ahxw().__n9f14025af0065b30e47e23eb());
            if (divisions == 0)
            {
                divisions = 1;
            }
        }
        else
        {
            divisions = paf(range, firstCount, secondCount, A_1.ahxw().__n9f14025af0065b30e47e23eb()) + 1;
        }

        // With a negative model value, the offset is applied before any drawing and A_2 is
        // cleared. Only one run happens, at the shifted position, and the check at the end of the
        // loop then returns.
        if (model.__n5f9c4ab08cac7457e9111a30() < 0 && A_2 > 0)
        {
            corners[0].Y -= A_2;
            corners[1].Y -= A_2;
            A_2 = 0;
        }

        // The loop runs once per position: the first run at the current corners and, only if A_2
        // is still positive, a second run after the shift at the bottom.
        while (true)
        {
            PointF start;
            PointF end;
            float stepX;
            float stepY;
            float posX;
            float posY;

            // The threshold is pi/4 (45 degrees). Flatter segments get vertical strokes and
            // steeper ones get horizontal strokes, so ticks never lie almost along the axis line.
            if (angle <= 0.7853981633974483)
            {
                bool majorAbove = false;
                bool majorBelow = false;
                // The major mode picks the sides. Right draws on both sides. Left and Rotate90
                // draw on opposite single sides, and the sign of the model value swaps which side
                // that is. Flip draws nothing.
                switch (A_1.__n3fdba35f04dc8c462986c992())
                {
                    case LayoutMode.Right:
                        majorAbove = true;
                        majorBelow = true;
                        break;
                    case LayoutMode.Left:
                        if (model.__n5f9c4ab08cac7457e9111a30() < 0)
                        {
                            majorBelow = true;
                        }
                        else
                        {
                            majorAbove = true;
                        }
                        break;
                    case LayoutMode.Flip:
                        break;
                    case LayoutMode.Rotate90:
                        if (model.__n5f9c4ab08cac7457e9111a30() < 0)
                        {
                            majorAbove = true;
                        }
                        else
                        {
                            majorBelow = true;
                        }
                        break;
                }

                // When this flag is true, the walk starts at corners[1] and runs back to
                // corners[0], so ticks are laid out from the other end.
                if (A_1.__n2c624232cdd221771294dfbb())
                {
                    start = corners[1];
                    end = corners[0];
                }
                else
                {
                    start = corners[0];
                    end = corners[1];
                }
                // Example: start (0,100), end (200,100) and divisions 4 give stepX 50 and stepY 0.
                // With advance 1, strokes fall at X 0, 50, 100, 150 and 200, and 250 ends the
                // walk.
                stepX = (end.X - start.X) / divisions;
                stepY = (end.Y - start.Y) / divisions;
                posX = start.X;
                posY = start.Y;

                // The first two clauses accept posX between start and end in either direction. The
                // rounding clauses keep an endpoint whose float sum drifted past it, for example
                // posX 200.3 against end.X 200. Only X is tested here, while posY follows along
                // the slope.
                while ((start.X <= posX && posX <= end.X) || (start.X >= posX && posX >= end.X) || Math.Round((double)posX) == Math.Round((double)start.X) || Math.Round((double)posX) == Math.Round((double)end.X))
                {
                    if (majorAbove)
                    {
                        A_1.ahxy().__n5feceb66ffc86f38d952786c(posX, posY - majorLength, posX, posY);
                    }
                    if (majorBelow)
                    {
                        A_1.ahxy().__n5feceb66ffc86f38d952786c(posX, posY, posX, posY + majorLength);
                    }
                    // Each step moves by a multiple of the base step that paf and pag give. The
                    // major and minor passes differ only in the second and third arguments passed
                    // to pag.
                    int advance = paf(range, pag(A_1.__n4523540f1504cd17100c4835(), A_1.__ne629fa6598d732768f7c726b(), (int)A_1.__n8527a891e224136950ff32ca(), (int)A_1.__nf5ca38f748a1d6eaf726b8a4(), A_1.ahxw().__n9f14025af0065b30e47e23eb()), (int)A_1.__nf5ca38f748a1d6eaf726b8a4(), A_1.ahxw().__n9f14025af0065b30e47e23eb());
                    // A zero advance would leave posX unchanged and loop forever, so the pass
                    // stops.
                    if (advance == 0)
                        break;
                    posX += stepX * advance;
                    posY += stepY * advance;
                }

                // The minor pass uses the minor mode, with the same side rules as the major pass.
                bool minorAbove = false;
                bool minorBelow = false;
                switch (A_1.__n4523540f1504cd17100c4835())
                {
                    case LayoutMode.Right:
                        minorAbove = true;
                        minorBelow = true;
                        break;
                    case LayoutMode.Left:
                        if (model.__n5f9c4ab08cac7457e9111a30() < 0)
                        {
                            minorBelow = true;
                        }
                        else
                        {
                            minorAbove = true;
                        }
                        break;
                    case LayoutMode.Flip:
                        break;
                    case LayoutMode.Rotate90:
                        if (model.__n5f9c4ab08cac7457e9111a30() < 0)
                        {
                            minorAbove = true;
                        }
                        else
                        {
                            minorBelow = true;
                        }
                        break;
                }

                // The minor walk starts again from the same start point and step sizes, so minor
                // ticks share the major pass's direction and division spacing.
                posX = start.X;
                posY = start.Y;
                while ((start.X <= posX && posX <= end.X) || (start.X >= posX && posX >= end.X) || Math.Round((double)posX) == Math.Round((double)start.X) || Math.Round((double)posX) == Math.Round((double)end.X))
                {
                    if (minorAbove)
                    {
                        A_1.ahxy().__n5feceb66ffc86f38d952786c(posX, posY - minorLength, posX, posY);
                    }
                    if (minorBelow)
                    {
                        A_1.ahxy().__n5feceb66ffc86f38d952786c(posX, posY, posX, posY + minorLength);
                    }
                    int advance = paf(range, pag(A_1.__n4523540f1504cd17100c4835(), A_1.__n9400f1b21cb527d7fa3d3eab(), (int)A_1.__n4ec9599fc203d176a301536c(), (int)A_1.__nf5ca38f748a1d6eaf726b8a4(), A_1.ahxw().__n9f14025af0065b30e47e23eb()), (int)A_1.__nf5ca38f748a1d6eaf726b8a4(), A_1.ahxw().__n9f14025af0065b30e47e23eb());
                    if (advance == 0)
                        break;
                    posX += stepX * advance;
                    posY += stepY * advance;
                }
            }
            else
            {
                // Steep branch: strokes are horizontal, and the side rules depend on the range of
                // model.__n785f3ec7eb32f30b90cd0fcf() instead of a sign.
                bool majorRight = false;
                bool majorLeft = false;
                switch (A_1.__n3fdba35f04dc8c462986c992())
                {
                    case LayoutMode.Right:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case LayoutMode.Left:
                        // Left mode puts strokes on the right below 90 and from 225 up to but not
                        // including 270. It puts them on the left from 90 up to but not including
                        // 225, and from 270 up.
                        if (model.__n785f3ec7eb32f30b90cd0fcf() < 90)
                        {
                            majorRight = true;
                        }
                        else if (model.__n785f3ec7eb32f30b90cd0fcf() < 225)
                        {
                            majorLeft = true;
                        }
                        else if (model.__n785f3ec7eb32f30b90cd0fcf() >= 270)
                        {
                            majorLeft = true;
                        }
                        else
                        {
                            majorRight = true;
                        }
                        break;
                    case LayoutMode.Flip:
                        break;
                    // Rotate90 uses the same ranges as Left with the sides swapped.
                    case LayoutMode.Rotate90:
                        if (model.__n785f3ec7eb32f30b90cd0fcf() < 90)
                        {
                            majorLeft = true;
                        }
                        else if (model.__n785f3ec7eb32f30b90cd0fcf() < 225)
                        {
                            majorRight = true;
                        }
                        else if (model.__n785f3ec7eb32f30b90cd0fcf() >= 270)
                        {
                            majorRight = true;
                        }
                        else
                        {
                            majorLeft = true;
                        }
                        break;
                }

                if (A_1.__n2c624232cdd221771294dfbb())
                {
                    start = corners[1];
                    end = corners[0];
                }
                else
                {
                    start = corners[0];
                    end = corners[1];
                }
                stepX = (end.X - start.X) / divisions;
                stepY = (end.Y - start.Y) / divisions;
                posX = start.X;
                posY = start.Y;

                // Here the walk is bounded on Y rather than X, because a steep segment's Y range
                // is the wider one. Rounding keeps a drifted endpoint, as in the flat branch.
                while ((start.Y <= posY && posY <= end.Y) || (start.Y >= posY && posY >= end.Y) || Math.Round((double)posY) == Math.Round((double)start.Y) || Math.Round((double)posY) == Math.Round((double)end.Y))
                {
                    if (majorRight)
                    {
                        A_1.ahxy().__n5feceb66ffc86f38d952786c(posX, posY, posX + majorLength, posY);
                    }
                    if (majorLeft)
                    {
                        A_1.ahxy().__n5feceb66ffc86f38d952786c(posX - majorLength, posY, posX, posY);
                    }
                    int advance = paf(range, pag(A_1.__n4523540f1504cd17100c4835(), A_1.__ne629fa6598d732768f7c726b(), (int)A_1.__n8527a891e224136950ff32ca(), (int)A_1.__nf5ca38f748a1d6eaf726b8a4(), A_1.ahxw().__n9f14025af0065b30e47e23eb()), (int)A_1.__nf5ca38f748a1d6eaf726b8a4(), A_1.ahxw().__n9f14025af0065b30e47e23eb());
                    if (advance == 0)
                        break;
                    posX += stepX * advance;
                    posY += stepY * advance;
                }

                // The minor side rules repeat the major ranges, applied to the minor mode.
                bool minorRight = false;
                bool minorLeft = false;
                switch (A_1.__n4523540f1504cd17100c4835())
                {
                    case LayoutMode.Right:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case LayoutMode.Left:
                        if (model.__n785f3ec7eb32f30b90cd0fcf() < 90)
                        {
                            minorRight = true;
                        }
                        else if (model.__n785f3ec7eb32f30b90cd0fcf() < 225)
                        {
                            minorLeft = true;
                        }
                        else if (model.__n785f3ec7eb32f30b90cd0fcf() >= 270)
                        {
                            minorLeft = true;
                        }
                        else
                        {
                            minorRight = true;
                        }
                        break;
                    case LayoutMode.Flip:
                        break;
                    case LayoutMode.Rotate90:
                        if (model.__n785f3ec7eb32f30b90cd0fcf() < 90)
                        {
                            minorLeft = true;
                        }
                        else if (model.__n785f3ec7eb32f30b90cd0fcf() < 225)
                        {
                            minorRight = true;
                        }
                        else if (model.__n785f3ec7eb32f30b90cd0fcf() >= 270)
                        {
                            minorRight = true;
                        }
                        else
                        {
                            minorLeft = true;
                        }
                        break;
                }

                // The walk restarts from start so the minor pass covers the whole segment again.
                posX = start.X;
                posY = start.Y;
                while ((start.Y <= posY && posY <= end.Y) || (start.Y >= posY && posY >= end.Y) || Math.Round((double)posY) == Math.Round((double)start.Y) || Math.Round((double)posY) == Math.Round((double)end.Y))
                {
                    if (minorRight)
                    {
                        A_1.ahxy().__n5feceb66ffc86f38d952786c(posX, posY, posX + minorLength, posY);
                    }
                    if (minorLeft)
                    {
                        A_1.ahxy().__n5feceb66ffc86f38d952786c(posX - minorLength, posY, posX, posY);
                    }
                    // Read once per step, so pag and paf use the same flag.
                    bool reversed = A_1.ahxw().__n9f14025af0065b30e47e23eb();
                    int advance = paf(range, pag(A_1.__n4523540f1504cd17100c4835(), A_1.__n9400f1b21cb527d7fa3d3eab(), (int)A_1.__n4ec9599fc203d176a301536c(), (int)A_1.__nf5ca38f748a1d6eaf726b8a4(), reversed), (int)A_1.__nf5ca38f748a1d6eaf726b8a4(), reversed);
                    if (advance == 0)
                        break;
                    posX += stepX * advance;
                    posY += stepY * advance;
                }
            }

            // A zero or negative A_2 means no second run is needed, including after the early
            // shift above, which cleared it.
            if (A_2 <= 0)
            {
                return;
            }
            // Example: with A_2 of 5, corners at Y 100 are drawn first at 100 and then again at
            // 95.
            corners[0].Y -= A_2;
            corners[1].Y -= A_2;
            // Clearing A_2 makes the next check return, so the shifted run happens only once.
            A_2 = 0;
        }
    }
}
