/*
 * Draws the major and minor tick marks along a chart axis whose scale is counted in date units.
 * The axis end points come from the chart area, and the date difference from axis minimum to
 * maximum, in the axis base unit, splits the line into equal slots. Each mark then advances by as
 * many slots as one major or minor unit covers. The tick mark kind, together with the area's
 * direction or rotation, decides which side of the line a tick sits on. A positive offset adds a
 * second pass shifted toward smaller Y, or replaces the first pass when the direction is negative.
 */
using System;
using System.Drawing;

internal partial struct CellTextRenderer
{
	/// <summary>
	/// offset is a Y shift for a copy of the marks; it is set to zero once applied, so at most two
	/// drawing passes run.
	/// </summary>
	private static void DrawTickMarks(RenderContext context, CellContext2 axis, int offset)
	{
		ChartArea area = axis.GetChartArea();
		// The layout is refreshed before the end points are read from the area below.
		area.UpdateLayout();
		if (axis.GetMajorTickMark() == EdgeKind.None && axis.GetMinorTickMark() == EdgeKind.None)
		{
			return;
		}
		if (!axis.GetLinePainter().IsVisible())
		{
			return;
		}
		PointF[] points = Geometry.GetLinePoints(area);
		// Coinciding end points give a zero-length axis with no direction to step along.
		if (points[0] == points[1])
		{
			return;
		}
		// slope is the axis angle from horizontal, in 0 to pi/2, taken from absolute rise over
		// run; a vertical line would divide by zero, so it gets pi/2 directly.
		double slope;
		if (points[1].X == points[0].X)
		{
			slope = Math.PI / 2.0;
		}
		else
		{
			slope = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
		}
		int maximum = (int)axis.GetMaximum();
		int minimum = (int)axis.GetMinimum();
		DateUnit baseUnit = axis.GetBaseUnit();
		bool betweenCategories = axis.IsBetweenCategories() || area.IsBetweenCategories();
		int count;
		// Between categories the span gets one extra slot, so a date difference of 4 gives a count
		// of 5.
		if (betweenCategories)
		{
			count = GetDateDifference(baseUnit, maximum, minimum, axis.GetChartArea().Is1904DateSystem()) + 1;
		}
		else
		{
			count = GetDateDifference(baseUnit, maximum, minimum, axis.GetChartArea().Is1904DateSystem());
			// A zero count would make the step division below divide by zero.
			if (count == 0)
			{
				count = 1;
			}
		}
		// With a negative direction the shift is applied up front and offset is cleared, so only
		// the shifted pass is drawn.
		if (area.GetDirection() < 0 && offset > 0)
		{
			points[0].Y -= offset;
			points[1].Y -= offset;
			offset = 0;
		}
		while (true)
		{
			PointF start;
			PointF end;
			// Axes within 45 degrees of horizontal get vertical ticks and are walked along X;
			// steeper axes get horizontal ticks and are walked along Y.
			if (slope <= Math.PI / 4.0)
			{
				bool majorUp = false;
				bool majorDown = false;
				// Cross draws on both sides; Inside and Outside pick opposite sides, and the two
				// swap when the area direction is negative.
				switch (axis.GetMajorTickMark())
				{
				case EdgeKind.Cross:
					majorUp = true;
					majorDown = true;
					break;
				case EdgeKind.Inside:
					if (area.GetDirection() < 0)
					{
						majorDown = true;
					}
					else
					{
						majorUp = true;
					}
					break;
				case EdgeKind.Outside:
					if (area.GetDirection() < 0)
					{
						majorUp = true;
					}
					else
					{
						majorDown = true;
					}
					break;
				}
				// A reversed axis walks from the second point back to the first.
				if (axis.IsReversed())
				{
					start = points[1];
					end = points[0];
				}
				else
				{
					start = points[0];
					end = points[1];
				}
				// Steps are per slot: going from x=100 to x=300 with count 4 gives stepX 50, and a
				// major span of 2 puts marks at 100, 200 and 300.
				float stepX = (end.X - start.X) / count;
				float stepY = (end.Y - start.Y) / count;
				float x = start.X;
				float y = start.Y;
				// Loop runs while x is between start and end in either direction, or rounds to
				// either endpoint, so float drift on the last step still draws the end mark; a
				// step of zero would never leave this range, so it stops the loop below.
				while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X) || Math.Round((double)x) == Math.Round((double)start.X) || Math.Round((double)x) == Math.Round((double)end.X))
				{
					if (majorUp)
					{
						axis.GetLinePainter().DrawLine(x, y - axis.GetMajorTickLength(), x, y);
					}
					if (majorDown)
					{
						axis.GetLinePainter().DrawLine(x, y, x, y + axis.GetMajorTickLength());
					}
					// The span is how many base units one major unit covers, measured from the
					// axis minimum; each mark advances by that many slots.
					int majorSpan = GetDateDifference(baseUnit, AddDateInterval(axis.GetBaseUnit(), axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), (int)axis.GetMinimum(), axis.GetChartArea().Is1904DateSystem()), (int)axis.GetMinimum(), axis.GetChartArea().Is1904DateSystem());
					if (majorSpan <= 0)
					{
						break;
					}
					x += stepX * majorSpan;
					y += stepY * majorSpan;
				}
				// The minor pass restarts at start and uses the minor unit and tick length;
				// otherwise it works like the major pass.
				bool minorUp = false;
				bool minorDown = false;
				switch (axis.GetMinorTickMark())
				{
				case EdgeKind.Cross:
					minorUp = true;
					minorDown = true;
					break;
				case EdgeKind.Inside:
					if (area.GetDirection() < 0)
					{
						minorDown = true;
					}
					else
					{
						minorUp = true;
					}
					break;
				case EdgeKind.Outside:
					if (area.GetDirection() < 0)
					{
						minorUp = true;
					}
					else
					{
						minorDown = true;
					}
					break;
				}
				x = start.X;
				y = start.Y;
				while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X) || Math.Round((double)x) == Math.Round((double)start.X) || Math.Round((double)x) == Math.Round((double)end.X))
				{
					if (minorUp)
					{
						axis.GetLinePainter().DrawLine(x, y - axis.GetMinorTickLength(), x, y);
					}
					if (minorDown)
					{
						axis.GetLinePainter().DrawLine(x, y, x, y + axis.GetMinorTickLength());
					}
					int minorSpan = GetDateDifference(baseUnit, AddDateInterval(axis.GetBaseUnit(), axis.GetMinorUnitScale(), (int)axis.GetMinorUnit(), (int)axis.GetMinimum(), axis.GetChartArea().Is1904DateSystem()), (int)axis.GetMinimum(), axis.GetChartArea().Is1904DateSystem());
					if (minorSpan <= 0)
					{
						break;
					}
					x += stepX * minorSpan;
					y += stepY * minorSpan;
				}
			}
			else
			{
				bool majorRight = false;
				bool majorLeft = false;
				// On steep axes Inside means right below 90 degrees of rotation and from 225 up to
				// 270, and left from 90 up to 225 and from 270 on; Outside is the mirror of this.
				switch (axis.GetMajorTickMark())
				{
				case EdgeKind.Cross:
					majorRight = true;
					majorLeft = true;
					break;
				case EdgeKind.Inside:
					if (area.GetRotation() < 90)
					{
						majorRight = true;
					}
					else if (area.GetRotation() < 225)
					{
						majorLeft = true;
					}
					else if (area.GetRotation() >= 270)
					{
						majorLeft = true;
					}
					else
					{
						majorRight = true;
					}
					break;
				case EdgeKind.Outside:
					if (area.GetRotation() < 90)
					{
						majorLeft = true;
					}
					else if (area.GetRotation() < 225)
					{
						majorRight = true;
					}
					else if (area.GetRotation() >= 270)
					{
						majorRight = true;
					}
					else
					{
						majorLeft = true;
					}
					break;
				}
				if (axis.IsReversed())
				{
					start = points[1];
					end = points[0];
				}
				else
				{
					start = points[0];
					end = points[1];
				}
				float stepX = (end.X - start.X) / count;
				float stepY = (end.Y - start.Y) / count;
				float x = start.X;
				float y = start.Y;
				// Same bounds test as the X loop, but on y, since this axis runs mostly
				// vertically.
				while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y) || Math.Round((double)y) == Math.Round((double)start.Y) || Math.Round((double)y) == Math.Round((double)end.Y))
				{
					if (majorRight)
					{
						axis.GetLinePainter().DrawLine(x, y, x + axis.GetMajorTickLength(), y);
					}
					if (majorLeft)
					{
						axis.GetLinePainter().DrawLine(x - axis.GetMajorTickLength(), y, x, y);
					}
					int majorSpan = GetDateDifference(baseUnit, AddDateInterval(axis.GetBaseUnit(), axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), (int)axis.GetMinimum(), axis.GetChartArea().Is1904DateSystem()), (int)axis.GetMinimum(), axis.GetChartArea().Is1904DateSystem());
					if (majorSpan <= 0)
					{
						break;
					}
					x += stepX * majorSpan;
					y += stepY * majorSpan;
				}
				bool minorRight = false;
				bool minorLeft = false;
				switch (axis.GetMinorTickMark())
				{
				case EdgeKind.Cross:
					minorRight = true;
					minorLeft = true;
					break;
				case EdgeKind.Inside:
					if (area.GetRotation() < 90)
					{
						minorRight = true;
					}
					else if (area.GetRotation() < 225)
					{
						minorLeft = true;
					}
					else if (area.GetRotation() >= 270)
					{
						minorLeft = true;
					}
					else
					{
						minorRight = true;
					}
					break;
				case EdgeKind.Outside:
					if (area.GetRotation() < 90)
					{
						minorLeft = true;
					}
					else if (area.GetRotation() < 225)
					{
						minorRight = true;
					}
					else if (area.GetRotation() >= 270)
					{
						minorRight = true;
					}
					else
					{
						minorLeft = true;
					}
					break;
				}
				x = start.X;
				y = start.Y;
				while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y) || Math.Round((double)y) == Math.Round((double)start.Y) || Math.Round((double)y) == Math.Round((double)end.Y))
				{
					if (minorRight)
					{
						axis.GetLinePainter().DrawLine(x, y, x + axis.GetMinorTickLength(), y);
					}
					if (minorLeft)
					{
						axis.GetLinePainter().DrawLine(x - axis.GetMinorTickLength(), y, x, y);
					}
					// Minor span as in the X branch: base units covered by one minor unit from the
					// minimum.
					bool use1904 = axis.GetChartArea().Is1904DateSystem();
					int minorSpan = GetDateDifference(baseUnit, AddDateInterval(axis.GetBaseUnit(), axis.GetMinorUnitScale(), (int)axis.GetMinorUnit(), (int)axis.GetMinimum(), use1904), (int)axis.GetMinimum(), use1904);
					if (minorSpan <= 0)
					{
						break;
					}
					x += stepX * minorSpan;
					y += stepY * minorSpan;
				}
			}
			// When no offset is pending the method ends; otherwise both points shift toward
			// smaller Y and the outer loop draws one more pass.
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
