/*
 * Draws the major and minor tick strokes along an axis line. DrawStroke takes the axis end points
 * from GeometryHelper2.avic and measures the line's slope. A line at or below 45 degrees gets
 * vertical strokes above or below it, and a steeper line gets horizontal strokes to its right or
 * left. The major and minor tick kinds choose the sides, and each set of ticks is stepped from one
 * end point toward the other. FacesRight picks the side from the model's rotation, IsWithin
 * decides whether a tick position is still on the line, and an optional second pass repeats the
 * drawing shifted upward by A_2.
 */
using System;
using System.Linq;
using System.Drawing;

internal partial struct ChartLabelLayout
{
    private static void DrawStroke(RenderContext3 A_0, AxisScale2 A_1, int A_2)
    {
        ChartModel model = A_1.ahxq();
        model.aghe();
        // Nothing is drawn when both the major and the minor tick kind are None.
        if (A_1.__n3fdba35f04dc8c462986c992() == FillKind3.None && A_1.__n4523540f1504cd17100c4835() == FillKind3.None)
        {
            return;
        }
        // Drawing also stops here unless A_1.ahxs().tcy() returns true; every stroke below goes
        // through A_1.ahxs().
        if (!A_1.ahxs().tcy())
        {
            return;
        }
        // Both lengths come from the same Size value, through pac for the major ticks and pad for
        // the minor ticks.
        float majorLength = pac(A_1.ahxw().__n5feceb66ffc86f38d952786c().Size);
        float minorLength = pad(A_1.ahxw().__n5feceb66ffc86f38d952786c().Size);
        PointF[] points = GeometryHelper2.avic(model);
        // The angle is the absolute slope of the line, from 0 to PI/2. For example, points (0,0)
        // and (100,50) give Atan(0.5), about 0.46, which is at or below PI/4, so the line takes
        // vertical strokes.
        double angle;
        if (points[1].X == points[0].X)
        {
            // A vertical line would divide by zero in Atan's argument, so its angle is set
            // directly.
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }
        int majorUnit = (int)A_1.__nb17ef6d19c7a5b1ee83b907c();
        int baseUnit = (int)A_1.__nf5ca38f748a1d6eaf726b8a4();
        PairedIndex pairedIndex = A_1.__n4523540f1504cd17100c4835();
        bool countBoundary = A_1.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c();
        int count;
        // Count is the number of equal parts the line is split into for stepping. The boundary
        // case adds one part, and the other case is kept at least 1 so the divisions that compute
        // the step never divide by zero.
        if (countBoundary)
        {
            count = pac(pairedIndex, majorUnit, baseUnit, A_1.ahxq().__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            count = pac(pairedIndex, majorUnit, baseUnit, A_1.ahxq().__n9f14025af0065b30e47e23eb());
            if (count == 0)
            {
                count = 1;
            }
        }
        // With a negative model value, a positive shift is applied before the first pass and A_2
        // is cleared, so the line is drawn once, already shifted. Otherwise the shift waits until
        // after the first pass.
        if (model.__n5f9c4ab08cac7457e9111a30() < 0 && A_2 > 0)
        {
            points[0].Y -= A_2;
            points[1].Y -= A_2;
            A_2 = 0;
        }
        // Runs at most twice: once on the current points, then once more shifted up by A_2 if A_2
        // is still positive.
        while (true)
        {
            PointF start;
            PointF end;
            if (angle <= Math.PI / 4)
            {
                bool majorAbove = false;
                bool majorBelow = false;
                // Cross puts ticks on both sides. Inside and Outside choose opposite sides, and
                // the sign of the model value swaps them. Any other kind leaves both flags false,
                // so the loop below only advances without drawing.
                switch (A_1.__n3fdba35f04dc8c462986c992())
                {
                    case FillKind3.Cross:
                        majorAbove = true;
                        majorBelow = true;
                        break;
                    case FillKind3.Inside:
                        if (model.__n5f9c4ab08cac7457e9111a30() < 0)
                        {
                            majorBelow = true;
                        }
                        else
                        {
                            majorAbove = true;
                        }
                        break;
                    case FillKind3.Outside:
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
                // When this flag is set, start and end are swapped, so the ticks are stepped from
                // the second point back to the first.
                if (A_1.__n2c624232cdd221771294dfbb())
                {
                    start = points[1];
                    end = points[0];
                }
                else
                {
                    start = points[0];
                    end = points[1];
                }
                // One unit of travel along the line. For example, X from 0 to 100 with count 4
                // gives stepX 25, and a returned step of 2 places ticks at 0, 50 and 100.
                float stepX = (end.X - start.X) / count;
                float stepY = (end.Y - start.Y) / count;
                float tickX = start.X;
                float tickY = start.Y;
                // On a nearly horizontal line, X is the coordinate that changes enough to show
                // whether the end has been reached.
                while (IsWithin(tickX, start.X, end.X))
                {
                    if (majorAbove)
                    {
                        // A stroke above ends at the line and reaches toward smaller Y; a stroke
                        // below starts at the line and reaches toward larger Y.
                        A_1.ahxs().__n5feceb66ffc86f38d952786c(tickX, tickY - majorLength, tickX, tickY);
                    }
                    if (majorBelow)
                    {
                        A_1.ahxs().__n5feceb66ffc86f38d952786c(tickX, tickY, tickX, tickY + majorLength);
                    }
                    // The value is how many units to advance. Zero stops the loop, because the
                    // position would otherwise never change and the loop would not end.
                    float majorStep = pac(pairedIndex, pad(A_1.__n4523540f1504cd17100c4835(), A_1.__ne629fa6598d732768f7c726b(), (int)A_1.__n8527a891e224136950ff32ca(), (int)A_1.__nf5ca38f748a1d6eaf726b8a4(), A_1.ahxq().__n9f14025af0065b30e47e23eb()), (int)A_1.__nf5ca38f748a1d6eaf726b8a4(), A_1.ahxq().__n9f14025af0065b30e47e23eb());
                    if (majorStep == 0)
                        break;
                    tickX += stepX * majorStep;
                    tickY += stepY * majorStep;
                }
                bool minorAbove = false;
                bool minorBelow = false;
                switch (A_1.__n4523540f1504cd17100c4835())
                {
                    case FillKind3.Cross:
                        minorAbove = true;
                        minorBelow = true;
                        break;
                    case FillKind3.Inside:
                        if (model.__n5f9c4ab08cac7457e9111a30() < 0)
                        {
                            minorBelow = true;
                        }
                        else
                        {
                            minorAbove = true;
                        }
                        break;
                    case FillKind3.Outside:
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
                // The minor pass walks the same line again from the start, with the same unit
                // step.
                tickX = start.X;
                tickY = start.Y;
                while (IsWithin(tickX, start.X, end.X))
                {
                    if (minorAbove)
                    {
                        A_1.ahxs().__n5feceb66ffc86f38d952786c(tickX, tickY - minorLength, tickX, tickY);
                    }
                    if (minorBelow)
                    {
                        A_1.ahxs().__n5feceb66ffc86f38d952786c(tickX, tickY, tickX, tickY + minorLength);
                    }
                    // Same stepping as the major pass, but pad gets the
                    // __n9400f1b21cb527d7fa3d3eab and __n4ec9599fc203d176a301536c values instead
                    // of the major ones.
                    float minorStep = pac(pairedIndex, pad(A_1.__n4523540f1504cd17100c4835(), A_1.__n9400f1b21cb527d7fa3d3eab(), (int)A_1.__n4ec9599fc203d176a301536c(), (int)A_1.__nf5ca38f748a1d6eaf726b8a4(), A_1.ahxq().__n9f14025af0065b30e47e23eb()), (int)A_1.__nf5ca38f748a1d6eaf726b8a4(), A_1.ahxq().__n9f14025af0065b30e47e23eb());
                    if (minorStep == 0)
                        break;
                    tickX += stepX * minorStep;
                    tickY += stepY * minorStep;
                }
            }
            else
            {
                // For a steep line the strokes are horizontal, and the side comes from FacesRight
                // rather than from the sign of the model value.
                bool majorRight = false;
                bool majorLeft = false;
                switch (A_1.__n3fdba35f04dc8c462986c992())
                {
                    case FillKind3.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case FillKind3.Inside:
                        if (FacesRight(model))
                        {
                            majorRight = true;
                        }
                        else
                        {
                            majorLeft = true;
                        }
                        break;
                    case FillKind3.Outside:
                        if (FacesRight(model))
                        {
                            majorLeft = true;
                        }
                        else
                        {
                            majorRight = true;
                        }
                        break;
                }
                if (A_1.__n2c624232cdd221771294dfbb())
                {
                    start = points[1];
                    end = points[0];
                }
                else
                {
                    start = points[0];
                    end = points[1];
                }
                float stepX = (end.X - start.X) / count;
                float stepY = (end.Y - start.Y) / count;
                float tickX = start.X;
                float tickY = start.Y;
                // On a steep line, Y is the coordinate that moves enough to test against the end
                // point.
                while (IsWithin(tickY, start.Y, end.Y))
                {
                    if (majorRight)
                    {
                        A_1.ahxs().__n5feceb66ffc86f38d952786c(tickX, tickY, tickX + majorLength, tickY);
                    }
                    if (majorLeft)
                    {
                        A_1.ahxs().__n5feceb66ffc86f38d952786c(tickX - majorLength, tickY, tickX, tickY);
                    }
                    // Zero ends the loop here too, for the same reason as on the nearly horizontal
                    // branch.
                    float majorStep = pac(pairedIndex, pad(A_1.__n4523540f1504cd17100c4835(), A_1.__ne629fa6598d732768f7c726b(), (int)A_1.__n8527a891e224136950ff32ca(), (int)A_1.__nf5ca38f748a1d6eaf726b8a4(), A_1.ahxq().__n9f14025af0065b30e47e23eb()), (int)A_1.__nf5ca38f748a1d6eaf726b8a4(), A_1.ahxq().__n9f14025af0065b30e47e23eb());
                    if (majorStep == 0)
                        break;
                    tickX += stepX * majorStep;
                    tickY += stepY * majorStep;
                }
                bool minorRight = false;
                bool minorLeft = false;
                switch (A_1.__n4523540f1504cd17100c4835())
                {
                    case FillKind3.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case FillKind3.Inside:
                        if (FacesRight(model))
                        {
                            minorRight = true;
                        }
                        else
                        {
                            minorLeft = true;
                        }
                        break;
                    case FillKind3.Outside:
                        if (FacesRight(model))
                        {
                            minorLeft = true;
                        }
                        else
                        {
                            minorRight = true;
                        }
                        break;
                }
                tickX = start.X;
                tickY = start.Y;
                while (IsWithin(tickY, start.Y, end.Y))
                {
                    if (minorRight)
                    {
                        // A right stroke starts at the line and extends toward larger X; a left
                        // stroke ends at the line.
                        A_1.ahxs().__n5feceb66ffc86f38d952786c(tickX, tickY, tickX + minorLength, tickY);
                    }
                    if (minorLeft)
                    {
                        A_1.ahxs().__n5feceb66ffc86f38d952786c(tickX - minorLength, tickY, tickX, tickY);
                    }
                    bool flag = A_1.ahxq().__n9f14025af0065b30e47e23eb();
                    float minorStep = pac(pairedIndex, pad(A_1.__n4523540f1504cd17100c4835(), A_1.__n9400f1b21cb527d7fa3d3eab(), (int)A_1.__n4ec9599fc203d176a301536c(), (int)A_1.__nf5ca38f748a1d6eaf726b8a4(), flag), (int)A_1.__nf5ca38f748a1d6eaf726b8a4(), flag);
                    if (minorStep == 0)
                        break;
                    tickX += stepX * minorStep;
                    tickY += stepY * minorStep;
                }
            }
            // A_2 is cleared once the shift is applied, so the next iteration is always the last.
            if (A_2 <= 0)
            {
                return;
            }
            points[0].Y -= A_2;
            points[1].Y -= A_2;
            A_2 = 0;
        }
    }

    /// <summary>
    /// Returns true for a rotation below 90 or from 225 up to but not including 270. For example,
    /// 240 gives true, while 180 and 300 give false.
    /// </summary>
    private static bool FacesRight(ChartModel model)
    {
        int rotation = model.__n785f3ec7eb32f30b90cd0fcf();
        return rotation < 90 || (rotation >= 225 && rotation < 270);
    }

    /// <summary>
    /// Accepts a value between the two ends inclusive, in either order, or one that rounds to the
    /// same whole number as either end. Float error builds up as the steps are added, so this
    /// tolerance still lets the last tick near the end point be drawn; for example, 99.9999 against
    /// an end of 100 passes because both round to 100.
    /// </summary>
    private static bool IsWithin(float value, float from, float to)
    {
        return (from <= value && value <= to)
            || (from >= value && value >= to)
            || Math.Round((double)value) == Math.Round((double)from)
            || Math.Round((double)value) == Math.Round((double)to);
    }
}
