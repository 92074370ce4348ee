/*
 * Builds the outline of a rounded-rectangle callout with a triangular tail, and places its text
 * rectangle, from two adjustment values read from Shape.ᜮ.ᜀ. CreatePath and RenderContent each
 * read the commands with ids 327 and 328, keeping 1111 and 26041 when none match. Each scales the
 * values by the box size over 21600 to get the tip offset, turns the tip into an angle and picks
 * one of eight sectors around the box. CreatePath uses the sector to choose the edge that carries
 * the tail, and whether the body is moved right or down so the tip lands on the bounds edge.
 * RenderContent repeats the same arithmetic and gives the text rectangle the same moves. The two
 * methods share no state, so a change to the sector rules must be made in both.
 */
using System;

/// <summary>
/// Subclass of ShapeRenderer6 that overrides CreatePath and RenderContent; the constructor only
/// forwards its arguments to the base.
/// </summary>
internal class RoundedCalloutShape : ShapeRenderer6 {
    internal RoundedCalloutShape(RenderContext2 A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3) {
    }

    /// <summary>
    /// Returns a newly created GraphicsPath holding one closed figure. The body is sized from
    /// bounds, but depending on the tip it may be drawn moved right by tipX or down by tipY.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(
        System.Drawing.RectangleF bounds) {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        float tipX = 0;
        float tipY = 0;
        System.Drawing.PointF[] points = new System.Drawing.PointF[7];
        // The corner arc box is 30% of the shorter side, so each corner radius is 15%; for 100 by
        // 50 bounds the box is 15 by 15 and the radius is 7.5.
        float diameter = 2 * Math.Min(bounds.Width, bounds.Height) * 0.15f;
        // Defaults kept when no command with id 327 or 328 is present. Each matching command
        // overwrites the value, so the last match in the list wins.
        float adjustX = 1111;
        float adjustY = 26041;
        // The foreach casts each element to PathCommand2, so the list must hold only that type.
        System.Collections.ArrayList adjustments = Shape.ᜮ.ᜀ;
        if (adjustments.Count > 0) {
            foreach (PathCommand2 command in adjustments) {
                // Commands are matched by the number ᜀ() returns. ᜁ() supplies the value, and
                // Convert.ToSingle throws if that value cannot become a float.
                if (command.ᜀ() == 327) {
                    adjustX = Convert.ToSingle(command.ᜁ());
                    continue;
                }

                if (command.ᜀ() == 328) {
                    adjustY = Convert.ToSingle(command.ᜁ());
                }
            }

            // Abs drops the sign, so tipX and tipY are distances and the sign survives only in
            // adjustX and adjustY, which later choose the quadrant. Dividing by 21600 maps 21600
            // to the full size: adjustX 10800 on a 100-wide box gives tipX 50.
            tipX = Math.Abs(bounds.Width * (adjustX / 21600f));
            tipY = Math.Abs(bounds.Height * (adjustY / 21600f));
            // A tip inside the box, with both adjustments positive, needs no tail, so a plain
            // rounded rectangle is returned at once. Negative values skip this exit even when
            // their magnitude fits.
            if (adjustX > 0 && adjustY > 0 && tipX <= bounds.Width && tipY <= bounds.Height) {
                System.Drawing.SizeF size = new System.Drawing.SizeF(diameter, diameter);
                System.Drawing.RectangleF corner = new System.Drawing.RectangleF(bounds.Location, size);
                // The four arcs run clockwise from the top-left corner by moving one copy of the
                // corner box. GraphicsPath joins consecutive arcs in a figure with straight lines,
                // and these lines form the edges.
                path.AddArc(corner, 180, 90);
                corner.X = bounds.Right - diameter;
                path.AddArc(corner, 270, 90);
                corner.Y = bounds.Bottom - diameter;
                path.AddArc(corner, 0, 90);
                corner.X = bounds.Left;
                path.AddArc(corner, 90, 90);
                path.CloseFigure();
                return path;
            }
        }
        else {
            // With no adjustment commands the defaults are used. On 100 by 50 bounds they give
            // tipX about 5.14 and tipY about 60.28, a tip below the box, so the early exit above
            // never applies here.
            adjustX = 1111;
            adjustY = 26041;
            tipX = bounds.Width * Math.Abs(adjustX / (float)(21600));
            tipY = bounds.Height * Math.Abs(adjustY / (float)(21600));
        }

        // Angle in degrees between the vertical and the centre-to-corner diagonal. For 100 by 50
        // it is atan(2), about 63.43, so the sector limits below are 26.57, 90, 153.43, 180,
        // 206.57, 270, 333.43 and 360.
        float diagonalAngle = (float)(Math.Atan(bounds.Width / bounds.Height) * 180 / Math.PI);
        float angle = 0;
        // The signs of the two adjustments pick the quadrant, and each branch turns the tip into a
        // direction in degrees that grows clockwise on screen from pointing right.
        if (adjustX > 0 && adjustY > 0) {
            if (tipX < bounds.Width / 2f && tipY > bounds.Height) {
                // Default tip on 100 by 50 bounds: (50 - 5.14) / (60.28 - 25) is about 1.27 and
                // its atan is about 51.8, so angle is about 141.8. That falls in the 90 to 153.43
                // sector and puts the tail on the bottom edge.
                angle = 90 + (float)(Math.Atan((bounds.Width / 2f - tipX) / (tipY - bounds.Height / 2f)) * 180 / Math.PI);
            }
            else if (tipX > bounds.Width && tipY < bounds.Height / 2f) {
                angle = 360 - (float)(Math.Atan((bounds.Height / 2f - tipY) / (tipX - bounds.Width / 2f)) * 180 / Math.PI);
            }
            else {
                // This fallback measures from the top-left corner of the box, not the centre. On
                // 100 by 50 bounds, tip (80, 70) passes neither test above and gives atan(70/80),
                // about 41.2, which puts the tail on the bottom edge near the right.
                angle = (float)(Math.Atan(tipY / tipX) * 180 / Math.PI);
            }
        }
        else if (adjustX < 0 && adjustY > 0) {
            if (tipY > bounds.Height / 2f) {
                // Negative adjustX puts the tip left of the box. tipX is already positive, so
                // adding it to half the width gives the horizontal distance from the centre.
                angle = 90 + (float)(Math.Atan((bounds.Width / 2f + tipX) / (tipY - bounds.Height / 2f)) * 180 / Math.PI);
            }
            else {
                angle = 180 + (float)(Math.Atan((bounds.Height / 2f - tipY) / (tipX + bounds.Width / 2f)) * 180 / Math.PI);
            }
        }
        else if (adjustX < 0 && adjustY < 0) {
            // With both adjustments negative the tip is up and to the left, so the angle always
            // lands between 180 and 270.
            angle = 180 + (float)(Math.Atan((bounds.Height / 2f + tipY) / (tipX + bounds.Width / 2f)) * 180 / Math.PI);
        }
        else if (tipX > bounds.Width / 2f) {
            // Every other sign combination, including any zero adjustment, uses the formulas for a
            // tip above the box. Right of centre gives an angle between 270 and 360; otherwise the
            // next branch gives one above 180.
            angle = 360 - (float)(Math.Atan((bounds.Height / 2f + tipY) / (tipX - bounds.Width / 2f)) * 180 / Math.PI);
        }
        else {
            angle = 180 + (float)(Math.Atan((bounds.Height / 2f + tipY) / (bounds.Width / 2f - tipX)) * 180 / Math.PI);
        }

        // The sectors are split by the box diagonals as seen from the centre, with y growing
        // downward, so 90 points straight down and 270 points straight up. 90 - diagonalAngle is
        // the direction of the bottom-right corner. Each sector puts the tail on the side it
        // faces. An angle of exactly 0 or exactly on a boundary other than 270, which the top-left
        // sector takes, matches no branch, which leaves the path empty.
        if (angle > 0 && angle < 90 - diagonalAngle) {
            System.Drawing.SizeF size = new System.Drawing.SizeF(diameter, diameter);
            System.Drawing.RectangleF corner = new System.Drawing.RectangleF(bounds.Location, size);
            // Tail on the right edge, with its base from 58% to 83% of the height. The two tail
            // lines go between the top-right and bottom-right arcs so the outline stays in
            // clockwise order.
            points[0] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.58f);
            points[1] = new System.Drawing.PointF(bounds.X + tipX, bounds.Y + tipY);
            points[2] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.83f);
            path.AddArc(corner, 180, 90);
            corner.X = bounds.Right - diameter;
            path.AddArc(corner, 270, 90);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            corner.Y = bounds.Bottom - diameter;
            path.AddArc(corner, 0, 90);
            corner.X = bounds.Left;
            path.AddArc(corner, 90, 90);
        }
        else if (angle > 90 - diagonalAngle && angle < 90) {
            System.Drawing.SizeF size = new System.Drawing.SizeF(diameter, diameter);
            System.Drawing.RectangleF corner = new System.Drawing.RectangleF(bounds.Location, size);
            // Tail on the bottom edge near the right, with its base from 83% down to 58% of the
            // width. It is drawn after the bottom-right arc because the outline runs right to left
            // along the bottom.
            points[0] = new System.Drawing.PointF(bounds.X + bounds.Width * 0.83f, bounds.Y + bounds.Height);
            points[1] = new System.Drawing.PointF(bounds.X + tipX, bounds.Y + tipY);
            points[2] = new System.Drawing.PointF(bounds.X + bounds.Width * 0.58f, bounds.Y + bounds.Height);
            path.AddArc(corner, 180, 90);
            corner.X = bounds.Right - diameter;
            path.AddArc(corner, 270, 90);
            corner.Y = bounds.Bottom - diameter;
            path.AddArc(corner, 0, 90);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            corner.X = bounds.Left;
            path.AddArc(corner, 90, 90);
        }
        else if (angle > 90 && angle < 90 + diagonalAngle) {
            if (adjustX < 0) {
                System.Drawing.SizeF size = new System.Drawing.SizeF(diameter, diameter);
                // The whole body moves right by tipX so the tip, pinned at bounds.X, sits on the
                // left edge of bounds. The base, from 42% to 17% of the width, moves with the
                // body.
                float shiftX = tipX;
                System.Drawing.RectangleF corner = new System.Drawing.RectangleF(bounds.Location, size);
                points[0] = new System.Drawing.PointF(shiftX + 0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[1] = new System.Drawing.PointF(bounds.X, tipY + bounds.Y);
                points[2] = new System.Drawing.PointF(shiftX + 0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                corner.X += shiftX;
                path.AddArc(corner, 180, 90);
                corner.X = bounds.Right - diameter + shiftX;
                path.AddArc(corner, 270, 90);
                corner.Y = bounds.Bottom - diameter;
                path.AddArc(corner, 0, 90);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                corner.X = bounds.Left + shiftX;
                path.AddArc(corner, 90, 90);
            }
            else {
                System.Drawing.SizeF size = new System.Drawing.SizeF(diameter, diameter);
                System.Drawing.RectangleF corner = new System.Drawing.RectangleF(bounds.Location, size);
                points[0] = new System.Drawing.PointF(0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[1] = new System.Drawing.PointF(bounds.X + tipX, tipY + bounds.Y);
                points[2] = new System.Drawing.PointF(0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                path.AddArc(corner, 180, 90);
                corner.X = bounds.Right - diameter;
                path.AddArc(corner, 270, 90);
                corner.Y = bounds.Bottom - diameter;
                path.AddArc(corner, 0, 90);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                corner.X = bounds.Left;
                path.AddArc(corner, 90, 90);
            }
        }
        else if (angle > 90 + diagonalAngle && angle < 180) {
            System.Drawing.SizeF size = new System.Drawing.SizeF(diameter, diameter);
            System.Drawing.RectangleF corner = new System.Drawing.RectangleF(bounds.Location, size);
            // Tail on the left edge. The body moves right by tipX, and the base sits on the moved
            // left edge from 83% to 58% of the height. The tail lines come after the last arc, and
            // closing the figure joins the tail back to the first arc.
            float shiftX = tipX;
            points[0] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height * 0.83f + bounds.Y);
            points[1] = new System.Drawing.PointF(bounds.X, tipY + bounds.Y);
            points[2] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height * 0.58f + bounds.Y);
            corner.X += shiftX;
            path.AddArc(corner, 180, 90);
            corner.X = bounds.Right - diameter + shiftX;
            path.AddArc(corner, 270, 90);
            corner.Y = bounds.Bottom - diameter;
            path.AddArc(corner, 0, 90);
            corner.X = bounds.Left + shiftX;
            path.AddArc(corner, 90, 90);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
        }
        else if (angle > 180 && angle < 180 + (90 - diagonalAngle)) {
            // Negative adjustY puts the tip above as well, so the body moves right by tipX and
            // down by tipY, and the tip is pinned at the top-left corner of bounds.
            if (adjustY < 0) {
                System.Drawing.SizeF size = new System.Drawing.SizeF(diameter, diameter);
                System.Drawing.RectangleF corner = new System.Drawing.RectangleF(bounds.Location, size);
                float shiftX = tipX;
                float shiftY = tipY;
                points[0] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height * 0.42f + shiftY + bounds.Y);
                points[1] = new System.Drawing.PointF(bounds.X, bounds.Y);
                points[2] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height * 0.17f + shiftY + bounds.Y);
                corner.X += shiftX;
                corner.Y += shiftY;
                path.AddArc(corner, 180, 90);
                corner.X = bounds.Right - diameter + shiftX;
                path.AddArc(corner, 270, 90);
                corner.Y = bounds.Bottom - diameter + shiftY;
                path.AddArc(corner, 0, 90);
                corner.X = bounds.Left + shiftX;
                path.AddArc(corner, 90, 90);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
            }
            else {
                System.Drawing.SizeF size = new System.Drawing.SizeF(diameter, diameter);
                System.Drawing.RectangleF corner = new System.Drawing.RectangleF(bounds.Location, size);
                float shiftX = tipX;
                points[0] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height * 0.42f + bounds.Y);
                points[1] = new System.Drawing.PointF(bounds.X, tipY + bounds.Y);
                points[2] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height * 0.17f + bounds.Y);
                corner.X += shiftX;
                path.AddArc(corner, 180, 90);
                corner.X = bounds.Right - diameter + shiftX;
                path.AddArc(corner, 270, 90);
                corner.Y = bounds.Bottom - diameter;
                path.AddArc(corner, 0, 90);
                corner.X = bounds.Left + shiftX;
                path.AddArc(corner, 90, 90);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
            }
        }
        else if (angle > 180 + (90 - diagonalAngle) && angle <= 270) {
            // Tail on the top edge near the left, drawn right after the top-left arc because the
            // outline runs left to right along the top. Negative adjustX moves the body both right
            // and down, with the tip at the top-left corner of bounds.
            if (adjustX < 0) {
                System.Drawing.SizeF size = new System.Drawing.SizeF(diameter, diameter);
                System.Drawing.RectangleF corner = new System.Drawing.RectangleF(bounds.Location, size);
                float shiftX = tipX;
                float shiftY = tipY;
                points[0] = new System.Drawing.PointF(shiftX + 0.17f * bounds.Width + bounds.X, shiftY + bounds.Y);
                points[1] = new System.Drawing.PointF(bounds.X, bounds.Y);
                points[2] = new System.Drawing.PointF(shiftX + 0.42f * bounds.Width + bounds.X, shiftY + bounds.Y);
                corner.X += shiftX;
                corner.Y += shiftY;
                path.AddArc(corner, 180, 90);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                corner.X = bounds.Right - diameter + shiftX;
                path.AddArc(corner, 270, 90);
                corner.Y = bounds.Bottom - diameter + shiftY;
                path.AddArc(corner, 0, 90);
                corner.X = bounds.Left + shiftX;
                path.AddArc(corner, 90, 90);
            }
            else {
                System.Drawing.SizeF size = new System.Drawing.SizeF(diameter, diameter);
                System.Drawing.RectangleF corner = new System.Drawing.RectangleF(bounds.Location, size);
                // Only a downward move here: the body drops by tipY, and the tip keeps its
                // horizontal offset on the top edge of bounds.
                float shiftY = tipY;
                points[0] = new System.Drawing.PointF(bounds.Width * 0.17f + bounds.X, shiftY + bounds.Y);
                points[1] = new System.Drawing.PointF(bounds.X + tipX, bounds.Y);
                points[2] = new System.Drawing.PointF(0.42f * bounds.Width + bounds.X, shiftY + bounds.Y);
                corner.Y += shiftY;
                path.AddArc(corner, 180, 90);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                corner.X = bounds.Right - diameter;
                path.AddArc(corner, 270, 90);
                corner.Y = bounds.Bottom - diameter + shiftY;
                path.AddArc(corner, 0, 90);
                corner.X = bounds.Left;
                path.AddArc(corner, 90, 90);
            }
        }
        else if (angle > 270 && angle < 270 + diagonalAngle) {
            System.Drawing.SizeF size = new System.Drawing.SizeF(diameter, diameter);
            System.Drawing.RectangleF corner = new System.Drawing.RectangleF(bounds.Location, size);
            // Tail on the top edge near the right, with its base from 58% to 83% of the width. The
            // body moves down by tipY so the tip sits on bounds.Y.
            float shiftY = tipY;
            points[0] = new System.Drawing.PointF(0.58f * bounds.Width + bounds.X, shiftY + bounds.Y);
            points[1] = new System.Drawing.PointF(bounds.X + tipX, bounds.Y);
            points[2] = new System.Drawing.PointF(0.83f * bounds.Width + bounds.X, shiftY + bounds.Y);
            corner.Y += shiftY;
            path.AddArc(corner, 180, 90);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            corner.X = bounds.Right - diameter;
            path.AddArc(corner, 270, 90);
            corner.Y = bounds.Bottom - diameter + shiftY;
            path.AddArc(corner, 0, 90);
            corner.X = bounds.Left;
            path.AddArc(corner, 90, 90);
        }
        else if (angle > 270 + diagonalAngle && angle < 360) {
            // Tail on the right edge near the top, with its base from 17% to 42% of the height,
            // placed between the top-right and bottom-right arcs. Negative adjustY also moves the
            // body down by tipY, with the tip on bounds.Y.
            if (adjustY < 0) {
                System.Drawing.SizeF size = new System.Drawing.SizeF(diameter, diameter);
                System.Drawing.RectangleF corner = new System.Drawing.RectangleF(bounds.Location, size);
                float shiftY = tipY;
                points[0] = new System.Drawing.PointF(bounds.Width + bounds.X, shiftY + bounds.Height * 0.17f + bounds.Y);
                points[1] = new System.Drawing.PointF(bounds.X + tipX, bounds.Y);
                points[2] = new System.Drawing.PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + shiftY + bounds.Y);
                corner.Y += shiftY;
                path.AddArc(corner, 180, 90);
                corner.X = bounds.Right - diameter;
                path.AddArc(corner, 270, 90);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                corner.Y = bounds.Bottom - diameter + shiftY;
                path.AddArc(corner, 0, 90);
                corner.X = bounds.Left;
                path.AddArc(corner, 90, 90);
            }
            else {
                System.Drawing.SizeF size = new System.Drawing.SizeF(diameter, diameter);
                System.Drawing.RectangleF corner = new System.Drawing.RectangleF(bounds.Location, size);
                points[0] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height * 0.17f + bounds.Y);
                points[1] = new System.Drawing.PointF(bounds.X + tipX, bounds.Y + tipY);
                points[2] = new System.Drawing.PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + bounds.Y);
                path.AddArc(corner, 180, 90);
                corner.X = bounds.Right - diameter;
                path.AddArc(corner, 270, 90);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                corner.Y = bounds.Bottom - diameter;
                path.AddArc(corner, 0, 90);
                corner.X = bounds.Left;
                path.AddArc(corner, 90, 90);
            }
        }

        // Closing joins the last point back to the start of the top-left arc. For the sectors
        // whose tail is drawn last, this closing segment finishes the tail.
        path.CloseFigure();
        return path;
    }

    /// <summary>
    /// Repeats the tip and angle arithmetic of CreatePath, with Shape.ᜏ() and Shape.uwo() where
    /// CreatePath uses the bounds width and height. It then moves the rectangle from Shape.ᜊ() by
    /// the same amounts CreatePath moves the body, so the text follows the body and not the tail.
    /// There is no inside-tip exit here, so such a tip still picks a sector.
    /// </summary>
    internal override void RenderContent() {
        Canvas.ᜃ();
        float tipX = 0;
        float tipY = 0;
        float adjustX = 1111;
        float adjustY = 26041;
        System.Collections.ArrayList adjustments = Shape.ᜮ.ᜀ;
        if (adjustments.Count > 0) {
            foreach (PathCommand2 command in adjustments) {
                if (command.ᜀ() == 327) {
                    adjustX = Convert.ToSingle(command.ᜁ());
                    continue;
                }

                if (command.ᜀ() == 328) {
                    adjustY = Convert.ToSingle(command.ᜁ());
                }
            }

            // Same scaling as CreatePath: an adjustX of 21600 maps to the full Shape.ᜏ() value.
            tipX = Math.Abs(Shape.ᜏ() * (adjustX / 21600f));
            tipY = Math.Abs(Shape.uwo() * (adjustY / 21600f));
        }
        else {
            adjustX = 1111;
            adjustY = 26041;
            tipX = Shape.ᜏ() * Math.Abs(adjustX / (float)(21600));
            tipY = Shape.uwo() * Math.Abs(adjustY / (float)(21600));
        }

        // The sector limits match CreatePath, so both methods sort a given tip alike while
        // Shape.ᜏ() and Shape.uwo() equal the bounds width and height given to CreatePath.
        float diagonalAngle = (float)(Math.Atan(Shape.ᜏ() / Shape.uwo()) * 180 / Math.PI);
        float angle = 0;
        if (adjustX > 0 && adjustY > 0) {
            if (tipX < Shape.ᜏ() / 2f && tipY > Shape.uwo()) {
                angle = 90 + (float)(Math.Atan((Shape.ᜏ() / 2f - tipX) / (tipY - Shape.uwo() / 2f)) * 180 / Math.PI);
            }
            else if (tipX > Shape.ᜏ() && tipY < Shape.uwo() / 2f) {
                angle = 360 - (float)(Math.Atan((Shape.uwo() / 2f - tipY) / (tipX - Shape.ᜏ() / 2f)) *
                                      180 / Math.PI);
            }
            else {
                angle = (float)(Math.Atan(tipY / tipX) * 180 / Math.PI);
            }
        }
        else if (adjustX < 0 && adjustY > 0) {
            if (tipY > Shape.uwo() / 2f) {
                angle = 90 + (float)(Math.Atan((Shape.ᜏ() / 2f + tipX) / (tipY - Shape.uwo() / 2f)) * 180 / Math.PI);
            }
            else {
                angle = 180 + (float)(Math.Atan((Shape.uwo() / 2f - tipY) / (tipX + Shape.ᜏ() / 2f)) * 180 / Math.PI);
            }
        }
        else if (adjustX < 0 && adjustY < 0) {
            angle = 180 + (float)(Math.Atan((Shape.uwo() / 2f + tipY) / (tipX + Shape.ᜏ() / 2f)) * 180 / Math.PI);
        }
        else if (tipX > Shape.ᜏ() / 2f) {
            angle = 360 - (float)(Math.Atan((Shape.uwo() / 2f + tipY) / (tipX - Shape.ᜏ() / 2f)) *
                                  180 / Math.PI);
        }
        else {
            angle = 180 + (float)(Math.Atan((Shape.uwo() / 2f + tipY) / (Shape.ᜏ() / 2f - tipX)) * 180 / Math.PI);
        }

        // An angle of 0 or one on a sector boundary other than 270 matches no branch and leaves
        // this as the default empty rectangle at the origin.
        System.Drawing.RectangleF textBounds = default(System.Drawing.RectangleF);
        if (angle > 0 && angle < 90 - diagonalAngle) {
            textBounds = Shape.ᜊ();
        }
        else if (angle > 90 - diagonalAngle && angle < 90) {
            textBounds = Shape.ᜊ();
        }
        else if (angle > 90 && angle < 90 + diagonalAngle) {
            if (adjustX < 0) {
                // The rectangle keeps the size from Shape.ᜊ(). Its offsets follow CreatePath: tipX
                // is added wherever that method moves corner.X, and tipY wherever it moves
                // corner.Y.
                textBounds = new System.Drawing.RectangleF(Shape.ᜆ() + tipX, Shape.ᜦ(), Shape.ᜊ().Width, Shape.ᜊ().Height);
            }
            else {
                textBounds = Shape.ᜊ();
            }
        }
        else if (angle > 90 + diagonalAngle && angle < 180) {
            textBounds = new System.Drawing.RectangleF(Shape.ᜆ() + tipX, Shape.ᜦ(), Shape.ᜊ().Width, Shape.ᜊ().Height);
        }
        else if (angle > 180 && angle < 180 + (90 - diagonalAngle)) {
            if (adjustY < 0) {
                textBounds = new System.Drawing.RectangleF(Shape.ᜆ() + tipX, Shape.ᜦ() + tipY, Shape.ᜊ().Width, Shape.ᜊ().Height);
            }
            else {
                textBounds = new System.Drawing.RectangleF(Shape.ᜆ() + tipX, Shape.ᜦ(), Shape.ᜊ().Width, Shape.ᜊ().Height);
            }
        }
        else if (angle > 180 + (90 - diagonalAngle) && angle <= 270) {
            if (adjustX < 0) {
                textBounds = new System.Drawing.RectangleF(Shape.ᜆ() + tipX, Shape.ᜦ() + tipY, Shape.ᜊ().Width, Shape.ᜊ().Height);
            }
            else {
                textBounds = new System.Drawing.RectangleF(Shape.ᜆ(), Shape.ᜦ() + tipY, Shape.ᜊ().Width, Shape.ᜊ().Height);
            }
        }
        else if (angle > 270 && angle < 270 + diagonalAngle) {
            textBounds = new System.Drawing.RectangleF(Shape.ᜆ(), Shape.ᜦ() + tipY, Shape.ᜊ().Width, Shape.ᜊ().Height);
        }
        else if (angle > 270 + diagonalAngle && angle < 360) {
            if (adjustY < 0) {
                textBounds = new System.Drawing.RectangleF(Shape.ᜆ(), Shape.ᜦ() + tipY, Shape.ᜊ().Width, Shape.ᜊ().Height);
            }
            else {
                textBounds = Shape.ᜊ();
            }
        }

        // Unless Shape.ᜇ().ᜊ() is true, each side is pulled in by half of Shape.ᜇ().ᜃ(); a value
        // of 4 takes 2 off every side and 4 off the width and the height.
        if (!Shape.ᜇ().ᜊ()) {
            textBounds.Inflate(-(Shape.ᜇ().ᜃ() / 2f), -(Shape.ᜇ().ᜃ() / 2f));
        }

        // The inset moves the left edge right for TokenKind7.ᜇ and ᜉ, or trims it from the right
        // for the default value and ᜈ; any other kind leaves the rectangle unchanged.
        float inset = BrushFactory2.ᜀ(Shape.ᜡ());
        if (Shape.uwp() == TokenKind7.ᜇ || Shape.uwp() == TokenKind7.ᜉ) {
            textBounds.X += inset;
        }
        else if (Shape.uwp() == default(TokenKind7) || Shape.uwp() == TokenKind7.ᜈ) {
            textBounds.Width -= inset;
        }

        // The final rectangle goes, with Canvas and further values from Shape, to the
        // nine-argument BrushFactory2.ᜀ overload.
        BrushFactory2.ᜀ(Canvas, Shape, textBounds, Shape.ᜍ(), Shape.uws(), Shape.ᜡ(), Shape.ᜋ(), Shape.uwp(), Shape.uwq());
    }
}
