using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// The pen, brush and rotated-text helpers as the ShapeElement painters call them on ShapeGeometry2,
/// over the line and fill of ShapeStyle5: they are LabelLayout3's.
/// </summary>
internal partial struct ShapeGeometry2
{
	internal static Pen CreatePen(LineStyle4 line)
	{
		return LabelLayout3.CreatePen(line);
	}

	internal static Brush CreatePathBrush(FillInfo fill, GraphicsPath path)
	{
		return LabelLayout3.CreatePathBrush(fill, path);
	}

	internal static void DrawRotatedText(RenderContext2 context, ShapeStyle5 shape, RectangleF bounds, string text, FillStyle3 direction, Font font, Color color, ShapeKind2 horizontalAlignment, ShapeKind2 verticalAlignment)
	{
		LabelLayout3.DrawRotatedText(context, shape, bounds, text, direction, font, color, horizontalAlignment, verticalAlignment);
	}
}
