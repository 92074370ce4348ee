/*
 * Draws multi-level category labels for a chart axis and the tick lines between them, plus helpers
 * that draw text straight, rotated or trimmed with an ellipsis through the render context.
 * LayoutNodes walks the label levels outward from a start line. It centers each entry's formatted
 * text over the span its node count covers and calls LayoutItems to extend boundary ticks for its
 * children. Both methods step by node count times unit width, moving toward smaller x when the
 * axis is reversed. ResolveStyle maps an axis direction to one of the chart's axes, and
 * ResetPageState clears or hides axis settings for an automatic layout.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Each element of levels is one row of LabelEntry items. Rows are placed one after another
    /// from startY, each one gap plus the row's text height further on, down when downward is true
    /// and up otherwise. Every row starts again at startX. The angle stays 0 here, so
    /// DrawRotatedText takes its unrotated path.
    /// </summary>
    private static void LayoutNodes(RenderContext context, ArrayList[] levels, float startX, float startY, float gap, bool downward, AxisRange axis, double unitWidth, TextFormat format, TextAlignment lineAlignment, float tickTop, Rectangle bounds, bool vertical)
    {
        int angle = 0;
        float levelY = startY;
        for (int level = 0; level < levels.Length; level++)
        {
            IList items = levels[level];
            SizeF cellSize = new SizeF(0f, 0f);
            // A level must hold at least one item, because the cell size uses integer division by
            // its count. Example: horizontal bounds 300 wide with 4 items give cells 75 wide and
            // half the bounds tall.
            if (!vertical)
            {
                cellSize.Width = (float)(bounds.Width / items.Count);
                cellSize.Height = bounds.Height * 0.5f;
            }
            else
            {
                cellSize.Height = (float)(bounds.Height / items.Count);
                cellSize.Width = bounds.Width * 0.5f;
            }
            // One size is measured for the whole level and used for every label in it, so each row
            // advances by a common height.
            Size textSize = MeasureItemSize(context, items, angle, format, cellSize);
            float position = startX;
            for (int index = 0; index < items.Count; index++)
            {
                LabelEntry entry = (LabelEntry)items[index];
                string text = TextLayoutHelper.FormatValue(entry.GetValue(), entry.GetNumberFormat(), entry.IsLinkedToSource());
                int nodeCount = CountNodes(entry);
                // Each entry spans its node count times unitWidth along the axis; for example, 3
                // nodes at 20 units give 60.
                float width = (float)(nodeCount * unitWidth);
                float textX;
                // The label is centered over the entry's span, which lies before position on a
                // reversed axis and after it otherwise. Example: position 100, span 60 and text 30
                // wide give 115 normally and 55 when reversed.
                if (axis.IsReversed())
                {
                    textX = position - width / 2f - textSize.Width / 2;
                }
                else
                {
                    textX = position + width / 2f - textSize.Width / 2;
                }
                float textY;
                // Downward rows hang their text below levelY; upward rows put the text's bottom
                // edge on levelY.
                if (downward)
                {
                    textY = levelY;
                }
                else
                {
                    textY = levelY - textSize.Height;
                }
                RectangleF textRect = new RectangleF(textX, textY, (float)textSize.Width, (float)textSize.Height);
                DrawRotatedText(context, Rectangle.Round(textRect), text, angle, format.GetDefaultSpacing(), format.ForeColor(), TextAlignment.Center, lineAlignment);
                // Tick at the entry's leading edge, from tickTop to this row's line; the closing
                // edge of the last entry is drawn after the loop.
                StrokeDrawing.DrawSegment(context, position, tickTop, position, levelY, axis.GetLineFormat());
                // Child boundaries are drawn only when labels are not hidden. They reach one row
                // further out, past this row's text and the gap.
                if (axis.GetLabelAlignment() != Alignment6.Hidden && entry.GetChildren() != null)
                {
                    float childBottom;
                    if (downward)
                    {
                        childBottom = levelY + (gap + textSize.Height);
                    }
                    else
                    {
                        childBottom = levelY - (gap + textSize.Height);
                    }
                    LayoutItems(context, entry.GetChildren(), position, tickTop, childBottom, downward, axis, unitWidth);
                }
                if (axis.IsReversed())
                {
                    position -= width;
                }
                else
                {
                    position += width;
                }
            }
            // Closing tick at the end of the last entry's span.
            StrokeDrawing.DrawSegment(context, position, tickTop, position, levelY, axis.GetLineFormat());
            if (!downward)
            {
                levelY -= gap + textSize.Height;
            }
            else
            {
                levelY += gap + textSize.Height;
            }
        }
    }

    /// <summary>
    /// Draws the far boundary of each child span by advancing first and then drawing, so the shared
    /// starting edge the caller already drew is not repeated. A child with zero nodes adds no
    /// width, and its tick lands on the previous one.
    /// </summary>
    private static void LayoutItems(RenderContext context, ItemList items, float startX, float top, float bottom, bool downward, AxisRange axis, double unitWidth)
    {
        float position = startX;
        for (int index = 0; index < items.Count; index++)
        {
            LabelEntry entry = (LabelEntry)items.GetItem(index);
            int nodeCount = CountNodes(entry);
            float width = (float)(nodeCount * unitWidth);
            if (axis.IsReversed())
            {
                position -= width;
            }
            else
            {
                position += width;
            }
            StrokeDrawing.DrawSegment(context, position, top, position, bottom, axis.GetLineFormat());
        }
    }

    /// <summary>
    /// Returns null for any direction other than the four handled.
    /// </summary>
    internal static AxisRange ResolveStyle(AxisRange axis)
    {
        AxisRange result = null;
        if (axis.GetDirection() == AxisDirection.Bottom)
        {
            result = axis.GetChart().GetValueAxis();
        }
        else if (axis.GetDirection() == AxisDirection.Top)
        {
            result = axis.GetChart().GetSecondaryValueAxis();
        }
        else if (axis.GetDirection() == AxisDirection.Left)
        {
            result = axis.GetChart().GetCategoryAxis();
        }
        else if (axis.GetDirection() == AxisDirection.Right)
        {
            result = axis.GetChart().GetSecondaryCategoryAxis();
        }
        return result;
    }

    /// <summary>
    /// Angles of 0 and ±90 draw into the given bounds, wrapping as the format allows. Any other
    /// angle measures the text on one line no wider than the bounds' diagonal and draws it centered
    /// on the bounds' center.
    /// </summary>
    public static void DrawRotatedText(RenderContext context, Rectangle bounds, string text, int angle, Font font, Color color, TextAlignment alignment, TextAlignment lineAlignment)
    {
        StringFormat format = new StringFormat();
        format.Alignment = TextMeasurer.ToStringAlignment(alignment);
        format.LineAlignment = TextMeasurer.ToStringAlignment(lineAlignment);
        int absAngle = Math.Abs(angle);
        if (absAngle == 0)
        {
            context.DrawString(text, font, new SolidBrush(color), bounds, format);
            return;
        }
        if (absAngle == 90)
        {
            context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            context.RotateTransform((float)(-angle));
            // After the quarter turn the box is swapped to height by width and centered on the new
            // origin. Bounds at (10, 20) sized 40 by 100 become (-50, -20) sized 100 by 40 around
            // the point (30, 70).
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            context.DrawString(text, font, new SolidBrush(color), bounds, format);
            context.ResetTransform();
            return;
        }
        // The diagonal is the longest straight run inside the bounds and serves as the width limit
        // for measuring.
        double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2d) + Math.Pow((double)bounds.Height, 2d));
        // Replacing the flags with NoWrap keeps the text on a single line, so its measured box can
        // be centered.
        format.FormatFlags = StringFormatFlags.NoWrap;
        SizeF textSize = context.MeasureString(text, font, (int)diagonal, format);
        context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
        context.RotateTransform((float)(-angle));
        RectangleF textRect = new RectangleF(-textSize.Width / 2f, -textSize.Height / 2f, textSize.Width, textSize.Height);
        context.DrawString(text, font, new SolidBrush(color), textRect, format);
        context.ResetTransform();
    }

    /// <summary>
    /// Draws one line of text rotated by angle degrees that starts or ends at origin. It trims the
    /// text with an ellipsis when the rotated width would exceed available.Width, and position
    /// chooses which side of origin the text extends toward.
    /// </summary>
    internal static void DrawEllipsizedText(RenderContext context, string text, PointF origin, SizeF available, int angle, Font font, Color color, SaveOption position)
    {
        Brush brush = new SolidBrush(color);
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.Trimming = StringTrimming.EllipsisCharacter;
        // Measured with a plain typographic format, without the trimming set on format.
        SizeF textSize = context.MeasureString(text, font, origin, new StringFormat(StringFormat.GenericTypographic));
        double radians = Math.Abs(angle) / 180d * 3.141592653589793;
        // Horizontal extent of the rotated text box: width times cos plus height times sin.
        float rotatedWidth = (float)(textSize.Width * Math.Cos(radians) + textSize.Height * Math.Sin(radians));
        float textWidth = 0f;
        if (!(rotatedWidth <= available.Width))
        {
            // Solves the extent formula for the width that makes the rotated box fit exactly. At 0
            // degrees, text 120 wide with 80 available gives 80, and the ellipsis trims the rest.
            textWidth = (float)((available.Width - textSize.Height * Math.Sin(radians)) / Math.Cos(radians));
        }
        else
        {
            textWidth = textSize.Width;
        }
        // Half of the height's horizontal contribution; the text is pushed this far along the
        // rotated baseline, away from origin.
        float offset = (float)(textSize.Height * Math.Sin(radians)) / 2f;
        context.TranslateTransform(origin.X, origin.Y);
        context.RotateTransform((float)(-angle));
        RectangleF textRect = RectangleF.Empty;
        // Near alignment grows the text away from origin in the rotated direction, while Far
        // places it at negative x so it ends at origin. Bottom labels switch to Far for positive
        // angles and top labels for negative ones.
        if (position == SaveOption.Bottom)
        {
            if (angle <= 0)
            {
                textRect = new RectangleF(0f, 0f, textWidth, textSize.Height);
                format.Alignment = StringAlignment.Near;
                context.TranslateTransform(offset, 0f);
            }
            else
            {
                textRect = new RectangleF(-textWidth, 0f, textWidth, textSize.Height);
                format.Alignment = StringAlignment.Far;
                context.TranslateTransform(-offset, 0f);
            }
            // Centers the line vertically on origin.
            textRect.Y -= textSize.Height / 2f;
        }
        else if (position == SaveOption.Top)
        {
            if (angle >= 0)
            {
                textRect = new RectangleF(0f, 0f, textWidth, textSize.Height);
                format.Alignment = StringAlignment.Near;
                context.TranslateTransform(offset, 0f);
            }
            else
            {
                textRect = new RectangleF(-textWidth, 0f, textWidth, textSize.Height);
                format.Alignment = StringAlignment.Far;
                context.TranslateTransform(-offset, 0f);
            }
            textRect.Y -= textSize.Height / 2f;
        }
        else if (position == SaveOption.Left)
        {
            textRect = new RectangleF(-textWidth, -textSize.Height / 2f, textWidth, textSize.Height);
            format.Alignment = StringAlignment.Far;
            context.TranslateTransform(-offset, 0f);
        }
        else
        {
            textRect = new RectangleF(0f, -textSize.Height / 2f, textWidth, textSize.Height);
            format.Alignment = StringAlignment.Near;
            context.TranslateTransform(offset, 0f);
        }
        textRect.Height += 1f;
        context.DrawString(text, font, brush, textRect, format);
        context.ResetTransform();
    }

    /// <summary>
    /// Same geometry as DrawRotatedText, but at 0 and ±90 degrees the typographic format shows only
    /// whole lines and ends cut text with an ellipsis.
    /// </summary>
    public static void DrawWrappedText(RenderContext context, Rectangle bounds, string text, int angle, Font font, Color color, TextAlignment alignment, TextAlignment lineAlignment)
    {
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.Alignment = TextMeasurer.ToStringAlignment(alignment);
        format.LineAlignment = TextMeasurer.ToStringAlignment(lineAlignment);
        format.FormatFlags |= StringFormatFlags.LineLimit;
        format.Trimming = StringTrimming.EllipsisCharacter;
        int absAngle = Math.Abs(angle);
        if (absAngle == 0)
        {
            context.DrawString(text, font, new SolidBrush(color), bounds, format);
            return;
        }
        if (absAngle == 90)
        {
            context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            context.RotateTransform((float)(-angle));
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            context.DrawString(text, font, new SolidBrush(color), bounds, format);
            context.ResetTransform();
            return;
        }
        double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2d) + Math.Pow((double)bounds.Height, 2d));
        // For other angles, assigning NoWrap replaces LineLimit and the typographic flags, while
        // trimming stays set.
        format.FormatFlags = StringFormatFlags.NoWrap;
        SizeF textSize = context.MeasureString(text, font, (int)diagonal, format);
        context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
        context.RotateTransform((float)(-angle));
        RectangleF textRect = new RectangleF(-textSize.Width / 2f, -textSize.Height / 2f, textSize.Width, textSize.Height);
        context.DrawString(text, font, new SolidBrush(color), textRect, format);
        context.ResetTransform();
    }

    /// <summary>
    /// Does nothing for a manual layout or when the page index is zero or more.
    /// </summary>
    internal static void ResetPageState(ChartModel2 data)
    {
        if (data.GetLayout().IsManual())
        {
            return;
        }
        bool emptyRange = false;
        // Equal minimum and maximum on the value axis count as an empty range, for example both 5.
        if (data.GetValueAxis().GetMinimum() == data.GetValueAxis().GetMaximum())
        {
            emptyRange = true;
        }
        if (data.GetPageIndex() >= 0)
        {
            return;
        }
        // With an empty range, both the category and series axes lose their quad kind and are
        // hidden.
        if (emptyRange)
        {
            data.GetCategoryAxis().SetQuadKind(QuadKind.None);
            data.GetSeriesAxis().SetQuadKind(QuadKind.None);
            data.GetCategoryAxis().SetVisible(false);
            data.GetSeriesAxis().SetVisible(false);
            return;
        }
        // Otherwise, only an Outside quad kind on the category axis is cleared, together with the
        // series axis's quad kind.
        if (data.GetCategoryAxis().GetQuadKind() == QuadKind.Outside)
        {
            data.GetCategoryAxis().SetQuadKind(QuadKind.None);
            data.GetSeriesAxis().SetQuadKind(QuadKind.None);
        }
    }
}
