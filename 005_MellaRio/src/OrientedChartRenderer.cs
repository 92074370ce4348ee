/*
 * Draws a shape element onto a Graphics surface, first flipping or rotating the surface by the
 * element's orientation and then drawing either a plain rectangle or a formula-driven outline. The
 * constructor changes the shared graphics transform, so every later draw call on that surface,
 * including Render and LayoutContent, runs in the flipped coordinates. Render decides between the
 * two drawings from the element's adjust values, then fills and strokes the result. Render then
 * calls LayoutContent, which places the element's text in an inset rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Renderer tied to one element; it uses the element, graphics and origin fields it inherits from
/// ShapeElement.
/// </summary>
class OrientedChartRenderer : ShapeElement
{

    /// <summary>
    /// Multiplies a reflection onto the current transform after base setup, so it adds to any
    /// transform already in place rather than replacing it.
    /// </summary>
    internal OrientedChartRenderer(RenderContext context, float x, float y, ShapeStyle3 style)
      : base(context, x, y, style)
    {
        switch (this.element.Orientation)
        {
            // Orientation 2 mirrors vertically: y' = height - y, so with a canvas height of 100 a
            // point at y=30 lands at y=70.
            case 2:
                {
                    float w = ((float)1);
                    float m12 = ((float)0);
                    float m21 = ((float)0);
                    float z = -((float)1);
                    float offsetX = ((float)0);
                    Matrix ab = new Matrix(w, m12, m21, z, offsetX, this.element.GetCanvasBounds().Height);
                    graphics.MultiplyTransform(ab);
                    break;
                }

            case 3:
                {

                    // Orientation 3 negates both axes and shifts by canvas width and height,
                    // turning the drawing half a turn inside its bounds; with width 200 and height
                    // 100, (50,20) maps to (150,80).
                    Matrix ab = new Matrix(((float)-1), ((float)0), ((float)0), ((float)-1), this.element.GetCanvasBounds().Width, this.element.GetCanvasBounds().Height);
                    graphics.MultiplyTransform(ab);
                    break;
                }

            case 4:
                {
                    // Orientation 4 mirrors horizontally: x' = width - x.
                    Matrix matrix = new Matrix(((float)-1), ((float)0), ((float)0), ((float)1), this.element.GetCanvasBounds().Width, ((float)0));
                    graphics.MultiplyTransform(matrix);
                    break;
                }

            // Any other orientation leaves the transform unchanged.
            default:
                return;

        }
    }

    /// <summary>
    /// Draws the element either as a plain rectangle or as paths built by WorkbookModel, then lays
    /// out its text.
    /// </summary>
    internal override void Render()
    {
        

        long num2 = 0;
        long num3 = 0;
        // Defaults stay in effect when the element's adjust-value list is empty; when AdjustValues
        // itself is null, the rectangle test below is skipped and the path is built from these
        // defaults.
        num2 = -20833;
        num3 = 62500;
        if (this.element.AdjustValues != null)
        {
            if (this.element.AdjustValues.Values.Count > 0)
            {
                // The first two adjust values replace both defaults.
                num2 = Convert.ToInt64(this.element.AdjustValues.Values[0]);
                num3 = Convert.ToInt64(this.element.AdjustValues.Values[1]);
            }
            // Each extent is half the size plus the size times the absolute value over 100000;
            // with width 200 and the default -20833 it is 100 + 41.67 = 141.67.
            float num4 = (this.element.GetWidth() / ((float)2)) + (this.element.GetWidth() * Math.Abs((float)(((float)num2) / ((float)100000))));
            // With height 100 and the default 62500 this gives 50 + 62.5 = 112.5, which exceeds
            // the height.
            float num5 = (this.element.GetHeight() / ((float)2)) + (this.element.GetHeight() * Math.Abs((float)(((float)num3) / ((float)100000))));

            // Both extents fit only when each absolute value is at most 50000; only then is the
            // element drawn as a plain rectangle, its text is laid out, and Render returns before
            // the path model is built.
            if (num4 <= this.element.GetWidth() && num5 <= this.element.GetHeight())
            {
                if (!this.element.GetFill().IsNone())
                {
                    GraphicsPath graphicspath = new GraphicsPath();
                    graphicspath.AddRectangle(new RectangleF(this.element.GetLeft(), this.element.GetTop(), this.element.GetWidth(), this.element.GetHeight()));
                    // The fill brush is built against the same rectangle path that is then filled.
                    Brush brush = ShapeGeometry2.CreatePathBrush(this.element.GetFill(), graphicspath);
                    graphics.FillRectangle(brush, this.element.GetLeft(), this.element.GetTop(), this.element.GetWidth(), this.element.GetHeight());
                }
                if (!this.element.GetLine().IsNone())
                {
                    Pen pen = ShapeGeometry2.CreatePen(this.element.GetLine());
                    graphics.DrawRectangle(pen, this.element.GetLeft(), this.element.GetTop(), this.element.GetWidth(), this.element.GetHeight());
                }
                this.LayoutContent();
                return;
            }
        }

        int lenth = 0;

        // The two adjust values go to the model as unnamed entries, in the order they were read.
        NamedValue[] paths = new NamedValue[2];
        paths[0] = new NamedValue(string.Empty, (long)num2);
        paths[1] = new NamedValue(string.Empty, (long)num3);
        // Formula table handed unchanged to WorkbookModel; its operations include multiply-divide,
        // add-subtract, arctangent, cosine, sine and if-else, and only the last four entries pass
        // true as their final argument.
        FormulaToken3[] customways = new FormulaToken3[] { new FormulaToken3(string.Empty, PathCommandKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false), new FormulaToken3(string.Empty, PathCommandKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false), new FormulaToken3(string.Empty, PathCommandKind.AddSubtract, -27273042329606L, -27273042329612L, 0L, false), new FormulaToken3(string.Empty, PathCommandKind.AddSubtract, -27273042329607L, -27273042329613L, 0L, false),
            new FormulaToken3(string.Empty, PathCommandKind.MultiplyDivide, -27273042329612L, -27273042329603L, 1L, false), new FormulaToken3(string.Empty, PathCommandKind.MultiplyDivide, -27273042329613L, -27273042329602L, 1L, false), new FormulaToken3(string.Empty, PathCommandKind.ArcTan, -27273042329616L, -27273042329617L, 0L, false), new FormulaToken3(string.Empty, PathCommandKind.AddSubtract, -27273042329618L, 660000L, 0L, false),
            new FormulaToken3(string.Empty, PathCommandKind.AddSubtract, -27273042329618L, 0L, 660000L, false), new FormulaToken3(string.Empty, PathCommandKind.Cos, -27273042329640L, -27273042329619L, 0L, false), new FormulaToken3(string.Empty, PathCommandKind.Sin, -27273042329641L, -27273042329619L, 0L, false), new FormulaToken3(string.Empty, PathCommandKind.AddSubtract, -27273042329606L, -27273042329621L, 0L, false),
            new FormulaToken3(string.Empty, PathCommandKind.AddSubtract, -27273042329607L, -27273042329622L, 0L, false), new FormulaToken3(string.Empty, PathCommandKind.Cos, -27273042329640L, -27273042329620L, 0L, false), new FormulaToken3(string.Empty, PathCommandKind.Sin, -27273042329641L, -27273042329620L, 0L, false), new FormulaToken3(string.Empty, PathCommandKind.AddSubtract, -27273042329606L, -27273042329625L, 0L, false),
            new FormulaToken3(string.Empty, PathCommandKind.AddSubtract, -27273042329607L, -27273042329626L, 0L, false), new FormulaToken3(string.Empty, PathCommandKind.ArcTan, -27273042329621L, -27273042329622L, 0L, false), new FormulaToken3(string.Empty, PathCommandKind.ArcTan, -27273042329625L, -27273042329626L, 0L, false), new FormulaToken3(string.Empty, PathCommandKind.AddSubtract, -27273042329630L, 0L, -27273042329629L, false),
            new FormulaToken3(string.Empty, PathCommandKind.AddSubtract, -27273042329631L, 21600000L, 0L, false), new FormulaToken3(string.Empty, PathCommandKind.IfElse, -27273042329631L, -27273042329631L, -27273042329632L, false), new FormulaToken3(string.Empty, PathCommandKind.Cos, -27273042329640L, 2700000L, 0L, false), new FormulaToken3(string.Empty, PathCommandKind.Sin, -27273042329641L, 2700000L, 0L, false),
            new FormulaToken3(string.Empty, PathCommandKind.AddSubtract, -27273042329606L, 0L, -27273042329634L, false), new FormulaToken3(string.Empty, PathCommandKind.AddSubtract, -27273042329606L, -27273042329634L, 0L, false), new FormulaToken3(string.Empty, PathCommandKind.AddSubtract, -27273042329607L, 0L, -27273042329635L, false), new FormulaToken3(string.Empty, PathCommandKind.AddSubtract, -27273042329607L, -27273042329635L, 0L, false), new FormulaToken3(string.Empty, PathCommandKind.MultiplyDivide, -27273042329602L, 1L, 2L, true), new FormulaToken3(string.Empty, PathCommandKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
            new FormulaToken3(string.Empty, PathCommandKind.MultiplyDivide, -27273042329601L, 3L, 4L, true), new FormulaToken3(string.Empty, PathCommandKind.MultiplyDivide, -27273042329601L, 1L, 4L, true) };
        ArcAnchor[] guideways = new ArcAnchor[] { new ArcAnchor(-27273042329606L, -27273042329609L, -27273042329642L), new ArcAnchor(-27273042329636L, -27273042329638L, -27273042329642L), new ArcAnchor(-27273042329636L, -27273042329639L, -27273042329643L), new ArcAnchor(-27273042329606L, -27273042329611L, -27273042329643L), 
            new ArcAnchor(-27273042329637L, -27273042329639L, -27273042329643L), new ArcAnchor(-27273042329610L, -27273042329607L, 0L), new ArcAnchor(-27273042329637L, -27273042329638L, -27273042329642L), new ArcAnchor(-27273042329614L, -27273042329615L, -27273042329618L) };
        ArcDefinition[] handles = new ArcDefinition[] { new ArcDefinition(false, 27273042316901L, -2147483647L, 2147483647L, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L) };
        ShapePath[] adjustways = new ShapePath[1];
        // Four segment slots are allocated and the first three are set, so the fourth keeps the
        // enum's default value.
        SegmentKind2[] segments = new SegmentKind2[4];
        segments[0] = SegmentKind2.MoveTo;
        segments[1] = SegmentKind2.LineTo;
        segments[2] = SegmentKind2.ArcTo;
        // A single path built from those segments and eight operand references, with normal fill
        // mode.
        adjustways[0] = new ShapePath(segments, new long[] { -27273042329614L, -27273042329615L, -27273042329623L, -27273042329624L, -27273042329640L, -27273042329641L, -27273042329629L, -27273042329633L }, 0L, 0L, FillMode2.Normal, true, true);
        // The model combines the adjust values, formulas, anchors, handle, path and two field
        // pairs, and is switched to default mode before paths are built.
        WorkbookModel model = new WorkbookModel(paths, customways, guideways, handles, adjustways, new FieldPair(-27273042329636L, -27273042329638L), new FieldPair(-27273042329637L, -27273042329639L));
        model.Kind(RenderMode2.Default);
        float x2 = this.originX;
        float y = this.originY;
        // Origin comes from the inherited originX/originY fields and the size from GetBounds, not
        // from the canvas bounds that the constructor's transform uses.
        RectangleF rectFToDraw = new RectangleF(x2, y, element.GetBounds().Width, element.GetBounds().Height);
        // The current smoothing mode is saved so it can be restored once the paths and text have
        // been drawn.
        System.Drawing.Drawing2D.SmoothingMode smoothingMode = graphics.GetSmoothingMode();
        graphics.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        // One pen is created and reused for every path.
        Pen pen1 = ShapeGeometry2.CreatePen(this.element.GetLine());
        GraphicsPath[] distortedPath = model.BuildPaths(rectFToDraw.X, rectFToDraw.Y, rectFToDraw.Width, rectFToDraw.Height);
        lenth = distortedPath.Length;
        // If the model yields no paths, Render returns without laying out text.
        if (lenth == 0)
        {
            return;
        }
        // Each path is filled before it is stroked, so its outline is drawn over its own fill.
        for (int j = 0; j < lenth; j++)
        {
            if (!this.element.GetFill().IsNone())
            {
                // A new brush is built for each path so it matches that path's shape.
                Brush brush1 = ShapeGeometry2.CreatePathBrush(this.element.GetFill(), distortedPath[j]);
                graphics.FillPath(brush1, distortedPath[j]);
            }
            if (!this.element.GetLine().IsNone())
            {
                graphics.DrawPath(pen1, distortedPath[j]);
            }

        }
        // Text is laid out while anti-aliasing is still on, then the saved smoothing mode is
        // restored.
        this.LayoutContent();
        graphics.SetSmoothingMode(smoothingMode);
    }
   

    /// <summary>
    /// Places text in a box inset from the element bounds: 17% in from the left, 21% down, 65% wide
    /// and 60% tall; bounds of (0,0,200,100) give (34,21,130,60).
    /// </summary>
    internal override void LayoutContent()
    {
        RectangleF textLeftRF = this.element.GetBounds();
        float num7 = textLeftRF.X + (textLeftRF.Width * 0.17f);
        RectangleF rectangleF7 = this.element.GetBounds();
        float num8 = rectangleF7.Y + (rectangleF7.Height * 0.21f);
        RectangleF rectangleF8 = this.element.GetBounds();
        float width = rectangleF8.Width * 0.65f;
        RectangleF rectangleF9 = this.element.GetBounds();
        RectangleF rectFToDraw = new RectangleF(num7, num8, width, rectangleF9.Height * 0.6f);
        float num12 = 0f;
        if (!this.element.GetLine().IsNone())
        {
            // With a visible line the box shrinks by half the line weight on each side; a weight
            // of 4 turns (34,21,130,60) into (36,23,126,56).
            rectFToDraw.Inflate((float)(-(this.element.GetLine().GetWeight() / ((float)2))), (float)(-(this.element.GetLine().GetWeight() / ((float)2))));
        }
        num12 = ShapeGeometry2.GetFontPadding(this.element.GetFont());
        // Left and justify-left alignments move the box right by the font padding without
        // narrowing it, right alignments narrow it, and any other alignment leaves it unchanged.
        if (this.element.GetTextAlignment() == ShapeKind2.Left || this.element.GetTextAlignment() == ShapeKind2.JustifyLeft)
        {
            rectFToDraw.X += num12;
        }
        else if (this.element.GetTextAlignment() == ShapeKind2.Right || this.element.GetTextAlignment() == ShapeKind2.JustifyRight)
        {
            rectFToDraw.Width -= num12;
        }
        // Text-frame offsets are applied after padding, moving the box without changing its size.
        rectFToDraw.X += (float)this.element.GetTextFrame().GetOffsetX();
        rectFToDraw.Y += (float)this.element.GetTextFrame().GetOffsetY();
        // Text, format, font, color, alignment and anchor all come from the element; the helper
        // draws them inside the computed box.
        ShapeGeometry2.DrawRotatedText(this.graphics, this.element, rectFToDraw, this.element.GetText(), this.element.GetTextFormat(), this.element.GetFont(), this.element.GetFontColor(), this.element.GetTextAlignment(), this.element.GetTextAnchor());
    }
}
