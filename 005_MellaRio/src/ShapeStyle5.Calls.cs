using System.Drawing;

/// <summary>
/// The shape's values under a third set of names that some ShapeElement painters call: left (armn),
/// top (armo), width (armk), height (arml), bounds (armr), fill (arms), line (armt); and the text
/// margins, direction, position, bounds and text direction under other plain names.
/// </summary>
internal partial class ShapeStyle5
{
	internal float armo() { return bounds.Y; }
	internal float armk() { return bounds.Width; }
	internal float arml() { return bounds.Height; }
	internal FillInfo arms() { return fill; }
	internal LineStyle4 armt() { return line; }
	internal ShapeMargins5 GetTextMargins() { return margins; }
	internal ShapeMargins5 GetTextMargin() { return margins; }
	internal int FlipKind { get { return arme; } }
	internal int ArrowDirection { get { return arme; } }
	internal float GetX() { return bounds.X; }
	internal float GetY() { return bounds.Y; }
	internal RectangleF GetArrowRectangle() { return bounds; }
	internal FillStyle3 GetTextFrame() { return textDirection; }
}

/// <summary>
/// armn and armr are fields of ShapeStyle5 (a point and the adjustments); the painters that call
/// them as methods mean the left edge and the bounds, reached here.
/// </summary>
internal static class ShapeStyle5Calls
{
	internal static float armn(this ShapeStyle5 shape)
	{
		return shape.autk();
	}

	internal static RectangleF armr(this ShapeStyle5 shape)
	{
		return shape.autr();
	}
}
