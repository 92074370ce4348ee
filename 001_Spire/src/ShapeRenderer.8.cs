/*
 * Sizes and paints the 3D plot frame for every chart kind except the two surface kinds, which both
 * public methods skip. RenderShape works out the plot box's width, height, depth, left and bottom
 * from the target bounds, the rotation angles and the depth, gap and overlap settings, and stores
 * them in the context's plot box. RenderFaces reads that box back, so RenderShape must run first
 * for the same context. RenderFaces projects eight frame corners, fills the floor and walls, draws
 * gridlines and outlines, and may add a crossing line. For gridlines, DrawAxisGrid copies six
 * chosen corners into a shared face buffer, and DrawGridLines steps along it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class ShapeRenderer
{
	/// <summary>
	/// Fits the frame into bounds by building two candidate sizes, one limited by width and one by
	/// height, and keeping the one with the smaller height. slotRatio, the front-to-depth ratio,
	/// sets the depth. The result is centred in bounds.
	/// </summary>
	internal static void RenderShape(CacheContext context, Rectangle bounds, bool isHorizontal)
	{
		if (IsSurface(context))
		{
			return;
		}
		// Settings come as percentages and become fractions here, so a depth of 100 gives 1.0 and
		// a gap of 150 gives 1.5.
		double depthPercent = context.GetDepthPercent() / 100d;
		double gapWidth = context.GetGapWidth() / 100d;
		double overlap = context.GetOverlap() / 100d;
		int slotCount = 0;
		int pointCount = context.GetSeries().GetMaxPointCount();
		int seriesCount = context.GetSeries().Count;
		// Stacked kinds draw all series in one depth row, so they count as one series in
		// slotRatio.
		bool stacked = IsStacked(context.GetKind());
		if (stacked)
		{
			seriesCount = 1;
		}
		if (context.GetCategoryAxis().GetAxisType() != AxisType.Date)
		{
			// Columns, or area and line charts placed between tick marks, need one slot per point.
			// Area and line charts placed on tick marks span only the gaps between points.
			if (!IsAreaOrLine(context.GetKind()) || context.GetCategoryAxis().IsBetweenTickMarks() || context.IsCrossBetween())
			{
				slotCount = pointCount;
			}
			else
			{
				// Five points give four slots. A single point gives zero, which is raised to 1 so
				// slotRatio never becomes zero and no later division by slotRatio divides by zero.
				slotCount = pointCount - 1;
				if (slotCount == 0)
				{
					slotCount = 1;
				}
			}
		}
		else if (!IsAreaOrLine(context.GetKind()) || context.GetCategoryAxis().IsBetweenTickMarks() || context.IsCrossBetween())
		{
			// A date axis counts time units between its minimum and maximum instead of points. The
			// +1 matches the per-point case above. This choice depends only on the axis type, not
			// on its category mode.
			slotCount = CountCategoryUnits(context) + 1;
		}
		else
		{
			slotCount = CountCategoryUnits(context);
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotRatio = 0d;
		// Inside-view kinds ignore gap and overlap. For example, 4 slots, 1 series and depth 1.0
		// give 4. Other kinds add overlap to the series count and widen depth by the gap: 4 slots,
		// 2 series, overlap 0 and gap 1.5 give 4*2/(1+1.5) = 3.2.
		if (IsInsideView(context))
		{
			slotRatio = slotCount / (seriesCount * depthPercent);
		}
		else
		{
			slotRatio = slotCount * (seriesCount + overlap) / (depthPercent + gapWidth * depthPercent);
		}
		// Taken as an absolute value, so a view from below shrinks the frame by the same amount as
		// one from above.
		double elevationSin = Math.Abs(Math.Sin(context.GetRotationY() * Math.PI / 180d));
		// The X rotation is folded into 0..45 degrees. 60 becomes 30, and 100 becomes 10 then
		// stays 10. The sine of the folded angle is the fraction of depth seen sideways.
		int angle = context.GetRotationX() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		double rotationSin = Math.Sin(angle * Math.PI / 180d);
		// Octants 0..7 cover 0..359 degrees, and 360 gives 8, which every switch here groups with
		// octant 0. The octant decides whether width or depth faces the viewer.
		int octant = context.GetRotationX() / 45;
		if (!context.IsAutoScaled())
		{
			double heightPercent = context.GetHeightPercent() / 100d;
			// A single series of a column-like 3D kind gets its height cut to 67 percent.
			if (context.GetSeries().Count == 1 && IsSingleShape3D(context.GetKind()))
			{
				heightPercent *= 0.67f;
			}
			double firstWidth = 0d;
			double firstHeight = 0d;
			double secondWidth = 0d;
			double secondHeight = 0d;
			switch (octant)
			{
				case 0:
				case 3:
				case 4:
				case 7:
				case 8:
					if (isHorizontal)
					{
						// For horizontal charts heightPercent divides the width term, because the
						// bars run along the vertical extent of the bounds.
						firstWidth = bounds.Width / (1d + rotationSin / slotRatio / heightPercent);
						secondWidth = bounds.Height * heightPercent / (1d + elevationSin / slotRatio);
					}
					else
					{
						firstWidth = bounds.Width / (1d + rotationSin / slotRatio);
						secondWidth = bounds.Height / (heightPercent + elevationSin / slotRatio);
					}
					break;
				case 1:
				case 2:
				case 5:
				case 6:
					// In these octants depth faces the viewer, so the whole rotated sine is added
					// to the width term instead of being divided by slotRatio.
					firstWidth = bounds.Width / (1d / slotRatio + rotationSin);
					secondWidth = bounds.Height / (elevationSin + heightPercent);
					break;
			}
			if (isHorizontal)
			{
				firstHeight = firstWidth / heightPercent;
				secondHeight = secondWidth / heightPercent;
			}
			else
			{
				firstHeight = firstWidth * heightPercent;
				secondHeight = secondWidth * heightPercent;
			}
			// Keeping the smaller height keeps both constraints, so the frame fits the bounds in
			// both directions.
			if (firstHeight < secondHeight)
			{
				context.GetPlotBox().SetWidth((float)firstWidth);
				context.GetPlotBox().SetHeight((float)firstHeight);
			}
			else
			{
				context.GetPlotBox().SetWidth((float)secondWidth);
				context.GetPlotBox().SetHeight((float)secondHeight);
			}
		}
		else
		{
			// Auto-scaling ignores the height percentage and follows the aspect ratio of bounds.
			// The 67 percent reduction is applied only after the size is chosen, at the end of
			// this branch.
			float heightScale = 1f;
			if (context.GetSeries().Count == 1 && IsSingleShape3D(context.GetKind()))
			{
				heightScale = 0.67f;
			}
			double firstWidth = 0d;
			double firstHeight = 0d;
			double secondWidth = 0d;
			double secondHeight = 0d;
			switch (octant)
			{
				case 0:
				case 3:
				case 4:
				case 7:
				case 8:
					if (isHorizontal)
					{
						firstWidth = bounds.Width * bounds.Width / (bounds.Height * rotationSin / slotRatio + bounds.Width);
						secondWidth = bounds.Width / (1d + elevationSin / slotRatio);
					}
					else
					{
						firstWidth = bounds.Width / (1d + rotationSin / slotRatio);
						secondWidth = bounds.Height * bounds.Width / (bounds.Width * elevationSin / slotRatio + bounds.Height);
					}
					break;
				case 1:
				case 2:
				case 5:
				case 6:
					firstWidth = bounds.Width / (1d / slotRatio + rotationSin);
					secondWidth = bounds.Height * bounds.Width / (bounds.Width * elevationSin + bounds.Height);
					break;
			}
			// Both candidates keep the width-to-height proportion of bounds, so comparing heights
			// is the same as comparing widths here.
			firstHeight = firstWidth * bounds.Height / bounds.Width;
			secondHeight = secondWidth * bounds.Height / bounds.Width;
			if (firstHeight < secondHeight)
			{
				context.GetPlotBox().SetWidth((float)firstWidth);
				context.GetPlotBox().SetHeight((float)firstHeight);
			}
			else
			{
				context.GetPlotBox().SetWidth((float)secondWidth);
				context.GetPlotBox().SetHeight((float)secondHeight);
			}
			context.GetPlotBox().SetHeight(context.GetPlotBox().GetHeight() * heightScale);
		}
		PlotBox box = context.GetPlotBox();
		float depth;
		if (isHorizontal)
		{
			// Depth is the extent along the category direction divided by slotRatio. In the worked
			// case, 281.8/4 ≈ 70.4. Horizontal charts lay categories along the height.
			depth = (float)(context.GetPlotBox().GetHeight() / slotRatio);
		}
		else
		{
			depth = (float)(context.GetPlotBox().GetWidth() / slotRatio);
		}
		box.SetDepth(depth);
		// Left is centred horizontally. Bottom is the lower edge of a frame centred vertically, in
		// coordinates where Y grows downward.
		context.GetPlotBox().SetLeft(bounds.X + (bounds.Width - context.GetPlotBox().GetWidth()) / 2f);
		context.GetPlotBox().SetBottom(bounds.Y + bounds.Height - (bounds.Height - context.GetPlotBox().GetHeight()) / 2f);
	}

	/// <summary>
	/// Counts date units over the category axis range. The maximum is passed before the minimum,
	/// the same order DrawGridLines uses.
	/// </summary>
	private static int CountCategoryUnits(CacheContext context)
	{
		ShapeCursor axis = context.GetCategoryAxis();
		return Geometry2.CountUnits(axis.GetDateRange(), (int)axis.GetMaximum(), (int)axis.GetMinimum(), context.GetTimeUnit());
	}

	/// <summary>
	/// Matches only the plain, non-stacked column, cylinder, cone and pyramid kinds. These are the
	/// kinds that receive the 67 percent height cut when there is a single series.
	/// </summary>
	private static bool IsSingleShape3D(AxisKind kind)
	{
		return kind == AxisKind.Column3D || kind == AxisKind.Cylinder3D || kind == AxisKind.Cone3D || kind == AxisKind.Pyramid3D;
	}

	/// <summary>
	/// Lists the stacked and 100-percent stacked column, bar, cylinder, cone and pyramid kinds. The
	/// stacked area kinds are not listed, so RenderShape keeps one depth row per series for them.
	/// </summary>
	private static bool IsStacked(AxisKind kind)
	{
		switch (kind)
		{
			case AxisKind.Column3DStacked:
			case AxisKind.Column3DStacked100:
			case AxisKind.Bar3DStacked:
			case AxisKind.Bar3DStacked100:
			case AxisKind.CylinderStacked:
			case AxisKind.CylinderStacked100:
			case AxisKind.CylinderBarStacked:
			case AxisKind.CylinderBarStacked100:
			case AxisKind.ConeStacked:
			case AxisKind.ConeStacked100:
			case AxisKind.ConeBarStacked:
			case AxisKind.ConeBarStacked100:
			case AxisKind.PyramidStacked:
			case AxisKind.PyramidStacked100:
			case AxisKind.PyramidBarStacked:
			case AxisKind.PyramidBarStacked100:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// These kinds may place points on tick marks, which changes the slot count in RenderShape.
	/// </summary>
	private static bool IsAreaOrLine(AxisKind kind)
	{
		switch (kind)
		{
			case AxisKind.Area3D:
			case AxisKind.Area3DStacked:
			case AxisKind.Area3DStacked100:
			case AxisKind.Line3D:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Uses the plot box set by RenderShape. Corners 0..3 are the floor and 4..7 are the same
	/// points raised by the plot height. Fills are painted first, then gridlines, then the floor
	/// outline, then wall outlines, so borders lie on top of the gridlines.
	/// </summary>
	internal static void RenderFaces(RenderContext5 renderer, CacheContext context, bool isHorizontal)
	{
		if (IsSurface(context))
		{
			return;
		}
		// A flat view has no faces to draw.
		if (context.GetView().IsFlat())
		{
			return;
		}
		float centerX = context.GetPlotBox().GetCenterX();
		float baseY = context.GetPlotBox().GetBaseY();
		PointF center = new PointF(centerX, baseY);
		int angle = context.GetRotationX() % 90;
		if (angle >= 45)
		{
			angle = 90 - angle;
		}
		// The octant and folded angle are computed as in RenderShape, so the projected sizes here
		// agree with the box size chosen there.
		int octant = context.GetRotationX() / 45;
		float frontSize;
		float sideSize;
		// Swapping front and side sizes by octant follows the same grouping as RenderShape: in
		// octants 1, 2, 5 and 6 the depth faces the viewer.
		switch (octant)
		{
			case 0:
			case 3:
			case 4:
			case 7:
			case 8:
				frontSize = context.GetPlotBox().GetWidth();
				sideSize = context.GetPlotBox().GetDepth();
				break;
			default:
				frontSize = context.GetPlotBox().GetDepth();
				sideSize = context.GetPlotBox().GetWidth();
				break;
		}
		// sideX and sideY are the screen offsets of the receding edge. sideY is negative when
		// RotationY is negative, which flips the floor's vertical direction.
		float sideX = sideSize * (float)Math.Sin(angle * Math.PI / 180d);
		float sideY = sideSize * (float)Math.Sin(context.GetRotationY() * Math.PI / 180d);
		PointF[] corners = new PointF[8];
		switch (octant)
		{
			case 0:
			case 8:
				// Every case starts half the total projected width, (frontSize + sideX)/2, from
				// the centre, so the floor footprint is centred on center. The cases differ only
				// in which index gets each corner and which direction each edge runs. Octant 8,
				// meaning 360 degrees, matches octant 0.
				corners[0].X = center.X - (frontSize + sideX) / 2f;
				corners[1].X = corners[0].X + frontSize;
				corners[2].X = corners[1].X + sideX;
				corners[3].X = corners[0].X + sideX;
				corners[0].Y = center.Y + sideY / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y - sideY;
				corners[3].Y = corners[2].Y;
				break;
			case 1:
				corners[0].X = center.X - (frontSize + sideX) / 2f;
				corners[1].X = corners[0].X + sideX;
				corners[2].X = corners[1].X + frontSize;
				corners[3].X = corners[0].X + frontSize;
				corners[0].Y = center.Y - sideY / 2f;
				corners[1].Y = corners[0].Y + sideY;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				break;
			case 2:
				corners[1].X = center.X - (frontSize + sideX) / 2f;
				corners[0].X = corners[1].X + sideX;
				corners[2].X = corners[1].X + frontSize;
				corners[3].X = corners[0].X + frontSize;
				corners[0].Y = center.Y - sideY / 2f;
				corners[1].Y = corners[0].Y + sideY;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				break;
			case 3:
				corners[1].X = center.X - (frontSize + sideX) / 2f;
				corners[0].X = corners[1].X + frontSize;
				corners[2].X = corners[1].X + sideX;
				corners[3].X = corners[2].X + frontSize;
				corners[0].Y = center.Y - sideY / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y + sideY;
				corners[3].Y = corners[2].Y;
				break;
			case 4:
				corners[0].X = center.X + (frontSize + sideX) / 2f;
				corners[1].X = corners[0].X - frontSize;
				corners[2].X = corners[1].X - sideX;
				corners[3].X = corners[2].X + frontSize;
				corners[0].Y = center.Y - sideY / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y + sideY;
				corners[3].Y = corners[2].Y;
				break;
			case 5:
				corners[0].X = center.X + (frontSize + sideX) / 2f;
				corners[1].X = corners[0].X - sideX;
				corners[2].X = corners[1].X - frontSize;
				corners[3].X = corners[0].X - frontSize;
				corners[0].Y = center.Y + sideY / 2f;
				corners[1].Y = corners[0].Y - sideY;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				break;
			case 6:
				corners[1].X = center.X + (frontSize + sideX) / 2f;
				corners[0].X = corners[1].X - sideX;
				corners[2].X = corners[1].X - frontSize;
				corners[3].X = corners[0].X - frontSize;
				corners[0].Y = center.Y + sideY / 2f;
				corners[1].Y = corners[0].Y - sideY;
				corners[2].Y = corners[1].Y;
				corners[3].Y = corners[0].Y;
				break;
			case 7:
				corners[1].X = center.X + (frontSize + sideX) / 2f;
				corners[0].X = corners[1].X - frontSize;
				corners[2].X = corners[1].X - sideX;
				corners[3].X = corners[2].X - frontSize;
				corners[0].Y = center.Y + sideY / 2f;
				corners[1].Y = corners[0].Y;
				corners[2].Y = corners[1].Y - sideY;
				corners[3].Y = corners[2].Y;
				break;
		}
		// Y decreases upward, so subtracting the plot height places corners 4..7 directly above
		// 0..3.
		for (int index = 0; index < 4; index++)
		{
			corners[index + 4].X = corners[index].X;
			corners[index + 4].Y = corners[index].Y - (float)context.GetPlotBox().GetHeight();
		}
		// One six-point buffer is reused by every DrawAxisGrid call. Each call overwrites it
		// before drawing, so the order of calls does not matter.
		PointF[] face = new PointF[6];
		// The floor and the side wall are filled with alpha 0.7, while the back wall fill is
		// painted without it.
		float alpha = 0.7f;
		if (isHorizontal)
		{
			// The horizontal branch paints the floor at RotationY 0 as well. The vertical branch
			// and DrawFloorOutline require RotationY above 0.
			if (context.GetRotationY() >= 0)
			{
				GraphicsPath floorPath = CreateFace(corners, 0, 3, 7, 4);
				context.GetFloor().GetPainter().Paint(floorPath, alpha);
			}
			GraphicsPath sideFace = CreateFace(corners, 0, 1, 2, 3);
			context.GetSideWall().GetFillPainter().Paint(sideFace, alpha);
			GraphicsPath backFace = CreateFace(corners, 2, 3, 7, 6);
			context.GetBackWall().GetFillPainter().Paint(backFace);
			// Each reversed order swaps every pair in the normal order, so gridlines on a reversed
			// axis are measured from the opposite end of the same faces. The horizontal layout
			// draws no series-axis gridlines.
			DrawAxisGrid(renderer, context.GetValueAxis(), face, corners, new int[] { 0, 1, 3, 2, 7, 6 }, new int[] { 1, 0, 2, 3, 6, 7 });
			DrawAxisGrid(renderer, context.GetCategoryAxis(), face, corners, new int[] { 0, 4, 3, 7, 2, 6 }, new int[] { 4, 0, 7, 3, 6, 2 });
			DrawFloorOutline(renderer, context, corners, isHorizontal);
			context.GetBackWall().GetPainter().Paint(backFace);
			context.GetSideWall().GetPainter().Paint(sideFace);
		}
		else
		{
			GraphicsPath backPath = null;
			GraphicsPath sidePath = null;
			if (context.GetRotationY() > 0)
			{
				GraphicsPath floorPath = CreateFace(corners, 0, 1, 2, 3);
				context.GetFloor().GetPainter().Paint(floorPath, alpha);
			}
			// The back and side walls depend on the octant because the faces nearest the viewer
			// change as the frame turns. Each case fills the walls, draws value, category and
			// series gridlines on them, then outlines.
			switch (octant)
			{
				case 0:
				case 1:
				case 8:
					sidePath = CreateFace(corners, 0, 3, 7, 4);
					context.GetSideWall().GetFillPainter().Paint(sidePath, alpha);
					backPath = CreateFace(corners, 2, 3, 7, 6);
					context.GetBackWall().GetFillPainter().Paint(backPath);
					DrawAxisGrid(renderer, context.GetValueAxis(), face, corners, new int[] { 0, 4, 3, 7, 2, 6 }, new int[] { 4, 0, 7, 3, 6, 2 });
					DrawAxisGrid(renderer, context.GetCategoryAxis(), face, corners, new int[] { 0, 1, 3, 2, 7, 6 }, new int[] { 1, 0, 2, 3, 6, 7 });
					DrawAxisGrid(renderer, context.GetSeriesAxis(), face, corners, new int[] { 1, 2, 0, 3, 4, 7 }, new int[] { 2, 1, 3, 0, 7, 4 });
					DrawFloorOutline(renderer, context, corners, isHorizontal);
					context.GetBackWall().GetPainter().Paint(backPath);
					context.GetSideWall().GetPainter().Paint(sidePath);
					break;
				case 2:
				case 3:
					sidePath = CreateFace(corners, 0, 3, 7, 4);
					context.GetSideWall().GetFillPainter().Paint(sidePath, alpha);
					backPath = CreateFace(corners, 0, 1, 5, 4);
					context.GetBackWall().GetFillPainter().Paint(backPath);
					DrawAxisGrid(renderer, context.GetValueAxis(), face, corners, new int[] { 1, 5, 0, 4, 3, 7 }, new int[] { 5, 1, 4, 0, 7, 3 });
					DrawAxisGrid(renderer, context.GetCategoryAxis(), face, corners, new int[] { 3, 2, 0, 1, 4, 5 }, new int[] { 2, 3, 1, 0, 5, 4 });
					DrawAxisGrid(renderer, context.GetSeriesAxis(), face, corners, new int[] { 1, 2, 0, 3, 4, 7 }, new int[] { 2, 1, 3, 0, 7, 4 });
					DrawFloorOutline(renderer, context, corners, isHorizontal);
					context.GetBackWall().GetPainter().Paint(backPath);
					context.GetSideWall().GetPainter().Paint(sidePath);
					break;
				case 4:
				case 5:
					backPath = CreateFace(corners, 0, 1, 5, 4);
					context.GetBackWall().GetFillPainter().Paint(backPath);
					sidePath = CreateFace(corners, 1, 2, 6, 5);
					context.GetSideWall().GetFillPainter().Paint(sidePath, alpha);
					DrawAxisGrid(renderer, context.GetValueAxis(), face, corners, new int[] { 0, 4, 1, 5, 2, 6 }, new int[] { 4, 0, 5, 1, 6, 2 });
					DrawAxisGrid(renderer, context.GetCategoryAxis(), face, corners, new int[] { 3, 2, 0, 1, 4, 5 }, new int[] { 2, 3, 1, 0, 5, 4 });
					DrawAxisGrid(renderer, context.GetSeriesAxis(), face, corners, new int[] { 3, 0, 2, 1, 6, 5 }, new int[] { 0, 3, 1, 2, 5, 6 });
					DrawFloorOutline(renderer, context, corners, isHorizontal);
					context.GetBackWall().GetPainter().Paint(backPath);
					context.GetSideWall().GetPainter().Paint(sidePath);
					break;
				case 6:
				case 7:
					sidePath = CreateFace(corners, 1, 2, 6, 5);
					context.GetSideWall().GetFillPainter().Paint(sidePath, alpha);
					backPath = CreateFace(corners, 2, 3, 7, 6);
					context.GetBackWall().GetFillPainter().Paint(backPath);
					DrawAxisGrid(renderer, context.GetValueAxis(), face, corners, new int[] { 3, 7, 2, 6, 1, 5 }, new int[] { 7, 3, 6, 2, 5, 1 });
					DrawAxisGrid(renderer, context.GetCategoryAxis(), face, corners, new int[] { 0, 1, 3, 2, 7, 6 }, new int[] { 1, 0, 2, 3, 6, 7 });
					DrawAxisGrid(renderer, context.GetSeriesAxis(), face, corners, new int[] { 3, 0, 2, 1, 6, 5 }, new int[] { 0, 3, 1, 2, 5, 6 });
					DrawFloorOutline(renderer, context, corners, isHorizontal);
					context.GetBackWall().GetPainter().Paint(backPath);
					context.GetSideWall().GetPainter().Paint(sidePath);
					break;
			}
		}
		// Zero means the axis crosses at its start, or the range is empty. In either case no extra
		// crossing line is drawn.
		int offset = GetCrossOffset(context.GetValueAxis(), isHorizontal);
		if (offset == 0)
		{
			return;
		}
		PointF[] basePoints = PointBuilder.GetBasePoints(context);
		if (isHorizontal)
		{
			// Horizontal charts get a vertical line at the crossing point, one plot height tall.
			// Vertical charts get a line between base points 2 and 3, raised by the offset.
			context.GetCategoryAxis().GetAxisLine().DrawLine(basePoints[2].X + offset, basePoints[2].Y, basePoints[2].X + offset, basePoints[2].Y - context.GetPlotBox().GetHeight());
		}
		else
		{
			context.GetCategoryAxis().GetAxisLine().DrawLine(basePoints[2].X, basePoints[2].Y - offset, basePoints[3].X, basePoints[3].Y - offset);
		}
	}

	/// <summary>
	/// AddPolygon closes the shape, so the four corners passed in order give a closed
	/// quadrilateral.
	/// </summary>
	private static GraphicsPath CreateFace(PointF[] corners, int first, int second, int third, int fourth)
	{
		GraphicsPath path = new GraphicsPath();
		PointF[] points = new PointF[4];
		points[0] = corners[first];
		points[1] = corners[second];
		points[2] = corners[third];
		points[3] = corners[fourth];
		path.AddPolygon(points);
		return path;
	}

	/// <summary>
	/// The axis' reversed flag picks between the two corner orders. The result is copied into face,
	/// where indices 0 and 1 give the stepping direction and 0, 2 and 4 anchor each gridline.
	/// </summary>
	private static void DrawAxisGrid(RenderContext5 renderer, ShapeCursor axis, PointF[] face, PointF[] corners, int[] normalOrder, int[] reversedOrder)
	{
		int[] order = axis.IsReversed() ? reversedOrder : normalOrder;
		for (int index = 0; index < order.Length; index++)
		{
			face[index] = corners[order[index]];
		}
		DrawGridLines(renderer, axis, face);
	}

	/// <summary>
	/// Maps the value axis' crossing value to a pixel distance from the start of the axis. Example:
	/// minimum 0, maximum 100, crosses at 25, length 200 gives 25/100*200 = 50. When reversed,
	/// 100-25 = 75 gives 150. Log scales are converted first, and the result is truncated to int.
	/// </summary>
	private static int GetCrossOffset(ShapeCursor axis, bool isHorizontal)
	{
		CacheContext chart = axis.GetChart();
		double crossValue;
		if (axis.IsLogScale())
		{
			crossValue = axis.ToLogValue(axis.GetCrossesAt());
		}
		else
		{
			crossValue = axis.GetCrossesAt();
		}
		double maximum;
		if (axis.IsLogScale())
		{
			maximum = axis.ToLogValue(axis.GetMaximum());
		}
		else
		{
			maximum = axis.GetMaximum();
		}
		double minimum;
		if (axis.IsLogScale())
		{
			minimum = axis.ToLogValue(axis.GetMinimum());
		}
		else
		{
			minimum = axis.GetMinimum();
		}
		if (axis.IsReversed())
		{
			crossValue = maximum - crossValue;
		}
		else
		{
			crossValue -= minimum;
		}
		// The value axis runs along the plot height for vertical charts and along the width for
		// horizontal ones.
		float length = chart.GetPlotBox().GetHeight();
		if (isHorizontal)
		{
			length = chart.GetPlotBox().GetWidth();
		}
		return maximum == minimum ? 0 : (int)(crossValue / (maximum - minimum) * length);
	}

	/// <summary>
	/// Outlines the same floor quadrilateral the fill used: corners 0..3 for vertical charts and 0,
	/// 3, 7, 4 for horizontal ones. Nothing is drawn when RotationY is zero or negative.
	/// </summary>
	private static void DrawFloorOutline(RenderContext5 renderer, CacheContext context, PointF[] corners, bool isHorizontal)
	{
		if (context.GetRotationY() <= 0)
		{
			return;
		}
		GraphicsPath path = new GraphicsPath();
		if (!isHorizontal)
		{
			path.AddLine(corners[0], corners[1]);
			path.AddLine(corners[1], corners[2]);
			path.AddLine(corners[2], corners[3]);
			path.AddLine(corners[3], corners[0]);
		}
		else
		{
			path.AddLine(corners[0], corners[3]);
			path.AddLine(corners[3], corners[7]);
			path.AddLine(corners[7], corners[4]);
			path.AddLine(corners[4], corners[0]);
		}
		context.GetFloor().GetOutlinePainter().Paint(path);
	}

	/// <summary>
	/// Splits the face[0]→face[1] edge into steps per axis unit, then draws each gridline as two
	/// segments, face[0]→face[2] and face[2]→face[4], shifted by the value's offset. The step and
	/// unit values are converted on log scales, the same way GetCrossOffset converts them.
	/// </summary>
	private static void DrawGridLines(RenderContext5 renderer, ShapeCursor axis, PointF[] face)
	{
		CacheContext chart = axis.GetChart();
		ValueRange range = axis.GetDateRange();
		double maximum;
		if (axis.IsLogScale())
		{
			maximum = axis.ToLogValue(axis.GetMaximum());
		}
		else
		{
			maximum = axis.GetMaximum();
		}
		double minimum;
		if (axis.IsLogScale())
		{
			minimum = axis.ToLogValue(axis.GetMinimum());
		}
		else
		{
			minimum = axis.GetMinimum();
		}
		double majorUnit;
		if (axis.IsLogScale())
		{
			majorUnit = axis.ToLogValue(axis.GetMajorUnit());
		}
		else
		{
			majorUnit = axis.GetMajorUnit();
		}
		double minorUnit;
		if (axis.IsLogScale())
		{
			minorUnit = axis.ToLogValue(axis.GetMinorUnit());
		}
		else
		{
			minorUnit = axis.GetMinorUnit();
		}
		// Date stepping needs both automatic category mode and a date axis type. Otherwise values
		// step numerically.
		bool useDates = axis.GetCategoryMode() == CategoryMode.Auto && axis.GetAxisType() == AxisType.Date;
		double divisions;
		if (useDates)
		{
			divisions = Geometry2.CountUnits(range, (int)maximum, (int)minimum, chart.GetTimeUnit()) + 1;
		}
		else
		{
			// Example: minimum 0, maximum 10 and major unit 2 give 10 divisions. Major lines fall
			// at 0, 2, 4, 6, 8 and 10, and the line at 10 lands on face[1].
			divisions = maximum - minimum;
		}
		double stepX = (face[1].X - face[0].X) / divisions;
		double stepY = (face[1].Y - face[0].Y) / divisions;
		// A positive unit is required because the loop only ends when value passes maximum. A zero
		// or negative unit would never get there.
		if (axis.GetMajorGridLines().IsVisible() && majorUnit > 0d)
		{
			double value;
			if (useDates)
			{
				// On date axes the first major line sits one major unit after the minimum, not at
				// the minimum itself.
				value = Geometry2.AddUnits(range, axis.GetMajorUnitType(), (int)majorUnit, (int)minimum, chart.GetTimeUnit());
			}
			else
			{
				value = minimum;
			}
			// The three points are reused objects whose coordinates are rewritten on each pass.
			// Only face[0], face[2] and face[4] supply the base positions.
			PointF first = PointUtil.Copy(face[0]);
			PointF second = PointUtil.Copy(face[2]);
			PointF third = PointUtil.Copy(face[4]);
			while (value <= maximum)
			{
				double offset;
				if (useDates)
				{
					offset = Geometry2.CountUnits(range, (int)value, (int)minimum, chart.GetTimeUnit());
				}
				else
				{
					offset = value - minimum;
				}
				first.X = face[0].X + (float)(stepX * offset);
				first.Y = face[0].Y + (float)(stepY * offset);
				second.X = face[2].X + (float)(stepX * offset);
				second.Y = face[2].Y + (float)(stepY * offset);
				third.X = face[4].X + (float)(stepX * offset);
				third.Y = face[4].Y + (float)(stepY * offset);
				axis.GetMajorGridLines().DrawLine(first, second);
				axis.GetMajorGridLines().DrawLine(second, third);
				if (useDates)
				{
					value = Geometry2.AddUnits(range, axis.GetMajorUnitType(), (int)majorUnit, (int)value, chart.GetTimeUnit());
				}
				else
				{
					value += majorUnit;
				}
			}
		}
		// Minor lines start one minor unit above the minimum on both numeric and date axes, so
		// none is drawn on the minimum edge.
		if (axis.GetMinorGridLines().IsVisible() && minorUnit > 0d)
		{
			double value;
			if (useDates)
			{
				value = Geometry2.AddUnits(range, axis.GetMinorUnitType(), (int)minorUnit, (int)minimum, chart.GetTimeUnit());
			}
			else
			{
				value = minimum + minorUnit;
			}
			PointF first = PointUtil.Copy(face[0]);
			PointF second = PointUtil.Copy(face[2]);
			PointF third = PointUtil.Copy(face[4]);
			while (value <= maximum)
			{
				double offset;
				if (useDates)
				{
					offset = Geometry2.CountUnits(range, (int)value, (int)minimum, chart.GetTimeUnit());
				}
				else
				{
					offset = value - minimum;
				}
				first.X = face[0].X + (float)(stepX * offset);
				first.Y = face[0].Y + (float)(stepY * offset);
				second.X = face[2].X + (float)(stepX * offset);
				second.Y = face[2].Y + (float)(stepY * offset);
				third.X = face[4].X + (float)(stepX * offset);
				third.Y = face[4].Y + (float)(stepY * offset);
				axis.GetMinorGridLines().DrawLine(first, second);
				axis.GetMinorGridLines().DrawLine(second, third);
				if (useDates)
				{
					value = Geometry2.AddUnits(range, axis.GetMinorUnitType(), (int)minorUnit, (int)value, axis.GetChart().GetTimeUnit());
				}
				else
				{
					value += minorUnit;
				}
			}
		}
	}

	/// <summary>
	/// Surface kinds are skipped by both RenderShape and RenderFaces.
	/// </summary>
	private static bool IsSurface(CacheContext context)
	{
		AxisKind kind = context.GetKind();
		return kind == AxisKind.Surface3D || kind == AxisKind.SurfaceWireframe3D;
	}

	/// <summary>
	/// These non-stacked kinds use the inside-view formula in RenderShape, which leaves out gap
	/// width and overlap.
	/// </summary>
	internal static bool IsInsideView(CacheContext context)
	{
		switch (context.GetKind())
		{
			case AxisKind.Area3D:
			case AxisKind.Column3D:
			case AxisKind.Cylinder3D:
			case AxisKind.Cone3D:
			case AxisKind.Line3D:
			case AxisKind.Pyramid3D:
				return true;
			default:
				return false;
		}
	}
}
