/*
 * Builds the outline of a rounded-rectangle callout with a pointed tail, and places its text so it
 * moves with the body. CreatePath and DrawShape both read two adjustment values from
 * Element.Controller.Adjustments and turn them into a tip offset. They convert that offset into a
 * direction angle and pick one of eight angle ranges, split at multiples of 90 degrees and at the
 * rectangle's diagonals. CreatePath uses the range to choose which half-edge the tail leaves from
 * and whether the body is shifted. DrawShape repeats the same calculation on the element's own
 * size so the text rectangle gets the same shift, so the two copies must change together.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CalloutShape3 : ShapeBase2
{
    internal CalloutShape3(IGraphicsCanvas canvas, float originX, float originY, DiagramElement element)
        : base(canvas, originX, originY, element)
    {
    }

    /// <summary>
    /// Arctangent converted from radians to degrees, so results lie between -90 and 90. An infinite
    /// argument, such as a positive value divided by zero, gives exactly 90.
    /// </summary>
    private static float AtanDegrees(double value)
    {
        return (float)(Math.Atan(value) * 180d / Math.PI);
    }

    /// <summary>
    /// Traces the body clockwise from the top-left corner as four 90-degree arcs, which
    /// GraphicsPath joins with straight edges. The two tail lines are spliced in between the arcs
    /// bounding the edge the tail leaves from. The figure is closed once at the end and the new
    /// path is returned to the caller.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        float tipX = 0f;
        float tipY = 0f;
        PointF[] points = new PointF[7];
        // The corner diameter is 30% of the shorter side: a 100 by 50 bounds gives 2 × 50 × 0.15 =
        // 15.
        float diameter = 2f * Math.Min(bounds.Width, bounds.Height) * 0.15f;
        // Defaults kept when no parameter carries the matching id; the empty-list branch sets the
        // same pair again.
        float adjustX = 1111f;
        float adjustY = 26041f;
        ArrayList adjustments = Element.Controller.Adjustments;

        if (adjustments.Count > 0)
        {
            // Each match overwrites the previous one, so with duplicate ids the last one in the
            // list wins.
            foreach (ShapeParameter parameter in adjustments)
            {
                if (parameter.GetId() == 327)
                {
                    adjustX = Convert.ToSingle(parameter.GetValue());
                }
                if (parameter.GetId() == 328)
                {
                    adjustY = Convert.ToSingle(parameter.GetValue());
                }
            }
            // The tip offset is the adjustment as a fraction of GeometrySize, scaled to the
            // bounds. Abs keeps it non-negative, so from here on only the signs of adjustX and
            // adjustY tell which side of the body the tip is on.
            tipX = Math.Abs(bounds.Width * (adjustX / GeometrySize));
            tipY = Math.Abs(bounds.Height * (adjustY / GeometrySize));
            // With both adjustments positive and the tip inside or on the bounds, the result is a
            // plain rounded rectangle with no tail, returned early. If neither id was found, the
            // defaults still reach this test, scaled by GeometrySize rather than by the fixed
            // fractions of the empty-list branch.
            if (adjustX > 0f && adjustY > 0f && tipX <= bounds.Width && tipY <= bounds.Height)
            {
                RectangleF roundCorner = new RectangleF(bounds.Location, new SizeF(diameter, diameter));
                path.AddArc(roundCorner, 180f, 90f);
                roundCorner.X = bounds.Right - diameter;
                path.AddArc(roundCorner, 270f, 90f);
                roundCorner.Y = bounds.Bottom - diameter;
                path.AddArc(roundCorner, 0f, 90f);
                roundCorner.X = bounds.Left;
                path.AddArc(roundCorner, 90f, 90f);
                path.CloseFigure();
                return path;
            }
        }
        else
        {
            adjustX = 1111f;
            adjustY = 26041f;
            // Fixed fractions put the tip just right of the left edge and below the bottom. For
            // 100 by 50, the tip sits at about (5.14, 60.28) from the top-left corner.
            tipX = bounds.Width * 0.05143518518518519f;
            tipY = bounds.Height * 1.2056018518518519f;
        }

        // Angle of the diagonal measured from the vertical, so 90 minus it is the angle from the
        // horizontal to the bottom-right corner. For 100 by 50 this is atan(2) ≈ 63.4 degrees.
        float diagonalAngle = AtanDegrees(bounds.Width / bounds.Height);
        // Direction of the tip in degrees. Because y grows downward, 90 points down, 180 left and
        // 270 up.
        float tipAngle = 0f;
        if (adjustX > 0f && adjustY > 0f)
        {
            // Tip below the body and left of centre. Tracing 100 by 50 with the defaults: (50 -
            // 5.14) / (60.28 - 25) ≈ 1.27 and atan ≈ 51.8, so tipAngle ≈ 141.8. That falls in the
            // 90 to 153.4 range and puts the tail on the bottom edge.
            if (tipX < bounds.Width / 2f && tipY > bounds.Height)
            {
                tipAngle = 90f + AtanDegrees((bounds.Width / 2f - tipX) / (tipY - bounds.Height / 2f));
            }
            else if (tipX > bounds.Width && tipY < bounds.Height / 2f)
            {
                tipAngle = 360f - AtanDegrees((bounds.Height / 2f - tipY) / (tipX - bounds.Width / 2f));
            }
            else
            {
                // Here the angle is taken from the top-left corner rather than the centre. A zero
                // tipX gives exactly 90, a boundary that matches no range below.
                tipAngle = AtanDegrees(tipY / tipX);
            }
        }
        else if (adjustX < 0f && adjustY > 0f)
        {
            // A negative horizontal adjustment puts the tip left of the body, so its horizontal
            // distance from the centre is width/2 + tipX.
            if (tipY > bounds.Height / 2f)
            {
                tipAngle = 90f + AtanDegrees((bounds.Width / 2f + tipX) / (tipY - bounds.Height / 2f));
            }
            else
            {
                tipAngle = 180f + AtanDegrees((bounds.Height / 2f - tipY) / (tipX + bounds.Width / 2f));
            }
        }
        else if (adjustX < 0f && adjustY < 0f)
        {
            // Tip above and to the left of the body, giving an angle between 180 and 270.
            tipAngle = 180f + AtanDegrees((bounds.Height / 2f + tipY) / (tipX + bounds.Width / 2f));
        }
        else if (tipX > bounds.Width / 2f)
        {
            // Every remaining sign combination, including either adjustment being zero, is treated
            // as a tip above the body. Right of centre gives an angle below 360, otherwise it
            // falls between 180 and 270.
            tipAngle = 360f - AtanDegrees((bounds.Height / 2f + tipY) / (tipX - bounds.Width / 2f));
        }
        else
        {
            tipAngle = 180f + AtanDegrees((bounds.Height / 2f + tipY) / (bounds.Width / 2f - tipX));
        }

        // The ranges below use strict comparisons except at 270, which the top-left range takes,
        // so an angle equal to a boundary such as 90 or the diagonal angle matches no range and
        // the figure is only closed, with no arcs.
        RectangleF corner = new RectangleF(bounds.Location, new SizeF(diameter, diameter));
        // Lower half of the right edge: the tail sits between the top-right and bottom-right arcs
        // and leaves the edge at 58% and 83% of the height.
        if (tipAngle > 0f && tipAngle < 90f - diagonalAngle)
        {
            points[0] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.58f);
            points[1] = new PointF(bounds.X + tipX, bounds.Y + tipY);
            points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.83f);
            path.AddArc(corner, 180f, 90f);
            corner.X = bounds.Right - diameter;
            path.AddArc(corner, 270f, 90f);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            corner.Y = bounds.Bottom - diameter;
            path.AddArc(corner, 0f, 90f);
            corner.X = bounds.Left;
            path.AddArc(corner, 90f, 90f);
        }
        else if (tipAngle > 90f - diagonalAngle && tipAngle < 90f)
        {
            // Right half of the bottom edge: the tail sits between the bottom-right and
            // bottom-left arcs, from 83% back to 58% of the width, so the outline keeps running
            // right to left.
            points[0] = new PointF(bounds.X + bounds.Width * 0.83f, bounds.Y + bounds.Height);
            points[1] = new PointF(bounds.X + tipX, bounds.Y + tipY);
            points[2] = new PointF(bounds.X + bounds.Width * 0.58f, bounds.Y + bounds.Height);
            path.AddArc(corner, 180f, 90f);
            corner.X = bounds.Right - diameter;
            path.AddArc(corner, 270f, 90f);
            corner.Y = bounds.Bottom - diameter;
            path.AddArc(corner, 0f, 90f);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            corner.X = bounds.Left;
            path.AddArc(corner, 90f, 90f);
        }
        else if (tipAngle > 90f && tipAngle < 90f + diagonalAngle)
        {
            // With a negative horizontal adjustment, the whole body moves right by tipX and the
            // tip is pinned on the left edge of the bounds. Every arc X and both tail bases carry
            // the same shift.
            if (adjustX < 0f)
            {
                float shiftX = tipX;
                points[0] = new PointF(shiftX + 0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[1] = new PointF(bounds.X, tipY + bounds.Y);
                points[2] = new PointF(shiftX + 0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                corner.X += shiftX;
                path.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - diameter + shiftX;
                path.AddArc(corner, 270f, 90f);
                corner.Y = bounds.Bottom - diameter;
                path.AddArc(corner, 0f, 90f);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                corner.X = bounds.Left + shiftX;
                path.AddArc(corner, 90f, 90f);
            }
            else
            {
                // Otherwise the body stays in place and the tail leaves the bottom edge between
                // 42% and 17% of the width.
                points[0] = new PointF(0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[1] = new PointF(bounds.X + tipX, tipY + bounds.Y);
                points[2] = new PointF(0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                path.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - diameter;
                path.AddArc(corner, 270f, 90f);
                corner.Y = bounds.Bottom - diameter;
                path.AddArc(corner, 0f, 90f);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                corner.X = bounds.Left;
                path.AddArc(corner, 90f, 90f);
            }
        }
        else if (tipAngle > 90f + diagonalAngle && tipAngle < 180f)
        {
            // Lower half of the left edge. In this range the body always moves right by tipX and
            // the tip is pinned at bounds.X, between 83% and 58% of the height. The tail is added
            // after the last arc, so closing the figure finishes the left edge.
            float shiftX = tipX;
            points[0] = new PointF(shiftX + bounds.X, bounds.Height * 0.83f + bounds.Y);
            points[1] = new PointF(bounds.X, tipY + bounds.Y);
            points[2] = new PointF(shiftX + bounds.X, bounds.Height * 0.58f + bounds.Y);
            corner.X += shiftX;
            path.AddArc(corner, 180f, 90f);
            corner.X = bounds.Right - diameter + shiftX;
            path.AddArc(corner, 270f, 90f);
            corner.Y = bounds.Bottom - diameter;
            path.AddArc(corner, 0f, 90f);
            corner.X = bounds.Left + shiftX;
            path.AddArc(corner, 90f, 90f);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
        }
        else if (tipAngle > 180f && tipAngle < 180f + (90f - diagonalAngle))
        {
            // A negative vertical adjustment means the tip is above, so the body moves down by
            // tipY as well as right by tipX. The tip is then pinned at the top-left corner of the
            // bounds.
            if (adjustY < 0f)
            {
                float shiftX = tipX;
                float shiftY = tipY;
                points[0] = new PointF(shiftX + bounds.X, bounds.Height * 0.42f + shiftY + bounds.Y);
                points[1] = new PointF(bounds.X, bounds.Y);
                points[2] = new PointF(shiftX + bounds.X, bounds.Height * 0.17f + shiftY + bounds.Y);
                corner.X += shiftX;
                corner.Y += shiftY;
                path.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - diameter + shiftX;
                path.AddArc(corner, 270f, 90f);
                corner.Y = bounds.Bottom - diameter + shiftY;
                path.AddArc(corner, 0f, 90f);
                corner.X = bounds.Left + shiftX;
                path.AddArc(corner, 90f, 90f);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
            }
            else
            {
                // Otherwise only the rightward shift applies, and the tip keeps its own height.
                float shiftX = tipX;
                points[0] = new PointF(shiftX + bounds.X, bounds.Height * 0.42f + bounds.Y);
                points[1] = new PointF(bounds.X, tipY + bounds.Y);
                points[2] = new PointF(shiftX + bounds.X, bounds.Height * 0.17f + bounds.Y);
                corner.X += shiftX;
                path.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - diameter + shiftX;
                path.AddArc(corner, 270f, 90f);
                corner.Y = bounds.Bottom - diameter;
                path.AddArc(corner, 0f, 90f);
                corner.X = bounds.Left + shiftX;
                path.AddArc(corner, 90f, 90f);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
            }
        }
        else if (tipAngle > 180f + (90f - diagonalAngle) && tipAngle <= 270f)
        {
            // Left half of the top edge: the tail follows the top-left arc, from 17% to 42% of the
            // width. A negative horizontal adjustment shifts the body right and down and pins the
            // tip at the bounds' top-left corner.
            if (adjustX < 0f)
            {
                float shiftX = tipX;
                float shiftY = tipY;
                points[0] = new PointF(shiftX + 0.17f * bounds.Width + bounds.X, shiftY + bounds.Y);
                points[1] = new PointF(bounds.X, bounds.Y);
                points[2] = new PointF(shiftX + 0.42f * bounds.Width + bounds.X, shiftY + bounds.Y);
                corner.X += shiftX;
                corner.Y += shiftY;
                path.AddArc(corner, 180f, 90f);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                corner.X = bounds.Right - diameter + shiftX;
                path.AddArc(corner, 270f, 90f);
                corner.Y = bounds.Bottom - diameter + shiftY;
                path.AddArc(corner, 0f, 90f);
                corner.X = bounds.Left + shiftX;
                path.AddArc(corner, 90f, 90f);
            }
            else
            {
                // Otherwise only the downward shift applies, and the tip keeps its horizontal
                // offset on the top edge of the bounds.
                float shiftY = tipY;
                points[0] = new PointF(bounds.Width * 0.17f + bounds.X, shiftY + bounds.Y);
                points[1] = new PointF(bounds.X + tipX, bounds.Y);
                points[2] = new PointF(0.42f * bounds.Width + bounds.X, shiftY + bounds.Y);
                corner.Y += shiftY;
                path.AddArc(corner, 180f, 90f);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                corner.X = bounds.Right - diameter;
                path.AddArc(corner, 270f, 90f);
                corner.Y = bounds.Bottom - diameter + shiftY;
                path.AddArc(corner, 0f, 90f);
                corner.X = bounds.Left;
                path.AddArc(corner, 90f, 90f);
            }
        }
        else if (tipAngle > 270f && tipAngle < 270f + diagonalAngle)
        {
            // Right half of the top edge: same downward shift, with the tail between 58% and 83%
            // of the width.
            float shiftY = tipY;
            points[0] = new PointF(0.58f * bounds.Width + bounds.X, shiftY + bounds.Y);
            points[1] = new PointF(bounds.X + tipX, bounds.Y);
            points[2] = new PointF(0.83f * bounds.Width + bounds.X, shiftY + bounds.Y);
            corner.Y += shiftY;
            path.AddArc(corner, 180f, 90f);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            corner.X = bounds.Right - diameter;
            path.AddArc(corner, 270f, 90f);
            corner.Y = bounds.Bottom - diameter + shiftY;
            path.AddArc(corner, 0f, 90f);
            corner.X = bounds.Left;
            path.AddArc(corner, 90f, 90f);
        }
        else if (tipAngle > 270f + diagonalAngle && tipAngle < 360f)
        {
            // Upper half of the right edge. A negative vertical adjustment moves the body down and
            // pins the tip on the top edge of the bounds, with the tail between 17% and 42% of the
            // height.
            if (adjustY < 0f)
            {
                float shiftY = tipY;
                points[0] = new PointF(bounds.Width + bounds.X, shiftY + bounds.Height * 0.17f + bounds.Y);
                points[1] = new PointF(bounds.X + tipX, bounds.Y);
                points[2] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + shiftY + bounds.Y);
                corner.Y += shiftY;
                path.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - diameter;
                path.AddArc(corner, 270f, 90f);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                corner.Y = bounds.Bottom - diameter + shiftY;
                path.AddArc(corner, 0f, 90f);
                corner.X = bounds.Left;
                path.AddArc(corner, 90f, 90f);
            }
            else
            {
                // Otherwise nothing shifts, and the tip is drawn at its own offset from the
                // top-left corner.
                points[0] = new PointF(bounds.Width + bounds.X, bounds.Height * 0.17f + bounds.Y);
                points[1] = new PointF(bounds.X + tipX, bounds.Y + tipY);
                points[2] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + bounds.Y);
                path.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - diameter;
                path.AddArc(corner, 270f, 90f);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                corner.Y = bounds.Bottom - diameter;
                path.AddArc(corner, 0f, 90f);
                corner.X = bounds.Left;
                path.AddArc(corner, 90f, 90f);
            }
        }
        // Closing joins the last arc or tail line back to the start of the first arc.
        path.CloseFigure();
        return path;
    }

    /// <summary>
    /// Draws only the title. It repeats the tip-angle selection on the element's own width and
    /// height and moves the text rectangle by the same tipX/tipY shift the body gets. It then
    /// insets and indents the rectangle before passing it to DrawingHelper.DrawText.
    /// </summary>
    internal override void DrawShape()
    {
        // Clears any clip so the text is not cut to a region left on the canvas.
        Canvas.ResetClip();
        float tipX = 0f;
        float tipY = 0f;
        float adjustX = 1111f;
        float adjustY = 26041f;
        ArrayList adjustments = Element.Controller.Adjustments;
        float width = Element.Width();
        float height = Element.Height();

        if (adjustments.Count > 0)
        {
            foreach (ShapeParameter parameter in adjustments)
            {
                if (parameter.GetId() == 327)
                {
                    adjustX = Convert.ToSingle(parameter.GetValue());
                }
                if (parameter.GetId() == 328)
                {
                    adjustY = Convert.ToSingle(parameter.GetValue());
                }
            }
            // Same scaling as in CreatePath. The text lines up with the body only when the
            // element's width and height equal the bounds CreatePath received.
            tipX = Math.Abs(width * (adjustX / GeometrySize));
            tipY = Math.Abs(height * (adjustY / GeometrySize));
        }
        else
        {
            adjustX = 1111f;
            adjustY = 26041f;
            tipX = width * 0.05143518518518519f;
            tipY = height * 1.2056018518518519f;
        }

        float diagonalAngle = AtanDegrees(width / height);
        float tipAngle = 0f;
        if (adjustX > 0f && adjustY > 0f)
        {
            if (tipX < width / 2f && tipY > height)
            {
                tipAngle = 90f + AtanDegrees((width / 2f - tipX) / (tipY - height / 2f));
            }
            else if (tipX > width && tipY < height / 2f)
            {
                tipAngle = 360f - AtanDegrees((height / 2f - tipY) / (tipX - width / 2f));
            }
            else
            {
                tipAngle = AtanDegrees(tipY / tipX);
            }
        }
        else if (adjustX < 0f && adjustY > 0f)
        {
            if (tipY > height / 2f)
            {
                tipAngle = 90f + AtanDegrees((width / 2f + tipX) / (tipY - height / 2f));
            }
            else
            {
                tipAngle = 180f + AtanDegrees((height / 2f - tipY) / (tipX + width / 2f));
            }
        }
        else if (adjustX < 0f && adjustY < 0f)
        {
            tipAngle = 180f + AtanDegrees((height / 2f + tipY) / (tipX + width / 2f));
        }
        else if (tipX > width / 2f)
        {
            tipAngle = 360f - AtanDegrees((height / 2f + tipY) / (tipX - width / 2f));
        }
        else
        {
            tipAngle = 180f + AtanDegrees((height / 2f + tipY) / (width / 2f - tipX));
        }

        // If tipAngle lands on a range boundary other than 270, none of the branches runs and
        // shapeBounds stays empty, at the origin with zero size.
        RectangleF shapeBounds = default(RectangleF);
        RectangleF elementBounds = Element.Bounds();
        // Ranges and shifts follow CreatePath branch for branch; only the rectangle's position
        // changes, never its size.
        if (tipAngle > 0f && tipAngle < 90f - diagonalAngle)
        {
            shapeBounds = Element.Bounds();
        }
        else if (tipAngle > 90f - diagonalAngle && tipAngle < 90f)
        {
            shapeBounds = Element.Bounds();
        }
        else if (tipAngle > 90f && tipAngle < 90f + diagonalAngle)
        {
            if (adjustX < 0f)
            {
                shapeBounds = new RectangleF(Element.X() + tipX, Element.Y(), elementBounds.Width, elementBounds.Height);
            }
            else
            {
                shapeBounds = Element.Bounds();
            }
        }
        else if (tipAngle > 90f + diagonalAngle && tipAngle < 180f)
        {
            // This range always shifts right, matching the body that CreatePath moves by tipX.
            shapeBounds = new RectangleF(Element.X() + tipX, Element.Y(), elementBounds.Width, elementBounds.Height);
        }
        else if (tipAngle > 180f && tipAngle < 180f + (90f - diagonalAngle))
        {
            if (adjustY < 0f)
            {
                shapeBounds = new RectangleF(Element.X() + tipX, Element.Y() + tipY, elementBounds.Width, elementBounds.Height);
            }
            else
            {
                shapeBounds = new RectangleF(Element.X() + tipX, Element.Y(), elementBounds.Width, elementBounds.Height);
            }
        }
        else if (tipAngle > 180f + (90f - diagonalAngle) && tipAngle <= 270f)
        {
            if (adjustX < 0f)
            {
                shapeBounds = new RectangleF(Element.X() + tipX, Element.Y() + tipY, elementBounds.Width, elementBounds.Height);
            }
            else
            {
                shapeBounds = new RectangleF(Element.X(), Element.Y() + tipY, elementBounds.Width, elementBounds.Height);
            }
        }
        else if (tipAngle > 270f && tipAngle < 270f + diagonalAngle)
        {
            shapeBounds = new RectangleF(Element.X(), Element.Y() + tipY, elementBounds.Width, elementBounds.Height);
        }
        else if (tipAngle > 270f + diagonalAngle && tipAngle < 360f)
        {
            if (adjustY < 0f)
            {
                shapeBounds = new RectangleF(Element.X(), Element.Y() + tipY, elementBounds.Width, elementBounds.Height);
            }
            else
            {
                shapeBounds = Element.Bounds();
            }
        }

        RectangleF textBounds = shapeBounds;
        // Shrinks the text area by half the outline weight on each side: a weight of 4 takes 2 off
        // every edge, so 4 off both width and height.
        if (!Element.Spacer().IsEmpty())
        {
            textBounds.Inflate(-(Element.Spacer().GetWeight() / 2f), -(Element.Spacer().GetWeight() / 2f));
        }

        // The indent comes from the font. Two alignments move the left edge right, two others trim
        // the width, and the rest leave the rectangle as is.
        float indent = DrawingHelper.GetTextIndent(Element.TextFont());
        TextAlignment2 alignment = Element.PrimaryAlignment();
        if (alignment == TextAlignment2.Value7 || alignment == TextAlignment2.Value9)
        {
            textBounds.X += indent;
        }
        else if (alignment == TextAlignment2.Value0 || alignment == TextAlignment2.Value8)
        {
            textBounds.Width -= indent;
        }

        DrawingHelper.DrawText(Canvas, Element, textBounds, Element.Title(), Element.Mode(), Element.TextFont(), Element.TextColor(), Element.PrimaryAlignment(), Element.SecondaryAlignment());
    }
}
