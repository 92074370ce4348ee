/*
 * Builds a wavy band outline. The top and bottom edges are each two half-ellipse arcs of half the
 * width and 0.2 of the height, and the sides are straight lines. tmy 2/4 and 1/3 flip the arcs'
 * sweep signs, which inverts the wave phase.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security;

internal class WaveShape : ShapeBase2
{
	internal WaveShape(RenderContext2 A_0, float A_1, float A_2, spr័ A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override GraphicsPath CreateOutline(RectangleF A_0)
	{
		float x = A_0.X;
		float y = A_0.Y;
		float width = A_0.Width;
		float height = A_0.Height;
		GraphicsPath graphicsPath = new GraphicsPath();
		switch (transform.tmy)
		{
		case 2:
		case 4:
			// Sweeping +180 from 180 passes 270 and gives an upward bulge, while -180 bulges
			// downward. Example: a 200x100 box gives 100x20 arcs.
			graphicsPath.AddArc(x, y, 0.5f * width, 0.2f * height, 180f, 180f);
			graphicsPath.AddArc(x + A_0.Width * 0.5f, y, 0.5f * width, 0.2f * height, 180f, -180f);
			// The sides run from 0.1 to 0.9 of the height, which matches the mid-heights of the
			// arcs at y+10 and y+90 in a 100-high box.
			graphicsPath.AddLine(x + width, y + 0.1f * height, x + width, y + 0.9f * height);
			graphicsPath.AddArc(x + A_0.Width * 0.5f, y + 0.8f * height, 0.5f * width, 0.2f * height, 0f, 180f);
			graphicsPath.AddArc(x, y + 0.8f * height, 0.5f * width, 0.2f * height, 0f, -180f);
			graphicsPath.AddLine(x, y + 0.9f * height, x, y + 0.1f * height);
			break;
		case 1:
		case 3:
			graphicsPath.AddArc(x, y, 0.5f * width, 0.2f * height, 180f, -180f);
			graphicsPath.AddArc(x + 0.5f * width, y, 0.5f * width, 0.2f * height, 180f, 180f);
			graphicsPath.AddLine(x + width, y + 0.1f * height, x + width, y + 0.9f * height);
			graphicsPath.AddArc(x + 0.5f * width, y + 0.8f * height, 0.5f * width, 0.2f * height, 0f, -180f);
			graphicsPath.AddArc(x, y + 0.8f * height, 0.5f * width, 0.2f * height, 0f, 180f);
			graphicsPath.AddLine(x, y + 0.9f * height, x, y + 0.1f * height);
			break;
		}
		return graphicsPath;
	}
}
