using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// The pen, brush and text helpers under the names the older painters call them by (as
/// DrawingStyles, DrawingStyles.cs being the older copy of these helpers).
/// </summary>
internal partial struct LabelLayout3
{
	internal static Brush CreatePathBrushSized(FillInfo fill, GraphicsPath path, float width, float height)
	{
		return CreatePathBrush(fill, path);
	}

	internal static Brush CreateRectBrush(FillInfo fill, RectangleF bounds)
	{
		using (GraphicsPath path = new GraphicsPath())
		{
			path.AddRectangle(bounds);
			return CreatePathBrush(fill, path);
		}
	}

	/// <summary>
	/// A solid fill shaded for one face of a raised shape: each channel moves by offset, is kept in
	/// 0..255 and is then scaled by factor; gradients and empty fills are drawn as they are.
	/// </summary>
	internal static Brush CreateRectBrushSized(FillInfo fill, RectangleF bounds, float factor, float offset)
	{
		if (fill.aeha() || fill.aehd())
		{
			return CreateRectBrush(fill, bounds);
		}
		Color color = fill.aehc();
		float red = Math.Max(0f, Math.Min(color.R + (int)offset, 255f)) * factor;
		float green = Math.Max(0f, Math.Min(color.G + (int)offset, 255f)) * factor;
		float blue = Math.Max(0f, Math.Min(color.B + (int)offset, 255f)) * factor;
		return new SolidBrush(Color.FromArgb(color.A, (int)red, (int)green, (int)blue));
	}

	internal static float GetFontSpacing(Font font)
	{
		return LineSpacing(font);
	}

	internal static void DrawTextInRect(RenderContext2 context, ShapeStyle5 shape, RectangleF bounds, string text, FillStyle3 direction, Font font, Color color, ShapeKind2 horizontalAlignment, ShapeKind2 verticalAlignment)
	{
		DrawRotatedText(context, shape, bounds, text, direction, font, color, horizontalAlignment, verticalAlignment);
	}
}
