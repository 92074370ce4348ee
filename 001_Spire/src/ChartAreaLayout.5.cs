/*
 * Draws chart series in a 3D layout. FillSeriesArea closes each polyline down to a baseline, fills
 * and outlines it, and can draw vertical drop lines from the inner points. RenderSeries works out
 * category width and depth from the plot area and gap settings, and picks series and point order
 * from the rotation. It turns each value into a height, collects arc outlines and label centers
 * for one series, and passes them to RenderCurveList and ChartLayoutEngine.ApplyPlacements before
 * moving on to the next series.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartAreaLayout
{
	private static void FillSeriesArea(RenderContext3 context, ChartSeries2 series, IList lines, float baseY, bool drawDropLines, LabelFormat dropLineFormat)
	{
		ArrayList arrayList = null;
		var path = new GraphicsPath();
		for (var index1 = 0; index1 < lines.Count; ++index1)
		{
			arrayList = (ArrayList) lines[index1];
			// Polylines with fewer than two points are skipped, so they get neither fill nor
			// outline.
			if (arrayList.Count < 2)
				continue;
			// One path object serves every polyline, so it is cleared before each new shape.
			path.Reset();
			var firstPoint = (PointF) arrayList[0];
			for (var index2 = 0; index2 < arrayList.Count; ++index2)
			{
				var current = (PointF) arrayList[index2];
				if (index2 + 1 < arrayList.Count)
				{
					path.AddLine(current, (PointF) arrayList[index2 + 1]);
				}
				else
				{
					// At the last point the outline goes down to baseY, across to the first
					// point's X and back up, so the shape spans from the line to the baseline.
					path.AddLine(current, new PointF(current.X, baseY));
					path.AddLine(new PointF(current.X, baseY), new PointF(firstPoint.X, baseY));
					path.AddLine(new PointF(firstPoint.X, baseY), firstPoint);
				}
			}
			// Holds the points followed by their baseline projections in reverse order, e.g. A,B,C
			// become A,B,C,C',B',A'; only its bounding rectangle is used, to size the fill brush.
			var pointArray = new PointF[2 * arrayList.Count];
			for (var index3 = 0; index3 < arrayList.Count; ++index3)
			{
				var point = (PointF) arrayList[index3];
				pointArray[index3] = point;
				pointArray[pointArray.Length - 1 - index3] = new PointF(point.X, baseY);
			}
			var rectangle = GetBoundingRectangle(pointArray);
			context.FillPath(BrushFactory.CreateBrush(series.GetFill(), rectangle), path);
			context.FillPath(PenFactory.CreatePen(series.GetLine()), path);
		}
		if (!drawDropLines)
			return;
		for (var index1 = 0; index1 < lines.Count; ++index1)
		{
			var line = (ArrayList) lines[index1];
			// Starts at 1 and stops before the last point, so the end points get no drop line.
			for (var index2 = 1; index2 < line.Count - 1; ++index2)
			{
				var point = (PointF) line[index2];
				PenFactory.DrawLine(context, point.X, point.Y, point.X, baseY, dropLineFormat);
			}
		}
	}

	internal static void RenderSeries(RenderContext3 context, ChartModel2 model, float scale, double originValue, int pointCount)
	{
		if (pointCount < 2)
			return;
		var seriesCollection = model.GetSeriesCollection();
		var valueAxis = model.GetValueAxis();
		var categoryAxis = model.GetCategoryAxis();
		// With low label positioning the whole layout is handed to LayoutNodes instead.
		if (categoryAxis.GetLabelPosition() == LabelPosition.Low)
		{
			LayoutNodes(context, model, scale, originValue);
			return;
		}
		var gapWidth = model.GetGapWidth() / 100f;
		var gapDepth = model.GetGapDepth() / 100f;
		var labels = new ArrayList();
		var crossBetween = categoryAxis.IsCrossBetween() || model.IsCrossBetween();
		// Example: 5 points without crossing between gives 4 columns; a plot area 400 wide then
		// gives categoryWidth 100, and gap width 150 with gap depth 150 gives depth 100*1.5/2.5 =
		// 60.
		var columnCount = crossBetween ? pointCount : pointCount - 1;
		if (columnCount == 0)
			columnCount = 1;
		var categoryWidth = model.GetPlotArea().GetWidth() / columnCount;
		var depth = categoryWidth * gapWidth / (1f + gapDepth);
		var outlines = new ArrayList();
		var pointSeriesCollection = seriesCollection.GetSeriesList();
		var rotation = model.GetRotation();
		bool descendingSeries;
		bool reversedPoints;
		// Rotation 0–90 reverses series order, 180–270 reverses point order, 270–360 reverses both
		// and 90–180 neither; a rotation outside 0–360 draws nothing.
		if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
		{
			descendingSeries = rotation < 90;
			reversedPoints = rotation >= 180;
		}
		else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
		{
			descendingSeries = rotation >= 270;
			reversedPoints = rotation >= 270;
		}
		else
		{
			return;
		}
		for (var index1 = 0; index1 < pointSeriesCollection.Count; ++index1)
		{
			var seriesIndex = descendingSeries ? pointSeriesCollection.Count - 1 - index1 : index1;
			// A reversed series axis flips the order chosen from the rotation.
			if (model.GetSeriesAxis().IsReversed())
				seriesIndex = pointSeriesCollection.Count - 1 - seriesIndex;
			var pointSeries = (ChartSeries2) pointSeriesCollection[seriesIndex];
			var seriesNumber = pointSeries.GetIndex();
			var points = pointSeries.GetPoints();
			DataPoint2 lastPoint = null;
			for (var index2 = 0; index2 < pointCount; ++index2)
			{
				var slot = reversedPoints ? pointCount - 1 - index2 : index2;
				var left = model.GetPlotArea().GetLeft() + categoryWidth * slot;
				if (crossBetween)
					left += categoryWidth / 2f;
				var pointIndex = categoryAxis.IsReversed() ? pointCount - 1 - slot : slot;
				var dataPoint = points.GetPoint(pointIndex);
				// Missing or empty points count as 0 for their outline, and lastPoint keeps the
				// latest non-empty point for RenderCurveList.
				var value = 0d;
				if (dataPoint != null && !dataPoint.IsEmpty())
				{
					value = dataPoint.GetValue();
					lastPoint = dataPoint;
				}
				// Example: origin 0, value 50, axis 0–100 and plot height 200 give -100.
				var height = (float) (originValue - value) / (float) (valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetHeight();
				if (valueAxis.IsReversed())
					height = -height;
				var topPoints = ChartLayoutEngine.GetArcPoints(context, model, scale, 0f, left, depth, seriesNumber + 1, pointSeriesCollection.Count);
				outlines.Add(topPoints);
				var bottomPoints = ChartLayoutEngine.GetArcPoints(context, model, scale, height, left, depth, seriesNumber + 1, pointSeriesCollection.Count);
				outlines.Add(bottomPoints);
				if (dataPoint == null || dataPoint.IsEmpty())
				{
					// An empty point adds a null after its pair and queues no label.
					outlines.Add(null);
					continue;
				}
				// Front-facing rotations use arc point 0 and the others point 1; the label sits
				// midway between the top and bottom arcs on that side.
				var side = rotation < 90 || rotation >= 270 ? 0 : 1;
				var centerPoint = new PointF(0.0f, 0.0f);
				centerPoint.X = (topPoints[side].X + bottomPoints[side].X) / 2f;
				centerPoint.Y = (topPoints[side].Y + bottomPoints[side].Y) / 2f;
				labels.Add(new object[3]
				{
					seriesNumber,
					pointIndex,
					centerPoint
				});
			}
			RenderCurveList(context, model, lastPoint, outlines);
			// Both lists are reused for the next series, so they are cleared once drawn and
			// placed.
			outlines.Clear();
			ChartLayoutEngine.ApplyPlacements(context, model, labels);
			labels.Clear();
		}
	}
}
