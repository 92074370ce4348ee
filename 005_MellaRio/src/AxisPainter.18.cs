/*
 * Draws the tick marks of an axis along the line between two points that come from the axis's text
 * metrics. Major ticks sit at each division and minor ticks sit halfway between them. The slope of
 * that line decides whether ticks stick out vertically or horizontally. The edge-kind settings and
 * the metrics decide which side or sides each tick covers. The whole tick set can be drawn a
 * second time shifted up by a pixel offset.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct AxisPainter
{
	/// <summary>
	/// Splits the axis line into divisions from count and steps along it by a multiple of one
	/// division, drawing each tick as a line through the axis's drawing target.
	/// </summary>
	private static void RenderStroke(RenderContext3 context, AxisRange axis, int offset, int count)
	{
		TextMetrics metrics = axis.apyi();
		metrics.ajmy();
		// When neither major nor minor ticks are wanted there is nothing to draw.
		if (axis.__n3fdba35f04dc8c462986c992() == EdgeKind.None && axis.__n4523540f1504cd17100c4835() == EdgeKind.None)
		{
			return;
		}
		if (!axis.apyk().afjl())
		{
			return;
		}

		// When ticks fall between categories there is one division per category, otherwise one per
		// gap between categories.
		bool betweenCategories = axis.__n5feceb66ffc86f38d952786c() || axis.apyi().__ne29c9c180c6279b0b02abd6a();
		PointF[] points;
		// Bar cells take their line from a different geometry call and always count divisions
		// between categories.
		if (axis.apyj() == CellKind2.Bar)
		{
			points = CurveGeometry.ajiv(metrics);
			betweenCategories = true;
		}
		else
		{
			points = CurveGeometry.ajiu(metrics);
		}

		double angle;
		// A vertical line has equal X values, so the slope is set to 90 degrees directly rather
		// than dividing by zero.
		if (points[1].X == points[0].X)
		{
			angle = Math.PI / 2;
		}
		else
		{
			angle = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
		}

		int divisions;
		if (betweenCategories)
		{
			divisions = count;
		}
		else
		{
			divisions = count - 1;
			// With count 1 there are no gaps, so it is raised to one division to keep the step
			// finite, for example count 5 gives 4 divisions but count 1 gives 1.
			if (divisions == 0)
			{
				divisions = 1;
			}
		}

		// With a negative metrics value the offset is applied once before drawing and cleared, so
		// the outer loop makes only one pass.
		if (metrics.__n6208ef0f7750c111548cf90b() < 0 && offset > 0)
		{
			points[0].Y -= offset;
			points[1].Y -= offset;
			offset = 0;
		}

		// Runs at most twice: once at the given position and, if offset is still positive, once
		// more shifted up by offset.
		while (true)
		{
			PointF start;
			PointF end;
			float stepX;
			float stepY;
			// Slopes of up to 45 degrees count as horizontal and get vertical ticks; for example a
			// line from (0,0) to (100,50) has atan(0.5), about 0.46 rad, so it falls here.
			if (angle <= Math.PI / 4)
			{
				bool majorUp = false;
				bool majorDown = false;
				// Cross marks both sides, while Inside and Outside pick opposite sides, flipped
				// when the metrics value is negative.
				switch (axis.__n3fdba35f04dc8c462986c992())
				{
					case EdgeKind.Cross:
						majorUp = true;
						majorDown = true;
						break;
					case EdgeKind.Inside:
						if (metrics.__n6208ef0f7750c111548cf90b() < 0)
						{
							majorDown = true;
						}
						else
						{
							majorUp = true;
						}
						break;
					case EdgeKind.Outside:
						if (metrics.__n6208ef0f7750c111548cf90b() < 0)
						{
							majorUp = true;
						}
						else
						{
							majorDown = true;
						}
						break;
				}

				// A reversed axis walks from the second point to the first.
				if (axis.__n73475cb40a568e8da8a045ce())
				{
					start = points[1];
					end = points[0];
				}
				else
				{
					start = points[0];
					end = points[1];
				}
				stepX = (end.X - start.X) / divisions;
				stepY = (end.Y - start.Y) / divisions;
				// A zero step would never move x or y, so the loops below would never end.
				if (stepX == 0f && stepY == 0f)
				{
					return;
				}

				float x = start.X;
				float y = start.Y;
				// The rounding tests let a position that drifted just past an end through float
				// error still count as on the line.
				while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X) || Math.Round(x) == Math.Round(start.X) || Math.Round(x) == Math.Round(end.X))
				{
					if (majorUp)
					{
						axis.apyk().__n5feceb66ffc86f38d952786c(x, y - axis.apyt(), x, y);
					}
					if (majorDown)
					{
						axis.apyk().__n5feceb66ffc86f38d952786c(x, y, x, y + axis.apyt());
					}
					// The multiplier steps by several divisions at once, so only every so many
					// ticks are drawn.
					x += axis.__nb7a56873cd771f2c446d369b() * stepX;
					y += axis.__nb7a56873cd771f2c446d369b() * stepY;
				}

				bool minorUp = false;
				bool minorDown = false;
				switch (axis.__n4523540f1504cd17100c4835())
				{
					case EdgeKind.Cross:
						minorUp = true;
						minorDown = true;
						break;
					case EdgeKind.Inside:
						if (metrics.__n6208ef0f7750c111548cf90b() < 0)
						{
							minorDown = true;
						}
						else
						{
							minorUp = true;
						}
						break;
					case EdgeKind.Outside:
						if (metrics.__n6208ef0f7750c111548cf90b() < 0)
						{
							minorUp = true;
						}
						else
						{
							minorDown = true;
						}
						break;
				}

				// Minor ticks start half a step in, between the major positions.
				x = start.X + axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
				y = start.Y + axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
				while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X) || Math.Round(x) == Math.Round(start.X) || Math.Round(x) == Math.Round(end.X))
				{
					if (minorUp)
					{
						axis.apyk().__n5feceb66ffc86f38d952786c(x, y - axis.apyu(), x, y);
					}
					if (minorDown)
					{
						axis.apyk().__n5feceb66ffc86f38d952786c(x, y, x, y + axis.apyu());
					}
					// Without major ticks the spot half a step further on would stay bare, so a
					// minor tick is drawn there too and x and y are then restored.
					if (axis.__n3fdba35f04dc8c462986c992() == EdgeKind.None)
					{
						x += axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
						y += axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
						if ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y) || Math.Round(y) == Math.Round(start.Y) || Math.Round(y) == Math.Round(end.Y))
						{
							if (minorUp)
							{
								axis.apyk().__n5feceb66ffc86f38d952786c(x, y - axis.apyu(), x, y);
							}
							if (minorDown)
							{
								axis.apyk().__n5feceb66ffc86f38d952786c(x, y, x, y + axis.apyu());
							}
						}
						x -= axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
						y -= axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
					}
					x += axis.__nb7a56873cd771f2c446d369b() * stepX;
					y += axis.__nb7a56873cd771f2c446d369b() * stepY;
				}
			}
			else
			{
				// Steeper lines get horizontal ticks whose side is chosen from the metrics angle,
				// with 90, 225 and 270 as the breakpoints.
				bool majorRight = false;
				bool majorLeft = false;
				switch (axis.__n3fdba35f04dc8c462986c992())
				{
					case EdgeKind.Cross:
						majorRight = true;
						majorLeft = true;
						break;
					case EdgeKind.Inside:
						if (metrics.__nc2356069e9d1e79ca9243781() < 90)
						{
							majorRight = true;
						}
						else if (metrics.__nc2356069e9d1e79ca9243781() < 225 || metrics.__nc2356069e9d1e79ca9243781() >= 270)
						{
							majorLeft = true;
						}
						else
						{
							majorRight = true;
						}
						break;
					case EdgeKind.Outside:
						if (metrics.__nc2356069e9d1e79ca9243781() < 90)
						{
							majorLeft = true;
						}
						else if (metrics.__nc2356069e9d1e79ca9243781() < 225 || metrics.__nc2356069e9d1e79ca9243781() >= 270)
						{
							majorRight = true;
						}
						else
						{
							majorLeft = true;
						}
						break;
				}

				if (axis.__n73475cb40a568e8da8a045ce())
				{
					start = points[1];
					end = points[0];
				}
				else
				{
					start = points[0];
					end = points[1];
				}
				stepX = (end.X - start.X) / divisions;
				stepY = (end.Y - start.Y) / divisions;
				if (stepX == 0f && stepY == 0f)
				{
					return;
				}

				float x = start.X;
				float y = start.Y;
				// Same walk as the horizontal case, but the Y range bounds the loop because Y
				// changes most along a steep line.
				while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y) || Math.Round(y) == Math.Round(start.Y) || Math.Round(y) == Math.Round(end.Y))
				{
					if (majorRight)
					{
						axis.apyk().__n5feceb66ffc86f38d952786c(x, y, x + axis.apyt(), y);
					}
					if (majorLeft)
					{
						axis.apyk().__n5feceb66ffc86f38d952786c(x - axis.apyt(), y, x, y);
					}
					x += axis.__nb7a56873cd771f2c446d369b() * stepX;
					y += axis.__nb7a56873cd771f2c446d369b() * stepY;
				}

				bool minorRight = false;
				bool minorLeft = false;
				switch (axis.__n4523540f1504cd17100c4835())
				{
					case EdgeKind.Cross:
						minorRight = true;
						minorLeft = true;
						break;
					case EdgeKind.Inside:
						if (metrics.__nc2356069e9d1e79ca9243781() < 90)
						{
							minorRight = true;
						}
						else if (metrics.__nc2356069e9d1e79ca9243781() < 225 || metrics.__nc2356069e9d1e79ca9243781() >= 270)
						{
							minorLeft = true;
						}
						else
						{
							minorRight = true;
						}
						break;
					case EdgeKind.Outside:
						if (metrics.__nc2356069e9d1e79ca9243781() < 90)
						{
							minorLeft = true;
						}
						else if (metrics.__nc2356069e9d1e79ca9243781() < 225 || metrics.__nc2356069e9d1e79ca9243781() >= 270)
						{
							minorRight = true;
						}
						else
						{
							minorLeft = true;
						}
						break;
				}

				x = start.X + axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
				y = start.Y + axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
				// Same half-step offset as the horizontal case, with the Y range bounding the
				// loop.
				while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y) || Math.Round(y) == Math.Round(start.Y) || Math.Round(y) == Math.Round(end.Y))
				{
					if (minorRight)
					{
						axis.apyk().__n5feceb66ffc86f38d952786c(x, y, x + axis.apyu(), y);
					}
					if (minorLeft)
					{
						axis.apyk().__n5feceb66ffc86f38d952786c(x - axis.apyu(), y, x, y);
					}
					if (axis.__n3fdba35f04dc8c462986c992() == EdgeKind.None)
					{
						x += axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
						y += axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
						if ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y) || Math.Round(y) == Math.Round(start.Y) || Math.Round(y) == Math.Round(end.Y))
						{
							if (minorRight)
							{
								axis.apyk().__n5feceb66ffc86f38d952786c(x, y, x + axis.apyu(), y);
							}
							if (minorLeft)
							{
								axis.apyk().__n5feceb66ffc86f38d952786c(x - axis.apyu(), y, x, y);
							}
						}
						x -= axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
						y -= axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
					}
					x += axis.__nb7a56873cd771f2c446d369b() * stepX;
					y += axis.__nb7a56873cd771f2c446d369b() * stepY;
				}
			}

			// After the first pass a positive offset lifts both points and the loop redraws once;
			// clearing offset stops a third pass.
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
