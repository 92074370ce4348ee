/*
 * Builds a rounded-rectangle callout outline and places its text area, both driven by two adjust
 * values read from the host's parameter list (xzf() 327 for X, 328 for Y, with defaults 1111 and
 * 26041). Each adjust is divided by 21600 and scaled by the shape's width or height to give the
 * tail tip's offset. The path method and LayoutContent repeat the same angle classification, so
 * the sector that places the tail in the outline also decides where the text rectangle is shifted.
 * When the tip lands left of or above the body, the body moves right or down by that offset so the
 * tip sits on the bounds edge.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Callout shape whose outline and text layout are computed from the host's adjust parameters
/// rather than from stored fields; the constructor only forwards to the base.
/// </summary>
internal class RoundedCalloutShape : ShapeBase
{
    internal RoundedCalloutShape(RenderContext context, float width, float height, ShapeStyle style)
        : base(context, width, height, style)
    {
    }

    /// <summary>
    /// Returns a closed path made of the four corner arcs of a rounded rectangle inside bounds,
    /// plus a two-line tail to the tip at (pointX, pointY) inserted on the edge the tail angle
    /// selects. When both adjusts are positive and the tip falls within bounds, it returns just the
    /// rounded rectangle.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
    {
        // Defaults used when no parameter overrides them; with these the tip lies below the body,
        // since 26041 / 21600 is greater than 1.
        float adjustX = 1111f;
        float adjustY = 26041f;
        float pointX = 0;
        float pointY = 0;
        float angle = 0;

        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        // Only the first three slots are used: the tail's two base points on the body edge and,
        // between them, the tip.
        System.Drawing.PointF[] adjusts = new PointF[7];
        System.Collections.ArrayList parameters = ShapeHost.ausc.agss;
        // Side of the square each corner arc is drawn in, 30% of the shorter side, so the corner
        // radius is 15% of it; for a 216 by 100 bounds the square is 30 and the radius 15.
        float width = Math.Min(bounds.Width, bounds.Height) * 2 * 0.15f;
        // One rectangle is reused for all four corners; each branch moves its X and Y between
        // AddArc calls, so the order of those assignments decides which corner each arc lands on.
        RectangleF rect = new RectangleF(bounds.Location, new SizeF(width, width));

        if (parameters.Count > 0)
        {
            System.Collections.IEnumerator enumerator = parameters.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ShapeParameter parameter = (ShapeParameter)enumerator.Current;
                // A later parameter with the same code overwrites an earlier one; unmatched codes
                // leave the defaults in place.
                if (parameter.xzf() == 327)
                {
                    adjustX = System.Convert.ToSingle(parameter.xze());
                }
                else if (parameter.xzf() == 328)
                {
                    adjustY = System.Convert.ToSingle(parameter.xze());
                }
            }
            // Math.Abs keeps the tip offsets non-negative; the sign survives only in adjustX and
            // adjustY, which later pick the quadrant and whether the body is shifted.
            pointX = Math.Abs(bounds.Width * (adjustX / 21600));
            pointY = Math.Abs(bounds.Height * (adjustY / 21600));

            // A tip with both adjusts positive that falls inside bounds needs no tail, so the
            // plain rounded rectangle is returned here without any angle logic.
            if (adjustX > 0 && adjustY > 0 && pointX <= bounds.Width && pointY <= bounds.Height)
            {
                // Arcs run clockwise from the top-left corner: 180 to 270 top-left, 270 to 360
                // top-right, 0 to 90 bottom-right, 90 to 180 bottom-left; GraphicsPath joins
                // consecutive arcs with straight edges.
                graphicsPath.AddArc(rect, 180f, 90f);
                rect.X = bounds.Right - width;
                graphicsPath.AddArc(rect, 270f, 90f);
                rect.Y = bounds.Bottom - width;
                graphicsPath.AddArc(rect, 0f, 90f);
                rect.X = bounds.Left;
                graphicsPath.AddArc(rect, 90f, 90f);
                graphicsPath.CloseFigure();
                return graphicsPath;
            }
        }
        else
        {
            // With no parameters the same defaults apply, but without the inside-bounds shortcut;
            // the defaults place the tip below bounds anyway.
            adjustX = 1111f;
            adjustY = 26041f;
            pointX = bounds.Width * (float)(Math.Abs(adjustX / 21600));
            pointY = bounds.Height * (float)(Math.Abs(adjustY / 21600));
        }

        // Angle in degrees between the vertical and the top-left to bottom-right diagonal; it
        // splits each quarter turn into the part facing a side edge and the part facing the top or
        // bottom edge. For 216 by 100 it is about 65.2.
        float diagonal = (float)(Math.Atan(bounds.Width / bounds.Height) * 180 / Math.PI);
        // Angles grow clockwise because screen Y grows downward. With the defaults and 216 by 100
        // bounds, pointX is about 11.1 and pointY about 120.6, so the first inner case gives 90 +
        // atan(96.9 / 70.6), about 143.9, which lies between 90 and 155.2 and selects the
        // bottom-edge tail.
        if (adjustX > 0 && adjustY > 0)
        {
            if (pointX < bounds.Width / 2 && pointY > bounds.Height)
            {
                angle = 90f + (float)(Math.Atan((bounds.Width / 2 - pointX) / (pointY - bounds.Height / 2)) * 180 / Math.PI);
            }
            else if (pointX > bounds.Width && pointY < bounds.Height / 2)
            {
                angle = 360f - (float)(Math.Atan((bounds.Height / 2 - pointY) / (pointX - bounds.Width / 2)) * 180 / Math.PI);
            }
            else
            {
                // This fallback measures the angle from the bounds origin rather than from the
                // center.
                angle = (float)(Math.Atan(pointY / pointX) * 180 / Math.PI);
            }
        }
        else if (adjustX < 0 && adjustY > 0)
        {
            if (pointY > bounds.Height / 2)
            {
                angle = 90f + (float)(Math.Atan((bounds.Width / 2 + pointX) / (pointY - bounds.Height / 2)) * 180 / Math.PI);
            }
            else
            {
                angle = 180f + (float)(Math.Atan((bounds.Height / 2 - pointY) / (pointX + bounds.Width / 2)) * 180 / Math.PI);
            }
        }
        else if (adjustX < 0 && adjustY < 0)
        {
            angle = 180f + (float)(Math.Atan((bounds.Height / 2 + pointY) / (pointX + bounds.Width / 2)) * 180 / Math.PI);
        }
        else if (pointX > bounds.Width / 2)
        {
            angle = 360f - (float)(Math.Atan((bounds.Height / 2 + pointY) / (pointX - bounds.Width / 2)) * 180 / Math.PI);
        }
        else
        {
            angle = 180f + (float)(Math.Atan((bounds.Height / 2 + pointY) / (bounds.Width / 2 - pointX)) * 180 / Math.PI);
        }

        // Every range check uses strict bounds except at 270, which the upper-left case takes, so
        // an angle exactly on 0, 90, 180 or on a diagonal boundary matches no case. The path then
        // closes empty of arcs and the callout is not drawn.
        if (angle > 0f && angle < 90f - diagonal)
        {
            // Tail pointing right: its base sits on the right edge between 58% and 83% of the
            // height, inserted after the top-right arc so the outline runs down the right edge
            // through the tip.
            adjusts[0] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.58f);
            adjusts[1] = new PointF(bounds.X + pointX, bounds.Y + pointY);
            adjusts[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.83f);
            graphicsPath.AddArc(rect, 180f, 90f);
            rect.X = bounds.Right - width;
            graphicsPath.AddArc(rect, 270f, 90f);
            graphicsPath.AddLine(adjusts[0], adjusts[1]);
            graphicsPath.AddLine(adjusts[1], adjusts[2]);
            rect.Y = bounds.Bottom - width;
            graphicsPath.AddArc(rect, 0f, 90f);
            rect.X = bounds.Left;
            graphicsPath.AddArc(rect, 90f, 90f);
        }
        else if (angle > 90f - diagonal && angle < 90f)
        {
            // Tail on the bottom edge near the right, based between 83% and 58% of the width,
            // added after the bottom-right arc because the bottom edge is traced right to left.
            adjusts[0] = new PointF(bounds.X + bounds.Width * 0.83f, bounds.Y + bounds.Height);
            adjusts[1] = new PointF(bounds.X + pointX, bounds.Y + pointY);
            adjusts[2] = new PointF(bounds.X + bounds.Width * 0.58f, bounds.Y + bounds.Height);
            graphicsPath.AddArc(rect, 180f, 90f);
            rect.X = bounds.Right - width;
            graphicsPath.AddArc(rect, 270f, 90f);
            rect.Y = bounds.Bottom - width;
            graphicsPath.AddArc(rect, 0f, 90f);
            graphicsPath.AddLine(adjusts[0], adjusts[1]);
            graphicsPath.AddLine(adjusts[1], adjusts[2]);
            rect.X = bounds.Left;
            graphicsPath.AddArc(rect, 90f, 90f);
        }
        else if (angle > 90f && angle < 90f + diagonal)
        {
            // Negative adjustX puts the tip on the bounds' left edge and shifts the whole body,
            // base points included, right by pointX.
            if (adjustX < 0)
            {
                float offsetx = pointX;
                adjusts[0] = new PointF(offsetx + 0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                adjusts[1] = new PointF(bounds.X, pointY + bounds.Y);
                adjusts[2] = new PointF(offsetx + 0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                rect.X = rect.X + offsetx;
                graphicsPath.AddArc(rect, 180f, 90f);
                rect.X = bounds.Right - width + offsetx;
                graphicsPath.AddArc(rect, 270f, 90f);
                rect.Y = bounds.Bottom - width;
                graphicsPath.AddArc(rect, 0f, 90f);
                graphicsPath.AddLine(adjusts[0], adjusts[1]);
                graphicsPath.AddLine(adjusts[1], adjusts[2]);
                rect.X = bounds.Left + offsetx;
                graphicsPath.AddArc(rect, 90f, 90f);
            }
            else
            {
                // Non-negative adjustX leaves the body unshifted; the base sits at 42% and 17% of
                // the width on the bottom edge.
                adjusts[0] = new PointF(0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                adjusts[1] = new PointF(bounds.X + pointX, pointY + bounds.Y);
                adjusts[2] = new PointF(0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                graphicsPath.AddArc(rect, 180f, 90f);
                rect.X = bounds.Right - width;
                graphicsPath.AddArc(rect, 270f, 90f);
                rect.Y = bounds.Bottom - width;
                graphicsPath.AddArc(rect, 0f, 90f);
                graphicsPath.AddLine(adjusts[0], adjusts[1]);
                graphicsPath.AddLine(adjusts[1], adjusts[2]);
                rect.X = bounds.Left;
                graphicsPath.AddArc(rect, 90f, 90f);
            }
        }
        else if (angle > 90f + diagonal && angle < 180f)
        {
            // Left-edge tail based at 83% and 58% of the height on the shifted left edge, tip on
            // bounds.X; the lines come after the last arc, so the closing segment runs from the
            // upper base point back to the top-left arc.
            float left = pointX;
            adjusts[0] = new PointF(left + bounds.X, bounds.Height * 0.83f + bounds.Y);
            adjusts[1] = new PointF(bounds.X, pointY + bounds.Y);
            adjusts[2] = new PointF(left + bounds.X, bounds.Height * 0.58f + bounds.Y);
            rect.X = rect.X + left;
            graphicsPath.AddArc(rect, 180f, 90f);
            rect.X = bounds.Right - width + left;
            graphicsPath.AddArc(rect, 270f, 90f);
            rect.Y = bounds.Bottom - width;
            graphicsPath.AddArc(rect, 0f, 90f);
            rect.X = bounds.Left + left;
            graphicsPath.AddArc(rect, 90f, 90f);
            graphicsPath.AddLine(adjusts[0], adjusts[1]);
            graphicsPath.AddLine(adjusts[1], adjusts[2]);
        }
        else if (angle > 180f && angle < 180f + (90f - diagonal))
        {
            // Upper-left sector: with negative adjustY the body also shifts down by pointY, and
            // the tip goes to the bounds' top-left corner.
            if (adjustY < 0)
            {
                float offsetx = pointX;
                float offsety = pointY;
                adjusts[0] = new PointF(offsetx + bounds.X, bounds.Height * 0.42f + offsety + bounds.Y);
                adjusts[1] = new PointF(bounds.X, bounds.Y);
                adjusts[2] = new PointF(offsetx + bounds.X, bounds.Height * 0.17f + offsety + bounds.Y);
                rect.X = rect.X + offsetx;
                rect.Y = rect.Y + offsety;
                graphicsPath.AddArc(rect, 180f, 90f);
                rect.X = bounds.Right - width + offsetx;
                graphicsPath.AddArc(rect, 270f, 90f);
                rect.Y = bounds.Bottom - width + offsety;
                graphicsPath.AddArc(rect, 0f, 90f);
                rect.X = bounds.Left + offsetx;
                graphicsPath.AddArc(rect, 90f, 90f);
                graphicsPath.AddLine(adjusts[0], adjusts[1]);
                graphicsPath.AddLine(adjusts[1], adjusts[2]);
            }
            else
            {
                // With non-negative adjustY only the horizontal shift applies; the base sits at
                // 42% and 17% of the height on the shifted left edge.
                float left = pointX;
                adjusts[0] = new PointF(left + bounds.X, bounds.Height * 0.42f + bounds.Y);
                adjusts[1] = new PointF(bounds.X, pointY + bounds.Y);
                adjusts[2] = new PointF(left + bounds.X, bounds.Height * 0.17f + bounds.Y);
                rect.X = rect.X + left;
                graphicsPath.AddArc(rect, 180f, 90f);
                rect.X = bounds.Right - width + left;
                graphicsPath.AddArc(rect, 270f, 90f);
                rect.Y = bounds.Bottom - width;
                graphicsPath.AddArc(rect, 0f, 90f);
                rect.X = bounds.Left + left;
                graphicsPath.AddArc(rect, 90f, 90f);
                graphicsPath.AddLine(adjusts[0], adjusts[1]);
                graphicsPath.AddLine(adjusts[1], adjusts[2]);
            }
        }
        else if (angle > 180f + (90f - diagonal) && angle <= 270f)
        {
            // Top edge near the left: the tail lines follow the top-left arc directly, based at
            // 17% and 42% of the width.
            if (adjustX < 0)
            {
                float offsetx = pointX;
                float offsety = pointY;
                adjusts[0] = new PointF(offsetx + 0.17f * bounds.Width + bounds.X, offsety + bounds.Y);
                adjusts[1] = new PointF(bounds.X, bounds.Y);
                adjusts[2] = new PointF(offsetx + 0.42f * bounds.Width + bounds.X, offsety + bounds.Y);
                rect.X = rect.X + offsetx;
                rect.Y = rect.Y + offsety;
                graphicsPath.AddArc(rect, 180f, 90f);
                graphicsPath.AddLine(adjusts[0], adjusts[1]);
                graphicsPath.AddLine(adjusts[1], adjusts[2]);
                rect.X = bounds.Right - width + offsetx;
                graphicsPath.AddArc(rect, 270f, 90f);
                rect.Y = bounds.Bottom - width + offsety;
                graphicsPath.AddArc(rect, 0f, 90f);
                rect.X = bounds.Left + offsetx;
                graphicsPath.AddArc(rect, 90f, 90f);
            }
            else
            {
                // Body shifted down by pointY; the tip sits pointX along the bounds' top edge.
                float offsety = pointY;
                adjusts[0] = new PointF(bounds.Width * 0.17f + bounds.X, offsety + bounds.Y);
                adjusts[1] = new PointF(bounds.X + pointX, bounds.Y);
                adjusts[2] = new PointF(0.42f * bounds.Width + bounds.X, offsety + bounds.Y);
                rect.Y = rect.Y + offsety;
                graphicsPath.AddArc(rect, 180f, 90f);
                graphicsPath.AddLine(adjusts[0], adjusts[1]);
                graphicsPath.AddLine(adjusts[1], adjusts[2]);
                rect.X = bounds.Right - width;
                graphicsPath.AddArc(rect, 270f, 90f);
                rect.Y = bounds.Bottom - width + offsety;
                graphicsPath.AddArc(rect, 0f, 90f);
                rect.X = bounds.Left;
                graphicsPath.AddArc(rect, 90f, 90f);
            }
        }
        else if (angle > 270f && angle < 270f + diagonal)
        {
            // Top edge near the right: based at 58% and 83% of the width, with the body shifted
            // down by pointY.
            float gap = pointY;
            adjusts[0] = new PointF(0.58f * bounds.Width + bounds.X, gap + bounds.Y);
            adjusts[1] = new PointF(bounds.X + pointX, bounds.Y);
            adjusts[2] = new PointF(0.83f * bounds.Width + bounds.X, gap + bounds.Y);
            rect.Y = rect.Y + gap;
            graphicsPath.AddArc(rect, 180f, 90f);
            graphicsPath.AddLine(adjusts[0], adjusts[1]);
            graphicsPath.AddLine(adjusts[1], adjusts[2]);
            rect.X = bounds.Right - width;
            graphicsPath.AddArc(rect, 270f, 90f);
            rect.Y = bounds.Bottom - width + gap;
            graphicsPath.AddArc(rect, 0f, 90f);
            rect.X = bounds.Left;
            graphicsPath.AddArc(rect, 90f, 90f);
        }
        else if (angle > 270f + diagonal && angle < 360f)
        {
            // Upper-right sector: tail on the right edge between 17% and 42% of the height,
            // inserted after the top-right arc.
            if (adjustY < 0)
            {
                float offsety = pointY;
                adjusts[0] = new PointF(bounds.Width + bounds.X, offsety + bounds.Height * 0.17f + bounds.Y);
                adjusts[1] = new PointF(bounds.X + pointX, bounds.Y);
                adjusts[2] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + offsety + bounds.Y);
                rect.Y = rect.Y + offsety;
                graphicsPath.AddArc(rect, 180f, 90f);
                rect.X = bounds.Right - width;
                graphicsPath.AddArc(rect, 270f, 90f);
                graphicsPath.AddLine(adjusts[0], adjusts[1]);
                graphicsPath.AddLine(adjusts[1], adjusts[2]);
                rect.Y = bounds.Bottom - width + offsety;
                graphicsPath.AddArc(rect, 0f, 90f);
                rect.X = bounds.Left;
                graphicsPath.AddArc(rect, 90f, 90f);
            }
            else
            {
                // Non-negative adjustY keeps the body in place, and the tip uses both offsets
                // directly.
                adjusts[0] = new PointF(bounds.Width + bounds.X, bounds.Height * 0.17f + bounds.Y);
                adjusts[1] = new PointF(bounds.X + pointX, bounds.Y + pointY);
                adjusts[2] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + bounds.Y);
                graphicsPath.AddArc(rect, 180f, 90f);
                rect.X = bounds.Right - width;
                graphicsPath.AddArc(rect, 270f, 90f);
                graphicsPath.AddLine(adjusts[0], adjusts[1]);
                graphicsPath.AddLine(adjusts[1], adjusts[2]);
                rect.Y = bounds.Bottom - width;
                graphicsPath.AddArc(rect, 0f, 90f);
                rect.X = bounds.Left;
                graphicsPath.AddArc(rect, 90f, 90f);
            }
        }
        // Closing joins the last segment back to the start of the first arc; in sectors where the
        // tail lines come last, this closing segment forms the remaining edge.
        graphicsPath.CloseFigure();
        return graphicsPath;
    }

    /// <summary>
    /// Computes the text rectangle by repeating the path method's parameter reading and angle
    /// classification, with ShapeHost.ausm() and auso() where that method uses bounds width and
    /// height. It rebuilds the rectangle at ausp() and ausr() plus the same offsets that shift the
    /// outline's body, keeps ausv()'s size, and passes the result to BrushFactory.hfk.
    /// </summary>
    internal override void LayoutContent()
    {
        Canvas.__n4e07408562bedb8b60ce05c1();

        System.Drawing.RectangleF rect = new RectangleF();

        float angle = 0;
        float offsetx = 0;
        float offsety = 0;
        float adjustX = 1111;
        float adjustY = 26041;
        System.Collections.ArrayList parameters = ShapeHost.ausc.agss;
        if (parameters.Count > 0)
        {
            System.Collections.IEnumerator enumerator = parameters.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ShapeParameter parameter = (ShapeParameter)enumerator.Current;
                if (parameter.xzf() == 327)
                {
                    adjustX = System.Convert.ToSingle(parameter.xze());
                }
                else if (parameter.xzf() == 328)
                {
                    adjustY = System.Convert.ToSingle(parameter.xze());
                }
            }
            // Unlike the path method, there is no early return for a tip inside the shape; that
            // case still runs through the sector checks below.
            offsetx = Math.Abs(ShapeHost.ausm() * (adjustX / 21600));
            offsety = Math.Abs(ShapeHost.auso() * (adjustY / 21600));
        }
        else
        {
            adjustX = 1111f;
            adjustY = 26041f;
            offsetx = ShapeHost.ausm() * (float)(Math.Abs(adjustX / 21600));
            offsety = ShapeHost.auso() * (float)(Math.Abs(adjustY / 21600));
        }

        // These formulas must match the path method case for case; changing one without the other
        // would place the text where the body no longer is.
        float diagonal = (float)(Math.Atan(ShapeHost.ausm() / ShapeHost.auso()) * 180 / Math.PI);
        if (adjustX > 0 && adjustY > 0)
        {
            if (offsetx < ShapeHost.ausm() / 2 && offsety > ShapeHost.auso())
            {
                angle = 90f + (float)(Math.Atan((ShapeHost.ausm() / 2 - offsetx) / (offsety - ShapeHost.auso() / 2)) * 180 / Math.PI);
            }
            else if (offsetx > ShapeHost.ausm() && offsety < ShapeHost.auso() / 2)
            {
                angle = 360f - (float)(Math.Atan((ShapeHost.auso() / 2 - offsety) / (offsetx - ShapeHost.ausm() / 2)) * 180 / Math.PI);
            }
            else
            {
                angle = (float)(Math.Atan(offsety / offsetx) * 180 / Math.PI);
            }
        }
        else if (adjustX < 0 && adjustY > 0)
        {
            if (offsety > ShapeHost.auso() / 2)
            {
                angle = 90f + (float)(Math.Atan((ShapeHost.ausm() / 2 + offsetx) / (offsety - ShapeHost.auso() / 2)) * 180 / Math.PI);
            }
            else
            {
                angle = 180f + (float)(Math.Atan((ShapeHost.auso() / 2 - offsety) / (offsetx + ShapeHost.ausm() / 2)) * 180 / Math.PI);
            }
        }
        else if (adjustX < 0 && adjustY < 0)
        {
            angle = 180f + (float)(Math.Atan((ShapeHost.auso() / 2 + offsety) / (offsetx + ShapeHost.ausm() / 2)) * 180 / Math.PI);
        }
        else if (offsetx > ShapeHost.ausm() / 2)
        {
            angle = 360f - (float)(Math.Atan((ShapeHost.auso() / 2 + offsety) / (offsetx - ShapeHost.ausm() / 2)) * 180 / Math.PI);
        }
        else
        {
            angle = 180f + (float)(Math.Atan((ShapeHost.auso() / 2 + offsety) / (ShapeHost.ausm() / 2 - offsetx)) * 180 / Math.PI);
        }

        // The first two sectors and the unshifted branches keep ausv() as is; an angle that
        // matches no sector leaves rect as an all-zero RectangleF.
        if (angle > 0f && angle < 90f - diagonal)
        {
            rect = ShapeHost.ausv();
        }
        else if (angle > 90f - diagonal && angle < 90f)
        {
            rect = ShapeHost.ausv();
        }
        else if (angle > 90f && angle < 90f + diagonal)
        {
            if (adjustX < 0)
            {
                rect = new RectangleF(ShapeHost.ausp() + offsetx, ShapeHost.ausr(), ShapeHost.ausv().Width, ShapeHost.ausv().Height);
            }
            else
            {
                rect = ShapeHost.ausv();
            }
        }
        else if (angle > 90f + diagonal && angle < 180f)
        {
            rect = new RectangleF(ShapeHost.ausp() + offsetx, ShapeHost.ausr(), ShapeHost.ausv().Width, ShapeHost.ausv().Height);
        }
        else if (angle > 180f && angle < 180f + (90f - diagonal))
        {
            if (adjustY < 0)
            {
                rect = new RectangleF(ShapeHost.ausp() + offsetx, ShapeHost.ausr() + offsety, ShapeHost.ausv().Width, ShapeHost.ausv().Height);
            }
            else
            {
                rect = new RectangleF(ShapeHost.ausp() + offsetx, ShapeHost.ausr(), ShapeHost.ausv().Width, ShapeHost.ausv().Height);
            }
        }
        else if (angle > 180f + (90f - diagonal) && angle <= 270f)
        {
            if (adjustX < 0)
            {
                rect = new RectangleF(ShapeHost.ausp() + offsetx, ShapeHost.ausr() + offsety, ShapeHost.ausv().Width, ShapeHost.ausv().Height);
            }
            else
            {
                rect = new RectangleF(ShapeHost.ausp(), ShapeHost.ausr() + offsety, ShapeHost.ausv().Width, ShapeHost.ausv().Height);
            }
        }
        else if (angle > 270f && angle < 270f + diagonal)
        {
            rect = new RectangleF(ShapeHost.ausp(), ShapeHost.ausr() + offsety, ShapeHost.ausv().Width, ShapeHost.ausv().Height);
        }
        else if (angle > 270f + diagonal && angle < 360f)
        {
            if (adjustY < 0)
            {
                rect = new RectangleF(ShapeHost.ausp(), ShapeHost.ausr() + offsety, ShapeHost.ausv().Width, ShapeHost.ausv().Height);
            }
            else
            {
                rect = ShapeHost.ausv();
            }
        }

        // Unless ayef() is true, the rectangle shrinks by half of ayem() on every side; for an
        // ayem() of 2 that removes 1 unit per side, 2 from both width and height.
        if (!ShapeHost.ausx().ayef())
        {
            rect.Inflate(-1 * (ShapeHost.ausx().ayem() / 2), -1 * (ShapeHost.ausx().ayem() / 2));
        }

        // The same hfk value either moves the rectangle right for SmartArt and Chart kinds or
        // narrows it for Canvas and Group kinds; other kinds are left unchanged.
        float textOffset = BrushFactory.hfk(ShapeHost.ausy());
        if (ShapeHost.auta() == ShapeKind2.SmartArt || ShapeHost.auta() == ShapeKind2.Chart)
        {
            rect.X = rect.X + textOffset;
        }
        else if (ShapeHost.auta() == ShapeKind2.Canvas || ShapeHost.auta() == ShapeKind2.Group)
        {
            rect.Width = rect.Width - textOffset;
        }

        // The adjusted rectangle is handed on together with the canvas and host values; all sector
        // and shift work above feeds only this call.
        BrushFactory.hfk(Canvas, ShapeHost, rect, ShapeHost.ausn(), ShapeHost.autd(), ShapeHost.ausy(), ShapeHost.ausz(), ShapeHost.auta(), ShapeHost.autb());
    }
}
