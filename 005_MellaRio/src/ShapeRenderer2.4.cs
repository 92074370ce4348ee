/*
 * Draws one ElementItem onto an ImageConverter by reading the element's bounds (aqer), its aqeo
 * and aqep values used as X and Y, and its size (aqek, aqem), fill (aqes), line format (aqet),
 * font (aqeu) and text. It then makes fill, stroke, text and transform calls on the converter.
 * Most box-like routines fill and outline first through DrawBackgroundAndBorder, then shrink the
 * bounds by half the line width and pass a text rectangle to GraphicsFactory.ojw. The diagonal
 * connector branches store their trimmed endpoints in aqdr and aqds, and DrawArrowLine reads aqdr
 * of its element. The image helpers load pixels from bytes, a file or an http address, and each
 * RenderElement method hands the element to its own shape type.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Net;
using System.IO;

/// <summary>  
/// 将节点(ElementItem)渲染到指定的渲染对象(ImageConverter)上
/// </summary>
internal struct ShapeRenderer2
{
    /// <summary>
    /// Fills and outlines the element, then builds the text rectangle before passing it and the
    /// text settings to GraphicsFactory.ojw. The rectangle is inset by half the line width, padded
    /// on one side by a font-based amount, shifted by the aqee offsets, and grown to at least the
    /// font height.
    /// </summary>
    internal static void DrawAlignedContent(ImageConverter A_0, ElementItem A_1)
    {
        // Drawn first so the text painted at the end lands on top of the fill and border.
        DrawBackgroundAndBorder(A_0, A_1);
        RectangleF rectangleF = A_1.aqer();
        // Every stroke in this file is skipped when ajtf() is true, so the inset applies only when
        // a line is drawn. A width of 4 pulls each edge in by 2, which keeps the text off the
        // centred stroke.
        if (!A_1.aqet().ajtf())
        {
            rectangleF.Inflate(-(A_1.aqet().ajtl() / 2f), -(A_1.aqet().ajtl() / 2f));
        }
        // Padding amount derived from the font; the next branch decides which side it comes off.
        float num = GraphicsFactory.ojw(A_1.aqeu());
        // Left and Center anchors move X right by the padding without changing Width, so the right
        // edge moves too; General and Right shrink Width instead. With X=10, Width=100 and padding
        // 3, Left gives X=13, Width=100, and Right gives X=10, Width=97. Any other anchor gets no
        // padding.
        if ((A_1.aqew() == AnchorMode.Left) || (A_1.aqew() == AnchorMode.Center))
        {
            rectangleF.X += num;
        } else if ((A_1.aqew() == AnchorMode.General) || (A_1.aqew() == AnchorMode.Right))
        {
            rectangleF.Width -= num;
        }
        // The aqee offsets are added after the padding, with the double values narrowed to float.
        rectangleF.X += (float) A_1.aqee().adeh();
        rectangleF.Y += (float) A_1.aqee().adej();
        // A box shorter than one line of text grows to the font height about its vertical centre.
        // Height 10 with font height 16 gives num2=3, so Y moves up 3 and the height becomes 16.
        if (rectangleF.Height < A_1.aqeu().Height)
        {
            float num2 = (A_1.aqeu().Height - rectangleF.Height) / 2f;
            rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - num2, rectangleF.Width, A_1.aqeu().Height);
        }
        // Text, aqfa value, font, colour and both anchors come straight from the element; only the
        // rectangle is computed here.
        GraphicsFactory.ojw(A_0, A_1, rectangleF, A_1.aqff(), A_1.aqfa(), A_1.aqeu(), A_1.aqev(), A_1.aqew(), A_1.aqex());
    }

    /// <summary>  
    /// 绘制直线
    /// </summary>
    /// <param name="A_0">渲染对象</param>
    /// <param name="A_1">数据节点</param>
    internal static void DrawConnectorLine(ImageConverter A_0, ElementItem A_1)
    {
        // Strokes a straight connector across the element's box. aqdj chooses the diagonal or the
        // direction, and each end is pulled back where its end style is Open. Nothing is drawn
        // when ajtf() is true.
        if (A_1.aqet().ajtf())
        {
            return;
        }
        Pen pen = GraphicsFactory.ojw(A_1.aqet());
        // Line width, reused to size the pull-back at each end.
        double num = A_1.aqet().ajtl();
        double num2 = 0.0;
        BorderStyle lineStart = A_1.aqet().ajtm();
        // An Open start style pulls the start back by 0.6 of the line width, so a width of 5 gives
        // about 3. The literal is float 0.6 widened to double, and any other style leaves num2 at
        // 0.
        if (lineStart == BorderStyle.Open)
        {
            num2 = num * 0.6000000238418579;
        }
        double num3 = 0.0;
        // The end style is read separately so each end is trimmed on its own.
        BorderStyle lineEnd = A_1.aqet().ajtp();
        if (lineEnd == BorderStyle.Open)
        {
            num3 = num * 0.6000000238418579;
        }
        // Zero width means a vertical line from aqep down to the bounds' bottom at X=aqeo. aqdj 1
        // or 4 runs it top to bottom and any other value bottom to top, with the start trim always
        // at the end where the line starts.
        if (A_1.aqek() == 0f)
        {
            PointF startPt = new PointF(A_1.aqeo(), A_1.aqep());
            PointF endPt = new PointF(A_1.aqeo(), A_1.aqer().Bottom);
            if ((A_1.aqdj == 1) || (A_1.aqdj == 4))
            {
                startPt.Y += (float)num2;
                endPt.Y -= (float)num3;
                A_0.__n5feceb66ffc86f38d952786c(pen, startPt, endPt);
                return;
            }
            // Reversed direction: the start trim applies at the bottom and the end trim at the
            // top, and the bottom point is passed first.
            endPt.Y -= (float)num2;
            startPt.Y += (float)num3;
            A_0.__n5feceb66ffc86f38d952786c(pen, endPt, startPt);
            return;
        }
        // Zero height means a horizontal line along aqep. aqdj 1 or 2 runs it left to right and
        // any other value right to left. Neither straight case writes aqdr or aqds.
        if (A_1.aqem() == 0f)
        {
            PointF startPt = new PointF(A_1.aqeo(), A_1.aqep());
            PointF endPt = new PointF(A_1.aqeo() + A_1.aqek(), A_1.aqep());
            if ((A_1.aqdj == 1) || (A_1.aqdj == 2))
            {
                startPt.X += (float)num2;
                endPt.X -= (float)num3;
                A_0.__n5feceb66ffc86f38d952786c(pen, startPt, endPt);
                return;
            }
            endPt.X -= (float)num2;
            startPt.X += (float)num3;
            A_0.__n5feceb66ffc86f38d952786c(pen, endPt, startPt);
            return;
        }
        // Both sides are non-zero here, so the diagonal length is never zero. Each trim is split
        // along the diagonal's direction: a 30 by 40 box has length 50, and a 3-unit start trim
        // gives startDx 1.8 and startDy 2.4.
        double length = Math.Sqrt(Math.Pow(A_1.aqek(), 2d) + Math.Pow(A_1.aqem(), 2d));
        double startDx = A_1.aqek() * num2 / length;
        double startDy = A_1.aqem() * num2 / length;
        double endDx = A_1.aqek() * num3 / length;
        double endDy = A_1.aqem() * num3 / length;
        // The four box corners. aqdj picks which pair becomes start and end, and the signs in each
        // branch move both ends toward each other along the diagonal.
        PointF topLeft = new PointF(A_1.aqeo(), A_1.aqep());
        PointF bottomLeft = new PointF(A_1.aqeo(), A_1.aqep() + A_1.aqem());
        PointF bottomRight = new PointF(A_1.aqeo() + A_1.aqek(), A_1.aqep() + A_1.aqem());
        PointF topRight = new PointF(A_1.aqeo() + A_1.aqek(), A_1.aqep());
        // aqdj 1: top-left to bottom-right.
        if (A_1.aqdj == 1)
        {
            topLeft.X += (float)startDx;
            topLeft.Y += (float)startDy;
            bottomRight.X -= (float)endDx;
            bottomRight.Y -= (float)endDy;
            A_0.__n5feceb66ffc86f38d952786c(pen, topLeft, bottomRight);
            // The trimmed endpoints are kept on the element in aqdr and aqds; DrawArrowLine starts
            // its arrow from aqdr.
            A_1.aqdr = topLeft;
            A_1.aqds = bottomRight;
            return;
        }
        // aqdj 2: bottom-left to top-right.
        if (A_1.aqdj == 2)
        {
            bottomLeft.X += (float)startDx;
            bottomLeft.Y -= (float)startDy;
            topRight.X -= (float)endDx;
            topRight.Y += (float)endDy;
            A_0.__n5feceb66ffc86f38d952786c(pen, bottomLeft, topRight);
            A_1.aqdr = bottomLeft;
            A_1.aqds = topRight;
            return;
        }
        // aqdj 3: bottom-right to top-left, the reverse of case 1.
        if (A_1.aqdj == 3)
        {
            bottomRight.X -= (float)startDx;
            bottomRight.Y -= (float)startDy;
            topLeft.X += (float)endDx;
            topLeft.Y += (float)endDy;
            A_0.__n5feceb66ffc86f38d952786c(pen, bottomRight, topLeft);
            A_1.aqdr = bottomRight;
            A_1.aqds = topLeft;
            return;
        }
        // Any other aqdj value: top-right to bottom-left.
        topRight.X -= (float)startDx;
        topRight.Y += (float)startDy;
        bottomLeft.X += (float)endDx;
        bottomLeft.Y -= (float)endDy;
        A_0.__n5feceb66ffc86f38d952786c(pen, topRight, bottomLeft);
        A_1.aqdr = topRight;
        A_1.aqds = bottomLeft;
    }

    /// <summary>  
    /// 绘制直线（同Line）
    /// </summary>
    /// <param name="A_0">渲染对象</param>
    /// <param name="A_1">数据节点</param>
    internal static void DrawConnectorLineMirrored(ImageConverter A_0, ElementItem A_1)
    {
        // Repeats DrawConnectorLine step for step with renamed locals, including the aqdr and aqds
        // updates, so both give the same stroke for the same element. A change to the geometry of
        // either one has to be made in both.
        if (A_1.aqet().ajtf())
        {
            return;
        }
        Pen pen1 = GraphicsFactory.ojw(A_1.aqet());
        double tempDouble1 = A_1.aqet().ajtl();
        double tempDouble2 = 0.0;
        BorderStyle tempStyle1 = A_1.aqet().ajtm();
        if (tempStyle1 == BorderStyle.Open)
        {
            tempDouble2 = tempDouble1 * 0.6000000238418579;
        }
        double tempDouble3 = 0.0;
        BorderStyle tempStyle2 = A_1.aqet().ajtp();
        if (tempStyle2 == BorderStyle.Open)
        {
            tempDouble3 = tempDouble1 * 0.6000000238418579;
        }
        // The straight cases match DrawConnectorLine, and they also leave aqdr and aqds untouched.
        if (A_1.aqek() == 0f)
        {
            PointF tempPointF1 = new PointF(A_1.aqeo(), A_1.aqep());
            PointF tempPointF2 = new PointF(A_1.aqeo(), A_1.aqer().Bottom);
            if ((A_1.aqdj == 1) || (A_1.aqdj == 4))
            {
                tempPointF1.Y += (float)tempDouble2;
                tempPointF2.Y -= (float)tempDouble3;
                A_0.__n5feceb66ffc86f38d952786c(pen1, tempPointF1, tempPointF2);
                return;
            }
            tempPointF2.Y -= (float)tempDouble2;
            tempPointF1.Y += (float)tempDouble3;
            A_0.__n5feceb66ffc86f38d952786c(pen1, tempPointF2, tempPointF1);
            return;
        }
        if (A_1.aqem() == 0f)
        {
            PointF tempPointF1 = new PointF(A_1.aqeo(), A_1.aqep());
            PointF tempPointF2 = new PointF(A_1.aqeo() + A_1.aqek(), A_1.aqep());
            if ((A_1.aqdj == 1) || (A_1.aqdj == 2))
            {
                tempPointF1.X += (float)tempDouble2;
                tempPointF2.X -= (float)tempDouble3;
                A_0.__n5feceb66ffc86f38d952786c(pen1, tempPointF1, tempPointF2);
                return;
            }
            tempPointF2.X -= (float)tempDouble2;
            tempPointF1.X += (float)tempDouble3;
            A_0.__n5feceb66ffc86f38d952786c(pen1, tempPointF2, tempPointF1);
            return;
        }
        // Same direction split as DrawConnectorLine: a 60 by 80 box has length 100, so a 3-unit
        // trim moves 1.8 across and 2.4 down.
        double tempLength = Math.Sqrt(Math.Pow(A_1.aqek(), 2d) + Math.Pow(A_1.aqem(), 2d));
        double tempStartDx = A_1.aqek() * tempDouble2 / tempLength;
        double tempStartDy = A_1.aqem() * tempDouble2 / tempLength;
        double tempEndDx = A_1.aqek() * tempDouble3 / tempLength;
        double tempEndDy = A_1.aqem() * tempDouble3 / tempLength;
        PointF tempTopLeft = new PointF(A_1.aqeo(), A_1.aqep());
        PointF tempBottomLeft = new PointF(A_1.aqeo(), A_1.aqep() + A_1.aqem());
        PointF tempBottomRight = new PointF(A_1.aqeo() + A_1.aqek(), A_1.aqep() + A_1.aqem());
        PointF tempTopRight = new PointF(A_1.aqeo() + A_1.aqek(), A_1.aqep());
        if (A_1.aqdj == 1)
        {
            tempTopLeft.X += (float)tempStartDx;
            tempTopLeft.Y += (float)tempStartDy;
            tempBottomRight.X -= (float)tempEndDx;
            tempBottomRight.Y -= (float)tempEndDy;
            A_0.__n5feceb66ffc86f38d952786c(pen1, tempTopLeft, tempBottomRight);
            // Endpoints stored for DrawArrowLine exactly as in DrawConnectorLine.
            A_1.aqdr = tempTopLeft;
            A_1.aqds = tempBottomRight;
            return;
        }
        if (A_1.aqdj == 2)
        {
            tempBottomLeft.X += (float)tempStartDx;
            tempBottomLeft.Y -= (float)tempStartDy;
            tempTopRight.X -= (float)tempEndDx;
            tempTopRight.Y += (float)tempEndDy;
            A_0.__n5feceb66ffc86f38d952786c(pen1, tempBottomLeft, tempTopRight);
            A_1.aqdr = tempBottomLeft;
            A_1.aqds = tempTopRight;
            return;
        }
        if (A_1.aqdj == 3)
        {
            tempBottomRight.X -= (float)tempStartDx;
            tempBottomRight.Y -= (float)tempStartDy;
            tempTopLeft.X += (float)tempEndDx;
            tempTopLeft.Y += (float)tempEndDy;
            A_0.__n5feceb66ffc86f38d952786c(pen1, tempBottomRight, tempTopLeft);
            A_1.aqdr = tempBottomRight;
            A_1.aqds = tempTopLeft;
            return;
        }
        tempTopRight.X -= (float)tempStartDx;
        tempTopRight.Y += (float)tempStartDy;
        tempBottomLeft.X += (float)tempEndDx;
        tempBottomLeft.Y -= (float)tempEndDy;
        A_0.__n5feceb66ffc86f38d952786c(pen1, tempTopRight, tempBottomLeft);
        A_1.aqdr = tempTopRight;
        A_1.aqds = tempBottomLeft;
    }

    internal static void DrawAlignedContentInset(ImageConverter A_0, ElementItem A_1)
    {
        // Grows the rectangle to the font height before padding and offsetting instead of after.
        // The height step changes only Y and Height, and the offsets are plain additions, so the
        // final rectangle equals the one DrawAlignedContent builds for the same element.
        DrawBackgroundAndBorder(A_0, A_1);
        RectangleF rectangleF = A_1.aqer();
        if (!A_1.aqet().ajtf())
        {
            rectangleF.Inflate(-(A_1.aqet().ajtl() / 2f), -(A_1.aqet().ajtl() / 2f));
        }
        // An inset box of height 12 with font height 20 gives num2=4, so Y rises by 4 and the
        // height becomes 20.
        if (rectangleF.Height < A_1.aqeu().Height)
        {
            float num2 = (A_1.aqeu().Height - rectangleF.Height) / 2f;
            rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - num2, rectangleF.Width, A_1.aqeu().Height);
        }
        float num = GraphicsFactory.ojw(A_1.aqeu());
        if ((A_1.aqew() == AnchorMode.Left) || (A_1.aqew() == AnchorMode.Center))
        {
            rectangleF.X += num;
        } else if ((A_1.aqew() == AnchorMode.General) || (A_1.aqew() == AnchorMode.Right))
        {
            rectangleF.Width -= num;
        }
        // Offsets come last here, added onto the already grown rectangle.
        rectangleF.X += (float) A_1.aqee().adeh();
        rectangleF.Y += (float) A_1.aqee().adej();
        GraphicsFactory.ojw(A_0, A_1, rectangleF, A_1.aqff(), A_1.aqfa(), A_1.aqeu(), A_1.aqev(), A_1.aqew(), A_1.aqex());
    }

    internal static void DrawRotatedElement(ImageConverter A_0, ElementItem A_1)
    {
        // Rotates the converter by aqeq, fills and outlines the ellipse fitted to the bounds, then
        // places the text in the rectangle that fits inside that ellipse. The rotation is applied
        // to the converter and is not undone within this method.
        RectangleF rectangleF = A_1.aqer();
        // A zero angle still makes a rotation call, passing 0.01 in place of 0.
        if (A_1.aqeq() == 0)
        {
            A_0.__n5feceb66ffc86f38d952786c(0.01f);
        } else if ((A_0 is MetafileWriter))
        {
            // For a MetafileWriter, a transform is applied only when its avsn is an ElementItem;
            // otherwise nothing is moved or rotated.
            MetafileWriter tempWriter;
            tempWriter = (MetafileWriter) A_0;
            int tempInt1 = tempWriter.avsk;
            int tempInt2 = tempWriter.avsj;
            // The integer division happens before the float conversion, so an avsj of 7 gives 3,
            // not 3.5.
            float num = tempInt2 / 2;
            float num2 = tempInt1 / 2;
            float num5 = rectangleF.Width / 2f;
            float num6 = rectangleF.Height / 2f;
            if (tempWriter.avsn is ElementItem)
            {
                // With a non-zero aqei() on avsn, the converter moves to half of avsj and avsk,
                // rotates, then steps back by half the element's size.
                if ((int) ((ElementItem) tempWriter.avsn).aqei() != 0)
                {
                    A_0.__n4e07408562bedb8b60ce05c1(num, num2);
                    A_0.__n5feceb66ffc86f38d952786c((float) A_1.aqeq());
                    A_0.__n4e07408562bedb8b60ce05c1(-num5, -num6);
                } else
                {
                    // Otherwise it turns about the element's centre. It moves to the box origin,
                    // then to the box's middle, rotates, and moves back by the same two amounts in
                    // reverse order.
                    A_0.__n4e07408562bedb8b60ce05c1(rectangleF.X, rectangleF.Y);
                    A_0.__n4e07408562bedb8b60ce05c1(num5, num6);
                    A_0.__n5feceb66ffc86f38d952786c((float) A_1.aqeq());
                    A_0.__n4e07408562bedb8b60ce05c1(-num5, -num6);
                    A_0.__n4e07408562bedb8b60ce05c1(-rectangleF.X, -rectangleF.Y);
                }
            }
        } else if ((A_0 is EmfPageExporter))
        {
            EmfPageExporter tempExporter;
            tempExporter = (EmfPageExporter) A_0;
            // An EmfPageExporter follows the same two cases. Its pivot halves come from the
            // rectangle the exporter returns and are divided in float, so nothing is truncated.
            RectangleF tempRectangleF1 = tempExporter.__n6f4b6612125fb3a0daecd279();
            float num = tempRectangleF1.Height;
            RectangleF tempRectangleF2 = tempExporter.__n6f4b6612125fb3a0daecd279();
            float num2 = tempRectangleF2.Width;
            float num5 = num2 / 2f;
            float num6 = num / 2f;
            float num7 = rectangleF.Width / 2f;
            float num8 = rectangleF.Height / 2f;
            if (tempExporter.aprv is ElementItem)
            {
                if ((int) ((ElementItem) tempExporter.aprv).aqei() != 0)
                {
                    A_0.__n4e07408562bedb8b60ce05c1(num5, num6);
                    A_0.__n5feceb66ffc86f38d952786c((float) A_1.aqeq());
                    A_0.__n4e07408562bedb8b60ce05c1(-num7, -num8);
                } else
                {
                    A_0.__n4e07408562bedb8b60ce05c1(rectangleF.X, rectangleF.Y);
                    A_0.__n4e07408562bedb8b60ce05c1(num7, num8);
                    A_0.__n5feceb66ffc86f38d952786c((float) A_1.aqeq());
                    A_0.__n4e07408562bedb8b60ce05c1(-num7, -num8);
                    A_0.__n4e07408562bedb8b60ce05c1(-rectangleF.X, -rectangleF.Y);
                }
            }
        } else
        {
            // Any other converter rotates about its current origin with no translation.
            A_0.__n5feceb66ffc86f38d952786c((float) A_1.aqeq());
        }
        // The ellipse is filled only when ades() is false. The brush is built over an ellipse path
        // of the bounds, and the fill call then receives the bounds.
        if (!A_1.aqes().ades())
        {
            GraphicsFactory.ojw(A_1.aqet());
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(rectangleF);
            Brush brush1 = GraphicsFactory.ojw(A_1.aqes(), path);
            A_0.__n5feceb66ffc86f38d952786c(brush1, rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
        }
        // The outline box is inset by half the line width on each side, so the stroke stays inside
        // the bounds: X=0, Width=100 with line width 4 gives X=2, Width=96.
        if (!A_1.aqet().ajtf())
        {
            rectangleF.X += A_1.aqet().ajtl() / 2f;
            rectangleF.Y += A_1.aqet().ajtl() / 2f;
            rectangleF.Width -= A_1.aqet().ajtl();
            rectangleF.Height -= A_1.aqet().ajtl();
            // Both end styles are set to None before the pen is built. Unlike in
            // DrawBackgroundAndBorder they stay that way afterwards, so the element's line format
            // keeps None.
            A_1.aqet().ajte(BorderStyle.None);
            A_1.aqet().ajtg(BorderStyle.None);
            Pen pen1 = GraphicsFactory.ojw(A_1.aqet());
            A_0.__n5feceb66ffc86f38d952786c(pen1, rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
        }
        // The text box starts again from the full bounds, not from the outline's inset box.
        RectangleF tempRectangleF4 = A_1.aqer();
        if (!A_1.aqet().ajtf())
        {
            tempRectangleF4.Inflate(-(A_1.aqet().ajtl() / 2f), -(A_1.aqet().ajtl() / 2f));
        }
        // Shrinks the box to the axis-aligned rectangle inside the ellipse so the text stays
        // within the curved edge.
        tempRectangleF4 = FitInscribedRectangle(tempRectangleF4);
        if (tempRectangleF4.Height < A_1.aqeu().Height)
        {
            float num3 = (A_1.aqeu().Height - tempRectangleF4.Height) / 2f;
            tempRectangleF4 = new RectangleF(tempRectangleF4.X, tempRectangleF4.Y - num3, tempRectangleF4.Width, A_1.aqeu().Height);
        }
        // Same font-based side padding as DrawAlignedContent, but this path adds no aqee offsets.
        float num9 = GraphicsFactory.ojw(A_1.aqeu());
        if ((A_1.aqew() == AnchorMode.Left) || (A_1.aqew() == AnchorMode.Center))
        {
            tempRectangleF4.X += num9;
        } else if ((A_1.aqew() == AnchorMode.General) || (A_1.aqew() == AnchorMode.Right))
        {
            tempRectangleF4.Width -= num9;
        }
        GraphicsFactory.ojw(A_0, A_1, tempRectangleF4, A_1.aqff(), A_1.aqfa(), A_1.aqeu(), A_1.aqev(), A_1.aqew(), A_1.aqex());
    }

    internal static void DrawCaptionBox(ImageConverter A_0, ElementItem A_1)
    {
        // Places text only, with no fill or border. The bounds grow to the font height when too
        // short, and fixed Horizontal, black, Left and Center values replace the element's own
        // aqfa value, colour and anchors.
        RectangleF rectangleF = A_1.aqer();
        if (rectangleF.Height < A_1.aqeu().Height)
        {
            float num = (A_1.aqeu().Height - rectangleF.Height) / 2f;
            rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - num, rectangleF.Width, A_1.aqeu().Height);
        }
        GraphicsFactory.ojw(A_0, A_1, rectangleF, A_1.aqff(), GradientMode.Horizontal, A_1.aqeu(), Color.Black, AnchorMode.Left, AnchorMode.Center);
    }

    internal static void DrawLabelWithBorder(ImageConverter A_0, ElementItem A_1)
    {
        // Draws a frame with a gap in its top edge for the caption. num is the fixed left stub
        // before the gap, and num2 is the top segment after it.
        float num = 8f;
        float num2 = 8f;
        Pen pen1 = new Pen(Color.Black);
        // Measured caption size; its width sets the size of the gap.
        SizeF sizeF1 = A_0.__n5feceb66ffc86f38d952786c(A_1.aqff(), A_1.aqeu());
        RectangleF rectangleF = new RectangleF(A_1.aqeo(), A_1.aqep(), A_1.aqek(), A_1.aqem());
        // A caption that is too wide is clamped to the width minus both 8-unit stubs; otherwise
        // the right segment takes what is left. With width 100 and caption width 30, num2 becomes
        // 62, so the gap runs from X+8 to X+38.
        if ((sizeF1.Width + num + num2 > A_1.aqek()))
        {
            sizeF1.Width = A_1.aqek() - num - num2;
        } else
        {
            num2 = A_1.aqek() - num - sizeF1.Width;
        }
        GraphicsPath path = new GraphicsPath();
        // Path order: left stub, left side, bottom, right side, right top segment. Consecutive
        // AddLine calls in one figure are joined, so a connecting segment from (X+8,Y) back to
        // (X,Y) overlaps the stub. The bottom edge sits at Bottom-1.
        path.AddLine(rectangleF.X, rectangleF.Y, rectangleF.X + num, rectangleF.Y);
        path.AddLine(rectangleF.X, rectangleF.Y, rectangleF.X, rectangleF.Bottom - 1);
        path.AddLine(rectangleF.X, rectangleF.Bottom - 1, rectangleF.Right, rectangleF.Bottom - 1);
        path.AddLine(rectangleF.Right, rectangleF.Bottom - 1, rectangleF.Right, rectangleF.Y);
        path.AddLine(rectangleF.Right, rectangleF.Y, rectangleF.Right - num2, rectangleF.Y);
        A_0.__n5feceb66ffc86f38d952786c(pen1, path);
        // The caption box starts at the end of the left stub and is centred vertically on the top
        // edge, so half of it sits above the frame.
        RectangleF tempRectangleF1 = new RectangleF(rectangleF.X + num, rectangleF.Y - sizeF1.Height / 2, sizeF1.Width, sizeF1.Height);
        A_0.__n5feceb66ffc86f38d952786c(A_1.aqff(), A_1.aqeu(), new SolidBrush(Color.Black), tempRectangleF1);
    }

    internal static void DrawBevelFrame(ImageConverter A_0, ElementItem A_1)
    {
        // Draws a raised frame in system colours, then the element's text bounded to the element.
        Color tempColor1 = Color.FromKnownColor(KnownColor.Control);
        Color tempColor2 = Color.FromKnownColor(KnownColor.ControlDark);
        Color tempColor3 = Color.White;
        Color tempColor4 = Color.Black;
        RectangleF layoutRectangle = A_1.aqer();
        SolidBrush brush2 = new SolidBrush(tempColor1);
        // Face fill over the whole bounds before any edges are drawn.
        A_0.__n6b86b273ff34fce19d6b804e(brush2, layoutRectangle.X, layoutRectangle.Y, layoutRectangle.Width, layoutRectangle.Height);
        GraphicsPath path = new GraphicsPath();
        // Inner shadow: bottom and right edges one unit inside the bounds, in ControlDark.
        path.AddLine(layoutRectangle.X + 1, layoutRectangle.Bottom - 1, layoutRectangle.Right - 1, layoutRectangle.Bottom - 1);
        path.AddLine(layoutRectangle.Right - 1, layoutRectangle.Y + 1, layoutRectangle.Right - 1, layoutRectangle.Bottom - 1);
        A_0.__n5feceb66ffc86f38d952786c(new Pen(tempColor2), path);
        GraphicsPath path2 = new GraphicsPath();
        // White outer highlight on top and left, then a black outer bottom and right, which
        // together give the raised look.
        path2.AddLine(layoutRectangle.X, layoutRectangle.Y, layoutRectangle.Right, layoutRectangle.Y);
        path2.AddLine(layoutRectangle.X, layoutRectangle.Y, layoutRectangle.X, layoutRectangle.Bottom);
        A_0.__n5feceb66ffc86f38d952786c(new Pen(tempColor3), path2);
        GraphicsPath path3 = new GraphicsPath();
        path3.AddLine(layoutRectangle.X, layoutRectangle.Bottom, layoutRectangle.Right, layoutRectangle.Bottom);
        path3.AddLine(layoutRectangle.Right, layoutRectangle.Y, layoutRectangle.Right, layoutRectangle.Bottom);
        A_0.__n5feceb66ffc86f38d952786c(new Pen(tempColor4), path3);
        // The converter state is saved before the call with no arguments and the call that takes
        // the bounds. After the text is drawn the saved state is restored, so the effect of those
        // two calls ends with this method.
        GraphicsState state = A_0.__n4b227777d4dd1fc61c6f884f();
        A_0.__ne7f6c011776e8db7cd330b54();
        A_0.__nd4735e3a265e16eee03f5971(A_1.aqer());
        GraphicsFactory.ojw(A_0, A_1, A_1.aqer(), A_1.aqff(), A_1.aqfa(), A_1.aqeu(), A_1.aqev(), A_1.aqew(), A_1.aqex());
        A_0.__n5feceb66ffc86f38d952786c(state);
    }

    internal static void DrawCheckBox(ImageConverter A_0, ElementItem A_1)
    {
        float num;
        float num2;
        Brush brush1;
        Brush brush2;
        Pen pen1;
        GraphicsPath path;
        RectangleF rectangle;
        SizeF sizeF;
        RectangleF layoutArea;
        GraphicsState state;
        // The box geometry comes from aqeo, aqep, aqek and aqem here rather than from aqer().
        RectangleF rectangleF = new RectangleF(A_1.aqeo(), A_1.aqep(), A_1.aqek(), A_1.aqem());
        DrawBackgroundAndBorder(A_0, A_1);
        // A 12-unit box, 5 units in from the left and centred vertically: a 30-high element puts
        // its top at Y+9.
        num = 5f;
        num2 = 12f;
        RectangleF tempRectangleF1 = new RectangleF(rectangleF.X + num, rectangleF.Y + ((rectangleF.Height - num2) / 2), num2, num2);
        // Indeterminate uses a 50% black-on-white hatch; every other state starts with a white
        // box.
        if (A_1.aqfh() == CheckState.Indeterminate)
        {
            brush2 = new HatchBrush(HatchStyle.Percent50, Color.Black, Color.White);
            A_0.__n6b86b273ff34fce19d6b804e(brush2, tempRectangleF1.X, tempRectangleF1.Y, tempRectangleF1.Width, tempRectangleF1.Height);
        } else
        {
            brush1 = new SolidBrush(Color.White);
            A_0.__n6b86b273ff34fce19d6b804e(brush1, tempRectangleF1.X, tempRectangleF1.Y, tempRectangleF1.Width, tempRectangleF1.Height);
        }
        // The tick is two joined segments at fixed offsets (3,6), (5,8), (7,4) inside the box, so
        // it does not scale.
        if (A_1.aqfh() == CheckState.Checked)
        {
            pen1 = new Pen(Color.Black, 0.5f);
            path = new GraphicsPath();
            path.AddLine(tempRectangleF1.X + 3, tempRectangleF1.Y + 6, tempRectangleF1.X + 5, tempRectangleF1.Y + 8);
            path.AddLine(tempRectangleF1.X + 5, tempRectangleF1.Y + 8, tempRectangleF1.X + 7, tempRectangleF1.Y + 4);
            A_0.__n5feceb66ffc86f38d952786c(pen1, path);
        }
        // The outline is drawn last so it sits over both the fill and the tick.
        A_0.__nd4735e3a265e16eee03f5971(new Pen(Color.Black, 0.5f), tempRectangleF1.X, tempRectangleF1.Y, tempRectangleF1.Width, tempRectangleF1.Height);
        sizeF = A_0.__n5feceb66ffc86f38d952786c(A_1.aqff(), A_1.aqeu());
        // The caption area starts one unit right of the box, is centred by the measured text
        // height, and runs to the element's right edge.
        rectangle = new RectangleF(tempRectangleF1.Right + 1, rectangleF.Y + ((rectangleF.Height - sizeF.Height) / 2), rectangleF.Right - tempRectangleF1.Right - 1, sizeF.Height);
        layoutArea = rectangle;
        // The text is placed at the area's top-left point only; the area's size matters just for
        // the call between save and restore that takes it.
        state = A_0.__n4b227777d4dd1fc61c6f884f();
        A_0.__ne7f6c011776e8db7cd330b54();
        A_0.__nd4735e3a265e16eee03f5971(layoutArea);
        A_0.__n5feceb66ffc86f38d952786c(A_1.aqff(), A_1.aqeu(), new SolidBrush(A_1.aqev()), layoutArea.Location);
        A_0.__n5feceb66ffc86f38d952786c(state);
    }

    internal static void DrawRadioButton(ImageConverter A_0, ElementItem A_1)
    {
        float num;
        float num2;
        Brush brush1;
        SizeF sizeF;
        RectangleF rectangle;
        RectangleF layoutArea;
        GraphicsState state;
        RectangleF rectangleF = new RectangleF(A_1.aqeo(), A_1.aqep(), A_1.aqek(), A_1.aqem());
        DrawBackgroundAndBorder(A_0, A_1);
        // A 10-unit circle placed the same way as the checkbox square: 5 in from the left and
        // centred vertically.
        num = 5f;
        num2 = 10f;
        RectangleF tempRectangleF1 = new RectangleF(rectangleF.X + num, rectangleF.Y + ((rectangleF.Height - num2) / 2), num2, num2);
        // Outline as a full 360-degree arc, then a white interior one unit inside it on every
        // side.
        A_0.__n6b86b273ff34fce19d6b804e(new Pen(Color.Black), tempRectangleF1.X, tempRectangleF1.Y, tempRectangleF1.Width, tempRectangleF1.Height, 0f, 360f);
        brush1 = new SolidBrush(Color.White);
        A_0.__n5feceb66ffc86f38d952786c(brush1, tempRectangleF1.X + 1, tempRectangleF1.Y + 1, tempRectangleF1.Width - 2, tempRectangleF1.Height - 2, -90f, 450f);
        // The checked dot is half the circle's size and offset 2.5, so it is centred: 2.5 + 5 +
        // 2.5 = 10.
        if (A_1.aqfh() == CheckState.Checked)
        {
            A_0.__n5feceb66ffc86f38d952786c(new SolidBrush(Color.Black), tempRectangleF1.X + 2.5f, tempRectangleF1.Y + 2.5f, num2 / 2, num2 / 2, 0f, 360f);
        }
        // Caption placement and the save, bound, draw and restore sequence match DrawCheckBox.
        sizeF = A_0.__n5feceb66ffc86f38d952786c(A_1.aqff(), A_1.aqeu());
        rectangle = new RectangleF(tempRectangleF1.Right + 1, rectangleF.Y + ((rectangleF.Height - sizeF.Height) / 2), rectangleF.Right - tempRectangleF1.Right - 1, sizeF.Height);
        layoutArea = rectangle;
        state = A_0.__n4b227777d4dd1fc61c6f884f();
        A_0.__ne7f6c011776e8db7cd330b54();
        A_0.__nd4735e3a265e16eee03f5971(layoutArea);
        A_0.__n5feceb66ffc86f38d952786c(A_1.aqff(), A_1.aqeu(), new SolidBrush(A_1.aqev()), layoutArea.Location);
        A_0.__n5feceb66ffc86f38d952786c(state);
    }

    internal static void DrawListWithScrollBar(ImageConverter A_0, ElementItem A_1)
    {
        int num;
        // Draws list rows from aqfi(), starting at index aqfj(), outlines rows whose index appears
        // in aqfk(), and paints a 14-unit scroll bar on the right.
        RectangleF rectangleF = A_1.aqer();
        float num2 = 14;
        // The list area is the bounds less the scroll bar width. It gets left, top and bottom
        // lines, and its right side is left to the bar.
        RectangleF tempRectangleF = new RectangleF(rectangleF.X, rectangleF.Y, rectangleF.Width - num2, rectangleF.Height);
        SolidBrush tempSolidBrush = new SolidBrush(Color.White);
        A_0.__n6b86b273ff34fce19d6b804e(tempSolidBrush, tempRectangleF.X, tempRectangleF.Y, tempRectangleF.Width, tempRectangleF.Height);
        GraphicsPath tempGraphicsPath = new GraphicsPath();
        tempGraphicsPath.AddLine(tempRectangleF.X, tempRectangleF.Y, tempRectangleF.Right, tempRectangleF.Y);
        tempGraphicsPath.AddLine(tempRectangleF.X, tempRectangleF.Y, tempRectangleF.X, tempRectangleF.Bottom);
        tempGraphicsPath.AddLine(tempRectangleF.X, tempRectangleF.Bottom, tempRectangleF.Right, tempRectangleF.Bottom);
        A_0.__n5feceb66ffc86f38d952786c(new Pen(Color.Black), tempGraphicsPath);
        // Row height is the height of an empty string in the element's font, so every row is
        // equally tall.
        SizeF tempSizeF = A_0.__n5feceb66ffc86f38d952786c("", A_1.aqeu());
        float num3 = tempSizeF.Height;
        float num4 = rectangleF.Y + 1;
        num = A_1.aqfj();
        // Rows stop when the list is null, when its end is reached, or when the next row's top
        // reaches Bottom-1.
        while ((A_1.aqfi() != null) && (num < A_1.aqfi().Count) && (num4 < (rectangleF.Bottom - 1)))
        {
            // Items become text through Convert.ToString, so a null item prints as an empty
            // string.
            string text = Convert.ToString(A_1.aqfi()[num]);
            RectangleF rectangle = new RectangleF(rectangleF.X + 1, num4, tempRectangleF.Width - 2, num3);
            A_0.__n5feceb66ffc86f38d952786c(text, A_1.aqeu(), new SolidBrush(A_1.aqev()), rectangle);
            // Each selection entry is converted with Convert.ToInt16 and compared with the row
            // index, and a match outlines the row. A value outside the Int16 range throws
            // OverflowException.
            if (A_1.aqfk() != null)
            {
                foreach (object obj in A_1.aqfk())
                {
                    if (Convert.ToInt16(obj) != num)
                    {
                        continue;
                    }
                    A_0.__nd4735e3a265e16eee03f5971(new Pen(Color.Black), rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
                }
            }
            num4 += num3;
            num++;
        }
        // Index of the last row drawn; when no row fits, this is aqfj()-1.
        int lastIndex = num - 1;
        // Scroll track: it starts one unit right of the list area and is filled in a fixed grey
        // one unit taller than the bounds.
        RectangleF tempRectangleF2 = new RectangleF(tempRectangleF.Right + 1, tempRectangleF.Y, num2, rectangleF.Height);
        A_0.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromArgb(212, 208, 200)), tempRectangleF2.X, tempRectangleF2.Y, tempRectangleF2.Width, tempRectangleF2.Height + 1);
        // Top button, 11 units tall, drawn inline with the bevel lines DrawScrollButton uses but
        // without its extra bottom line. A 2 by 2 black square marks it.
        RectangleF tempRectangleF3 = new RectangleF(tempRectangleF2.X, tempRectangleF2.Y, num2, 11);
        A_0.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), tempRectangleF3.X, tempRectangleF3.Y, tempRectangleF3.Width, tempRectangleF3.Height);
        A_0.__n6b86b273ff34fce19d6b804e(new Pen(Color.White), tempRectangleF3.X + 1, tempRectangleF3.Y + 1, tempRectangleF3.X + 1, tempRectangleF3.Bottom - 1);
        A_0.__n6b86b273ff34fce19d6b804e(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), tempRectangleF3.X + 1, tempRectangleF3.Bottom, tempRectangleF3.Right - 2, tempRectangleF3.Bottom);
        A_0.__n6b86b273ff34fce19d6b804e(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), tempRectangleF3.Right - 1, tempRectangleF3.Y + 1, tempRectangleF3.Right - 1, tempRectangleF3.Bottom - 1);
        GraphicsPath tempGraphicsPath2 = new GraphicsPath();
        tempGraphicsPath2.AddLine(tempRectangleF3.Right, tempRectangleF3.Y, tempRectangleF3.Right, tempRectangleF3.Bottom);
        tempGraphicsPath2.AddLine(tempRectangleF3.Right - 1, tempRectangleF3.Bottom, tempRectangleF3.Right, tempRectangleF3.Bottom);
        A_0.__n5feceb66ffc86f38d952786c(new Pen(Color.Black), tempGraphicsPath2);
        A_0.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.Black), tempRectangleF3.X + 5, tempRectangleF3.Y + 5, 2f, 2f);
        // Bottom button at the foot of the track, drawn through DrawScrollButton.
        RectangleF tempRectangleF4 = new RectangleF(tempRectangleF2.X, tempRectangleF2.Bottom - 11, num2, 11);
        DrawScrollButton(A_0, tempRectangleF4);
        A_0.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.Black), tempRectangleF4.X + 5, tempRectangleF4.Y + 5, 2f, 2f);
        // A thumb is drawn only when some items are not shown. First index 0, ten items and four
        // rows give lastIndex 3, and 3 < 9 holds.
        if ((A_1.aqfi() != null) && (lastIndex - A_1.aqfj() < A_1.aqfi().Count - 1))
        {
            float num5 = (lastIndex + 1) / A_1.aqfi().Count * (rectangleF.Height - tempRectangleF3.Height - tempRectangleF4.Height);
            float num6 = (A_1.aqfj() + 1) / A_1.aqfi().Count * (rectangleF.Height - tempRectangleF3.Height - tempRectangleF4.Height);
            RectangleF tempRectangleF5 = new RectangleF(tempRectangleF2.X, tempRectangleF2.Y + tempRectangleF3.Height + num6, num2, num5);
            DrawScrollButton(A_0, tempRectangleF5);
        }
    }

    internal static void DrawComboArrow(ImageConverter A_0, ElementItem A_1)
    {
        // Draws a drop-down box: a white field, a square button on the right, and a filled
        // triangle in the button.
        RectangleF rectangleF = A_1.aqer();
        A_0.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.White), rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
        float num = 0;
        // When the box is wider than tall, the button is a square as wide as the height, and the
        // rest becomes the text field with left, top and bottom lines. Otherwise the button takes
        // the whole width and no text is drawn.
        if ((rectangleF.Width > rectangleF.Height))
        {
            num = rectangleF.Height;
            RectangleF tempRectangleF2 = new RectangleF(rectangleF.X, rectangleF.Y, rectangleF.Width - num, rectangleF.Height);
            GraphicsPath path = new GraphicsPath();
            path.AddLine(tempRectangleF2.X, tempRectangleF2.Y, tempRectangleF2.Right, tempRectangleF2.Y);
            path.AddLine(tempRectangleF2.X, tempRectangleF2.Y, tempRectangleF2.X, tempRectangleF2.Bottom);
            path.AddLine(tempRectangleF2.X, tempRectangleF2.Bottom, tempRectangleF2.Right, tempRectangleF2.Bottom);
            A_0.__n5feceb66ffc86f38d952786c(new Pen(Color.Black), path);
            // aqfl() text is drawn only when it is non-null and non-empty, 5 units in from the
            // element's left, anchored Left and Top.
            if ((A_1.aqfl() != null) && (A_1.aqfl() != ""))
            {
                RectangleF tempRectangleF1 = new RectangleF(A_1.aqeo(), A_1.aqep(), A_1.aqek(), A_1.aqem());
                tempRectangleF1.X += 5;
                GraphicsFactory.ojw(A_0, A_1, tempRectangleF1, A_1.aqfl(), A_1.aqfa(), A_1.aqeu(), A_1.aqev(), AnchorMode.Left, AnchorMode.Top);
            }
        } else
        {
            num = rectangleF.Width;
        }
        // Button bevel: Control face, white left highlight, ControlDark inner bottom and right,
        // and black outer right and bottom.
        RectangleF right_Rect = new RectangleF(rectangleF.Right - num, rectangleF.Y, num, rectangleF.Height);
        A_0.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), right_Rect.X, right_Rect.Y, right_Rect.Width, right_Rect.Height);
        A_0.__n6b86b273ff34fce19d6b804e(new Pen(Color.White), right_Rect.X + 1, right_Rect.Y + 1, right_Rect.X + 1, right_Rect.Bottom - 2);
        A_0.__n6b86b273ff34fce19d6b804e(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), right_Rect.X + 1, right_Rect.Bottom - 1, right_Rect.Right - 1, right_Rect.Bottom - 1);
        A_0.__n6b86b273ff34fce19d6b804e(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), right_Rect.Right - 1, right_Rect.Y + 1, right_Rect.Right - 1, right_Rect.Bottom - 2);
        GraphicsPath path2 = new GraphicsPath();
        path2.AddLine(right_Rect.Right, right_Rect.Y, right_Rect.Right, right_Rect.Bottom);
        path2.AddLine(right_Rect.Right, right_Rect.Bottom, right_Rect.X, right_Rect.Bottom);
        A_0.__n5feceb66ffc86f38d952786c(new Pen(Color.Black), path2);
        // The arrow triangle scales with the button. For a 25-unit button it runs from (7,10) to
        // (19,10) and down to (13,16), relative to the button's top-left.
        PointF pointF = new PointF(right_Rect.X + ((7f * right_Rect.Width) / 25), rectangleF.Y + ((10f * right_Rect.Height) / 25));
        float num2 = (6f * num) / 25;
        GraphicsPath path3 = new GraphicsPath();
        path3.AddLine(pointF, new PointF(pointF.X + (2f * num2), pointF.Y));
        path3.AddLine(new PointF(pointF.X + (2f * num2), pointF.Y), new PointF(pointF.X + num2, pointF.Y + num2));
        path3.AddLine(new PointF(pointF.X + num2, pointF.Y + num2), pointF);
        A_0.__n5feceb66ffc86f38d952786c(new SolidBrush(Color.Black), path3);
    }

    /// <summary>  
    /// 旋转坐标
    /// </summary>
    /// <param name="A_0">角度</param>
    /// <param name="A_1">起始坐标</param>
    /// <param name="A_2">偏移坐标</param>
    internal static PointF RotatePoint(float A_0, PointF A_1, PointF A_2)
    {
        // Turns point A_1 about pivot A_2 by A_0 degrees, converting to radians first. With y
        // growing downward a positive angle looks clockwise: (10,0) about (0,0) by 90 gives about
        // (0,10).
        A_0 = ((A_0 * 3.1415927f) / 180);
        float X = ((A_1.X - A_2.X) * ((float) Math.Cos(A_0))) - ((A_1.Y - A_2.Y) * ((float) Math.Sin(A_0))) + A_2.X;
        float Y = ((A_1.X - A_2.X) * ((float) Math.Sin(A_0))) + ((A_1.Y - A_2.Y) * ((float) Math.Cos(A_0))) + A_2.Y;
        return new PointF(X, Y);
    }

    /// <summary>  
    /// 找到最小Y
    /// </summary>
    /// <param name="A_0">起始坐标</param>
    internal static PointF FindTopPoint(PointF[] A_0)
    {
        // Returns the point with the smallest Y and keeps the first one on ties; an empty array
        // returns (0,0).
        PointF point = new PointF();
        for (int i = 0; i < A_0.Length; i++)
        {
            if (i == 0)
            {
                point = A_0[i];
                continue;
            }
            if (A_0[i].Y < point.Y)
            {
                point = A_0[i];
            }
        }
        return point;
    }

    internal static PointF FindMinCorner(PointF[] A_0)
    {
        // Minimum X and minimum Y are found separately, so they can come from different points:
        // (1,5) and (3,2) give (1,2). An empty array gives (0,0).
        float minX = 0;
        float minY = 0;
        for (int i = 0; i < A_0.Length; i++)
        {
            if (i == 0)
            {
                minX = A_0[i].X;
                minY = A_0[i].Y;
                continue;
            }
            if (A_0[i].X < minX)
            {
                minX = A_0[i].X;
            }
            if (A_0[i].Y < minY)
            {
                minY = A_0[i].Y;
            }
        }
        return new PointF(minX, minY);
    }

    internal static PointF FindMaxCorner(PointF[] A_0)
    {
        // Works like FindMinCorner but with maxima: (1,5) and (3,2) give (3,5), and an empty array
        // gives (0,0).
        float num2 = 0;
        float num3 = 0;
        for (int i = 0; i < A_0.Length; i++)
        {
            if (i == 0)
            {
                num2 = A_0[i].X;
                num3 = A_0[i].Y;
                continue;
            }
            if (A_0[i].X > num2)
            {
                num2 = A_0[i].X;
            }
            if (A_0[i].Y > num3)
            {
                num3 = A_0[i].Y;
            }
        }
        return new PointF(num2, num3);
    }

    internal static void DrawArrowLine(ImageConverter A_0, ElementItem A_1)
    {
        // Fills and outlines the box and draws its text with fixed settings, inset 3 units left
        // and right and 1 unit top and bottom. When aqdr holds a point, it then draws an arrow
        // from there to a corner of the box.
        DrawBackgroundAndBorder(A_0, A_1);
        RectangleF layoutArea = A_1.aqer();
        layoutArea.Inflate(-3, -1);
        GraphicsFactory.ojw(A_0, A_1, layoutArea, A_1.aqff(), GradientMode.Horizontal, A_1.aqeu(), Color.Black, AnchorMode.Left, AnchorMode.Center);
        // PointF.Empty is (0,0), so an aqdr exactly at the origin counts as unset and no arrow is
        // drawn.
        if ((A_1.aqdr != PointF.Empty))
        {
            PointF tempPointF1 = new PointF();
            RectangleF tempRectangleF1 = A_1.aqer();
            PointF tempPointF2 = new PointF(tempRectangleF1.X, tempRectangleF1.Y);
            PointF tempPointF3 = new PointF(tempRectangleF1.Right, tempRectangleF1.Y);
            PointF tempPointF4 = new PointF(tempRectangleF1.Right, tempRectangleF1.Bottom);
            Pen tempPen1 = GraphicsFactory.ojw(A_1.aqet());
            // The arrowhead sits on the line's start, which is aqdr, so it points at aqdr rather
            // than at the box.
            tempPen1.StartCap = LineCap.ArrowAnchor;
            // Corner choice: if aqdr lies left of the box, the top-left corner is used; otherwise,
            // if it lies below the box, the bottom-right; in every other case, the top-right.
            if ((tempPointF2.X > A_1.aqdr.X))
            {
                tempPointF1 = tempPointF2;
            } else if ((tempPointF4.Y < A_1.aqdr.Y))
            {
                tempPointF1 = tempPointF4;
            } else
            {
                tempPointF1 = tempPointF3;
            }
            A_0.__n5feceb66ffc86f38d952786c(tempPen1, A_1.aqdr, tempPointF1);
        }
    }

    /// <summary>  
    /// 绘制图像
    /// </summary>
    /// <param name="A_0">渲染对象</param>
    /// <param name="A_1">数据节点</param>
    internal static void DrawImageElement(ImageConverter A_0, ElementItem A_1)
    {
        // Fills the background, loads the image, and crops it by four fractions from aqdq.fqp().
        // It then rotates and flips it when asked, draws it into the element bounds, and outlines
        // it.
        RectangleF rectangle = new RectangleF(A_1.aqeo(), A_1.aqep(), A_1.aqek(), A_1.aqem());
        if (!A_1.aqes().ades())
        {
            Brush tempBrush1 = GraphicsFactory.ojw(A_1.aqes(), rectangle);
            A_0.__n6b86b273ff34fce19d6b804e(tempBrush1, rectangle);
        }
        ImageSource tempImageSource = (ImageSource) A_1.aqdq;
        Image tempImage1 = LoadImageSource(tempImageSource);
        // A missing or unloadable image ends the method here, after the background fill but before
        // any border.
        if ((tempImage1 == null))
        {
            return;
        }
        // Crop fractions: fnm and fnn come off the left and right, and fnk and fnl off the top and
        // bottom, each as a share of the image size.
        double tempDouble1 = A_1.aqdq.fqp().fnm();
        double tempDouble2 = A_1.aqdq.fqp().fnn();
        double tempDouble3 = A_1.aqdq.fqp().fnk();
        double tempDouble4 = A_1.aqdq.fqp().fnl();
        // Source rectangle in image pixels, widened by half a pixel on every side. A 200 by 100
        // image with left 0.1, right 0.2, top 0 and bottom 0.5 gives x=20, y=0, 140 by 50, stored
        // as (19.5, -0.5, 141, 51).
        float num = (float) (tempImage1.Size.Width * tempDouble1);
        float num2 = (float) (tempImage1.Size.Height * tempDouble3);
        float num3 = (float) (tempImage1.Size.Width * (1 - tempDouble1 - tempDouble2));
        float num4 = (float) (tempImage1.Size.Height * (1 - tempDouble3 - tempDouble4));
        RectangleF rectangleF3 = new RectangleF(num - 0.5f, num2 - 0.5f, num3 + 1f, num4 + 1f);
        // Rotation by aqeq happens only when aqdm is true. The half sizes used to move in are
        // truncated to whole numbers, and the ones used to move back are not.
        if ((A_1.aqeq() != 0) && A_1.aqdm)
        {
            int num5 = (int) (A_1.aqek() / 2f);
            int num6 = (int) (A_1.aqem() / 2f);
            A_0.__n4e07408562bedb8b60ce05c1(A_1.aqeo(), A_1.aqep());
            A_0.__n4e07408562bedb8b60ce05c1((float) num5, (float) num6);
            A_0.__n5feceb66ffc86f38d952786c((float) A_1.aqeq());
            A_0.__n4e07408562bedb8b60ce05c1(-A_1.aqek() / 2f, -A_1.aqem() / 2f);
            A_0.__n4e07408562bedb8b60ce05c1(-A_1.aqeo(), -A_1.aqep());
        }
        // With no crop at all, flips are applied to the loaded image itself when aqdm is true, and
        // the whole image is stretched to the bounds. Rotate180FlipX amounts to a vertical flip.
        if ((tempDouble1 + tempDouble2 + tempDouble3 + tempDouble4 == 0))
        {
            if (A_1.aqdm)
            {
                if ((A_1.aqfn()))
                {
                    tempImage1.RotateFlip(RotateFlipType.RotateNoneFlipX);
                }
                if ((A_1.aqfm()))
                {
                    tempImage1.RotateFlip(RotateFlipType.Rotate180FlipX);
                }
            }
            A_0.__n5feceb66ffc86f38d952786c(tempImage1, A_1.aqeo(), A_1.aqep(), A_1.aqek(), A_1.aqem());
        } else if (A_1.aqdm && (A_1.aqfn() || A_1.aqfm()))
        {
            // Cropped and flipped: the crop is copied into a new bitmap of truncated whole-number
            // size, that bitmap is flipped, and the whole bitmap is drawn into the bounds.
            Bitmap tempBitmap1 = new Bitmap((int) rectangleF3.Width, (int) rectangleF3.Height);
            Graphics tempGraphics1 = Graphics.FromImage(tempBitmap1);
            tempGraphics1.DrawImage(tempImage1, new RectangleF(0f, 0f, rectangleF3.Width, rectangleF3.Height), rectangleF3, GraphicsUnit.Pixel);
            if ((A_1.aqfn()))
            {
                tempBitmap1.RotateFlip(RotateFlipType.RotateNoneFlipX);
            }
            if ((A_1.aqfm()))
            {
                tempBitmap1.RotateFlip(RotateFlipType.Rotate180FlipX);
            }
            A_0.__n5feceb66ffc86f38d952786c(tempBitmap1, rectangle, new RectangleF(0f, 0f, rectangleF3.Width, rectangleF3.Height), GraphicsUnit.Pixel);
        } else
        {
            // Cropped without flips: the source rectangle is drawn straight into the bounds in
            // pixel units.
            A_0.__n5feceb66ffc86f38d952786c(tempImage1, rectangle, rectangleF3, GraphicsUnit.Pixel);
        }
        // The loaded image is released here, after every draw that uses it.
        tempImage1.Dispose();
        // The border is drawn with both end styles set to None, and the styles are restored
        // afterwards. The box grows by half the line width, so with width 4 the stroke's inner
        // edge meets the image edge and the stroke reaches 4 outward.
        if ((!(A_1.aqet().ajtf())))
        {
            BorderStyle tempStyle1 = A_1.aqet().ajtm();
            BorderStyle tempStyle2 = A_1.aqet().ajtp();
            A_1.aqet().ajte(BorderStyle.None);
            A_1.aqet().ajtg(BorderStyle.None);
            Pen tempPen1 = GraphicsFactory.ojw(A_1.aqet());
            rectangle.Inflate(A_1.aqet().ajtl() / 2f, A_1.aqet().ajtl() / 2f);
            A_0.__nd4735e3a265e16eee03f5971(tempPen1, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            A_1.aqet().ajte(tempStyle1);
            A_1.aqet().ajtg(tempStyle2);
        }
    }

    internal static void DrawEmbeddedImage(ImageConverter A_0, ElementItem A_1)
    {
        // Draws an image decoded from the BinaryPayload bytes in aqdq, stretched to the bounds,
        // then outlines it as DrawImageElement does. A null or empty array draws no image but
        // still gets the border, and bytes that are not an image make Image.FromStream throw.
        RectangleF rectangle = new RectangleF(A_1.aqeo(), A_1.aqep(), A_1.aqek(), A_1.aqem());
        byte[] tempBytes = ((BinaryPayload) A_1.aqdq).aiwi();
        if ((tempBytes != null))
        {
            Stream tempStream1;
            tempStream1 = new MemoryStream(tempBytes);
            if ((tempStream1.Length != 0))
            {
                Image tempImage1;
                tempImage1 = Image.FromStream(tempStream1);
                A_0.__n5feceb66ffc86f38d952786c(tempImage1, A_1.aqeo(), A_1.aqep(), A_1.aqek(), A_1.aqem());
                if (tempImage1 != null)
                {
                    tempImage1.Dispose();
                }
            }
            // The stream is closed only after the image has been drawn and disposed, since GDI+
            // reads from the source stream while the image is alive.
            tempStream1.Close();
        }
        if ((!(A_1.aqet().ajtf())))
        {
            BorderStyle tempStyle1 = A_1.aqet().ajtm();
            BorderStyle tempStyle2 = A_1.aqet().ajtp();
            A_1.aqet().ajte(BorderStyle.None);
            A_1.aqet().ajtg(BorderStyle.None);
            Pen tempPen1 = GraphicsFactory.ojw(A_1.aqet());
            rectangle.Inflate(A_1.aqet().ajtl() / 2f, A_1.aqet().ajtl() / 2f);
            A_0.__nd4735e3a265e16eee03f5971(tempPen1, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            A_1.aqet().ajte(tempStyle1);
            A_1.aqet().ajtg(tempStyle2);
        }
    }

    /// <summary>  
    /// 获取Image对象
    /// </summary>
    /// <param name="A_0">Image数据节点</param>
    internal static Image LoadImageSource(ImageSource A_0)
    {
        // A null source gives null.
        if ((A_0 == null))
        {
            return null;
        }
        // Bytes held by nqn() take priority over any path, and empty bytes give null. The stream
        // is not closed here because GDI+ needs it for as long as the returned image lives.
        if ((A_0.nqn() != null))
        {
            Stream tempStream1 = new MemoryStream(A_0.nqn());
            if ((tempStream1.Length == 0))
            {
                return null;
            }
            return Image.FromStream(tempStream1);
        }
        // Without bytes, a false nqe() means there is nothing to load.
        if (!(A_0.nqe()))
        {
            return null;
        }
        string tempString1 = A_0.nqo();
        if ((tempString1.IndexOf("http://") >= 0))
        {
            Image tempImage1 = null;
            try
            {
                Stream tempStream2 = (new WebClient()).OpenRead(tempString1);
                if ((tempStream2 != null))
                {
                    tempImage1 = Image.FromStream(tempStream2);
                }
            } catch
            {
                return null;
            }
            return tempImage1;
        }
        // A missing file gives null. An existing one is opened with Image.FromFile, which keeps
        // the file locked until the image is disposed.
        if (!(File.Exists(tempString1)))
        {
            return null;
        }
        return Image.FromFile(tempString1);
    }

    internal static bool HasTransparentPixels(ImageSource A_0)
    {
        // Reports whether a scanned pixel has alpha below 255. A source that yields null or a
        // non-Bitmap image, such as a metafile, gives false. The source is loaded once for the
        // type test and again for the scan.
        if (!(LoadImageSource(A_0) is Bitmap))
        {
            return false;
        }
        Bitmap tempBitmap1 = (Bitmap) LoadImageSource(A_0);
        for (int i = 1; i < tempBitmap1.Width; i++)
        {
            for (int j = 1; j < tempBitmap1.Height; j++)
            {
                Color tempColor1 = tempBitmap1.GetPixel(i, j);
                // Fully opaque pixels are skipped, and the first pixel with alpha under 255, say
                // 128, returns true at once.
                if ((tempColor1.A < 0) || (tempColor1.A >= 255))
                {
                    continue;
                }
                return true;
            }
        }
        return false;
    }

    private static RectangleF FitInscribedRectangle(RectangleF A_0)
    {
        // Returns the rectangle inside the ellipse that fills A_0. Each axis takes its edges from
        // the square inscribed in a circle of half that axis's length. For 100 by 40 at (0,0),
        // radius 20 gives Y 5.86 and height 28.28, and radius 50 gives X 14.64 and width 70.71, so
        // the result is centred at (50,20).
        float num = 0;
        float num2 = 0;
        bool isWide = true;
        if (A_0.Width <= A_0.Height)
        {
            isWide = false;
            num = A_0.Width / 2;
            num2 = A_0.Height / 2;
        } else
        {
            isWide = true;
            num = A_0.Height / 2;
            num2 = A_0.Width / 2;
        }
        RectangleF figureRectangle1 = GetInscribedSquare(num, A_0.Location);
        RectangleF tempRectangleF1 = GetInscribedSquare(num2, A_0.Location);
        PointF tempPointF1 = new PointF();
        SizeF tempSizeF1 = new SizeF();
        if (isWide)
        {
            tempPointF1.X = tempRectangleF1.Left;
            tempPointF1.Y = figureRectangle1.Top;
            tempSizeF1.Width = tempRectangleF1.Width;
            tempSizeF1.Height = figureRectangle1.Height;
        } else
        {
            tempPointF1.X = figureRectangle1.Left;
            tempPointF1.Y = tempRectangleF1.Top;
            tempSizeF1.Width = figureRectangle1.Width;
            tempSizeF1.Height = tempRectangleF1.Height;
        }
        return new RectangleF(tempPointF1, tempSizeF1);
    }

    private static RectangleF GetInscribedSquare(float A_0, PointF A_1)
    {
        // Square inscribed in a circle of radius A_0 whose bounding box starts at A_1. The centre
        // is A_1 plus the radius, the π/4 angle puts the corners on the circle, and the side is
        // 2r·cos 45°, about 1.414r. Radius 20 at (0,0) gives (5.86, 5.86, 28.28, 28.28).
        float num6 = 0;
        float num2 = A_1.X + A_0;
        float num3 = A_1.Y + A_0;
        double tempDouble1 = 0.78539816339744828;
        float num4 = (float) ((num2) - A_0 * Math.Cos(tempDouble1));
        float num5 = (float) ((num3) - A_0 * Math.Sin(tempDouble1));
        num6 = (float) ((2f * A_0) * Math.Cos(tempDouble1));
        return new RectangleF(num4, num5, num6, num6);
    }

    private static void DrawBackgroundAndBorder(ImageConverter A_0, ElementItem A_1)
    {
        // Fills the bounds when ades() is false, with the brush built over a rectangle path of the
        // bounds.
        if (!A_1.aqes().ades())
        {
            GraphicsPath tempGraphicsPath1 = new GraphicsPath();
            tempGraphicsPath1.AddRectangle(A_1.aqer());
            Brush tempBrush1 = GraphicsFactory.ojw(A_1.aqes(), tempGraphicsPath1);
            A_0.__n6b86b273ff34fce19d6b804e(tempBrush1, A_1.aqer());
        }
        // No outline when ajtf() is true.
        if (A_1.aqet().ajtf())
        {
            return;
        }
        // End styles are saved, set to None while the pen is built, then put back. The border pen
        // therefore carries no end decorations, while the element keeps its own styles for later
        // calls such as the connector trims.
        BorderStyle tempStyle1 = A_1.aqet().ajtm();
        BorderStyle tempStyle2 = A_1.aqet().ajtp();
        A_1.aqet().ajte(BorderStyle.None);
        A_1.aqet().ajtg(BorderStyle.None);
        Pen pen1 = GraphicsFactory.ojw(A_1.aqet());
        // Lines of width 1 or less take their position from aqfo(), and thicker ones from aqeo and
        // aqep; the size is aqek by aqem either way.
        if (A_1.aqet().ajtl() <= 1)
        {
            A_0.__nd4735e3a265e16eee03f5971(pen1, A_1.aqfo().X, A_1.aqfo().Y, A_1.aqek(), A_1.aqem());
        } else
        {
            A_0.__nd4735e3a265e16eee03f5971(pen1, A_1.aqeo(), A_1.aqep(), A_1.aqek(), A_1.aqem());
        }
        A_1.aqet().ajte(tempStyle1);
        A_1.aqet().ajtg(tempStyle2);
    }

    private static void DrawScrollButton(ImageConverter A_0, RectangleF A_1)
    {
        // Draws one bevelled scroll button in A_1: Control face, white left highlight, ControlDark
        // inner bottom and right, and a black outer right and bottom edge. The last segment lies
        // one unit below A_1.Bottom, so the button reaches just past its rectangle.
        A_0.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), A_1.X, A_1.Y, A_1.Width, A_1.Height);
        A_0.__n6b86b273ff34fce19d6b804e(new Pen(Color.White), A_1.X + 1, A_1.Y + 1, A_1.X + 1, A_1.Bottom - 1);
        A_0.__n6b86b273ff34fce19d6b804e(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), A_1.X + 1, A_1.Bottom, A_1.Right - 2, A_1.Bottom);
        A_0.__n6b86b273ff34fce19d6b804e(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), A_1.Right - 1, A_1.Y + 1, A_1.Right - 1, A_1.Bottom - 1);
        GraphicsPath path = new GraphicsPath();
        path.AddLine(A_1.Right, A_1.Y, A_1.Right, A_1.Bottom);
        path.AddLine(A_1.Right - 1, A_1.Bottom, A_1.Right, A_1.Bottom);
        path.AddLine(A_1.Right - 1, A_1.Bottom, A_1.Right - 1, A_1.Bottom + 1);
        path.AddLine(A_1.X, A_1.Bottom + 1, A_1.Right - 1, A_1.Bottom + 1);
        A_0.__n5feceb66ffc86f38d952786c(new Pen(Color.Black), path);
    }

    internal static void RenderElement01(ImageConverter A_0, ElementItem A_1)
    {
        spr6162 tempSpr61623;
        // Every RenderElement method follows one pattern. It builds a shape object from the
        // converter, the element's aqeo and aqep values and the element itself, then calls hbv on
        // it; only the shape type differs.
        tempSpr61623 = new spr6162(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr61623.hbv();
    }

    internal static void RenderElement02(ImageConverter A_0, ElementItem A_1)
    {
        spr4707 tempSpr47073;
        tempSpr47073 = new spr4707(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr47073.hbv();
    }

    internal static void RenderElement03(ImageConverter A_0, ElementItem A_1)
    {
        spr5118 tempSpr51183;
        // Nothing from the shape object is returned or kept by the wrapper.
        tempSpr51183 = new spr5118(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr51183.hbv();
    }

    internal static void RenderElement04(ImageConverter A_0, ElementItem A_1)
    {
        spr1771 tempSpr17713;
        tempSpr17713 = new spr1771(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr17713.hbv();
    }

    internal static void RenderElement05(ImageConverter A_0, ElementItem A_1)
    {
        spr6183 tempSpr61833;
        tempSpr61833 = new spr6183(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr61833.hbv();
    }

    internal static void RenderElement06(ImageConverter A_0, ElementItem A_1)
    {
        spr5370 tempSpr53703;
        tempSpr53703 = new spr5370(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr53703.hbv();
    }

    internal static void RenderElement07(ImageConverter A_0, ElementItem A_1)
    {
        spr430 tempSpr4303;
        tempSpr4303 = new spr430(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        // The X and Y values are read from the element at call time and passed alongside the
        // element.
        tempSpr4303.hbv();
    }

    internal static void RenderElement08(ImageConverter A_0, ElementItem A_1)
    {
        spr3574 tempSpr35743;
        tempSpr35743 = new spr3574(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr35743.hbv();
    }

    internal static void RenderElement09(ImageConverter A_0, ElementItem A_1)
    {
        spr362 tempSpr3623;
        tempSpr3623 = new spr362(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr3623.hbv();
    }

    internal static void RenderElement10(ImageConverter A_0, ElementItem A_1)
    {
        spr5959 tempSpr59593;
        tempSpr59593 = new spr5959(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr59593.hbv();
    }

    internal static void RenderElement11(ImageConverter A_0, ElementItem A_1)
    {
        spr39 tempSpr393;
        tempSpr393 = new spr39(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr393.hbv();
    }

    internal static void RenderElement12(ImageConverter A_0, ElementItem A_1)
    {
        spr1514 tempSpr15143;
        tempSpr15143 = new spr1514(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr15143.hbv();
    }

    internal static void RenderElement13(ImageConverter A_0, ElementItem A_1)
    {
        spr3967 tempSpr39673;
        tempSpr39673 = new spr3967(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr39673.hbv();
    }

    internal static void RenderElement14(ImageConverter A_0, ElementItem A_1)
    {
        spr6113 tempSpr61133;
        tempSpr61133 = new spr6113(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr61133.hbv();
    }

    internal static void RenderElement15(ImageConverter A_0, ElementItem A_1)
    {
        spr5535 tempSpr55353;
        tempSpr55353 = new spr5535(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr55353.hbv();
    }

    internal static void RenderElement16(ImageConverter A_0, ElementItem A_1)
    {
        spr4925 tempSpr49253;
        tempSpr49253 = new spr4925(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr49253.hbv();
    }

    internal static void RenderElement17(ImageConverter A_0, ElementItem A_1)
    {
        spr4394 tempSpr43943;
        tempSpr43943 = new spr4394(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr43943.hbv();
    }

    internal static void RenderElement18(ImageConverter A_0, ElementItem A_1)
    {
        spr5969 tempSpr59693;
        tempSpr59693 = new spr5969(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr59693.hbv();
    }

    internal static void RenderElement19(ImageConverter A_0, ElementItem A_1)
    {
        spr1136 tempSpr11363;
        tempSpr11363 = new spr1136(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr11363.hbv();
    }

    internal static void DrawLineOrElement(ImageConverter A_0, ElementItem A_1)
    {
        spr3965 tempSpr39653;
        // The shape object is built before the width check. For lines wider than 1 only
        // DrawConnectorLine draws, and it draws nothing when ajtf() is true; widths of 1 or less
        // go to hbv.
        tempSpr39653 = new spr3965(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        if ((A_1.aqet().ajtl() > 1))
        {
            DrawConnectorLine(A_0, A_1);
            return;
        }
        tempSpr39653.hbv();
    }

    internal static void RenderElement20(ImageConverter A_0, ElementItem A_1)
    {
        spr737 tempSpr7373;
        tempSpr7373 = new spr737(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr7373.hbv();
    }

    internal static void RenderElement21(ImageConverter A_0, ElementItem A_1)
    {
        spr3785 tempSpr37853;
        tempSpr37853 = new spr3785(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr37853.hbv();
    }

    internal static void RenderElement22(ImageConverter A_0, ElementItem A_1)
    {
        spr2414 tempSpr24143;
        tempSpr24143 = new spr2414(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr24143.hbv();
    }

    internal static void RenderElement23(ImageConverter A_0, ElementItem A_1)
    {
        spr6260 tempSpr62603;
        tempSpr62603 = new spr6260(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr62603.hbv();
    }

    internal static void RenderElement24(ImageConverter A_0, ElementItem A_1)
    {
        spr177 tempSpr1773;
        tempSpr1773 = new spr177(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr1773.hbv();
    }

    internal static void RenderElement25(ImageConverter A_0, ElementItem A_1)
    {
        spr6655 tempSpr66553;
        tempSpr66553 = new spr6655(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr66553.hbv();
    }

    internal static void RenderElement26(ImageConverter A_0, ElementItem A_1)
    {
        spr3595 tempSpr35953;
        tempSpr35953 = new spr3595(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr35953.hbv();
    }

    internal static void RenderElement27(ImageConverter A_0, ElementItem A_1)
    {
        spr4030 tempSpr40303;
        tempSpr40303 = new spr4030(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr40303.hbv();
    }

    internal static void RenderElement28(ImageConverter A_0, ElementItem A_1)
    {
        spr4360 tempSpr43603;
        tempSpr43603 = new spr4360(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr43603.hbv();
    }

    internal static void RenderElement29(ImageConverter A_0, ElementItem A_1)
    {
        spr3069 tempSpr30693;
        tempSpr30693 = new spr3069(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr30693.hbv();
    }

    internal static void RenderElement30(ImageConverter A_0, ElementItem A_1)
    {
        CrossRectangleShape tempCrossRectangleShape;
        // Same pattern, with CrossRectangleShape as the shape type.
        tempCrossRectangleShape = new CrossRectangleShape(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempCrossRectangleShape.hbv();
    }

    internal static void RenderElement31(ImageConverter A_0, ElementItem A_1)
    {
        spr1702 tempSpr17023;
        tempSpr17023 = new spr1702(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr17023.hbv();
    }

    internal static void RenderElement32(ImageConverter A_0, ElementItem A_1)
    {
        spr6055 tempSpr60553;
        tempSpr60553 = new spr6055(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr60553.hbv();
    }

    internal static void RenderElement33(ImageConverter A_0, ElementItem A_1)
    {
        spr2386 tempSpr23863;
        tempSpr23863 = new spr2386(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr23863.hbv();
    }

    internal static void RenderElement34(ImageConverter A_0, ElementItem A_1)
    {
        spr5514 tempSpr55143;
        tempSpr55143 = new spr5514(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr55143.hbv();
    }

    internal static void RenderElement35(ImageConverter A_0, ElementItem A_1)
    {
        spr977 tempSpr9773;
        tempSpr9773 = new spr977(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr9773.hbv();
    }

    internal static void RenderElement36(ImageConverter A_0, ElementItem A_1)
    {
        spr439 tempSpr4393;
        tempSpr4393 = new spr439(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr4393.hbv();
    }

    internal static void RenderElement37(ImageConverter A_0, ElementItem A_1)
    {
        spr3727 tempSpr37273;
        tempSpr37273 = new spr3727(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr37273.hbv();
    }

    internal static void RenderElement38(ImageConverter A_0, ElementItem A_1)
    {
        spr4953 tempSpr49533;
        tempSpr49533 = new spr4953(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr49533.hbv();
    }

    internal static void RenderElement39(ImageConverter A_0, ElementItem A_1)
    {
        spr6426 tempSpr64263;
        tempSpr64263 = new spr6426(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr64263.hbv();
    }

    internal static void RenderElement40(ImageConverter A_0, ElementItem A_1)
    {
        spr4274 tempSpr42743;
        tempSpr42743 = new spr4274(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr42743.hbv();
    }

    internal static void RenderElement41(ImageConverter A_0, ElementItem A_1)
    {
        spr150 tempSpr1503;
        tempSpr1503 = new spr150(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr1503.hbv();
    }

    internal static void RenderElement42(ImageConverter A_0, ElementItem A_1)
    {
        spr5669 tempSpr56693;
        tempSpr56693 = new spr5669(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr56693.hbv();
    }

    internal static void RenderElement43(ImageConverter A_0, ElementItem A_1)
    {
        spr6140 tempSpr61403;
        tempSpr61403 = new spr6140(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr61403.hbv();
    }

    internal static void RenderElement44(ImageConverter A_0, ElementItem A_1)
    {
        spr552 tempSpr5523;
        tempSpr5523 = new spr552(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr5523.hbv();
    }

    internal static void RenderElement45(ImageConverter A_0, ElementItem A_1)
    {
        spr3708 tempSpr37083;
        tempSpr37083 = new spr3708(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr37083.hbv();
    }

    internal static void RenderElement46(ImageConverter A_0, ElementItem A_1)
    {
        spr6530 tempSpr65303;
        tempSpr65303 = new spr6530(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr65303.hbv();
    }

    internal static void RenderElement47(ImageConverter A_0, ElementItem A_1)
    {
        spr2929 tempSpr29293;
        tempSpr29293 = new spr2929(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr29293.hbv();
    }

    internal static void RenderElement48(ImageConverter A_0, ElementItem A_1)
    {
        spr4047 tempSpr40473;
        tempSpr40473 = new spr4047(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr40473.hbv();
    }

    internal static void RenderElement49(ImageConverter A_0, ElementItem A_1)
    {
        spr4596 tempSpr45963;
        tempSpr45963 = new spr4596(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr45963.hbv();
    }

    internal static void RenderElement50(ImageConverter A_0, ElementItem A_1)
    {
        spr506 tempSpr5063;
        tempSpr5063 = new spr506(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr5063.hbv();
    }

    internal static void RenderElement51(ImageConverter A_0, ElementItem A_1)
    {
        spr1569 tempSpr15693;
        tempSpr15693 = new spr1569(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr15693.hbv();
    }

    internal static void RenderElement52(ImageConverter A_0, ElementItem A_1)
    {
        spr5912 tempSpr59123;
        tempSpr59123 = new spr5912(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr59123.hbv();
    }

    internal static void RenderElement53(ImageConverter A_0, ElementItem A_1)
    {
        spr247 tempSpr2473;
        tempSpr2473 = new spr247(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr2473.hbv();
    }

    internal static void RenderElement54(ImageConverter A_0, ElementItem A_1)
    {
        spr701 tempSpr7013;
        tempSpr7013 = new spr701(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr7013.hbv();
    }

    internal static void RenderElement55(ImageConverter A_0, ElementItem A_1)
    {
        spr6282 tempSpr62823;
        tempSpr62823 = new spr6282(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr62823.hbv();
    }

    internal static void RenderElement56(ImageConverter A_0, ElementItem A_1)
    {
        spr4513 tempSpr45133;
        tempSpr45133 = new spr4513(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr45133.hbv();
    }

    internal static void RenderElement57(ImageConverter A_0, ElementItem A_1)
    {
        spr4416 tempSpr44163;
        tempSpr44163 = new spr4416(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr44163.hbv();
    }

    internal static void RenderElement58(ImageConverter A_0, ElementItem A_1)
    {
        belsarel91 tempBelsarel913;
        // belsarel91 takes the same constructor arguments and the same hbv call as the spr types.
        tempBelsarel913 = new belsarel91(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempBelsarel913.hbv();
    }

    internal static void RenderElement59(ImageConverter A_0, ElementItem A_1)
    {
        spr4993 tempSpr49933;
        tempSpr49933 = new spr4993(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr49933.hbv();
    }

    internal static void RenderElement60(ImageConverter A_0, ElementItem A_1)
    {
        spr424 tempSpr4243;
        tempSpr4243 = new spr424(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr4243.hbv();
    }

    internal static void RenderElement61(ImageConverter A_0, ElementItem A_1)
    {
        spr2217 tempSpr22173;
        tempSpr22173 = new spr2217(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr22173.hbv();
    }

    internal static void RenderElement62(ImageConverter A_0, ElementItem A_1)
    {
        spr2935 tempSpr29353;
        tempSpr29353 = new spr2935(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr29353.hbv();
    }

    internal static void RenderElement63(ImageConverter A_0, ElementItem A_1)
    {
        spr356 tempSpr3563;
        tempSpr3563 = new spr356(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr3563.hbv();
    }

    internal static void RenderElement64(ImageConverter A_0, ElementItem A_1)
    {
        spr3543 tempSpr35433;
        tempSpr35433 = new spr3543(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr35433.hbv();
    }

    internal static void RenderElement65(ImageConverter A_0, ElementItem A_1)
    {
        spr6010 tempSpr60103;
        tempSpr60103 = new spr6010(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr60103.hbv();
    }

    internal static void RenderElement66(ImageConverter A_0, ElementItem A_1)
    {
        spr5973 tempSpr59733;
        tempSpr59733 = new spr5973(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr59733.hbv();
    }

    internal static void RenderElement67(ImageConverter A_0, ElementItem A_1)
    {
        spr668 tempSpr6683;
        tempSpr6683 = new spr668(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr6683.hbv();
    }

    internal static void RenderElement68(ImageConverter A_0, ElementItem A_1)
    {
        spr4050 tempSpr40503;
        tempSpr40503 = new spr4050(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr40503.hbv();
    }

    internal static void RenderElement69(ImageConverter A_0, ElementItem A_1)
    {
        spr3765 tempSpr37653;
        tempSpr37653 = new spr3765(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr37653.hbv();
    }

    internal static void RenderElement70(ImageConverter A_0, ElementItem A_1)
    {
        spr3361 tempSpr33613;
        tempSpr33613 = new spr3361(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr33613.hbv();
    }

    internal static void RenderElement71(ImageConverter A_0, ElementItem A_1)
    {
        spr2417 tempSpr24173;
        tempSpr24173 = new spr2417(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr24173.hbv();
    }

    internal static void RenderElement72(ImageConverter A_0, ElementItem A_1)
    {
        spr4613 tempSpr46133;
        tempSpr46133 = new spr4613(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr46133.hbv();
    }

    internal static void RenderElement73(ImageConverter A_0, ElementItem A_1)
    {
        spr2460 tempSpr24603;
        tempSpr24603 = new spr2460(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr24603.hbv();
    }

    internal static void RenderElement74(ImageConverter A_0, ElementItem A_1)
    {
        spr2623 tempSpr26233;
        tempSpr26233 = new spr2623(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr26233.hbv();
    }

    internal static void RenderElement75(ImageConverter A_0, ElementItem A_1)
    {
        spr3889 tempSpr38893;
        tempSpr38893 = new spr3889(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr38893.hbv();
    }

    internal static void RenderElement76(ImageConverter A_0, ElementItem A_1)
    {
        spr5580 tempSpr55803;
        tempSpr55803 = new spr5580(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr55803.hbv();
    }

    internal static void RenderElement77(ImageConverter A_0, ElementItem A_1)
    {
        spr2091 tempSpr20913;
        tempSpr20913 = new spr2091(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr20913.hbv();
    }

    internal static void RenderElement78(ImageConverter A_0, ElementItem A_1)
    {
        spr5477 tempSpr54773;
        tempSpr54773 = new spr5477(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr54773.hbv();
    }

    internal static void RenderElement79(ImageConverter A_0, ElementItem A_1)
    {
        spr1151 tempSpr11513;
        tempSpr11513 = new spr1151(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr11513.hbv();
    }

    internal static void RenderElement80(ImageConverter A_0, ElementItem A_1)
    {
        spr4893 tempSpr48933;
        tempSpr48933 = new spr4893(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr48933.hbv();
    }

    internal static void RenderElement81(ImageConverter A_0, ElementItem A_1)
    {
        spr4422 tempSpr44223;
        tempSpr44223 = new spr4422(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr44223.hbv();
    }

    internal static void RenderElement82(ImageConverter A_0, ElementItem A_1)
    {
        spr6478 tempSpr64783;
        tempSpr64783 = new spr6478(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr64783.hbv();
    }

    internal static void RenderElement83(ImageConverter A_0, ElementItem A_1)
    {
        spr5771 tempSpr57713;
        tempSpr57713 = new spr5771(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr57713.hbv();
    }

    internal static void RenderElement84(ImageConverter A_0, ElementItem A_1)
    {
        spr6476 tempSpr64763;
        tempSpr64763 = new spr6476(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr64763.hbv();
    }

    internal static void RenderElement85(ImageConverter A_0, ElementItem A_1)
    {
        spr2019 tempSpr20193;
        tempSpr20193 = new spr2019(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr20193.hbv();
    }

    internal static void RenderElement86(ImageConverter A_0, ElementItem A_1)
    {
        spr1594 tempSpr15943;
        tempSpr15943 = new spr1594(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr15943.hbv();
    }

    internal static void RenderElement87(ImageConverter A_0, ElementItem A_1)
    {
        spr5888 tempSpr58883;
        tempSpr58883 = new spr5888(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr58883.hbv();
    }

    internal static void RenderElement88(ImageConverter A_0, ElementItem A_1)
    {
        spr4685 tempSpr46853;
        tempSpr46853 = new spr4685(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr46853.hbv();
    }

    internal static void RenderElement89(ImageConverter A_0, ElementItem A_1)
    {
        spr5201 tempSpr52013;
        tempSpr52013 = new spr5201(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr52013.hbv();
    }

    internal static void RenderElement90(ImageConverter A_0, ElementItem A_1)
    {
        spr4419 tempSpr44193;
        tempSpr44193 = new spr4419(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr44193.hbv();
    }

    internal static void RenderElement91(ImageConverter A_0, ElementItem A_1)
    {
        spr5707 tempSpr57073;
        tempSpr57073 = new spr5707(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr57073.hbv();
    }

    internal static void RenderElement92(ImageConverter A_0, ElementItem A_1)
    {
        spr2899 tempSpr28993;
        tempSpr28993 = new spr2899(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr28993.hbv();
    }

    internal static void RenderElement93(ImageConverter A_0, ElementItem A_1)
    {
        spr3230 tempSpr32303;
        tempSpr32303 = new spr3230(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr32303.hbv();
    }

    internal static void RenderElement94(ImageConverter A_0, ElementItem A_1)
    {
        spr528 tempSpr5283;
        tempSpr5283 = new spr528(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr5283.hbv();
    }

    internal static void RenderElement95(ImageConverter A_0, ElementItem A_1)
    {
        spr6687 tempSpr66873;
        tempSpr66873 = new spr6687(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr66873.hbv();
    }

    internal static void RenderElement96(ImageConverter A_0, ElementItem A_1)
    {
        spr3602 tempSpr36023;
        tempSpr36023 = new spr3602(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr36023.hbv();
    }

    internal static void RenderElement97(ImageConverter A_0, ElementItem A_1)
    {
        spr806 tempSpr8063;
        tempSpr8063 = new spr806(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr8063.hbv();
    }

    internal static void RenderElement98(ImageConverter A_0, ElementItem A_1)
    {
        spr3270 tempSpr32703;
        tempSpr32703 = new spr3270(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr32703.hbv();
    }

    internal static void RenderElement99(ImageConverter A_0, ElementItem A_1)
    {
        spr1946 tempSpr19463;
        tempSpr19463 = new spr1946(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr19463.hbv();
    }

    internal static void RenderElement100(ImageConverter A_0, ElementItem A_1)
    {
        spr1775 tempSpr17753;
        tempSpr17753 = new spr1775(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr17753.hbv();
    }

    internal static void RenderElement101(ImageConverter A_0, ElementItem A_1)
    {
        spr6136 tempSpr61363;
        tempSpr61363 = new spr6136(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr61363.hbv();
    }

    internal static void RenderElement102(ImageConverter A_0, ElementItem A_1)
    {
        spr170 tempSpr1703;
        // spr170 is also used by RenderElement147, so both methods draw the same way for the same
        // element.
        tempSpr1703 = new spr170(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr1703.hbv();
    }

    internal static void RenderElement103(ImageConverter A_0, ElementItem A_1)
    {
        spr2036 tempSpr20363;
        tempSpr20363 = new spr2036(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr20363.hbv();
    }

    internal static void RenderElement104(ImageConverter A_0, ElementItem A_1)
    {
        spr4309 tempSpr43093;
        tempSpr43093 = new spr4309(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr43093.hbv();
    }

    internal static void RenderElement105(ImageConverter A_0, ElementItem A_1)
    {
        spr3719 tempSpr37193;
        tempSpr37193 = new spr3719(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr37193.hbv();
    }

    internal static void RenderElement106(ImageConverter A_0, ElementItem A_1)
    {
        spr5682 tempSpr56823;
        tempSpr56823 = new spr5682(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr56823.hbv();
    }

    internal static void RenderElement107(ImageConverter A_0, ElementItem A_1)
    {
        spr1398 tempSpr13983;
        tempSpr13983 = new spr1398(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr13983.hbv();
    }

    internal static void RenderElement108(ImageConverter A_0, ElementItem A_1)
    {
        spr4518 tempSpr45183;
        tempSpr45183 = new spr4518(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr45183.hbv();
    }

    internal static void RenderElement109(ImageConverter A_0, ElementItem A_1)
    {
        spr5584 tempSpr55843;
        tempSpr55843 = new spr5584(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr55843.hbv();
    }

    internal static void RenderElement110(ImageConverter A_0, ElementItem A_1)
    {
        spr5968 tempSpr59683;
        tempSpr59683 = new spr5968(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr59683.hbv();
    }

    internal static void RenderElement111(ImageConverter A_0, ElementItem A_1)
    {
        spr1693 tempSpr16933;
        tempSpr16933 = new spr1693(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr16933.hbv();
    }

    internal static void RenderElement112(ImageConverter A_0, ElementItem A_1)
    {
        spr3434 tempSpr34343;
        tempSpr34343 = new spr3434(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr34343.hbv();
    }

    internal static void RenderElement113(ImageConverter A_0, ElementItem A_1)
    {
        spr2789 tempSpr27893;
        tempSpr27893 = new spr2789(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr27893.hbv();
    }

    internal static void RenderElement114(ImageConverter A_0, ElementItem A_1)
    {
        spr1745 tempSpr17453;
        tempSpr17453 = new spr1745(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr17453.hbv();
    }

    internal static void RenderElement115(ImageConverter A_0, ElementItem A_1)
    {
        spr13 tempSpr133;
        tempSpr133 = new spr13(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr133.hbv();
    }

    internal static void RenderElement116(ImageConverter A_0, ElementItem A_1)
    {
        spr2946 tempSpr29463;
        tempSpr29463 = new spr2946(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr29463.hbv();
    }

    internal static void RenderElement117(ImageConverter A_0, ElementItem A_1)
    {
        spr4908 tempSpr49083;
        tempSpr49083 = new spr4908(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr49083.hbv();
    }

    internal static void RenderElement118(ImageConverter A_0, ElementItem A_1)
    {
        spr5020 tempSpr50203;
        tempSpr50203 = new spr5020(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr50203.hbv();
    }

    internal static void RenderElement119(ImageConverter A_0, ElementItem A_1)
    {
        spr288 tempSpr2883;
        tempSpr2883 = new spr288(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr2883.hbv();
    }

    internal static void RenderElement120(ImageConverter A_0, ElementItem A_1)
    {
        spr4307 tempSpr43073;
        tempSpr43073 = new spr4307(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr43073.hbv();
    }

    internal static void RenderElement121(ImageConverter A_0, ElementItem A_1)
    {
        spr4152 tempSpr41523;
        tempSpr41523 = new spr4152(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr41523.hbv();
    }

    internal static void RenderElement122(ImageConverter A_0, ElementItem A_1)
    {
        spr278 tempSpr2783;
        tempSpr2783 = new spr278(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr2783.hbv();
    }

    internal static void RenderElement123(ImageConverter A_0, ElementItem A_1)
    {
        spr4694 tempSpr46943;
        tempSpr46943 = new spr4694(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr46943.hbv();
    }

    internal static void RenderElement124(ImageConverter A_0, ElementItem A_1)
    {
        spr5054 tempSpr50543;
        tempSpr50543 = new spr5054(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr50543.hbv();
    }

    internal static void RenderElement125(ImageConverter A_0, ElementItem A_1)
    {
        spr4673 tempSpr46733;
        tempSpr46733 = new spr4673(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr46733.hbv();
    }

    internal static void RenderElement126(ImageConverter A_0, ElementItem A_1)
    {
        spr6032 tempSpr60323;
        tempSpr60323 = new spr6032(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr60323.hbv();
    }

    internal static void RenderElement127(ImageConverter A_0, ElementItem A_1)
    {
        spr4200 tempSpr42003;
        tempSpr42003 = new spr4200(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr42003.hbv();
    }

    internal static void RenderElement128(ImageConverter A_0, ElementItem A_1)
    {
        spr1099 tempSpr10993;
        tempSpr10993 = new spr1099(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr10993.hbv();
    }

    internal static void RenderElement129(ImageConverter A_0, ElementItem A_1)
    {
        spr2697 tempSpr26973;
        tempSpr26973 = new spr2697(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr26973.hbv();
    }

    internal static void RenderElement130(ImageConverter A_0, ElementItem A_1)
    {
        belsarel49 tempBelsarel493;
        // belsarel49 follows the same constructor and hbv pattern.
        tempBelsarel493 = new belsarel49(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempBelsarel493.hbv();
    }

    internal static void RenderElement131(ImageConverter A_0, ElementItem A_1)
    {
        spr5255 tempSpr52553;
        tempSpr52553 = new spr5255(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr52553.hbv();
    }

    internal static void RenderElement132(ImageConverter A_0, ElementItem A_1)
    {
        spr2881 tempSpr28813;
        tempSpr28813 = new spr2881(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr28813.hbv();
    }

    internal static void RenderElement133(ImageConverter A_0, ElementItem A_1)
    {
        spr4641 tempSpr46413;
        tempSpr46413 = new spr4641(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr46413.hbv();
    }

    internal static void RenderElement134(ImageConverter A_0, ElementItem A_1)
    {
        spr6518 tempSpr65183;
        tempSpr65183 = new spr6518(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr65183.hbv();
    }

    internal static void RenderElement135(ImageConverter A_0, ElementItem A_1)
    {
        spr6014 tempSpr60143;
        tempSpr60143 = new spr6014(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr60143.hbv();
    }

    internal static void RenderElement136(ImageConverter A_0, ElementItem A_1)
    {
        spr3282 tempSpr32823;
        tempSpr32823 = new spr3282(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr32823.hbv();
    }

    internal static void RenderElement137(ImageConverter A_0, ElementItem A_1)
    {
        spr5967 tempSpr59673;
        tempSpr59673 = new spr5967(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr59673.hbv();
    }

    internal static void RenderElement138(ImageConverter A_0, ElementItem A_1)
    {
        spr3063 tempSpr30633;
        tempSpr30633 = new spr3063(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr30633.hbv();
    }

    internal static void RenderElement139(ImageConverter A_0, ElementItem A_1)
    {
        spr4408 tempSpr44083;
        tempSpr44083 = new spr4408(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr44083.hbv();
    }

    internal static void RenderElement140(ImageConverter A_0, ElementItem A_1)
    {
        spr6394 tempSpr63943;
        tempSpr63943 = new spr6394(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr63943.hbv();
    }

    internal static void RenderElement141(ImageConverter A_0, ElementItem A_1)
    {
        spr6615 tempSpr66153;
        tempSpr66153 = new spr6615(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr66153.hbv();
    }

    internal static void RenderElement142(ImageConverter A_0, ElementItem A_1)
    {
        spr5683 tempSpr56833;
        tempSpr56833 = new spr5683(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr56833.hbv();
    }

    internal static void RenderElement143(ImageConverter A_0, ElementItem A_1)
    {
        spr2572 tempSpr25723;
        tempSpr25723 = new spr2572(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr25723.hbv();
    }

    internal static void RenderElement144(ImageConverter A_0, ElementItem A_1)
    {
        spr3534 tempSpr35343;
        tempSpr35343 = new spr3534(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr35343.hbv();
    }

    internal static void RenderElement145(ImageConverter A_0, ElementItem A_1)
    {
        spr5348 tempSpr53483;
        tempSpr53483 = new spr5348(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr53483.hbv();
    }

    internal static void RenderElement146(ImageConverter A_0, ElementItem A_1)
    {
        spr5446 tempSpr54463;
        tempSpr54463 = new spr5446(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr54463.hbv();
    }

    internal static void RenderElement147(ImageConverter A_0, ElementItem A_1)
    {
        spr170 tempSpr1703;
        // Same shape type as RenderElement102.
        tempSpr1703 = new spr170(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr1703.hbv();
    }

    internal static void RenderElement148(ImageConverter A_0, ElementItem A_1)
    {
        spr1966 tempSpr19663;
        tempSpr19663 = new spr1966(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr19663.hbv();
    }

    internal static void RenderElement149(ImageConverter A_0, ElementItem A_1)
    {
        spr774 tempSpr7743;
        tempSpr7743 = new spr774(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr7743.hbv();
    }

    internal static void RenderElement150(ImageConverter A_0, ElementItem A_1)
    {
        spr2730 tempSpr27303;
        tempSpr27303 = new spr2730(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr27303.hbv();
    }

    internal static void RenderElement151(ImageConverter A_0, ElementItem A_1)
    {
        spr6728 tempSpr67283;
        tempSpr67283 = new spr6728(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr67283.hbv();
    }

    internal static void RenderElement152(ImageConverter A_0, ElementItem A_1)
    {
        spr4510 tempSpr45103;
        tempSpr45103 = new spr4510(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr45103.hbv();
    }

    internal static void RenderElement153(ImageConverter A_0, ElementItem A_1)
    {
        spr6395 tempSpr63953;
        // Like every wrapper, this one draws no background or border itself; all drawing happens
        // inside the shape object's hbv.
        tempSpr63953 = new spr6395(A_0, A_1.aqeo(), A_1.aqep(), A_1);
        tempSpr63953.hbv();
    }
}
