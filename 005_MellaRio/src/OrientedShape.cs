/// <summary>
/// Draws a shape made of a box plus a pointed tip, set by two adjustment values, each read as a
/// signed fraction of 100000 of the shape's width or height. When the tip falls inside the box, the
/// outline is a plain rectangle. Otherwise the tip's quadrant and sector fix where the box sits and
/// which edge the tip grows from. The constructor first mirrors the drawing surface according to
/// FlipMode. CreatePath builds the outline from a bounds rectangle, while DrawContent repeats the
/// same tip and angle math on ShapeData's size, so the text moves with the box.
/// </summary>
internal class OrientedShape : ShapePainter2
{
    internal OrientedShape(RenderContext2 context, float originX, float originY, ShapeStyle5 style) : base(context, originX, originY, style)
    {
        // FlipMode is compared as an int, so only the values 4, 2 and 3 change the transform; any
        // other value leaves the surface as it is.
        switch ((int)this.ShapeData.FlipMode)
        {
        case 4:
            // The matrix maps x to Width - x and keeps y, so a point at the left edge lands on the
            // right edge of the shape's bounds.
            this.Graphics.MultiplyTransform(new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, this.ShapeData.GetBounds().Width, 0f));
            return;
        case 2:
            // The matrix maps y to Height - y and keeps x, so the top and bottom edges trade
            // places within the bounds.
            this.Graphics.MultiplyTransform(new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, 0f, this.ShapeData.GetBounds().Height));
            return;
        case 3:
            // Both axes are negated and shifted back by the full width and height, which mirrors
            // the shape on x and y at once.
            this.Graphics.MultiplyTransform(new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, this.ShapeData.GetBounds().Width, this.ShapeData.GetBounds().Height));
            return;
        default:
            return;
        }
    }

    /// <summary>
    /// Returns either a rectangle or a closed 7-point polygon. Point 0 is the tip, points 1 and 6
    /// are where the tip meets one box edge, and points 2 to 5 are box corners, listed in order
    /// around the outline.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        float tipX = 0f;
        float tipY = 0f;
        float adjustX = 0f;
        float adjustY = 0f;
        System.Drawing.PointF[] points = new System.Drawing.PointF[7];
        // With null adjustments, or fewer than two values, the fixed pair -20473 / 61957 is used
        // instead. That pair gives tipY = 1.61957 * Height, so the tip is always outside the box
        // and the rectangle shortcut below never applies.
        if (this.ShapeData.Adjustments != null)
        {
            if (this.ShapeData.Adjustments.Values.Count > 1)
            {
                adjustX = System.Convert.ToSingle(this.ShapeData.Adjustments.Values[0]);
                adjustY = System.Convert.ToSingle(this.ShapeData.Adjustments.Values[1]);
                // tipX runs from half the width up. Abs drops the sign, so the sign only picks the
                // quadrant later, and tipX <= Width exactly when |value| <= 50000. Example: width
                // 200 and value 30000 give 100 + 60 = 160.
                tipX = bounds.Width / 2f + bounds.Width * System.Math.Abs(System.Convert.ToSingle(this.ShapeData.Adjustments.Values[0]) / 100000f);
                tipY = bounds.Height / 2f + bounds.Height * System.Math.Abs(System.Convert.ToSingle(this.ShapeData.Adjustments.Values[1]) / 100000f);
                // When both tip coordinates stay inside the bounds, the outline is the bare
                // rectangle. Example: 200x100 bounds with 30000 / 40000 give tipX 160 <= 200 and
                // tipY 90 <= 100, so a rectangle is returned.
                if (tipX <= bounds.Width && tipY <= bounds.Height)
                {
                    graphicsPath.AddRectangle(bounds);
                    return graphicsPath;
                }
            }
            else
            {
                adjustX = -20473f;
                adjustY = 61957f;
                tipX = bounds.Width / 2f + bounds.Width * System.Math.Abs(-0.20473f);
                tipY = bounds.Height / 2f + bounds.Height * System.Math.Abs(0.61957f);
            }
        }
        else
        {
            adjustX = -20473f;
            adjustY = 61957f;
            tipX = bounds.Width / 2f + bounds.Width * System.Math.Abs(-0.20473f);
            tipY = bounds.Height / 2f + bounds.Height * System.Math.Abs(0.61957f);
        }
        // halfAngle is the diagonal's angle, atan(W/H), in degrees. It splits each 90-degree
        // quadrant into two sectors, so the angle can tell whether the tip leaves through a
        // vertical or a horizontal edge. A square box gives 45.
        float halfAngle = (float)((System.Math.Atan((double)(bounds.Width / bounds.Height)) * 180.0) / 3.1415926535897931);
        float angle;
        // tipX and tipY are both positive, so atan(tipY/tipX) lies between 0 and 90. The signs of
        // the raw adjustments then place the angle in the matching quadrant of 0 to 360. A zero
        // value, or positive X with negative Y, falls to the last branch.
        if (adjustX > 0f && adjustY > 0f)
        {
            angle = (float)((System.Math.Atan((double)(tipY / tipX)) * 180.0) / 3.1415926535897931);
        }
        else if (adjustX < 0f && adjustY > 0f)
        {
            // Default pair on a 100x100 box: tipX = 70.473 and tipY = 111.957, so atan gives about
            // 57.8 and the angle is about 122.2. That lies between 90 and 135, so the third sector
            // below is taken.
            angle = 180f - (float)((System.Math.Atan((double)(tipY / tipX)) * 180.0) / 3.1415926535897931);
        }
        else if (adjustX < 0f && adjustY < 0f)
        {
            angle = 180f + (float)((System.Math.Atan((double)(tipY / tipX)) * 180.0) / 3.1415926535897931);
        }
        else
        {
            angle = 360f - (float)((System.Math.Atan((double)(tipY / tipX)) * 180.0) / 3.1415926535897931);
        }
        // Every sector test uses strict comparisons against bounds built from halfAngle. Each
        // sector lays the box and tip out in its own way.
        if (angle > 0f && angle < 90f - halfAngle)
        {
            // The tip is measured from the box's top-left corner. Points 1 and 6 sit on the right
            // edge at 83% and 58% of the height, so the tip leaves that edge.
            points[0] = new System.Drawing.PointF(bounds.X + tipX, bounds.Y + tipY);
            points[1] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + (bounds.Height * 0.83f));
            points[2] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
            points[3] = new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height);
            points[4] = new System.Drawing.PointF(bounds.X, bounds.Y);
            points[5] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y);
            points[6] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + (bounds.Height * 0.58f));
        }
        else if (angle > 90f - halfAngle && angle < 90f)
        {
            // Here the tip leaves the bottom edge, between 58% and 83% of the width.
            points[0] = new System.Drawing.PointF(bounds.X + tipX, bounds.Y + tipY);
            points[1] = new System.Drawing.PointF(bounds.X + (bounds.Width * 0.58f), bounds.Y + bounds.Height);
            points[2] = new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height);
            points[3] = new System.Drawing.PointF(bounds.X, bounds.Y);
            points[4] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y);
            points[5] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
            points[6] = new System.Drawing.PointF(bounds.X + (bounds.Width * 0.83f), bounds.Y + bounds.Height);
        }
        else if (angle > 90f && angle < 90f + halfAngle)
        {
            // Once tipX is past the width, the box is shifted right by the overshoot. The tip then
            // sits on the left edge of bounds, and the box spans from shiftX to tipX.
            if (tipX > bounds.Width)
            {
                float shiftX = tipX - bounds.Width;
                points[0] = new System.Drawing.PointF(bounds.X, tipY + bounds.Y);
                points[1] = new System.Drawing.PointF(shiftX + (0.17f * bounds.Width) + bounds.X, bounds.Height + bounds.Y);
                points[2] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height + bounds.Y);
                points[3] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Y);
                points[4] = new System.Drawing.PointF(tipX + bounds.X, bounds.Y);
                points[5] = new System.Drawing.PointF(tipX + bounds.X, bounds.Height + bounds.Y);
                points[6] = new System.Drawing.PointF(shiftX + (0.42f * bounds.Width) + bounds.X, bounds.Height + bounds.Y);
            }
            else
            {
                // With the tip still within the width, its x is mirrored to Width - tipX. Default
                // example on 100x100: x = X + 29.53 and y = Y + 111.96, below a box that stays at
                // the origin.
                points[0] = new System.Drawing.PointF(bounds.X + bounds.Width - tipX, tipY + bounds.Y);
                points[1] = new System.Drawing.PointF((0.17f * bounds.Width) + bounds.X, bounds.Height + bounds.Y);
                points[2] = new System.Drawing.PointF(bounds.X, bounds.Height + bounds.Y);
                points[3] = new System.Drawing.PointF(bounds.X, bounds.Y);
                points[4] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Y);
                points[5] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[6] = new System.Drawing.PointF((0.42f * bounds.Width) + bounds.X, bounds.Height + bounds.Y);
            }
        }
        else if (angle > 90f + halfAngle && angle < 180f)
        {
            // Example on 100x100 with -80000 / 20000: tipX 130, tipY 70, angle about 151.7, so
            // shiftX = 30. The box spans X+30 to X+130, and the tip at (X, Y+70) meets the left
            // box edge between 58% and 83% of the height.
            float shiftX = tipX - bounds.Width;
            points[0] = new System.Drawing.PointF(bounds.X, tipY + bounds.Y);
            points[1] = new System.Drawing.PointF(shiftX + bounds.X, (bounds.Height * 0.58f) + bounds.Y);
            points[2] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Y);
            points[3] = new System.Drawing.PointF(tipX + bounds.X, bounds.Y);
            points[4] = new System.Drawing.PointF(tipX + bounds.X, bounds.Y + bounds.Height);
            points[5] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height + bounds.Y);
            points[6] = new System.Drawing.PointF(shiftX + bounds.X, (bounds.Height * 0.83f) + bounds.Y);
        }
        else if (angle > 180f && angle < 180f + (90f - halfAngle))
        {
            // In this quadrant both adjustments are negative. When tipY passes the height, the box
            // is also pushed down by the vertical overshoot, so the tip lands at the top-left
            // corner of bounds.
            if (tipY > bounds.Height)
            {
                float shiftX = tipX - bounds.Width;
                float shiftY = tipY - bounds.Height;
                points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
                points[1] = new System.Drawing.PointF(shiftX + bounds.X, (bounds.Height * 0.17f) + shiftY + bounds.Y);
                points[2] = new System.Drawing.PointF(shiftX + bounds.X, shiftY + bounds.Y);
                points[3] = new System.Drawing.PointF(tipX + bounds.X, shiftY + bounds.Y);
                points[4] = new System.Drawing.PointF(tipX + bounds.X, bounds.Y + tipY);
                points[5] = new System.Drawing.PointF(shiftX + bounds.X, tipY + bounds.Y);
                points[6] = new System.Drawing.PointF(shiftX + bounds.X, (bounds.Height * 0.42f) + shiftY + bounds.Y);
            }
            else
            {
                float shiftX = tipX - bounds.Width;
                // With the tip within the height, its y is mirrored to Height - tipY, while the
                // box is still moved right by shiftX.
                points[0] = new System.Drawing.PointF(bounds.X, bounds.Height - tipY + bounds.Y);
                points[1] = new System.Drawing.PointF(shiftX + bounds.X, (bounds.Height * 0.17f) + bounds.Y);
                points[2] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Y);
                points[3] = new System.Drawing.PointF(tipX + bounds.X, bounds.Y);
                points[4] = new System.Drawing.PointF(tipX + bounds.X, bounds.Y + bounds.Height);
                points[5] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Height + bounds.Y);
                points[6] = new System.Drawing.PointF(shiftX + bounds.X, (bounds.Height * 0.42f) + bounds.Y);
            }
        }
        else if (angle > 180f + (90f - halfAngle) && angle < 270f)
        {
            // The same overshoot rule applies on the other axis: when tipX passes the width, the
            // box moves right by shiftX as well as down by shiftY.
            if (tipX > bounds.Width)
            {
                float shiftX = tipX - bounds.Width;
                float shiftY = tipY - bounds.Height;
                points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
                points[1] = new System.Drawing.PointF(shiftX + (0.42f * bounds.Width) + bounds.X, shiftY + bounds.Y);
                points[2] = new System.Drawing.PointF(tipX + bounds.X, shiftY + bounds.Y);
                points[3] = new System.Drawing.PointF(tipX + bounds.X, tipY + bounds.Y);
                points[4] = new System.Drawing.PointF(shiftX + bounds.X, bounds.Y + tipY);
                points[5] = new System.Drawing.PointF(shiftX + bounds.X, shiftY + bounds.Y);
                points[6] = new System.Drawing.PointF(shiftX + (0.17f * bounds.Width) + bounds.X, shiftY + bounds.Y);
            }
            else
            {
                float shiftY = tipY - bounds.Height;
                // In this sector the tip stays on the top edge of bounds, at Width - tipX, and the
                // box is moved down by shiftY.
                points[0] = new System.Drawing.PointF(bounds.X + bounds.Width - tipX, bounds.Y);
                points[1] = new System.Drawing.PointF((0.42f * bounds.Width) + bounds.X, shiftY + bounds.Y);
                points[2] = new System.Drawing.PointF(bounds.Width + bounds.X, shiftY + bounds.Y);
                points[3] = new System.Drawing.PointF(bounds.Width + bounds.X, tipY + bounds.Y);
                points[4] = new System.Drawing.PointF(bounds.X, bounds.Y + tipY);
                points[5] = new System.Drawing.PointF(bounds.X, shiftY + bounds.Y);
                points[6] = new System.Drawing.PointF((bounds.Width * 0.17f) + bounds.X, shiftY + bounds.Y);
            }
        }
        else if (angle > 270f && angle < 270f + halfAngle)
        {
            // Here the tip is on the top edge at tipX, and the box is moved down so that it spans
            // shiftY to tipY.
            float shiftY = tipY - bounds.Height;
            points[0] = new System.Drawing.PointF(bounds.X + tipX, bounds.Y);
            points[1] = new System.Drawing.PointF((0.83f * bounds.Width) + bounds.X, shiftY + bounds.Y);
            points[2] = new System.Drawing.PointF(bounds.Width + bounds.X, shiftY + bounds.Y);
            points[3] = new System.Drawing.PointF(bounds.Width + bounds.X, tipY + bounds.Y);
            points[4] = new System.Drawing.PointF(bounds.X, bounds.Y + tipY);
            points[5] = new System.Drawing.PointF(bounds.X, shiftY + bounds.Y);
            points[6] = new System.Drawing.PointF((0.58f * bounds.Width) + bounds.X, shiftY + bounds.Y);
        }
        else if (angle > 270f + halfAngle && angle < 360f)
        {
            // A vertical overshoot moves the box down by shiftY, with the tip on the top edge of
            // bounds. Otherwise the tip's y is mirrored to Height - tipY inside the box's frame.
            if (tipY > bounds.Height)
            {
                float shiftY = tipY - bounds.Height;
                points[0] = new System.Drawing.PointF(bounds.X + tipX, bounds.Y);
                points[1] = new System.Drawing.PointF(bounds.Width + bounds.X, (0.42f * bounds.Height) + shiftY + bounds.Y);
                points[2] = new System.Drawing.PointF(bounds.Width + bounds.X, tipY + bounds.Y);
                points[3] = new System.Drawing.PointF(bounds.X, tipY + bounds.Y);
                points[4] = new System.Drawing.PointF(bounds.X, bounds.Y + shiftY);
                points[5] = new System.Drawing.PointF(bounds.Width + bounds.X, shiftY + bounds.Y);
                points[6] = new System.Drawing.PointF(bounds.Width + bounds.X, shiftY + (bounds.Height * 0.17f) + bounds.Y);
            }
            else
            {
                points[0] = new System.Drawing.PointF(bounds.X + tipX, bounds.Y + bounds.Height - tipY);
                points[1] = new System.Drawing.PointF(bounds.Width + bounds.X, (0.42f * bounds.Height) + bounds.Y);
                points[2] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[3] = new System.Drawing.PointF(bounds.X, bounds.Height + bounds.Y);
                points[4] = new System.Drawing.PointF(bounds.X, bounds.Y);
                points[5] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Y);
                points[6] = new System.Drawing.PointF(bounds.Width + bounds.X, (bounds.Height * 0.17f) + bounds.Y);
            }
        }
        // All seven points go in as one figure, and CloseFigure joins the last edge point back to
        // the tip.
        graphicsPath.AddPolygon(points);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }

    /// <summary>
    /// Places the text by repeating CreatePath's tip and angle math on ShapeData's own width and
    /// height. The text rectangle moves by the same shiftX and shiftY used for the box, so text
    /// stays inside the box rather than under the tip. It then trims the rectangle, offsets it for
    /// groups and draws.
    /// </summary>
    internal override void DrawContent()
    {
        System.Drawing.RectangleF textRectangle = default(System.Drawing.RectangleF);
        float tipX = 0f;
        float tipY = 0f;
        float adjustX = 0f;
        float adjustY = 0f;
        // These fallback values and formulas must stay in step with CreatePath. If they differ,
        // the text and outline would pick different sectors and come apart.
        if (this.ShapeData.Adjustments != null)
        {
            if (this.ShapeData.Adjustments.Values.Count > 1)
            {
                adjustX = System.Convert.ToSingle(this.ShapeData.Adjustments.Values[0]);
                adjustY = System.Convert.ToSingle(this.ShapeData.Adjustments.Values[1]);
                tipX = this.ShapeData.GetWidth() / 2f + this.ShapeData.GetWidth() * System.Math.Abs(System.Convert.ToSingle(this.ShapeData.Adjustments.Values[0]) / 100000f);
                tipY = this.ShapeData.GetHeight() / 2f + this.ShapeData.GetHeight() * System.Math.Abs(System.Convert.ToSingle(this.ShapeData.Adjustments.Values[1]) / 100000f);
            }
            else
            {
                adjustX = -20473f;
                adjustY = 61957f;
                tipX = this.ShapeData.GetWidth() / 2f + this.ShapeData.GetWidth() * System.Math.Abs(-0.20473f);
                tipY = this.ShapeData.GetHeight() / 2f + this.ShapeData.GetHeight() * System.Math.Abs(0.61957f);
            }
        }
        else
        {
            adjustX = -20473f;
            adjustY = 61957f;
            tipX = this.ShapeData.GetWidth() / 2f + this.ShapeData.GetWidth() * System.Math.Abs(-0.20473f);
            tipY = this.ShapeData.GetHeight() / 2f + this.ShapeData.GetHeight() * System.Math.Abs(0.61957f);
        }
        // For a 200x100 shape this gives atan(2), about 63.4 degrees, so the first quadrant splits
        // at about 26.6 degrees.
        float halfAngle = (float)((System.Math.Atan((double)(this.ShapeData.GetWidth() / this.ShapeData.GetHeight())) * 180.0) / 3.1415926535897931);
        float angle;
        if (adjustX > 0f && adjustY > 0f)
        {
            angle = (float)((System.Math.Atan((double)(tipY / tipX)) * 180.0) / 3.1415926535897931);
        }
        else if (adjustX < 0f && adjustY > 0f)
        {
            angle = 180f - (float)((System.Math.Atan((double)(tipY / tipX)) * 180.0) / 3.1415926535897931);
        }
        else if (adjustX < 0f && adjustY < 0f)
        {
            angle = 180f + (float)((System.Math.Atan((double)(tipY / tipX)) * 180.0) / 3.1415926535897931);
        }
        else
        {
            angle = 360f - (float)((System.Math.Atan((double)(tipY / tipX)) * 180.0) / 3.1415926535897931);
        }
        // This matches CreatePath's rectangle shortcut: with the tip inside the shape, the plain
        // text bounds are used. Unlike CreatePath, this test runs for the fallback values too,
        // though those always put tipY outside.
        if (tipX <= this.ShapeData.GetWidth() && tipY <= this.ShapeData.GetHeight())
        {
            textRectangle = this.ShapeData.GetTextBounds();
        }
        else if (angle > 0f && angle < 90f - halfAngle)
        {
            // In the first two sectors the box is not moved, so the text bounds stay as they are.
            textRectangle = this.ShapeData.GetTextBounds();
        }
        else if (angle > 90f - halfAngle && angle < 90f)
        {
            textRectangle = this.ShapeData.GetTextBounds();
        }
        else if (angle > 90f && angle < 90f + halfAngle)
        {
            if (tipX > this.ShapeData.GetWidth())
            {
                float shiftX = tipX - this.ShapeData.GetWidth();
                // The width and height stay those of the text bounds. Only the origin moves right
                // by the same overshoot that moved the box in CreatePath.
                textRectangle = new System.Drawing.RectangleF(this.ShapeData.GetLeft() + shiftX, this.ShapeData.GetTop(), this.ShapeData.GetTextBounds().Width, this.ShapeData.GetTextBounds().Height);
            }
            else
            {
                textRectangle = this.ShapeData.GetTextBounds();
            }
        }
        else if (angle > 90f + halfAngle && angle < 180f)
        {
            // This sector always moves the box right in CreatePath, so the text follows by shiftX.
            // In the 100x100 example with -80000 / 20000, it starts 30 units right of Left.
            float shiftX = tipX - this.ShapeData.GetWidth();
            textRectangle = new System.Drawing.RectangleF(this.ShapeData.GetLeft() + shiftX, this.ShapeData.GetTop(), this.ShapeData.GetTextBounds().Width, this.ShapeData.GetTextBounds().Height);
        }
        else if (angle > 180f && angle < 180f + (90f - halfAngle))
        {
            if (tipY > this.ShapeData.GetHeight())
            {
                float shiftX = tipX - this.ShapeData.GetWidth();
                float shiftY = tipY - this.ShapeData.GetHeight();
                // Both offsets follow the box, which CreatePath moved right and down in this case.
                textRectangle = new System.Drawing.RectangleF(this.ShapeData.GetLeft() + shiftX, this.ShapeData.GetTop() + shiftY, this.ShapeData.GetTextBounds().Width, this.ShapeData.GetTextBounds().Height);
            }
            else
            {
                float shiftX = tipX - this.ShapeData.GetWidth();
                textRectangle = new System.Drawing.RectangleF(this.ShapeData.GetLeft() + shiftX, this.ShapeData.GetTop(), this.ShapeData.GetTextBounds().Width, this.ShapeData.GetTextBounds().Height);
            }
        }
        else if (angle > 180f + (90f - halfAngle) && angle < 270f)
        {
            if (tipX > this.ShapeData.GetWidth())
            {
                float shiftX = tipX - this.ShapeData.GetWidth();
                float shiftY = tipY - this.ShapeData.GetHeight();
                textRectangle = new System.Drawing.RectangleF(this.ShapeData.GetLeft() + shiftX, this.ShapeData.GetTop() + shiftY, this.ShapeData.GetTextBounds().Width, this.ShapeData.GetTextBounds().Height);
            }
            else
            {
                float shiftY = tipY - this.ShapeData.GetHeight();
                // Only the vertical shift applies here, because the box keeps its left edge at the
                // shape's left.
                textRectangle = new System.Drawing.RectangleF(this.ShapeData.GetLeft(), this.ShapeData.GetTop() + shiftY, this.ShapeData.GetTextBounds().Width, this.ShapeData.GetTextBounds().Height);
            }
        }
        else if (angle > 270f && angle < 270f + halfAngle)
        {
            float shiftY = tipY - this.ShapeData.GetHeight();
            // Just as in CreatePath, the box in this sector always moves down by shiftY, so the
            // text does too.
            textRectangle = new System.Drawing.RectangleF(this.ShapeData.GetLeft(), this.ShapeData.GetTop() + shiftY, this.ShapeData.GetTextBounds().Width, this.ShapeData.GetTextBounds().Height);
        }
        else if (angle > 270f + halfAngle && angle < 360f)
        {
            if (tipY > this.ShapeData.GetHeight())
            {
                float shiftY = tipY - this.ShapeData.GetHeight();
                textRectangle = new System.Drawing.RectangleF(this.ShapeData.GetLeft(), this.ShapeData.GetTop() + shiftY, this.ShapeData.GetTextBounds().Width, this.ShapeData.GetTextBounds().Height);
            }
            else
            {
                textRectangle = this.ShapeData.GetTextBounds();
            }
        }
        // formattedRectangle is the one that is padded and trimmed. textRectangle keeps the
        // unpadded position, which the flip transforms below use.
        System.Drawing.RectangleF formattedRectangle = textRectangle;
        if (!this.ShapeData.GetOutline().IsNone())
        {
            // A negative Inflate shrinks every side by half the outline width, keeping the text
            // off the stroke. Example: a 4-unit outline takes 2 from each side, so the width drops
            // by 4.
            formattedRectangle.Inflate(-(this.ShapeData.GetOutline().GetWidth() / 2f), -(this.ShapeData.GetOutline().GetWidth() / 2f));
        }
        // The line spacing of the font serves as the padding. For left-type alignments it moves
        // the left edge in, and for right-type alignments it takes that much off the right side.
        float leftPadding = LabelLayout3.LineSpacing(this.ShapeData.GetFont());
        if (this.ShapeData.GetHorizontalAlignment() == ShapeKind2.Justified || this.ShapeData.GetHorizontalAlignment() == ShapeKind2.Distributed || this.ShapeData.GetHorizontalAlignment() == ShapeKind2.Left)
        {
            formattedRectangle.X += leftPadding;
        }
        else if (this.ShapeData.GetHorizontalAlignment() == ShapeKind2.Right || this.ShapeData.GetHorizontalAlignment() == ShapeKind2.RightJustified)
        {
            formattedRectangle.Width -= leftPadding;
        }
        if (this.ShapeData.GetText() != null && this.ShapeData.GetText().Length > 0)
        {
            string text = this.ShapeData.GetText().Substring(0, 1);
            System.Drawing.StringFormat format = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
            // The near-int.MaxValue layout size leaves the single character room so it isn't
            // wrapped or clipped. GenericTypographic measures without the extra padding GDI+ adds
            // by default.
            float charWidth = this.Graphics.MeasureString(text, this.ShapeData.GetFont(), new System.Drawing.SizeF(2.1474836E+09f, 2.1474836E+09f), format).Width;
            // One character's width is cut from the right only when the rectangle can spare it.
            // Example: width 100 and char width 8 give 92, but width 15 and char width 8 stay 15,
            // since 15 is not above 16.
            if (formattedRectangle.Width > 2f * charWidth)
            {
                formattedRectangle.Width -= charWidth;
            }
        }
        float offsetX = 0f;
        float offsetY = 0f;
        // The group offset is only taken from ComputeOffset when anchor mode is 0. Otherwise both
        // offsets stay zero, and the subtraction below leaves the rectangle unchanged.
        if (this.ShapeData.Group != null && this.ShapeData.Group.GetAnchorMode() == 0)
        {
            ShapePainter2.ComputeOffset(this.ShapeData, out offsetX, out offsetY);
        }
        formattedRectangle.X -= offsetX;
        formattedRectangle.Y -= offsetY;
        if ((int)this.ShapeData.FlipMode == 2)
        {
            RenderContext2 context = this.Graphics;
            System.Drawing.RectangleF shapeBounds = this.ShapeData.GetBounds();
            // The x translation is the width plus the distance the text rectangle moved from Left.
            // This makes the matrix, which negates both axes, account for the shiftX applied to
            // the text.
            float translateX = shapeBounds.Width + textRectangle.X - this.ShapeData.GetLeft();
            System.Drawing.RectangleF shapeBounds2 = this.ShapeData.GetBounds();
            // This extra transform is applied for FlipMode 2 on top of the one the constructor
            // set. It negates x and y, then translates by translateX and the shape height.
            context.MultiplyTransform(new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, translateX, shapeBounds2.Height));
        }
        if ((int)this.ShapeData.FlipMode == 4)
        {
            // For FlipMode 4 this pure translation moves the drawing left by however far the text
            // rectangle moved right from Left. This offsets the text's shift under the
            // constructor's x-mirror.
            this.Graphics.MultiplyTransform(new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, 1f, -textRectangle.X + this.ShapeData.GetLeft(), 0f));
        }
        // The text is drawn into the padded, offset rectangle, under whatever transforms the
        // constructor and the flip branches above have applied to Graphics.
        LabelLayout3.DrawRotatedText(this.Graphics, this.ShapeData, formattedRectangle, this.ShapeData.GetText(), this.ShapeData.GetTextDirection(), this.ShapeData.GetFont(), this.ShapeData.GetFontColor(), this.ShapeData.GetHorizontalAlignment(), this.ShapeData.GetVerticalAlignment());
    }
}
