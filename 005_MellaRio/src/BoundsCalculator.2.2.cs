/*
 * Static text-drawing helpers that place a cell's text inside a rectangle on a Canvas, plus small
 * alignment and rounding conversions. DrawOrientedText hands a command list and rectangle to a
 * TextPainter. For upward or downward text it first multiplies a rotate-and-translate matrix,
 * chosen by the cell's vertical and horizontal alignment, onto the canvas. DrawCellText draws
 * plain strings itself with a StringFormat: it narrows stacked text to a fixed-width column and
 * spins rotated text about the rectangle's centre. Both map ShapeKind alignments through
 * ToStringAlignment, and every method works only through its arguments and the canvas transform.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

internal partial struct BoundsCalculator
{
    /// <summary>
    /// Draws the cell's rich text through a TextPainter. Upward and Downward orientations are
    /// turned a quarter turn about the rectangle's centre, and one of sixteen vertical/horizontal
    /// alignment pairs picks an extra shift; any other pair gets the rotation alone.
    /// </summary>
    private static void DrawOrientedText(Canvas canvas, CellDescriptor cell, RectangleF bounds)
    {
        TextPainter painter;
        ShapeKind vertical;
        ShapeKind horizontal;
        float angle = 0f;
        // The painter receives the format options, horizontal alignment, orientation and then the
        // line alignment in this order; vertical alignment goes through AddLineAlignment rather
        // than Add.
        DrawCommandList commands = new DrawCommandList();
        commands.Add(cell.GetFormatOptions());
        commands.Add(ToStringAlignment(cell.GetHorizontalAlignment()));
        commands.Add(cell.GetTextOrientation());
        commands.AddLineAlignment(ToStringAlignment(cell.GetVerticalAlignment()));
        // Upward text keeps the rectangle's position and height but takes the width of the text
        // measured without limits, so the rotation centre below sits on the text rather than the
        // whole cell.
        if (cell.GetTextOrientation() == TextAlignment.Upward)
        {
            SizeF textSize = TextMeasurer.MeasureString(canvas, cell.GetText(), cell.GetFont(), new SizeF(int.MaxValue, int.MaxValue));
            bounds = new RectangleF(bounds.X, bounds.Y, textSize.Width, bounds.Height);
        }
        // Built after any Upward narrowing, so the painter and the rotation centre use the same
        // rectangle.
        painter = new TextPainter(bounds, commands, cell.GetRichText(), cell.GetFont());
        vertical = cell.GetVerticalAlignment();
        horizontal = cell.GetHorizontalAlignment();
        if (cell.GetTextOrientation() == TextAlignment.Upward || cell.GetTextOrientation() == TextAlignment.Downward)
        {
            // Upward turns -90 degrees and Downward +90.
            angle = -90f;
            if (cell.GetTextOrientation() == TextAlignment.Downward)
            {
                angle = 90f;
            }
            // The centre is truncated to whole pixels, e.g. Left 10.6 and Width 15 give X =
            // (int)18.1 = 18.
            Point center = new Point((int)(bounds.Left + bounds.Width / 2f), (int)(bounds.Top + bounds.Height / 2f));
            Matrix matrix = new Matrix();
            // Matrix.Translate prepends by default, so each offset below is applied to points
            // before this rotation, in the text's own unrotated axes.
            matrix.RotateAt(angle, new PointF((float)center.X, (float)center.Y));
            if (vertical == ShapeKind.Center && horizontal == ShapeKind.Center)
            {
                // Example: bounds X 100 and width 40 give center.X 120; a cell width of 40 shifts
                // Y by -(120 - 20) = -100.
                matrix.Translate(0f, -(center.X - cell.GetWidth() / 2f));
            }
            else if (vertical == ShapeKind.Top && horizontal == ShapeKind.Center)
            {
                matrix.Translate(bounds.Height / 2f - bounds.Width / 2f, bounds.Height / 2f - (center.X - cell.GetWidth() / 2f) - 5f);
            }
            else if (vertical == ShapeKind.Top && horizontal == ShapeKind.Left)
            {
                matrix.Translate(bounds.Height / 2f - bounds.Width / 4f, bounds.Height / 2f - center.X - 5f);
            }
            else if (vertical == ShapeKind.Top && horizontal == ShapeKind.Right)
            {
                // The shift depends on whether the cell is wider than the drawing rectangle; the
                // two cases differ only in the sign of the half cell width.
                if (cell.GetWidth() > bounds.Width)
                {
                    matrix.Translate(bounds.Height / 2f - bounds.Width / 2f, cell.GetHeight() / 2f + cell.GetWidth() / 2f);
                }
                else
                {
                    matrix.Translate(bounds.Height / 2f - bounds.Width / 2f, cell.GetHeight() / 2f - cell.GetWidth() / 2f);
                }
            }
            else if (vertical == ShapeKind.Top && horizontal == ShapeKind.Justify)
            {
                matrix.Translate(bounds.Height / 2f - bounds.Width / 4f, bounds.Height / 2f - center.X - 5f);
            }
            else if (vertical == ShapeKind.Center && horizontal == ShapeKind.Left)
            {
                matrix.Translate(0f, -(center.X - bounds.Left));
            }
            else if (vertical == ShapeKind.Center && horizontal == ShapeKind.Right)
            {
                matrix.Translate(0f, -(center.X - cell.GetWidth() + bounds.Left));
            }
            else if (vertical == ShapeKind.Center && horizontal == ShapeKind.Justify)
            {
                matrix.Translate(0f, -(center.X - bounds.Left));
            }
            else if (vertical == ShapeKind.Bottom && horizontal == ShapeKind.Left)
            {
                // Each Bottom pair splits on whether the rectangle is wider than the cell; the X
                // shift is the same in both branches except for Right.
                if (bounds.Width > cell.GetWidth())
                {
                    matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + cell.GetWidth()));
                }
                else
                {
                    matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + bounds.Width / 2f - bounds.Left));
                }
            }
            else if (vertical == ShapeKind.Bottom && horizontal == ShapeKind.Center)
            {
                if (bounds.Width > cell.GetWidth())
                {
                    matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + cell.GetWidth() / 2f - bounds.Left));
                }
                else
                {
                    matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f - (cell.GetWidth() / 2f - bounds.Width / 2f) - bounds.Left));
                }
            }
            else if (vertical == ShapeKind.Bottom && horizontal == ShapeKind.Right)
            {
                if (bounds.Width > cell.GetWidth())
                {
                    matrix.Translate(-(bounds.Height / 2f - cell.GetWidth()), -(bounds.Height / 2f + cell.GetWidth() / 2f + bounds.Left));
                }
                else
                {
                    matrix.Translate(-(bounds.Height / 2f - (cell.GetWidth() - bounds.Width + 10f)), -(bounds.Height / 2f - cell.GetWidth() / 2f - bounds.Left));
                }
            }
            else if (vertical == ShapeKind.Bottom && horizontal == ShapeKind.Justify)
            {
                if (bounds.Width > cell.GetWidth())
                {
                    matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + cell.GetWidth()));
                }
                else
                {
                    matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + bounds.Width / 2f - bounds.Left));
                }
            }
            else if (vertical == ShapeKind.Justify && horizontal == ShapeKind.Left)
            {
                // Justify as vertical alignment shifts from the rotation centre itself, unlike the
                // Top, Center and Bottom rows.
                matrix.Translate(center.X - bounds.Height / 2f, center.Y - bounds.Width / 2f);
            }
            else if (vertical == ShapeKind.Justify && horizontal == ShapeKind.Center)
            {
                if (cell.GetWidth() < bounds.Width)
                {
                    matrix.Translate(center.X - bounds.Height / 2f, center.Y - cell.GetWidth() / 2f);
                }
                else
                {
                    // When the cell is at least as wide as the rectangle, a quarter of the excess
                    // moves the text back on X and forward on Y, e.g. cell 80 and bounds 40 give
                    // offset 10.
                    float offset = (cell.GetWidth() - bounds.Width) / 4f;
                    matrix.Translate(center.X - bounds.Height / 2f - offset, center.Y + offset);
                }
            }
            else if (vertical == ShapeKind.Justify && horizontal == ShapeKind.Right)
            {
                if (cell.GetWidth() < bounds.Width)
                {
                    matrix.Translate(center.X - bounds.Height / 2f, bounds.Height / 2f - bounds.Width / 2f + cell.GetWidth() / 2f);
                }
                else
                {
                    // Here the whole excess width moves X back instead of a quarter of it.
                    float overflow = cell.GetWidth() - bounds.Width;
                    matrix.Translate(center.X - bounds.Height / 2f - overflow, center.Y + cell.GetWidth() / 2f);
                }
            }
            else if (vertical == ShapeKind.Justify && horizontal == ShapeKind.Justify)
            {
                matrix.Translate(center.X - bounds.Height / 2f, center.Y - bounds.Width / 2f);
            }
            // The matrix is combined with the canvas's existing transform rather than replacing
            // it.
            canvas.MultiplyTransform(matrix);
        }
        // Any multiple of 90, including 0 and negative values such as -180, counts as a right
        // angle.
        bool isRightAngle = cell.GetRotation() % 90 == 0;
        painter.Draw(canvas, isRightAngle);
    }

    /// <summary>
    /// Draws a plain string in one colour with a StringFormat. Stacked text is first narrowed to a
    /// 12-pixel column. The text is then drawn unrotated, turned a quarter turn within swapped
    /// bounds, or, for any other angle, centred at its measured size on the rectangle's centre.
    /// </summary>
    private static void DrawCellText(Canvas canvas, CellDescriptor cell, RectangleF bounds, string text, int rotation, Font font, Color color, ShapeKind horizontalAlignment, ShapeKind verticalAlignment)
    {
        // Copying GenericTypographic lets the flag changes below touch only this instance and not
        // the shared format.
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.LineLimit;
        // Measured with no size limit, so the width is that of the whole string on one line.
        SizeF textSize = WrapTextSize(canvas, text, font, new SizeF(int.MaxValue, int.MaxValue));
        if (cell.GetTextOrientation() == TextAlignment.Stacked)
        {
            // Stacked text is laid out by position alone: Alignment and LineAlignment keep the
            // values copied from GenericTypographic.
            float columnWidth = 12f;
            int length = text.Length;
            int stackedCount = length * 2 - 1;
            // Average character width times 2n-1 slots, one per character and one per gap.
            // Example: "ABC" 30 wide gives 10 per character, 5 slots, height 50; centred in a 100
            // by 80 cell the column becomes (44, 15, 12, 80).
            float stackedHeight = textSize.Width / length * stackedCount;
            if (verticalAlignment == ShapeKind.Center && horizontalAlignment == ShapeKind.Center)
            {
                // The column's X is offset from bounds.X, so the centre is taken from the cell's
                // left edge.
                bounds = new RectangleF(bounds.X + bounds.Width / 2f - columnWidth / 2f, bounds.Y + bounds.Height / 2f - stackedHeight / 2f, columnWidth, bounds.Height);
            }
            else if (verticalAlignment == ShapeKind.Top && horizontalAlignment == ShapeKind.Left)
            {
                // Every stacked case keeps the full cell height as the column height and changes
                // only X and Y.
                bounds = new RectangleF(bounds.X, bounds.Y, columnWidth, bounds.Height);
            }
            else if (verticalAlignment == ShapeKind.Top && horizontalAlignment == ShapeKind.Center)
            {
                bounds = new RectangleF(bounds.X + bounds.Width / 2f - columnWidth / 2f, bounds.Y, columnWidth, bounds.Height);
            }
            else if (verticalAlignment == ShapeKind.Top && horizontalAlignment == ShapeKind.Right)
            {
                // Right places the column's centre on the right edge, while Justify places its
                // right side there.
                bounds = new RectangleF(bounds.X + bounds.Width - columnWidth / 2f, bounds.Y, columnWidth, bounds.Height);
            }
            else if (verticalAlignment == ShapeKind.Top && horizontalAlignment == ShapeKind.Justify)
            {
                bounds = new RectangleF(bounds.X + bounds.Width - columnWidth, bounds.Y, columnWidth, bounds.Height);
            }
            else if (verticalAlignment == ShapeKind.Center && horizontalAlignment == ShapeKind.Left)
            {
                bounds = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - stackedHeight / 2f, columnWidth, bounds.Height);
            }
            else if (verticalAlignment == ShapeKind.Center && horizontalAlignment == ShapeKind.Right)
            {
                bounds = new RectangleF(bounds.X + bounds.Width - columnWidth / 2f, bounds.Y + bounds.Height / 2f - stackedHeight / 2f, columnWidth, bounds.Height);
            }
            else if (verticalAlignment == ShapeKind.Center && horizontalAlignment == ShapeKind.Justify)
            {
                bounds = new RectangleF(bounds.X + bounds.Width - columnWidth, bounds.Y + bounds.Height / 2f - stackedHeight / 2f, columnWidth, bounds.Height);
            }
            else if (verticalAlignment == ShapeKind.Bottom && horizontalAlignment == ShapeKind.Left)
            {
                // Bottom starts the column at the cell's vertical midpoint, not at a height
                // measured from the text.
                bounds = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f, columnWidth, bounds.Height);
            }
            else if (verticalAlignment == ShapeKind.Bottom && horizontalAlignment == ShapeKind.Center)
            {
                bounds = new RectangleF(bounds.X + bounds.Width / 2f - columnWidth / 2f, bounds.Y + bounds.Height / 2f, columnWidth, bounds.Height);
            }
            else if (verticalAlignment == ShapeKind.Bottom && horizontalAlignment == ShapeKind.Right)
            {
                bounds = new RectangleF(bounds.X + bounds.Width - columnWidth / 2f, bounds.Y + bounds.Height / 2f, columnWidth, bounds.Height);
            }
            else if (verticalAlignment == ShapeKind.Bottom && horizontalAlignment == ShapeKind.Justify)
            {
                bounds = new RectangleF(bounds.X + bounds.Width - columnWidth, bounds.Y + bounds.Height / 2f, columnWidth, bounds.Height);
            }
            else if (verticalAlignment == ShapeKind.Justify && horizontalAlignment == ShapeKind.Left)
            {
                // Justify as vertical alignment places the column exactly like Top.
                bounds = new RectangleF(bounds.X, bounds.Y, columnWidth, bounds.Height);
            }
            else if (verticalAlignment == ShapeKind.Justify && horizontalAlignment == ShapeKind.Center)
            {
                bounds = new RectangleF(bounds.X + bounds.Width / 2f - columnWidth / 2f, bounds.Y, columnWidth, bounds.Height);
            }
            else if (verticalAlignment == ShapeKind.Justify && horizontalAlignment == ShapeKind.Right)
            {
                bounds = new RectangleF(bounds.X + bounds.Width - columnWidth / 2f, bounds.Y, columnWidth, bounds.Height);
            }
            else if (verticalAlignment == ShapeKind.Justify && horizontalAlignment == ShapeKind.Justify)
            {
                bounds = new RectangleF(bounds.X + bounds.Width - columnWidth, bounds.Y, columnWidth, bounds.Height);
            }
        }
        else
        {
            // Only unstacked text uses the format's own alignment to position within bounds.
            format.Alignment = ToStringAlignment(horizontalAlignment);
            format.LineAlignment = ToStringAlignment(verticalAlignment);
        }
        // Only the magnitude selects the branch, so 90 and -90 share one path while the rotation
        // direction still follows the sign.
        int angle = Math.Abs(rotation);
        if (angle == 0)
        {
            canvas.DrawString(text, font, new SolidBrush(color), bounds, format);
            return;
        }
        if (angle == 90)
        {
            // The origin moves to the rectangle's centre so the rotation below turns about it.
            canvas.TranslateTransform(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
            canvas.RotateTransform((float)(-rotation));
            // Width and height swap so that a 100 by 20 cell gives a 20 by 100 box centred on the
            // origin, matching the turned axes.
            bounds = new RectangleF(-bounds.Height / 2f, -bounds.Width / 2f, bounds.Height, bounds.Width);
            canvas.DrawString(text, font, new SolidBrush(color), bounds, format);
            // ResetTransform runs after drawing instead of restoring an earlier state.
            canvas.ResetTransform();
            return;
        }
        // Any other angle, such as 45, 180 or 270, comes here; a 30 by 40 cell gives a diagonal of
        // 50, used as the measuring width.
        double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2d) + Math.Pow((double)bounds.Height, 2d));
        // Assignment replaces every flag, including LineLimit, so the text is measured and drawn
        // on one unwrapped line.
        format.FormatFlags = StringFormatFlags.NoWrap;
        SizeF measured = canvas.MeasureString(text, font, (int)diagonal, format);
        canvas.TranslateTransform(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
        canvas.RotateTransform((float)(-rotation));
        // The measured box is centred on the translated origin, so the text turns about its own
        // middle.
        RectangleF target = new RectangleF(-measured.Width / 2f, -measured.Height / 2f, measured.Width, measured.Height);
        canvas.DrawString(text, font, new SolidBrush(color), target, format);
        canvas.ResetTransform();
    }

    /// <summary>
    /// Center maps to Center; Left and Top map to Near; Bottom and Right map to Far.
    /// </summary>
    public static StringAlignment ToStringAlignment(ShapeKind alignment)
    {
        if (alignment == ShapeKind.Center)
        {
            return StringAlignment.Center;
        }
        if (alignment == ShapeKind.Left)
        {
            return StringAlignment.Near;
        }
        if (alignment == ShapeKind.Top)
        {
            return StringAlignment.Near;
        }
        if (alignment == ShapeKind.Bottom)
        {
            return StringAlignment.Far;
        }
        if (alignment == ShapeKind.Right)
        {
            return StringAlignment.Far;
        }
        // Any other value, Justify among them, falls back to Near.
        return StringAlignment.Near;
    }

    /// <summary>
    /// Rounds up before the cast, e.g. 2.1 gives 3 and -2.9 gives -2.
    /// </summary>
    internal static int Ceiling(double value)
    {
        return (int)Math.Ceiling(value);
    }

    /// <summary>
    /// Rounds down before the cast, so -1.5 gives -2 where a bare cast would give -1.
    /// </summary>
    internal static int Floor(double value)
    {
        return (int)Math.Floor(value);
    }

    /// <summary>
    /// Adds one half and truncates toward zero: 2.5 gives 3, but -2.7 gives (int)-2.2 = -2 and -2.5
    /// gives -2.
    /// </summary>
    internal static int Round(double value)
    {
        return (int)(value + 0.5);
    }
}
