/// <summary>
/// Builds an open GraphicsPath for the given bounds: a 300-degree arc of the ellipse inscribed in
/// bounds, then three straight segments that trace one square corner of the bounding rectangle
/// where the missing part of the ellipse would be. ShapeContext.InitialState picks the corner: 1
/// bottom-right, 2 top-right, 3 top-left, 4 bottom-left. Any other value returns an empty path, and
/// no figure is closed here.
/// </summary>
internal class ArcCornerShape : ShapeBase2
	{
		internal ArcCornerShape(RenderContext context, float width, float height, ShapeStyle style)
			: base(context, width, height, style)
		{
		}

		internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
		{
			float x = bounds.X;
			float y = bounds.Y;
			float width = bounds.Width;
			float height = bounds.Height;
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			double pointX;
			double pointY;
			switch (ShapeContext.InitialState)
			{
			case 1:
				// GDI+ measures angles clockwise from the positive x axis because y grows
				// downward, so this arc starts at the lower right and sweeps counterclockwise to
				// 105 degrees, just past the bottom.
				path.AddArc(x, y, width, height, 45f, -300f);
				// pointX and pointY are the inner end of the corner trace, set from the ellipse
				// centre by the cosine and sine of MathUtil2.auul(315.0); the signs in front of
				// the terms pick the quadrant.
				pointX = x + width / 2f + width / 2f * System.Math.Cos(MathUtil2.auul(315.0));
				pointY = y + height / 2f - height / 2f * System.Math.Sin(MathUtil2.auul(315.0));
				// The figure is still open, so GDI+ joins the arc's end to the start of this line.
				path.AddLine(x + width / 2f, y + height, x + width, y + height);
				path.AddLine(x + width, y + height, x + width, (float)pointY);
				path.AddLine(x + width, (float)pointY, (float)pointX, (float)pointY);
				break;
			case 2:
				path.AddArc(x, y, width, height, -45f, 300f);
				pointX = x + width / 2f + width / 2f * System.Math.Cos(MathUtil2.auul(315.0));
				pointY = y + height / 2f + height / 2f * System.Math.Sin(MathUtil2.auul(315.0));
				path.AddLine(x + width / 2f, y, x + width, y);
				path.AddLine(x + width, y, x + width, (float)pointY);
				path.AddLine(x + width, (float)pointY, (float)pointX, (float)pointY);
				break;
			case 3:
				path.AddArc(x, y, width, height, 270f, 300f);
				pointX = x + width / 2f - width / 2f * System.Math.Cos(MathUtil2.auul(315.0));
				pointY = y + height / 2f + height / 2f * System.Math.Sin(MathUtil2.auul(315.0));
				path.AddLine((float)pointX, (float)pointY, x, (float)pointY);
				path.AddLine(x, (float)pointY, x, y);
				path.AddLine(x, y, x + width / 2f, y);
				break;
			case 4:
				path.AddArc(x, y, width, height, 90f, -300f);
				pointX = x + width / 2f - width / 2f * System.Math.Cos(MathUtil2.auul(315.0));
				pointY = y + height / 2f - height / 2f * System.Math.Sin(MathUtil2.auul(315.0));
				path.AddLine((float)pointX, (float)pointY, x, (float)pointY);
				path.AddLine(x, (float)pointY, x, y + height);
				path.AddLine(x, y + height, x + width / 2f, y + height);
				break;
			}
			return path;
		}
	}
