/*
 * Builds a five-point polygon for a rectangle with one corner cut off, and DrawingState.aqec picks
 * which corner.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Represent a rectangle with one cut corner.
/// </summary>
internal class CutCornerShape : ShapeBase
{
	internal CutCornerShape(RenderContext context, float left, float top, ShapeStyle style) : base(context, left, top, style)
	{
	}

	/// <summary>
	/// Override the base method to get <see cref="GraphicsPath"/>.
	/// </summary>
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		// Get PointF value.
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		PointF[] pointFArray = new PointF[5];
		// Cases 1 to 4 cut the top-left, bottom-left, bottom-right and top-right corner, each cut
		// running 20% of the width along one edge and 20% of the height along the other; any other
		// value leaves all five points at (0,0).
		switch (DrawingState.aqec)
		{
			case 1:
				// For bounds at (0,0) of 100 by 50, the cut edge is the closing side of the
				// polygon, from (0,10) back to (20,0).
				pointFArray[0] = new PointF(x + 0.2f * width, y);
				pointFArray[1] = new PointF(x + width, y);
				pointFArray[2] = new PointF(x + width, y + height);
				pointFArray[3] = new PointF(x, y + height);
				pointFArray[4] = new PointF(x, y + 0.2f * height);
				break;
			case 2:
				pointFArray[0] = new PointF(x, y);
				pointFArray[1] = new PointF(x + width, y);
				pointFArray[2] = new PointF(x + width, y + height);
				pointFArray[3] = new PointF(x + 0.2f * width, y + height);
				pointFArray[4] = new PointF(x, y + 0.8f * height);
				break;
			case 3:
				pointFArray[0] = new PointF(x, y);
				pointFArray[1] = new PointF(x + width, y);
				pointFArray[2] = new PointF(x + width, y + 0.8f * height);
				pointFArray[3] = new PointF(x + 0.8f * width, y + height);
				pointFArray[4] = new PointF(x, y + height);
				break;
			case 4:
				pointFArray[0] = new PointF(x, y);
				pointFArray[1] = new PointF(x + 0.8f * width, y);
				pointFArray[2] = new PointF(x + width, y + 0.2f * height);
				pointFArray[3] = new PointF(x + width, y + height);
				pointFArray[4] = new PointF(x, y + height);
				break;
		}
		GraphicsPath path = new GraphicsPath();
		path.AddPolygon(pointFArray);
		return path;
	}
}
