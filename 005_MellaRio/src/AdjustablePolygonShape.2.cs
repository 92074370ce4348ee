/*
 * Builds a slanted four-sided outline and lays out the shape's text inside it.
 * getShapeGraphicsPath sets the slant from the shorter side of the rectangle. It scales that side
 * by the first preset adjust value over 100000, or by a fixed 0.23958 when there is no preset or
 * no adjust value. It then picks one of two mirrored point orders from AppState.Direction.
 * DrawContent shrinks the bounds for the outline stroke, then shifts or narrows the text area by a
 * quarter of the bounds width plus the font margin, depending on horizontal alignment.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
internal class AdjustablePolygonShape : ShapeBase
{
	internal AdjustablePolygonShape(RenderContext3 context, float x, float y, ShapeStyle style)
	: base(context, x, y, style)
	{
	}
	internal override System.Drawing.Drawing2D.GraphicsPath getShapeGraphicsPath(System.Drawing.RectangleF rect)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		float num = 0f;
		System.Drawing.PointF[] array;
		if (AppState.PresetGeometry == null)
		{
			// With no preset the slant is a fixed share of the shorter side: a 200 by 100
			// rectangle gives 100 * 0.23958 = 23.958.
			num = System.Math.Min(rect.Width, rect.Height) * 0.23958f;
		}
		else
		{
			if (AppState.PresetGeometry.AdjustValues.Count > 0)
			{
				// The adjust value is read in units of 100000: with 25000 on a 200 by 100
				// rectangle, num = 100 * 25000 / 100000 = 25.
				num = System.Math.Min(rect.Width, rect.Height) * System.Convert.ToSingle(AppState.PresetGeometry.AdjustValues[0]) / 100000f;
			}
			else
			{
				num = System.Math.Min(rect.Width, rect.Height) * 0.23958f;
			}
		}
		// A zero or negative slant, including one from an empty rectangle, falls back to a plain
		// rectangle. That rectangle keeps rect's own X and Y, while the polygon below is placed at
		// OffsetX and OffsetY and uses only rect's size.
		if (num <= 0f)
		{
			graphicsPath.AddRectangle(rect);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		array = new System.Drawing.PointF[4];
		// Directions 1 and 3 put the top edge to the right of the bottom edge, and 2 and 4 mirror
		// that. For example, slant 25 on 200 by 100 at offset 0 with direction 1 gives (25,0),
		// (200,0), (175,100), (0,100).
		switch (AppState.Direction)
		{
		case 1:
			array[0] = new System.Drawing.PointF(num + OffsetX, OffsetY);
			array[1] = new System.Drawing.PointF(rect.Width + OffsetX, OffsetY);
			array[2] = new System.Drawing.PointF(rect.Width - num + OffsetX, rect.Height + OffsetY);
			array[3] = new System.Drawing.PointF(OffsetX, rect.Height + OffsetY);
			break;
		case 2:
			array[0] = new System.Drawing.PointF(OffsetX, OffsetY);
			array[1] = new System.Drawing.PointF(rect.Width - num + OffsetX, OffsetY);
			array[2] = new System.Drawing.PointF(rect.Width + OffsetX, rect.Height + OffsetY);
			array[3] = new System.Drawing.PointF(num + OffsetX, rect.Height + OffsetY);
			break;
		case 3:
			array[0] = new System.Drawing.PointF(num + OffsetX, OffsetY);
			array[1] = new System.Drawing.PointF(rect.Width + OffsetX, OffsetY);
			array[2] = new System.Drawing.PointF(rect.Width - num + OffsetX, rect.Height + OffsetY);
			array[3] = new System.Drawing.PointF(OffsetX, rect.Height + OffsetY);
			break;
		case 4:
			array[0] = new System.Drawing.PointF(OffsetX, OffsetY);
			array[1] = new System.Drawing.PointF(rect.Width - num + OffsetX, OffsetY);
			array[2] = new System.Drawing.PointF(rect.Width + OffsetX, rect.Height + OffsetY);
			array[3] = new System.Drawing.PointF(num + OffsetX, rect.Height + OffsetY);
			break;
		}
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
	internal override void DrawContent()
	{
		System.Drawing.RectangleF rect = AppState.GetBounds();
		if (!AppState.GetLine().IsNoLine())
		{
			// Pulling each edge in by half the line weight keeps text off the stroke: a weight of
			// 2 moves every side in by 1.
			rect.Inflate(-(AppState.GetLine().GetWeight() / 2f), -(AppState.GetLine().GetWeight() / 2f));
		}
		// Taken from the unshrunk bounds, so a 200-wide shape always gives 50 whatever the line
		// weight.
		float num = AppState.GetBounds().Width / 4f;
		float num3 = DrawingHelper.GetFontMargin(AppState.GetFont());
		// Left and Distributed move the start right by margin plus quarter width without reducing
		// the width. General and Right reduce the width instead. Any other alignment leaves the
		// inflated rectangle as it is.
		if (AppState.GetHorizontalAlignment() == AnchorMode.Left || AppState.GetHorizontalAlignment() == AnchorMode.Distributed)
		{
			rect.X = rect.X + (num3 + num);
		}
		else
		{
			if (AppState.GetHorizontalAlignment() == AnchorMode.General || AppState.GetHorizontalAlignment() == AnchorMode.Right)
			{
				rect.Width = rect.Width - (num3 + num);
			}
		}
		DrawingHelper.DrawTextWithFormat(Painter, AppState, rect, AppState.GetText(), AppState.GetTextFormat(), AppState.GetFont(), AppState.GetFontColor(), AppState.GetHorizontalAlignment(), AppState.GetVerticalAlignment());
	}
}
