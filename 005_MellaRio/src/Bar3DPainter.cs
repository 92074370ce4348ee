/*
 * Computes and draws the box of a 3D chart. DrawBar runs the layout math: from the category count,
 * series count, gap and overlap percentages, elevation and rotation, it works out a front width,
 * height and depth that fit inside a rectangle. It stores them, with the box's left and bottom
 * position, through chart.method_13(). DrawBarSurfaces reads sizes back through that same object,
 * so it relies on DrawBar having stored them. It builds eight corner points for the current
 * 45-degree rotation octant, fills the visible faces, and lays grid lines over them with
 * DrawGridLines for each axis. It then outlines the walls and edges and adds an axis-crossing line
 * whose position comes from GetCrossingOffset.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Has no instance fields; every member is static and works only on the chart, bounds or canvas
/// passed in.
/// </summary>
internal struct Bar3DPainter
{
	/// <summary>
	/// Sizes the box so that its front face plus the projected depth fit inside bounds, and writes
	/// the result into chart.method_13(). When chart.__n95341b34d27d0dedc35cccb9() is true, the
	/// aspect comes from bounds. Otherwise it comes from the chart's own height percentage. The
	/// horizontal flag swaps which dimension the depth is derived from.
	/// </summary>
	internal static void DrawBar(ChartModel chart, Rectangle bounds, bool horizontal)
	{
		// Both entry points return at once for the kinds IsSkippedKind matches. This one also
		// returns for an empty rectangle, leaving chart.method_13() untouched.
		if (!Bar3DPainter.IsSkippedKind(chart) && !ChartHelpers.IsEmptyRectangle(bounds))
		{
			// The three chart values are percentages; 150 becomes 1.5, 100 becomes 1.0.
			double scaleRatio = (double)chart.__n74f1204fa429e55c305749d9() / 100.0;
			double gapRatio = (double)chart.__nd8c56203ee83804a082cb51e() / 100.0;
			double overlapRatio = (double)chart.__n64b46ac44c4e9af752c1600f() / 100.0;
			int categoryCount = 0;
			// pointCount comes from method_12 on the series collection, while seriesCount is its
			// plain Count; the two can differ.
			int pointCount = chart.method_7().method_12();
			int seriesCount = chart.method_7().Count;
			bool singleSeries = Bar3DPainter.IsSingleSeriesKind(chart.__n991d20d00bd0d38a1b51956d());
			// Kinds listed in IsSingleSeriesKind draw all series in one row, so depth is laid out
			// as if there were one series.
			if (singleSeries)
			{
				seriesCount = 1;
			}
			// For this axis mode, the category count comes from AxisCalculator.smethod_30 over the
			// axis maximum and minimum rather than from the point count.
			if (chart.method_1().__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
			{
				if (Bar3DPainter.IsPointAlignedKind(chart.__n991d20d00bd0d38a1b51956d()))
				{
					// When neither flag is set, point-aligned kinds count the spaces between
					// categories rather than the categories themselves, so no extra one is added.
					// The count is raised to at least 1.
					if (!chart.method_1().__n3f0903e7038c3d6a89ebfffa() && !chart.__n0af72d3f56f39a01b652fd81())
					{
						categoryCount = AxisCalculator.smethod_30(chart.method_1().__n02c48cb5daf7fcc504965c5f(), (int)chart.method_1().__nd3d27c4a5258b3c1648283f7(), (int)chart.method_1().__n56e1a10eef361a7de3ba7295(), chart.__nc9921ec50396ad7d9aecf10f());
						if (categoryCount == 0)
						{
							categoryCount = 1;
						}
					}
					else
					{
						categoryCount = AxisCalculator.smethod_30(chart.method_1().__n02c48cb5daf7fcc504965c5f(), (int)chart.method_1().__nd3d27c4a5258b3c1648283f7(), (int)chart.method_1().__n56e1a10eef361a7de3ba7295(), chart.__nc9921ec50396ad7d9aecf10f()) + 1;
					}
				}
				else
				{
					categoryCount = AxisCalculator.smethod_30(chart.method_1().__n02c48cb5daf7fcc504965c5f(), (int)chart.method_1().__nd3d27c4a5258b3c1648283f7(), (int)chart.method_1().__n56e1a10eef361a7de3ba7295(), chart.__nc9921ec50396ad7d9aecf10f()) + 1;
				}
			}
			else if (Bar3DPainter.IsPointAlignedKind(chart.__n991d20d00bd0d38a1b51956d()))
			{
				if (!chart.method_1().__n3f0903e7038c3d6a89ebfffa() && !chart.__n0af72d3f56f39a01b652fd81())
				{
					// Five points give 4 categories; a single point gives 0, which the next check
					// lifts to 1.
					categoryCount = pointCount - 1;
					if (categoryCount == 0)
					{
						categoryCount = 1;
					}
				}
				else
				{
					categoryCount = pointCount;
				}
			}
			else
			{
				categoryCount = pointCount;
			}
			// depthFactor is the ratio of front width to depth. With 4 categories, 2 series, scale
			// 1.0, gap 1.5 and overlap 0: the grouped case gives 4*(2+0)/(1+1.5)=3.2. The extruded
			// case gives 4/(2*1)=2, and the single-series case gives 4/1=4.
			double depthFactor = 0.0;
			if (singleSeries)
			{
				depthFactor = (double)categoryCount / scaleRatio;
			}
			else if (!Bar3DPainter.IsExtrudedShape(chart))
			{
				depthFactor = ((double)categoryCount * ((double)seriesCount + overlapRatio)) / (scaleRatio + gapRatio * scaleRatio);
			}
			else
			{
				depthFactor = (double)categoryCount / ((double)seriesCount * scaleRatio);
			}
			// Only the size of the elevation matters for fitting, so the sine is made positive; a
			// downward tilt needs the same room as an upward one.
			double elevationSin = Math.Abs(Math.Sin((double)chart.__n5668df047f31638b7bcb1bb2() * 3.1415926535897931 / 180.0));
			// Rotation is folded into 0..44 degrees, so each 45-degree slice mirrors the one
			// before it. For example, 70 becomes 20 and 130 becomes 40.
			int rotationAngle = chart.__n9ddb966ab2d989ea7044e527() % 90;
			if (rotationAngle >= 45)
			{
				rotationAngle = 90 - rotationAngle;
			}
			double rotationSin = Math.Sin((double)rotationAngle * 3.1415926535897931 / 180.0);
			// octant selects the layout formula below and the corner layout in DrawBarSurfaces.
			// 130 degrees gives 2, and 360 gives 8, which is why 8 is handled with 0.
			int octant = chart.__n9ddb966ab2d989ea7044e527() / 45;
			// Auto-fit branch: the front face takes the aspect ratio of bounds, and the height is
			// reduced afterwards for one-series charts of certain kinds.
			if (chart.__n95341b34d27d0dedc35cccb9())
			{
				float heightScale = 1f;
				// This tests the raw series count, not seriesCount. A single-series kind with
				// several series therefore keeps the full height here.
				if (chart.method_7().Count == 1 && (chart.__n991d20d00bd0d38a1b51956d() == ChartKind.const_17 || chart.__n991d20d00bd0d38a1b51956d() == ChartKind.const_27 || chart.__n991d20d00bd0d38a1b51956d() == ChartKind.const_34 || chart.__n991d20d00bd0d38a1b51956d() == ChartKind.const_56))
				{
					heightScale = 0.67f;
				}
				double fitWidth = 0.0;
				double fitHeight = 0.0;
				double altWidth = 0.0;
				double altHeight = 0.0;
				// Each octant gives two candidate widths. The fit width makes the width and the
				// horizontal depth projection fill bounds.Width. The alt width makes the height
				// and the vertical depth projection fill bounds.Height.
				switch (octant)
				{
				case 0:
				case 3:
				case 4:
				case 7:
				case 8:
					if (!horizontal)
					{
						// Solves width*(1 + rotationSin/depthFactor) = bounds.Width, and solves
						// width*H/W + width/depthFactor*elevationSin = H for altWidth, where depth
						// is width/depthFactor.
						fitWidth = (double)bounds.Width / (1.0 + rotationSin / depthFactor);
						altWidth = (double)bounds.Height * (double)bounds.Width / ((double)bounds.Width * elevationSin / depthFactor + (double)bounds.Height);
					}
					else
					{
						// Horizontal charts take their depth from the height (height/depthFactor),
						// so the rotation term is scaled by H/W. The alt width comes from
						// height*(1 + elevationSin/depthFactor) = H.
						fitWidth = (double)bounds.Width * (double)bounds.Width / ((double)bounds.Height * rotationSin / depthFactor + (double)bounds.Width);
						altWidth = (double)bounds.Width / (1.0 + elevationSin / depthFactor);
					}
					break;
				case 1:
				case 2:
				case 5:
				case 6:
					// In these octants the depth runs across the screen and the width runs into
					// it, matching how DrawBarSurfaces swaps the two values. The equations become
					// width/depthFactor + width*rotationSin = W and width*H/W + width*elevationSin
					// = H.
					fitWidth = (double)bounds.Width / (1.0 / depthFactor + rotationSin);
					altWidth = (double)bounds.Height * (double)bounds.Width / ((double)bounds.Width * elevationSin + (double)bounds.Height);
					break;
				}
				// Heights keep the bounds aspect. For 400x300 bounds, a width of 368 gives a
				// height of 276.
				fitHeight = fitWidth * (double)bounds.Height / (double)bounds.Width;
				altHeight = altWidth * (double)bounds.Height / (double)bounds.Width;
				// The candidate with the smaller height is the one that satisfies both
				// constraints. The larger would overflow bounds on the other axis.
				if (fitHeight < altHeight)
				{
					chart.method_13().method_8((float)fitWidth);
					chart.method_13().method_12((float)fitHeight);
				}
				else
				{
					chart.method_13().method_8((float)altWidth);
					chart.method_13().method_12((float)altHeight);
				}
				// heightScale shrinks only the height after the fit; the width stays as chosen. At
				// 0.67, a height of 276 becomes about 185.
				chart.method_13().method_12(chart.method_13().method_11() * heightScale);
				// Depth follows the final height for horizontal charts and the final width
				// otherwise. A width of 368 with depthFactor 4 gives 92.
				chart.method_13().method_10(horizontal ? ((float)((double)chart.method_13().method_11() / depthFactor)) : ((float)((double)chart.method_13().method_7() / depthFactor)));
				// Left edge centers the front face horizontally, and the second value is the
				// bottom edge of a vertically centered face. For bounds (10,20,400,300) and a
				// 368x276 face, this gives left 26 and bottom 20+300-12=308.
				chart.method_13().method_4((float)bounds.X + ((float)bounds.Width - chart.method_13().method_7()) / 2f);
				chart.method_13().method_6((float)bounds.Y + (float)bounds.Height - ((float)bounds.Height - chart.method_13().method_11()) / 2f);
				return;
			}
			// Explicit branch: the chart's height percentage sets height relative to width, so 50
			// makes a vertical box half as tall as it is wide.
			double heightRatio = (double)chart.__n5fb4de7c202ce5e024d7f2d0() / 100.0;
			if (chart.method_7().Count == 1 && (chart.__n991d20d00bd0d38a1b51956d() == ChartKind.const_17 || chart.__n991d20d00bd0d38a1b51956d() == ChartKind.const_27 || chart.__n991d20d00bd0d38a1b51956d() == ChartKind.const_34 || chart.__n991d20d00bd0d38a1b51956d() == ChartKind.const_56))
			{
				// Same four-kind, one-series rule as the auto-fit branch, but here it lowers the
				// ratio before fitting instead of scaling the height after.
				heightRatio *= 0.67000001668930054;
			}
			double width1 = 0.0;
			double height1 = 0.0;
			double width2 = 0.0;
			double height2 = 0.0;
			switch (octant)
			{
			case 0:
			case 3:
			case 4:
			case 7:
			case 8:
				if (!horizontal)
				{
					// width1 solves width + width/depthFactor*rotationSin = W. width2 solves
					// width*heightRatio + width/depthFactor*elevationSin = H, because height is
					// width*heightRatio.
					width1 = (double)bounds.Width / (1.0 + rotationSin / depthFactor);
					width2 = (double)bounds.Height / (heightRatio + elevationSin / depthFactor);
				}
				else
				{
					// Horizontal: the height is width/heightRatio, and the depth is
					// height/depthFactor, so the rotation term is divided by heightRatio. width2
					// first fits the height as H/(1+elevationSin/depthFactor) and then converts it
					// to width by multiplying by heightRatio.
					width1 = (double)bounds.Width / (1.0 + rotationSin / depthFactor / heightRatio);
					width2 = (double)bounds.Height * heightRatio / (1.0 + elevationSin / depthFactor);
				}
				break;
			case 1:
			case 2:
			case 5:
			case 6:
				// These octants use one pair of formulas for both orientations, with the depth and
				// width terms swapped as in the auto-fit branch.
				width1 = (double)bounds.Width / (1.0 / depthFactor + rotationSin);
				width2 = (double)bounds.Height / (elevationSin + heightRatio);
				break;
			}
			// heightRatio multiplies width for vertical charts and divides it for horizontal ones,
			// so the ratio always relates the value-axis extent to the other.
			if (!horizontal)
			{
				height1 = width1 * heightRatio;
				height2 = width2 * heightRatio;
			}
			else
			{
				height1 = width1 / heightRatio;
				height2 = width2 / heightRatio;
			}
			// As in the auto-fit branch, the smaller height wins; no heightScale is applied
			// afterwards.
			if (height1 < height2)
			{
				chart.method_13().method_8((float)width1);
				chart.method_13().method_12((float)height1);
			}
			else
			{
				chart.method_13().method_8((float)width2);
				chart.method_13().method_12((float)height2);
			}
			// Depth and centered position use the same rules as the end of the auto-fit branch.
			chart.method_13().method_10(horizontal ? ((float)((double)chart.method_13().method_11() / depthFactor)) : ((float)((double)chart.method_13().method_7() / depthFactor)));
			chart.method_13().method_4((float)bounds.X + ((float)bounds.Width - chart.method_13().method_7()) / 2f);
			chart.method_13().method_6((float)bounds.Y + (float)bounds.Height - ((float)bounds.Height - chart.method_13().method_11()) / 2f);
		}
	}

	/// <summary>
	/// True for the 16 kinds listed; DrawBar then treats the series count as 1 and divides only by
	/// the scale ratio.
	/// </summary>
	private static bool IsSingleSeriesKind(ChartKind kind)
	{
		switch (kind)
		{
		case ChartKind.const_10:
		case ChartKind.const_11:
		case ChartKind.const_19:
		case ChartKind.const_20:
		case ChartKind.const_22:
		case ChartKind.const_23:
		case ChartKind.const_25:
		case ChartKind.const_26:
		case ChartKind.const_29:
		case ChartKind.const_30:
		case ChartKind.const_32:
		case ChartKind.const_33:
		case ChartKind.const_51:
		case ChartKind.const_52:
		case ChartKind.const_54:
		case ChartKind.const_55:
			return true;
		}
		return false;
	}

	/// <summary>
	/// These four kinds take the flag-dependent category count in DrawBar; all others use the point
	/// count or the axis count plus one.
	/// </summary>
	private static bool IsPointAlignedKind(ChartKind kind)
	{
		return kind == ChartKind.const_3 || kind == ChartKind.const_4 || kind == ChartKind.const_5 || kind == ChartKind.const_43;
	}

	/// <summary>
	/// Draws the visible faces, grid lines and edges of the box laid out by DrawBar. Horizontal
	/// charts always use the same three faces. Vertical charts choose two side faces by octant and
	/// draw grid lines on three faces. Painting order is fills, then grid lines, then the wall
	/// outline, then the edges, so each layer sits on top of the one before it.
	/// </summary>
	internal static void DrawBarSurfaces(IGraphicsCanvas canvas, ChartModel chart, bool horizontal)
	{
		// Returns early for skipped kinds and also whenever chart.method_8().method_22() is true.
		if (!Bar3DPainter.IsSkippedKind(chart) && !chart.method_8().method_22())
		{
			float centerX = chart.method_13().method_13();
			float centerY = chart.method_13().method_5();
			PointF center = new PointF(centerX, centerY);
			// Uses the same rotation folding and octant as DrawBar, so the size roles picked below
			// match those used for the layout.
			int rotationAngle = chart.__n9ddb966ab2d989ea7044e527() % 90;
			if (rotationAngle >= 45)
			{
				rotationAngle = 90 - rotationAngle;
			}
			int octant = chart.__n9ddb966ab2d989ea7044e527() / 45;
			float depth;
			float width;
			// In octants 0, 3, 4, 7 and 8, method_7 runs across the screen and method_9 runs into
			// it; in the other octants the two swap.
			if (octant == 0 || octant == 3 || octant == 4 || octant == 7 || octant == 8)
			{
				width = chart.method_13().method_7();
				depth = chart.method_13().method_9();
			}
			else
			{
				width = chart.method_13().method_9();
				depth = chart.method_13().method_7();
			}
			// depthOffsetX and depthOffsetY are the screen shift of the back edge. A depth of 50
			// at a folded rotation of 30 degrees gives 25 horizontally.
			float depthOffsetX = depth * (float)Math.Sin((double)((float)rotationAngle) * 3.1415926535897931 / 180.0);
			float depthOffsetY = depth * (float)Math.Sin((double)((float)chart.__n5668df047f31638b7bcb1bb2() * 3.1415926535897931 / 180.0));
			// corners 0..3 are the base quadrilateral and 4..7 are the same points raised by the
			// box height. Each case below places the base so the whole footprint is centered on
			// center.
			PointF[] corners = new PointF[8];
			switch (octant)
			{
			case 1:
				corners[0].X = center.X - (width + depthOffsetX) / 2f;
				corners[1].X = corners[0].X + depthOffsetX;
				corners[2].X = corners[1].X + width;
				corners[3].X = corners[0].X + width;
				corners[0].Y = center.Y - depthOffsetY / 2f;
				corners[1].Y = corners[0].Y + depthOffsetY;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				break;
			case 2:
				corners[1].X = center.X - (width + depthOffsetX) / 2f;
				corners[0].X = corners[1].X + depthOffsetX;
				corners[2].X = corners[1].X + width;
				corners[3].X = corners[0].X + width;
				corners[0].Y = center.Y - depthOffsetY / 2f;
				corners[1].Y = corners[0].Y + depthOffsetY;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				break;
			case 3:
				corners[1].X = center.X - (width + depthOffsetX) / 2f;
				corners[0].X = corners[1].X + width;
				corners[2].X = corners[1].X + depthOffsetX;
				corners[3].X = corners[2].X + width;
				corners[0].Y = center.Y - depthOffsetY / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y + depthOffsetY;
				corners[3].Y = corners[2].Y;
				break;
			case 4:
				corners[0].X = center.X + (width + depthOffsetX) / 2f;
				corners[1].X = corners[0].X - width;
				corners[2].X = corners[1].X - depthOffsetX;
				corners[3].X = corners[2].X + width;
				corners[0].Y = center.Y - depthOffsetY / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y + depthOffsetY;
				corners[3].Y = corners[2].Y;
				break;
			case 5:
				corners[0].X = center.X + (width + depthOffsetX) / 2f;
				corners[1].X = corners[0].X - depthOffsetX;
				corners[2].X = corners[1].X - width;
				corners[3].X = corners[0].X - width;
				corners[0].Y = center.Y + depthOffsetY / 2f;
				corners[1].Y = corners[0].Y - depthOffsetY;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				break;
			case 6:
				corners[1].X = center.X + (width + depthOffsetX) / 2f;
				corners[0].X = corners[1].X - depthOffsetX;
				corners[2].X = corners[1].X - width;
				corners[3].X = corners[0].X - width;
				corners[0].Y = center.Y + depthOffsetY / 2f;
				corners[1].Y = corners[0].Y - depthOffsetY;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				break;
			case 7:
				corners[1].X = center.X + (width + depthOffsetX) / 2f;
				corners[0].X = corners[1].X - width;
				corners[2].X = corners[1].X - depthOffsetX;
				corners[3].X = corners[2].X - width;
				corners[0].Y = center.Y + depthOffsetY / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y - depthOffsetY;
				corners[3].Y = corners[2].Y;
				break;
			// Example for octants 0 and 8: center (200,150), width 100, offsets 20 and 10 give
			// base X values 140, 240, 260, 160. The Y values are 155, 155, 145, 145, so the back
			// edge sits 10 higher and 20 to the right.
			case 0:
			case 8:
				corners[0].X = center.X - (width + depthOffsetX) / 2f;
				corners[1].X = corners[0].X + width;
				corners[2].X = corners[1].X + depthOffsetX;
				corners[3].X = corners[0].X + depthOffsetX;
				corners[0].Y = center.Y + depthOffsetY / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y - depthOffsetY;
				corners[3].Y = corners[2].Y;
				break;
			}
			// Top corners share the base X values and sit method_11() higher, because screen Y
			// grows downward.
			corners[4].X = corners[0].X;
			corners[5].X = corners[1].X;
			corners[6].X = corners[2].X;
			corners[7].X = corners[3].X;
			corners[4].Y = corners[0].Y - (float)chart.method_13().method_11();
			corners[5].Y = corners[1].Y - (float)chart.method_13().method_11();
			corners[6].Y = corners[2].Y - (float)chart.method_13().method_11();
			corners[7].Y = corners[3].Y - (float)chart.method_13().method_11();
			// gridPoints holds three pairs. In each pair the first point is where a line set
			// starts and the second fixes its direction and full-scale length. DrawGridLines joins
			// the three starts into a two-segment line at every tick.
			PointF[] gridPoints = new PointF[6];
			if (horizontal)
			{
				// The floor-like face is filled at zero elevation too, while DrawWallOutline only
				// outlines it when elevation is above zero.
				if (chart.__n5668df047f31638b7bcb1bb2() >= 0)
				{
					using (Brush brush = BrushFactory2.smethod_1(chart.method_5().method_2(), Bar3DPainter.GetBounds(new PointF[]
					{
						corners[0],
						corners[3],
						corners[7],
						corners[4]
					})))
					{
						canvas.FillPolygonF(brush, new PointF[]
						{
							corners[0],
							corners[3],
							corners[7],
							corners[4]
						});
					}
				}
				// The base face and the face at corners 2-3-7-6 use the box brush from
				// chart.method_13(); the face above uses the brush from chart.method_5().
				using (Brush brush = BrushFactory2.smethod_1(chart.method_13().method_2(), Bar3DPainter.GetBounds(new PointF[]
				{
					corners[0],
					corners[1],
					corners[2],
					corners[3]
				})))
				{
					canvas.FillPolygonF(brush, new PointF[]
					{
						corners[0],
						corners[1],
						corners[2],
						corners[3]
					});
				}
				using (Brush brush = BrushFactory2.smethod_1(chart.method_13().method_2(), Bar3DPainter.GetBounds(new PointF[]
				{
					corners[2],
					corners[3],
					corners[7],
					corners[6]
				})))
				{
					canvas.FillPolygonF(brush, new PointF[]
					{
						corners[2],
						corners[3],
						corners[7],
						corners[6]
					});
				}
				// When the axis flag is set, each pair is swapped so ticks are measured from the
				// opposite end. This matches GetCrossingOffset, which measures from the maximum
				// when the same flag is set.
				if (!chart.method_9().__n7031245003a5041e8b66955c())
				{
					gridPoints[0] = corners[0];
					gridPoints[1] = corners[1];
					gridPoints[2] = corners[3];
					gridPoints[3] = corners[2];
					gridPoints[4] = corners[7];
					gridPoints[5] = corners[6];
				}
				else
				{
					gridPoints[0] = corners[1];
					gridPoints[1] = corners[0];
					gridPoints[2] = corners[2];
					gridPoints[3] = corners[3];
					gridPoints[4] = corners[6];
					gridPoints[5] = corners[7];
				}
				Bar3DPainter.DrawGridLines(canvas, chart.method_9(), gridPoints);
				if (!chart.method_1().__n7031245003a5041e8b66955c())
				{
					gridPoints[0] = corners[0];
					gridPoints[1] = corners[4];
					gridPoints[2] = corners[3];
					gridPoints[3] = corners[7];
					gridPoints[4] = corners[2];
					gridPoints[5] = corners[6];
				}
				else
				{
					gridPoints[0] = corners[4];
					gridPoints[1] = corners[0];
					gridPoints[2] = corners[7];
					gridPoints[3] = corners[3];
					gridPoints[4] = corners[6];
					gridPoints[5] = corners[2];
				}
				// The axis from chart.method_1() steps along the box height, from corners 0, 3 and
				// 2 toward their raised copies.
				Bar3DPainter.DrawGridLines(canvas, chart.method_1(), gridPoints);
				Bar3DPainter.DrawWallOutline(canvas, chart, corners, horizontal);
				// Edges are drawn last so they lie over the fills and grid lines; edges toward
				// corners 4 and 5 are not drawn.
				using (Pen pen = LineRenderer.smethod_5(chart.method_13().method_1()))
				{
					canvas.DrawLineF(pen, corners[0], corners[1], -1, -1);
					canvas.DrawLineF(pen, corners[1], corners[2], -1, -1);
					canvas.DrawLineF(pen, corners[2], corners[3], -1, -1);
					canvas.DrawLineF(pen, corners[0], corners[3], -1, -1);
					canvas.DrawLineF(pen, corners[2], corners[6], -1, -1);
					canvas.DrawLineF(pen, corners[6], corners[7], -1, -1);
					canvas.DrawLineF(pen, corners[7], corners[3], -1, -1);
				}
			}
			else
			{
				// Vertical branch: the base face gets the chart.method_5() brush only for a
				// positive elevation, since at zero or below it is not seen from above.
				if (chart.__n5668df047f31638b7bcb1bb2() > 0)
				{
					using (Brush brush = BrushFactory2.smethod_1(chart.method_5().method_2(), Bar3DPainter.GetBounds(new PointF[]
					{
						corners[0],
						corners[1],
						corners[2],
						corners[3]
					})))
					{
						canvas.FillPolygonF(brush, new PointF[]
						{
							corners[0],
							corners[1],
							corners[2],
							corners[3]
						});
					}
				}
				// One pen from chart.method_13().method_1() serves the edges of whichever octant
				// case runs, and is disposed when the switch ends.
				using (Pen pen = LineRenderer.smethod_5(chart.method_13().method_1()))
				{
					// Each case fills the two side faces that face the viewer for that octant. It
					// then feeds the matching face corners to the grid-line passes for the
					// method_9, method_1 and method_11 axes, in that order.
					switch (octant)
					{
					case 2:
					case 3:
						using (Brush brush = BrushFactory2.smethod_1(chart.method_13().method_2(), Bar3DPainter.GetBounds(new PointF[]
						{
							corners[0],
							corners[3],
							corners[7],
							corners[4]
						})))
						{
							canvas.FillPolygonF(brush, new PointF[]
							{
								corners[0],
								corners[3],
								corners[7],
								corners[4]
							});
						}
						using (Brush brush = BrushFactory2.smethod_1(chart.method_13().method_2(), Bar3DPainter.GetBounds(new PointF[]
						{
							corners[0],
							corners[1],
							corners[5],
							corners[4]
						})))
						{
							canvas.FillPolygonF(brush, new PointF[]
							{
								corners[0],
								corners[1],
								corners[5],
								corners[4]
							});
						}
						if (!chart.method_9().__n7031245003a5041e8b66955c())
						{
							gridPoints[0] = corners[1];
							gridPoints[1] = corners[5];
							gridPoints[2] = corners[0];
							gridPoints[3] = corners[4];
							gridPoints[4] = corners[3];
							gridPoints[5] = corners[7];
						}
						else
						{
							gridPoints[0] = corners[5];
							gridPoints[1] = corners[1];
							gridPoints[2] = corners[4];
							gridPoints[3] = corners[0];
							gridPoints[4] = corners[7];
							gridPoints[5] = corners[3];
						}
						Bar3DPainter.DrawGridLines(canvas, chart.method_9(), gridPoints);
						if (!chart.method_1().__n7031245003a5041e8b66955c())
						{
							gridPoints[0] = corners[3];
							gridPoints[1] = corners[2];
							gridPoints[2] = corners[0];
							gridPoints[3] = corners[1];
							gridPoints[4] = corners[4];
							gridPoints[5] = corners[5];
						}
						else
						{
							gridPoints[0] = corners[2];
							gridPoints[1] = corners[3];
							gridPoints[2] = corners[1];
							gridPoints[3] = corners[0];
							gridPoints[4] = corners[5];
							gridPoints[5] = corners[4];
						}
						Bar3DPainter.DrawGridLines(canvas, chart.method_1(), gridPoints);
						if (!chart.method_11().__n7031245003a5041e8b66955c())
						{
							gridPoints[0] = corners[1];
							gridPoints[1] = corners[2];
							gridPoints[2] = corners[0];
							gridPoints[3] = corners[3];
							gridPoints[4] = corners[4];
							gridPoints[5] = corners[7];
						}
						else
						{
							gridPoints[0] = corners[2];
							gridPoints[1] = corners[1];
							gridPoints[2] = corners[3];
							gridPoints[3] = corners[0];
							gridPoints[4] = corners[7];
							gridPoints[5] = corners[4];
						}
						Bar3DPainter.DrawGridLines(canvas, chart.method_11(), gridPoints);
						// The wall outline goes over the grid lines, and then seven edges of the
						// visible faces are traced with the box pen.
						Bar3DPainter.DrawWallOutline(canvas, chart, corners, horizontal);
						canvas.DrawLineF(pen, corners[0], corners[4], -1, -1);
						canvas.DrawLineF(pen, corners[3], corners[7], -1, -1);
						canvas.DrawLineF(pen, corners[1], corners[5], -1, -1);
						canvas.DrawLineF(pen, corners[0], corners[3], -1, -1);
						canvas.DrawLineF(pen, corners[0], corners[1], -1, -1);
						canvas.DrawLineF(pen, corners[7], corners[4], -1, -1);
						canvas.DrawLineF(pen, corners[4], corners[5], -1, -1);
						break;
					case 4:
					case 5:
						using (Brush brush = BrushFactory2.smethod_1(chart.method_13().method_2(), Bar3DPainter.GetBounds(new PointF[]
						{
							corners[0],
							corners[1],
							corners[5],
							corners[4]
						})))
						{
							canvas.FillPolygonF(brush, new PointF[]
							{
								corners[0],
								corners[1],
								corners[5],
								corners[4]
							});
						}
						using (Brush brush = BrushFactory2.smethod_1(chart.method_13().method_2(), Bar3DPainter.GetBounds(new PointF[]
						{
							corners[1],
							corners[2],
							corners[6],
							corners[5]
						})))
						{
							canvas.FillPolygonF(brush, new PointF[]
							{
								corners[1],
								corners[2],
								corners[6],
								corners[5]
							});
						}
						if (!chart.method_9().__n7031245003a5041e8b66955c())
						{
							gridPoints[0] = corners[0];
							gridPoints[1] = corners[4];
							gridPoints[2] = corners[1];
							gridPoints[3] = corners[5];
							gridPoints[4] = corners[2];
							gridPoints[5] = corners[6];
						}
						else
						{
							gridPoints[0] = corners[4];
							gridPoints[1] = corners[0];
							gridPoints[2] = corners[5];
							gridPoints[3] = corners[1];
							gridPoints[4] = corners[6];
							gridPoints[5] = corners[2];
						}
						Bar3DPainter.DrawGridLines(canvas, chart.method_9(), gridPoints);
						if (!chart.method_1().__n7031245003a5041e8b66955c())
						{
							gridPoints[0] = corners[3];
							gridPoints[1] = corners[2];
							gridPoints[2] = corners[0];
							gridPoints[3] = corners[1];
							gridPoints[4] = corners[4];
							gridPoints[5] = corners[5];
						}
						else
						{
							gridPoints[0] = corners[2];
							gridPoints[1] = corners[3];
							gridPoints[2] = corners[1];
							gridPoints[3] = corners[0];
							gridPoints[4] = corners[5];
							gridPoints[5] = corners[4];
						}
						Bar3DPainter.DrawGridLines(canvas, chart.method_1(), gridPoints);
						if (!chart.method_11().__n7031245003a5041e8b66955c())
						{
							gridPoints[0] = corners[3];
							gridPoints[1] = corners[0];
							gridPoints[2] = corners[2];
							gridPoints[3] = corners[1];
							gridPoints[4] = corners[6];
							gridPoints[5] = corners[5];
						}
						else
						{
							gridPoints[0] = corners[0];
							gridPoints[1] = corners[3];
							gridPoints[2] = corners[1];
							gridPoints[3] = corners[2];
							gridPoints[4] = corners[5];
							gridPoints[5] = corners[6];
						}
						Bar3DPainter.DrawGridLines(canvas, chart.method_11(), gridPoints);
						Bar3DPainter.DrawWallOutline(canvas, chart, corners, horizontal);
						canvas.DrawLineF(pen, corners[0], corners[4], -1, -1);
						canvas.DrawLineF(pen, corners[1], corners[5], -1, -1);
						canvas.DrawLineF(pen, corners[2], corners[6], -1, -1);
						canvas.DrawLineF(pen, corners[0], corners[1], -1, -1);
						canvas.DrawLineF(pen, corners[1], corners[2], -1, -1);
						canvas.DrawLineF(pen, corners[4], corners[5], -1, -1);
						canvas.DrawLineF(pen, corners[5], corners[6], -1, -1);
						break;
					case 6:
					case 7:
						using (Brush brush = BrushFactory2.smethod_1(chart.method_13().method_2(), Bar3DPainter.GetBounds(new PointF[]
						{
							corners[1],
							corners[2],
							corners[6],
							corners[5]
						})))
						{
							canvas.FillPolygonF(brush, new PointF[]
							{
								corners[1],
								corners[2],
								corners[6],
								corners[5]
							});
						}
						using (Brush brush = BrushFactory2.smethod_1(chart.method_13().method_2(), Bar3DPainter.GetBounds(new PointF[]
						{
							corners[2],
							corners[3],
							corners[7],
							corners[6]
						})))
						{
							canvas.FillPolygonF(brush, new PointF[]
							{
								corners[2],
								corners[3],
								corners[7],
								corners[6]
							});
						}
						if (!chart.method_9().__n7031245003a5041e8b66955c())
						{
							gridPoints[0] = corners[3];
							gridPoints[1] = corners[7];
							gridPoints[2] = corners[2];
							gridPoints[3] = corners[6];
							gridPoints[4] = corners[1];
							gridPoints[5] = corners[5];
						}
						else
						{
							gridPoints[0] = corners[7];
							gridPoints[1] = corners[3];
							gridPoints[2] = corners[6];
							gridPoints[3] = corners[2];
							gridPoints[4] = corners[5];
							gridPoints[5] = corners[1];
						}
						Bar3DPainter.DrawGridLines(canvas, chart.method_9(), gridPoints);
						if (!chart.method_1().__n7031245003a5041e8b66955c())
						{
							gridPoints[0] = corners[0];
							gridPoints[1] = corners[1];
							gridPoints[2] = corners[3];
							gridPoints[3] = corners[2];
							gridPoints[4] = corners[7];
							gridPoints[5] = corners[6];
						}
						else
						{
							gridPoints[0] = corners[1];
							gridPoints[1] = corners[0];
							gridPoints[2] = corners[2];
							gridPoints[3] = corners[3];
							gridPoints[4] = corners[6];
							gridPoints[5] = corners[7];
						}
						Bar3DPainter.DrawGridLines(canvas, chart.method_1(), gridPoints);
						if (!chart.method_11().__n7031245003a5041e8b66955c())
						{
							gridPoints[0] = corners[3];
							gridPoints[1] = corners[0];
							gridPoints[2] = corners[2];
							gridPoints[3] = corners[1];
							gridPoints[4] = corners[6];
							gridPoints[5] = corners[5];
						}
						else
						{
							gridPoints[0] = corners[0];
							gridPoints[1] = corners[3];
							gridPoints[2] = corners[1];
							gridPoints[3] = corners[2];
							gridPoints[4] = corners[5];
							gridPoints[5] = corners[6];
						}
						Bar3DPainter.DrawGridLines(canvas, chart.method_11(), gridPoints);
						Bar3DPainter.DrawWallOutline(canvas, chart, corners, horizontal);
						canvas.DrawLineF(pen, corners[3], corners[7], -1, -1);
						canvas.DrawLineF(pen, corners[1], corners[5], -1, -1);
						canvas.DrawLineF(pen, corners[2], corners[6], -1, -1);
						canvas.DrawLineF(pen, corners[2], corners[3], -1, -1);
						canvas.DrawLineF(pen, corners[1], corners[2], -1, -1);
						canvas.DrawLineF(pen, corners[6], corners[7], -1, -1);
						canvas.DrawLineF(pen, corners[5], corners[6], -1, -1);
						break;
					case 0:
					case 1:
					case 8:
					{
						// Unlike the other cases, brush bounds here come from
						// FontFamilyResolver.smethod_1 on a GraphicsPath rather than from
						// GetBounds.
						GraphicsPath frontPath = new GraphicsPath();
						frontPath.AddPolygon(new PointF[]
						{
							corners[0],
							corners[3],
							corners[7],
							corners[4]
						});
						using (Brush brush = BrushFactory2.smethod_1(chart.method_13().method_2(), FontFamilyResolver.smethod_1(frontPath)))
						{
							canvas.FillPolygonF(brush, new PointF[]
							{
								corners[0],
								corners[3],
								corners[7],
								corners[4]
							});
						}
						GraphicsPath sidePath = new GraphicsPath();
						sidePath.AddPolygon(new PointF[]
						{
							corners[2],
							corners[3],
							corners[7],
							corners[6]
						});
						using (Brush brush = BrushFactory2.smethod_1(chart.method_13().method_2(), FontFamilyResolver.smethod_1(sidePath)))
						{
							canvas.FillPolygonF(brush, new PointF[]
							{
								corners[2],
								corners[3],
								corners[7],
								corners[6]
							});
						}
						if (!chart.method_9().__n7031245003a5041e8b66955c())
						{
							gridPoints[0] = corners[0];
							gridPoints[1] = corners[4];
							gridPoints[2] = corners[3];
							gridPoints[3] = corners[7];
							gridPoints[4] = corners[2];
							gridPoints[5] = corners[6];
						}
						else
						{
							gridPoints[0] = corners[4];
							gridPoints[1] = corners[0];
							gridPoints[2] = corners[7];
							gridPoints[3] = corners[3];
							gridPoints[4] = corners[6];
							gridPoints[5] = corners[2];
						}
						Bar3DPainter.DrawGridLines(canvas, chart.method_9(), gridPoints);
						if (!chart.method_1().__n7031245003a5041e8b66955c())
						{
							gridPoints[0] = corners[0];
							gridPoints[1] = corners[1];
							gridPoints[2] = corners[3];
							gridPoints[3] = corners[2];
							gridPoints[4] = corners[7];
							gridPoints[5] = corners[6];
						}
						else
						{
							gridPoints[0] = corners[1];
							gridPoints[1] = corners[0];
							gridPoints[2] = corners[2];
							gridPoints[3] = corners[3];
							gridPoints[4] = corners[6];
							gridPoints[5] = corners[7];
						}
						Bar3DPainter.DrawGridLines(canvas, chart.method_1(), gridPoints);
						if (!chart.method_11().__n7031245003a5041e8b66955c())
						{
							gridPoints[0] = corners[1];
							gridPoints[1] = corners[2];
							gridPoints[2] = corners[0];
							gridPoints[3] = corners[3];
							gridPoints[4] = corners[4];
							gridPoints[5] = corners[7];
						}
						else
						{
							gridPoints[0] = corners[2];
							gridPoints[1] = corners[1];
							gridPoints[2] = corners[3];
							gridPoints[3] = corners[0];
							gridPoints[4] = corners[7];
							gridPoints[5] = corners[4];
						}
						Bar3DPainter.DrawGridLines(canvas, chart.method_11(), gridPoints);
						Bar3DPainter.DrawWallOutline(canvas, chart, corners, horizontal);
						canvas.DrawLineF(pen, corners[0], corners[4], -1, -1);
						canvas.DrawLineF(pen, corners[3], corners[7], -1, -1);
						canvas.DrawLineF(pen, corners[2], corners[6], -1, -1);
						canvas.DrawLineF(pen, corners[0], corners[3], -1, -1);
						canvas.DrawLineF(pen, corners[3], corners[2], -1, -1);
						canvas.DrawLineF(pen, corners[7], corners[4], -1, -1);
						canvas.DrawLineF(pen, corners[7], corners[6], -1, -1);
						break;
					}
					}
				}
			}
			// A nonzero offset means the method_9 axis crosses away from its start, so a line is
			// drawn across the box at that distance.
			int crossOffset = Bar3DPainter.GetCrossingOffset(chart.method_9(), horizontal);
			if (crossOffset != 0)
			{
				// The line starts from barCorners[2] of BarCornerCalculator.smethod_3 and uses the
				// line settings from chart.method_1().method_10().
				PointF[] barCorners = BarCornerCalculator.smethod_3(chart);
				Axis valueAxis = chart.method_1();
				if (horizontal)
				{
					// Horizontal charts get an upright line shifted right by the offset and
					// spanning the box height.
					LineRenderer.smethod_0(canvas, barCorners[2].X + (float)crossOffset, barCorners[2].Y, barCorners[2].X + (float)crossOffset, barCorners[2].Y - chart.method_13().method_11(), valueAxis.method_10());
					return;
				}
				// Vertical charts get a line from barCorners[2] to barCorners[3], raised by the
				// offset.
				LineRenderer.smethod_0(canvas, barCorners[2].X, barCorners[2].Y - (float)crossOffset, barCorners[3].X, barCorners[3].Y - (float)crossOffset, valueAxis.method_10());
			}
		}
	}

	/// <summary>
	/// Outlines the face filled with the chart.method_5() brush, but only for a positive elevation.
	/// With the horizontal flag that is the 0-3-7-4 face; otherwise it is the base 0-1-2-3.
	/// </summary>
	private static void DrawWallOutline(IGraphicsCanvas canvas, ChartModel chart, PointF[] corners, bool horizontal)
	{
		using (Pen pen = LineRenderer.smethod_5(chart.method_5().method_0()))
		{
			if (chart.__n5668df047f31638b7bcb1bb2() > 0)
			{
				if (horizontal)
				{
					canvas.DrawLineF(pen, corners[0], corners[3], -1, -1);
					canvas.DrawLineF(pen, corners[3], corners[7], -1, -1);
					canvas.DrawLineF(pen, corners[7], corners[4], -1, -1);
					canvas.DrawLineF(pen, corners[4], corners[0], -1, -1);
				}
				else
				{
					canvas.DrawLineF(pen, corners[0], corners[1], -1, -1);
					canvas.DrawLineF(pen, corners[1], corners[2], -1, -1);
					canvas.DrawLineF(pen, corners[2], corners[3], -1, -1);
					canvas.DrawLineF(pen, corners[3], corners[0], -1, -1);
				}
			}
		}
	}

	/// <summary>
	/// Draws major and then minor grid lines for one axis. Each tick position is offset from the
	/// three start points in gridPoints along the direction points[1]-points[0]. If the axis flag
	/// __n18dc4d5e261718c95125c1b2 is set, bounds and units pass through ChartHelpers.Log10Value,
	/// so stepping is additive in that space.
	/// </summary>
	private static void DrawGridLines(IGraphicsCanvas canvas, Axis axis, PointF[] points)
	{
		ChartModel chart = axis.method_6();
		RankTier tier = axis.__n02c48cb5daf7fcc504965c5f();
		double maximum = axis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(axis.__nd3d27c4a5258b3c1648283f7()) : axis.__nd3d27c4a5258b3c1648283f7();
		double minimum = axis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(axis.__n56e1a10eef361a7de3ba7295()) : axis.__n56e1a10eef361a7de3ba7295();
		double majorUnit = axis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(axis.__nfa75e3257135c036ce5b58f8()) : axis.__nfa75e3257135c036ce5b58f8();
		double minorUnit = axis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(axis.__n48405227fd926e92ba4ae79d()) : axis.__n48405227fd926e92ba4ae79d();
		double range;
		// In this axis mode, the full span is a count from AxisCalculator.smethod_30 plus one,
		// rather than maximum minus minimum.
		if ((int)axis.method_7() == 0 && axis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
		{
			range = (double)(AxisCalculator.smethod_30(tier, (int)maximum, (int)minimum, chart.__nc9921ec50396ad7d9aecf10f()) + 1);
		}
		else
		{
			range = maximum - minimum;
		}
		// Per-unit screen step: a pair 200 pixels long over a range of 0..100 gives 2 pixels per
		// unit.
		double stepX = (double)(points[1].X - points[0].X) / range;
		double stepY = (double)(points[1].Y - points[0].Y) / range;
		// Major lines are drawn only when their settings report method_1() true and the unit is
		// positive; a zero or negative unit would never advance the loop.
		if (axis.method_11().method_1() && majorUnit > 0.0)
		{
			double value;
			if ((int)axis.method_7() == 0 && axis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
			{
				value = AxisCalculator.smethod_32(axis.__n02c48cb5daf7fcc504965c5f(), axis.__n6d79f1fd468e9230b0b429e7(), (int)majorUnit, (int)minimum, chart.__nc9921ec50396ad7d9aecf10f());
			}
			else
			{
				// The first line sits one unit past the minimum, so no line is drawn on the
				// minimum edge itself.
				value = minimum + majorUnit;
			}
			PointF start = PointFHelper.smethod_2(points[0]);
			PointF middle = PointFHelper.smethod_2(points[2]);
			PointF end = PointFHelper.smethod_2(points[4]);
			// Inclusive limit: with minimum 0, maximum 100 and unit 20, lines fall at 20, 40, 60,
			// 80 and 100, the last lying on the far edge.
			while (value <= maximum)
			{
				double offset;
				if ((int)axis.method_7() == 0 && axis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
				{
					offset = AxisCalculator.smethod_30(tier, (int)value, (int)minimum, chart.__nc9921ec50396ad7d9aecf10f());
				}
				else
				{
					offset = value - minimum;
				}
				// All three points share the same offset, so the two segments form one line bent
				// across two adjacent faces.
				start.X = points[0].X + (float)(stepX * offset);
				start.Y = points[0].Y + (float)(stepY * offset);
				middle.X = points[2].X + (float)(stepX * offset);
				middle.Y = points[2].Y + (float)(stepY * offset);
				end.X = points[4].X + (float)(stepX * offset);
				end.Y = points[4].Y + (float)(stepY * offset);
				LineRenderer.smethod_1(canvas, start, middle, axis.method_11());
				LineRenderer.smethod_1(canvas, middle, end, axis.method_11());
				if ((int)axis.method_7() == 0 && axis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
				{
					value = AxisCalculator.smethod_32(axis.__n02c48cb5daf7fcc504965c5f(), axis.__n6d79f1fd468e9230b0b429e7(), (int)majorUnit, (int)value, chart.__nc9921ec50396ad7d9aecf10f());
				}
				else
				{
					value += majorUnit;
				}
			}
		}
		if (axis.method_12().method_1() && minorUnit > 0.0)
		{
			double minorValue;
			if ((int)axis.method_7() == 0 && axis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
			{
				// The category-mode minor step uses axis.__naec1f74298ed4e3850a43927() and the raw
				// minor unit in place of the values used for major lines.
				minorValue = AxisCalculator.smethod_32(axis.__n02c48cb5daf7fcc504965c5f(), axis.__naec1f74298ed4e3850a43927(), (int)axis.__n48405227fd926e92ba4ae79d(), (int)minimum, chart.__nc9921ec50396ad7d9aecf10f());
			}
			else
			{
				minorValue = minimum + minorUnit;
			}
			PointF minorStart = PointFHelper.smethod_2(points[0]);
			PointF minorMiddle = PointFHelper.smethod_2(points[2]);
			PointF minorEnd = PointFHelper.smethod_2(points[4]);
			while (minorValue <= maximum)
			{
				double minorOffset;
				if ((int)axis.method_7() == 0 && axis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
				{
					minorOffset = AxisCalculator.smethod_30(tier, (int)minorValue, (int)minimum, chart.__nc9921ec50396ad7d9aecf10f());
				}
				else
				{
					minorOffset = minorValue - minimum;
				}
				minorStart.X = points[0].X + (float)(stepX * minorOffset);
				minorStart.Y = points[0].Y + (float)(stepY * minorOffset);
				minorMiddle.X = points[2].X + (float)(stepX * minorOffset);
				minorMiddle.Y = points[2].Y + (float)(stepY * minorOffset);
				minorEnd.X = points[4].X + (float)(stepX * minorOffset);
				minorEnd.Y = points[4].Y + (float)(stepY * minorOffset);
				LineRenderer.smethod_1(canvas, minorStart, minorMiddle, axis.method_12());
				LineRenderer.smethod_1(canvas, minorMiddle, minorEnd, axis.method_12());
				if ((int)axis.method_7() == 0 && axis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
				{
					minorValue = AxisCalculator.smethod_32(axis.__n02c48cb5daf7fcc504965c5f(), axis.__naec1f74298ed4e3850a43927(), (int)axis.__n48405227fd926e92ba4ae79d(), (int)minorValue, chart.__nc9921ec50396ad7d9aecf10f());
				}
				else
				{
					// This adds the minor unit in the same space as the start, so log axes step
					// by the log value.
					minorValue += minorUnit;
				}
			}
		}
	}

	/// <summary>
	/// Returns how many pixels from the start of the box the axis crosses, truncated toward zero.
	/// Horizontal charts measure along method_7 and vertical ones along method_11.
	/// </summary>
	private static int GetCrossingOffset(Axis axis, bool horizontal)
	{
		ChartModel chart = axis.method_6();
		double crossValue = axis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(axis.__n34036adb21b951d433af1965()) : axis.__n34036adb21b951d433af1965();
		double maximum = axis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(axis.__nd3d27c4a5258b3c1648283f7()) : axis.__nd3d27c4a5258b3c1648283f7();
		double minimum = axis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(axis.__n56e1a10eef361a7de3ba7295()) : axis.__n56e1a10eef361a7de3ba7295();
		// With the flag set, the distance is taken from the maximum end, matching the swapped
		// gridPoints pairs in DrawBarSurfaces.
		if (axis.__n7031245003a5041e8b66955c())
		{
			crossValue = maximum - crossValue;
		}
		else
		{
			crossValue -= minimum;
		}
		float length = chart.method_13().method_11();
		if (horizontal)
		{
			length = chart.method_13().method_7();
		}
		// Example: minimum 0, maximum 100, cross value 25 and length 300 give 75; with the flag
		// set, (100-25)/100*300 gives 225.
		return (int)(crossValue / (maximum - minimum) * (double)length);
	}

	/// <summary>
	/// Both entry points return immediately for these two kinds.
	/// </summary>
	private static bool IsSkippedKind(ChartModel chart)
	{
		ChartKind kind = chart.__n991d20d00bd0d38a1b51956d();
		return kind == ChartKind.const_45 || kind == ChartKind.const_48;
	}

	/// <summary>
	/// Internal because other code may test it too; here it picks the depthFactor formula that
	/// divides by series count without gap or overlap.
	/// </summary>
	internal static bool IsExtrudedShape(ChartModel chart)
	{
		ChartKind kind = chart.__n991d20d00bd0d38a1b51956d();
		switch (kind)
		{
		case ChartKind.const_3:
		case ChartKind.const_17:
		case ChartKind.const_27:
		case ChartKind.const_34:
		case ChartKind.const_43:
		case ChartKind.const_56:
			return true;
		}
		return false;
	}

	/// <summary>
	/// Bounding box of the points, used as the area each brush is built for. Position and size are
	/// truncated to whole numbers.
	/// </summary>
	private static RectangleF GetBounds(PointF[] points)
	{
		// Minimums start high and maximums start at zero, so the first point sets the minimums.
		float minY = 2.1474836E+09f;
		float maxY = 0f;
		float minX = 2.1474836E+09f;
		float maxX = 0f;
		for (int i = 0; i < points.Length; i++)
		{
			PointF point = points[i];
			if (point.X < minX)
			{
				minX = point.X;
			}
			if (point.X > maxX)
			{
				maxX = point.X;
			}
			if (point.Y < minY)
			{
				minY = point.Y;
			}
			if (point.Y > maxY)
			{
				maxY = point.Y;
			}
		}
		// Example: corners spanning X 10.7..30.9 and Y 5.2..20.8 give (10, 5, 20, 15), because
		// each difference is truncated separately.
		return new RectangleF((float)((int)minX), (float)((int)minY), (float)((int)(maxX - minX)), (float)((int)(maxY - minY)));
	}
}
