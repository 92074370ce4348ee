/*
 * Draws spreadsheet shapes described by a ShapeStyle5 onto a RenderContext2. The shapes covered
 * are text cells, straight connector lines, ellipses, look-alikes of form controls (group frame,
 * button, check box, radio button, list box, drop-down) and pictures. Most routines read bounds,
 * fill, line and font from the ShapeStyle5, draw through the context, and pass any caption to
 * LabelLayout3.DrawRotatedText. The private helper DrawBackgroundAndBorder paints the fill and
 * outline rectangle before the text routines lay out their text. The line routines write their
 * trimmed endpoints back into StartPoint and EndPoint, which DrawArrowLine reads. The long tail of
 * DrawXxx methods each hand the shape to a dedicated renderer object.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Net;

/// <summary>
/// Declares no fields and only static members, so a value of this struct carries no data; it serves
/// as a holder for the drawing routines.
/// </summary>
internal struct CellBorderRenderer
{
    #region Static Members

    /// <summary>
    /// Paints fill and border first, then narrows the text box and hands it to DrawRotatedText. The
    /// box is pulled in by half the stroke weight, shifted by one line spacing according to
    /// horizontal alignment, and moved by the left and top margins. Only after those shifts is it
    /// stretched to a full font height. ShrinkCellContent does the same steps but stretches before
    /// shifting.
    /// </summary>
    internal static void LayoutCellContent(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        DrawBackgroundAndBorder(A_0, A_1);
        RectangleF Rect = A_1.GetBounds();
        if (!A_1.GetLine().IsEmpty())
        {
            // A negative inflate moves every edge inward by half the weight, so text starts inside
            // the stroke. For example, weight 2 moves each edge in by 1 and shrinks width and
            // height by 2.
            Rect.Inflate(-(A_1.GetLine().GetWeight() / 2f), -(A_1.GetLine().GetWeight() / 2f));
        }
        float spacing = LabelLayout3.LineSpacing(A_1.GetFont());
        ShapeKind2 alignment = A_1.GetHorizontalAlignment();
        // Left or Top moves the left edge right by one line spacing, and Right or Bottom trims the
        // same amount off the width. Any other alignment leaves the box as it is.
        if (alignment == ShapeKind2.Left || alignment == ShapeKind2.Top)
        {
            Rect.X += spacing;
        }
        else if (alignment == ShapeKind2.Right || alignment == ShapeKind2.Bottom)
        {
            Rect.Width -= spacing;
        }
        // Margins shift X and Y only; width and height are not reduced, so the right and bottom
        // edges move by the same amount.
        Rect.X += (float)A_1.GetMargins().GetLeft();
        Rect.Y += (float)A_1.GetMargins().GetTop();
        // A box shorter than one text line is grown to the font height and kept centred on its old
        // middle. For example, height 10 and font height 16 give an offset of 3, so Y moves up by
        // 3 and the height becomes 16.
        if (Rect.Height < A_1.GetFont().Height)
        {
            float offset = (A_1.GetFont().Height - Rect.Height) / 2f;
            Rect = new RectangleF(Rect.X, Rect.Y - offset, Rect.Width, (float)A_1.GetFont().Height);
        }
        LabelLayout3.DrawRotatedText(A_0, A_1, Rect, A_1.GetText(), A_1.GetTextOrientation(), A_1.GetFont(), A_1.GetTextColor(), A_1.GetHorizontalAlignment(), A_1.GetVerticalAlignment());
    }

    /// <summary>
    /// Draws the shape's line as one straight segment across its bounding box. It returns at once
    /// when the line is empty. Each end that has an Open arrow is pulled back by 0.6 times the
    /// stroke weight so the cap does not overrun the end point. Zero width and zero height are
    /// handled as plain vertical and horizontal segments. Any other size uses a diagonal chosen by
    /// LineDirection, and only that diagonal case stores the trimmed points back on the shape.
    /// </summary>
    internal static void DrawBorderLines(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        if (A_1.GetLine().IsEmpty())
        {
            return;
        }
        Pen spPen = LabelLayout3.CreatePen(A_1.GetLine());
        double lineWidth = A_1.GetLine().GetWeight();
        double startOffset = 0.0;
        // A weight of 5 with an Open begin arrow gives startOffset 3, which the segment loses at
        // its begin end.
        if (A_1.GetLine().GetBeginArrow() == ProtectionFlag.Open)
        {
            startOffset = lineWidth * 0.6f;
        }
        double endOffset = 0.0;
        if (A_1.GetLine().GetEndArrow() == ProtectionFlag.Open)
        {
            endOffset = lineWidth * 0.6f;
        }
        // With zero width, the segment runs from the top to GetBounds().Bottom. LineDirection 1 or
        // 4 draws top to bottom. Other directions draw bottom to top, so the begin trim is applied
        // at the bottom and the end trim at the top.
        if (A_1.GetWidth() == 0f)
        {
            PointF start = new PointF(A_1.GetLeft(), A_1.GetTop());
            PointF end = new PointF(A_1.GetLeft(), A_1.GetBounds().Bottom);
            if (A_1.LineDirection == 1 || A_1.LineDirection == 4)
            {
                start.Y += (float)startOffset;
                end.Y -= (float)endOffset;
                A_0.DrawLine(spPen, start, end);
            }
            else
            {
                end.Y -= (float)startOffset;
                start.Y += (float)endOffset;
                A_0.DrawLine(spPen, end, start);
            }
            return;
        }
        // With zero height, LineDirection 1 or 2 runs left to right. Other directions run right to
        // left, and the trims are swapped to match.
        if (A_1.GetHeight() == 0f)
        {
            PointF start = new PointF(A_1.GetLeft(), A_1.GetTop());
            PointF end = new PointF(A_1.GetLeft() + A_1.GetWidth(), A_1.GetTop());
            if (A_1.LineDirection == 1 || A_1.LineDirection == 2)
            {
                start.X += (float)startOffset;
                end.X -= (float)endOffset;
                A_0.DrawLine(spPen, start, end);
            }
            else
            {
                end.X -= (float)startOffset;
                start.X += (float)endOffset;
                A_0.DrawLine(spPen, end, start);
            }
            return;
        }
        // The trims are split along the diagonal in proportion to width and height so the trimmed
        // points stay on the line. For example, width 30 and height 40 give a diagonal of 50, and
        // startOffset 3 then becomes dx 1.8 and dy 2.4.
        double diagonal = Math.Sqrt(Math.Pow((double)A_1.GetWidth(), 2.0) + Math.Pow((double)A_1.GetHeight(), 2.0));
        double startDx = A_1.GetWidth() * startOffset / diagonal;
        double startDy = A_1.GetHeight() * startOffset / diagonal;
        double endDx = A_1.GetWidth() * endOffset / diagonal;
        double endDy = A_1.GetHeight() * endOffset / diagonal;
        PointF topLeft = new PointF(A_1.GetLeft(), A_1.GetTop());
        PointF bottomLeft = new PointF(A_1.GetLeft(), A_1.GetTop() + A_1.GetHeight());
        PointF bottomRight = new PointF(A_1.GetLeft() + A_1.GetWidth(), A_1.GetTop() + A_1.GetHeight());
        PointF topRight = new PointF(A_1.GetLeft() + A_1.GetWidth(), A_1.GetTop());
        // Direction 1 runs from top-left to bottom-right, 2 from bottom-left to top-right, and 3
        // from bottom-right to top-left. Any other value, including 4, runs from top-right to
        // bottom-left. The first point always carries the begin trim.
        switch (A_1.LineDirection)
        {
            case 1:
                topLeft.X += (float)startDx;
                topLeft.Y += (float)startDy;
                bottomRight.X -= (float)endDx;
                bottomRight.Y -= (float)endDy;
                A_0.DrawLine(spPen, topLeft, bottomRight);
                // Records the drawn endpoints on the shape; DrawArrowLine tests StartPoint against
                // PointF.Empty to decide whether to draw its pointer.
                A_1.StartPoint = topLeft;
                A_1.EndPoint = bottomRight;
                break;
            case 2:
                bottomLeft.X += (float)startDx;
                bottomLeft.Y -= (float)startDy;
                topRight.X -= (float)endDx;
                topRight.Y += (float)endDy;
                A_0.DrawLine(spPen, bottomLeft, topRight);
                A_1.StartPoint = bottomLeft;
                A_1.EndPoint = topRight;
                break;
            case 3:
                bottomRight.X -= (float)startDx;
                bottomRight.Y -= (float)startDy;
                topLeft.X += (float)endDx;
                topLeft.Y += (float)endDy;
                A_0.DrawLine(spPen, bottomRight, topLeft);
                A_1.StartPoint = bottomRight;
                A_1.EndPoint = topLeft;
                break;
            default:
                topRight.X -= (float)startDx;
                topRight.Y += (float)startDy;
                bottomLeft.X += (float)endDx;
                bottomLeft.Y -= (float)endDy;
                A_0.DrawLine(spPen, topRight, bottomLeft);
                A_1.StartPoint = topRight;
                A_1.EndPoint = bottomLeft;
                break;
        }
    }

    /// <summary>
    /// Performs the same steps as DrawBorderLines, including storing StartPoint and EndPoint in the
    /// diagonal case. A change made to one of the two methods does not carry over to the other.
    /// </summary>
    internal static void DrawBorderLinesAlt(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        if (A_1.GetLine().IsEmpty())
        {
            return;
        }
        Pen spPen = LabelLayout3.CreatePen(A_1.GetLine());
        double lineWidth = A_1.GetLine().GetWeight();
        double startOffset = 0.0;
        if (A_1.GetLine().GetBeginArrow() == ProtectionFlag.Open)
        {
            startOffset = lineWidth * 0.6f;
        }
        double endOffset = 0.0;
        if (A_1.GetLine().GetEndArrow() == ProtectionFlag.Open)
        {
            endOffset = lineWidth * 0.6f;
        }
        if (A_1.GetWidth() == 0f)
        {
            PointF start = new PointF(A_1.GetLeft(), A_1.GetTop());
            PointF end = new PointF(A_1.GetLeft(), A_1.GetBounds().Bottom);
            if (A_1.LineDirection == 1 || A_1.LineDirection == 4)
            {
                start.Y += (float)startOffset;
                end.Y -= (float)endOffset;
                A_0.DrawLine(spPen, start, end);
            }
            else
            {
                end.Y -= (float)startOffset;
                start.Y += (float)endOffset;
                A_0.DrawLine(spPen, end, start);
            }
            return;
        }
        if (A_1.GetHeight() == 0f)
        {
            PointF start = new PointF(A_1.GetLeft(), A_1.GetTop());
            PointF end = new PointF(A_1.GetLeft() + A_1.GetWidth(), A_1.GetTop());
            if (A_1.LineDirection == 1 || A_1.LineDirection == 2)
            {
                start.X += (float)startOffset;
                end.X -= (float)endOffset;
                A_0.DrawLine(spPen, start, end);
            }
            else
            {
                end.X -= (float)startOffset;
                start.X += (float)endOffset;
                A_0.DrawLine(spPen, end, start);
            }
            return;
        }
        double diagonal = Math.Sqrt(Math.Pow((double)A_1.GetWidth(), 2.0) + Math.Pow((double)A_1.GetHeight(), 2.0));
        double startDx = A_1.GetWidth() * startOffset / diagonal;
        double startDy = A_1.GetHeight() * startOffset / diagonal;
        double endDx = A_1.GetWidth() * endOffset / diagonal;
        double endDy = A_1.GetHeight() * endOffset / diagonal;
        PointF topLeft = new PointF(A_1.GetLeft(), A_1.GetTop());
        PointF bottomLeft = new PointF(A_1.GetLeft(), A_1.GetTop() + A_1.GetHeight());
        PointF bottomRight = new PointF(A_1.GetLeft() + A_1.GetWidth(), A_1.GetTop() + A_1.GetHeight());
        PointF topRight = new PointF(A_1.GetLeft() + A_1.GetWidth(), A_1.GetTop());
        switch (A_1.LineDirection)
        {
            case 1:
                topLeft.X += (float)startDx;
                topLeft.Y += (float)startDy;
                bottomRight.X -= (float)endDx;
                bottomRight.Y -= (float)endDy;
                A_0.DrawLine(spPen, topLeft, bottomRight);
                A_1.StartPoint = topLeft;
                A_1.EndPoint = bottomRight;
                break;
            case 2:
                bottomLeft.X += (float)startDx;
                bottomLeft.Y -= (float)startDy;
                topRight.X -= (float)endDx;
                topRight.Y += (float)endDy;
                A_0.DrawLine(spPen, bottomLeft, topRight);
                A_1.StartPoint = bottomLeft;
                A_1.EndPoint = topRight;
                break;
            case 3:
                bottomRight.X -= (float)startDx;
                bottomRight.Y -= (float)startDy;
                topLeft.X += (float)endDx;
                topLeft.Y += (float)endDy;
                A_0.DrawLine(spPen, bottomRight, topLeft);
                A_1.StartPoint = bottomRight;
                A_1.EndPoint = topLeft;
                break;
            default:
                topRight.X -= (float)startDx;
                topRight.Y += (float)startDy;
                bottomLeft.X += (float)endDx;
                bottomLeft.Y -= (float)endDy;
                A_0.DrawLine(spPen, topRight, bottomLeft);
                A_1.StartPoint = topRight;
                A_1.EndPoint = bottomLeft;
                break;
        }
    }

    /// <summary>
    /// Follows the same path as LayoutCellContent, but the box is stretched to the font height
    /// before the alignment spacing and margins are applied. The margins therefore move the already
    /// stretched box.
    /// </summary>
    internal static void ShrinkCellContent(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        DrawBackgroundAndBorder(A_0, A_1);
        RectangleF Rect = A_1.GetBounds();
        if (!A_1.GetLine().IsEmpty())
        {
            Rect.Inflate(-(A_1.GetLine().GetWeight() / 2f), -(A_1.GetLine().GetWeight() / 2f));
        }
        // For example, a 12-high box with a 20-high font gets offset 4: Y moves up 4 and the
        // height becomes 20, before any margin shift.
        if (Rect.Height < A_1.GetFont().Height)
        {
            float offset = (A_1.GetFont().Height - Rect.Height) / 2f;
            Rect = new RectangleF(Rect.X, Rect.Y - offset, Rect.Width, (float)A_1.GetFont().Height);
        }
        float spacing = LabelLayout3.LineSpacing(A_1.GetFont());
        ShapeKind2 alignment = A_1.GetHorizontalAlignment();
        if (alignment == ShapeKind2.Left || alignment == ShapeKind2.Top)
        {
            Rect.X += spacing;
        }
        else if (alignment == ShapeKind2.Right || alignment == ShapeKind2.Bottom)
        {
            Rect.Width -= spacing;
        }
        Rect.X += (float)A_1.GetMargins().GetLeft();
        Rect.Y += (float)A_1.GetMargins().GetTop();
        LabelLayout3.DrawRotatedText(A_0, A_1, Rect, A_1.GetText(), A_1.GetTextOrientation(), A_1.GetFont(), A_1.GetTextColor(), A_1.GetHorizontalAlignment(), A_1.GetVerticalAlignment());
    }

    /// <summary>
    /// Draws an elliptical shape in three stages. It first sets a rotation on the context, then
    /// fills the ellipse with a path brush and strokes an outline inset by half the line weight.
    /// Last, it lays out the text inside the largest axis-aligned rectangle that fits in the
    /// ellipse. The transforms set here are not undone in this method, so they also apply to the
    /// text and stay on the context when it returns.
    /// </summary>
    internal static void DrawShapeFill(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        RectangleF rectangleF = A_1.GetBounds();
        // A rotation of zero still issues a rotate call, of 0.01 degrees, rather than none.
        if (A_1.GetRotation() == 0)
        {
            A_0.RotateTransform(0.01f);
        }
        else if ((object)A_0 is MetafileExporter2)
        {
            MetafileExporter2 metafileExporter = (MetafileExporter2)(object)A_0;
            int pageHeight = metafileExporter.PageHeight;
            int pageWidth = metafileExporter.PageWidth;
            // PageWidth and PageHeight are ints, so halving them truncates before the result
            // becomes a float; a width of 101 gives a centre of 50.
            float pageCenterX = pageWidth / 2;
            float pageCenterY = pageHeight / 2;
            float halfWidth = rectangleF.Width / 2f;
            float halfHeight = rectangleF.Height / 2f;
            ShapeStyle5 currentShape = (object)metafileExporter.CurrentShape as ShapeStyle5;
            if (currentShape != null)
            {
                if ((int)currentShape.GetRotationMode() != 0)
                {
                    A_0.TranslateTransform(pageCenterX, pageCenterY);
                    A_0.RotateTransform((float)A_1.GetRotation());
                    A_0.TranslateTransform(-halfWidth, -halfHeight);
                }
                else
                {
                    // The five calls pivot about the rectangle centre. For example, a rectangle at
                    // (100,50) sized 40×20 moves to (100,50), then (20,10), rotates, and moves
                    // back by (-20,-10) and (-100,-50). The net rotation turns about (120,60).
                    A_0.TranslateTransform(rectangleF.X, rectangleF.Y);
                    A_0.TranslateTransform(halfWidth, halfHeight);
                    A_0.RotateTransform((float)A_1.GetRotation());
                    A_0.TranslateTransform(-halfWidth, -halfHeight);
                    A_0.TranslateTransform(-rectangleF.X, -rectangleF.Y);
                }
            }
        }
        else if ((object)A_0 is EmfImageExporter)
        {
            // Repeats the metafile branch for the EMF exporter, except that page size comes from
            // GetPageBounds as floats, so no integer truncation occurs.
            EmfImageExporter emfExporter = (EmfImageExporter)(object)A_0;
            float pageHeight = emfExporter.GetPageBounds().Height;
            float pageWidth = emfExporter.GetPageBounds().Width;
            float pageCenterX = pageWidth / 2f;
            float pageCenterY = pageHeight / 2f;
            float halfWidth = rectangleF.Width / 2f;
            float halfHeight = rectangleF.Height / 2f;
            ShapeStyle5 currentShape = (object)emfExporter.CurrentShape as ShapeStyle5;
            if (currentShape != null)
            {
                if ((int)currentShape.GetRotationMode() != 0)
                {
                    A_0.TranslateTransform(pageCenterX, pageCenterY);
                    A_0.RotateTransform((float)A_1.GetRotation());
                    A_0.TranslateTransform(-halfWidth, -halfHeight);
                }
                else
                {
                    A_0.TranslateTransform(rectangleF.X, rectangleF.Y);
                    A_0.TranslateTransform(halfWidth, halfHeight);
                    A_0.RotateTransform((float)A_1.GetRotation());
                    A_0.TranslateTransform(-halfWidth, -halfHeight);
                    A_0.TranslateTransform(-rectangleF.X, -rectangleF.Y);
                }
            }
        }
        else
        {
            // Any other context rotates about its current origin, not about the shape.
            A_0.RotateTransform((float)A_1.GetRotation());
        }

        if (!A_1.GetFill().IsEmpty())
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddEllipse(rectangleF);
            Brush brush = LabelLayout3.CreatePathBrush(A_1.GetFill(), graphicsPath);
            A_0.FillEllipse(brush, rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
        }
        // The outline rectangle is inset by half the weight so the whole stroke lies inside the
        // bounds; weight 4 gives X+2 and width−4. Both arrow settings are set to None before the
        // pen is built and are left that way.
        if (!A_1.GetLine().IsEmpty())
        {
            rectangleF.X += A_1.GetLine().GetWeight() / 2f;
            rectangleF.Y += A_1.GetLine().GetWeight() / 2f;
            rectangleF.Width -= A_1.GetLine().GetWeight();
            rectangleF.Height -= A_1.GetLine().GetWeight();
            A_1.GetLine().SetBeginArrow(ProtectionFlag.None);
            A_1.GetLine().SetEndArrow(ProtectionFlag.None);
            Pen spPen = LabelLayout3.CreatePen(A_1.GetLine());
            A_0.DrawEllipse(spPen, rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
        }

        // Text placement starts again from the uninset bounds, because rectangleF has already been
        // shrunk for the outline.
        RectangleF textRect = A_1.GetBounds();
        if (!A_1.GetLine().IsEmpty())
        {
            textRect.Inflate(-(A_1.GetLine().GetWeight() / 2f), -(A_1.GetLine().GetWeight() / 2f));
        }
        // Replaces the box with the rectangle whose corners touch the ellipse, so text stays
        // inside the curve.
        textRect = GetInscribedRectangle(textRect);
        if (textRect.Height < A_1.GetFont().Height)
        {
            float offset = (A_1.GetFont().Height - textRect.Height) / 2f;
            textRect = new RectangleF(textRect.X, textRect.Y - offset, textRect.Width, (float)A_1.GetFont().Height);
        }
        float spacing = LabelLayout3.LineSpacing(A_1.GetFont());
        ShapeKind2 alignment = A_1.GetHorizontalAlignment();
        // Only the alignment spacing is applied here; unlike the cell routines, margins are not
        // added for ellipses.
        if (alignment == ShapeKind2.Left || alignment == ShapeKind2.Top)
        {
            textRect.X += spacing;
        }
        else if (alignment == ShapeKind2.Right || alignment == ShapeKind2.Bottom)
        {
            textRect.Width -= spacing;
        }
        LabelLayout3.DrawRotatedText(A_0, A_1, textRect, A_1.GetText(), A_1.GetTextOrientation(), A_1.GetFont(), A_1.GetTextColor(), A_1.GetHorizontalAlignment(), A_1.GetVerticalAlignment());
    }

    /// <summary>
    /// Draws plain text with fixed settings: horizontal orientation, black, left and top aligned,
    /// with no fill or border. The box is still stretched to one font height when it is shorter
    /// than that.
    /// </summary>
    internal static void DrawCellText(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        RectangleF A_ = A_1.GetBounds();
        if (A_.Height < A_1.GetFont().Height)
        {
            float offset = (A_1.GetFont().Height - A_.Height) / 2f;
            A_ = new RectangleF(A_.X, A_.Y - offset, A_.Width, (float)A_1.GetFont().Height);
        }
        LabelLayout3.DrawRotatedText(A_0, A_1, A_, A_1.GetText(), FillStyle3.Horizontal, A_1.GetFont(), Color.Black, ShapeKind2.Left, ShapeKind2.Top);
    }

    /// <summary>
    /// Draws a group-box style frame whose top edge is broken where the caption sits. The left stub
    /// is 8 units long. The right stub fills whatever the caption leaves, and the caption is
    /// centred vertically on the top edge.
    /// </summary>
    internal static void DrawComboButton(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        float leftGap = 8f;
        float rightGap = 8f;
        Pen spPen = new Pen(Color.Black);
        SizeF sizeF = A_0.MeasureString(A_1.GetText(), A_1.GetFont());
        RectangleF rectangleF = new RectangleF(A_1.GetLeft(), A_1.GetTop(), A_1.GetWidth(), A_1.GetHeight());

        // For example, width 100 and text width 40 make rightGap 52, and the caption spans from
        // x+8 to x+48. When the text plus both 8-unit gaps exceed the width, the caption width is
        // clamped to width−16 and rightGap stays 8.
        if (sizeF.Width + leftGap + rightGap > A_1.GetWidth())
        {
            sizeF.Width = A_1.GetWidth() - leftGap - rightGap;
        }
        else
        {
            rightGap = A_1.GetWidth() - leftGap - sizeF.Width;
        }
        GraphicsPath graphicsPath = new GraphicsPath();
        // AddLine joins each new segment to the end of the previous one, so the path is one
        // connected figure walking down the left side, across the bottom, up the right side and
        // back along the right stub.
        graphicsPath.AddLine(rectangleF.X, rectangleF.Y, rectangleF.X + leftGap, rectangleF.Y);
        graphicsPath.AddLine(rectangleF.X, rectangleF.Y, rectangleF.X, rectangleF.Bottom - 1f);
        graphicsPath.AddLine(rectangleF.X, rectangleF.Bottom - 1f, rectangleF.Right, rectangleF.Bottom - 1f);
        graphicsPath.AddLine(rectangleF.Right, rectangleF.Bottom - 1f, rectangleF.Right, rectangleF.Y);
        graphicsPath.AddLine(rectangleF.Right, rectangleF.Y, rectangleF.Right - rightGap, rectangleF.Y);
        A_0.DrawPath(spPen, graphicsPath);
        // Placing Y at top minus half the text height makes the top edge pass through the
        // caption's middle.
        RectangleF dxRect = new RectangleF(rectangleF.X + leftGap, rectangleF.Y - sizeF.Height / 2f, sizeF.Width, sizeF.Height);
        A_0.DrawString(A_1.GetText(), A_1.GetFont(), new SolidBrush(Color.Black), dxRect);
    }

    /// <summary>
    /// Draws a raised button: a Control-coloured face, a dark inner shadow on the bottom and right,
    /// a white highlight on the top and left, and a black outer edge on the bottom and right. The
    /// caption is then drawn clipped to the bounds. The order matters, because the black lines
    /// overdraw the outer pixels of the white ones.
    /// </summary>
    internal static void DrawRaisedFrame(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        Color light = Color.FromKnownColor(KnownColor.Control);
        Color dark = Color.FromKnownColor(KnownColor.ControlDark);
        Color white = Color.White;
        Color color = Color.Black;
        RectangleF rectangle = A_1.GetBounds();
        A_0.FillRectangle(new SolidBrush(light), rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);

        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddLine(rectangle.X + 1f, rectangle.Bottom - 1f, rectangle.Right - 1f, rectangle.Bottom - 1f);
        graphicsPath.AddLine(rectangle.Right - 1f, rectangle.Y + 1f, rectangle.Right - 1f, rectangle.Bottom - 1f);
        A_0.DrawPath(new Pen(dark), graphicsPath);

        GraphicsPath graphicsPath2 = new GraphicsPath();
        graphicsPath2.AddLine(rectangle.X, rectangle.Y, rectangle.Right, rectangle.Y);
        graphicsPath2.AddLine(rectangle.X, rectangle.Y, rectangle.X, rectangle.Bottom);
        A_0.DrawPath(new Pen(white), graphicsPath2);

        GraphicsPath graphicsPath3 = new GraphicsPath();
        graphicsPath3.AddLine(rectangle.X, rectangle.Bottom, rectangle.Right, rectangle.Bottom);
        graphicsPath3.AddLine(rectangle.Right, rectangle.Y, rectangle.Right, rectangle.Bottom);
        A_0.DrawPath(new Pen(color), graphicsPath3);

        // Saving first lets Restore put back the caller's clip after the temporary clip. Without
        // it, the bounds clip would stay active for whatever is drawn next.
        GraphicsState _sgState = A_0.Save();

        A_0.ResetClip();
        A_0.SetClip(A_1.GetBounds());
        LabelLayout3.DrawRotatedText(A_0, A_1, A_1.GetBounds(), A_1.GetText(), A_1.GetTextOrientation(), A_1.GetFont(), A_1.GetTextColor(), A_1.GetHorizontalAlignment(), A_1.GetVerticalAlignment());
        A_0.Restore(_sgState);
    }

    /// <summary>
    /// Draws a 12-unit check box 5 units in from the left and centred vertically, with its caption
    /// to the right. A Mixed state fills the box with a 50 percent hatch, and other states fill it
    /// with white. Only Checked adds the tick. The border is drawn last so it sits on top of the
    /// fill.
    /// </summary>
    internal static void DrawCheckBox(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        RectangleF rectangleF = new RectangleF(A_1.GetLeft(), A_1.GetTop(), A_1.GetWidth(), A_1.GetHeight());
        DrawBackgroundAndBorder(A_0, A_1);
        float boxOffset = 5f;
        float boxSize = 12f;
        // For example, a shape 20 high gives a box top of Y+(20−12)/2 = Y+4.
        RectangleF rectangleF2 = new RectangleF(rectangleF.X + boxOffset, rectangleF.Y + (rectangleF.Height - boxSize) / 2f, boxSize, boxSize);
        if (A_1.GetCheckState() != ScrollDirection.Mixed)
        {
            SolidBrush sbBrush = new SolidBrush(Color.White);
            A_0.FillRectangle(sbBrush, rectangleF2.X, rectangleF2.Y, rectangleF2.Width, rectangleF2.Height);
        }
        else
        {
            Brush brush = new HatchBrush(HatchStyle.Percent50, Color.Black, Color.White);
            A_0.FillRectangle(brush, rectangleF2.X, rectangleF2.Y, rectangleF2.Width, rectangleF2.Height);
        }
        if (A_1.GetCheckState() == ScrollDirection.Checked)
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            // The tick is two strokes through the box-relative points (3,6), (5,8) and (7,4),
            // forming a short downstroke and a longer upstroke.
            graphicsPath.AddLine(rectangleF2.X + 3f, rectangleF2.Y + 6f, rectangleF2.X + 5f, rectangleF2.Y + 8f);
            graphicsPath.AddLine(rectangleF2.X + 5f, rectangleF2.Y + 8f, rectangleF2.X + 7f, rectangleF2.Y + 4f);
            A_0.DrawPath(new Pen(Color.Black, 0.5f), graphicsPath);
        }
        A_0.DrawRectangle(new Pen(Color.Black, 0.5f), rectangleF2.X, rectangleF2.Y, rectangleF2.Width, rectangleF2.Height);
        SizeF sizeF = A_0.MeasureString(A_1.GetText(), A_1.GetFont());
        // The caption box starts 1 unit past the check box and runs to the shape's right edge. For
        // example, left 0 and width 100 put the box's right edge at 17, so the text starts at 18
        // with a width of 82.
        RectangleF dxRect = new RectangleF(rectangleF2.Right + 1f, rectangleF.Y + (rectangleF.Height - sizeF.Height) / 2f, rectangleF.Right - rectangleF2.Right - 1f, sizeF.Height);
        GraphicsState _sgState = A_0.Save();
        A_0.ResetClip();
        A_0.SetClip(dxRect);
        // Only the location is passed, so the text does not wrap; the clip set just above cuts off
        // anything past the caption box.
        A_0.DrawString(A_1.GetText(), A_1.GetFont(), new SolidBrush(A_1.GetTextColor()), dxRect.Location);
        A_0.Restore(_sgState);
    }

    /// <summary>
    /// Draws a 10-unit radio circle 5 units in from the left and centred vertically, white inside,
    /// with its caption laid out as in DrawCheckBox. A checked state adds a 5-unit black dot at
    /// offset 2.5, which centres it because 2.5+5+2.5 = 10.
    /// </summary>
    internal static void DrawRadioButton(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        RectangleF rectangleF = new RectangleF(A_1.GetLeft(), A_1.GetTop(), A_1.GetWidth(), A_1.GetHeight());
        DrawBackgroundAndBorder(A_0, A_1);
        float circleOffset = 5f;
        float circleSize = 10f;
        RectangleF rectangleF2 = new RectangleF(rectangleF.X + circleOffset, rectangleF.Y + (rectangleF.Height - circleSize) / 2f, circleSize, circleSize);
        A_0.DrawArc(new Pen(Color.Black), rectangleF2.X, rectangleF2.Y, rectangleF2.Width, rectangleF2.Height, 0f, 360f);
        Brush brush = new SolidBrush(Color.White);
        A_0.FillPie(brush, rectangleF2.X + 1f, rectangleF2.Y + 1f, rectangleF2.Width - 2f, rectangleF2.Height - 2f, -90f, 450f);
        if (A_1.GetCheckState() == ScrollDirection.Checked)
        {
            SolidBrush brush2 = new SolidBrush(Color.Black);
            A_0.FillPie(brush2, rectangleF2.X + 2.5f, rectangleF2.Y + 2.5f, circleSize / 2f, circleSize / 2f, 0f, 360f);
        }
        SizeF sizeF = A_0.MeasureString(A_1.GetText(), A_1.GetFont());
        RectangleF dxRect = new RectangleF(rectangleF2.Right + 1f, rectangleF.Y + (rectangleF.Height - sizeF.Height) / 2f, rectangleF.Right - rectangleF2.Right - 1f, sizeF.Height);
        GraphicsState _sgState = A_0.Save();
        A_0.ResetClip();
        A_0.SetClip(dxRect);
        A_0.DrawString(A_1.GetText(), A_1.GetFont(), new SolidBrush(A_1.GetTextColor()), dxRect.Location);
        A_0.Restore(_sgState);
    }

    /// <summary>
    /// Draws a list box. The white item area is the bounds minus a 14-unit scroll strip on the
    /// right, and it is framed on the top, left and bottom. Items are drawn one per row from
    /// GetTopIndex, and rows whose index appears in GetSelectedIndices get an outline. The scroll
    /// strip then receives up and down buttons and a thumb.
    /// </summary>
    internal static void DrawListControl(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        RectangleF rectangleF = A_1.GetBounds();
        float scrollWidth = 14f;
        RectangleF rectangleF2 = new RectangleF(rectangleF.X, rectangleF.Y, rectangleF.Width - scrollWidth, rectangleF.Height);
        A_0.FillRectangle(new SolidBrush(Color.White), rectangleF2.X, rectangleF2.Y, rectangleF2.Width, rectangleF2.Height);
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddLine(rectangleF2.X, rectangleF2.Y, rectangleF2.Right, rectangleF2.Y);
        graphicsPath.AddLine(rectangleF2.X, rectangleF2.Y, rectangleF2.X, rectangleF2.Bottom);
        graphicsPath.AddLine(rectangleF2.X, rectangleF2.Bottom, rectangleF2.Right, rectangleF2.Bottom);
        A_0.DrawPath(new Pen(Color.Black), graphicsPath);
        // Row height comes from measuring the string returned by RecordTableEnumerator.b in the
        // shape's font, not from the item texts.
        SizeF sizeF = A_0.MeasureString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), A_1.GetFont());
        float itemHeight = sizeF.Height;
        float itemTop = rectangleF.Y + 1f;
        int i = A_1.GetTopIndex();

        // Drawing stops when the items run out, when the items are null, or when the next row
        // would start at or below Bottom−1. A row that begins just above the bottom is still drawn
        // in full.
        while (A_1.GetItems() != null && i < A_1.GetItems().Count && itemTop < rectangleF.Bottom - 1f)
        {
            string s = Convert.ToString(A_1.GetItems()[i]);
            RectangleF rectangleF3 = new RectangleF(rectangleF.X + 1f, itemTop, rectangleF2.Width - 2f, itemHeight);
            A_0.DrawString(s, A_1.GetFont(), new SolidBrush(A_1.GetTextColor()), rectangleF3);
            if (A_1.GetSelectedIndices() != null)
            {
                // Each selected entry is converted with Convert.ToInt16, so values outside the
                // short range raise OverflowException. A duplicate index draws the outline again.
                foreach (object obj in A_1.GetSelectedIndices())
                {
                    if (Convert.ToInt16(obj) == i)
                    {
                        A_0.DrawRectangle(new Pen(Color.Black), rectangleF3.X, rectangleF3.Y, rectangleF3.Width, rectangleF3.Height);
                    }
                }
            }
            itemTop += itemHeight;
            i++;
        }

        // Holds the last drawn index; when no row was drawn it equals GetTopIndex()−1.
        int lastVisibleIndex = i - 1;
        RectangleF rectangleF4 = new RectangleF(rectangleF2.Right + 1f, rectangleF2.Y, scrollWidth, rectangleF.Height);
        A_0.FillRectangle(new SolidBrush(Color.FromArgb(212, 208, 200)), rectangleF4.X, rectangleF4.Y, rectangleF4.Width, rectangleF4.Height + 1f);
        // The up button is an 11-unit-high face at the top of the strip, and a 2×2 black square at
        // offset (5,5) serves as its glyph.
        RectangleF rectangleF5 = new RectangleF(rectangleF4.X, rectangleF4.Y, scrollWidth, 11f);
        A_0.FillRectangle(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), rectangleF5.X, rectangleF5.Y, rectangleF5.Width, rectangleF5.Height);
        A_0.DrawLine(new Pen(Color.White), rectangleF5.X + 1f, rectangleF5.Y + 1f, rectangleF5.X + 1f, rectangleF5.Bottom - 1f);
        A_0.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), rectangleF5.X + 1f, rectangleF5.Bottom, rectangleF5.Right - 2f, rectangleF5.Bottom);
        A_0.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), rectangleF5.Right - 1f, rectangleF5.Y + 1f, rectangleF5.Right - 1f, rectangleF5.Bottom - 1f);
        GraphicsPath graphicsPath2 = new GraphicsPath();
        graphicsPath2.AddLine(rectangleF5.Right, rectangleF5.Y, rectangleF5.Right, rectangleF5.Bottom);
        graphicsPath2.AddLine(rectangleF5.Right - 1f, rectangleF5.Bottom, rectangleF5.Right, rectangleF5.Bottom);
        A_0.DrawPath(new Pen(Color.Black), graphicsPath2);
        A_0.FillRectangle(new SolidBrush(Color.Black), rectangleF5.X + 5f, rectangleF5.Y + 5f, 2f, 2f);
        // DrawButtonFace draws 1 unit below its rectangle, so the down button's shadow reaches one
        // unit past the strip's bottom edge.
        RectangleF rectangleF6 = new RectangleF(rectangleF4.X, rectangleF4.Bottom - 11f, scrollWidth, 11f);
        DrawButtonFace(A_0, rectangleF6);
        A_0.FillRectangle(new SolidBrush(Color.Black), rectangleF6.X + 5f, rectangleF6.Y + 5f, 2f, 2f);
        // A thumb is drawn only when the rows shown do not cover every item. The track height is
        // the bounds height minus both 11-unit buttons. For example, with 20 items, rows 0 to 4
        // drawn and height 100, the track is 78. The thumb is (4+1)/20·78 = 19.5 high and starts
        // (0+1)/20·78 = 3.9 below the up button.
        if (A_1.GetItems() != null && lastVisibleIndex - A_1.GetTopIndex() < A_1.GetItems().Count - 1)
        {
            float height = (float)(lastVisibleIndex + 1) / A_1.GetItems().Count * (rectangleF.Height - rectangleF5.Height - rectangleF6.Height);
            float height2 = (float)(A_1.GetTopIndex() + 1) / A_1.GetItems().Count * (rectangleF.Height - rectangleF5.Height - rectangleF6.Height);
            RectangleF Rect = new RectangleF(rectangleF4.X, rectangleF4.Y + rectangleF5.Height + height2, scrollWidth, height);
            DrawButtonFace(A_0, Rect);
        }
    }

    /// <summary>
    /// Draws a drop-down box with a square button on the right whose side is the smaller of width
    /// and height. The button carries a black down-pointing triangle. Only shapes wider than tall
    /// also get the framed text field and the selected text. A taller-than-wide shape is covered
    /// entirely by the button.
    /// </summary>
    internal static void DrawScrollBar(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        RectangleF rectangleF = A_1.GetBounds();

        A_0.FillRectangle(new SolidBrush(Color.White), rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);

        float buttonSize;
        if (rectangleF.Width > rectangleF.Height)
        {
            buttonSize = rectangleF.Height;
        }
        else
        {
            buttonSize = rectangleF.Width;
        }
        if (rectangleF.Width > rectangleF.Height)
        {
            RectangleF rectangleF2 = new RectangleF(rectangleF.X, rectangleF.Y, rectangleF.Width - buttonSize, rectangleF.Height);
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddLine(rectangleF2.X, rectangleF2.Y, rectangleF2.Right, rectangleF2.Y);
            graphicsPath.AddLine(rectangleF2.X, rectangleF2.Y, rectangleF2.X, rectangleF2.Bottom);
            graphicsPath.AddLine(rectangleF2.X, rectangleF2.Bottom, rectangleF2.Right, rectangleF2.Bottom);
            A_0.DrawPath(new Pen(Color.Black), graphicsPath);
            if (A_1.GetSelectedText() != null && A_1.GetSelectedText() != "")
            {
                // The selected text uses the full shape width shifted 5 units right, left aligned
                // and vertically centred. It is not limited to the field in front of the button.
                RectangleF textRect = new RectangleF(A_1.GetLeft(), A_1.GetTop(), A_1.GetWidth(), A_1.GetHeight());
                textRect.X += 5f;
                LabelLayout3.DrawRotatedText(A_0, A_1, textRect, A_1.GetSelectedText(), A_1.GetTextOrientation(), A_1.GetFont(), A_1.GetTextColor(), ShapeKind2.Left, ShapeKind2.Center);
            }
        }
        RectangleF Rect2 = new RectangleF(rectangleF.Right - buttonSize, rectangleF.Y, buttonSize, rectangleF.Height);
        A_0.FillRectangle(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), Rect2.X, Rect2.Y, Rect2.Width, Rect2.Height);
        A_0.DrawLine(new Pen(Color.White), Rect2.X + 1f, Rect2.Y + 1f, Rect2.X + 1f, Rect2.Bottom - 2f);
        A_0.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), Rect2.X + 1f, Rect2.Bottom - 1f, Rect2.Right - 1f, Rect2.Bottom - 1f);
        A_0.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), Rect2.Right - 1f, Rect2.Y + 1f, Rect2.Right - 1f, Rect2.Bottom - 2f);
        GraphicsPath graphicsPath2 = new GraphicsPath();
        graphicsPath2.AddLine(Rect2.Right, Rect2.Y, Rect2.Right, Rect2.Bottom);
        graphicsPath2.AddLine(Rect2.Right, Rect2.Bottom, Rect2.X, Rect2.Bottom);
        A_0.DrawPath(new Pen(Color.Black), graphicsPath2);
        // The triangle scales with the button. Its base starts at 7/25 of the width and 10/25 of
        // the height and is 2·arrowSize long, where arrowSize = 6/25 of buttonSize. For a 25-unit
        // button, the base runs from x+7 to x+19 at y+10 and the apex sits at (x+13, y+16).
        PointF pointF = new PointF(Rect2.X + 7f * Rect2.Width / 25f, rectangleF.Y + 10f * Rect2.Height / 25f);
        float arrowSize = 6f * buttonSize / 25f;
        GraphicsPath graphicsPath3 = new GraphicsPath();
        graphicsPath3.AddLine(pointF, new PointF(pointF.X + 2f * arrowSize, pointF.Y));
        graphicsPath3.AddLine(new PointF(pointF.X + 2f * arrowSize, pointF.Y), new PointF(pointF.X + arrowSize, pointF.Y + arrowSize));
        graphicsPath3.AddLine(new PointF(pointF.X + arrowSize, pointF.Y + arrowSize), pointF);
        A_0.FillPath(new SolidBrush(Color.Black), graphicsPath3);
    }

    /// <summary>
    /// Rotates point A_1 about centre A_2 by A_0 degrees with the standard 2-D rotation formulas.
    /// In y-down screen coordinates, a positive angle turns clockwise. For example, (10,0) about
    /// (0,0) by 90 gives about (0,10); x comes out as a tiny nonzero value because of float cosine.
    /// </summary>
    internal static PointF RotatePoint(float A_0, PointF A_1, PointF A_2)
    {
        A_0 = A_0 * 3.1415927f / 180f;
        float x = (A_1.X - A_2.X) * (float)Math.Cos((double)A_0) - (A_1.Y - A_2.Y) * (float)Math.Sin((double)A_0) + A_2.X;
        float y = (A_1.X - A_2.X) * (float)Math.Sin((double)A_0) + (A_1.Y - A_2.Y) * (float)Math.Cos((double)A_0) + A_2.Y;
        return new PointF(x, y);
    }

    /// <summary>
    /// Returns the point with the smallest Y, keeping the earliest on a tie. An empty array returns
    /// (0,0).
    /// </summary>
    internal static PointF GetTopmostPoint(PointF[] A_0)
    {
        PointF result = default(PointF);
        int i = 0;
        while (i < A_0.Length)
        {
            if (i == 0)
            {
                result = A_0[i];
            }
            else if (A_0[i].Y < result.Y)
            {
                result = A_0[i];
            }
            i++;
        }
        return result;
    }

    /// <summary>
    /// Takes the minimum of X and Y separately, so the result need not be one of the inputs. For
    /// example, {(3,8),(5,2)} gives (3,2). An empty array returns (0,0).
    /// </summary>
    internal static PointF GetMinPoint(PointF[] A_0)
    {
        float minX = 0f;
        float minY = 0f;
        int i = 0;
        while (i < A_0.Length)
        {
            if (i == 0)
            {
                minX = A_0[i].X;
                minY = A_0[i].Y;
            }
            else
            {
                if (A_0[i].X < minX)
                {
                    minX = A_0[i].X;
                }
                if (A_0[i].Y < minY)
                {
                    minY = A_0[i].Y;
                }
            }
            i++;
        }
        return new PointF(minX, minY);
    }

    /// <summary>
    /// The component-wise maximum, mirroring GetMinPoint: {(3,8),(5,2)} gives (5,8), and an empty
    /// array gives (0,0).
    /// </summary>
    internal static PointF GetMaxPoint(PointF[] A_0)
    {
        float maxX = 0f;
        float maxY = 0f;
        int i = 0;
        while (i < A_0.Length)
        {
            if (i == 0)
            {
                maxX = A_0[i].X;
                maxY = A_0[i].Y;
            }
            else
            {
                if (A_0[i].X > maxX)
                {
                    maxX = A_0[i].X;
                }
                if (A_0[i].Y > maxY)
                {
                    maxY = A_0[i].Y;
                }
            }
            i++;
        }
        return new PointF(maxX, maxY);
    }

    /// <summary>
    /// Draws a callout-style box. Its text is inset 3 units horizontally and 1 vertically, in black
    /// and left-top aligned. When StartPoint is set, an arrow-headed line runs from StartPoint to a
    /// corner of the box. StartPoint exactly at (0,0) equals PointF.Empty and is treated as unset.
    /// </summary>
    internal static void DrawArrowLine(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        DrawBackgroundAndBorder(A_0, A_1);
        RectangleF rectangleF = A_1.GetBounds();
        rectangleF.Inflate(-3f, -1f);
        LabelLayout3.DrawRotatedText(A_0, A_1, rectangleF, A_1.GetText(), FillStyle3.Horizontal, A_1.GetFont(), Color.Black, ShapeKind2.Left, ShapeKind2.Top);

        if (A_1.StartPoint != PointF.Empty)
        {
            RectangleF rect = A_1.GetBounds();
            PointF topLeft = new PointF(rect.X, rect.Y);
            PointF topRight = new PointF(rect.Right, rect.Y);
            PointF bottomRight = new PointF(rect.Right, rect.Bottom);
            Pen spPen = LabelLayout3.CreatePen(A_1.GetLine());
            spPen.StartCap = LineCap.ArrowAnchor;
            PointF point;
            // The corner is chosen in order. It is the top-left if StartPoint lies left of the
            // box, the bottom-right if it lies below the box, and the top-right otherwise. For
            // example, with a box at (100,100) sized 50×20, (60,200) picks top-left and (200,300)
            // picks bottom-right.
            if (topLeft.X > A_1.StartPoint.X)
            {
                point = topLeft;
            }
            else if (bottomRight.Y < A_1.StartPoint.Y)
            {
                point = bottomRight;
            }
            else
            {
                point = topRight;
            }
            // StartCap is applied to the first point passed, so the arrowhead sits at StartPoint.
            A_0.DrawLine(spPen, A_1.StartPoint, point);
        }
    }

    /// <summary>
    /// Draws a picture shape. It fills the background, loads the image, maps the crop fractions to
    /// a source rectangle, and optionally rotates about the shape centre. It then draws the
    /// picture, flipped if needed, and finally outlines it. When no image can be loaded, the method
    /// returns after the fill, so no outline is drawn.
    /// </summary>
    internal static void DrawRotatedImage(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        RectangleF dxRect = new RectangleF(A_1.GetLeft(), A_1.GetTop(), A_1.GetWidth(), A_1.GetHeight());
        if (!A_1.GetFill().IsEmpty())
        {
            Brush brush = LabelLayout3.CreateBrushForRect(A_1.GetFill(), dxRect);
            A_0.FillRectangle(brush, dxRect);
        }
        PictureShape picture = (PictureShape)(object)A_1.Source;
        Image image = LoadImage(picture);
        if (image == null)
        {
            return;
        }
        double cropLeft = A_1.Source.GetCrop().GetLeft();
        double cropRight = A_1.Source.GetCrop().GetRight();
        double cropTop = A_1.Source.GetCrop().GetTop();
        double cropBottom = A_1.Source.GetCrop().GetBottom();
        // Crop values are fractions of the image size. For example, a 200×100 image with left 0.1
        // and right 0.2 gives sourceX 20 and width 140. The source rectangle then widens by half a
        // unit on every side.
        float sourceX = (float)(image.Size.Width * cropLeft);
        float sourceY = (float)(image.Size.Height * cropTop);
        float sourceWidth = (float)(image.Size.Width * (1.0 - cropLeft - cropRight));
        float sourceHeight = (float)(image.Size.Height * (1.0 - cropTop - cropBottom));
        RectangleF sourceRect = new RectangleF(sourceX - 0.5f, sourceY - 0.5f, sourceWidth + 1f, sourceHeight + 1f);
        // Rotation is applied only when RotateWithShape is set. The forward half-size is truncated
        // to int while the backward one is not, so odd sizes shift the pivot by up to half a unit.
        if (A_1.GetRotation() != 0 && A_1.RotateWithShape)
        {
            int halfWidth = (int)(A_1.GetWidth() / 2f);
            int halfHeight = (int)(A_1.GetHeight() / 2f);
            A_0.TranslateTransform(A_1.GetLeft(), A_1.GetTop());
            A_0.TranslateTransform((float)halfWidth, (float)halfHeight);
            A_0.RotateTransform((float)A_1.GetRotation());
            A_0.TranslateTransform(-A_1.GetWidth() / 2f, -A_1.GetHeight() / 2f);
            A_0.TranslateTransform(-A_1.GetLeft(), -A_1.GetTop());
        }
        // An uncropped image is flipped in place and drawn whole into the shape rectangle.
        // Rotate180FlipX amounts to a vertical flip, because rotating by 180 degrees and mirroring
        // in X leaves only the Y mirror.
        if (cropLeft + cropRight + cropTop + cropBottom == 0.0)
        {
            if (A_1.RotateWithShape)
            {
                if (A_1.IsFlippedHorizontally())
                {
                    image.RotateFlip(RotateFlipType.RotateNoneFlipX);
                }
                if (A_1.IsFlippedVertically())
                {
                    image.RotateFlip(RotateFlipType.Rotate180FlipX);
                }
            }
            A_0.DrawImage(image, A_1.GetLeft(), A_1.GetTop(), A_1.GetWidth(), A_1.GetHeight());
        }
        else if (A_1.RotateWithShape && (A_1.IsFlippedHorizontally() || A_1.IsFlippedVertically()))
        {
            // A cropped image that must be flipped is first copied into a new bitmap the size of
            // the source rectangle, truncated to whole pixels. Flipping that copy mirrors only the
            // visible region.
            Bitmap flipped = new Bitmap((int)sourceRect.Width, (int)sourceRect.Height);
            Graphics graphics = Graphics.FromImage((Image)flipped);
            graphics.DrawImage(image, new RectangleF(0f, 0f, sourceRect.Width, sourceRect.Height), sourceRect, GraphicsUnit.Pixel);
            if (A_1.IsFlippedHorizontally())
            {
                flipped.RotateFlip(RotateFlipType.RotateNoneFlipX);
            }
            if (A_1.IsFlippedVertically())
            {
                flipped.RotateFlip(RotateFlipType.Rotate180FlipX);
            }
            A_0.DrawImage((Image)flipped, dxRect, new RectangleF(0f, 0f, sourceRect.Width, sourceRect.Height), GraphicsUnit.Pixel);
        }
        else
        {
            A_0.DrawImage(image, dxRect, sourceRect, GraphicsUnit.Pixel);
        }
        image.Dispose();
        // The arrow ends are saved, cleared while the pen is built, and restored, so the shape's
        // line settings are unchanged afterwards. The rectangle grows by half the weight so the
        // stroke lies outside the picture.
        if (!A_1.GetLine().IsEmpty())
        {
            ProtectionFlag beginArrow = A_1.GetLine().GetBeginArrow();
            ProtectionFlag endArrow = A_1.GetLine().GetEndArrow();
            A_1.GetLine().SetBeginArrow(ProtectionFlag.None);
            A_1.GetLine().SetEndArrow(ProtectionFlag.None);
            Pen spPen = LabelLayout3.CreatePen(A_1.GetLine());
            dxRect.Inflate(A_1.GetLine().GetWeight() / 2f, A_1.GetLine().GetWeight() / 2f);
            A_0.DrawRectangle(spPen, dxRect.X, dxRect.Y, dxRect.Width, dxRect.Height);
            A_1.GetLine().SetBeginArrow(beginArrow);
            A_1.GetLine().SetEndArrow(endArrow);
        }
    }

    /// <summary>
    /// Draws an image decoded from the byte payload of the shape's Source, stretched to the shape
    /// rectangle, and then an outline as in DrawRotatedImage. A null or empty payload draws no
    /// image, but the outline is still drawn.
    /// </summary>
    internal static void DrawImageFromBytes(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        RectangleF rectangleF = new RectangleF(A_1.GetLeft(), A_1.GetTop(), A_1.GetWidth(), A_1.GetHeight());
        byte[] Data = ((CacheItem)(object)A_1.Source).GetPayloadBytes();
        if (Data != null)
        {
            Stream stream = new MemoryStream(Data);
            if (stream.Length != 0L)
            {
                Image image = Image.FromStream(stream);
                A_0.DrawImage(image, A_1.GetLeft(), A_1.GetTop(), A_1.GetWidth(), A_1.GetHeight());
                image.Dispose();
            }
            stream.Close();
        }
        if (!A_1.GetLine().IsEmpty())
        {
            ProtectionFlag spEnding = A_1.GetLine().GetBeginArrow();
            ProtectionFlag spEnding2 = A_1.GetLine().GetEndArrow();
            A_1.GetLine().SetBeginArrow(ProtectionFlag.None);
            A_1.GetLine().SetEndArrow(ProtectionFlag.None);
            Pen spPen = LabelLayout3.CreatePen(A_1.GetLine());
            rectangleF.Inflate(A_1.GetLine().GetWeight() / 2f, A_1.GetLine().GetWeight() / 2f);
            A_0.DrawRectangle(spPen, rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
            A_1.GetLine().SetBeginArrow(spEnding);
            A_1.GetLine().SetEndArrow(spEnding2);
        }
    }

    /// <summary>
    /// Resolves a picture to an Image in order. A null picture gives null. Embedded ImageData is
    /// decoded from memory. When HasBorder is false, the result is null. Otherwise the Description
    /// is treated as a source. If it does not contain the text returned by RecordTableEnumerator.b,
    /// it is loaded as a local file; if it does, it is fetched with WebClient.
    /// </summary>
    internal static Image LoadImage(PictureShape A_0)
    {
        if (A_0 == null)
        {
            return null;
        }
        if (A_0.ImageData() != null)
        {
            // The memory stream is left open; Image.FromStream needs its stream to stay readable
            // for as long as the image is used.
            Stream stream = new MemoryStream(A_0.ImageData());
            if (stream.Length == 0L)
            {
                return null;
            }
            return Image.FromStream(stream);
        }
        if (!A_0.HasBorder())
        {
            return null;
        }
        string text = A_0.Description();
        if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("http", 0)) < 0)
        {
            // A missing file returns null, but exceptions from Image.FromFile on an existing file
            // are not caught.
            if (!File.Exists(text))
            {
                return null;
            }
            return Image.FromFile(text);
        }
        // Any exception during the download or decode returns null instead of propagating.
        try
        {
            Stream stream2 = new WebClient().OpenRead(text);
            if (stream2 == null)
            {
                return null;
            }
            return Image.FromStream(stream2);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Reports whether the picture has any pixel with alpha below 255. Images that do not load as a
    /// Bitmap, such as a null result, report false. LoadImage runs twice, once for the type test
    /// and once for the scan. The scan starts at index 1 on both axes, so row 0 and column 0 are
    /// not inspected.
    /// </summary>
    internal static bool HasTransparency(PictureShape A_0)
    {
        if (!(LoadImage(A_0) is Bitmap))
        {
            return false;
        }
        Bitmap bitmap = (Bitmap)LoadImage(A_0);
        int i = 1;
        while (i < bitmap.Width)
        {
            int j = 1;
            while (j < bitmap.Height)
            {
                Color pixel = bitmap.GetPixel(i, j);
                if (pixel.A < 255)
                {
                    return true;
                }
                j++;
            }
            i++;
        }
        return false;
    }

    /// <summary>
    /// Builds the rectangle whose corners lie on the ellipse inscribed in A_0. X and width come
    /// from the square inside the circle on the long half-axis, and Y and height from the circle on
    /// the short one. For example, 100×60 gives (X+14.64, Y+8.79, 70.71, 42.43). Each corner then
    /// satisfies (35.36/50)² + (21.21/30)² = 1.
    /// </summary>
    private static RectangleF GetInscribedRectangle(RectangleF A_0)
    {
        float shortRadius;
        float longRadius;
        bool wide;
        if (A_0.Width > A_0.Height)
        {
            wide = true;
            shortRadius = A_0.Height / 2f;
            longRadius = A_0.Width / 2f;
        }
        else
        {
            wide = false;
            shortRadius = A_0.Width / 2f;
            longRadius = A_0.Height / 2f;
        }
        RectangleF shortSquare = GetCircleInnerSquare(shortRadius, A_0.Location);
        RectangleF longSquare = GetCircleInnerSquare(longRadius, A_0.Location);
        PointF location = default(PointF);
        SizeF size = default(SizeF);
        if (wide)
        {
            location.X = longSquare.Left;
            location.Y = shortSquare.Top;
            size.Width = longSquare.Width;
            size.Height = shortSquare.Height;
        }
        else
        {
            location.X = shortSquare.Left;
            location.Y = longSquare.Top;
            size.Width = shortSquare.Width;
            size.Height = longSquare.Height;
        }
        return new RectangleF(location, size);
    }

    /// <summary>
    /// Returns the square inscribed in the circle of radius A_0 whose bounding box starts at A_1.
    /// The corners sit at 45 degrees from the centre, so the side is r·√2. For example, r = 50
    /// gives an offset of 14.64 and a side of 70.71.
    /// </summary>
    private static RectangleF GetCircleInnerSquare(float A_0, PointF A_1)
    {
        float centerX = A_1.X + A_0;
        float centerY = A_1.Y + A_0;
        double angle = 0.7853981633974483;
        float x = (float)((double)centerX - (double)A_0 * Math.Cos(angle));
        float y = (float)((double)centerY - (double)A_0 * Math.Sin(angle));
        float side = (float)(2f * A_0 * Math.Cos(angle));
        return new RectangleF(x, y, side, side);
    }

    /// <summary>
    /// Fills the bounds with a path brush and then strokes the rectangle outline. The arrow ends
    /// are cleared only while the pen is built and are restored afterwards. Weights above 1 place
    /// the outline at Left and Top, and thinner lines take X and Y from GetOuterBounds. Both cases
    /// use the same width and height.
    /// </summary>
    private static void DrawBackgroundAndBorder(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        if (!A_1.GetFill().IsEmpty())
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddRectangle(A_1.GetBounds());
            Brush brush = LabelLayout3.CreatePathBrush(A_1.GetFill(), graphicsPath);
            A_0.FillRectangle(brush, A_1.GetBounds());
        }
        if (!A_1.GetLine().IsEmpty())
        {
            ProtectionFlag beginArrow = A_1.GetLine().GetBeginArrow();
            ProtectionFlag endArrow = A_1.GetLine().GetEndArrow();
            A_1.GetLine().SetBeginArrow(ProtectionFlag.None);
            A_1.GetLine().SetEndArrow(ProtectionFlag.None);
            Pen spPen = LabelLayout3.CreatePen(A_1.GetLine());
            if (A_1.GetLine().GetWeight() > 1f)
            {
                A_0.DrawRectangle(spPen, A_1.GetLeft(), A_1.GetTop(), A_1.GetWidth(), A_1.GetHeight());
            }
            else
            {
                A_0.DrawRectangle(spPen, A_1.GetOuterBounds().X, A_1.GetOuterBounds().Y, A_1.GetWidth(), A_1.GetHeight());
            }
            A_1.GetLine().SetBeginArrow(beginArrow);
            A_1.GetLine().SetEndArrow(endArrow);
        }
    }

    /// <summary>
    /// Draws a raised button face inside A_1 with a white left highlight and dark inner lines at
    /// the bottom and right. The black outer path steps down to Bottom+1, so the drawing extends
    /// one unit below the rectangle.
    /// </summary>
    private static void DrawButtonFace(RenderContext2 A_0, RectangleF A_1)
    {
        A_0.FillRectangle(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), A_1.X, A_1.Y, A_1.Width, A_1.Height);
        A_0.DrawLine(new Pen(Color.White), A_1.X + 1f, A_1.Y + 1f, A_1.X + 1f, A_1.Bottom - 1f);
        A_0.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), A_1.X + 1f, A_1.Bottom, A_1.Right - 2f, A_1.Bottom);
        A_0.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), A_1.Right - 1f, A_1.Y + 1f, A_1.Right - 1f, A_1.Bottom - 1f);
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddLine(A_1.Right, A_1.Y, A_1.Right, A_1.Bottom);
        graphicsPath.AddLine(A_1.Right - 1f, A_1.Bottom, A_1.Right, A_1.Bottom);
        graphicsPath.AddLine(A_1.Right - 1f, A_1.Bottom, A_1.Right - 1f, A_1.Bottom + 1f);
        graphicsPath.AddLine(A_1.X, A_1.Bottom + 1f, A_1.Right - 1f, A_1.Bottom + 1f);
        A_0.DrawPath(new Pen(Color.Black), graphicsPath);
    }

    /// <summary>
    /// Each routine from here on builds one renderer object at the shape's left and top, passes it
    /// the context and the shape, and calls Render at once; the object is not kept.
    /// </summary>
    internal static void DrawShapeAlpha(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new TextBoxPainter(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeBravo(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ShapeContentRenderer(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeCharlie(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new CoilSymbol(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeDelta(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new RoundedRectangleShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeEcho(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ChamferedShape2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeFoxtrot(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new IsoscelesTriangleShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeGolf(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new RightTriangleShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeHotel(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new QuadrilateralShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeIndia(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new TrapezoidShape2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeJuliet(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new DiamondShape3(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeKilo(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new PentagonShape3(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeLima(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new HexagonShape4(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeMike(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new OctagonShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeNovember(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ChamferedShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeOscar(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new CutCornerShape3(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapePapa(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new MultiCornerShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeQuebec(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new PartialRoundShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeRomeo(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new RoundedShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeSierra(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new RoundedCornerShape2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    /// <summary>
    /// A line weight of 1 or less renders through OutlinePathShape. A heavier line draws only the
    /// straight segment from DrawBorderLines, although the OutlinePathShape object is still
    /// constructed.
    /// </summary>
    internal static void DrawShapeTango(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        OutlinePathShape shape = new OutlinePathShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1);
        if (A_1.GetLine().GetWeight() <= 1f)
        {
            shape.Render();
        }
        else
        {
            DrawBorderLines(A_0, A_1);
        }
    }

    internal static void DrawShapeUniform(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new OrientedShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeVictor(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ArrowShapeRenderer(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeWhiskey(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new BracketGeometry(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeXray(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new BlockArrowShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeYankee(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new PolygonShapePath(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeZulu(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ComplexShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawArrowShape2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ArrowShape2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawNotchedShapeGeometry(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new NotchedShapeGeometry(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapePainter(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ShapePainter(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawCanShape2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new CanShape2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawDiamondSymbol(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new DiamondSymbol(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawCornerCutShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new CornerCutShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawCutCornerShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new CutCornerShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawCornerCutFrameShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new CornerCutFrameShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawRoundedRectanglePath(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new RoundedRectanglePath(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawNotchedShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new NotchedShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeDrawer2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ShapeDrawer2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawPathOutlineShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new PathOutlineShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawArcGauge(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ArcGauge(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawPolygonPathBuilder(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new PolygonPathBuilder(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawHexagonPathShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new HexagonPathShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawChartPageRenderer2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ChartPageRenderer2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawChartFrameRenderer(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ChartFrameRenderer(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawChartCanvasElement(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ChartCanvasElement(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawChartDataRenderer(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ChartDataRenderer(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawOutlinedShapePainter(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new OutlinedShapePainter(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawRoundedCornerShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new RoundedCornerShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawCrossShape2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new CrossShape2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawNotchedArrowShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new NotchedArrowShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawCrossShape3(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new CrossShape3(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawMathEqual2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new MathEqual2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawBevelFrameRenderer(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new BevelFrameRenderer(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawRoundedFrameShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new RoundedFrameShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawBracePairRenderer(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new BracePairRenderer(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawBadgeShape2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new BadgeShape2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawStarShape2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new StarShape2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShadowShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ShadowShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawPieShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new PieShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawArcShape5(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ArcShape5(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawBevelShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new BevelShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawOutlineShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new OutlineShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawLightningGeometry(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new LightningGeometry(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawQuadrantFrame(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new QuadrantFrame(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawEllipseRingShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new EllipseRingShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawRoundRectShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new RoundRectShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawArrowShape4(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ArrowShape4(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawRectangleShape2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new RectangleShape2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawFrameShape5(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new FrameShape5(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawFrameShape2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new FrameShape2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawTabShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new TabShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawCutCornerShape2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new CutCornerShape2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawSymbolShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new SymbolShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawMarkerShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new MarkerShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawCutCornerPathBuilder(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new CutCornerPathBuilder(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawCylinderGeometry(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new CylinderGeometry(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawSelectionRenderer(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new SelectionRenderer(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawQuadrilateralShape2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new QuadrilateralShape2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawDiamondShape4(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new DiamondShape4(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawTriangleShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new TriangleShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawCapsuleShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new CapsuleShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawArcShape7(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ArcShape7(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawArcBorderShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ArcBorderShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawCanShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new CanShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawCylinderShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new CylinderShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawSquiggleShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new SquiggleShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawBracketShape2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new BracketShape2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawStarOutlineShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new StarOutlineShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawRoundedRectShape2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new RoundedRectShape2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawSpacerShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new SpacerShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawShapeRenderer(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ShapeRenderer(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawPlaqueGeometry2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new PlaqueGeometry2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawCornerTabShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new CornerTabShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawArmoredPanelShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ArmoredPanelShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawTwelvePointShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new TwelvePointShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawNotchedFrameShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new NotchedFrameShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawLetterShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new LetterShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawNotchedOutlineBuilder(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new NotchedOutlineBuilder(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawSymbolBulletShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new SymbolBulletShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawHexagonShape2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new HexagonShape2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawRightArrowCallout2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new RightArrowCallout2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawChevronShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ChevronShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawFlippedShape2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new FlippedShape2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    /// <summary>
    /// Renders with GeometryShapePainter, the same type that DrawGeometryShapePainter2 uses further
    /// down.
    /// </summary>
    internal static void DrawGeometryShapePainter(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new GeometryShapePainter(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawChevronShape2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ChevronShape2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawRadialArcShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new RadialArcShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawSixPointShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new SixPointShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawSevenPointShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new SevenPointShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawArcShape3(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ArcShape3(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawStarShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new StarShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawNarrowArcPathShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new NarrowArcPathShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawRayShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new RayShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawArcShape2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ArcShape2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawArcPathShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ArcPathShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawFlippedShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new FlippedShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawBezierBannerShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new BezierBannerShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawBinIconPainter(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new BinIconPainter(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawTrapezoidShape4(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new TrapezoidShape4(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawChartPageRenderer(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ChartPageRenderer(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawRibbonShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new RibbonShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawTabBarShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new TabBarShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawUpArrowCallout2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new UpArrowCallout2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawRightArrowGeometry(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new RightArrowGeometry(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawPolygonShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new PolygonShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawArrowShape9(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ArrowShape9(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawMirroredShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new MirroredShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawOrientedPainter(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new OrientedPainter(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawArrowShape7(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ArrowShape7(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawFlippedSymbolShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new FlippedSymbolShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawFlipTransformShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new FlipTransformShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawFlippedTransformShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new FlippedTransformShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawMirroredShape2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new MirroredShape2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawFlippedShape3(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new FlippedShape3(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawNoticeShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new NoticeShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawReflectedShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ReflectedShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawFlippedShape4(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new FlippedShape4(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawOrientedPart(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new OrientedPart(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawFlipTransformPainter(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new FlipTransformPainter(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawCornerBorderShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new CornerBorderShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawRoundedFrame(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new RoundedFrame(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawSplitButtonShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new SplitButtonShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawPaddedButtonShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new PaddedButtonShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawWavePainter(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new WavePainter(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawCurvedShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new CurvedShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawTreeShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new TreeShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawChartShapeRenderer(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ChartShapeRenderer(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawChartRenderer2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new ChartRenderer2(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawGridCellShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new GridCellShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    /// <summary>
    /// Builds a GeometryShapePainter exactly as DrawGeometryShapePainter does, so both entry points
    /// produce the same drawing.
    /// </summary>
    internal static void DrawGeometryShapePainter2(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new GeometryShapePainter(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawPlotShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new PlotShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawMirroredRenderer(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new MirroredRenderer(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawTimerShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new TimerShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawMirrorShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new MirrorShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawTransformedShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new TransformedShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    internal static void DrawTrackShape(RenderContext2 A_0, ShapeStyle5 A_1)
    {
        new TrackShape(A_0, A_1.GetLeft(), A_1.GetTop(), A_1).Render();
    }

    #endregion
}
