/*
 * Draws an irregular pointed outline from a fixed list of 28 fractional points and places the
 * shape's text in a smaller box inside it. CreatePath scales each point by the bounds. DrawContent
 * takes a sub-rectangle of the text area, shrinks it for the line width, indents it for the
 * alignment and shifts it by the text offset. The result goes to LabelLayout3.DrawRotatedText.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class StarOutlineShape : ShapePainter2
{
    internal StarOutlineShape(RenderContext2 context, float originX, float originY, ShapeStyle5 style)
        : base(context, originX, originY, style)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        // Each point is (X + fx*Width, Y + fy*Height) with fx and fy between 0 and 1, so the
        // outline stays within bounds and stretches with it; with bounds 200 by 100 at the origin,
        // point 6 lands at (137.32, 0).
        PointF[] pointFArray = new PointF[28];
        pointFArray[0] = new PointF(bounds.X + 0.0557f * bounds.Width, bounds.Y + 0.3832f * bounds.Height);
        pointFArray[1] = new PointF(bounds.X + 0.2516f * bounds.Width, bounds.Y + 0.3641f * bounds.Height);
        pointFArray[2] = new PointF(bounds.X + 0.2103f * bounds.Width, bounds.Y + 0.1712f * bounds.Height);
        pointFArray[3] = new PointF(bounds.X + 0.3979f * bounds.Width, bounds.Y + 0.2962f * bounds.Height);
        pointFArray[4] = new PointF(bounds.X + 0.4516f * bounds.Width, bounds.Y + 0.0898f * bounds.Height);
        pointFArray[5] = new PointF(bounds.X + 0.532f * bounds.Width, bounds.Y + 0.2038f * bounds.Height);
        // Points 6, 10, 22 and 26 use a fraction of 0 or 1, so the outline touches the top, right,
        // bottom and left edges there.
        pointFArray[6] = new PointF(bounds.X + 0.6866f * bounds.Width, bounds.Y + 0f * bounds.Height);
        pointFArray[7] = new PointF(bounds.X + 0.6742f * bounds.Width, bounds.Y + 0.269f * bounds.Height);
        pointFArray[8] = new PointF(bounds.X + 0.8351f * bounds.Width, bounds.Y + 0.1495f * bounds.Height);
        pointFArray[9] = new PointF(bounds.X + 0.7588f * bounds.Width, bounds.Y + 0.3044f * bounds.Height);
        pointFArray[10] = new PointF(bounds.X + 1f * bounds.Width, bounds.Y + 0.3098f * bounds.Height);
        pointFArray[11] = new PointF(bounds.X + 0.7876f * bounds.Width, bounds.Y + 0.4375f * bounds.Height);
        pointFArray[12] = new PointF(bounds.X + 0.8474f * bounds.Width, bounds.Y + 0.5245f * bounds.Height);
        pointFArray[13] = new PointF(bounds.X + 0.7588f * bounds.Width, bounds.Y + 0.5734f * bounds.Height);
        pointFArray[14] = new PointF(bounds.X + 0.8742f * bounds.Width, bounds.Y + 0.7228f * bounds.Height);
        pointFArray[15] = new PointF(bounds.X + 0.6784f * bounds.Width, bounds.Y + 0.6658f * bounds.Height);
        pointFArray[16] = new PointF(bounds.X + 0.6928f * bounds.Width, bounds.Y + 0.8043f * bounds.Height);
        pointFArray[17] = new PointF(bounds.X + 0.5649f * bounds.Width, bounds.Y + 0.7391f * bounds.Height);
        pointFArray[18] = new PointF(bounds.X + 0.5402f * bounds.Width, bounds.Y + 0.875f * bounds.Height);
        pointFArray[19] = new PointF(bounds.X + 0.4598f * bounds.Width, bounds.Y + 0.8043f * bounds.Height);
        pointFArray[20] = new PointF(bounds.X + 0.4062f * bounds.Width, bounds.Y + 0.913f * bounds.Height);
        pointFArray[21] = new PointF(bounds.X + 0.3505f * bounds.Width, bounds.Y + 0.8397f * bounds.Height);
        pointFArray[22] = new PointF(bounds.X + 0.2287f * bounds.Width, bounds.Y + 1f * bounds.Height);
        pointFArray[23] = new PointF(bounds.X + 0.2247f * bounds.Width, bounds.Y + 0.8451f * bounds.Height);
        pointFArray[24] = new PointF(bounds.X + 0.0619f * bounds.Width, bounds.Y + 0.8261f * bounds.Height);
        pointFArray[25] = new PointF(bounds.X + 0.1567f * bounds.Width, bounds.Y + 0.712f * bounds.Height);
        pointFArray[26] = new PointF(bounds.X + 0f * bounds.Width, bounds.Y + 0.5978f * bounds.Height);
        pointFArray[27] = new PointF(bounds.X + 0.1835f * bounds.Width, bounds.Y + 0.538f * bounds.Height);
        // AddPolygon closes the figure, joining point 27 back to point 0.
        graphicsPath.AddPolygon(pointFArray);
        return graphicsPath;
    }

    internal override void DrawContent()
    {
        // The text box starts 28% across and 36% down the text area and is 37% wide and 40% high:
        // a text area of 100 by 50 at the origin gives (28, 18, 37, 20).
        RectangleF textArea = ShapeData.GetTextArea();
        float left = textArea.X;
        textArea = ShapeData.GetTextArea();
        float x = left + textArea.Width * 0.28f;
        textArea = ShapeData.GetTextArea();
        float top = textArea.Y;
        textArea = ShapeData.GetTextArea();
        float y = top + textArea.Height * 0.36f;
        textArea = ShapeData.GetTextArea();
        float width = textArea.Width * 0.37f;
        textArea = ShapeData.GetTextArea();
        RectangleF rectangleF = new RectangleF(x, y, width, textArea.Height * 0.4f);

        // Half the line width comes off each side so text keeps clear of the stroke; with line
        // width 2 the box above becomes (29, 19, 35, 18).
        if (!ShapeData.GetLine().IsEmpty())
            rectangleF.Inflate(-(ShapeData.GetLine().GetWidth() / 2f), -(ShapeData.GetLine().GetWidth() / 2f));

        // The indent is one line spacing of the shape's font: left and justified text move right
        // by it, right and distributed text lose it from the width, and other alignments leave the
        // box as it is.
        float indent = LabelLayout3.LineSpacing(ShapeData.GetFont());
        if (ShapeData.GetHorizontalAlignment() == ShapeKind2.Left || ShapeData.GetHorizontalAlignment() == ShapeKind2.Justify)
            rectangleF.X += indent;
        else if (ShapeData.GetHorizontalAlignment() == ShapeKind2.Right || ShapeData.GetHorizontalAlignment() == ShapeKind2.Distributed)
            rectangleF.Width -= indent;

        // The text offset is applied after the indent, moving the box without resizing it.
        rectangleF.X += (float)ShapeData.GetTextOffset().GetX();
        rectangleF.Y += (float)ShapeData.GetTextOffset().GetY();
        LabelLayout3.DrawRotatedText(Graphics, ShapeData, rectangleF, ShapeData.GetText(), ShapeData.GetTextOptions(), ShapeData.GetFont(), ShapeData.GetFontColor(), ShapeData.GetHorizontalAlignment(), ShapeData.GetVerticalAlignment());
    }
}
