/*
 * Builds the outline path for a frame with four points beside it, and draws text inside the same
 * frame. The four points come from eight scaled adjust values in AppState.appw.lsm, or from fixed
 * fractions when fewer than eight exist. Both the path method and Draw shift the frame so the
 * outermost point stays in place, and both can mirror the points. The constructor hands an
 * optional flip or turn matrix to Painter, chosen by AppState.appj.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

class MirroredShape : ShapeBase 
{ 
	/// <summary>
	/// Only appj values 2, 3 and 4 build a matrix, sized from AppState.aprp(), and pass it to
	/// Painter.__n6b86b273ff34fce19d6b804e.
	/// </summary>
	internal MirroredShape(RenderContext3 context, float left, float top, ShapeStyle style)
	 : base(context, left, top, style) 
	{
		System.Drawing.Drawing2D.Matrix flipVertical;
		System.Drawing.Drawing2D.Matrix rotate180;
		System.Drawing.Drawing2D.Matrix flipHorizontal;
		switch (AppState.appj)
		{
			case 2:
				// Maps (x, y) to (x, H - y), with H the height of aprp(); with H = 100 a point at
				// y = 10 lands at y = 90.
				flipVertical = new Matrix(1, 0, 0, -1, 0, AppState.aprp().Height);

				Painter.__n6b86b273ff34fce19d6b804e(flipVertical);

				break;
			case 3:
				// Maps (x, y) to (W - x, H - y), a half turn within aprp()'s width and height.
				rotate180 = new Matrix(-1, 0, 0, -1, AppState.aprp().Width, AppState.aprp().Height);

				Painter.__n6b86b273ff34fce19d6b804e(rotate180);

				break;
			case 4:
				// Maps (x, y) to (W - x, y), so only x is reversed.
				flipHorizontal = new Matrix(-1, 0, 0, 1, AppState.aprp().Width, 0);

				Painter.__n6b86b273ff34fce19d6b804e(flipHorizontal);

				break;
			// Any other appj value builds no matrix and passes nothing to Painter.
			default:

				break;
		}
	} 
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		GraphicsPath path = new GraphicsPath();
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float x1 = 0;
		float y1 = 0;
		float x2 = 0;
		float y2 = 0;
		float x3 = 0;
		float y3 = 0;
		float x4 = 0;
		float y4 = 0;
		// With no appw, or fewer than eight values, fixed fractions of apqk() and apql() are used;
		// with 120 and 80 the points are (-10, 15), (-20, 15), (-20, 80) and about (-10.7, 90.4).
		if (AppState.appw == null || AppState.appw.lsm.Count <= 7)
		{
			x1 = -0.08333f * AppState.apqk();
			y1 = 0.1875f * AppState.apql();
			x2 = -0.16667f * AppState.apqk();
			y2 = 0.1875f * AppState.apql();
			x3 = -0.16667f * AppState.apqk();
			y3 = 1 * AppState.apql();
			x4 = -0.08918f * AppState.apqk();
			y4 = 1.12963f * AppState.apql();
		}
		else
		{
			// Adjust values come in y,x pairs at indices 0..7 and are scaled by 100000. For
			// example 18750 on a height of 80 gives y = 15. Eight entries are read; a shorter
			// list takes the defaults.
			x1 = System.Convert.ToSingle(AppState.appw.lsm[1]) / 100000f * AppState.apqk();
			y1 = System.Convert.ToSingle(AppState.appw.lsm[0]) / 100000f * AppState.apql();
			x2 = System.Convert.ToSingle(AppState.appw.lsm[3]) / 100000f * AppState.apqk();
			y2 = System.Convert.ToSingle(AppState.appw.lsm[2]) / 100000f * AppState.apql();
			x3 = System.Convert.ToSingle(AppState.appw.lsm[5]) / 100000f * AppState.apqk();
			y3 = System.Convert.ToSingle(AppState.appw.lsm[4]) / 100000f * AppState.apql();
			x4 = System.Convert.ToSingle(AppState.appw.lsm[7]) / 100000f * AppState.apqk();
			y4 = System.Convert.ToSingle(AppState.appw.lsm[6]) / 100000f * AppState.apql();
		}
		// The nested tests pick the least of the four x values. When x3 equals the smaller of x1
		// and x2 it takes x3, which is the same value. With the defaults above minX is -20.
		float minX = 0;
		if (x3 > (x1 > x2 ? x2 : x1))
		{
			if (x1 > x2)
			{
				minX = x2;
			}
			else
			{
				minX = x1;
			}
		}
		else
		{
			minX = x3;
		}
		if (x4 < minX)
		{
			minX = x4;
		}
		// maxX is the greatest of the four x values; with the defaults x3 < -10, so x1 = -10 wins
		// and x4 (-10.7) does not replace it.
		float maxX = 0;
		if (x3 < (x1 < x2 ? x2 : x1))
		{
			if (x1 < x2)
			{
				maxX = x2;
			}
			else
			{
				maxX = x1;
			}
		}
		else
		{
			maxX = x3;
		}
		if (x4 > maxX)
		{
			maxX = x4;
		}
		// The same least and greatest tests run on y; the defaults give minY = 15 from y1 and maxY
		// about 90.4 from y4.
		float minY = 0;
		if (y3 > (y1 > y2 ? y2 : y1))
		{
			if (y1 > y2)
			{
				minY = y2;
			}
			else
			{
				minY = y1;
			}
		}
		else
		{
			minY = y3;
		}
		if (y4 < minY)
		{
			minY = y4;
		}
		float maxY = 0;
		if (y3 < (y1 < y2 ? y2 : y1))
		{
			if (y1 < y2)
			{
				maxY = y2;
			}
			else
			{
				maxY = y1;
			}
		}
		else
		{
			maxY = y3;
		}
		if (y4 > maxY)
		{
			maxY = y4;
		}
		// offsetX and offsetY move the frame right or down by how far the lowest point lies below
		// zero. overflowX and overflowY hold how far points pass the far edge. Defaults give
		// offsetX 20, offsetY 0, overflowX 0 and overflowY about 10.4.
		float offsetX = 0;
		float overflowX = 0;
		float offsetY = 0;
		float overflowY = 0;
		if (minX < 0)
		{
			offsetX = -minX;
		}
		if (maxX > width)
		{
			overflowX = maxX - width;
		}
		if (maxY > height)
		{
			overflowY = maxY - height;
		}
		if (minY < 0)
		{
			offsetY = -minY;
		}
		// Mirroring x to width - x turns the old largest x into the new smallest, width - maxX, so
		// the shift needed becomes maxX - width, which is overflowX. With the defaults and width
		// 120, x1 becomes 130 and offsetX drops to 0.
		if (AppState.apro())
		{
			x1 = -x1 + width;
			x2 = -x2 + width;
			x3 = -x3 + width;
			x4 = -x4 + width;
			offsetX = overflowX;
		}
		// The y mirror works the same way, with offsetY taking overflowY.
		if (AppState.aprn())
		{
			y1 = -y1 + height;
			y2 = -y2 + height;
			y3 = -y3 + height;
			y4 = -y4 + height;
			offsetY = overflowY;
		}
		RectangleF frame = default(RectangleF);
		frame = new RectangleF(x + offsetX, y + offsetY, width, height);

		// The frame goes in first; StartFigure after each of the three point segments keeps the
		// next line from being joined to the one before it.
		path.AddRectangle(frame);
		path.AddLine(x + x1 + offsetX, y + y1 + offsetY, x + x2 + offsetX, y + y2 + offsetY);
		path.StartFigure();
		path.AddLine(x + x2 + offsetX, y + y2 + offsetY, x + x3 + offsetX, y + y3 + offsetY);
		path.StartFigure();
		path.AddLine(x + x3 + offsetX, y + y3 + offsetY, x + x4 + offsetX, y + y4 + offsetY);
		path.StartFigure();
		// This segment's start y is the frame top y, while its end uses y + height.
		path.AddLine(x + x1 + offsetX, y + offsetY, x + x1 + offsetX, y + height + offsetY);

		return path;
	}

	/// <summary>
	/// Repeats the point and offset steps of the path method, using apqn(), apqo(), apqk() and
	/// apql(), only to find where the frame sits. The shifted frame becomes the box the text is
	/// drawn in.
	/// </summary>
	internal override void Draw()
	{
		float x = AppState.apqn();
		float y = AppState.apqo();
		float width = AppState.apqk();
		float height = AppState.apql();
		float x1 = 0;
		float y1 = 0;
		float x2 = 0;
		float y2 = 0;
		float x3 = 0;
		float y3 = 0;
		float x4 = 0;
		float y4 = 0;
		if (AppState.appw == null || AppState.appw.lsm.Count <= 7)
		{
			x1 = -0.08333f * AppState.apqk();
			y1 = 0.1875f * AppState.apql();
			x2 = -0.16667f * AppState.apqk();
			y2 = 0.1875f * AppState.apql();
			x3 = -0.16667f * AppState.apqk();
			y3 = 1 * AppState.apql();
			x4 = -0.08918f * AppState.apqk();
			y4 = 1.12963f * AppState.apql();
		}
		else
		{
			x1 = System.Convert.ToSingle(AppState.appw.lsm[1]) / 100000f * AppState.apqk();
			y1 = System.Convert.ToSingle(AppState.appw.lsm[0]) / 100000f * AppState.apql();
			x2 = System.Convert.ToSingle(AppState.appw.lsm[3]) / 100000f * AppState.apqk();
			y2 = System.Convert.ToSingle(AppState.appw.lsm[2]) / 100000f * AppState.apql();
			x3 = System.Convert.ToSingle(AppState.appw.lsm[5]) / 100000f * AppState.apqk();
			y3 = System.Convert.ToSingle(AppState.appw.lsm[4]) / 100000f * AppState.apql();
			x4 = System.Convert.ToSingle(AppState.appw.lsm[7]) / 100000f * AppState.apqk();
			y4 = System.Convert.ToSingle(AppState.appw.lsm[6]) / 100000f * AppState.apql();
		}
		float minX = 0;
		if (x3 > (x1 > x2 ? x2 : x1))
		{
			if (x1 > x2)
			{
				minX = x2;
			}
			else
			{
				minX = x1;
			}
		}
		else
		{
			minX = x3;
		}
		if (x4 < minX)
		{
			minX = x4;
		}
		float maxX = 0;
		if (x3 < (x1 < x2 ? x2 : x1))
		{
			if (x1 < x2)
			{
				maxX = x2;
			}
			else
			{
				maxX = x1;
			}
		}
		else
		{
			maxX = x3;
		}
		if (x4 > maxX)
		{
			maxX = x4;
		}
		float minY = 0;
		if (y3 > (y1 > y2 ? y2 : y1))
		{
			if (y1 > y2)
			{
				minY = y2;
			}
			else
			{
				minY = y1;
			}
		}
		else
		{
			minY = y3;
		}
		if (y4 < minY)
		{
			minY = y4;
		}
		float maxY = 0;
		if (y3 < (y1 < y2 ? y2 : y1))
		{
			if (y1 < y2)
			{
				maxY = y2;
			}
			else
			{
				maxY = y1;
			}
		}
		else
		{
			maxY = y3;
		}
		if (y4 > maxY)
		{
			maxY = y4;
		}
		float offsetX = 0;
		float overflowX = 0;
		float offsetY = 0;
		float overflowY = 0;
		if (minX < 0)
		{
			offsetX = -minX;
		}
		if (maxX > width)
		{
			overflowX = maxX - width;
		}
		if (maxY > height)
		{
			overflowY = maxY - height;
		}
		if (minY < 0)
		{
			offsetY = -minY;
		}
		if (AppState.apro())
		{
			x1 = -x1 + width;
			x2 = -x2 + width;
			x3 = -x3 + width;
			x4 = -x4 + width;
			offsetX = overflowX;
		}
		if (AppState.aprn())
		{
			y1 = -y1 + height;
			y2 = -y2 + height;
			y3 = -y3 + height;
			y4 = -y4 + height;
			offsetY = overflowY;
		}
		RectangleF textBounds = default(RectangleF);
		// Uses the same offset frame as the path's rectangle, so the text moves with the frame
		// when points force a shift.
		textBounds = new RectangleF(x + offsetX, y + offsetY, width, height);

		// When ajfp() is false, each side moves in by half of ajfw(); with ajfw() = 4 a 120 by 80
		// box becomes 116 by 76.
		if (!AppState.apqt().ajfp())
		{
			textBounds.Inflate((-AppState.apqt().ajfw() / 2f), (-AppState.apqt().ajfw() / 2f));
		}
		float margin = DrawingHelper.GetFontMargin(AppState.apqu());
		// Left and Justify move the box right by the margin and keep its width. Right, or an
		// apqw() of 0, narrows the box from the right. Any other mode leaves it as it is.
		if (AppState.apqw() == AnchorMode.Left)
		{
			textBounds.X += margin;
		}
		else
		{
			if (AppState.apqw() == AnchorMode.Justify)
			{
				textBounds.X += margin;
			}
			else
			{
				if (AppState.apqw() == 0 || AppState.apqw() == AnchorMode.Right)
				{
					textBounds.Width -= margin;
				}
			}
		}
		float shiftX = 0;
		float shiftY = 0;
		// The shift from guq applies only when appl exists and its apqi() is 0; otherwise both
		// stay 0 and the box keeps its place.
		if (AppState.appl != null && AppState.appl.apqi() == 0)
		{
			ShapeBase.guq(AppState, out shiftX, out shiftY);
		}
		textBounds.X -= shiftX;
		textBounds.Y -= shiftY;
		DrawingHelper.DrawTextWithFormat(Painter, AppState, textBounds, AppState.aprg(), AppState.apra(), AppState.apqu(), AppState.apqv(), AppState.apqw(), AppState.apqy());
	}
}
