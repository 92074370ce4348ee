/*
 * Draws a callout-style shape: a rectangle with a wedge that reaches out to a tip point, plus its
 * text. The constructor mirrors the canvas for the flip mode. CreateOutline and DrawText each
 * rebuild the same tip point and angle from the shape's first two adjustment values. When the tip
 * falls outside the box, the rectangle body and its text box are moved by the same offsets, so the
 * two stay in line. The outline is drawn from CreateOutline's polygon, and DrawText then places
 * and draws the text on the same canvas.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Builds the outline and text layout for the wedge shape. It relies on the transform and canvas
/// members that ShapeBase2 sets up.
/// </summary>
class ShapeSprite : ShapeBase2
{
    internal ShapeSprite(RenderContext2 context, Single left, Single top, ShapeFormat format)
        : base(context, left, top, format)
    {
        // Flip modes map to mirror matrices. Mode 3 negates both axes, mode 2 negates y only and
        // mode 4 negates x only. Mode 1 and any unlisted value leave the canvas unchanged.
        switch (transform.FlipMode)
        {
            case 3:
                // Matrix(-1,0,0,-1,w,h) maps (x,y) to (w-x, h-y), which mirrors the frame about
                // both axes. The translation keeps it in the same w by h area; for a 100 by 40
                // frame, (10,5) becomes (90,35).
                Matrix flipBoth = new Matrix(-1, 0, 0, -1, (transform.GetFrameBounds()).Width, (transform.GetFrameBounds()).Height);
                canvas.MultiplyTransform(flipBoth);
                return;
            case 2:
                // Maps (x,y) to (x, h-y), which turns the frame upside down in place.
                Matrix flipVertical = new Matrix(1, 0, 0, -1, 0, (transform.GetFrameBounds()).Height);
                canvas.MultiplyTransform(flipVertical);
                return;
            case 4:
                // Maps (x,y) to (w-x, y), which mirrors the frame left to right in place.
                Matrix flipHorizontal = new Matrix(-1, 0, 0, 1, (transform.GetFrameBounds()).Width, 0);
                canvas.MultiplyTransform(flipHorizontal);
                return;
            case 1:
            default:
                return;
        }
    }

    /// <summary>
    /// Returns a closed seven-point polygon of the box plus a wedge reaching to the tip. It returns
    /// a plain rectangle when stored adjustments put the tip inside the bounds. The bounds' own
    /// width and height are used here, while DrawText uses the transform's size.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath CreateOutline(System.Drawing.RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        // tipX and tipY are distances from the bounds' left and top edges. Each equals half the
        // side plus the side times the absolute adjustment fraction, so they are always at least
        // half the side.
        Single tipX = 0;
        Single tipY = 0;
        Single adjustX = 0;
        Single adjustY = 0;
        PointF[] points = new PointF[7];
        // With no adjustments, fixed default fractions are used, scaled by 100000 like stored
        // values. Only their signs matter below. Stored adjustments are used only when at least
        // two values are present.
        if (transform.Adjustments == null || transform.Adjustments.Values.Count <= 1)
        {
            // The signs kept in adjustX and adjustY pick the quadrant later, while the magnitudes
            // set the tip distance. Here x is negative and y positive.
            adjustX = (Single)(-0.20473 * 100000);
            adjustY = (Single)(0.61957 * 100000);
            // Example with 200 by 100 bounds: tipX = 100 + 200*0.20473 ≈ 140.95 and tipY = 50 +
            // 100*0.61957 ≈ 111.96, so the tip lies below the box.
            tipX = bounds.Width / 2 + bounds.Width * Math.Abs(-0.20473f);
            tipY = bounds.Height / 2 + bounds.Height * Math.Abs(0.61957f);
        }
        else
        {
            adjustX = Convert.ToSingle(transform.Adjustments.Values[0]);
            adjustY = Convert.ToSingle(transform.Adjustments.Values[1]);
            tipX = bounds.Width / 2 + bounds.Width * Math.Abs(Convert.ToSingle(transform.Adjustments.Values[0]) / 100000);
            tipY = bounds.Height / 2 + bounds.Height * Math.Abs(Convert.ToSingle(transform.Adjustments.Values[1]) / 100000);
            // The rectangle shortcut exists only on this branch. The default fractions never reach
            // it, even though they give a tipX inside the width.
            if (tipX <= bounds.Width && tipY <= bounds.Height)
            {
                path.AddRectangle(bounds);
                return path;
            }
        }
        // diagonalAngle is the angle between the vertical and the box diagonal, in degrees. For
        // 200 by 100 it is atan(2) ≈ 63.43, so the split lines sit near 26.57, 153.43, 206.57 and
        // 333.43 degrees.
        Single diagonalAngle = (Single)(Math.Atan(bounds.Width / bounds.Height) * 180 / Math.PI);
        Single tipAngle = 0;
        // The adjustment signs pick the quadrant of tipAngle, measured from 0 to 360 degrees. Both
        // positive gives 0–90 and negative x with positive y gives 90–180. Both negative gives
        // 180–270. Every other combination, including a zero value, falls to the 270–360 formula.
        if (adjustX > 0 && adjustY > 0)
        {
            tipAngle = (Single)(Math.Atan(tipY / tipX) * 180 / Math.PI);
        }
        else if (adjustX < 0 && adjustY > 0)
        {
            // In the default example, tipY/tipX ≈ 0.794 and atan ≈ 38.5°, so tipAngle ≈ 141.5.
            // That lies between 90 and 153.43, which selects the third range below.
            tipAngle = (Single)(180 - Math.Atan(tipY / tipX) * 180 / Math.PI);
        }
        else if (adjustX < 0 && adjustY < 0)
        {
            tipAngle = (Single)(180 + Math.Atan(tipY / tipX) * 180 / Math.PI);
        }
        else
        {
            tipAngle = (Single)(360 - Math.Atan(tipY / tipX) * 180 / Math.PI);
        }

        // Each range fixes which side of the box the wedge leaves from. The wedge base sits
        // between two points at fixed fractions of that side (0.58 and 0.83, or 0.17 and 0.42).
        // Point 0 is always the tip, and the other points go round the box corners.
        if (tipAngle > 0 && tipAngle < 90 - diagonalAngle)
        {
            // The wedge leaves the right edge between 58% and 83% of the height, and the remaining
            // points trace the four corners.
            points[0] = new PointF(bounds.X + tipX, bounds.Y + tipY);
            points[1] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.83f);
            points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
            points[3] = new PointF(bounds.X, bounds.Y + bounds.Height);
            points[4] = new PointF(bounds.X, bounds.Y);
            points[5] = new PointF(bounds.X + bounds.Width, bounds.Y);
            points[6] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.58f);
        }
        else if (tipAngle > 90 - diagonalAngle && tipAngle < 90)
        {
            points[0] = new PointF(bounds.X + tipX, bounds.Y + tipY);
            // The tip is steeper than the diagonal here, so the wedge leaves the bottom edge
            // between 58% and 83% of the width.
            points[1] = new PointF(bounds.X + bounds.Width * 0.58f, bounds.Y + bounds.Height);
            points[2] = new PointF(bounds.X, bounds.Y + bounds.Height);
            points[3] = new PointF(bounds.X, bounds.Y);
            points[4] = new PointF(bounds.X + bounds.Width, bounds.Y);
            points[5] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
            points[6] = new PointF(bounds.X + bounds.Width * 0.83f, bounds.Y + bounds.Height);
        }
        else if (tipAngle > 90 && tipAngle < 90 + diagonalAngle)
        {
            // When tipX exceeds the width, the box body moves right by offsetX = tipX - width and
            // spans offsetX to tipX. This puts the tip on the bounds' left edge, at bounds.X.
            if (tipX > bounds.Width)
            {
                Single offsetX = tipX - bounds.Width;
                points[0] = new PointF(bounds.X, tipY + bounds.Y);
                points[1] = new PointF(offsetX + 0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[2] = new PointF(offsetX + bounds.X, bounds.Height + bounds.Y);
                points[3] = new PointF(offsetX + bounds.X, bounds.Y);
                points[4] = new PointF(tipX + bounds.X, bounds.Y);
                points[5] = new PointF(tipX + bounds.X, bounds.Height + bounds.Y);
                points[6] = new PointF(offsetX + 0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
            }
            else
            {
                // The tip stays within the width, so its x is mirrored to width - tipX. This
                // places it left of the center line, matching the leftward quadrant.
                points[0] = new PointF(bounds.X + bounds.Width - tipX, tipY + bounds.Y);
                points[1] = new PointF(0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[2] = new PointF(bounds.X, bounds.Height + bounds.Y);
                points[3] = new PointF(bounds.X, bounds.Y);
                points[4] = new PointF(bounds.Width + bounds.X, bounds.Y);
                points[5] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[6] = new PointF(0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
            }
        }
        else if (tipAngle > 90 + diagonalAngle && tipAngle < 180)
        {
            // This range has no inside case. The box moves right by tipX - width and the wedge
            // leaves its left side between 58% and 83% of the height. A tipX below the width gives
            // a negative offset, which moves the box left.
            Single offsetX = tipX - bounds.Width;
            points[0] = new PointF(bounds.X, tipY + bounds.Y);
            points[1] = new PointF(offsetX + bounds.X, bounds.Height * 0.58f + bounds.Y);
            points[2] = new PointF(offsetX + bounds.X, bounds.Y);
            points[3] = new PointF(tipX + bounds.X, bounds.Y);
            points[4] = new PointF(tipX + bounds.X, bounds.Y + bounds.Height);
            points[5] = new PointF(offsetX + bounds.X, bounds.Height + bounds.Y);
            points[6] = new PointF(offsetX + bounds.X, bounds.Height * 0.83f + bounds.Y);
        }
        else if (tipAngle > 180 && tipAngle < 180 + (90 - diagonalAngle))
        {
            // For upward angles the tip sits at or above the top. When tipY exceeds the height,
            // the box also moves down by tipY - height so the tip can sit at bounds.Y.
            if (tipY > bounds.Height)
            {
                Single offsetX = tipX - bounds.Width;
                Single offsetY = tipY - bounds.Height;
                points[0] = new PointF(bounds.X, bounds.Y);
                points[1] = new PointF(offsetX + bounds.X, bounds.Height * 0.17f + offsetY + bounds.Y);
                points[2] = new PointF(offsetX + bounds.X, offsetY + bounds.Y);
                points[3] = new PointF(tipX + bounds.X, offsetY + bounds.Y);
                points[4] = new PointF(tipX + bounds.X, bounds.Y + tipY);
                points[5] = new PointF(offsetX + bounds.X, tipY + bounds.Y);
                points[6] = new PointF(offsetX + bounds.X, bounds.Height * 0.42f + offsetY + bounds.Y);
            }
            else
            {
                Single offsetX = tipX - bounds.Width;
                // The tip's y is mirrored to height - tipY, placing it above the box's vertical
                // center.
                points[0] = new PointF(bounds.X, bounds.Height - tipY + bounds.Y);
                points[1] = new PointF(offsetX + bounds.X, bounds.Height * 0.17f + bounds.Y);
                points[2] = new PointF(offsetX + bounds.X, bounds.Y);
                points[3] = new PointF(tipX + bounds.X, bounds.Y);
                points[4] = new PointF(tipX + bounds.X, bounds.Y + bounds.Height);
                points[5] = new PointF(offsetX + bounds.X, bounds.Height + bounds.Y);
                points[6] = new PointF(offsetX + bounds.X, bounds.Height * 0.42f + bounds.Y);
            }
        }
        else if (tipAngle > 180 + (90 - diagonalAngle) && tipAngle < 270)
        {
            if (tipX > bounds.Width)
            {
                Single offsetX = tipX - bounds.Width;
                Single offsetY = tipY - bounds.Height;
                points[0] = new PointF(bounds.X, bounds.Y);
                // The box moves by both offsets, and the wedge leaves its top edge between 17% and
                // 42% of the width.
                points[1] = new PointF(offsetX + 0.42f * bounds.Width + bounds.X, offsetY + bounds.Y);
                points[2] = new PointF(tipX + bounds.X, offsetY + bounds.Y);
                points[3] = new PointF(tipX + bounds.X, tipY + bounds.Y);
                points[4] = new PointF(offsetX + bounds.X, bounds.Y + tipY);
                points[5] = new PointF(offsetX + bounds.X, offsetY + bounds.Y);
                points[6] = new PointF(offsetX + 0.17f * bounds.Width + bounds.X, offsetY + bounds.Y);
            }
            else
            {
                Single offsetY = tipY - bounds.Height;
                // The tip is pinned to the top of the bounds at a mirrored x, and the box moves
                // down by tipY - height.
                points[0] = new PointF(bounds.X + bounds.Width - tipX, bounds.Y);
                points[1] = new PointF(0.42f * bounds.Width + bounds.X, offsetY + bounds.Y);
                points[2] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Y);
                points[3] = new PointF(bounds.Width + bounds.X, tipY + bounds.Y);
                points[4] = new PointF(bounds.X, bounds.Y + tipY);
                points[5] = new PointF(bounds.X, offsetY + bounds.Y);
                points[6] = new PointF(bounds.Width * 0.17f + bounds.X, offsetY + bounds.Y);
            }
        }
        else if (tipAngle > 270 && tipAngle < 270 + diagonalAngle)
        {
            Single offsetY = tipY - bounds.Height;
            // This range has no sideways case. The box moves down by tipY - height and the wedge
            // rises from its top edge between 58% and 83% of the width.
            points[0] = new PointF(bounds.X + tipX, bounds.Y);
            points[1] = new PointF(0.83f * bounds.Width + bounds.X, offsetY + bounds.Y);
            points[2] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Y);
            points[3] = new PointF(bounds.Width + bounds.X, tipY + bounds.Y);
            points[4] = new PointF(bounds.X, bounds.Y + tipY);
            points[5] = new PointF(bounds.X, offsetY + bounds.Y);
            points[6] = new PointF(0.58f * bounds.Width + bounds.X, offsetY + bounds.Y);
        }
        else if (tipAngle > 270 + diagonalAngle && tipAngle < 360)
        {
            // In the last range the wedge leaves the right edge. When tipY exceeds the height, the
            // box is pushed down so the tip sits on the top edge.
            if (tipY > bounds.Height)
            {
                Single offsetY = tipY - bounds.Height;
                points[0] = new PointF(bounds.X + tipX, bounds.Y);
                points[1] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + offsetY + bounds.Y);
                points[2] = new PointF(bounds.Width + bounds.X, tipY + bounds.Y);
                points[3] = new PointF(bounds.X, tipY + bounds.Y);
                points[4] = new PointF(bounds.X, bounds.Y + offsetY);
                points[5] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Y);
                points[6] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Height * 0.17f + bounds.Y);
            }
            else
            {
                // The tip's y is mirrored to height - tipY, so it lies above the box's vertical
                // center on the right side.
                points[0] = new PointF(bounds.X + tipX, bounds.Y + bounds.Height - tipY);
                points[1] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + bounds.Y);
                points[2] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[3] = new PointF(bounds.X, bounds.Height + bounds.Y);
                points[4] = new PointF(bounds.X, bounds.Y);
                points[5] = new PointF(bounds.Width + bounds.X, bounds.Y);
                points[6] = new PointF(bounds.Width + bounds.X, bounds.Height * 0.17f + bounds.Y);
            }
        }
        // AddPolygon joins the seven points in array order, so the order of the points sets the
        // outline. CloseFigure ends the figure so later additions to the path start a new one.
        path.AddPolygon(points);
        path.CloseFigure();
        return path;
    }
    /// <summary>
    /// Recomputes the tip and angle the same way as CreateOutline, using the transform's width and
    /// height. It then shifts the text bounds by the same offsets that moved the box body, trims
    /// them for border, indent and first character, and draws the text.
    /// </summary>
    internal override void DrawText()
    {
        Single tipX = 0;
        Single tipY = 0;
        Single adjustX = 0;
        Single adjustY = 0;
        RectangleF textBounds = new RectangleF();

        // Adjustment handling matches CreateOutline, so the angle ranges here pick the same cases
        // as the outline.
        if (transform.Adjustments == null || transform.Adjustments.Values.Count <= 1)
        {
            adjustX = (Single)(-0.20473 * 100000);
            adjustY = (Single)(0.61957 * 100000);
            tipX = transform.GetWidth() / 2 + transform.GetWidth() * Math.Abs(-0.20473f);
            tipY = transform.GetHeight() / 2 + transform.GetHeight() * Math.Abs(0.61957f);
        }
        else
        {
            adjustX = Convert.ToSingle(transform.Adjustments.Values[0]);
            adjustY = Convert.ToSingle(transform.Adjustments.Values[1]);
            tipX = transform.GetWidth() / 2 + transform.GetWidth() * Math.Abs(Convert.ToSingle(transform.Adjustments.Values[0]) / 100000);
            tipY = transform.GetHeight() / 2 + transform.GetHeight() * Math.Abs(Convert.ToSingle(transform.Adjustments.Values[1]) / 100000);
        }
        Single diagonalAngle = (Single)(Math.Atan(transform.GetWidth() / transform.GetHeight()) * 180f / Math.PI);
        Single tipAngle = 0;
        if (adjustX > 0 && adjustY > 0)
        {
            tipAngle = (Single)(Math.Atan(tipY / tipX) * 180f / Math.PI);
        }
        else if (adjustX < 0 && adjustY > 0)
        {
            tipAngle = (Single)(180f - Math.Atan(tipY / tipX) * 180f / Math.PI);
        }
        else if (adjustX < 0 && adjustY < 0)
        {
            tipAngle = (Single)(180f + Math.Atan(tipY / tipX) * 180f / Math.PI);
        }
        else
        {
            tipAngle = (Single)(360 - Math.Atan(tipY / tipX) * 180f / Math.PI);
        }

        // Unlike CreateOutline, this inside-the-box test also applies to the default fractions. It
        // keeps the unshifted text bounds whenever the tip lies within the width and height.
        if (tipX <= transform.GetWidth() && tipY <= transform.GetHeight())
        {
            textBounds = transform.GetTextBounds();
        }
        else if (tipAngle > 0 && tipAngle < 90 - diagonalAngle)
        {
            textBounds = transform.GetTextBounds();
        }
        else if (tipAngle > 90 - diagonalAngle && tipAngle < 90)
        {
            textBounds = transform.GetTextBounds();
        }
        else if (tipAngle > 90 && tipAngle < 90 + diagonalAngle)
        {
            if (tipX > transform.GetWidth())
            {
                Single offsetX = tipX - transform.GetWidth();
                // Moves the text right by tipX - width, the same shift the box got in
                // CreateOutline. The text keeps its original width and height.
                textBounds = new RectangleF(transform.GetLeft() + offsetX, transform.GetTop(), transform.GetTextBounds().Width, transform.GetTextBounds().Height);
            }
            else
            {
                textBounds = transform.GetTextBounds();
            }
        }
        else if (tipAngle > 90 + diagonalAngle && tipAngle < 180)
        {
            Single offsetX = tipX - transform.GetWidth();
            textBounds = new RectangleF(transform.GetLeft() + offsetX, transform.GetTop(), transform.GetTextBounds().Width, transform.GetTextBounds().Height);
        }
        else if (tipAngle > 180 && tipAngle < 180 + (90 - diagonalAngle))
        {
            if (tipY > transform.GetHeight())
            {
                Single offsetX = tipX - transform.GetWidth();
                Single offsetY = tipY - transform.GetHeight();
                // Moves the text by both offsets, following the box that was pushed right and
                // down.
                textBounds = new RectangleF(transform.GetLeft() + offsetX, transform.GetTop() + offsetY, transform.GetTextBounds().Width, transform.GetTextBounds().Height);
            }
            else
            {
                Single offsetX = tipX - transform.GetWidth();
                textBounds = new RectangleF(transform.GetLeft() + offsetX, transform.GetTop(), transform.GetTextBounds().Width, transform.GetTextBounds().Height);
            }
        }
        else if (tipAngle > 180 + (90 - diagonalAngle) && tipAngle < 270)
        {
            if (tipX > transform.GetWidth())
            {
                Single offsetX = tipX - transform.GetWidth();
                Single offsetY = tipY - transform.GetHeight();
                textBounds = new RectangleF(transform.GetLeft() + offsetX, transform.GetTop() + offsetY, transform.GetTextBounds().Width, transform.GetTextBounds().Height);
            }
            else
            {
                Single offsetY = tipY - transform.GetHeight();
                // Only a vertical shift is needed because the box kept its x and moved down by
                // tipY - height.
                textBounds = new RectangleF(transform.GetLeft(), transform.GetTop() + offsetY, transform.GetTextBounds().Width, transform.GetTextBounds().Height);
            }
        }
        else if (tipAngle > 270 && tipAngle < 270 + diagonalAngle)
        {
            Single offsetY = tipY - transform.GetHeight();
            textBounds = new RectangleF(transform.GetLeft(), transform.GetTop() + offsetY, transform.GetTextBounds().Width, transform.GetTextBounds().Height);
        }
        else if (tipAngle > 270 + diagonalAngle && tipAngle < 360)
        {
            if (tipY > transform.GetHeight())
            {
                Single offsetY = tipY - transform.GetHeight();
                textBounds = new RectangleF(transform.GetLeft(), transform.GetTop() + offsetY, transform.GetTextBounds().Width, transform.GetTextBounds().Height);
            }
            else
            {
                textBounds = transform.GetTextBounds();
            }
        }
        // rect is a working copy. textBounds stays unchanged because the flip matrices below use
        // its X.
        RectangleF rect = textBounds;
        if (!transform.GetBorder().IsNone())
        {
            // Inflating by a negative half border weight shrinks every side inward. With weight 2,
            // a 100 by 40 box becomes 98 by 38, offset by 1.
            rect.Inflate(-(transform.GetBorder().GetWeight() / 2), -(transform.GetBorder().GetWeight() / 2));
        }
        Single indent = BrushFactory3.GetIndentWidth(transform.GetFont());
        // Left, justify and distributed text moves right by the indent at the same width. General
        // and right alignment lose the indent from the width, pulling the right edge in. Other
        // alignments are left as they are.
        if (transform.GetHorizontalAlignment() == TokenKind7.Distributed || transform.GetHorizontalAlignment() == TokenKind7.Justify || transform.GetHorizontalAlignment() == TokenKind7.Left)
        {
            rect.X += indent;
        }
        else if (transform.GetHorizontalAlignment() == TokenKind7.General || transform.GetHorizontalAlignment() == TokenKind7.Right)
        {
            rect.Width -= indent;
        }
        // Empty text skips this step, so Substring is only called when there is at least one
        // character.
        if (transform.GetText().Length > 0)
        {
            string firstChar = transform.GetText().Substring(0, 1);
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            // The first character is measured with typographic formatting in an unbounded size, so
            // wrapping cannot affect the width.
            SizeF firstCharSize = canvas.MeasureString(firstChar, transform.GetFont(), new SizeF(Int32.MaxValue, Int32.MaxValue), format);
            Single firstCharWidth = firstCharSize.Width;
            // The box narrows by one character width only if it stays at least that wide. For
            // example, width 50 with a 10-wide character becomes 40, but width 15 stays at 15.
            if (rect.Width > 2 * firstCharWidth)
            {
                rect.Width -= firstCharWidth;
            }
        }
        if (transform.FlipMode == 2)
        {
            // Negates both axes, then shifts x by the frame width plus how far textBounds was
            // moved from the shape's left, and shifts y by the frame height.
            canvas.MultiplyTransform(new Matrix(-1, 0, 0, -1, transform.GetFrameBounds().Width + textBounds.X - transform.GetLeft(), transform.GetFrameBounds().Height));
        }
        else if (transform.FlipMode == 4)
        {
            // A pure translation that shifts x by the shape's left minus textBounds.X. This is the
            // negative of any horizontal shift given to the text bounds, and y is left alone.
            canvas.MultiplyTransform(new Matrix(1, 0, 0, 1, -textBounds.X + transform.GetLeft(), 0));
        }
        // The trimmed rect is drawn under whatever transform canvas now holds, with the shape's
        // alignment, font, color and rotation.
        BrushFactory3.DrawText(canvas, transform, rect, transform.GetText(), transform.GetVerticalAlignment(), transform.GetFont(), transform.GetTextColor(), transform.GetHorizontalAlignment(), transform.GetTextRotation());
    }
}
