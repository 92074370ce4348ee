/*
 * Builds and draws a rounded-rectangle callout whose pointed tail runs out to a tip point set by
 * two adjustment values. The constructor may install a mirror matrix on GraphicsHelper based on
 * ChartContext.aqeh. __n5feceb66ffc86f38d952786c turns the adjustments into a tip position, sorts
 * the tip into one of eight angular sectors, and builds the outline with the tail spliced into the
 * matching side. RenderShape repeats the same tip and sector maths with ChartContext sizes, shifts
 * the drawing rectangle to match, and hands it to DashConverter.okn. The two methods must keep
 * identical sector rules, or the drawn rectangle and the outline will disagree.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Callout shape whose outline and drawing rectangle both depend on where the tail tip falls
/// relative to the body.
/// </summary>
internal class CalloutShape : ShapeBase
{
    /// <summary>
    /// After base setup, picks a mirror transform from aqeh; any value other than 1 to 4 leaves
    /// GraphicsHelper untouched.
    /// </summary>
    internal CalloutShape(RenderContext context, float left, float top, ShapeStyle style)
        : base(context,left,top,style)
    {
        switch (this.ChartContext.aqeh)
        {
            case 1:
                // Maps x to Width - x and keeps y, a horizontal flip across the aqgm() area; with
                // Width 300, x 50 becomes 250.
                Matrix mirrorX=new Matrix(-1, 0, 0, 1, this.ChartContext.aqgm().Width, 0);
                this.GraphicsHelper.__n6b86b273ff34fce19d6b804e(mirrorX);
                break;
            case 2:
                // Maps y to Height - y and keeps x, a vertical flip; with Height 120, y 20 becomes
                // 100.
                Matrix mirrorY = new Matrix(1, 0, 0, -1, 0, this.ChartContext.aqgm().Height);
                this.GraphicsHelper.__n6b86b273ff34fce19d6b804e(mirrorY);
                break;
            case 3:
                // Flips both axes, so (x, y) becomes (Width - x, Height - y).
                Matrix mirrorXY=new Matrix(-1, 0, 0, -1, this.ChartContext.aqgm().Width, this.ChartContext.aqgm().Height);
                this.GraphicsHelper.__n6b86b273ff34fce19d6b804e(mirrorXY);
                break;
            case 4:
                // Applies the same horizontal flip as case 1.
                Matrix mirror=new Matrix(-1, 0, 0, 1, this.ChartContext.aqgm().Width, 0);
                this.GraphicsHelper.__n6b86b273ff34fce19d6b804e(mirror);
                break;
        }
    }

    /// <summary>
    /// Returns a closed outline in the coordinates of bounds: either a plain rounded rectangle when
    /// the tip lies inside, or a rounded body with a three-point tail spliced into one side or
    /// corner.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath path;
        path = new GraphicsPath();
        Single adjustX = 0, adjustY = 0, tipX = 0, tipY = 0;
        float rot;
        float raiseAngle;
        float shiftX, shiftY;
        PointF[] points = new PointF[7];
        // The value passed to AddArc is the arc's ellipse diameter, so the corner radius is 0.15
        // of the shorter side; for 200 by 100, rad is 30 and the radius is 15.
        float rad = 2*Math.Min(bounds.Width, bounds.Height)*0.15f;

        // Default adjustments, used when ChartContext.aqeu has fewer than two values or is null;
        // the tip fractions below are these divided by 100000.
        adjustX = -20473;
        adjustY = 61957;
        // Math.Abs drops the sign, so tipX is always at least half the width and tipY at least
        // half the height from the bounds origin. The sign survives only in adjustX and adjustY,
        // which choose the quadrant. For 200 by 100 with defaults: tipX = 100 + 40.946 = 140.946,
        // tipY = 50 + 61.957 = 111.957.
        tipX = bounds.Width / 2 + bounds.Width * Math.Abs(-0.20473f);
        tipY = bounds.Height / 2 + bounds.Height * Math.Abs(0.61957f);
        if (this.ChartContext.aqeu != null)
        {
            if (this.ChartContext.aqeu.mdt.Count > 1)
            {
                // Both values are needed; with zero or one value the defaults stay. A value
                // Convert.ToSingle cannot convert throws out of this method.
                adjustX = Convert.ToSingle(this.ChartContext.aqeu.mdt[0]);
                adjustY = Convert.ToSingle(this.ChartContext.aqeu.mdt[1]);
                tipX = bounds.Width / 2 + bounds.Width * Math.Abs(Convert.ToSingle(this.ChartContext.aqeu.mdt[0]) / 100000);
                tipY = bounds.Height / 2 + bounds.Height * Math.Abs(Convert.ToSingle(this.ChartContext.aqeu.mdt[1]) / 100000);
            }
            // A tip within the width and height yields a tail-less rounded rectangle, returned
            // early. This test runs only when aqeu is non-null.
            if (tipX <= bounds.Width && tipY <= bounds.Height)
            {
                // Four quarter arcs go clockwise from the top-left corner. GraphicsPath joins each
                // arc to the next with a straight line, and those lines form the sides.
                path.AddArc(bounds.X, bounds.Y, rad, rad, 180, 90);
                path.AddArc(bounds.Right - rad, bounds.Y, rad, rad, 270, 90);
                path.AddArc(bounds.Right - rad, bounds.Bottom - rad, rad, rad, 0, 90);
                path.AddArc(bounds.Left, bounds.Bottom - rad, rad, rad, 90, 90);
                path.CloseFigure();
                return path;
            }
        }
        // Angle of the bounds diagonal measured from vertical. It splits each quadrant into two
        // sectors; 200 by 100 gives atan(2) ≈ 63.43°. A zero height gives an infinite ratio and
        // 90°.
        raiseAngle = (float)(Math.Atan(bounds.Width / bounds.Height) * 180 / Math.PI);
        rot = 0;
        // The atan of two positive lengths lies between 0 and 90°. The sign pair maps it into a
        // quadrant: (+,+) gives 0–90, (-,+) gives 90–180, (-,-) gives 180–270, and the rest give
        // 270–360. The default example gives 180 - 38.46 ≈ 141.54°.
        if (adjustX > 0 && adjustY > 0)
        {
            rot = (Single)(Math.Atan(tipY / tipX) * 180 / Math.PI);
        }
        else if (adjustX < 0 && adjustY > 0)
        {
            rot = 180f - (Single)(Math.Atan(tipY / tipX) * 180 / Math.PI);
        }
        else if (adjustX < 0 && adjustY < 0)
        {
            rot = 180f + (Single)(Math.Atan(tipY / tipX) * 180 / Math.PI);
        }
        else
        {
            // Covers (+,-) and any case where either adjustment is zero.
            rot = 360f - (Single)(Math.Atan(tipY / tipX) * 180 / Math.PI);
        }

        // Eight sectors are tested with strict comparisons, so a rot exactly on a boundary such as
        // 90° matches none and only CloseFigure runs. This first sector puts the tail on the right
        // edge, between 58% and 83% of the height.
        if (rot > 0f && rot < 90f - raiseAngle)
        {
            points[0] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.58F);
            points[1] = new PointF(bounds.X + tipX, bounds.Y + tipY);
            points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.83F);
            path.AddArc(bounds.X, bounds.Y, rad, rad, 180, 90);
            path.AddArc(bounds.Right - rad, bounds.Y, rad, rad, 270, 90);
            // The tail sits between the top-right and bottom-right arcs, so the outline runs down
            // the right side, out to the tip and back.
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            path.AddArc(bounds.Right - rad, bounds.Bottom - rad, rad, rad, 0, 90);
            path.AddArc(bounds.Left, bounds.Bottom - rad, rad, rad, 90, 90);
        }
        else if (rot > 90f - raiseAngle && rot < 90f)
        {
            // The tail comes off the bottom edge, from 83% back to 58% of the width, and is added
            // after the bottom-right arc so it follows the clockwise order.
            points[0] = new PointF(bounds.X + bounds.Width * 0.83F, bounds.Y + bounds.Height);
            points[1] = new PointF(bounds.X + tipX, bounds.Y + tipY);
            points[2] = new PointF(bounds.X + bounds.Width * 0.58F, bounds.Y + bounds.Height);
            path.AddArc(bounds.X, bounds.Y, rad, rad, 180, 90);
            path.AddArc(bounds.Right - rad, bounds.Y, rad, rad, 270, 90);
            path.AddArc(bounds.Right - rad, bounds.Bottom - rad, rad, rad, 0, 90);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            path.AddArc(bounds.Left, bounds.Bottom - rad, rad, rad, 90, 90);
        }
        else if (rot > 90f && rot < 90f + raiseAngle)
        {
            // The default example reaches this sector (141.54° < 153.43°) with tipX 140.946 ≤ 200,
            // so it takes the else branch.
            if (tipX > bounds.Width)
            {
                // When the tip is past the width, the body moves right by the overshoot and the
                // tip is pinned at bounds.X, left of the moved body.
                shiftX = tipX - bounds.Width;
                points[0] = new PointF(shiftX + 0.42F * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[1] = new PointF(bounds.X, tipY + bounds.Y);
                points[2] = new PointF(shiftX + 0.17F * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                path.AddArc(bounds.X + shiftX, bounds.Y, rad, rad, 180, 90);
                path.AddArc(bounds.Right - rad + shiftX, bounds.Y, rad, rad, 270, 90);
                path.AddArc(bounds.Right - rad + shiftX, bounds.Bottom - rad, rad, rad, 0, 90);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddArc(bounds.Left + shiftX, bounds.Bottom - rad, rad, rad, 90, 90);
            }
            else
            {
                points[0] = new PointF(0.42F * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                // The x is mirrored as width - tipX, so the tip lands left of centre; in the
                // example it is 200 - 140.946 ≈ 59.05, with y 111.957 below the body.
                points[1] = new PointF(bounds.X + bounds.Width - tipX, tipY + bounds.Y);
                points[2] = new PointF(0.17F * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                path.AddArc(bounds.X, bounds.Y, rad, rad, 180, 90);
                path.AddArc(bounds.Right - rad, bounds.Y, rad, rad, 270, 90);
                path.AddArc(bounds.Right - rad, bounds.Bottom - rad, rad, rad, 0, 90);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddArc(bounds.Left, bounds.Bottom - rad, rad, rad, 90, 90);
            }
        }
        else if (rot > 90f + raiseAngle && rot < 180f)
        {
            // The tail sits on the left side, between 83% and 58% of the height, and is appended
            // after all four arcs. The body is shifted right by shiftX so the tip can stay at
            // bounds.X.
            shiftX = tipX - bounds.Width;
            points[0] = new PointF(shiftX + bounds.X, bounds.Height * 0.83F + bounds.Y);
            points[1] = new PointF(bounds.X, tipY + bounds.Y);
            points[2] = new PointF(shiftX + bounds.X, bounds.Height * 0.58F + bounds.Y);
            path.AddArc(bounds.X + shiftX, bounds.Y, rad, rad, 180, 90);
            path.AddArc(bounds.Right - rad + shiftX, bounds.Y, rad, rad, 270, 90);
            path.AddArc(bounds.Right - rad + shiftX, bounds.Bottom - rad, rad, rad, 0, 90);
            path.AddArc(bounds.Left + shiftX, bounds.Bottom - rad, rad, rad, 90, 90);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
        }
        else if (rot > 180f && rot < 180f + (90f - raiseAngle))
        {
            shiftX = tipX - bounds.Width;
            // Third quadrant, so the tip is up and to the left. If tipY also exceeds the height,
            // the body shifts on both axes and the tip is pinned at the bounds corner.
            if (tipY > bounds.Height)
            {
                shiftY = tipY - bounds.Height;
                points[0] = new PointF(shiftX + bounds.X, bounds.Height * 0.42F + shiftY + bounds.Y);
                points[1] = new PointF(bounds.X, bounds.Y);
                points[2] = new PointF(shiftX + bounds.X, bounds.Height * 0.17F + shiftY + bounds.Y);
                path.AddArc(bounds.X + shiftX, bounds.Y + shiftY, rad, rad, 180, 90);
                path.AddArc(bounds.Right - rad + shiftX, bounds.Y + shiftY, rad, rad, 270, 90);
                path.AddArc(bounds.Right - rad + shiftX, bounds.Bottom - rad + shiftY, rad, rad, 0, 90);
                path.AddArc(bounds.Left + shiftX, bounds.Bottom - rad + shiftY, rad, rad, 90, 90);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
            }
            else
            {
                points[0] = new PointF(shiftX + bounds.X, bounds.Height * 0.42F + bounds.Y);
                // Without vertical overshoot, the tip's y is mirrored as height - tipY, putting it
                // above centre on the left.
                points[1] = new PointF(bounds.X, bounds.Height - tipY + bounds.Y);
                points[2] = new PointF(shiftX + bounds.X, bounds.Height * 0.17F + bounds.Y);
                path.AddArc(bounds.X + shiftX, bounds.Y, rad, rad, 180, 90);
                path.AddArc(bounds.Right - rad + shiftX, bounds.Y, rad, rad, 270, 90);
                path.AddArc(bounds.Right - rad + shiftX, bounds.Bottom - rad, rad, rad, 0, 90);
                path.AddArc(bounds.Left + shiftX, bounds.Bottom - rad, rad, rad, 90, 90);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
            }
        }
        else if (rot > 180f + (90f - raiseAngle) && rot < 270f)
        {
            shiftY = tipY - bounds.Height;
            // The tail leaves the top edge between 17% and 42% of the width, right after the
            // top-left arc. shiftY moves the body down so the tip can sit on bounds.Y.
            if (tipX > bounds.Width)
            {
                shiftX = tipX - bounds.Width;
                points[0] = new PointF(shiftX + 0.17F * bounds.Width + bounds.X, shiftY + bounds.Y);
                points[1] = new PointF(bounds.X, bounds.Y);
                points[2] = new PointF(shiftX + 0.42F * bounds.Width + bounds.X, shiftY + bounds.Y);
                path.AddArc(bounds.X + shiftX, bounds.Y + shiftY, rad, rad, 180, 90);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddArc(bounds.Right - rad + shiftX, bounds.Y + shiftY, rad, rad, 270, 90);
                path.AddArc(bounds.Right - rad + shiftX, bounds.Bottom - rad + shiftY, rad, rad, 0, 90);
                path.AddArc(bounds.Left + shiftX, bounds.Bottom - rad + shiftY, rad, rad, 90, 90);
            }
            else
            {
                points[0] = new PointF(bounds.Width * 0.17F + bounds.X, shiftY + bounds.Y);
                // The x is mirrored as width - tipX, matching the bottom-edge case of the second
                // quadrant.
                points[1] = new PointF(bounds.X + bounds.Width - tipX, bounds.Y);
                points[2] = new PointF(0.42F * bounds.Width + bounds.X, shiftY + bounds.Y);
                path.AddArc(bounds.X, bounds.Y + shiftY, rad, rad, 180, 90);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddArc(bounds.Right - rad, bounds.Y + shiftY, rad, rad, 270, 90);
                path.AddArc(bounds.Right - rad, bounds.Bottom - rad + shiftY, rad, rad, 0, 90);
                path.AddArc(bounds.Left, bounds.Bottom - rad + shiftY, rad, rad, 90, 90);
            }
        }
        else if (rot > 270f && rot < 270f + raiseAngle)
        {
            shiftY = tipY - bounds.Height;
            // Fourth-quadrant steep sector: the tail is on the top edge between 58% and 83%, and
            // the tip keeps its unmirrored x, right of centre.
            points[0] = new PointF(0.58F * bounds.Width + bounds.X, shiftY + bounds.Y);
            points[1] = new PointF(bounds.X + tipX, bounds.Y);
            points[2] = new PointF(0.83F * bounds.Width + bounds.X, shiftY + bounds.Y);
            path.AddArc(bounds.X, bounds.Y + shiftY, rad, rad, 180, 90);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            path.AddArc(bounds.Right - rad, bounds.Y + shiftY, rad, rad, 270, 90);
            path.AddArc(bounds.Right - rad, bounds.Bottom - rad + shiftY, rad, rad, 0, 90);
            path.AddArc(bounds.Left, bounds.Bottom - rad + shiftY, rad, rad, 90, 90);
        }
        else if (rot > 270f + raiseAngle && rot < 360f)
        {
            // Shallow fourth-quadrant sector: the tail is on the right edge between 17% and 42% of
            // the height. The tip goes to bounds.Y when the body had to move down.
            if (tipY > bounds.Height)
            {
                shiftY = tipY - bounds.Height;
                points[0] = new PointF(bounds.Width + bounds.X, shiftY + bounds.Height * 0.17F + bounds.Y);
                points[1] = new PointF(bounds.X + tipX, bounds.Y);
                points[2] = new PointF(bounds.Width + bounds.X, 0.42F * bounds.Height + shiftY + bounds.Y);
                path.AddArc(bounds.X, bounds.Y + shiftY, rad, rad, 180, 90);
                path.AddArc(bounds.Right - rad, bounds.Y + shiftY, rad, rad, 270, 90);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddArc(bounds.Right - rad, bounds.Bottom - rad + shiftY, rad, rad, 0, 90);
                path.AddArc(bounds.Left, bounds.Bottom - rad + shiftY, rad, rad, 90, 90);
            }
            else
            {
                points[0] = new PointF(bounds.Width + bounds.X, bounds.Height * 0.17F + bounds.Y);
                points[1] = new PointF(bounds.X + tipX, bounds.Y + bounds.Height - tipY);
                points[2] = new PointF(bounds.Width + bounds.X, 0.42F * bounds.Height + bounds.Y);
                path.AddArc(bounds.X, bounds.Y, rad, rad, 180, 90);
                path.AddArc(bounds.Right - rad, bounds.Y, rad, rad, 270, 90);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddArc(bounds.Right - rad, bounds.Bottom - rad, rad, rad, 0, 90);
                path.AddArc(bounds.Left, bounds.Bottom - rad, rad, rad, 90, 90);
            }
        }
        // Closes the figure so the last arc joins back to the start of the first.
        path.CloseFigure();

        return path;
    }

    /// <summary>
    /// Computes the rectangle the callout body occupies, insets it for line width and arrow style,
    /// and passes it with the shape's style values to DashConverter.okn for drawing.
    /// </summary>
    internal override void RenderShape()
    {
        Single offsetX = 0f, offsetY = 0f, tipX = 0f, tipY = 0f, adjustX = 0f, adjustY = 0f;
        float raiseAngle, rot = 0;
        float lineWidth;
        RectangleF bounds = new RectangleF();
        RectangleF area;
        // A null aqeu and an aqeu with fewer than two values both fall back to the same defaults.
        if (this.ChartContext.aqeu == null)
        {
            adjustX = -20473;
            adjustY = 61957;
            // aqfi() and aqfk() stand where bounds.Width and bounds.Height stand in the path
            // method, so the tip values match it for the same size.
            tipX = this.ChartContext.aqfi() / 2f + this.ChartContext.aqfi() * Math.Abs(-0.20473f);
            tipY = this.ChartContext.aqfk() / 2f + this.ChartContext.aqfk() * Math.Abs(0.61957f);
        }
        if (this.ChartContext.aqeu != null)
        {
            if (this.ChartContext.aqeu.mdt.Count > 1)
            {
                adjustX = Convert.ToSingle(this.ChartContext.aqeu.mdt[0]);
                adjustY = Convert.ToSingle(this.ChartContext.aqeu.mdt[1]);
                tipX = this.ChartContext.aqfi() / 2f + this.ChartContext.aqfi() * Math.Abs(Convert.ToSingle(this.ChartContext.aqeu.mdt[0]) / 100000);
                tipY = this.ChartContext.aqfk() / 2f + this.ChartContext.aqfk() * Math.Abs(Convert.ToSingle(this.ChartContext.aqeu.mdt[1]) / 100000);
            }
            else
            {
                adjustX = -20473;
                adjustY = 61957;
                tipX = this.ChartContext.aqfi() / 2f + this.ChartContext.aqfi() * Math.Abs(-0.20473f);
                tipY = this.ChartContext.aqfk() / 2f + this.ChartContext.aqfk() * Math.Abs(0.61957f);
            }
        }
        // Uses the same raiseAngle and quadrant formulas as the path method, so both pick the same
        // sector.
        raiseAngle = (float)(Math.Atan(this.ChartContext.aqfi() / this.ChartContext.aqfk()) * 180 / Math.PI);
        rot = 0f;
        if (adjustX > 0f && adjustY > 0f)
        {
            rot = (float)(Math.Atan(tipY / tipX) * 180 / Math.PI);
        }
        else if (adjustX < 0f && adjustY > 0f)
        {
            rot = 180f - (float)(Math.Atan(tipY / tipX) * 180 / Math.PI);
        }
        else if (adjustX < 0f && adjustY < 0f)
        {
            rot = 180f + (float)(Math.Atan(tipY / tipX) * 180 / Math.PI);
        }
        else
        {
            rot = 360f - (float)(Math.Atan(tipY / tipX) * 180 / Math.PI);
        }

        // Unlike the path method, this inside test also applies when aqeu is null.
        if (tipX <= this.ChartContext.aqfi() && tipY <= this.ChartContext.aqfk())
        {
            bounds = this.ChartContext.aqfp();
        }
        else if (rot > 0 && rot < 90f - raiseAngle)
        {
            bounds = this.ChartContext.aqfp();
        }
        else if (rot > 90f - raiseAngle && rot < 90f)
        {
            bounds = this.ChartContext.aqfp();
        }
        else if (rot > 90f && rot < 90f + raiseAngle)
        {
            if (tipX > this.ChartContext.aqfi())
            {
                // Shifts the rectangle by the same overshoot the path applies to its body, keeping
                // the aqfp() size, so the drawing area follows the moved body.
                bounds = new RectangleF(
             this.ChartContext.aqfm() + (tipX - this.ChartContext.aqfi()),
             this.ChartContext.aqfn(),
             this.ChartContext.aqfp().Width,
             this.ChartContext.aqfp().Height);
            }
            else
            {
                bounds = this.ChartContext.aqfp();
            }
        }
        else if (rot > 90f + raiseAngle && rot < 180f)
        {
            // In this sector, a negative overshoot is clamped to zero so the rectangle never moves
            // left.
            float shift = tipX - this.ChartContext.aqfi();
            if (shift < 0f)
            {
                shift = 0f;
            }
            bounds = new RectangleF(
             this.ChartContext.aqfm() + shift,
             this.ChartContext.aqfn(),
             this.ChartContext.aqfp().Width,
             this.ChartContext.aqfp().Height);
        }
        else if (rot > 180f && rot < 180f + (90f - raiseAngle))
        {
            // Third quadrant with vertical overshoot: the shift is on both axes, matching the
            // path's use of shiftX and shiftY.
            if (tipY > this.ChartContext.aqfk())
            {
                bounds = new RectangleF(
             this.ChartContext.aqfm() + (tipX - this.ChartContext.aqfi()),
             this.ChartContext.aqfn() + (tipY - this.ChartContext.aqfk()),
             this.ChartContext.aqfp().Width,
             this.ChartContext.aqfp().Height);
            }
            else
            {
                bounds = new RectangleF(
             this.ChartContext.aqfm() + (tipX - this.ChartContext.aqfi()),
             this.ChartContext.aqfn(),
             this.ChartContext.aqfp().Width,
             this.ChartContext.aqfp().Height);
            }
        }
        else if (rot > 180f + (90f - raiseAngle) && rot < 270f)
        {
            if (tipX > this.ChartContext.aqfi())
            {
                bounds = new RectangleF(
             this.ChartContext.aqfm() + (tipX - this.ChartContext.aqfi()),
             this.ChartContext.aqfn() + (tipY - this.ChartContext.aqfk()),
             this.ChartContext.aqfp().Width,
             this.ChartContext.aqfp().Height);
            }
            else
            {
                bounds = new RectangleF(
             this.ChartContext.aqfm(),
             this.ChartContext.aqfn() + (tipY - this.ChartContext.aqfk()),
             this.ChartContext.aqfp().Width,
             this.ChartContext.aqfp().Height);
            }
        }
        else if (rot > 270f && rot < 270f + raiseAngle)
        {
            // A downward shift only, matching the top-edge tail sector of the path.
            bounds = new RectangleF(
             this.ChartContext.aqfm(),
             this.ChartContext.aqfn() + (tipY - this.ChartContext.aqfk()),
             this.ChartContext.aqfp().Width,
             this.ChartContext.aqfp().Height);
        }
        else if (rot > 270f + raiseAngle && rot < 360f)
        {
            if (tipY > this.ChartContext.aqfk())
            {
                bounds = new RectangleF(
             this.ChartContext.aqfm(),
             this.ChartContext.aqfn() + (tipY - this.ChartContext.aqfk()),
             this.ChartContext.aqfp().Width,
             this.ChartContext.aqfp().Height);
            }
            else
            {
                bounds = this.ChartContext.aqfp();
            }
        }

        // Works on a copy so later insets do not change bounds.
        area = bounds;
        // Unless ajua() is true, each side moves in by half of ajug(); ajug() 4 shrinks width and
        // height by 4.
        if (!this.ChartContext.aqfr().ajua())
        {
            area.Inflate(-(this.ChartContext.aqfr().ajug() / 2f), -(this.ChartContext.aqfr().ajug() / 2f));
        }
        // This overload of okn turns aqfs() into a width used for the arrow inset below.
        lineWidth = DashConverter.okn(this.ChartContext.aqfs());
        // Start or Both moves the left edge right by lineWidth. None or End trims the same amount
        // from the width instead, so the area loses lineWidth either way. Other ArrowStyle values
        // change nothing.
        if (this.ChartContext.aqfu() == ArrowStyle.Start
            || this.ChartContext.aqfu() == ArrowStyle.Both)
        {
            area.X += lineWidth;
        }
        else if (this.ChartContext.aqfu() == ArrowStyle.None
            || this.ChartContext.aqfu() == ArrowStyle.End)
        {
            area.Width -= lineWidth;
        }
        offsetX = 0f;
        offsetY = 0f;
        // Offsets come from ShapeBase.hcl only when aqej exists and its aqfg() is 0; otherwise
        // they stay zero and the area is not moved.
        if (this.ChartContext.aqej != null && this.ChartContext.aqej.aqfg() == 0)
        {
            ShapeBase.hcl(this.ChartContext, out offsetX, out offsetY);
        }
        area.X -= offsetX;
        area.Y -= offsetY;

        // Final draw, with the adjusted area plus the style and arrow values read from
        // ChartContext.
        DashConverter.okn(this.GraphicsHelper, this.ChartContext, area, this.ChartContext.aqgd(), this.ChartContext.aqfy(), this.ChartContext.aqfs(), this.ChartContext.aqft(), this.ChartContext.aqfu(), this.ChartContext.aqfv());
    }
}
