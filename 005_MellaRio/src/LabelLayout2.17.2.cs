/*
 * Draws the major and minor tick marks along one axis of a chart. DrawStroke reads the axis ends
 * from ChartLabelLayout.ComputeLabelCorners and splits the segment between them into equal slots.
 * It then walks the slots twice, first for major marks and then for minor marks. The axis angle
 * decides whether marks are short vertical strokes on a near-horizontal axis or short horizontal
 * strokes on a steep one. A positive offset makes the whole pass run once more on corners shifted
 * up by that many pixels, or, for a negative model direction, run only at the shifted place.
 */
using System;
using System.Drawing;

internal partial struct LabelLayout2
{
    /// <summary>
    /// Draws nothing when both tick kinds are None, when the line format is hidden, or when the two
    /// axis corners coincide. Otherwise it draws through PenFactory.DrawLine with the axis line
    /// format, making at most two passes.
    /// </summary>
    private static void DrawStroke(RenderContext context, ValueRange range, int offset)
    {
        ChartModel2 model = range.GetModel();
        // Layout runs before the corners are read, because ComputeLabelCorners takes its positions
        // from the model's layout.
        model.EnsureLayout();

        if (range.GetMajorTickMark() == LabelPosition4.None && range.GetMinorTickMark() == LabelPosition4.None)
        {
            return;
        }
        if (!range.GetLineFormat().IsVisible())
        {
            return;
        }

        PointF[] corners = ChartLabelLayout.ComputeLabelCorners(model);
        // A zero-length axis would give zero steps, so every mark would land on the same point.
        if (corners[0] == corners[1])
        {
            return;
        }
        double slope;
        // A vertical axis would divide by zero in the arctangent, so it gets π/2 (90°) directly.
        if (corners[1].X == corners[0].X)
        {
            slope = Math.PI / 2.0;
        }
        else
        {
            // The absolute value keeps the angle between 0 and π/2 whichever way the axis runs.
            // For example, corners (0,0) and (100,10) give atan(0.1) ≈ 0.0997 rad.
            slope = Math.Atan(Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
        }
        // The example's 0.0997 rad becomes 5.7°, which rounds to 6.
        int angle = MathHelper2.RoundToInt(180d * slope / Math.PI);
        // An angle at or below the limit counts as horizontal. Marks then stick out along Y, and
        // the walk is bounded by X.
        bool horizontal = !(angle > MathHelper2.HorizontalAngleLimit);

        // Minimum and maximum are truncated to int before the slots between them are counted.
        int minimum = (int)range.GetMinimum();
        int maximum = (int)range.GetMaximum();
        ScaleInfo baseUnit = range.GetBaseUnit();
        // Either the axis's own setting or the model's cross-between flag selects the "between"
        // counting.
        bool between = range.IsForcedBetween() || model.IsCrossBetween();

        int count;
        if (between)
        {
            // In "between" mode there is one more slot than the base-unit count, so each step is
            // shorter.
            count = CountYearsBetween(baseUnit, minimum, maximum, range.GetModel().IsDateMode()) + 1;
        }
        else
        {
            count = CountYearsBetween(baseUnit, minimum, maximum, range.GetModel().IsDateMode());
            // Outside "between" mode the count is raised to at least 1. This keeps the step
            // division below from dividing by zero when minimum and maximum fall in the same unit.
            if (count == 0)
            {
                count = 1;
            }
        }

        // With a negative direction, the corners are moved up before the first pass and the offset
        // is cleared. The single pass then draws only at the shifted place.
        if (model.GetDirection() < 0 && offset > 0)
        {
            corners[0].Y -= offset;
            corners[1].Y -= offset;
            offset = 0;
        }

        // Runs at most twice. The offset is set to 0 before a second pass, so the check at the
        // bottom returns on the next round.
        while (true)
        {
            PointF start;
            PointF end;
            float stepX;
            float stepY;

            if (horizontal)
            {
                // "Before" draws toward smaller Y (upward) and "after" toward larger Y. A negative
                // direction swaps which side Inside and Outside use. Any other mark value leaves
                // both flags false, so the walk below draws nothing.
                bool majorBefore = false;
                bool majorAfter = false;
                switch (range.GetMajorTickMark())
                {
                    case LabelPosition4.Cross:
                        majorBefore = true;
                        majorAfter = true;
                        break;
                    case LabelPosition4.Inside:
                        if (model.GetDirection() < 0)
                            majorAfter = true;
                        else
                            majorBefore = true;
                        break;
                    case LabelPosition4.Outside:
                        if (model.GetDirection() < 0)
                            majorBefore = true;
                        else
                            majorAfter = true;
                        break;
                }

                // A reversed axis walks from the second corner to the first. Marks then start at
                // the other end, while the step length stays the same.
                if (range.IsReversed())
                {
                    start = corners[1];
                    end = corners[0];
                }
                else
                {
                    start = corners[0];
                    end = corners[1];
                }
                // Each step covers one slot. For example, X from 0 to 100 with count 4 gives stepX
                // = 25.
                stepX = (end.X - start.X) / count;
                stepY = (end.Y - start.Y) / count;

                float posX = start.X;
                float posY = start.Y;
                // The walk continues while posX lies between start and end in either order. The
                // rounded comparisons also keep a mark whose float position has drifted just past
                // an end. With stepX = 25 and units = 1, marks fall at 0, 25, 50, 75 and 100, and
                // 125 ends the walk.
                while ((start.X <= posX && posX <= end.X) || (start.X >= posX && posX >= end.X)
                    || Math.Round(posX) == Math.Round(start.X) || Math.Round(posX) == Math.Round(end.X))
                {
                    if (majorBefore)
                    {
                        PenFactory.DrawLine(context, posX, posY - range.GetMajorTickLength(), posX, posY, range.GetLineFormat());
                    }
                    if (majorAfter)
                    {
                        PenFactory.DrawLine(context, posX, posY, posX, posY + range.GetMajorTickLength(), range.GetLineFormat());
                    }
                    // Converts one major unit into a count of base-unit slots, and the position
                    // advances by that many steps. Because it is measured from the maximum, every
                    // step has the same length. If it returns zero, posX would never move, so the
                    // loop stops after the first mark.
                    int units = CountYearsBetween(baseUnit, AddDateUnits(range.GetBaseUnit(), range.GetMajorUnitScale(), (int)range.GetMajorUnit(), (int)range.GetMaximum(), range.GetModel().IsDateMode()), (int)range.GetMaximum(), range.GetModel().IsDateMode());
                    if (units == 0)
                    {
                        break;
                    }
                    posX += stepX * units;
                    posY += stepY * units;
                }

                // Same side rules as for major marks, applied to the minor mark setting.
                bool minorBefore = false;
                bool minorAfter = false;
                switch (range.GetMinorTickMark())
                {
                    case LabelPosition4.Cross:
                        minorBefore = true;
                        minorAfter = true;
                        break;
                    case LabelPosition4.Inside:
                        if (model.GetDirection() < 0)
                            minorAfter = true;
                        else
                            minorBefore = true;
                        break;
                    case LabelPosition4.Outside:
                        if (model.GetDirection() < 0)
                            minorBefore = true;
                        else
                            minorAfter = true;
                        break;
                }

                // Minor marks restart from the same start point. They step by the minor unit,
                // converted to slots the same way as the major unit.
                posX = start.X;
                posY = start.Y;
                while ((start.X <= posX && posX <= end.X) || (start.X >= posX && posX >= end.X)
                    || Math.Round(posX) == Math.Round(start.X) || Math.Round(posX) == Math.Round(end.X))
                {
                    if (minorBefore)
                    {
                        PenFactory.DrawLine(context, posX, posY - range.GetMinorTickLength(), posX, posY, range.GetLineFormat());
                    }
                    if (minorAfter)
                    {
                        PenFactory.DrawLine(context, posX, posY, posX, posY + range.GetMinorTickLength(), range.GetLineFormat());
                    }
                    int units = CountYearsBetween(baseUnit, AddDateUnits(range.GetBaseUnit(), range.GetMinorUnitScale(), (int)range.GetMinorUnit(), (int)range.GetMaximum(), range.GetModel().IsDateMode()), (int)range.GetMaximum(), range.GetModel().IsDateMode());
                    if (units == 0)
                    {
                        break;
                    }
                    posX += stepX * units;
                    posY += stepY * units;
                }
            }
            else
            {
                // On a steep axis, marks are horizontal strokes. The side depends on the model's
                // rotation angle in four bands: below 90, 90 to 224, 225 to 269, and 270 or more.
                bool majorRight = false;
                bool majorLeft = false;
                switch (range.GetMajorTickMark())
                {
                    case LabelPosition4.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case LabelPosition4.Inside:
                        // Inside puts marks on the right below 90 and in the 225–269 band, and on
                        // the left otherwise. Outside below is the mirror image.
                        if (model.GetRotationAngle() < 90)
                            majorRight = true;
                        else if (model.GetRotationAngle() < 225)
                            majorLeft = true;
                        else if (model.GetRotationAngle() >= 270)
                            majorLeft = true;
                        else
                            majorRight = true;
                        break;
                    case LabelPosition4.Outside:
                        if (model.GetRotationAngle() < 90)
                            majorLeft = true;
                        else if (model.GetRotationAngle() < 225)
                            majorRight = true;
                        else if (model.GetRotationAngle() >= 270)
                            majorRight = true;
                        else
                            majorLeft = true;
                        break;
                }

                if (range.IsReversed())
                {
                    start = corners[1];
                    end = corners[0];
                }
                else
                {
                    start = corners[0];
                    end = corners[1];
                }
                stepX = (end.X - start.X) / count;
                stepY = (end.Y - start.Y) / count;

                float posX = start.X;
                float posY = start.Y;
                // Here the walk is bounded by Y instead of X, because Y is the coordinate that
                // changes along a steep axis.
                while ((start.Y <= posY && posY <= end.Y) || (start.Y >= posY && posY >= end.Y)
                    || Math.Round(posY) == Math.Round(start.Y) || Math.Round(posY) == Math.Round(end.Y))
                {
                    if (majorRight)
                    {
                        PenFactory.DrawLine(context, posX, posY, posX + range.GetMajorTickLength(), posY, range.GetLineFormat());
                    }
                    if (majorLeft)
                    {
                        PenFactory.DrawLine(context, posX - range.GetMajorTickLength(), posY, posX, posY, range.GetLineFormat());
                    }
                    int units = CountYearsBetween(baseUnit, AddDateUnits(range.GetBaseUnit(), range.GetMajorUnitScale(), (int)range.GetMajorUnit(), (int)range.GetMaximum(), range.GetModel().IsDateMode()), (int)range.GetMaximum(), range.GetModel().IsDateMode());
                    if (units == 0)
                    {
                        break;
                    }
                    posX += stepX * units;
                    posY += stepY * units;
                }

                // Minor marks on a steep axis use the same rotation bands as the major marks
                // above.
                bool minorRight = false;
                bool minorLeft = false;
                switch (range.GetMinorTickMark())
                {
                    case LabelPosition4.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case LabelPosition4.Inside:
                        if (model.GetRotationAngle() < 90)
                            minorRight = true;
                        else if (model.GetRotationAngle() < 225)
                            minorLeft = true;
                        else if (model.GetRotationAngle() >= 270)
                            minorLeft = true;
                        else
                            minorRight = true;
                        break;
                    case LabelPosition4.Outside:
                        if (model.GetRotationAngle() < 90)
                            minorLeft = true;
                        else if (model.GetRotationAngle() < 225)
                            minorRight = true;
                        else if (model.GetRotationAngle() >= 270)
                            minorRight = true;
                        else
                            minorLeft = true;
                        break;
                }

                posX = start.X;
                posY = start.Y;
                while ((start.Y <= posY && posY <= end.Y) || (start.Y >= posY && posY >= end.Y)
                    || Math.Round(posY) == Math.Round(start.Y) || Math.Round(posY) == Math.Round(end.Y))
                {
                    if (minorRight)
                    {
                        PenFactory.DrawLine(context, posX, posY, posX + range.GetMinorTickLength(), posY, range.GetLineFormat());
                    }
                    if (minorLeft)
                    {
                        PenFactory.DrawLine(context, posX - range.GetMinorTickLength(), posY, posX, posY, range.GetLineFormat());
                    }
                    // The date-mode flag is read once here and passed to both calls.
                    bool dateMode = range.GetModel().IsDateMode();
                    int units = CountYearsBetween(baseUnit, AddDateUnits(range.GetBaseUnit(), range.GetMinorUnitScale(), (int)range.GetMinorUnit(), (int)range.GetMaximum(), dateMode), (int)range.GetMaximum(), dateMode);
                    if (units == 0)
                    {
                        break;
                    }
                    posX += stepX * units;
                    posY += stepY * units;
                }
            }

            // With no offset left, drawing is finished after this pass.
            if (offset <= 0)
            {
                return;
            }
            // Both corners move up by the offset, so the second pass repeats every mark that many
            // pixels higher.
            corners[0].Y -= offset;
            corners[1].Y -= offset;
            offset = 0;
        }
    }
}
