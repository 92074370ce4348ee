/*
 * Builds and renders a rounded-rectangle callout whose pointed tip is placed from two adjust
 * values. Each value is divided by 100000 and added to half the width or height, which gives a tip
 * position measured from the layout origin. The signs of the two values pick a quadrant for the
 * tip's angle. That angle, compared with the angle of the body's diagonal, chooses which edge gets
 * the tip notch and how far the body is shifted so the tip stays inside the layout box. BuildPath
 * and UpdateCalloutBounds repeat the same tip and angle calculation, so the two must be changed
 * together. The constructor's flip transform is applied to Canvas before either of them runs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// 圆角矩形标注形状
/// </summary>
internal class CalloutShape : ShapeBase
{
    /// <summary>
    /// Multiplies a flip onto the Canvas transform before any drawing. The translation by the
    /// bounds width and/or height keeps the mirrored drawing in the same box. FlipMode values other
    /// than 2, 3 and 4 leave the transform unchanged.
    /// </summary>
    internal CalloutShape(ShapeContext context, float width, float height, DrawingElement element)
        : base(context, width, height, element)
    {
        Matrix flipMatrix;
        switch (ShapeConfig.FlipMode)
        {
            // Mode 3 negates both axes, which is the same as a 180 degree rotation about the
            // centre of the bounds.
            case 3:
                flipMatrix = new Matrix(-1, 0, 0, -1, ShapeConfig.GetBounds().Width, ShapeConfig.GetBounds().Height);
                Canvas.MultiplyTransform(flipMatrix);
                break;
            // Mode 2 negates only Y, which mirrors top to bottom.
            case 2:
                flipMatrix = new Matrix(1, 0, 0, -1, 0, ShapeConfig.GetBounds().Height);
                Canvas.MultiplyTransform(flipMatrix);
                break;
            // Mode 4 negates only X, which mirrors left to right.
            case 4:
                flipMatrix = new Matrix(-1, 0, 0, 1, ShapeConfig.GetBounds().Width, 0);
                Canvas.MultiplyTransform(flipMatrix);
                break;
        }
    }

    /// <summary>
    /// Returns a closed clockwise outline of four corner arcs with the notch lines inserted between
    /// the arcs that bound the chosen edge. The caller owns the returned GraphicsPath.
    /// </summary>
    internal override GraphicsPath BuildPath(RectangleF layoutRectangle)
    {
        GraphicsPath path = new GraphicsPath();
        //尖角位置
        float h = 0, v = 0;
        //调整值
        float hR = 0, vT = 0;
        PointF[] Points = new PointF[7];
        //圆角大小
        float cornerSize = 2 * Math.Min(layoutRectangle.Width, layoutRectangle.Height) * 0.15f;

        // cornerSize is the side of the square each arc is drawn in, so the corner radius is 0.15
        // of the shorter side. For a 200 by 100 rectangle that is 30, giving a radius of 15.
        float left = layoutRectangle.X;
        float top = layoutRectangle.Y;
        float width = layoutRectangle.Width;
        float height = layoutRectangle.Height;
        RectangleF cornerRect;
        float offsetX, offsetY;

        // With no preset geometry the fixed default adjusts are used. The check for a tip inside
        // the body is skipped here, but with these defaults v is already larger than the height.
        if (ShapeConfig.PresetGeometry == null)
        {
            // hR and vT are kept only for their signs, which choose the quadrant of tipAngle
            // further down.
            hR = -20473f;
            vT = 61957f;

            // For a width of 200 this gives h = 100 + 40.95 = 140.95. For a height of 100, v = 50
            // + 61.96 = 111.96.
            h = width / 2f + width * Math.Abs(-0.20473f);
            v = height / 2f + height * Math.Abs(0.61957f);
        }
        else
        {
            // At least two adjust values are needed. With fewer, the defaults below are used
            // instead.
            if (ShapeConfig.PresetGeometry.AdjustValues.Count > 1)
            {
                hR = Convert.ToSingle(ShapeConfig.PresetGeometry.AdjustValues[0]);
                vT = Convert.ToSingle(ShapeConfig.PresetGeometry.AdjustValues[1]);

                // Math.Abs drops the sign, so h is never less than half the width. h stays within
                // the width only while the first value's magnitude is at most 50000.
                h = width / 2f + width * Math.Abs(Convert.ToSingle(ShapeConfig.PresetGeometry.AdjustValues[0]) / 100000f);
                v = height / 2f + height * Math.Abs(Convert.ToSingle(ShapeConfig.PresetGeometry.AdjustValues[1]) / 100000f);
            }
            else
            {
                hR = -20473f;
                vT = 61957f;

                h = width / 2f + width * Math.Abs(-0.20473f);
                v = height / 2f + height * Math.Abs(0.61957f);
            }

            //尖角在形状内部时只绘制圆角矩形
            if (h <= width && v <= height)
            {
                // When the tip would fall inside the body, no notch is drawn. The four arcs go
                // top-left, top-right, bottom-right, bottom-left, and CloseFigure joins them with
                // straight edges.
                cornerRect = new RectangleF(layoutRectangle.Location, new SizeF(cornerSize, cornerSize));
                path.AddArc(cornerRect, 180, 90);
                cornerRect.X = layoutRectangle.Right - cornerSize;
                path.AddArc(cornerRect, 270, 90);
                cornerRect.Y = layoutRectangle.Bottom - cornerSize;
                path.AddArc(cornerRect, 0, 90);
                cornerRect.X = layoutRectangle.Left;
                path.AddArc(cornerRect, 90, 90);
                path.CloseFigure();
                return path;
            }
        }

        //形状对角线角度与尖角方向角度
        float bodyAngle = (float)(Math.Atan(width / height) * 180 / Math.PI);
        // tipAngle is atan(v/h) placed in a quadrant by the adjust signs. For the defaults on 200
        // by 100, atan(111.96/140.95) is 38.46 degrees, and hR < 0 gives 180 - 38.46 = 141.54.
        float tipAngle;
        if (hR > 0f && vT > 0f)
        {
            tipAngle = (float)(Math.Atan(v / h) * 180 / Math.PI);
        }
        else if (hR < 0f && vT > 0f)
        {
            tipAngle = 180f - (float)(Math.Atan(v / h) * 180 / Math.PI);
        }
        else if (hR < 0f && vT < 0f)
        {
            tipAngle = 180f + (float)(Math.Atan(v / h) * 180 / Math.PI);
        }
        else
        {
            // This branch handles hR >= 0 with vT <= 0, and also any zero value. It places the
            // angle between 270 and 360.
            tipAngle = 360f - (float)(Math.Atan(v / h) * 180 / Math.PI);
        }

        // The corner rectangle starts at the layout origin. Each branch moves it in turn to the
        // four corners, adding offsetX or offsetY where the body is shifted.
        cornerRect = new RectangleF(layoutRectangle.Location, new SizeF(cornerSize, cornerSize));

        // The thresholds 90 - bodyAngle, 90 + bodyAngle and so on split each quadrant at the
        // diagonal. For 200 by 100, bodyAngle is atan(2), which is 63.43 degrees. The notch goes
        // on the right edge here: its lines are added after the top-right arc, between 0.58 and
        // 0.83 of the height.
        if (tipAngle > 0f && tipAngle < 90f - bodyAngle)
        {
            Points[0] = new PointF(left + width, top + height * 0.58f);
            Points[1] = new PointF(left + h, top + v);
            Points[2] = new PointF(left + width, top + height * 0.83f);

            path.AddArc(cornerRect, 180, 90);
            cornerRect.X = layoutRectangle.Right - cornerSize;
            path.AddArc(cornerRect, 270, 90);
            path.AddLine(Points[0], Points[1]);
            path.AddLine(Points[1], Points[2]);
            cornerRect.Y = layoutRectangle.Bottom - cornerSize;
            path.AddArc(cornerRect, 0, 90);
            cornerRect.X = layoutRectangle.Left;
            path.AddArc(cornerRect, 90, 90);
        }
        else if (tipAngle > 90f - bodyAngle && tipAngle < 90f)
        {
            // The notch is on the bottom edge, added after the bottom-right arc. It runs right to
            // left, from 0.83 to 0.58 of the width, to follow the clockwise direction of the
            // outline.
            Points[0] = new PointF(left + width * 0.83f, top + height);
            Points[1] = new PointF(left + h, top + v);
            Points[2] = new PointF(left + width * 0.58f, top + height);

            path.AddArc(cornerRect, 180, 90);
            cornerRect.X = layoutRectangle.Right - cornerSize;
            path.AddArc(cornerRect, 270, 90);
            cornerRect.Y = layoutRectangle.Bottom - cornerSize;
            path.AddArc(cornerRect, 0, 90);
            path.AddLine(Points[0], Points[1]);
            path.AddLine(Points[1], Points[2]);
            cornerRect.X = layoutRectangle.Left;
            path.AddArc(cornerRect, 90, 90);
        }
        else if (tipAngle > 90f && tipAngle < 90f + bodyAngle)
        {
            // A tip farther out than the width is drawn at the layout's left edge. The body is
            // moved right by the excess, so the path fits inside a box starting at left.
            if (h > width)
            {
                offsetX = h - width;
                Points[0] = new PointF(offsetX + 0.42f * width + left, height + top);
                Points[1] = new PointF(left, v + top);
                Points[2] = new PointF(offsetX + 0.17f * width + left, height + top);

                cornerRect.X += offsetX;
                path.AddArc(cornerRect, 180, 90);
                cornerRect.X = layoutRectangle.Right - cornerSize + offsetX;
                path.AddArc(cornerRect, 270, 90);
                cornerRect.Y = layoutRectangle.Bottom - cornerSize;
                path.AddArc(cornerRect, 0, 90);
                path.AddLine(Points[0], Points[1]);
                path.AddLine(Points[1], Points[2]);
                cornerRect.X = layoutRectangle.Left + offsetX;
                path.AddArc(cornerRect, 90, 90);
            }
            else
            {
                // When h fits within the width, the tip is mirrored to left + width - h. For the
                // defaults on 200 by 100 this is (59.05, 111.96), below the body between 0.42 and
                // 0.17 of the width.
                Points[0] = new PointF(0.42f * width + left, height + top);
                Points[1] = new PointF(left + width - h, v + top);
                Points[2] = new PointF(0.17f * width + left, height + top);

                path.AddArc(cornerRect, 180, 90);
                cornerRect.X = layoutRectangle.Right - cornerSize;
                path.AddArc(cornerRect, 270, 90);
                cornerRect.Y = layoutRectangle.Bottom - cornerSize;
                path.AddArc(cornerRect, 0, 90);
                path.AddLine(Points[0], Points[1]);
                path.AddLine(Points[1], Points[2]);
                cornerRect.X = layoutRectangle.Left;
                path.AddArc(cornerRect, 90, 90);
            }
        }
        else if (tipAngle > 90f + bodyAngle && tipAngle < 180f)
        {
            // The notch is on the left edge. Its lines come after the last arc, and CloseFigure
            // joins Points[2] back to the start of the top-left arc. The body shifts right by h -
            // width.
            offsetX = h - width;
            Points[0] = new PointF(offsetX + left, height * 0.83f + top);
            Points[1] = new PointF(left, v + top);
            Points[2] = new PointF(offsetX + left, height * 0.58f + top);

            cornerRect.X += offsetX;
            path.AddArc(cornerRect, 180, 90);
            cornerRect.X = layoutRectangle.Right - cornerSize + offsetX;
            path.AddArc(cornerRect, 270, 90);
            cornerRect.Y = layoutRectangle.Bottom - cornerSize;
            path.AddArc(cornerRect, 0, 90);
            cornerRect.X = layoutRectangle.Left + offsetX;
            path.AddArc(cornerRect, 90, 90);
            path.AddLine(Points[0], Points[1]);
            path.AddLine(Points[1], Points[2]);
        }
        else if (tipAngle > 180f && tipAngle < 180f + (90f - bodyAngle))
        {
            // The tip is both left of and above the body, so it sits at the layout origin. The
            // body and the notch points move right and down by the excess on each axis.
            if (v > height)
            {
                offsetX = h - width;
                offsetY = v - height;
                Points[0] = new PointF(offsetX + left, height * 0.42f + offsetY + top);
                Points[1] = new PointF(left, top);
                Points[2] = new PointF(offsetX + left, height * 0.17f + offsetY + top);

                cornerRect.X += offsetX;
                cornerRect.Y += offsetY;
                path.AddArc(cornerRect, 180, 90);
                cornerRect.X = layoutRectangle.Right - cornerSize + offsetX;
                path.AddArc(cornerRect, 270, 90);
                cornerRect.Y = layoutRectangle.Bottom - cornerSize + offsetY;
                path.AddArc(cornerRect, 0, 90);
                cornerRect.X = layoutRectangle.Left + offsetX;
                path.AddArc(cornerRect, 90, 90);
                path.AddLine(Points[0], Points[1]);
                path.AddLine(Points[1], Points[2]);
            }
            else
            {
                // The tip stays at the left edge, with its height mirrored to height - v. The
                // notch spans 0.42 to 0.17 of the height on the shifted body.
                offsetX = h - width;
                Points[0] = new PointF(offsetX + left, height * 0.42f + top);
                Points[1] = new PointF(left, height - v + top);
                Points[2] = new PointF(offsetX + left, height * 0.17f + top);

                cornerRect.X += offsetX;
                path.AddArc(cornerRect, 180, 90);
                cornerRect.X = layoutRectangle.Right - cornerSize + offsetX;
                path.AddArc(cornerRect, 270, 90);
                cornerRect.Y = layoutRectangle.Bottom - cornerSize;
                path.AddArc(cornerRect, 0, 90);
                cornerRect.X = layoutRectangle.Left + offsetX;
                path.AddArc(cornerRect, 90, 90);
                path.AddLine(Points[0], Points[1]);
                path.AddLine(Points[1], Points[2]);
            }
        }
        else if (tipAngle > 180f + (90f - bodyAngle) && tipAngle < 270f)
        {
            // The notch is on the top edge, added right after the top-left arc. With the tip past
            // the width it sits at the origin, and the body moves both right and down.
            if (h > width)
            {
                offsetX = h - width;
                offsetY = v - height;
                Points[0] = new PointF(offsetX + 0.17f * width + left, offsetY + top);
                Points[1] = new PointF(left, top);
                Points[2] = new PointF(offsetX + 0.42f * width + left, offsetY + top);

                cornerRect.X += offsetX;
                cornerRect.Y += offsetY;
                path.AddArc(cornerRect, 180, 90);
                path.AddLine(Points[0], Points[1]);
                path.AddLine(Points[1], Points[2]);
                cornerRect.X = layoutRectangle.Right - cornerSize + offsetX;
                path.AddArc(cornerRect, 270, 90);
                cornerRect.Y = layoutRectangle.Bottom - cornerSize + offsetY;
                path.AddArc(cornerRect, 0, 90);
                cornerRect.X = layoutRectangle.Left + offsetX;
                path.AddArc(cornerRect, 90, 90);
            }
            else
            {
                // Only the vertical excess moves the body down. The tip's X is mirrored to left +
                // width - h on the top line.
                offsetY = v - height;
                Points[0] = new PointF(width * 0.17f + left, offsetY + top);
                Points[1] = new PointF(left + width - h, top);
                Points[2] = new PointF(0.42f * width + left, offsetY + top);

                cornerRect.Y += offsetY;
                path.AddArc(cornerRect, 180, 90);
                path.AddLine(Points[0], Points[1]);
                path.AddLine(Points[1], Points[2]);
                cornerRect.X = layoutRectangle.Right - cornerSize;
                path.AddArc(cornerRect, 270, 90);
                cornerRect.Y = layoutRectangle.Bottom - cornerSize + offsetY;
                path.AddArc(cornerRect, 0, 90);
                cornerRect.X = layoutRectangle.Left;
                path.AddArc(cornerRect, 90, 90);
            }
        }
        else if (tipAngle > 270f && tipAngle < 270f + bodyAngle)
        {
            // Example: on 200 by 100 with adjusts 60000 and -80000, h = 220 and v = 130, giving a
            // tipAngle of 329.4. The body moves down 30, and the tip is drawn at (left + 220,
            // top).
            offsetY = v - height;
            Points[0] = new PointF(0.58f * width + left, offsetY + top);
            Points[1] = new PointF(left + h, top);
            Points[2] = new PointF(0.83f * width + left, offsetY + top);

            cornerRect.Y += offsetY;
            path.AddArc(cornerRect, 180, 90);
            path.AddLine(Points[0], Points[1]);
            path.AddLine(Points[1], Points[2]);
            cornerRect.X = layoutRectangle.Right - cornerSize;
            path.AddArc(cornerRect, 270, 90);
            cornerRect.Y = layoutRectangle.Bottom - cornerSize + offsetY;
            path.AddArc(cornerRect, 0, 90);
            cornerRect.X = layoutRectangle.Left;
            path.AddArc(cornerRect, 90, 90);
        }
        else if (tipAngle > 270f + bodyAngle && tipAngle < 360f)
        {
            // The notch is on the right edge, after the top-right arc. If the tip is higher than
            // the body, the body moves down and the tip sits on the top line.
            if (v > height)
            {
                offsetY = v - height;
                Points[0] = new PointF(width + left, offsetY + height * 0.17f + top);
                Points[1] = new PointF(left + h, top);
                Points[2] = new PointF(width + left, 0.42f * height + offsetY + top);

                cornerRect.Y += offsetY;
                path.AddArc(cornerRect, 180, 90);
                cornerRect.X = layoutRectangle.Right - cornerSize;
                path.AddArc(cornerRect, 270, 90);
                path.AddLine(Points[0], Points[1]);
                path.AddLine(Points[1], Points[2]);
                cornerRect.Y = layoutRectangle.Bottom - cornerSize + offsetY;
                path.AddArc(cornerRect, 0, 90);
                cornerRect.X = layoutRectangle.Left;
                path.AddArc(cornerRect, 90, 90);
            }
            else
            {
                // The tip's Y is mirrored to top + height - v. The notch spans 0.17 to 0.42 of the
                // height on the right edge.
                Points[0] = new PointF(width + left, height * 0.17f + top);
                Points[1] = new PointF(left + h, top + height - v);
                Points[2] = new PointF(width + left, 0.42f * height + top);

                path.AddArc(cornerRect, 180, 90);
                cornerRect.X = layoutRectangle.Right - cornerSize;
                path.AddArc(cornerRect, 270, 90);
                path.AddLine(Points[0], Points[1]);
                path.AddLine(Points[1], Points[2]);
                cornerRect.Y = layoutRectangle.Bottom - cornerSize;
                path.AddArc(cornerRect, 0, 90);
                cornerRect.X = layoutRectangle.Left;
                path.AddArc(cornerRect, 90, 90);
            }
        }

        // The final closing segment is needed for the left-edge cases, where the notch lines are
        // the last segments added.
        path.CloseFigure();
        return path;
    }

    /// <summary>
    /// Works out the frame where the body sits after the tip shift, using the same tip and angle
    /// rules as BuildPath. It then trims that frame for line width, effect and flip, and renders
    /// the shape onto Canvas.
    /// </summary>
    internal override void UpdateCalloutBounds()
    {
        //尖角位置
        float tipX = 0, tipY = 0;
        //调整值
        float hR = 0, vT = 0;

        // Unlike BuildPath, this also falls back to the defaults when the preset geometry is null.
        // It reads sizes through ShapeConfig rather than from a layout rectangle.
        if (ShapeConfig.PresetGeometry != null && ShapeConfig.PresetGeometry.AdjustValues.Count > 1)
        {
            hR = Convert.ToSingle(ShapeConfig.PresetGeometry.AdjustValues[0]);
            vT = Convert.ToSingle(ShapeConfig.PresetGeometry.AdjustValues[1]);

            tipX = ShapeConfig.GetWidth() / 2f + ShapeConfig.GetWidth() * Math.Abs(Convert.ToSingle(ShapeConfig.PresetGeometry.AdjustValues[0]) / 100000f);
            tipY = ShapeConfig.GetHeight() / 2f + ShapeConfig.GetHeight() * Math.Abs(Convert.ToSingle(ShapeConfig.PresetGeometry.AdjustValues[1]) / 100000f);
        }
        else
        {
            // These defaults match BuildPath's, so the frame lines up with the drawn outline.
            hR = -20473f;
            vT = 61957f;

            tipX = ShapeConfig.GetWidth() / 2f + ShapeConfig.GetWidth() * Math.Abs(-0.20473f);
            tipY = ShapeConfig.GetHeight() / 2f + ShapeConfig.GetHeight() * Math.Abs(0.61957f);
        }

        //形状对角线角度与尖角方向角度
        float bodyAngle = (float)(Math.Atan(ShapeConfig.GetWidth() / ShapeConfig.GetHeight()) * 180 / Math.PI);
        // The quadrant rules are the same as in BuildPath, so both methods pick the same branch
        // for the same size and adjust values.
        float tipAngle;
        if (hR > 0f && vT > 0f)
        {
            tipAngle = (float)(Math.Atan(tipY / tipX) * 180 / Math.PI);
        }
        else if (hR < 0f && vT > 0f)
        {
            tipAngle = 180f - (float)(Math.Atan(tipY / tipX) * 180 / Math.PI);
        }
        else if (hR < 0f && vT < 0f)
        {
            tipAngle = 180f + (float)(Math.Atan(tipY / tipX) * 180 / Math.PI);
        }
        else
        {
            tipAngle = 360f - (float)(Math.Atan(tipY / tipX) * 180 / Math.PI);
        }

        //根据尖角方向移动主体区域
        RectangleF frame = default(RectangleF);
        // A tip inside the body leaves the frame where it is. This check comes first, so it
        // applies before any angle range is tested.
        if (tipX <= ShapeConfig.GetWidth() && tipY <= ShapeConfig.GetHeight())
        {
            frame = ShapeConfig.GetFrame();
        }
        else if (tipAngle > 0f && tipAngle < 90f - bodyAngle)
        {
            frame = ShapeConfig.GetFrame();
        }
        else if (tipAngle > 90f - bodyAngle && tipAngle < 90f)
        {
            frame = ShapeConfig.GetFrame();
        }
        else if (tipAngle > 90f && tipAngle < 90f + bodyAngle)
        {
            // This mirrors BuildPath's bottom-edge case, where the body moves right by tipX -
            // width only when the tip passes the width.
            if (tipX > ShapeConfig.GetWidth())
            {
                frame = new RectangleF(ShapeConfig.GetLeft() + (tipX - ShapeConfig.GetWidth()), ShapeConfig.GetTop(), ShapeConfig.GetFrame().Width, ShapeConfig.GetFrame().Height);
            }
            else
            {
                frame = ShapeConfig.GetFrame();
            }
        }
        else if (tipAngle > 90f + bodyAngle && tipAngle < 180f)
        {
            // A negative excess is clamped to 0, so in this range the frame never moves left of
            // the shape's own left.
            float offsetX = tipX - ShapeConfig.GetWidth();
            if (offsetX < 0f)
            {
                offsetX = 0f;
            }
            frame = new RectangleF(ShapeConfig.GetLeft() + offsetX, ShapeConfig.GetTop(), ShapeConfig.GetFrame().Width, ShapeConfig.GetFrame().Height);
        }
        else if (tipAngle > 180f && tipAngle < 180f + (90f - bodyAngle))
        {
            // The frame moves right by the horizontal excess and also down when the tip is above
            // the body. This matches the offsets BuildPath applies to the arcs.
            if (tipY > ShapeConfig.GetHeight())
            {
                frame = new RectangleF(ShapeConfig.GetLeft() + (tipX - ShapeConfig.GetWidth()), ShapeConfig.GetTop() + (tipY - ShapeConfig.GetHeight()), ShapeConfig.GetFrame().Width, ShapeConfig.GetFrame().Height);
            }
            else
            {
                frame = new RectangleF(ShapeConfig.GetLeft() + (tipX - ShapeConfig.GetWidth()), ShapeConfig.GetTop(), ShapeConfig.GetFrame().Width, ShapeConfig.GetFrame().Height);
            }
        }
        else if (tipAngle > 180f + (90f - bodyAngle) && tipAngle < 270f)
        {
            // For top-edge tips, the frame always moves down by tipY - height. It moves right only
            // when tipX is past the width.
            if (tipX > ShapeConfig.GetWidth())
            {
                frame = new RectangleF(ShapeConfig.GetLeft() + (tipX - ShapeConfig.GetWidth()), ShapeConfig.GetTop() + (tipY - ShapeConfig.GetHeight()), ShapeConfig.GetFrame().Width, ShapeConfig.GetFrame().Height);
            }
            else
            {
                frame = new RectangleF(ShapeConfig.GetLeft(), ShapeConfig.GetTop() + (tipY - ShapeConfig.GetHeight()), ShapeConfig.GetFrame().Width, ShapeConfig.GetFrame().Height);
            }
        }
        else if (tipAngle > 270f && tipAngle < 270f + bodyAngle)
        {
            // The body moves down by the vertical excess, and its left stays unchanged.
            frame = new RectangleF(ShapeConfig.GetLeft(), ShapeConfig.GetTop() + (tipY - ShapeConfig.GetHeight()), ShapeConfig.GetFrame().Width, ShapeConfig.GetFrame().Height);
        }
        else if (tipAngle > 270f + bodyAngle && tipAngle < 360f)
        {
            // A right-edge tip above the body moves the frame down. Otherwise the frame keeps its
            // place.
            if (tipY > ShapeConfig.GetHeight())
            {
                frame = new RectangleF(ShapeConfig.GetLeft(), ShapeConfig.GetTop() + (tipY - ShapeConfig.GetHeight()), ShapeConfig.GetFrame().Width, ShapeConfig.GetFrame().Height);
            }
            else
            {
                frame = ShapeConfig.GetFrame();
            }
        }

        // Each change below is made to a copy, so the frame read from ShapeConfig is not altered.
        RectangleF bounds = frame;
        //有边框时去掉一半线宽
        if (!ShapeConfig.GetLineFormat().IsNoLine())
        {
            // Inflating by minus half the line width keeps the stroke inside the frame. A width of
            // 4 trims 2 on each side, making the frame 4 narrower and 4 shorter.
            bounds.Inflate(-(ShapeConfig.GetLineFormat().GetLineWidth() / 2f), -(ShapeConfig.GetLineFormat().GetLineWidth() / 2f));
        }

        float effectOffset = GeometryHelper.GetEffectOffset(ShapeConfig.GetEffect());
        // Left kinds move the start right by the effect offset, which also moves the right edge.
        // Right kinds only narrow the width.
        if (ShapeConfig.GetKind() == ShapeKind.Left || ShapeConfig.GetKind() == ShapeKind.LeftInside)
        {
            bounds.X += effectOffset;
        }
        else if (ShapeConfig.GetKind() == ShapeKind.Right || ShapeConfig.GetKind() == ShapeKind.RightInside)
        {
            bounds.Width -= effectOffset;
        }

        float flipOffsetX = 0f, flipOffsetY = 0f;
        // The flip offset is taken only when flip info exists and reports a flip. In every other
        // case both offsets stay 0, and the subtraction below changes nothing.
        if (ShapeConfig.FlipInfo != null && ShapeConfig.FlipInfo.GetFlipType() != ShapeFlipType.None)
        {
            ShapeBase.GetFlipOffset(ShapeConfig, out flipOffsetX, out flipOffsetY);
        }
        // The flip offset is subtracted after the effect offset, so it moves the already trimmed
        // bounds.
        bounds.X -= flipOffsetX;
        bounds.Y -= flipOffsetY;

        // Drawing goes onto Canvas, which already carries the constructor's flip matrix, so the
        // flip transform applies to these bounds as well.
        GeometryHelper.Render(Canvas, ShapeConfig, bounds, ShapeConfig.GetFill(), ShapeConfig.GetStroke(), ShapeConfig.GetEffect(), ShapeConfig.GetShadow(), ShapeConfig.GetKind(), ShapeConfig.GetTextFormat());
    }
}
