/*
 * Builds the outline of a rounded rectangle with a triangular pointer, and lays out the matching
 * text rectangle. Both methods read the list at LayoutConstants.ᜮ.ᜀ and take the values of
 * commands whose ᜀ() returns 327 or 328 as x and y offsets of the pointer tip. They turn the tip
 * into an angle, and the angle picks one of eight sectors around the body. BuildPath uses the
 * sector to choose the edge, and the place on it, where it splices the two pointer lines between
 * the corner arcs. LayoutTextRectangle repeats the same arithmetic and shifts the text box the way
 * BuildPath shifts the body, so a change to one method must be copied to the other.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Declares no fields of its own. Besides the bounds passed to BuildPath, it works from values read
/// through LayoutConstants and GraphicsHelper.
/// </summary>
internal class WedgeRoundRectPath : FreeformShapeBase
{
    /// <summary>
    /// Passes every argument straight to FreeformShapeBase and does nothing else.
    /// </summary>
    internal WedgeRoundRectPath(ShapeContext context, float firstValue, float secondValue, LineStyle lineStyle)
      : base(context, firstValue, secondValue, lineStyle)
    {
    }

    /// <summary>
    /// Returns a newly created GraphicsPath holding one closed figure. GraphicsPath is IDisposable,
    /// so the caller takes over disposing it.
    /// </summary>
    internal override GraphicsPath BuildPath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        float offsetX = 0.0f;
        float offsetY = 0.0f;
        PointF[] points = new PointF[7];
        // Each corner arc is drawn inside a square of this side, so the corner radius is 15% of
        // the shorter side; for bounds 100 by 60 the square is 18 and the radius 9.
        float cornerSize = 2f * Math.Min(bounds.Width, bounds.Height) * 0.15f;
        // These defaults are kept when the list is empty or holds no command with the matching
        // code. Both are positive, so left alone they take the first angle case below.
        float adjustX = 1111f;
        float adjustY = 26041f;
        ArrayList adjustments = LayoutConstants.ᜮ.ᜀ;
        if (adjustments.Count > 0)
        {
            foreach (GeometryCommand command in adjustments)
            {
                // When several commands carry the same code, the last one wins, because each match
                // overwrites the value.
                if (command.ᜀ() == 327)
                    adjustX = Convert.ToSingle(command.ᜁ());
                if (command.ᜀ() == 328)
                    adjustY = Convert.ToSingle(command.ᜁ());
            }
            // Dividing by 21600 makes the value a fraction of the side; with width 216 and adjustX
            // 1111 the offset is 11.11. Math.Abs keeps both offsets non-negative, so the sign is
            // kept only in adjustX and adjustY, which the later branches test separately.
            offsetX = Math.Abs(bounds.Width * (adjustX / 21600f));
            offsetY = Math.Abs(bounds.Height * (adjustY / 21600f));
            // With both values positive and the tip inside the bounds, the pointer would fall
            // inside the body, so a plain rounded rectangle is returned and the angle work is
            // skipped. This test exists only when the list is non-empty; the empty-list defaults
            // put offsetY at about 1.21 times the height anyway.
            if (adjustX > 0f && adjustY > 0f && offsetX <= bounds.Width && offsetY <= bounds.Height)
            {
                // The four quarter arcs run clockwise from the top-left corner. GraphicsPath joins
                // each arc to the next with a straight line, and those lines form the four edges.
                RectangleF plainCorner = new RectangleF(bounds.Location, new SizeF(cornerSize, cornerSize));
                path.AddArc(plainCorner, 180f, 90f);
                plainCorner.X = bounds.Right - cornerSize;
                path.AddArc(plainCorner, 270f, 90f);
                plainCorner.Y = bounds.Bottom - cornerSize;
                path.AddArc(plainCorner, 0.0f, 90f);
                plainCorner.X = bounds.Left;
                path.AddArc(plainCorner, 90f, 90f);
                path.CloseFigure();
                return path;
            }
        }
        else
        {
            // With no commands, the offsets come from the defaults; on a 100 by 100 box they are
            // about 5.14 and 120.56, which puts the tip near the left side and below the bottom.
            offsetX = bounds.Width * Math.Abs(adjustX / 21600f);
            offsetY = bounds.Height * Math.Abs(adjustY / 21600f);
        }

        // The box diagonal's angle from the vertical, in degrees. All sector limits below are
        // built from it: 45 for a square, about 59.04 for a box 100 wide by 60 high. A zero height
        // makes the float division infinite and the angle 90.
        float diagonalAngle = (float)(Math.Atan(bounds.Width / bounds.Height) * 180.0 / Math.PI);
        float angle = 0.0f;
        float halfWidth = bounds.Width / 2f;
        float halfHeight = bounds.Height / 2f;
        // The cases split on the signs of adjustX and adjustY. Any mix not named, including zero
        // values, falls to the last two cases, which split on whether offsetX exceeds halfWidth.
        if (adjustX > 0f && adjustY > 0f)
        {
            // Worked with the defaults on a 100 by 100 box: offsetX 5.14 is under halfWidth 50 and
            // offsetY 120.56 is over the height. The angle is 90 plus atan(44.86 / 70.56), about
            // 122.4, which falls in the sector between 90 and 135.
            if (offsetX < halfWidth && offsetY > bounds.Height)
                angle = 90f + (float)(Math.Atan((halfWidth - offsetX) / (offsetY - halfHeight)) * 180.0 / Math.PI);
            else if (offsetX > bounds.Width && offsetY < halfHeight)
                angle = 360f - (float)(Math.Atan((halfHeight - offsetY) / (offsetX - halfWidth)) * 180.0 / Math.PI);
            else
                angle = (float)(Math.Atan(offsetY / offsetX) * 180.0 / Math.PI);
        }
        else if (adjustX < 0f && adjustY > 0f)
        {
            // A negative adjustX puts the tip left of the body. Below the vertical middle the
            // angle is counted up from 90; otherwise it is counted up from 180.
            if (offsetY > halfHeight)
                angle = 90f + (float)(Math.Atan((halfWidth + offsetX) / (offsetY - halfHeight)) * 180.0 / Math.PI);
            else
                angle = 180f + (float)(Math.Atan((halfHeight - offsetY) / (offsetX + halfWidth)) * 180.0 / Math.PI);
        }
        else if (adjustX < 0f && adjustY < 0f)
        {
            // Both values negative: offsets 20 and 30 on a 100 by 100 box give 180 + atan(80 /
            // 70), about 228.8, which is past 225 and so lands on the top edge.
            angle = 180f + (float)(Math.Atan((halfHeight + offsetY) / (offsetX + halfWidth)) * 180.0 / Math.PI);
        }
        else if (offsetX > halfWidth)
        {
            // If the tip lies right of the centre, the angle is counted back from 360.
            angle = 360f - (float)(Math.Atan((halfHeight + offsetY) / (offsetX - halfWidth)) * 180.0 / Math.PI);
        }
        else
        {
            // With adjustX 0 and adjustY -10800 on a 100 by 100 box, offsetX is 0 and offsetY 50.
            // The angle is 180 + atan(100 / 50), about 243.4.
            angle = 180f + (float)(Math.Atan((halfHeight + offsetY) / (halfWidth - offsetX)) * 180.0 / Math.PI);
        }

        // The same corner rectangle starts at the top-left arc and is moved in place between arcs.
        // Each branch relies on its assignments coming in the order written, because an arc added
        // before a move uses the previous corner's position.
        RectangleF corner = new RectangleF(bounds.Location, new SizeF(cornerSize, cornerSize));
        // Each branch uses strict comparisons except at 270, which the top-left branch takes, so an
        // angle exactly on another sector boundary, such as 0 or 90, matches no branch. The path
        // then holds no segments before CloseFigure.
        if (angle > 0f && angle < 90f - diagonalAngle)
        {
            // The pointer base sits on the right edge, between 58% and 83% of the height. Its
            // lines go between the top-right and bottom-right arcs, which keeps the figure in
            // clockwise order.
            points[0] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.58f);
            points[1] = new PointF(bounds.X + offsetX, bounds.Y + offsetY);
            points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.83f);
            path.AddArc(corner, 180f, 90f);
            corner.X = bounds.Right - cornerSize;
            path.AddArc(corner, 270f, 90f);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            corner.Y = bounds.Bottom - cornerSize;
            path.AddArc(corner, 0.0f, 90f);
            corner.X = bounds.Left;
            path.AddArc(corner, 90f, 90f);
        }
        else if (angle > 90f - diagonalAngle && angle < 90f)
        {
            // The pointer base is on the right half of the bottom edge. It runs from 83% to 58% of
            // the width, right to left, because this edge is traced from the bottom-right arc
            // toward the bottom-left arc.
            points[0] = new PointF(bounds.X + bounds.Width * 0.83f, bounds.Y + bounds.Height);
            points[1] = new PointF(bounds.X + offsetX, bounds.Y + offsetY);
            points[2] = new PointF(bounds.X + bounds.Width * 0.58f, bounds.Y + bounds.Height);
            path.AddArc(corner, 180f, 90f);
            corner.X = bounds.Right - cornerSize;
            path.AddArc(corner, 270f, 90f);
            corner.Y = bounds.Bottom - cornerSize;
            path.AddArc(corner, 0.0f, 90f);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            corner.X = bounds.Left;
            path.AddArc(corner, 90f, 90f);
        }
        else if (angle > 90f && angle < 90f + diagonalAngle)
        {
            // A negative adjustX pins the tip to the left edge of bounds and shifts every arc and
            // the pointer base right by offsetX. The body then extends past bounds.Right by that
            // amount.
            if (adjustX < 0f)
            {
                points[0] = new PointF(offsetX + 0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[1] = new PointF(bounds.X, offsetY + bounds.Y);
                points[2] = new PointF(offsetX + 0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                corner.X += offsetX;
                path.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - cornerSize + offsetX;
                path.AddArc(corner, 270f, 90f);
                corner.Y = bounds.Bottom - cornerSize;
                path.AddArc(corner, 0.0f, 90f);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                corner.X = bounds.Left + offsetX;
                path.AddArc(corner, 90f, 90f);
            }
            else
            {
                // In the 100 by 100 default example, the base spans x 42 to 17 on the bottom edge
                // and the tip is at (5.14, 120.56) relative to bounds.
                points[0] = new PointF(0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[1] = new PointF(bounds.X + offsetX, offsetY + bounds.Y);
                points[2] = new PointF(0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                path.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - cornerSize;
                path.AddArc(corner, 270f, 90f);
                corner.Y = bounds.Bottom - cornerSize;
                path.AddArc(corner, 0.0f, 90f);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                corner.X = bounds.Left;
                path.AddArc(corner, 90f, 90f);
            }
        }
        else if (angle > 90f + diagonalAngle && angle < 180f)
        {
            // The pointer is on the lower left edge. The body moves right by offsetX and the tip
            // sits at bounds.X. The pointer lines are added after the bottom-left arc, so
            // CloseFigure's line back to the top-left arc forms the rest of the left edge.
            points[0] = new PointF(offsetX + bounds.X, bounds.Height * 0.83f + bounds.Y);
            points[1] = new PointF(bounds.X, offsetY + bounds.Y);
            points[2] = new PointF(offsetX + bounds.X, bounds.Height * 0.58f + bounds.Y);
            corner.X += offsetX;
            path.AddArc(corner, 180f, 90f);
            corner.X = bounds.Right - cornerSize + offsetX;
            path.AddArc(corner, 270f, 90f);
            corner.Y = bounds.Bottom - cornerSize;
            path.AddArc(corner, 0.0f, 90f);
            corner.X = bounds.Left + offsetX;
            path.AddArc(corner, 90f, 90f);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
        }
        else if (angle > 180f && angle < 180f + (90f - diagonalAngle))
        {
            // The pointer is on the upper left edge. A negative adjustY also shifts the body down
            // by offsetY, on top of the shift right by offsetX, and the tip becomes the top-left
            // corner of bounds.
            if (adjustY < 0f)
            {
                points[0] = new PointF(offsetX + bounds.X, bounds.Height * 0.42f + offsetY + bounds.Y);
                points[1] = new PointF(bounds.X, bounds.Y);
                points[2] = new PointF(offsetX + bounds.X, bounds.Height * 0.17f + offsetY + bounds.Y);
                corner.X += offsetX;
                corner.Y += offsetY;
                path.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - cornerSize + offsetX;
                path.AddArc(corner, 270f, 90f);
                corner.Y = bounds.Bottom - cornerSize + offsetY;
                path.AddArc(corner, 0.0f, 90f);
                corner.X = bounds.Left + offsetX;
                path.AddArc(corner, 90f, 90f);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
            }
            else
            {
                points[0] = new PointF(offsetX + bounds.X, bounds.Height * 0.42f + bounds.Y);
                points[1] = new PointF(bounds.X, offsetY + bounds.Y);
                points[2] = new PointF(offsetX + bounds.X, bounds.Height * 0.17f + bounds.Y);
                corner.X += offsetX;
                path.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - cornerSize + offsetX;
                path.AddArc(corner, 270f, 90f);
                corner.Y = bounds.Bottom - cornerSize;
                path.AddArc(corner, 0.0f, 90f);
                corner.X = bounds.Left + offsetX;
                path.AddArc(corner, 90f, 90f);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
            }
        }
        else if (angle > 180f + (90f - diagonalAngle) && angle <= 270f)
        {
            // The pointer is on the left part of the top edge, spliced right after the top-left
            // arc. A negative adjustX moves the body right and down by both offsets, and the tip
            // is the top-left corner of bounds.
            if (adjustX < 0f)
            {
                points[0] = new PointF(offsetX + 0.17f * bounds.Width + bounds.X, offsetY + bounds.Y);
                points[1] = new PointF(bounds.X, bounds.Y);
                points[2] = new PointF(offsetX + 0.42f * bounds.Width + bounds.X, offsetY + bounds.Y);
                corner.X += offsetX;
                corner.Y += offsetY;
                path.AddArc(corner, 180f, 90f);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                corner.X = bounds.Right - cornerSize + offsetX;
                path.AddArc(corner, 270f, 90f);
                corner.Y = bounds.Bottom - cornerSize + offsetY;
                path.AddArc(corner, 0.0f, 90f);
                corner.X = bounds.Left + offsetX;
                path.AddArc(corner, 90f, 90f);
            }
            else
            {
                // In this case the body moves down by offsetY only, and the tip sits on the top
                // edge of bounds at offsetX.
                points[0] = new PointF(bounds.Width * 0.17f + bounds.X, offsetY + bounds.Y);
                points[1] = new PointF(bounds.X + offsetX, bounds.Y);
                points[2] = new PointF(0.42f * bounds.Width + bounds.X, offsetY + bounds.Y);
                corner.Y += offsetY;
                path.AddArc(corner, 180f, 90f);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                corner.X = bounds.Right - cornerSize;
                path.AddArc(corner, 270f, 90f);
                corner.Y = bounds.Bottom - cornerSize + offsetY;
                path.AddArc(corner, 0.0f, 90f);
                corner.X = bounds.Left;
                path.AddArc(corner, 90f, 90f);
            }
        }
        else if (angle > 270f && angle < 270f + diagonalAngle)
        {
            // The pointer base is on the top edge, between 58% and 83% of the width. The body
            // moves down by offsetY and the tip sits on the top edge of bounds.
            points[0] = new PointF(0.58f * bounds.Width + bounds.X, offsetY + bounds.Y);
            points[1] = new PointF(bounds.X + offsetX, bounds.Y);
            points[2] = new PointF(0.83f * bounds.Width + bounds.X, offsetY + bounds.Y);
            corner.Y += offsetY;
            path.AddArc(corner, 180f, 90f);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            corner.X = bounds.Right - cornerSize;
            path.AddArc(corner, 270f, 90f);
            corner.Y = bounds.Bottom - cornerSize + offsetY;
            path.AddArc(corner, 0.0f, 90f);
            corner.X = bounds.Left;
            path.AddArc(corner, 90f, 90f);
        }
        else if (angle > 270f + diagonalAngle && angle < 360f)
        {
            // The pointer is on the upper right edge, between the top-right and bottom-right arcs.
            // A negative adjustY moves the body down by offsetY and puts the tip on the top edge
            // of bounds.
            if (adjustY < 0f)
            {
                points[0] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Height * 0.17f + bounds.Y);
                points[1] = new PointF(bounds.X + offsetX, bounds.Y);
                points[2] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + offsetY + bounds.Y);
                corner.Y += offsetY;
                path.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - cornerSize;
                path.AddArc(corner, 270f, 90f);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                corner.Y = bounds.Bottom - cornerSize + offsetY;
                path.AddArc(corner, 0.0f, 90f);
                corner.X = bounds.Left;
                path.AddArc(corner, 90f, 90f);
            }
            else
            {
                // Here the body stays in place and the tip is the full offset point.
                points[0] = new PointF(bounds.Width + bounds.X, bounds.Height * 0.17f + bounds.Y);
                points[1] = new PointF(bounds.X + offsetX, bounds.Y + offsetY);
                points[2] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + bounds.Y);
                path.AddArc(corner, 180f, 90f);
                corner.X = bounds.Right - cornerSize;
                path.AddArc(corner, 270f, 90f);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                corner.Y = bounds.Bottom - cornerSize;
                path.AddArc(corner, 0.0f, 90f);
                corner.X = bounds.Left;
                path.AddArc(corner, 90f, 90f);
            }
        }
        // CloseFigure adds the line from the last point back to the start of the first arc. That
        // line supplies whatever part of an edge the branch left open.
        path.CloseFigure();
        return path;
    }

    /// <summary>
    /// Works out the offsets and angle again, from the values returned by LayoutConstants.ᜏ() and
    /// uwj(). It then moves the rectangle from LayoutConstants.ᜊ() by the same offsets that
    /// BuildPath applies to the body in the matching sector, trims the result, and passes it to
    /// BrushFactory2.ᜀ.
    /// </summary>
    internal override void LayoutTextRectangle()
    {
        GraphicsHelper.ᜃ();
        float offsetX = 0.0f;
        float offsetY = 0.0f;
        float adjustX = 1111f;
        float adjustY = 26041f;
        float width = LayoutConstants.ᜏ();
        float height = LayoutConstants.uwj();
        ArrayList adjustments = LayoutConstants.ᜮ.ᜀ;
        if (adjustments.Count > 0)
        {
            foreach (GeometryCommand command in adjustments)
            {
                if (command.ᜀ() == 327)
                    adjustX = Convert.ToSingle(command.ᜁ());
                if (command.ᜀ() == 328)
                    adjustY = Convert.ToSingle(command.ᜁ());
            }
            // Scaling and defaults match BuildPath, but there is no early exit for a tip inside
            // the box. Such a tip takes the first positive case, which yields an angle between 0
            // and 90, where the sectors leave the rectangle unshifted.
            offsetX = Math.Abs(width * (adjustX / 21600f));
            offsetY = Math.Abs(height * (adjustY / 21600f));
        }
        else
        {
            offsetX = width * Math.Abs(adjustX / 21600f);
            offsetY = height * Math.Abs(adjustY / 21600f);
        }

        float diagonalAngle = (float)(Math.Atan(width / height) * 180.0 / Math.PI);
        float angle = 0.0f;
        float halfWidth = width / 2f;
        float halfHeight = height / 2f;
        if (adjustX > 0f && adjustY > 0f)
        {
            if (offsetX < halfWidth && offsetY > height)
                angle = 90f + (float)(Math.Atan((halfWidth - offsetX) / (offsetY - halfHeight)) * 180.0 / Math.PI);
            else if (offsetX > width && offsetY < halfHeight)
                angle = 360f - (float)(Math.Atan((halfHeight - offsetY) / (offsetX - halfWidth)) * 180.0 / Math.PI);
            else
                angle = (float)(Math.Atan(offsetY / offsetX) * 180.0 / Math.PI);
        }
        else if (adjustX < 0f && adjustY > 0f)
        {
            if (offsetY > halfHeight)
                angle = 90f + (float)(Math.Atan((halfWidth + offsetX) / (offsetY - halfHeight)) * 180.0 / Math.PI);
            else
                angle = 180f + (float)(Math.Atan((halfHeight - offsetY) / (offsetX + halfWidth)) * 180.0 / Math.PI);
        }
        else if (adjustX < 0f && adjustY < 0f)
        {
            angle = 180f + (float)(Math.Atan((halfHeight + offsetY) / (offsetX + halfWidth)) * 180.0 / Math.PI);
        }
        else if (offsetX > halfWidth)
        {
            angle = 360f - (float)(Math.Atan((halfHeight + offsetY) / (offsetX - halfWidth)) * 180.0 / Math.PI);
        }
        else
        {
            angle = 180f + (float)(Math.Atan((halfHeight + offsetY) / (halfWidth - offsetX)) * 180.0 / Math.PI);
        }

        // If the angle matches no sector, textRect stays the empty rectangle at the origin. That
        // rectangle is then trimmed and passed on.
        RectangleF textRect = default(RectangleF);
        if (angle > 0f && angle < 90f - diagonalAngle)
        {
            textRect = LayoutConstants.ᜊ();
        }
        else if (angle > 90f - diagonalAngle && angle < 90f)
        {
            textRect = LayoutConstants.ᜊ();
        }
        else if (angle > 90f && angle < 90f + diagonalAngle)
        {
            // Each shift copies BuildPath's move of the body for the same sector and sign: right
            // by offsetX where the body moves right, and down by offsetY where it moves down. In
            // every branch the size comes from LayoutConstants.ᜊ().
            if (adjustX < 0f)
                textRect = new RectangleF(LayoutConstants.ᜆ() + offsetX, LayoutConstants.ᜦ(), LayoutConstants.ᜊ().Width, LayoutConstants.ᜊ().Height);
            else
                textRect = LayoutConstants.ᜊ();
        }
        else if (angle > 90f + diagonalAngle && angle < 180f)
        {
            textRect = new RectangleF(LayoutConstants.ᜆ() + offsetX, LayoutConstants.ᜦ(), LayoutConstants.ᜊ().Width, LayoutConstants.ᜊ().Height);
        }
        else if (angle > 180f && angle < 180f + (90f - diagonalAngle))
        {
            if (adjustY < 0f)
                textRect = new RectangleF(LayoutConstants.ᜆ() + offsetX, LayoutConstants.ᜦ() + offsetY, LayoutConstants.ᜊ().Width, LayoutConstants.ᜊ().Height);
            else
                textRect = new RectangleF(LayoutConstants.ᜆ() + offsetX, LayoutConstants.ᜦ(), LayoutConstants.ᜊ().Width, LayoutConstants.ᜊ().Height);
        }
        else if (angle > 180f + (90f - diagonalAngle) && angle <= 270f)
        {
            if (adjustX < 0f)
                textRect = new RectangleF(LayoutConstants.ᜆ() + offsetX, LayoutConstants.ᜦ() + offsetY, LayoutConstants.ᜊ().Width, LayoutConstants.ᜊ().Height);
            else
                textRect = new RectangleF(LayoutConstants.ᜆ(), LayoutConstants.ᜦ() + offsetY, LayoutConstants.ᜊ().Width, LayoutConstants.ᜊ().Height);
        }
        else if (angle > 270f && angle < 270f + diagonalAngle)
        {
            textRect = new RectangleF(LayoutConstants.ᜆ(), LayoutConstants.ᜦ() + offsetY, LayoutConstants.ᜊ().Width, LayoutConstants.ᜊ().Height);
        }
        else if (angle > 270f + diagonalAngle && angle < 360f)
        {
            if (adjustY < 0f)
                textRect = new RectangleF(LayoutConstants.ᜆ(), LayoutConstants.ᜦ() + offsetY, LayoutConstants.ᜊ().Width, LayoutConstants.ᜊ().Height);
            else
                textRect = LayoutConstants.ᜊ();
        }

        RectangleF layoutRect = textRect;
        // Unless LayoutConstants.ᜇ().ᜊ() is true, the box shrinks by half of ᜇ().ᜃ() on every
        // side. A value of 4 takes 2 off each edge, so the width and the height each lose 4.
        if (!LayoutConstants.ᜇ().ᜊ())
            layoutRect.Inflate(-(LayoutConstants.ᜇ().ᜃ() / 2f), -(LayoutConstants.ᜇ().ᜃ() / 2f));
        // The value from BrushFactory2.ᜀ is applied at most once. ShapeKind ᜇ and ᜉ shift the box
        // right by it without changing its width. The default kind and ᜈ subtract it from the
        // width instead, and any other kind leaves the box unchanged.
        float indent = BrushFactory2.ᜀ(LayoutConstants.ᜡ());
        if (LayoutConstants.uwk() == ShapeKind.ᜇ || LayoutConstants.uwk() == ShapeKind.ᜉ)
            layoutRect.X += indent;
        else if (LayoutConstants.uwk() == default(ShapeKind) || LayoutConstants.uwk() == ShapeKind.ᜈ)
            layoutRect.Width -= indent;
        // Passes the final box to BrushFactory2.ᜀ, together with GraphicsHelper, LayoutConstants
        // and the remaining layout values read from LayoutConstants.
        BrushFactory2.ᜀ(GraphicsHelper, LayoutConstants, layoutRect, LayoutConstants.ᜍ(), LayoutConstants.uwn(), LayoutConstants.ᜡ(), LayoutConstants.ᜋ(), LayoutConstants.uwk(), LayoutConstants.uwl());
    }
}
