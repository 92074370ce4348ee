using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using Spire.License;
using System.Windows.Forms;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// A struct with only static drawing routines and no instance state; each routine takes the target
/// context and the style of one object, reads bounds and formatting from it, and may write back
/// into that style (end caps, stored endpoints).
/// </summary>
internal struct PointMath
{
    /// <summary>
    /// Draws fill and border through DrawBackground, then prepares the text rectangle step by step
    /// (stroke inset, one-sided padding, aqex() offset, growth to one font line) and hands it to
    /// BoundsCalculator.DrawRotatedLabel together with the style's text, alignment, font, color and
    /// both aqfp()/aqfq() values.
    /// </summary>
    internal static void DrawTextBox(RenderContext graphics, ShapeStyle pageSetting)
    {
        DrawBackground(graphics, pageSetting);
        // aqfk() returns a RectangleF, a value type, so every change below alters only this local
        // copy and never the style's stored bounds.
        RectangleF aqfk = pageSetting.aqfk();
        if (!pageSetting.aqfm().ajtv())
        {
            // A negative Inflate shrinks every side by half the stroke width so the text stays
            // inside the drawn border: a 2-unit line on 100×40 bounds leaves 98×38 starting 1 unit
            // in on each axis.
            aqfk.Inflate(-(pageSetting.aqfm().ajub() / 2f), -(pageSetting.aqfm().ajub() / 2f));
        }
        // Padding goes on one side only: for leftTop or rightBottom the left edge moves right by
        // the padding, for rightTop or rightCenter the width shrinks from the right, and any other
        // aqfp() value leaves the rectangle unchanged.
        float num = BoundsCalculator.GetFontPadding(pageSetting.aqfn());
        if (pageSetting.aqfp() == ShapeKind3.leftTop || pageSetting.aqfp() == ShapeKind3.rightBottom)
        {
            aqfk.X += num;
        }
        else if (pageSetting.aqfp() == ShapeKind3.rightTop || pageSetting.aqfp() == ShapeKind3.rightCenter)
        {
            aqfk.Width -= num;
        }
        // The two offsets from aqex() are cast to float and move the whole rectangle; its size
        // stays as it is.
        aqfk.X += (float)pageSetting.aqex().adey();
        aqfk.Y += (float)pageSetting.aqex().adfa();
        // A rectangle shorter than one font line is grown to exactly the font height while keeping
        // its vertical center: height 10 with a 16-unit font gives num2 = 3, so Y moves up by 3
        // and the height becomes 16.
        if (aqfk.Height < pageSetting.aqfn().Height)
        {
            float num2 = ((float)pageSetting.aqfn().Height - aqfk.Height) / 2f;
            aqfk = new RectangleF(aqfk.X, aqfk.Y - num2, aqfk.Width, (float)pageSetting.aqfn().Height);
        }
        // This method only prepares the rectangle; rotation, wrapping and the placement given by
        // the two alignment values are all done inside BoundsCalculator.DrawRotatedLabel.
        BoundsCalculator.DrawRotatedLabel(graphics, pageSetting, aqfk, pageSetting.aqfy(), pageSetting.aqft(), pageSetting.aqfn(), pageSetting.aqfo(), pageSetting.aqfp(), pageSetting.aqfq());
    }

    /// <summary>
    /// Strokes a straight line across the style's box from one corner to the opposite one, with the
    /// direction picked by aqec, pulling each end inward when that end's cap is lineDouble. Nothing
    /// is drawn when aqfm().ajtv() is true. Slanted lines also record their final endpoints in aqek
    /// and aqel; vertical and horizontal lines return before that step.
    /// </summary>
    internal static void DrawLineShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        if (pageSetting.aqfm().ajtv())
        {
            return;
        }
        Pen pen = BoundsCalculator.CreatePen(pageSetting.aqfm());
        // num is the stroke width from ajub(); an end whose cap is lineDouble is shortened by 0.6
        // of it, so a width of 5 trims that end by 3 units, and any other cap leaves the offset at
        // 0.
        double num = (double)pageSetting.aqfm().ajub();
        double startOffset = 0.0;
        if (pageSetting.aqfm().ajuc() == CapType.lineDouble)
        {
            startOffset = num * 0.60000002384185791;
        }
        double endOffset = 0.0;
        if (pageSetting.aqfm().ajuf() == CapType.lineDouble)
        {
            endOffset = num * 0.60000002384185791;
        }
        // Zero width means a vertical line from (aqfh(), aqfi()) down to the Bottom of the bounds;
        // this branch and the horizontal one return early and leave aqek and aqel as they were.
        if (pageSetting.aqfd() == 0f)
        {
            PointF start = new PointF(pageSetting.aqfh(), pageSetting.aqfi());
            PointF end = new PointF(pageSetting.aqfh(), pageSetting.aqfk().Bottom);
            // For aqec 1 or 4 the line runs top to bottom, so the start trim shortens the top; for
            // any other value it runs bottom to top, and the start trim shortens the bottom end,
            // which is drawn first.
            if (pageSetting.aqec == 1 || pageSetting.aqec == 4)
            {
                start.Y += (float)startOffset;
                end.Y -= (float)endOffset;
                graphics.DrawLine(pen, start, end);
            }
            else
            {
                end.Y -= (float)startOffset;
                start.Y += (float)endOffset;
                graphics.DrawLine(pen, end, start);
            }
            return;
        }
        // Zero height means a horizontal line at aqfi(); aqec 1 or 2 runs left to right and any
        // other value right to left, with the start trim always on the end drawn first.
        if (pageSetting.aqff() == 0f)
        {
            PointF start = new PointF(pageSetting.aqfh(), pageSetting.aqfi());
            PointF end = new PointF(pageSetting.aqfh() + pageSetting.aqfd(), pageSetting.aqfi());
            if (pageSetting.aqec == 1 || pageSetting.aqec == 2)
            {
                start.X += (float)startOffset;
                end.X -= (float)endOffset;
                graphics.DrawLine(pen, start, end);
            }
            else
            {
                end.X -= (float)startOffset;
                start.X += (float)endOffset;
                graphics.DrawLine(pen, end, start);
            }
            return;
        }
        // For a slanted line each trim is projected along the diagonal: a 30×40 box has diagonal
        // 50, so a 3-unit trim moves its endpoint 1.8 units in X and 2.4 units in Y toward the
        // opposite corner.
        double diagonal = Math.Sqrt(Math.Pow((double)pageSetting.aqfd(), 2.0) + Math.Pow((double)pageSetting.aqff(), 2.0));
        double startDx = pageSetting.aqfd() * startOffset / diagonal;
        double startDy = pageSetting.aqff() * startOffset / diagonal;
        double endDx = pageSetting.aqfd() * endOffset / diagonal;
        double endDy = pageSetting.aqff() * endOffset / diagonal;
        // The four box corners; aqec decides which two become the line's start and end.
        PointF topLeft = new PointF(pageSetting.aqfh(), pageSetting.aqfi());
        PointF bottomLeft = new PointF(pageSetting.aqfh(), pageSetting.aqfi() + pageSetting.aqff());
        PointF bottomRight = new PointF(pageSetting.aqfh() + pageSetting.aqfd(), pageSetting.aqfi() + pageSetting.aqff());
        PointF topRight = new PointF(pageSetting.aqfh() + pageSetting.aqfd(), pageSetting.aqfi());
        // aqec 1 draws top-left to bottom-right, 2 bottom-left to top-right, 3 bottom-right to
        // top-left, and any other value top-right to bottom-left; every branch moves both ends
        // toward the inside of the box before drawing.
        if (pageSetting.aqec == 1)
        {
            topLeft.X += (float)startDx;
            topLeft.Y += (float)startDy;
            bottomRight.X -= (float)endDx;
            bottomRight.Y -= (float)endDy;
            graphics.DrawLine(pen, topLeft, bottomRight);
            // The trimmed start and end are kept on the style; DrawComment later reads aqek as the
            // anchor for its arrow.
            pageSetting.aqek = topLeft;
            pageSetting.aqel = bottomRight;
        }
        else if (pageSetting.aqec == 2)
        {
            bottomLeft.X += (float)startDx;
            bottomLeft.Y -= (float)startDy;
            topRight.X -= (float)endDx;
            topRight.Y += (float)endDy;
            graphics.DrawLine(pen, bottomLeft, topRight);
            pageSetting.aqek = bottomLeft;
            pageSetting.aqel = topRight;
        }
        else if (pageSetting.aqec == 3)
        {
            bottomRight.X -= (float)startDx;
            bottomRight.Y -= (float)startDy;
            topLeft.X += (float)endDx;
            topLeft.Y += (float)endDy;
            graphics.DrawLine(pen, bottomRight, topLeft);
            pageSetting.aqek = bottomRight;
            pageSetting.aqel = topLeft;
        }
        else
        {
            topRight.X -= (float)startDx;
            topRight.Y += (float)startDy;
            bottomLeft.X += (float)endDx;
            bottomLeft.Y -= (float)endDy;
            graphics.DrawLine(pen, topRight, bottomLeft);
            pageSetting.aqek = topRight;
            pageSetting.aqel = bottomLeft;
        }
    }

    /// <summary>
    /// Same geometry and branching as DrawLineShape step for step: the early return, the lineDouble
    /// trims of 0.6 × width, the four aqec directions and the aqek/aqel writes on slanted lines. A
    /// change to one routine normally needs the same change in the other to keep both kinds drawn
    /// alike.
    /// </summary>
    internal static void DrawConnectorShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        if (pageSetting.aqfm().ajtv())
        {
            return;
        }
        Pen pen = BoundsCalculator.CreatePen(pageSetting.aqfm());
        double num = (double)pageSetting.aqfm().ajub();
        double startOffset = 0.0;
        if (pageSetting.aqfm().ajuc() == CapType.lineDouble)
        {
            startOffset = num * 0.60000002384185791;
        }
        double endOffset = 0.0;
        if (pageSetting.aqfm().ajuf() == CapType.lineDouble)
        {
            endOffset = num * 0.60000002384185791;
        }
        // Vertical case, as in DrawLineShape: from (aqfh(), aqfi()) to the bounds' Bottom,
        // returning before aqek/aqel are written.
        if (pageSetting.aqfd() == 0f)
        {
            PointF start = new PointF(pageSetting.aqfh(), pageSetting.aqfi());
            PointF end = new PointF(pageSetting.aqfh(), pageSetting.aqfk().Bottom);
            if (pageSetting.aqec == 1 || pageSetting.aqec == 4)
            {
                start.Y += (float)startOffset;
                end.Y -= (float)endOffset;
                graphics.DrawLine(pen, start, end);
            }
            else
            {
                end.Y -= (float)startOffset;
                start.Y += (float)endOffset;
                graphics.DrawLine(pen, end, start);
            }
            return;
        }
        // Horizontal case, as in DrawLineShape: aqec 1 or 2 runs left to right, other values right
        // to left.
        if (pageSetting.aqff() == 0f)
        {
            PointF start = new PointF(pageSetting.aqfh(), pageSetting.aqfi());
            PointF end = new PointF(pageSetting.aqfh() + pageSetting.aqfd(), pageSetting.aqfi());
            if (pageSetting.aqec == 1 || pageSetting.aqec == 2)
            {
                start.X += (float)startOffset;
                end.X -= (float)endOffset;
                graphics.DrawLine(pen, start, end);
            }
            else
            {
                end.X -= (float)startOffset;
                start.X += (float)endOffset;
                graphics.DrawLine(pen, end, start);
            }
            return;
        }
        // Diagonal length used to project the end trims, exactly as in DrawLineShape; a 30×40 box
        // and a 3-unit trim give 1.8 and 2.4.
        double diagonal = Math.Sqrt(Math.Pow((double)pageSetting.aqfd(), 2.0) + Math.Pow((double)pageSetting.aqff(), 2.0));
        double startDx = pageSetting.aqfd() * startOffset / diagonal;
        double startDy = pageSetting.aqff() * startOffset / diagonal;
        double endDx = pageSetting.aqfd() * endOffset / diagonal;
        double endDy = pageSetting.aqff() * endOffset / diagonal;
        PointF topLeft = new PointF(pageSetting.aqfh(), pageSetting.aqfi());
        PointF bottomLeft = new PointF(pageSetting.aqfh(), pageSetting.aqfi() + pageSetting.aqff());
        PointF bottomRight = new PointF(pageSetting.aqfh() + pageSetting.aqfd(), pageSetting.aqfi() + pageSetting.aqff());
        PointF topRight = new PointF(pageSetting.aqfh() + pageSetting.aqfd(), pageSetting.aqfi());
        if (pageSetting.aqec == 1)
        {
            topLeft.X += (float)startDx;
            topLeft.Y += (float)startDy;
            bottomRight.X -= (float)endDx;
            bottomRight.Y -= (float)endDy;
            graphics.DrawLine(pen, topLeft, bottomRight);
            // Stored endpoints that DrawComment may later use as its arrow anchor.
            pageSetting.aqek = topLeft;
            pageSetting.aqel = bottomRight;
        }
        else if (pageSetting.aqec == 2)
        {
            bottomLeft.X += (float)startDx;
            bottomLeft.Y -= (float)startDy;
            topRight.X -= (float)endDx;
            topRight.Y += (float)endDy;
            graphics.DrawLine(pen, bottomLeft, topRight);
            pageSetting.aqek = bottomLeft;
            pageSetting.aqel = topRight;
        }
        else if (pageSetting.aqec == 3)
        {
            bottomRight.X -= (float)startDx;
            bottomRight.Y -= (float)startDy;
            topLeft.X += (float)endDx;
            topLeft.Y += (float)endDy;
            graphics.DrawLine(pen, bottomRight, topLeft);
            pageSetting.aqek = bottomRight;
            pageSetting.aqel = topLeft;
        }
        else
        {
            topRight.X -= (float)startDx;
            topRight.Y += (float)startDy;
            bottomLeft.X += (float)endDx;
            bottomLeft.Y -= (float)endDy;
            graphics.DrawLine(pen, topRight, bottomLeft);
            pageSetting.aqek = topRight;
            pageSetting.aqel = bottomLeft;
        }
    }

    /// <summary>
    /// Lays out text like DrawTextBox but grows the rectangle to one font line before padding and
    /// offsetting instead of after; the outcome is the same rectangle, because the growth depends
    /// only on Height and neither the padding nor the aqex() offset changes Height.
    /// </summary>
    internal static void DrawLabel(RenderContext graphics, ShapeStyle pageSetting)
    {
        DrawBackground(graphics, pageSetting);
        RectangleF aqfk = pageSetting.aqfk();
        if (!pageSetting.aqfm().ajtv())
        {
            aqfk.Inflate(-(pageSetting.aqfm().ajub() / 2f), -(pageSetting.aqfm().ajub() / 2f));
        }
        if (aqfk.Height < pageSetting.aqfn().Height)
        {
            float num2 = ((float)pageSetting.aqfn().Height - aqfk.Height) / 2f;
            aqfk = new RectangleF(aqfk.X, aqfk.Y - num2, aqfk.Width, (float)pageSetting.aqfn().Height);
        }
        float num = BoundsCalculator.GetFontPadding(pageSetting.aqfn());
        if (pageSetting.aqfp() == ShapeKind3.leftTop || pageSetting.aqfp() == ShapeKind3.rightBottom)
        {
            aqfk.X += num;
        }
        else if (pageSetting.aqfp() == ShapeKind3.rightTop || pageSetting.aqfp() == ShapeKind3.rightCenter)
        {
            aqfk.Width -= num;
        }
        aqfk.X += (float)pageSetting.aqex().adey();
        aqfk.Y += (float)pageSetting.aqex().adfa();
        BoundsCalculator.DrawRotatedLabel(graphics, pageSetting, aqfk, pageSetting.aqfy(), pageSetting.aqft(), pageSetting.aqfn(), pageSetting.aqfo(), pageSetting.aqfp(), pageSetting.aqfq());
    }

    /// <summary>
    /// Sets a rotation on the context, fills and outlines an ellipse in the style's bounds, then
    /// draws the text inside the largest axis-aligned rectangle that fits within that ellipse. The
    /// rotation set here stays on the context after the method returns.
    /// </summary>
    internal static void DrawOval(RenderContext graphics, ShapeStyle pageSetting)
    {
        RectangleF bounds = pageSetting.aqfk();
        // With no rotation (aqfj() == 0) the context is still rotated, by 0.01 degrees, instead of
        // being left untouched.
        if (pageSetting.aqfj() == 0)
        {
            graphics.RotateTransform(0.01f);
        }
        else if (graphics is MetafileExporter)
        {
            MetafileExporter exporter = (MetafileExporter)graphics;
            int pageHeight = exporter.avte;
            int pageWidth = exporter.avtd;
            float halfPageWidth = pageWidth / 2;
            float halfPageHeight = pageHeight / 2;
            float halfWidth = bounds.Width / 2f;
            float halfHeight = bounds.Height / 2f;
            ShapeStyle parentStyle = exporter.avth as ShapeStyle;
            if (parentStyle != null)
            {
                if ((int)parentStyle.aqfb() != 0)
                {
                    graphics.TranslateTransform(halfPageWidth, halfPageHeight);
                    graphics.RotateTransform((float)pageSetting.aqfj());
                    graphics.TranslateTransform(-halfWidth, -halfHeight);
                }
                else
                {
                    graphics.TranslateTransform(bounds.X, bounds.Y);
                    graphics.TranslateTransform(halfWidth, halfHeight);
                    graphics.RotateTransform((float)pageSetting.aqfj());
                    graphics.TranslateTransform(-halfWidth, -halfHeight);
                    graphics.TranslateTransform(-bounds.X, -bounds.Y);
                }
            }
        }
        else if (graphics is spr2294)
        {
            spr2294 page = (spr2294)graphics;
            float pageHeight = page.GetBounds().Height;
            float pageWidth = page.GetBounds().Width;
            float halfPageWidth = pageWidth / 2f;
            float halfPageHeight = pageHeight / 2f;
            float halfWidth = bounds.Width / 2f;
            float halfHeight = bounds.Height / 2f;
            ShapeStyle parentStyle = page.apsl as ShapeStyle;
            if (parentStyle != null)
            {
                if ((int)parentStyle.aqfb() != 0)
                {
                    graphics.TranslateTransform(halfPageWidth, halfPageHeight);
                    graphics.RotateTransform((float)pageSetting.aqfj());
                    graphics.TranslateTransform(-halfWidth, -halfHeight);
                }
                else
                {
                    graphics.TranslateTransform(bounds.X, bounds.Y);
                    graphics.TranslateTransform(halfWidth, halfHeight);
                    graphics.RotateTransform((float)pageSetting.aqfj());
                    graphics.TranslateTransform(-halfWidth, -halfHeight);
                    graphics.TranslateTransform(-bounds.X, -bounds.Y);
                }
            }
        }
        else
        {
            graphics.RotateTransform((float)pageSetting.aqfj());
        }
        // The fill is skipped when aqfl().adfj() is true; the brush is built from a path holding
        // this same ellipse, so path-based fills follow its outline.
        if (!pageSetting.aqfl().adfj())
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddEllipse(bounds);
            Brush brush = BoundsCalculator.CreatePathBrush(pageSetting.aqfl(), graphicsPath);
            graphics.FillEllipse(brush, bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }
        // The outline ellipse is shrunk by half the stroke on every side so the outer edge of the
        // stroke lands on the bounds: 100×60 bounds with a 4-unit line become 96×56 starting 2
        // units in.
        if (!pageSetting.aqfm().ajtv())
        {
            bounds.X += pageSetting.aqfm().ajub() / 2f;
            bounds.Y += pageSetting.aqfm().ajub() / 2f;
            bounds.Width -= pageSetting.aqfm().ajub();
            bounds.Height -= pageSetting.aqfm().ajub();
            // Both caps on the style's line settings become lineNone before the pen is built, and
            // they stay lineNone after the call returns.
            pageSetting.aqfm().ajtu(CapType.lineNone);
            pageSetting.aqfm().ajtw(CapType.lineNone);
            Pen pen = BoundsCalculator.CreatePen(pageSetting.aqfm());
            graphics.DrawEllipse(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }
        // The text area starts again from the unshrunk bounds and applies its own half-stroke
        // inset, independent of the outline ellipse above.
        RectangleF rect = pageSetting.aqfk();
        if (!pageSetting.aqfm().ajtv())
        {
            rect.Inflate(-(pageSetting.aqfm().ajub() / 2f), -(pageSetting.aqfm().ajub() / 2f));
        }
        // Narrowing to the rectangle inscribed in the ellipse keeps text off the curved edge:
        // 100×40 becomes about 70.7×28.3, placed about 14.6 and 5.9 units in from the corner.
        rect = GetInscribedRectangle(rect);
        // Growth to one font line comes after inscribing, so at least one line of text always fits
        // even in a flat ellipse.
        if (rect.Height < pageSetting.aqfn().Height)
        {
            float num2 = ((float)pageSetting.aqfn().Height - rect.Height) / 2f;
            rect = new RectangleF(rect.X, rect.Y - num2, rect.Width, (float)pageSetting.aqfn().Height);
        }
        float num = BoundsCalculator.GetFontPadding(pageSetting.aqfn());
        if (pageSetting.aqfp() == ShapeKind3.leftTop || pageSetting.aqfp() == ShapeKind3.rightBottom)
        {
            rect.X += num;
        }
        else if (pageSetting.aqfp() == ShapeKind3.rightTop || pageSetting.aqfp() == ShapeKind3.rightCenter)
        {
            rect.Width -= num;
        }
        // Unlike the text box and label routines, no aqex() offset is applied to this rectangle.
        BoundsCalculator.DrawRotatedLabel(graphics, pageSetting, rect, pageSetting.aqfy(), pageSetting.aqft(), pageSetting.aqfn(), pageSetting.aqfo(), pageSetting.aqfp(), pageSetting.aqfq());
    }

    /// <summary>
    /// Draws only the style's text, centered and black with fixed leftTop/rightBottom values, in
    /// the bounds grown to one font line if shorter; no fill, border or padding.
    /// </summary>
    internal static void DrawPlainLabel(RenderContext graphics, ShapeStyle pageSetting)
    {
        RectangleF rect = pageSetting.aqfk();
        if (rect.Height < pageSetting.aqfn().Height)
        {
            float num = ((float)pageSetting.aqfn().Height - rect.Height) / 2f;
            rect = new RectangleF(rect.X, rect.Y - num, rect.Width, (float)pageSetting.aqfn().Height);
        }
        BoundsCalculator.DrawRotatedLabel(graphics, pageSetting, rect, pageSetting.aqfy(), LabelOrientation.center, pageSetting.aqfn(), Color.Black, ShapeKind3.leftTop, ShapeKind3.rightBottom);
    }

    /// <summary>
    /// Draws a black frame with a gap in its top edge and the caption sitting in that gap, centered
    /// vertically on the edge. num is the fixed 8-unit stub left of the caption, num2 the stub
    /// right of it, recomputed below.
    /// </summary>
    internal static void DrawGroupBox(RenderContext graphics, ShapeStyle pageSetting)
    {
        float num = 8f;
        float num2 = 8f;
        Pen pen = new Pen(Color.Black);
        SizeF sizeF = graphics.MeasureString(pageSetting.aqfy(), pageSetting.aqfn());
        RectangleF rect = new RectangleF(pageSetting.aqfh(), pageSetting.aqfi(), pageSetting.aqfd(), pageSetting.aqff());
        // If the caption plus both 8-unit stubs is wider than the box, the caption width is cut to
        // what is left and num2 stays 8; otherwise num2 takes all remaining width: a 100-unit box
        // with a 40-unit caption gives num2 = 52, leaving the gap from X+8 to X+48.
        if (sizeF.Width + num + num2 > pageSetting.aqfd())
        {
            sizeF.Width = pageSetting.aqfd() - num - num2;
        }
        else
        {
            num2 = pageSetting.aqfd() - num - sizeF.Width;
        }
        GraphicsPath graphicsPath = new GraphicsPath();
        // GraphicsPath joins each added line to the end of the previous one, so these five lines
        // form one open outline: top-left stub, left side, bottom, right side and top-right stub;
        // the bottom runs at Bottom - 1 to stay inside the box.
        graphicsPath.AddLine(rect.X, rect.Y, rect.X + num, rect.Y);
        graphicsPath.AddLine(rect.X, rect.Y, rect.X, rect.Bottom - 1f);
        graphicsPath.AddLine(rect.X, rect.Bottom - 1f, rect.Right, rect.Bottom - 1f);
        graphicsPath.AddLine(rect.Right, rect.Bottom - 1f, rect.Right, rect.Y);
        graphicsPath.AddLine(rect.Right, rect.Y, rect.Right - num2, rect.Y);
        graphics.DrawPath(pen, graphicsPath);
        // The caption rectangle starts right after the left stub and straddles the top edge by
        // half its height; its width may be the shortened one, and DrawString lays the text out
        // within that width.
        RectangleF rect2 = new RectangleF(rect.X + num, rect.Y - sizeF.Height / 2f, sizeF.Width, sizeF.Height);
        graphics.DrawString(pageSetting.aqfy(), pageSetting.aqfn(), new SolidBrush(Color.Black), rect2);
    }

    /// <summary>
    /// Draws a raised button: a Control-colored face, a ControlDark line one unit inside the bottom
    /// and right edges, white top and left edges and black bottom and right edges, then the label.
    /// The light and dark edges are drawn in this order so the black edge ends on top.
    /// </summary>
    internal static void DrawButton(RenderContext graphics, ShapeStyle pageSetting)
    {
        Color control = Color.FromKnownColor(KnownColor.Control);
        Color controlDark = Color.FromKnownColor(KnownColor.ControlDark);
        Color white = Color.White;
        Color black = Color.Black;
        RectangleF rectangleF = pageSetting.aqfk();
        graphics.FillRectangle(new SolidBrush(control), rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddLine(rectangleF.X + 1f, rectangleF.Bottom - 1f, rectangleF.Right - 1f, rectangleF.Bottom - 1f);
        graphicsPath.AddLine(rectangleF.Right - 1f, rectangleF.Y + 1f, rectangleF.Right - 1f, rectangleF.Bottom - 1f);
        graphics.DrawPath(new Pen(controlDark), graphicsPath);
        GraphicsPath graphicsPath2 = new GraphicsPath();
        graphicsPath2.AddLine(rectangleF.X, rectangleF.Y, rectangleF.Right, rectangleF.Y);
        graphicsPath2.AddLine(rectangleF.X, rectangleF.Y, rectangleF.X, rectangleF.Bottom);
        graphics.DrawPath(new Pen(white), graphicsPath2);
        GraphicsPath graphicsPath3 = new GraphicsPath();
        graphicsPath3.AddLine(rectangleF.X, rectangleF.Bottom, rectangleF.Right, rectangleF.Bottom);
        graphicsPath3.AddLine(rectangleF.Right, rectangleF.Y, rectangleF.Right, rectangleF.Bottom);
        graphics.DrawPath(new Pen(black), graphicsPath3);
        // ResetClip drops any clip already in force, so the label is clipped to exactly the button
        // bounds; Restore then brings back the previous clip and the rest of the saved state.
        GraphicsState gstate = graphics.Save();
        graphics.ResetClip();
        graphics.SetClip(pageSetting.aqfk());
        BoundsCalculator.DrawRotatedLabel(graphics, pageSetting, pageSetting.aqfk(), pageSetting.aqfy(), pageSetting.aqft(), pageSetting.aqfn(), pageSetting.aqfo(), pageSetting.aqfp(), pageSetting.aqfq());
        graphics.Restore(gstate);
    }

    /// <summary>
    /// Draws the background, a 12-unit square placed 5 units from the left edge and centered
    /// vertically, the square's state taken from aqga(), and the caption to its right in the
    /// style's font and color.
    /// </summary>
    internal static void DrawCheckBox(RenderContext graphics, ShapeStyle pageSetting)
    {
        // Bounds rebuilt from aqfh(), aqfi(), aqfd() and aqff(); the square and the caption are
        // both placed relative to this rectangle.
        RectangleF pageSetting2 = new RectangleF(pageSetting.aqfh(), pageSetting.aqfi(), pageSetting.aqfd(), pageSetting.aqff());
        DrawBackground(graphics, pageSetting);
        float num = 5f;
        float num2 = 12f;
        // The square's top is Y + (Height - 12) / 2, so a 20-unit-high shape puts it 4 units below
        // the top.
        RectangleF rect = new RectangleF(pageSetting2.X + num, pageSetting2.Y + (pageSetting2.Height - num2) / 2f, num2, num2);
        // aqga() equal to hideExpandAll fills the square with a 50% black-on-white hatch; every
        // other value fills it white.
        if (pageSetting.aqga() != spr3726.hideExpandAll)
        {
            Brush brush = new SolidBrush(Color.White);
            graphics.FillRectangle(brush, rect.X, rect.Y, rect.Width, rect.Height);
        }
        else
        {
            Brush brush2 = new HatchBrush(HatchStyle.Percent50, Color.Black, Color.White);
            graphics.FillRectangle(brush2, rect.X, rect.Y, rect.Width, rect.Height);
        }
        // Only showCollapsedAll adds the tick: two strokes through (3, 6), (5, 8) and (7, 4)
        // measured from the square's corner.
        if (pageSetting.aqga() == spr3726.showCollapsedAll)
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddLine(rect.X + 3f, rect.Y + 6f, rect.X + 5f, rect.Y + 8f);
            graphicsPath.AddLine(rect.X + 5f, rect.Y + 8f, rect.X + 7f, rect.Y + 4f);
            graphics.DrawPath(new Pen(Color.Black, 0.5f), graphicsPath);
        }
        // The square's border is drawn after the fill and the tick so it stays visible on top of
        // both.
        graphics.DrawRectangle(new Pen(Color.Black, 0.5f), rect.X, rect.Y, rect.Width, rect.Height);
        SizeF sizeF = graphics.MeasureString(pageSetting.aqfy(), pageSetting.aqfn());
        // The caption area runs from 1 unit right of the square to the shape's right edge, one
        // measured text line high and centered vertically; the text is drawn from its top-left
        // point and clipped to it, so anything longer is cut off rather than wrapped.
        RectangleF rect2 = new RectangleF(rect.Right + 1f, pageSetting2.Y + (pageSetting2.Height - sizeF.Height) / 2f, pageSetting2.Right - rect.Right - 1f, sizeF.Height);
        GraphicsState gstate = graphics.Save();
        graphics.ResetClip();
        graphics.SetClip(rect2);
        graphics.DrawString(pageSetting.aqfy(), pageSetting.aqfn(), new SolidBrush(pageSetting.aqfo()), rect2.Location);
        graphics.Restore(gstate);
    }

    /// <summary>
    /// Same layout as DrawCheckBox with a 10-unit circle instead of a square: a black ring, a white
    /// disc inset by 1 unit, and a black dot when aqga() is showCollapsedAll; the caption is placed
    /// and clipped the same way.
    /// </summary>
    internal static void DrawOptionButton(RenderContext graphics, ShapeStyle pageSetting)
    {
        RectangleF pageSetting2 = new RectangleF(pageSetting.aqfh(), pageSetting.aqfi(), pageSetting.aqfd(), pageSetting.aqff());
        DrawBackground(graphics, pageSetting);
        float num = 5f;
        float num2 = 10f;
        RectangleF rectF = new RectangleF(pageSetting2.X + num, pageSetting2.Y + (pageSetting2.Height - num2) / 2f, num2, num2);
        graphics.DrawArc(new Pen(Color.Black), rectF.X, rectF.Y, rectF.Width, rectF.Height, 0f, 360f);
        Brush brush = new SolidBrush(Color.White);
        graphics.FillPie(brush, rectF.X + 1f, rectF.Y + 1f, rectF.Width - 2f, rectF.Height - 2f, -90f, 450f);
        if (pageSetting.aqga() == spr3726.showCollapsedAll)
        {
            // The dot has diameter 5 at offset 2.5, so its center falls at 5, the center of the
            // 10-unit ring.
            graphics.FillPie(new SolidBrush(Color.Black), rectF.X + 2.5f, rectF.Y + 2.5f, num2 / 2f, num2 / 2f, 0f, 360f);
        }
        SizeF sizeF = graphics.MeasureString(pageSetting.aqfy(), pageSetting.aqfn());
        RectangleF rect = new RectangleF(rectF.Right + 1f, pageSetting2.Y + (pageSetting2.Height - sizeF.Height) / 2f, pageSetting2.Right - rectF.Right - 1f, sizeF.Height);
        GraphicsState gstate = graphics.Save();
        graphics.ResetClip();
        graphics.SetClip(rect);
        graphics.DrawString(pageSetting.aqfy(), pageSetting.aqfn(), new SolidBrush(pageSetting.aqfo()), rect.Location);
        graphics.Restore(gstate);
    }

    /// <summary>
    /// Draws a white list area with black left, top and bottom edges, the visible items of aqgb()
    /// starting at index aqgc(), an outline around each row whose index appears in aqgd(), and a
    /// 14-unit scroll bar on the right with two end buttons and a thumb when not every item fits.
    /// </summary>
    internal static void DrawListBox(RenderContext graphics, ShapeStyle pageSetting)
    {
        int count = 15;
        RectangleF rectangleF = pageSetting.aqfk();
        float width = 14f;
        RectangleF rectangleF2 = new RectangleF(rectangleF.X, rectangleF.Y, rectangleF.Width - width, rectangleF.Height);
        graphics.FillRectangle(new SolidBrush(Color.White), rectangleF2.X, rectangleF2.Y, rectangleF2.Width, rectangleF2.Height);
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddLine(rectangleF2.X, rectangleF2.Y, rectangleF2.Right, rectangleF2.Y);
        graphicsPath.AddLine(rectangleF2.X, rectangleF2.Y, rectangleF2.X, rectangleF2.Bottom);
        graphicsPath.AddLine(rectangleF2.X, rectangleF2.Bottom, rectangleF2.Right, rectangleF2.Bottom);
        graphics.DrawPath(new Pen(Color.Black), graphicsPath);
        // The row height is the measured height, in the style's font, of the string
        // RecordTableEnumerator.b returns for 15; every row uses this same height.
        float height = graphics.MeasureString(RecordTableEnumerator.b("", count), pageSetting.aqfn()).Height;
        float num = rectangleF.Y + 1f;
        int i = pageSetting.aqgc();
        // Rows are drawn until the items run out or the next row's top reaches Bottom - 1; a null
        // item list draws no rows, leaving i at aqgc().
        while (pageSetting.aqgb() != null && i < pageSetting.aqgb().Count && num < rectangleF.Bottom - 1f)
        {
            string text = Convert.ToString(pageSetting.aqgb()[i]);
            RectangleF layoutRectangle = new RectangleF(rectangleF.X + 1f, num, rectangleF2.Width - 2f, height);
            graphics.DrawString(text, pageSetting.aqfn(), new SolidBrush(pageSetting.aqfo()), layoutRectangle);
            if (pageSetting.aqgd() != null)
            {
                foreach (object selected in pageSetting.aqgd())
                {
                    // Every entry of aqgd() is converted with Convert.ToInt16 and compared with
                    // the row index; each match outlines the row, so repeated indexes draw the
                    // same outline again.
                    if (Convert.ToInt16(selected) == i)
                    {
                        graphics.DrawRectangle(new Pen(Color.Black), layoutRectangle.X, layoutRectangle.Y, layoutRectangle.Width, layoutRectangle.Height);
                    }
                }
            }
            num += height;
            i++;
        }
        // num2 is the index of the last row drawn, used to decide whether a thumb is needed.
        int num2 = i - 1;
        RectangleF Rect = new RectangleF(rectangleF2.Right + 1f, rectangleF2.Y, width, rectangleF.Height);
        // The scroll track sits one unit right of the list area and uses a fixed gray; its two
        // 11-unit buttons sit at the top and the bottom, each marked with a 2×2 black square 5
        // units in.
        graphics.FillRectangle(new SolidBrush(Color.FromArgb(212, 208, 200)), Rect.X, Rect.Y, Rect.Width, Rect.Height + 1f);
        RectangleF rectangleF3 = new RectangleF(Rect.X, Rect.Y, width, 11f);
        graphics.FillRectangle(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), rectangleF3.X, rectangleF3.Y, rectangleF3.Width, rectangleF3.Height);
        graphics.DrawLine(new Pen(Color.White), rectangleF3.X + 1f, rectangleF3.Y + 1f, rectangleF3.X + 1f, rectangleF3.Bottom - 1f);
        graphics.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), rectangleF3.X + 1f, rectangleF3.Bottom, rectangleF3.Right - 2f, rectangleF3.Bottom);
        graphics.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), rectangleF3.Right - 1f, rectangleF3.Y + 1f, rectangleF3.Right - 1f, rectangleF3.Bottom - 1f);
        GraphicsPath graphicsPath2 = new GraphicsPath();
        graphicsPath2.AddLine(rectangleF3.Right, rectangleF3.Y, rectangleF3.Right, rectangleF3.Bottom);
        graphicsPath2.AddLine(rectangleF3.Right - 1f, rectangleF3.Bottom, rectangleF3.Right, rectangleF3.Bottom);
        graphics.DrawPath(new Pen(Color.Black), graphicsPath2);
        graphics.FillRectangle(new SolidBrush(Color.Black), rectangleF3.X + 5f, rectangleF3.Y + 5f, 2f, 2f);
        RectangleF rect = new RectangleF(Rect.X, Rect.Bottom - 11f, width, 11f);
        DrawScrollButton(graphics, rect);
        graphics.FillRectangle(new SolidBrush(Color.Black), rect.X + 5f, rect.Y + 5f, 2f, 2f);
        // The thumb is drawn only when items exist and not all of them fit: with aqgc() 0, 10
        // items and rows 0 to 5 shown, num2 - aqgc() is 5, below 9, so a thumb appears.
        if (pageSetting.aqgb() == null || num2 - pageSetting.aqgc() >= pageSetting.aqgb().Count - 1)
        {
            return;
        }
        // Thumb length and offset scale the track length (list height minus both 11-unit buttons)
        // by ratios built from num2, aqgc() and the item count.
        float num3 = (num2 + 1) / pageSetting.aqgb().Count * (rectangleF.Height - rectangleF3.Height - rect.Height);
        float num4 = (pageSetting.aqgc() + 1) / pageSetting.aqgb().Count * (rectangleF.Height - rectangleF3.Height - rect.Height);
        RectangleF rect2 = new RectangleF(Rect.X, Rect.Y + rectangleF3.Height + num4, width, num3);
        DrawScrollButton(graphics, rect2);
    }

    /// <summary>
    /// Draws a white field with a square drop-down button whose side num is the smaller of the
    /// width and height, and a black down-pointing triangle on the button; when the field is wider
    /// than tall it also draws the text area border and the aqge() text.
    /// </summary>
    internal static void DrawComboBox(RenderContext graphics, ShapeStyle pageSetting)
    {
        RectangleF rectangleF = pageSetting.aqfk();
        graphics.FillRectangle(new SolidBrush(Color.White), rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
        float num = 0f;
        if (rectangleF.Width > rectangleF.Height)
        {
            num = rectangleF.Height;
        }
        else
        {
            num = rectangleF.Width;
        }
        // When the height is at least the width the button takes the whole width, and no text area
        // or text is drawn.
        if (rectangleF.Width > rectangleF.Height)
        {
            RectangleF rectangleF2 = new RectangleF(rectangleF.X, rectangleF.Y, rectangleF.Width - num, rectangleF.Height);
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddLine(rectangleF2.X, rectangleF2.Y, rectangleF2.Right, rectangleF2.Y);
            graphicsPath.AddLine(rectangleF2.X, rectangleF2.Y, rectangleF2.X, rectangleF2.Bottom);
            graphicsPath.AddLine(rectangleF2.X, rectangleF2.Bottom, rectangleF2.Right, rectangleF2.Bottom);
            graphics.DrawPath(new Pen(Color.Black), graphicsPath);
            if (pageSetting.aqge() != null && pageSetting.aqge() != "")
            {
                // The text is laid out in the full bounds moved 5 units right, not in the narrower
                // text area, with leftTop and leftCenter passed as the two alignment values; null
                // or empty text is skipped.
                RectangleF rect = new RectangleF(pageSetting.aqfh(), pageSetting.aqfi(), pageSetting.aqfd(), pageSetting.aqff());
                rect.X += 5f;
                BoundsCalculator.DrawRotatedLabel(graphics, pageSetting, rect, pageSetting.aqge(), pageSetting.aqft(), pageSetting.aqfn(), pageSetting.aqfo(), ShapeKind3.leftTop, ShapeKind3.leftCenter);
            }
        }
        // The button is a num-wide strip at the right edge, drawn after the text area so its face
        // covers the right end of the text area.
        RectangleF rectangleF3 = new RectangleF(rectangleF.Right - num, rectangleF.Y, num, rectangleF.Height);
        graphics.FillRectangle(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), rectangleF3.X, rectangleF3.Y, rectangleF3.Width, rectangleF3.Height);
        graphics.DrawLine(new Pen(Color.White), rectangleF3.X + 1f, rectangleF3.Y + 1f, rectangleF3.X + 1f, rectangleF3.Bottom - 2f);
        graphics.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), rectangleF3.X + 1f, rectangleF3.Bottom - 1f, rectangleF3.Right - 1f, rectangleF3.Bottom - 1f);
        graphics.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), rectangleF3.Right - 1f, rectangleF3.Y + 1f, rectangleF3.Right - 1f, rectangleF3.Bottom - 2f);
        GraphicsPath graphicsPath2 = new GraphicsPath();
        graphicsPath2.AddLine(rectangleF3.Right, rectangleF3.Y, rectangleF3.Right, rectangleF3.Bottom);
        graphicsPath2.AddLine(rectangleF3.Right, rectangleF3.Bottom, rectangleF3.X, rectangleF3.Bottom);
        graphics.DrawPath(new Pen(Color.Black), graphicsPath2);
        // The triangle scales with num: it starts at 7/25 of the button width and 10/25 of its
        // height, with side num2 = 6/25 of num; for num 25 the base runs from X+7 to X+19 at Y+10
        // and the tip is at X+13, Y+16.
        PointF pointF = new PointF(rectangleF3.X + 7f * rectangleF3.Width / 25f, rectangleF.Y + 10f * rectangleF3.Height / 25f);
        float num2 = 6f * num / 25f;
        GraphicsPath graphicsPath3 = new GraphicsPath();
        graphicsPath3.AddLine(pointF, new PointF(pointF.X + 2f * num2, pointF.Y));
        graphicsPath3.AddLine(new PointF(pointF.X + 2f * num2, pointF.Y), new PointF(pointF.X + num2, pointF.Y + num2));
        graphicsPath3.AddLine(new PointF(pointF.X + num2, pointF.Y + num2), pointF);
        graphics.FillPath(new SolidBrush(Color.Black), graphicsPath3);
    }

    /// <summary>
    /// Rotates pt about org by angle degrees with the standard rotation formula; with Y growing
    /// downward as on screen, a positive angle turns clockwise. Example: 90 degrees turns (10, 0)
    /// about (0, 0) into roughly (0, 10).
    /// </summary>
    internal static PointF RotatePoint(float angle, PointF pt, PointF org)
    {
        // Degrees to radians using the float value of pi.
        angle = angle * 3.14159274f / 180f;
        float x = (pt.X - org.X) * (float)Math.Cos((double)angle) - (pt.Y - org.Y) * (float)Math.Sin((double)angle) + org.X;
        float y = (pt.X - org.X) * (float)Math.Sin((double)angle) + (pt.Y - org.Y) * (float)Math.Cos((double)angle) + org.Y;
        return new PointF(x, y);
    }

    /// <summary>
    /// Returns the point with the smallest Y; on ties the earliest point wins, and an empty array
    /// yields the default (0, 0).
    /// </summary>
    internal static PointF GetTopmostPoint(PointF[] pts)
    {
        PointF result = default(PointF);
        for (int num = 0; num < pts.Length; num++)
        {
            if (num == 0)
            {
                result = pts[num];
            }
            else if (pts[num].Y < result.Y)
            {
                result = pts[num];
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the smallest X and the smallest Y, each found on its own, so the result need not be
    /// one of the inputs: (5, 1) and (2, 7) give (2, 1). An empty array gives (0, 0).
    /// </summary>
    internal static PointF GetMinCorner(PointF[] pts)
    {
        float num = 0f;
        float num2 = 0f;
        for (int num3 = 0; num3 < pts.Length; num3++)
        {
            if (num3 == 0)
            {
                num = pts[num3].X;
                num2 = pts[num3].Y;
                continue;
            }
            if (pts[num3].X < num)
            {
                num = pts[num3].X;
            }
            if (pts[num3].Y < num2)
            {
                num2 = pts[num3].Y;
            }
        }
        return new PointF(num, num2);
    }

    /// <summary>
    /// Counterpart of GetMinCorner using the largest X and the largest Y: (5, 1) and (2, 7) give
    /// (5, 7); an empty array gives (0, 0).
    /// </summary>
    internal static PointF GetMaxCorner(PointF[] pts)
    {
        float num = 0f;
        float num2 = 0f;
        for (int num3 = 0; num3 < pts.Length; num3++)
        {
            if (num3 == 0)
            {
                num = pts[num3].X;
                num2 = pts[num3].Y;
                continue;
            }
            if (pts[num3].X > num)
            {
                num = pts[num3].X;
            }
            if (pts[num3].Y > num2)
            {
                num2 = pts[num3].Y;
            }
        }
        return new PointF(num, num2);
    }

    /// <summary>
    /// Draws the background and black centered text in bounds inset 3 units horizontally and 1
    /// vertically, then, when aqek holds an anchor, a line with an arrow head at that anchor
    /// leading to one corner of the box.
    /// </summary>
    internal static void DrawComment(RenderContext graphics, ShapeStyle pageSetting)
    {
        DrawBackground(graphics, pageSetting);
        RectangleF rect = pageSetting.aqfk();
        rect.Inflate(-3f, -1f);
        BoundsCalculator.DrawRotatedLabel(graphics, pageSetting, rect, pageSetting.aqfy(), LabelOrientation.center, pageSetting.aqfn(), Color.Black, ShapeKind3.leftTop, ShapeKind3.rightBottom);
        // PointF.Empty is (0, 0), so an anchor exactly at the origin counts as no anchor and no
        // arrow is drawn.
        if (pageSetting.aqek == PointF.Empty)
        {
            return;
        }
        RectangleF aqfk = pageSetting.aqfk();
        PointF topLeft = new PointF(aqfk.X, aqfk.Y);
        PointF topRight = new PointF(aqfk.Right, aqfk.Y);
        PointF bottomRight = new PointF(aqfk.Right, aqfk.Bottom);
        Pen pen = BoundsCalculator.CreatePen(pageSetting.aqfm());
        // StartCap belongs to the first point given to DrawLine, which is aqek, so the arrow head
        // sits at the anchor and the plain end touches the box.
        pen.StartCap = LineCap.ArrowAnchor;
        PointF target;
        // Corner choice: top-left when the anchor lies left of the box, otherwise bottom-right
        // when it lies below the bottom edge, otherwise top-right. For a box spanning X 100–200
        // and Y 50–80, an anchor at (60, 300) picks top-left, (150, 300) bottom-right and (250,
        // 20) top-right.
        if (topLeft.X > pageSetting.aqek.X)
        {
            target = topLeft;
        }
        else if (bottomRight.Y < pageSetting.aqek.Y)
        {
            target = bottomRight;
        }
        else
        {
            target = topRight;
        }
        graphics.DrawLine(pen, pageSetting.aqek, target);
    }

    /// <summary>
    /// Fills the bounds, loads the picture held in aqej through LoadImage, draws it cropped by the
    /// four fractions from aqej.fra(), rotated and flipped when aqef allows, disposes the image,
    /// and then draws a border just outside the picture.
    /// </summary>
    internal static void DrawPicture(RenderContext graphics, ShapeStyle pageSetting)
    {
        RectangleF rect = new RectangleF(pageSetting.aqfh(), pageSetting.aqfi(), pageSetting.aqfd(), pageSetting.aqff());
        if (!pageSetting.aqfl().adfj())
        {
            Brush brush = BoundsCalculator.CreateBrush(pageSetting.aqfl(), rect);
            graphics.FillRectangle(brush, rect);
        }
        // aqej is cast to PictureData; an object of another type makes the cast throw, while null
        // passes through and LoadImage then returns null.
        PictureData obj = (PictureData)pageSetting.aqej;
        Image image = LoadImage(obj);
        // With no image the method stops here, so the border is skipped as well.
        if (image == null)
        {
            return;
        }
        double left = pageSetting.aqej.fra().fnx();
        double right = pageSetting.aqej.fra().fny();
        double top = pageSetting.aqej.fra().fnv();
        double bottom = pageSetting.aqej.fra().fnw();
        // The crop fractions apply to the image's pixel size: a 200×100 image with left 0.1, right
        // 0.2, top 0 and bottom 0.5 gives source x 20, y 0, width 140 and height 50.
        float num = (float)(image.Size.Width * left);
        float num2 = (float)(image.Size.Height * top);
        float width = (float)(image.Size.Width * (1.0 - left - right));
        float height = (float)(image.Size.Height * (1.0 - top - bottom));
        // The source rectangle is widened by half a pixel on each side, so the example becomes
        // (19.5, -0.5, 141, 51).
        RectangleF srcRect = new RectangleF(num - 0.5f, num2 - 0.5f, width + 1f, height + 1f);
        // A rotation by aqfj() degrees about the shape's center is set only when aqef is also
        // true; it stays on the context after the method returns, so the border below is drawn
        // rotated too.
        if (pageSetting.aqfj() != 0 && pageSetting.aqef)
        {
            int num3 = (int)(pageSetting.aqfd() / 2f);
            int num4 = (int)(pageSetting.aqff() / 2f);
            graphics.TranslateTransform(pageSetting.aqfh(), pageSetting.aqfi());
            graphics.TranslateTransform((float)num3, (float)num4);
            graphics.RotateTransform((float)pageSetting.aqfj());
            graphics.TranslateTransform(-pageSetting.aqfd() / 2f, -pageSetting.aqff() / 2f);
            graphics.TranslateTransform(-pageSetting.aqfh(), -pageSetting.aqfi());
        }
        // No cropping: when aqef is true the flips are applied to the loaded image itself, aqgg()
        // flipping it horizontally and aqgf() using Rotate180FlipX, which amounts to a vertical
        // flip; the whole image is then stretched over the bounds.
        if (left + right + top + bottom == 0.0)
        {
            if (pageSetting.aqef)
            {
                if (pageSetting.aqgg())
                {
                    image.RotateFlip(RotateFlipType.RotateNoneFlipX);
                }
                if (pageSetting.aqgf())
                {
                    image.RotateFlip(RotateFlipType.Rotate180FlipX);
                }
            }
            graphics.DrawImage(image, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting.aqfd(), pageSetting.aqff());
        }
        else if (pageSetting.aqef && (pageSetting.aqgg() || pageSetting.aqgf()))
        {
            Bitmap bitmap = new Bitmap((int)srcRect.Width, (int)srcRect.Height);
            Graphics graphics2 = Graphics.FromImage(bitmap);
            graphics2.DrawImage(image, new RectangleF(0f, 0f, srcRect.Width, srcRect.Height), srcRect, GraphicsUnit.Pixel);
            if (pageSetting.aqgg())
            {
                bitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
            }
            if (pageSetting.aqgf())
            {
                bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
            }
            graphics.DrawImage(bitmap, rect, new RectangleF(0f, 0f, srcRect.Width, srcRect.Height), GraphicsUnit.Pixel);
        }
        else
        {
            // Cropping without flips draws the source rectangle straight into the bounds.
            graphics.DrawImage(image, rect, srcRect, GraphicsUnit.Pixel);
        }
        image.Dispose();
        // The border pen is built with both caps switched to lineNone and the previous caps
        // restored afterwards; the rectangle grows by half the stroke so the stroke lies outside
        // the picture, a 2-unit line growing each side by 1.
        if (!pageSetting.aqfm().ajtv())
        {
            CapType startCap = pageSetting.aqfm().ajuc();
            CapType endCap = pageSetting.aqfm().ajuf();
            pageSetting.aqfm().ajtu(CapType.lineNone);
            pageSetting.aqfm().ajtw(CapType.lineNone);
            Pen pen = BoundsCalculator.CreatePen(pageSetting.aqfm());
            rect.Inflate(pageSetting.aqfm().ajub() / 2f, pageSetting.aqfm().ajub() / 2f);
            graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
            pageSetting.aqfm().ajtu(startCap);
            pageSetting.aqfm().ajtw(endCap);
        }
    }

    /// <summary>
    /// Decodes the byte array from the CellValueRecord in aqej and stretches it over the bounds,
    /// then draws the same outside border as DrawPicture; a null or empty array draws only the
    /// border.
    /// </summary>
    internal static void DrawEmbeddedPicture(RenderContext graphics, ShapeStyle pageSetting)
    {
        RectangleF rect = new RectangleF(pageSetting.aqfh(), pageSetting.aqfi(), pageSetting.aqfd(), pageSetting.aqff());
        // aqej must be a CellValueRecord here; no fill and no crop, rotation or flip apply to this
        // picture.
        byte[] array = ((CellValueRecord)pageSetting.aqej).aiwy();
        if (array != null)
        {
            Stream memoryStream = new MemoryStream(array);
            if (memoryStream.Length != 0L)
            {
                Image image = Image.FromStream(memoryStream);
                graphics.DrawImage(image, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting.aqfd(), pageSetting.aqff());
                // The image is disposed before the stream is closed, since an image made by
                // Image.FromStream needs its stream open for as long as it lives.
                image.Dispose();
            }
            memoryStream.Close();
        }
        if (!pageSetting.aqfm().ajtv())
        {
            CapType startCap = pageSetting.aqfm().ajuc();
            CapType endCap = pageSetting.aqfm().ajuf();
            pageSetting.aqfm().ajtu(CapType.lineNone);
            pageSetting.aqfm().ajtw(CapType.lineNone);
            Pen p = BoundsCalculator.CreatePen(pageSetting.aqfm());
            rect.Inflate(pageSetting.aqfm().ajub() / 2f, pageSetting.aqfm().ajub() / 2f);
            graphics.DrawRectangle(p, rect.X, rect.Y, rect.Width, rect.Height);
            pageSetting.aqfm().ajtu(startCap);
            pageSetting.aqfm().ajtw(endCap);
        }
    }

    /// <summary>
    /// Resolves a picture to an Image, trying embedded bytes first and then, only when IsLocked()
    /// is true, the SourceLink, either fetched through WebClient or read as a file path. It returns
    /// null for null input, empty bytes, a picture with no bytes whose IsLocked() is false, a
    /// failed fetch or a missing file; the caller owns the result and disposes it.
    /// </summary>
    internal static Image LoadImage(PictureData bdp)
    {
        if (bdp == null)
        {
            return null;
        }
        // Embedded bytes win even when a link is also set; decoding errors on this path are not
        // caught, unlike on the fetch path below.
        if (bdp.Data() != null)
        {
            MemoryStream memoryStream = new MemoryStream(bdp.Data());
            if (memoryStream.Length != 0L)
            {
                return Image.FromStream(memoryStream);
            }
            return null;
        }
        if (!bdp.IsLocked())
        {
            return null;
        }
        string myImageFileStr = bdp.SourceLink();
        // Links containing the string RecordTableEnumerator.b returns for 4 are opened with
        // WebClient.OpenRead; any exception during the request or the decode gives null.
        if (myImageFileStr.IndexOf(RecordTableEnumerator.b("", 4)) >= 0)
        {
            try
            {
                Stream stream = new WebClient().OpenRead(myImageFileStr);
                if (stream != null)
                {
                    return Image.FromStream(stream);
                }
                return null;
            }
            catch
            {
                return null;
            }
        }
        // Any other link is treated as a file path; Image.FromFile keeps the file locked until the
        // returned image is disposed.
        if (!File.Exists(myImageFileStr))
        {
            return null;
        }
        return Image.FromFile(myImageFileStr);
    }

    /// <summary>
    /// Reports whether the loaded picture is a Bitmap with a pixel whose alpha is below 255,
    /// stopping at the first such pixel; null results and non-bitmap images give false. Pixels are
    /// read one by one with GetPixel, so the cost grows with the image's pixel count.
    /// </summary>
    internal static bool HasTransparency(PictureData bdp)
    {
        if (LoadImage(bdp) is Bitmap)
        {
            Bitmap bitmap = (Bitmap)LoadImage(bdp);
            for (int num = 1; num < bitmap.Width; num++)
            {
                for (int num2 = 1; num2 < bitmap.Height; num2++)
                {
                    Color pixel = bitmap.GetPixel(num, num2);
                    if (pixel.A < 255)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Returns the axis-aligned rectangle inscribed in the ellipse that fills rect, sharing its
    /// center: each side is the matching side times cos 45 degrees, about 0.707. Two inscribed
    /// squares are built at rect's corner from the half-width and half-height; the horizontal
    /// position and width come from the square on the half-width and the vertical ones from the
    /// square on the half-height, flag only recording which of the two is larger.
    /// </summary>
    private static RectangleF GetInscribedRectangle(RectangleF rect)
    {
        float first;
        float second;
        bool flag;
        if (rect.Width > rect.Height)
        {
            flag = true;
            first = rect.Height / 2f;
            second = rect.Width / 2f;
        }
        else
        {
            flag = false;
            first = rect.Width / 2f;
            second = rect.Height / 2f;
        }
        RectangleF rectangleF = GetInscribedSquare(first, rect.Location);
        RectangleF rectangleF2 = GetInscribedSquare(second, rect.Location);
        PointF location = default(PointF);
        SizeF size = default(SizeF);
        if (flag)
        {
            location.X = rectangleF2.Left;
            location.Y = rectangleF.Top;
            size.Width = rectangleF2.Width;
            size.Height = rectangleF.Height;
        }
        else
        {
            location.X = rectangleF.Left;
            location.Y = rectangleF2.Top;
            size.Width = rectangleF.Width;
            size.Height = rectangleF2.Height;
        }
        return new RectangleF(location, size);
    }

    /// <summary>
    /// Square inscribed in the circle of the given radius whose bounding box starts at pt: center
    /// at (pt.X + r, pt.Y + r) and side 2r·cos 45°. For r = 10 the side is about 14.14, and the
    /// corner sits about 2.93 units in from pt on both axes.
    /// </summary>
    private static RectangleF GetInscribedSquare(float radius, PointF pt)
    {
        float cx = pt.X + radius;
        float cy = pt.Y + radius;
        // Pi over four, where cosine and sine are equal, so the square's offset is the same on
        // both axes.
        double da = 0.7853981633974483;
        float x = (float)(cx - radius * Math.Cos(da));
        float y = (float)(cy - radius * Math.Sin(da));
        float num = (float)(2f * radius * Math.Cos(da));
        return new RectangleF(x, y, num, num);
    }

    /// <summary>
    /// Shared fill and border for rectangular shapes: fills the bounds with a path brush unless
    /// aqfl().adfj() is true, then, unless aqfm().ajtv() is true, strokes a rectangle with both
    /// caps switched to lineNone for the pen and restored afterwards, so the caller's line settings
    /// end unchanged.
    /// </summary>
    private static void DrawBackground(RenderContext graphics, ShapeStyle pageSetting)
    {
        if (!pageSetting.aqfl().adfj())
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddRectangle(pageSetting.aqfk());
            Brush brush = BoundsCalculator.CreatePathBrush(pageSetting.aqfl(), graphicsPath);
            graphics.FillRectangle(brush, pageSetting.aqfk());
        }
        if (pageSetting.aqfm().ajtv())
        {
            return;
        }
        CapType startCap = pageSetting.aqfm().ajuc();
        CapType endCap = pageSetting.aqfm().ajuf();
        pageSetting.aqfm().ajtu(CapType.lineNone);
        pageSetting.aqfm().ajtw(CapType.lineNone);
        Pen pen = BoundsCalculator.CreatePen(pageSetting.aqfm());
        // Strokes wider than 1 take (aqfh(), aqfi()) as the corner; thinner ones take the point
        // from aqgh(); the size is aqfd() by aqff() in both cases.
        if (pageSetting.aqfm().ajub() > 1f)
        {
            graphics.DrawRectangle(pen, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting.aqfd(), pageSetting.aqff());
        }
        else
        {
            graphics.DrawRectangle(pen, pageSetting.aqgh().X, pageSetting.aqgh().Y, pageSetting.aqfd(), pageSetting.aqff());
        }
        pageSetting.aqfm().ajtu(startCap);
        pageSetting.aqfm().ajtw(endCap);
    }

    /// <summary>
    /// Draws a raised Control-colored button in rect: a white highlight one unit in on the left,
    /// ControlDark lines along the bottom and one unit in on the right, and a black outline down
    /// the right edge and along Bottom + 1, so the drawing reaches one unit below rect.
    /// </summary>
    private static void DrawScrollButton(RenderContext graphics, RectangleF rect)
    {
        graphics.FillRectangle(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), rect.X, rect.Y, rect.Width, rect.Height);
        graphics.DrawLine(new Pen(Color.White), rect.X + 1f, rect.Y + 1f, rect.X + 1f, rect.Bottom - 1f);
        graphics.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), rect.X + 1f, rect.Bottom, rect.Right - 2f, rect.Bottom);
        graphics.DrawLine(new Pen(Color.FromKnownColor(KnownColor.ControlDark)), rect.Right - 1f, rect.Y + 1f, rect.Right - 1f, rect.Bottom - 1f);
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddLine(rect.Right, rect.Y, rect.Right, rect.Bottom);
        graphicsPath.AddLine(rect.Right - 1f, rect.Bottom, rect.Right, rect.Bottom);
        graphicsPath.AddLine(rect.Right - 1f, rect.Bottom, rect.Right - 1f, rect.Bottom + 1f);
        graphicsPath.AddLine(rect.X, rect.Bottom + 1f, rect.Right - 1f, rect.Bottom + 1f);
        graphics.DrawPath(new Pen(Color.Black), graphicsPath);
    }

    /// <summary>
    /// Most remaining methods share this form: build the renderer class for one shape kind from the
    /// context, the style's aqfh()/aqfi() origin and the style, then call hcg() on it; all drawing
    /// details for that kind live in the class.
    /// </summary>
    internal static void DrawShapeRenderer(RenderContext graphics, ShapeStyle pageSetting)
    {
        new ShapeRenderer(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawBorderedShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new BorderedShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawArcBarSymbol(RenderContext graphics, ShapeStyle pageSetting)
    {
        new ArcBarSymbol(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape1779(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr1779(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawChamferedShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new ChamferedShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawTriangleShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new TriangleShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape438(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr438(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape3574(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr3574(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawTrapezoidTabShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new TrapezoidTabShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawDiamondShape2(RenderContext graphics, ShapeStyle pageSetting)
    {
        new DiamondShape2(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawPentagonShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new PentagonShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape1525(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr1525(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape3962(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr3962(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape6113(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr6113(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShapeOutline(RenderContext graphics, ShapeStyle pageSetting)
    {
        new ShapeOutline(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape4922(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr4922(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape4390(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr4390(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawRoundedCornerShape2(RenderContext graphics, ShapeStyle pageSetting)
    {
        new RoundedCornerShape2(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawRoundedCornerShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new RoundedCornerShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    /// <summary>
    /// OutlineShape is constructed first, but for strokes wider than 1 it is never drawn; the shape
    /// is drawn as a straight line by DrawLineShape instead, which also writes aqek/aqel when the
    /// line is slanted.
    /// </summary>
    internal static void DrawOutlineShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        OutlineShape outlineShape = new OutlineShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting);
        if (pageSetting.aqfm().ajub() > 1f)
        {
            DrawLineShape(graphics, pageSetting);
            return;
        }
        outlineShape.hcg();
    }

    /// <summary>
    /// Like every wrapper here, this sets no transform or clip itself, so any rotation, flipping
    /// and restoring of graphics state is left to RotatedShapeOutline.
    /// </summary>
    internal static void DrawRotatedShapeOutline(RenderContext graphics, ShapeStyle pageSetting)
    {
        new RotatedShapeOutline(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawFlippedRenderer(RenderContext graphics, ShapeStyle pageSetting)
    {
        new FlippedRenderer(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape2416(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr2416(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    /// <summary>
    /// The origin is passed separately from the style, though the same aqfh()/aqfi() values could
    /// be read from the style itself.
    /// </summary>
    internal static void DrawCalloutShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new CalloutShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShapeGeometry(RenderContext graphics, ShapeStyle pageSetting)
    {
        new ShapeGeometry(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape6647(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr6647(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawArrowShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new ArrowShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawGaugeSpanShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new GaugeSpanShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawPointerShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new PointerShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape3070(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr3070(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape4615(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr4615(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape1711(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr1711(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape6054(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr6054(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape2388(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr2388(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape5516(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr5516(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawSidedShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new SidedShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape447(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr447(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape3725(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr3725(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape4950(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr4950(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawPolygonShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new PolygonShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape4271(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr4271(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape151(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr151(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape5669(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr5669(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawSegmentedBorderShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new SegmentedBorderShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape560(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr560(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape3705(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr3705(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape6522(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr6522(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape2934(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr2934(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape4043(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr4043(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape4592(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr4592(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawCrossBarShapeGeometry(RenderContext graphics, ShapeStyle pageSetting)
    {
        new CrossBarShapeGeometry(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShadowedBox(RenderContext graphics, ShapeStyle pageSetting)
    {
        new ShadowedBox(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape5913(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr5913(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape249(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr249(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawHeptagonShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new HeptagonShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape6275(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr6275(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape4508(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr4508(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape4413(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr4413(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape1301(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr1301(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape4993(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr4993(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShapeLayerRenderer(RenderContext graphics, ShapeStyle pageSetting)
    {
        new ShapeLayerRenderer(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape2218(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr2218(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawQuadrantFrame(RenderContext graphics, ShapeStyle pageSetting)
    {
        new QuadrantFrame(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape360(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr360(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape3543(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr3543(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape6009(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr6009(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape5974(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr5974(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape677(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr677(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape4046(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr4046(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawCurvedTabStyle(RenderContext graphics, ShapeStyle pageSetting)
    {
        new CurvedTabStyle(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape3361(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr3361(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape2419(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr2419(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape4609(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr4609(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawCutCornerShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new CutCornerShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape2624(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr2624(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape3885(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr3885(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape5582(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr5582(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawDiamondShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new DiamondShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape5480(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr5480(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape1160(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr1160(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawBracketShapePath(RenderContext graphics, ShapeStyle pageSetting)
    {
        new BracketShapePath(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape4419(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr4419(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawCylinderRenderer(RenderContext graphics, ShapeStyle pageSetting)
    {
        new CylinderRenderer(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape5771(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr5771(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape6468(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr6468(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape2022(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr2022(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape1603(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr1603(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape5888(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr5888(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawCloudShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new CloudShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape5203(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr5203(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape4416(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr4416(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape5707(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr5707(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawNotchedFrameShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new NotchedFrameShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape3230(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr3230(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape536(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr536(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape6680(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr6680(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape3602(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr3602(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape815(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr815(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape3268(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr3268(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape1950(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr1950(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape1783(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr1783(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape6135(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr6135(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawPathFigureShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new PathFigureShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawArcChevronShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new ArcChevronShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape4304(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr4304(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape3716(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr3716(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape5682(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr5682(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape1409(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr1409(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawStarShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new StarShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape5586(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr5586(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape5969(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr5969(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape1703(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr1703(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape3432(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr3432(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape2793(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr2793(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape1753(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr1753(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape13(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr13(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawParallelogramShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new ParallelogramShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape4905(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr4905(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape5020(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr5020(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape292(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr292(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawCalloutPolygonGeometry(RenderContext graphics, ShapeStyle pageSetting)
    {
        new CalloutPolygonGeometry(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape4148(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr4148(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape282(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr282(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape4690(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr4690(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawMirroredShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new MirroredShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawOrientedRenderer(RenderContext graphics, ShapeStyle pageSetting)
    {
        new OrientedRenderer(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawArrowShape3(RenderContext graphics, ShapeStyle pageSetting)
    {
        new ArrowShape3(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape4195(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr4195(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape1107(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr1107(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawOrientedFrameRenderer(RenderContext graphics, ShapeStyle pageSetting)
    {
        new OrientedFrameRenderer(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    /// <summary>
    /// Builds belsarel58 with the same four arguments as the other entries.
    /// </summary>
    internal static void DrawShape1258(RenderContext graphics, ShapeStyle pageSetting)
    {
        new belsarel58(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape5256(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr5256(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape2884(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr2884(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape4637(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr4637(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape6510(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr6510(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawOrientationRenderer(RenderContext graphics, ShapeStyle pageSetting)
    {
        new OrientationRenderer(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape3280(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr3280(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape5968(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr5968(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape3065(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr3065(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape4405(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr4405(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawRoundedButtonShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new RoundedButtonShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape6607(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr6607(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawBezierFrameShape(RenderContext graphics, ShapeStyle pageSetting)
    {
        new BezierFrameShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape2574(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr2574(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape3533(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr3533(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape5349(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr5349(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape5449(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr5449(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    /// <summary>
    /// Builds the same PathFigureShape as DrawPathFigureShape with the same arguments, so both
    /// entries draw identically.
    /// </summary>
    internal static void DrawPathFigureShapeAlt(RenderContext graphics, ShapeStyle pageSetting)
    {
        new PathFigureShape(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape1970(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr1970(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape783(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr783(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape2734(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr2734(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape6721(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr6721(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    internal static void DrawShape4505(RenderContext graphics, ShapeStyle pageSetting)
    {
        new spr4505(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }

    /// <summary>
    /// Last of the delegating entries; ShapePainter receives the same context, origin and style as
    /// all the others and does its drawing in hcg().
    /// </summary>
    internal static void DrawShapePainter(RenderContext graphics, ShapeStyle pageSetting)
    {
        new ShapePainter(graphics, pageSetting.aqfh(), pageSetting.aqfi(), pageSetting).hcg();
    }
}
