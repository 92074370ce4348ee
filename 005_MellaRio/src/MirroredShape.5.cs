/*
 * Builds the outline of a rounded rectangle that can carry a triangular pointer on one of its
 * edges, and places the matching text rectangle. The constructor may pass fui a reflection matrix
 * chosen by fum.aoqx. The path-building method and UpdateLayout repeat the same steps on the two
 * adjustment values in fum.aork.ktf, or on fixed defaults: compute a tip point, derive an angle
 * from the values' signs, and pick one of eight angle ranges that sets the edge and half-edge for
 * the pointer. Where the path moves the body away from the pointer, UpdateLayout moves the text
 * rectangle by the same tip overshoot before handing it to PathHelper.naa.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MirroredShape : ShapeBase2
{
    /// <summary>
    /// Only aoqx values 2, 3 and 4 build a matrix. Any other value leaves fui untouched here.
    /// </summary>
    internal MirroredShape(ShapeContext context, float width, float height, ShapeOptions options) : base(context, width, height, options)
    {
        switch (fum.aoqx)
        {
            case 2:
            {
                // Matrix(m11, m12, m21, m22, dx, dy) maps (x, y) to (x, Height - y) here. With a
                // height of 50, a point at y = 10 lands at y = 40, so the figure stays inside the
                // same box.
                Matrix flipVertical = new Matrix(1f, 0f, 0f, -1f, 0f, fum.aotc().Height);
                fui.__n6b86b273ff34fce19d6b804e(flipVertical);
                break;
            }

            case 3:
            {
                // (x, y) becomes (Width - x, Height - y), a half-turn about the box centre.
                Matrix flipBoth = new Matrix(-1f, 0f, 0f, -1f, fum.aotc().Width, fum.aotc().Height);
                fui.__n6b86b273ff34fce19d6b804e(flipBoth);
                break;
            }

            case 4:
            {
                // (x, y) becomes (Width - x, y).
                Matrix flipHorizontal = new Matrix(-1f, 0f, 0f, 1f, fum.aotc().Width, 0f);
                fui.__n6b86b273ff34fce19d6b804e(flipHorizontal);
                break;
            }
        }
    }

    /// <summary>
    /// Returns a new closed path in bounds coordinates. Arcs are added clockwise on screen:
    /// top-left (start 180°), top-right (270°), bottom-right (0°), bottom-left (90°). GraphicsPath
    /// joins consecutive segments with straight lines, so the pointer's two lines are inserted
    /// between the arcs that bound the edge they sit on.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float tipX = 0f;
        float tipY = 0f;
        float adjustX = 0f;
        float adjustY = 0f;
        PointF[] points = new PointF[7];
        // Corner arcs use a diameter of 30% of the shorter side, e.g. 0.3 * 80 = 24 for 200 x 80
        // bounds.
        float diameter = 2f * Math.Min(bounds.Width, bounds.Height) * 0.15f;
        // Only ktf[0] and ktf[1] are read, as signed values in hundred-thousandths. Their absolute
        // values push the tip out past the centre, so tipX and tipY are never less than half the
        // width and height, measured from the top-left corner. The signs matter only when the
        // angle is chosen below.
        if (fum.aork != null && fum.aork.ktf.Count > 0)
        {
            adjustX = Convert.ToSingle(fum.aork.ktf[0]);
            adjustY = Convert.ToSingle(fum.aork.ktf[1]);
            tipX = bounds.Width / 2f + bounds.Width * Math.Abs(Convert.ToSingle(fum.aork.ktf[0]) / 100000f);
            tipY = bounds.Height / 2f + bounds.Height * Math.Abs(Convert.ToSingle(fum.aork.ktf[1]) / 100000f);
        }
        else
        {
            // With no adjustments the tip defaults to (0.70473 * Width, 1.11957 * Height). adjustX
            // and adjustY get the matching signs so the angle choice still works.
            adjustX = -20473f;
            adjustY = 61957f;
            tipX = bounds.Width / 2f + bounds.Width * Math.Abs(-0.20473f);
            tipY = bounds.Height / 2f + bounds.Height * Math.Abs(0.61957f);
        }
        RectangleF corner = new RectangleF(bounds.Location, new SizeF(diameter, diameter));
        // A tip inside the bounds gives a plain rounded rectangle with no pointer. This also needs
        // aork to be non-null; with aork null the default tip, which lies below the bounds, leads
        // to the pointer branches.
        if (fum.aork != null && tipX <= bounds.Width && tipY <= bounds.Height)
        {
            graphicsPath.AddArc(corner, 180f, 90f);
            corner.X = bounds.Right - diameter;
            graphicsPath.AddArc(corner, 270f, 90f);
            corner.Y = bounds.Bottom - diameter;
            graphicsPath.AddArc(corner, 0f, 90f);
            corner.X = bounds.Left;
            graphicsPath.AddArc(corner, 90f, 90f);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
        // halfAngle is atan(Width / Height) in degrees. Together with 90 - halfAngle it splits
        // each quadrant in two: 45 and 45 for a square, about 68.2 and 21.8 for 200 x 80.
        float halfAngle = (float)(Math.Atan((double)(bounds.Width / bounds.Height)) * 180d / Math.PI);
        // tipAngle lies strictly between 0 and 90 because tipX and tipY are positive. The signs of
        // the adjustments then fold it into the 0–360 range.
        float tipAngle = (float)(Math.Atan((double)(tipY / tipX)) * 180d / Math.PI);
        float angle;
        // Both signs positive keep tipAngle. Negative X with positive Y gives 180 - tipAngle. Both
        // negative give 180 + tipAngle. Every other mix, including a zero value, gives 360 -
        // tipAngle. Default trace for 100 x 100 bounds: tipX = 70.473, tipY = 111.957, tipAngle ≈
        // 57.8, angle ≈ 122.2, which falls in the 90–135 range.
        if (adjustX > 0f && adjustY > 0f)
        {
            angle = tipAngle;
        }
        else if (adjustX < 0f && adjustY > 0f)
        {
            angle = 180f - tipAngle;
        }
        else if (adjustX < 0f && adjustY < 0f)
        {
            angle = 180f + tipAngle;
        }
        else
        {
            angle = 360f - tipAngle;
        }
        // offsetX and offsetY are how far the tip reaches past the right and bottom edges.
        // Branches that mirror the pointer to the left or top shift the body by these amounts, so
        // the tip can stay pinned at bounds.X or bounds.Y.
        float offsetX = tipX - bounds.Width;
        float offsetY = tipY - bounds.Height;
        // Each of the eight ranges places the pointer's base on one half of one edge, at 17% to
        // 42% or at 58% to 83% of that edge. The two base points are listed in the path's
        // clockwise direction. An angle exactly on a range boundary matches no branch, so only
        // CloseFigure runs, on an empty path.
        if (angle > 0f && angle < 90f - halfAngle)
        {
            // Right edge, upper slot: the tip keeps its unmirrored position, and the lines go
            // between the top-right and bottom-right arcs.
            points[0] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.58f);
            points[1] = new PointF(bounds.X + tipX, bounds.Y + tipY);
            points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.83f);
            graphicsPath.AddArc(corner, 180f, 90f);
            corner.X = bounds.Right - diameter;
            graphicsPath.AddArc(corner, 270f, 90f);
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[2]);
            corner.Y = bounds.Bottom - diameter;
            graphicsPath.AddArc(corner, 0f, 90f);
            corner.X = bounds.Left;
            graphicsPath.AddArc(corner, 90f, 90f);
        }
        else if (angle > 90f - halfAngle && angle < 90f)
        {
            // Bottom edge, right half: base points run right to left, 83% then 58%, because the
            // bottom edge is traversed from the bottom-right arc to the bottom-left arc.
            points[0] = new PointF(bounds.X + bounds.Width * 0.83f, bounds.Y + bounds.Height);
            points[1] = new PointF(bounds.X + tipX, bounds.Y + tipY);
            points[2] = new PointF(bounds.X + bounds.Width * 0.58f, bounds.Y + bounds.Height);
            graphicsPath.AddArc(corner, 180f, 90f);
            corner.X = bounds.Right - diameter;
            graphicsPath.AddArc(corner, 270f, 90f);
            corner.Y = bounds.Bottom - diameter;
            graphicsPath.AddArc(corner, 0f, 90f);
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[2]);
            corner.X = bounds.Left;
            graphicsPath.AddArc(corner, 90f, 90f);
        }
        else if (angle > 90f && angle < 90f + halfAngle)
        {
            // Bottom edge, left half. When the tip reaches past the right edge, its mirror would
            // fall left of bounds.X. The tip is therefore pinned at bounds.X, and the body and
            // base points move right by offsetX.
            if (tipX > bounds.Width)
            {
                points[0] = new PointF(offsetX + 0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[1] = new PointF(bounds.X, tipY + bounds.Y);
                points[2] = new PointF(offsetX + 0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                corner.X = corner.X + offsetX;
                graphicsPath.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - diameter + offsetX;
                graphicsPath.AddArc(corner, 270f, 90f);
                corner.Y = bounds.Bottom - diameter;
                graphicsPath.AddArc(corner, 0f, 90f);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.AddLine(points[1], points[2]);
                corner.X = bounds.Left + offsetX;
                graphicsPath.AddArc(corner, 90f, 90f);
            }
            else
            {
                // Otherwise the tip is mirrored across the width to Width - tipX, e.g. 100 -
                // 70.473 = 29.527 in the default trace, with base points at 42% and 17%.
                points[0] = new PointF(0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[1] = new PointF(bounds.X + bounds.Width - tipX, tipY + bounds.Y);
                points[2] = new PointF(0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                graphicsPath.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - diameter;
                graphicsPath.AddArc(corner, 270f, 90f);
                corner.Y = bounds.Bottom - diameter;
                graphicsPath.AddArc(corner, 0f, 90f);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.AddLine(points[1], points[2]);
                corner.X = bounds.Left;
                graphicsPath.AddArc(corner, 90f, 90f);
            }
        }
        else if (angle > 90f + halfAngle && angle < 180f)
        {
            // Left edge, lower half: the tip sits at bounds.X and the body shifts right by
            // offsetX. The lines come after the bottom-left arc, so the base runs upward, 83% then
            // 58%, and CloseFigure joins back to the top-left arc.
            points[0] = new PointF(offsetX + bounds.X, bounds.Height * 0.83f + bounds.Y);
            points[1] = new PointF(bounds.X, tipY + bounds.Y);
            points[2] = new PointF(offsetX + bounds.X, bounds.Height * 0.58f + bounds.Y);
            corner.X = corner.X + offsetX;
            graphicsPath.AddArc(corner, 180f, 90f);
            corner.X = bounds.Right - diameter + offsetX;
            graphicsPath.AddArc(corner, 270f, 90f);
            corner.Y = bounds.Bottom - diameter;
            graphicsPath.AddArc(corner, 0f, 90f);
            corner.X = bounds.Left + offsetX;
            graphicsPath.AddArc(corner, 90f, 90f);
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[2]);
        }
        else if (angle > 180f && angle < 180f + (90f - halfAngle))
        {
            // Left edge, upper half. A tip below the bottom edge mirrors to above the top, so it
            // is pinned at the bounds' top-left corner and the body moves by both offsets.
            if (tipY > bounds.Height)
            {
                points[0] = new PointF(offsetX + bounds.X, bounds.Height * 0.42f + offsetY + bounds.Y);
                points[1] = new PointF(bounds.X, bounds.Y);
                points[2] = new PointF(offsetX + bounds.X, bounds.Height * 0.17f + offsetY + bounds.Y);
                corner.X = corner.X + offsetX;
                corner.Y = corner.Y + offsetY;
                graphicsPath.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - diameter + offsetX;
                graphicsPath.AddArc(corner, 270f, 90f);
                corner.Y = bounds.Bottom - diameter + offsetY;
                graphicsPath.AddArc(corner, 0f, 90f);
                corner.X = bounds.Left + offsetX;
                graphicsPath.AddArc(corner, 90f, 90f);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.AddLine(points[1], points[2]);
            }
            else
            {
                // Otherwise the tip's Y is mirrored to Height - tipY, and only the horizontal
                // shift applies.
                points[0] = new PointF(offsetX + bounds.X, bounds.Height * 0.42f + bounds.Y);
                points[1] = new PointF(bounds.X, bounds.Height - tipY + bounds.Y);
                points[2] = new PointF(offsetX + bounds.X, bounds.Height * 0.17f + bounds.Y);
                corner.X = corner.X + offsetX;
                graphicsPath.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - diameter + offsetX;
                graphicsPath.AddArc(corner, 270f, 90f);
                corner.Y = bounds.Bottom - diameter;
                graphicsPath.AddArc(corner, 0f, 90f);
                corner.X = bounds.Left + offsetX;
                graphicsPath.AddArc(corner, 90f, 90f);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.AddLine(points[1], points[2]);
            }
        }
        else if (angle > 180f + (90f - halfAngle) && angle < 270f)
        {
            // Top edge, left half: the lines follow the top-left arc and run left to right. A tip
            // past the right edge is pinned at the top-left corner, with the body shifted by both
            // offsets.
            if (tipX > bounds.Width)
            {
                points[0] = new PointF(offsetX + 0.17f * bounds.Width + bounds.X, offsetY + bounds.Y);
                points[1] = new PointF(bounds.X, bounds.Y);
                points[2] = new PointF(offsetX + 0.42f * bounds.Width + bounds.X, offsetY + bounds.Y);
                corner.X = corner.X + offsetX;
                corner.Y = corner.Y + offsetY;
                graphicsPath.AddArc(corner, 180f, 90f);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.AddLine(points[1], points[2]);
                corner.X = bounds.Right - diameter + offsetX;
                graphicsPath.AddArc(corner, 270f, 90f);
                corner.Y = bounds.Bottom - diameter + offsetY;
                graphicsPath.AddArc(corner, 0f, 90f);
                corner.X = bounds.Left + offsetX;
                graphicsPath.AddArc(corner, 90f, 90f);
            }
            else
            {
                // Otherwise X is mirrored to Width - tipX on the top edge, and the body only moves
                // down by offsetY.
                points[0] = new PointF(bounds.Width * 0.17f + bounds.X, offsetY + bounds.Y);
                points[1] = new PointF(bounds.X + bounds.Width - tipX, bounds.Y);
                points[2] = new PointF(0.42f * bounds.Width + bounds.X, offsetY + bounds.Y);
                corner.Y = corner.Y + offsetY;
                graphicsPath.AddArc(corner, 180f, 90f);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.AddLine(points[1], points[2]);
                corner.X = bounds.Right - diameter;
                graphicsPath.AddArc(corner, 270f, 90f);
                corner.Y = bounds.Bottom - diameter + offsetY;
                graphicsPath.AddArc(corner, 0f, 90f);
                corner.X = bounds.Left;
                graphicsPath.AddArc(corner, 90f, 90f);
            }
        }
        else if (angle > 270f && angle < 270f + halfAngle)
        {
            // Top edge, right half: the tip keeps its X at the top, and the body moves down by
            // offsetY.
            points[0] = new PointF(0.58f * bounds.Width + bounds.X, offsetY + bounds.Y);
            points[1] = new PointF(bounds.X + tipX, bounds.Y);
            points[2] = new PointF(0.83f * bounds.Width + bounds.X, offsetY + bounds.Y);
            corner.Y = corner.Y + offsetY;
            graphicsPath.AddArc(corner, 180f, 90f);
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[2]);
            corner.X = bounds.Right - diameter;
            graphicsPath.AddArc(corner, 270f, 90f);
            corner.Y = bounds.Bottom - diameter + offsetY;
            graphicsPath.AddArc(corner, 0f, 90f);
            corner.X = bounds.Left;
            graphicsPath.AddArc(corner, 90f, 90f);
        }
        else if (angle > 270f + halfAngle && angle < 360f)
        {
            // Right edge, upper half. A tip below the bottom edge is mirrored above the top: it is
            // placed at bounds.Y and the body moves down by offsetY.
            if (tipY > bounds.Height)
            {
                points[0] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Height * 0.17f + bounds.Y);
                points[1] = new PointF(bounds.X + tipX, bounds.Y);
                points[2] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + offsetY + bounds.Y);
                corner.Y = corner.Y + offsetY;
                graphicsPath.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - diameter;
                graphicsPath.AddArc(corner, 270f, 90f);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.AddLine(points[1], points[2]);
                corner.Y = bounds.Bottom - diameter + offsetY;
                graphicsPath.AddArc(corner, 0f, 90f);
                corner.X = bounds.Left;
                graphicsPath.AddArc(corner, 90f, 90f);
            }
            else
            {
                // Otherwise the tip's Y is mirrored to Height - tipY and the body stays in place.
                points[0] = new PointF(bounds.Width + bounds.X, bounds.Height * 0.17f + bounds.Y);
                points[1] = new PointF(bounds.X + tipX, bounds.Y + bounds.Height - tipY);
                points[2] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + bounds.Y);
                graphicsPath.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - diameter;
                graphicsPath.AddArc(corner, 270f, 90f);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.AddLine(points[1], points[2]);
                corner.Y = bounds.Bottom - diameter;
                graphicsPath.AddArc(corner, 0f, 90f);
                corner.X = bounds.Left;
                graphicsPath.AddArc(corner, 90f, 90f);
            }
        }
        graphicsPath.CloseFigure();
        return graphicsPath;
    }

    /// <summary>
    /// Repeats the path method's tip and angle steps, with fum.aory() and fum.aosa() in place of
    /// the bounds width and height. fum.aosf() is the unshifted text rectangle, with origin
    /// fum.aosc(), fum.aosd(). The range tests must stay in step with the path method so the text
    /// moves exactly as far as the body does.
    /// </summary>
    internal override void UpdateLayout()
    {
        float tipX = 0f;
        float tipY = 0f;
        float adjustX = 0f;
        float adjustY = 0f;
        if (fum.aork != null && fum.aork.ktf.Count > 0)
        {
            adjustX = Convert.ToSingle(fum.aork.ktf[0]);
            adjustY = Convert.ToSingle(fum.aork.ktf[1]);
            tipX = fum.aory() / 2f + fum.aory() * Math.Abs(Convert.ToSingle(fum.aork.ktf[0]) / 100000f);
            tipY = fum.aosa() / 2f + fum.aosa() * Math.Abs(Convert.ToSingle(fum.aork.ktf[1]) / 100000f);
        }
        else
        {
            adjustX = -20473f;
            adjustY = 61957f;
            tipX = fum.aory() / 2f + fum.aory() * Math.Abs(-0.20473f);
            tipY = fum.aosa() / 2f + fum.aosa() * Math.Abs(0.61957f);
        }
        float halfAngle = (float)(Math.Atan((double)(fum.aory() / fum.aosa())) * 180d / Math.PI);
        float tipAngle = (float)(Math.Atan((double)(tipY / tipX)) * 180d / Math.PI);
        float angle;
        if (adjustX > 0f && adjustY > 0f)
        {
            angle = tipAngle;
        }
        else if (adjustX < 0f && adjustY > 0f)
        {
            angle = 180f - tipAngle;
        }
        else if (adjustX < 0f && adjustY < 0f)
        {
            angle = 180f + tipAngle;
        }
        else
        {
            angle = 360f - tipAngle;
        }
        // If the angle lands exactly on a range boundary, no branch assigns textBounds, so it
        // stays an empty rectangle at the origin.
        RectangleF textBounds = default(RectangleF);
        // This is the same no-pointer test as the path method. The first two ranges below never
        // move the body either, so they keep fum.aosf() unchanged.
        if (fum.aork != null && tipX <= fum.aory() && tipY <= fum.aosa())
        {
            textBounds = fum.aosf();
        }
        else if (angle > 0f && angle < 90f - halfAngle)
        {
            textBounds = fum.aosf();
        }
        else if (angle > 90f - halfAngle && angle < 90f)
        {
            textBounds = fum.aosf();
        }
        else if (angle > 90f && angle < 90f + halfAngle)
        {
            // Each shift below copies the corner shift of the matching path branch: tipX - aory()
            // where the body moved right, tipY - aosa() where it moved down. Width and height are
            // never changed.
            if (tipX > fum.aory())
            {
                textBounds = new RectangleF(fum.aosc() + (tipX - fum.aory()), fum.aosd(), fum.aosf().Width, fum.aosf().Height);
            }
            else
            {
                textBounds = fum.aosf();
            }
        }
        else if (angle > 90f + halfAngle && angle < 180f)
        {
            textBounds = new RectangleF(fum.aosc() + (tipX - fum.aory()), fum.aosd(), fum.aosf().Width, fum.aosf().Height);
        }
        else if (angle > 180f && angle < 180f + (90f - halfAngle))
        {
            if (tipY > fum.aosa())
            {
                textBounds = new RectangleF(fum.aosc() + (tipX - fum.aory()), fum.aosd() + (tipY - fum.aosa()), fum.aosf().Width, fum.aosf().Height);
            }
            else
            {
                textBounds = new RectangleF(fum.aosc() + (tipX - fum.aory()), fum.aosd(), fum.aosf().Width, fum.aosf().Height);
            }
        }
        else if (angle > 180f + (90f - halfAngle) && angle < 270f)
        {
            if (tipX > fum.aory())
            {
                textBounds = new RectangleF(fum.aosc() + (tipX - fum.aory()), fum.aosd() + (tipY - fum.aosa()), fum.aosf().Width, fum.aosf().Height);
            }
            else
            {
                textBounds = new RectangleF(fum.aosc(), fum.aosd() + (tipY - fum.aosa()), fum.aosf().Width, fum.aosf().Height);
            }
        }
        else if (angle > 270f && angle < 270f + halfAngle)
        {
            textBounds = new RectangleF(fum.aosc(), fum.aosd() + (tipY - fum.aosa()), fum.aosf().Width, fum.aosf().Height);
        }
        else if (angle > 270f + halfAngle && angle < 360f)
        {
            if (tipY > fum.aosa())
            {
                textBounds = new RectangleF(fum.aosc(), fum.aosd() + (tipY - fum.aosa()), fum.aosf().Width, fum.aosf().Height);
            }
            else
            {
                textBounds = fum.aosf();
            }
        }
        // layoutBounds is a copy because RectangleF is a struct, so Inflate and the indent changes
        // leave textBounds untouched.
        RectangleF layoutBounds = textBounds;
        if (!fum.aosh().aihj())
        {
            // A negative Inflate shrinks each side by half of aihq(), so the total width and
            // height drop by its full amount. For example, 4 removes 2 from each side.
            layoutBounds.Inflate(-(fum.aosh().aihq() / 2f), -(fum.aosh().aihq() / 2f));
        }
        float indent = PathHelper.naa(fum.aosi());
        // Distributed and Fill move the rectangle right by the indent without narrowing it, so its
        // right edge moves too. General and Justified keep X and trim the width instead. Any other
        // ShapeKind2 value leaves the rectangle as it is.
        if (fum.aosk() == ShapeKind2.Distributed || fum.aosk() == ShapeKind2.Fill)
        {
            layoutBounds.X = layoutBounds.X + indent;
        }
        else if (fum.aosk() == ShapeKind2.General || fum.aosk() == ShapeKind2.Justified)
        {
            layoutBounds.Width = layoutBounds.Width - indent;
        }
        // Runs last, after the shift, inset and indent have all been applied to layoutBounds.
        PathHelper.naa(fui, fum, layoutBounds, fum.aost(), fum.aoso(), fum.aosi(), fum.aosj(), fum.aosk(), fum.aosl());
    }
}
