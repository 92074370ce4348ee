/*
 * Draws the major and minor tick marks of an axis along the segment between two points taken from
 * the axis's model. It first works out how many intervals divide that segment and whether the
 * segment is steep or shallow. Shallow segments get vertical tick strokes and steep ones get
 * horizontal strokes; each stroke's side comes from the major or minor LayoutMode. The outer loop
 * can make a second pass with the segment shifted up by offset, so the same ticks are drawn twice.
 */
using System;
using System.Drawing;

internal partial struct LabelLayout3
{
	private static void QuariRialine(RenderContext2 context, ValueAxis axis, int offset, int count)
	{
		ChartModel2 source = axis.pda();
		source.cxv();
		// With both major and minor modes set to None there is nothing to draw.
		if (axis.__n3fdba35f04dc8c462986c992() == LayoutMode.None && axis.__n4523540f1504cd17100c4835() == LayoutMode.None)
		{
			return;
		}
		if (!axis.pdc().avpl())
		{
			return;
		}
		// Minor and major tick lengths both scale from the same Size, so the two kinds of tick
		// keep a fixed ratio to each other.
		float minorLength = ScaleTo28Percent(axis.pdf().__n5feceb66ffc86f38d952786c().Size);
		float majorLength = ScaleTo40Percent(axis.pdf().__n5feceb66ffc86f38d952786c().Size);
		bool fullCount;
		if (axis.__n5feceb66ffc86f38d952786c())
		{
			fullCount = true;
		}
		else
		{
			fullCount = axis.pda().__n624b60c58c9d8bfb6ff1886c();
		}
		PointF[] points;
		// A Value axis takes its end points from ffq and always divides into count intervals;
		// other kinds use ffp and __n624b60c58c9d8bfb6ff1886c.
		if (axis.pdb() != AxisKind.Value)
		{
			points = GeometryHelper2.ffp(source);
		}
		else
		{
			points = GeometryHelper2.ffq(source);
			fullCount = true;
		}
		double angle;
		// Equal X values would divide by zero in the slope, so that segment is given an angle of
		// pi/2. Atan of the absolute slope keeps the angle between 0 and pi/2.
		if (points[1].X == points[0].X)
		{
			angle = Math.PI / 2.0;
		}
		else
		{
			angle = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
		}
		int angleDegrees = MathUtil.avmx(180.0 * angle / Math.PI);
		bool horizontal = false;
		// At or below the MathUtil.avmt threshold, the segment counts as horizontal and gets
		// vertical strokes.
		if (!(angleDegrees > MathUtil.avmt))
		{
			horizontal = true;
		}
		int intervals;
		// If the count does not mark full intervals, there is one fewer interval than the count.
		// For example, count 5 over X 0..400 gives 4 intervals and a step of 100. A count of 1
		// would give 0, so it is raised to 1.
		if (fullCount)
		{
			intervals = count;
		}
		else
		{
			intervals = count - 1;
			if (intervals == 0)
			{
				intervals = 1;
			}
		}
		// With a negative __n5f9c4ab08cac7457e9111a30, the shift by offset happens before the
		// first pass. Zeroing offset then stops the second pass at the end of the loop.
		if (source.__n5f9c4ab08cac7457e9111a30() < 0 && offset > 0)
		{
			points[0].Y -= offset;
			points[1].Y -= offset;
			offset = 0;
		}
		// Runs at most twice: once as placed, then once shifted up by offset if offset is still
		// positive.
		while (true)
		{
			PointF start;
			PointF end;
			float stepX;
			float stepY;
			if (horizontal)
			{
				bool majorAbove = false;
				bool majorBelow = false;
				LayoutMode majorMode = axis.__n3fdba35f04dc8c462986c992();
				switch (majorMode)
				{
				case LayoutMode.Cross:
					majorAbove = true;
					majorBelow = true;
					break;
				case LayoutMode.Inside:
					// Inside puts the stroke above the point when __n5f9c4ab08cac7457e9111a30 is
					// non-negative and below when it is negative. Outside is the mirror of this.
					if (source.__n5f9c4ab08cac7457e9111a30() < 0)
					{
						majorBelow = true;
					}
					else
					{
						majorAbove = true;
					}
					break;
				case LayoutMode.Outside:
					if (source.__n5f9c4ab08cac7457e9111a30() < 0)
					{
						majorAbove = true;
					}
					else
					{
						majorBelow = true;
					}
					break;
				}
				// When __n2c624232cdd221771294dfbb is true, ticks are stepped from the second
				// point back toward the first.
				if (axis.__n2c624232cdd221771294dfbb())
				{
					start = points[1];
					end = points[0];
				}
				else
				{
					start = points[0];
					end = points[1];
				}
				stepX = (end.X - start.X) / intervals;
				stepY = (end.Y - start.Y) / intervals;
				// When both points coincide the step is zero, and the loop below would never leave
				// the range, so nothing is drawn.
				if (stepX == 0f && stepY == 0f)
				{
					return;
				}
				float tickX = start.X;
				float tickY = start.Y;
				// The test accepts either direction of travel. It also accepts a position that
				// rounds to an end, so floating drift on the last tick does not drop it.
				while ((start.X <= tickX && tickX <= end.X) || (start.X >= tickX && tickX >= end.X) || Math.Round(tickX) == Math.Round(start.X) || Math.Round(tickX) == Math.Round(end.X))
				{
					if (majorAbove)
					{
						LineDrawer.amil(context, tickX, tickY - majorLength, tickX, tickY, axis.pdc());
					}
					if (majorBelow)
					{
						LineDrawer.amil(context, tickX, tickY, tickX, tickY + majorLength, axis.pdc());
					}
					// __nb7a56873cd771f2c446d369b scales the step, so only every nth interval gets
					// a tick.
					tickX += axis.__nb7a56873cd771f2c446d369b() * stepX;
					tickY += axis.__nb7a56873cd771f2c446d369b() * stepY;
				}
				bool minorAbove = false;
				bool minorBelow = false;
				LayoutMode minorMode = axis.__n4523540f1504cd17100c4835();
				switch (minorMode)
				{
				case LayoutMode.Cross:
					minorAbove = true;
					minorBelow = true;
					break;
				case LayoutMode.Inside:
					if (source.__n5f9c4ab08cac7457e9111a30() < 0)
					{
						minorBelow = true;
					}
					else
					{
						minorAbove = true;
					}
					break;
				case LayoutMode.Outside:
					if (source.__n5f9c4ab08cac7457e9111a30() < 0)
					{
						minorAbove = true;
					}
					else
					{
						minorBelow = true;
					}
					break;
				}
				// Minor ticks start half a scaled step in, which puts them midway between major
				// positions.
				tickX = start.X + axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
				tickY = start.Y + axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
				while ((start.X <= tickX && tickX <= end.X) || (start.X >= tickX && tickX >= end.X) || Math.Round(tickX) == Math.Round(start.X) || Math.Round(tickX) == Math.Round(end.X))
				{
					if (minorAbove)
					{
						LineDrawer.amil(context, tickX, tickY - minorLength, tickX, tickY, axis.pdc());
					}
					if (minorBelow)
					{
						LineDrawer.amil(context, tickX, tickY, tickX, tickY + minorLength, axis.pdc());
					}
					// With no major ticks, a minor tick is also drawn at the next half step, where
					// a major tick would sit. Undoing that half step keeps the loop's stepping
					// unchanged.
					if (axis.__n3fdba35f04dc8c462986c992() == LayoutMode.None)
					{
						tickX += axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
						tickY += axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
						// This test checks X, like the test that controls the enclosing loop.
						if ((start.X <= tickX && tickX <= end.X) || (start.X >= tickX && tickX >= end.X) || Math.Round(tickX) == Math.Round(start.X) || Math.Round(tickX) == Math.Round(end.X))
						{
							if (minorAbove)
							{
								LineDrawer.amil(context, tickX, tickY - minorLength, tickX, tickY, axis.pdc());
							}
							if (minorBelow)
							{
								LineDrawer.amil(context, tickX, tickY, tickX, tickY + minorLength, axis.pdc());
							}
						}
						tickX -= axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
						tickY -= axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
					}
					tickX += axis.__nb7a56873cd771f2c446d369b() * stepX;
					tickY += axis.__nb7a56873cd771f2c446d369b() * stepY;
				}
			}
			else
			{
				bool majorRight = false;
				bool majorLeft = false;
				LayoutMode majorMode = axis.__n3fdba35f04dc8c462986c992();
				switch (majorMode)
				{
				case LayoutMode.Cross:
					majorRight = true;
					majorLeft = true;
					break;
				case LayoutMode.Inside:
					// The side depends on __n785f3ec7eb32f30b90cd0fcf. For Inside it is right
					// below 90, left from 90 to 224, right from 225 to 269 and left from 270 up.
					// Outside swaps every case.
					if (source.__n785f3ec7eb32f30b90cd0fcf() < 90)
					{
						majorRight = true;
					}
					else if (source.__n785f3ec7eb32f30b90cd0fcf() < 225)
					{
						majorLeft = true;
					}
					else if (source.__n785f3ec7eb32f30b90cd0fcf() >= 270)
					{
						majorLeft = true;
					}
					else
					{
						majorRight = true;
					}
					break;
				case LayoutMode.Outside:
					if (source.__n785f3ec7eb32f30b90cd0fcf() < 90)
					{
						majorLeft = true;
					}
					else if (source.__n785f3ec7eb32f30b90cd0fcf() < 225)
					{
						majorRight = true;
					}
					else if (source.__n785f3ec7eb32f30b90cd0fcf() >= 270)
					{
						majorRight = true;
					}
					else
					{
						majorLeft = true;
					}
					break;
				}
				if (axis.__n2c624232cdd221771294dfbb())
				{
					start = points[1];
					end = points[0];
				}
				else
				{
					start = points[0];
					end = points[1];
				}
				stepX = (end.X - start.X) / intervals;
				stepY = (end.Y - start.Y) / intervals;
				if (stepX == 0f && stepY == 0f)
				{
					return;
				}
				float posX = start.X;
				float posY = start.Y;
				// Steep segments are walked by Y, with the same direction-free and rounded end
				// test as the X walk.
				while ((start.Y <= posY && posY <= end.Y) || (start.Y >= posY && posY >= end.Y) || Math.Round(posY) == Math.Round(start.Y) || Math.Round(posY) == Math.Round(end.Y))
				{
					if (majorRight)
					{
						LineDrawer.amil(context, posX, posY, posX + majorLength, posY, axis.pdc());
					}
					if (majorLeft)
					{
						LineDrawer.amil(context, posX - majorLength, posY, posX, posY, axis.pdc());
					}
					posX += axis.__nb7a56873cd771f2c446d369b() * stepX;
					posY += axis.__nb7a56873cd771f2c446d369b() * stepY;
				}
				bool minorRight = false;
				bool minorLeft = false;
				LayoutMode minorMode = axis.__n4523540f1504cd17100c4835();
				switch (minorMode)
				{
				case LayoutMode.Cross:
					minorRight = true;
					minorLeft = true;
					break;
				case LayoutMode.Inside:
					if (source.__n785f3ec7eb32f30b90cd0fcf() < 90)
					{
						minorRight = true;
					}
					else if (source.__n785f3ec7eb32f30b90cd0fcf() < 225)
					{
						minorLeft = true;
					}
					else if (source.__n785f3ec7eb32f30b90cd0fcf() >= 270)
					{
						minorLeft = true;
					}
					else
					{
						minorRight = true;
					}
					break;
				case LayoutMode.Outside:
					if (source.__n785f3ec7eb32f30b90cd0fcf() < 90)
					{
						minorLeft = true;
					}
					else if (source.__n785f3ec7eb32f30b90cd0fcf() < 225)
					{
						minorRight = true;
					}
					else if (source.__n785f3ec7eb32f30b90cd0fcf() >= 270)
					{
						minorRight = true;
					}
					else
					{
						minorLeft = true;
					}
					break;
				}
				// As in the horizontal case, minor ticks start half a scaled step from the start
				// point.
				posX = start.X + axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
				posY = start.Y + axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
				while ((start.Y <= posY && posY <= end.Y) || (start.Y >= posY && posY >= end.Y) || Math.Round(posY) == Math.Round(start.Y) || Math.Round(posY) == Math.Round(end.Y))
				{
					if (minorRight)
					{
						LineDrawer.amil(context, posX, posY, posX + minorLength, posY, axis.pdc());
					}
					if (minorLeft)
					{
						LineDrawer.amil(context, posX - minorLength, posY, posX, posY, axis.pdc());
					}
					// Adds minor ticks at the major positions when major ticks are off, then steps
					// back so the walk continues from where it was.
					if (axis.__n3fdba35f04dc8c462986c992() == LayoutMode.None)
					{
						posX += axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
						posY += axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
						if ((start.Y <= posY && posY <= end.Y) || (start.Y >= posY && posY >= end.Y) || Math.Round(posY) == Math.Round(start.Y) || Math.Round(posY) == Math.Round(end.Y))
						{
							if (minorRight)
							{
								LineDrawer.amil(context, posX, posY, posX + minorLength, posY, axis.pdc());
							}
							if (minorLeft)
							{
								LineDrawer.amil(context, posX - minorLength, posY, posX, posY, axis.pdc());
							}
						}
						posX -= axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
						posY -= axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
					}
					posX += axis.__nb7a56873cd771f2c446d369b() * stepX;
					posY += axis.__nb7a56873cd771f2c446d369b() * stepY;
				}
			}
			// The second pass happens only when offset was not used up before the loop.
			if (offset <= 0)
			{
				return;
			}
			points[0].Y -= offset;
			points[1].Y -= offset;
			offset = 0;
		}
	}
}
