/*
 * Draws a rectangular frame plus a three-segment line whose four points are placed relative to the
 * frame, then lays out a body rectangle. The constructor may install a mirroring matrix on
 * GraphicsHelper. The drawing method computes the points and a shift, fills the rectangle, draws
 * the segments and calls PaintBody last. PaintBody repeats the same point and shift arithmetic so
 * its rectangle lines up with the drawn frame.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FramedShape : ShapeBase
{
	internal FramedShape(RenderContext context, float left, float top, ShapeStyle style)
		: base(context, left, top, style)
	{
		// The value selects a reflection within the size returned by aqgm(): 4 mirrors across (x
		// becomes Width - x), 2 mirrors down (y becomes Height - y) and 3 does both; any other
		// value installs no matrix.
		switch (ChartContext.aqeh)
		{
		case 4:
		{
			Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, ChartContext.aqgm().Width, 0f);
			GraphicsHelper.__n6b86b273ff34fce19d6b804e(matrix);
			break;
		}
		case 2:
		{
			Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, ChartContext.aqgm().Height);
			GraphicsHelper.__n6b86b273ff34fce19d6b804e(matrix);
			break;
		}
		case 3:
		{
			Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, ChartContext.aqgm().Width, ChartContext.aqgm().Height);
			GraphicsHelper.__n6b86b273ff34fce19d6b804e(matrix);
			break;
		}
		}
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float X = ChartContext.aqfm();
		float Y = ChartContext.aqfn();
		float Width = ChartContext.aqfi();
		float Height = ChartContext.aqfk();
		float x1 = 0f;
		float y1 = 0f;
		float x2 = 0f;
		float y2 = 0f;
		float x3 = 0f;
		float y3 = 0f;
		float x4 = 0f;
		float y4 = 0f;
		// Adjustment values come in pairs (y, x) scaled by 100000, so 50000 means half the frame
		// size. Eight entries are read here; a shorter list takes the defaults.
		if (ChartContext.aqeu != null && ChartContext.aqeu.mdt.Count > 7)
		{
			x1 = Convert.ToSingle(ChartContext.aqeu.mdt[1]) / 100000f * ChartContext.aqfi();
			y1 = Convert.ToSingle(ChartContext.aqeu.mdt[0]) / 100000f * ChartContext.aqfk();
			x2 = Convert.ToSingle(ChartContext.aqeu.mdt[3]) / 100000f * ChartContext.aqfi();
			y2 = Convert.ToSingle(ChartContext.aqeu.mdt[2]) / 100000f * ChartContext.aqfk();
			x3 = Convert.ToSingle(ChartContext.aqeu.mdt[5]) / 100000f * ChartContext.aqfi();
			y3 = Convert.ToSingle(ChartContext.aqeu.mdt[4]) / 100000f * ChartContext.aqfk();
			x4 = Convert.ToSingle(ChartContext.aqeu.mdt[7]) / 100000f * ChartContext.aqfi();
			y4 = Convert.ToSingle(ChartContext.aqeu.mdt[6]) / 100000f * ChartContext.aqfk();
		}
		else
		{
			// For a 120 by 80 frame the defaults give x = -10, -20, -20, -10 and y = 15, 15, 80,
			// about 90.4, so the line runs left of the frame and its last point ends below it.
			x1 = -0.08333f * ChartContext.aqfi();
			y1 = 0.1875f * ChartContext.aqfk();
			x2 = -0.16667f * ChartContext.aqfi();
			y2 = 0.1875f * ChartContext.aqfk();
			x3 = -0.16667f * ChartContext.aqfi();
			y3 = 1f * ChartContext.aqfk();
			x4 = -0.08333f * ChartContext.aqfi();
			y4 = 1.12963f * ChartContext.aqfk();
		}
		float minX = Math.Min(Math.Min(Math.Min(x1, x2), x3), x4);
		float maxX = Math.Max(Math.Max(Math.Max(x1, x2), x3), x4);
		float minY = Math.Min(Math.Min(Math.Min(y1, y2), y3), y4);
		float maxY = Math.Max(Math.Max(Math.Max(y1, y2), y3), y4);
		float shiftX = 0f;
		float overflowX = 0f;
		float shiftY = 0f;
		float overflowY = 0f;
		// A negative minimum moves the frame right or down by that amount, so no point lands left
		// of X or above Y. With the defaults above, minX is -20, so shiftX is 20 and the frame
		// starts at X + 20 while the leftmost point sits at X. overflowY is about 10.4 and shiftY
		// stays 0.
		if (minX < 0f)
		{
			shiftX = -minX;
		}
		if (maxX > Width)
		{
			overflowX = maxX - Width;
		}
		if (maxY > Height)
		{
			overflowY = maxY - Height;
		}
		if (minY < 0f)
		{
			shiftY = -minY;
		}
		// Each axis is mirrored by its own flag (aqgl across, aqgk down). The shift then comes from the
		// overflow on the far side, which becomes the near side after the reflection.
		if (ChartContext.aqgl())
		{
			x1 = -x1 + Width;
			x2 = -x2 + Width;
			x3 = -x3 + Width;
			x4 = -x4 + Width;
			// With the defaults mirrored across a 120-wide frame, the points move to 130 and 140,
			// and shiftX becomes 0 because maxX was -10 before the reflection.
			shiftX = overflowX;
		}
		if (ChartContext.aqgk())
		{
			y1 = -y1 + Height;
			y2 = -y2 + Height;
			y3 = -y3 + Height;
			y4 = -y4 + Height;
			shiftY = overflowY;
		}
		RectangleF rectangleF = new RectangleF(X + shiftX, Y + shiftY, Width, Height);
		GraphicsPath graphicsPath2 = new GraphicsPath();
		graphicsPath2.AddRectangle(rectangleF);
		// The brush gets its own path that holds the shifted rectangle. graphicsPath stays empty,
		// and nothing is filled when aqfq().adfm() returns true.
		Brush brush = DashConverter.okn(ChartContext.aqfq(), graphicsPath2);
		Pen pen = DashConverter.okn(ChartContext.aqfr());
		if (!ChartContext.aqfq().adfm())
		{
			graphicsPath.AddRectangle(rectangleF);
			GraphicsHelper.__n5feceb66ffc86f38d952786c(brush, graphicsPath);
		}
		// The segments join points 1-2, 2-3 and 3-4. Each point adds the frame origin and the same
		// shift as the rectangle, so the line keeps its place relative to the frame.
		GraphicsHelper.__n6b86b273ff34fce19d6b804e(pen, X + x1 + shiftX, Y + y1 + shiftY, X + x2 + shiftX, Y + y2 + shiftY);
		GraphicsHelper.__n6b86b273ff34fce19d6b804e(pen, X + x2 + shiftX, Y + y2 + shiftY, X + x3 + shiftX, Y + y3 + shiftY);
		GraphicsHelper.__n6b86b273ff34fce19d6b804e(pen, X + x3 + shiftX, Y + y3 + shiftY, X + x4 + shiftX, Y + y4 + shiftY);
		PaintBody();
	}

	/// <summary>
	/// Recomputes the points only to derive shiftX and shiftY, which is why nothing is mirrored
	/// here. Any change to the arithmetic in the drawing method must be repeated here, or this
	/// rectangle drifts away from the drawn frame.
	/// </summary>
	internal override void PaintBody()
	{
		float x = ChartContext.aqfm();
		float y = ChartContext.aqfn();
		float width = ChartContext.aqfi();
		float height = ChartContext.aqfk();
		float x1 = 0f;
		float y1 = 0f;
		float x2 = 0f;
		float y2 = 0f;
		float x3 = 0f;
		float y3 = 0f;
		float x4 = 0f;
		float y4 = 0f;
		// As in the drawing method, a list shorter than eight entries takes the defaults.
		if (ChartContext.aqeu != null && ChartContext.aqeu.mdt.Count > 7)
		{
			x1 = Convert.ToSingle(ChartContext.aqeu.mdt[1]) / 100000f * ChartContext.aqfi();
			y1 = Convert.ToSingle(ChartContext.aqeu.mdt[0]) / 100000f * ChartContext.aqfk();
			x2 = Convert.ToSingle(ChartContext.aqeu.mdt[3]) / 100000f * ChartContext.aqfi();
			y2 = Convert.ToSingle(ChartContext.aqeu.mdt[2]) / 100000f * ChartContext.aqfk();
			x3 = Convert.ToSingle(ChartContext.aqeu.mdt[5]) / 100000f * ChartContext.aqfi();
			y3 = Convert.ToSingle(ChartContext.aqeu.mdt[4]) / 100000f * ChartContext.aqfk();
			x4 = Convert.ToSingle(ChartContext.aqeu.mdt[7]) / 100000f * ChartContext.aqfi();
			y4 = Convert.ToSingle(ChartContext.aqeu.mdt[6]) / 100000f * ChartContext.aqfk();
		}
		else
		{
			x1 = -0.08333f * ChartContext.aqfi();
			y1 = 0.1875f * ChartContext.aqfk();
			x2 = -0.16667f * ChartContext.aqfi();
			y2 = 0.1875f * ChartContext.aqfk();
			x3 = -0.16667f * ChartContext.aqfi();
			y3 = 1f * ChartContext.aqfk();
			x4 = -0.08333f * ChartContext.aqfi();
			y4 = 1.12963f * ChartContext.aqfk();
		}
		float minX = Math.Min(Math.Min(Math.Min(x1, x2), x3), x4);
		float maxX = Math.Max(Math.Max(Math.Max(x1, x2), x3), x4);
		float minY = Math.Min(Math.Min(Math.Min(y1, y2), y3), y4);
		float maxY = Math.Max(Math.Max(Math.Max(y1, y2), y3), y4);
		float shiftX = 0f;
		float overflowX = 0f;
		float shiftY = 0f;
		float overflowY = 0f;
		if (minX < 0f)
		{
			shiftX = -minX;
		}
		if (maxX > width)
		{
			overflowX = maxX - width;
		}
		if (maxY > height)
		{
			overflowY = maxY - height;
		}
		if (minY < 0f)
		{
			shiftY = -minY;
		}
		if (ChartContext.aqgl())
		{
			shiftX = overflowX;
		}
		if (ChartContext.aqgk())
		{
			shiftY = overflowY;
		}
		RectangleF rectangleF = new RectangleF(x + shiftX, y + shiftY, width, height);
		// Unless ajua() is true, the rectangle shrinks by half the pen width on each side. For
		// example, a width of 4 moves each edge in by 2, so the width and height each drop by 4.
		if (!ChartContext.aqfr().ajua())
		{
			rectangleF.Inflate(-(ChartContext.aqfr().ajug() / 2f), -(ChartContext.aqfr().ajug() / 2f));
		}
		float inset = DashConverter.okn(ChartContext.aqfs());
		// Left and LeftOpen move the rectangle right by the inset and keep its width. Right and
		// RightOpen shrink only the width, so the left edge stays where it is.
		if (ChartContext.aqfu() == ArrowStyle.Left || ChartContext.aqfu() == ArrowStyle.LeftOpen)
		{
			rectangleF.X += inset;
		}
		else if (ChartContext.aqfu() == ArrowStyle.Right || ChartContext.aqfu() == ArrowStyle.RightOpen)
		{
			rectangleF.Width -= inset;
		}
		float textOffsetX = 0f;
		float textOffsetY = 0f;
		// Both offsets stay 0 unless aqej is set and reports formatted text. In that case hcl
		// fills them, and the rectangle moves up and left by those amounts.
		if (ChartContext.aqej != null)
		{
			if (ChartContext.aqej.aqfg() == IfCommandButtonType.ifFormattedText)
			{
				ShapeBase.hcl(ChartContext, out textOffsetX, out textOffsetY);
			}
		}
		rectangleF.X -= textOffsetX;
		rectangleF.Y -= textOffsetY;
		DashConverter.okn(GraphicsHelper, ChartContext, rectangleF, ChartContext.aqgd(), ChartContext.aqfy(), ChartContext.aqfs(), ChartContext.aqft(), ChartContext.aqfu(), ChartContext.aqfv());
	}
}
