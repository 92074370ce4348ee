/*
 * Draws an axis's major and minor tick marks as short line segments. DrawDashedStroke takes the
 * axis end points from the chart, checks whether the axis runs closer to horizontal or to
 * vertical, then walks from one end to the other in equal steps. It draws vertical ticks on a
 * shallow axis and horizontal ticks on a steep one. IsBetween is the loop test for each walk,
 * widened by rounding so float drift near an end does not drop the tick there. A positive offset
 * moves the end points up by that amount, either before the only pass (negative tilt) or for one
 * extra pass.
 */
using System;
using System.Drawing;

internal partial struct DashPainter {
	private static void DrawDashedStroke(RenderContext context, ValueAxis axis, int offset, int count) {
		ChartModel chart = axis.GetChartModel();
		// Layout is brought up to date before the early returns and before any corner lookup.
		chart.EnsureLayout();
		if (axis.GetMajorTickMark() == Alignment3.None && axis.GetMinorTickMark() == Alignment3.None) {
			return;
		}
		if (!axis.GetLineStyle().IsVisible()) {
			return;
		}
		// When true, the axis span is split into count intervals, otherwise into count - 1.
		bool wholeCount = axis.IsValueAxis() || axis.GetChartModel().IsBetweenCategories();
		PointF[] corners;
		if (axis.GetPlacement() != CellKind4.Edge) {
			corners = PageLayout2.GetRotatedCorners(chart);
		}
		else {
			corners = PageLayout2.GetRotatedEdges(chart);
			// Edge placement always counts whole intervals, whatever the axis kind.
			wholeCount = true;
		}
		double slope;
		// A vertical axis would divide by zero below, so it gets pi/2, which rounds to 90 degrees.
		if (corners[1].X == corners[0].X) {
			slope = 1.5707963267948966;
		}
		else {
			// Angle from horizontal in the range 0 to pi/2, whichever way the axis points. For
			// example, corners (0,100) and (200,100) give atan(0) = 0 degrees, so the axis is
			// shallow.
			slope = Math.Atan((double)Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
		}
		int degrees = MathUtil.RoundToInt(180d * slope / 3.141592653589793);
		bool shallow = !(degrees > MathUtil.MaxShallowAngle);
		int intervals;
		// For example, count 5 over x 0..200: whole counting gives 5 intervals of 40 and majors at
		// 0, 40, ..., 200 (six ticks). Otherwise there are 4 intervals of 50 and majors at 0, 50,
		// ..., 200 (five ticks).
		if (wholeCount) {
			intervals = count;
		}
		else {
			intervals = count - 1;
			// A count of 1 would leave zero intervals and an infinite step, so it is raised to one
			// interval spanning the whole axis.
			if (intervals == 0) {
				intervals = 1;
			}
		}
		// With negative tilt the shift happens before drawing, and offset is cleared so the loop
		// makes a single pass.
		if (chart.GetTilt() < 0 && offset > 0) {
			corners[0].Y -= offset;
			corners[1].Y -= offset;
			offset = 0;
		}
		// Runs once, or twice when offset is still positive after the first pass.
		while (true) {
			if (shallow) {
				bool majorUp = false;
				bool majorDown = false;
				// Inside and Outside swap between up and down when the tilt is negative; Cross
				// draws both.
				switch (axis.GetMajorTickMark()) {
					case Alignment3.Cross:
						majorUp = true;
						majorDown = true;
						break;
					case Alignment3.Inside:
						if (chart.GetTilt() < 0) {
							majorDown = true;
						}
						else {
							majorUp = true;
						}
						break;
					case Alignment3.Outside:
						if (chart.GetTilt() < 0) {
							majorUp = true;
						}
						else {
							majorDown = true;
						}
						break;
				}
				PointF first;
				PointF last;
				if (axis.IsReversed()) {
					first = corners[1];
					last = corners[0];
				}
				else {
					first = corners[0];
					last = corners[1];
				}
				float stepX = (last.X - first.X) / intervals;
				float stepY = (last.Y - first.Y) / intervals;
				// A zero-length axis draws nothing. Without this return, the walks below would
				// never advance.
				if (stepX == 0f && stepY == 0f) {
					return;
				}
				float x = first.X;
				float y = first.Y;
				// Each step moves TickSpacing intervals. With spacing 1 and a step of 50 from 0 to
				// 200, majors land at 0, 50, 100, 150 and 200.
				while (IsBetween(x, first.X, last.X)) {
					if (majorUp) {
						StrokeDrawer.DrawLineSegment(context, x, y - axis.GetMajorTickLength(), x, y, axis.GetLineStyle());
					}
					if (majorDown) {
						StrokeDrawer.DrawLineSegment(context, x, y, x, y + axis.GetMajorTickLength(), axis.GetLineStyle());
					}
					x += axis.GetTickSpacing() * stepX;
					y += axis.GetTickSpacing() * stepY;
				}
				bool minorUp = false;
				bool minorDown = false;
				switch (axis.GetMinorTickMark()) {
					case Alignment3.Cross:
						minorUp = true;
						minorDown = true;
						break;
					case Alignment3.Inside:
						if (chart.GetTilt() < 0) {
							minorDown = true;
						}
						else {
							minorUp = true;
						}
						break;
					case Alignment3.Outside:
						if (chart.GetTilt() < 0) {
							minorUp = true;
						}
						else {
							minorDown = true;
						}
						break;
				}
				// Minor ticks start half a spacing in, so in that example they fall at 25, 75, 125
				// and 175, between the majors.
				x = first.X + axis.GetTickSpacing() * stepX / 2f;
				y = first.Y + axis.GetTickSpacing() * stepY / 2f;
				while (IsBetween(x, first.X, last.X)) {
					if (minorUp) {
						StrokeDrawer.DrawLineSegment(context, x, y - axis.GetMinorTickLength(), x, y, axis.GetLineStyle());
					}
					if (minorDown) {
						StrokeDrawer.DrawLineSegment(context, x, y, x, y + axis.GetMinorTickLength(), axis.GetLineStyle());
					}
					// With no major ticks, a minor is also drawn at the next major position. x and
					// y are then moved back so the outer step stays on the half-spacing grid.
					if (axis.GetMajorTickMark() == Alignment3.None) {
						x += axis.GetTickSpacing() * stepX / 2f;
						y += axis.GetTickSpacing() * stepY / 2f;
						if (IsBetween(x, first.X, last.X)) {
							if (minorUp) {
								StrokeDrawer.DrawLineSegment(context, x, y - axis.GetMinorTickLength(), x, y, axis.GetLineStyle());
							}
							if (minorDown) {
								StrokeDrawer.DrawLineSegment(context, x, y, x, y + axis.GetMinorTickLength(), axis.GetLineStyle());
							}
						}
						x -= axis.GetTickSpacing() * stepX / 2f;
						y -= axis.GetTickSpacing() * stepY / 2f;
					}
					x += axis.GetTickSpacing() * stepX;
					y += axis.GetTickSpacing() * stepY;
				}
			}
			else {
				bool majorRight = false;
				bool majorLeft = false;
				switch (axis.GetMajorTickMark()) {
					case Alignment3.Cross:
						majorRight = true;
						majorLeft = true;
						break;
					case Alignment3.Inside:
						// Inside draws right for rotation below 90 or in [225, 270), and left
						// otherwise. Outside is the mirror image.
						if (chart.GetRotationAngle() < 90 || (chart.GetRotationAngle() >= 225 && chart.GetRotationAngle() < 270)) {
							majorRight = true;
						}
						else {
							majorLeft = true;
						}
						break;
					case Alignment3.Outside:
						if (chart.GetRotationAngle() < 90 || (chart.GetRotationAngle() >= 225 && chart.GetRotationAngle() < 270)) {
							majorLeft = true;
						}
						else {
							majorRight = true;
						}
						break;
				}
				PointF first;
				PointF last;
				if (axis.IsReversed()) {
					first = corners[1];
					last = corners[0];
				}
				else {
					first = corners[0];
					last = corners[1];
				}
				float stepX = (last.X - first.X) / intervals;
				float stepY = (last.Y - first.Y) / intervals;
				if (stepX == 0f && stepY == 0f) {
					return;
				}
				float x = first.X;
				float y = first.Y;
				// A steep axis changes mainly in y, so this walk is bounded by y instead of x.
				while (IsBetween(y, first.Y, last.Y)) {
					if (majorRight) {
						StrokeDrawer.DrawLineSegment(context, x, y, x + axis.GetMajorTickLength(), y, axis.GetLineStyle());
					}
					if (majorLeft) {
						StrokeDrawer.DrawLineSegment(context, x - axis.GetMajorTickLength(), y, x, y, axis.GetLineStyle());
					}
					x += axis.GetTickSpacing() * stepX;
					y += axis.GetTickSpacing() * stepY;
				}
				bool minorRight = false;
				bool minorLeft = false;
				switch (axis.GetMinorTickMark()) {
					case Alignment3.Cross:
						minorRight = true;
						minorLeft = true;
						break;
					case Alignment3.Inside:
						if (chart.GetRotationAngle() < 90 || (chart.GetRotationAngle() >= 225 && chart.GetRotationAngle() < 270)) {
							minorRight = true;
						}
						else {
							minorLeft = true;
						}
						break;
					case Alignment3.Outside:
						if (chart.GetRotationAngle() < 90 || (chart.GetRotationAngle() >= 225 && chart.GetRotationAngle() < 270)) {
							minorLeft = true;
						}
						else {
							minorRight = true;
						}
						break;
				}
				x = first.X + axis.GetTickSpacing() * stepX / 2f;
				y = first.Y + axis.GetTickSpacing() * stepY / 2f;
				while (IsBetween(y, first.Y, last.Y)) {
					if (minorRight) {
						StrokeDrawer.DrawLineSegment(context, x, y, x + axis.GetMinorTickLength(), y, axis.GetLineStyle());
					}
					if (minorLeft) {
						StrokeDrawer.DrawLineSegment(context, x - axis.GetMinorTickLength(), y, x, y, axis.GetLineStyle());
					}
					if (axis.GetMajorTickMark() == Alignment3.None) {
						x += axis.GetTickSpacing() * stepX / 2f;
						y += axis.GetTickSpacing() * stepY / 2f;
						if (IsBetween(y, first.Y, last.Y)) {
							if (minorRight) {
								StrokeDrawer.DrawLineSegment(context, x, y, x + axis.GetMinorTickLength(), y, axis.GetLineStyle());
							}
							if (minorLeft) {
								StrokeDrawer.DrawLineSegment(context, x - axis.GetMinorTickLength(), y, x, y, axis.GetLineStyle());
							}
						}
						x -= axis.GetTickSpacing() * stepX / 2f;
						y -= axis.GetTickSpacing() * stepY / 2f;
					}
					x += axis.GetTickSpacing() * stepX;
					y += axis.GetTickSpacing() * stepY;
				}
			}
			// After the first pass, a positive offset moves both end points up by that amount and
			// runs the walks once more.
			if (offset <= 0) {
				return;
			}
			corners[0].Y -= offset;
			corners[1].Y -= offset;
			offset = 0;
		}
	}

	/// <summary>
	/// True when value lies in the closed range in either direction, or rounds to the same integer
	/// as either end. For example, 200.3 passes against an end of 200.
	/// </summary>
	private static bool IsBetween(float value, float start, float end) {
		return (start <= value && value <= end)
			|| (start >= value && value >= end)
			|| Math.Round((double)value) == Math.Round((double)start)
			|| Math.Round((double)value) == Math.Round((double)end);
	}
}
