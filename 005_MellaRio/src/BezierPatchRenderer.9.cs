/*
 * Paints the 3D surface pieces of a chart point as GDI+ polygons. Each piece is filled through the
 * point's fill style, with a factor of 0.5 for sides and 0.6666667 for the back and top patches,
 * and then outlined with the point's outline. Rotation and elevation decide which pieces are drawn
 * and in what order, so that pieces painted later cover earlier ones. DrawLayeredPatches walks a
 * list of layers, each a list of two-point edges, and uses AreEdgesOrdered and SplitEdgeCurve to
 * work out how the last and first layers overlap. ComputeArcPoints picks two ChartLayout ellipse
 * points on one side of the plot area's vertical center.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BezierPatchRenderer
{
	private static void DrawPatchQuad(RenderContext2 context, ChartModel chart, DataPoint2 point, PointF[] corners)
	{
		StrokeStyle style = point.GetFillStyle();
		// In GDI+ coordinates Y grows downward, so a larger Y sum means the first quad (corners
		// 0–3) lies lower on screen than the second (corners 4–7).
		bool firstBelow = corners[0].Y + corners[1].Y + corners[2].Y + corners[3].Y > corners[4].Y + corners[5].Y + corners[6].Y + corners[7].Y;
		PointF[] first = new PointF[] { corners[0], corners[1], corners[2], corners[3] };
		PointF[] second = new PointF[] { corners[4], corners[5], corners[6], corners[7] };
		// Above zero elevation the lower quad is painted first, and at or below zero the upper one
		// is. For example, elevation 20 with the first quad lower gives secondFirst false, so the
		// order is first, then second.
		bool secondFirst = chart.GetElevation() <= 0 ? firstBelow : !firstBelow;
		PointF[][] quads = secondFirst ? new PointF[][] { second, first } : new PointF[][] { first, second };
		foreach (PointF[] quad in quads)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddPolygon(quad);
			style.Fill(path, 0.6666667f);
			point.GetOutline().Fill(path);
		}
		// The side face joins corners 1 and 2 of the first quad with corners 6 and 5 of the
		// second. Rotations above 360 skip it.
		if (chart.GetRotation() <= 360)
		{
			GraphicsPath side = new GraphicsPath();
			side.AddPolygon(new PointF[] { corners[1], corners[2], corners[6], corners[5] });
			style.Fill(side, 0.5f);
			point.GetOutline().Fill(side);
		}
	}

	private static void DrawBandPatches(RenderContext2 context, ChartModel chart, DataPoint2 point, PointF[] frontTop, PointF[] backTop, PointF[] frontBottom, PointF[] backBottom)
	{
		StrokeStyle style = point.GetFillStyle();
		// Rotation up to 90, or in (270, 360], fills the front band, and (90, 270] fills the back
		// band. Any rotation above 360 draws nothing.
		if (chart.GetRotation() <= 90 || (chart.GetRotation() > 270 && chart.GetRotation() <= 360))
		{
			PointF[] band = new PointF[frontTop.Length * 2];
			for (int index = 0; index < frontTop.Length; index++)
			{
				band[index] = frontTop[index];
				// Top points fill the array forward and bottom points fill it backward, so the
				// polygon runs along the top and returns along the bottom. With 3 points the band
				// is top0, top1, top2, bottom2, bottom1, bottom0. Each bottom array needs at least
				// as many points as its top array.
				band[band.Length - 1 - index] = frontBottom[index];
			}
			GraphicsPath path = new GraphicsPath();
			path.AddPolygon(band);
			style.Fill(path);
			point.GetOutline().Fill(path);
		}
		else if (chart.GetRotation() <= 270)
		{
			PointF[] band = new PointF[backTop.Length * 2];
			for (int index = 0; index < backTop.Length; index++)
			{
				band[index] = backTop[index];
				band[band.Length - 1 - index] = backBottom[index];
			}
			GraphicsPath path = new GraphicsPath();
			path.AddPolygon(band);
			style.Fill(path);
			point.GetOutline().Fill(path);
		}
	}

	private static PointF[] ComputeArcPoints(ChartModel chart, float value, float radiusY, float radiusX, RenderContext2 context)
	{
		PointF[] points = new PointF[2];
		float center = chart.GetPlotArea().GetCenterY();
		float span;
		// Values above the center use ellipse indices 1 and 2, and values at or below it use 0 and
		// 3. Span is twice the distance from the center: with center 100, value 130 gives span 60
		// and value 100 gives span 0.
		if (!(value <= center))
		{
			span = 2f * (value - center);
			points[0] = ChartLayout.GetEllipsePoint(chart, radiusX, span, radiusY, 1);
			points[1] = ChartLayout.GetEllipsePoint(chart, radiusX, span, radiusY, 2);
		}
		else
		{
			span = 2f * (center - value);
			points[0] = ChartLayout.GetEllipsePoint(chart, radiusX, span, radiusY, 0);
			points[1] = ChartLayout.GetEllipsePoint(chart, radiusX, span, radiusY, 3);
		}
		return points;
	}

	private static void DrawLayeredPatches(RenderContext2 context, ChartModel chart, DataPoint2[] points, IList layers)
	{
		// Fewer than two layers leave no pair to join, so nothing is drawn.
		if (layers.Count < 2)
		{
			return;
		}
		IList firstLayer = (IList)layers[0];
		IList lastLayer = (IList)layers[layers.Count - 1];
		for (int index = 1; index < firstLayer.Count; index++)
		{
			// With negative elevation every iteration is skipped, so only the side and band loops
			// below draw.
			if (chart.GetElevation() < 0)
			{
				continue;
			}
			int lastIndex = layers.Count - 1;
			// points needs at least layers.Count - 1 entries, and the patch between the last and
			// first layers takes the style at index layers.Count - 2.
			DataPoint2 point = points[lastIndex - 1];
			StrokeStyle style = point.GetFillStyle();
			PointF[] crossing;
			// crossing[0] and crossing[1] come from the [0] and [1] points of segment
			// index-1→index in the last and first layers. crosses reflects only the [0] pair.
			bool crosses = SplitEdgeCurve(lastLayer, firstLayer, index, out crossing);
			if (chart.GetWall().IsVisible())
			{
				if (!crosses)
				{
					continue;
				}
				IList topEdges = (IList)layers[lastIndex];
				PointF[] quad = new PointF[4];
				for (int offset = 1; offset >= 0; offset--)
				{
					PointF[] edge = (PointF[])topEdges[index - offset];
					// The last layer's edge is used unless the crossing lies at or below its start
					// point, in which case the first layer's edge at that position is used
					// instead.
					if (crossing[0].Y >= edge[0].Y)
					{
						edge = (PointF[])firstLayer[index - offset];
					}
					quad[0] = edge[0];
					quad[1] = edge[1];
					quad[2] = crossing[1];
					quad[3] = crossing[0];
					GraphicsPath path = new GraphicsPath();
					path.AddPolygon(quad);
					style.Fill(path, 0.6666667f);
					point.GetOutline().Fill(path);
				}
			}
			else if (AreEdgesOrdered(lastLayer, firstLayer, index))
			{
				// Without the wall, a patch is drawn only when the last layer lies above the first
				// at both ends. It spans the last layer's edges index-1 and index.
				IList topEdges = (IList)layers[lastIndex];
				PointF[] quad = new PointF[4];
				PointF[] edge = (PointF[])topEdges[index - 1];
				quad[0] = edge[0];
				quad[1] = edge[1];
				edge = (PointF[])topEdges[index];
				quad[2] = edge[1];
				quad[3] = edge[0];
				GraphicsPath path = new GraphicsPath();
				path.AddPolygon(quad);
				style.Fill(path, 0.6666667f);
				point.GetOutline().Fill(path);
			}
		}
		for (int layer = 1; layer < layers.Count; layer++)
		{
			DataPoint2 point = points[layer - 1];
			StrokeStyle style = point.GetFillStyle();
			IList previous = (IList)layers[layer - 1];
			IList current = (IList)layers[layer];
			PointF[] from;
			PointF[] to;
			// Rotation above 180 closes the stack at each layer's first edge, and otherwise at its
			// last edge.
			if (chart.GetRotation() > 180)
			{
				from = (PointF[])previous[0];
				to = (PointF[])current[0];
			}
			else
			{
				from = (PointF[])previous[previous.Count - 1];
				to = (PointF[])current[current.Count - 1];
			}
			PointF[] side = new PointF[4];
			side[0] = from[0];
			side[1] = from[1];
			side[2] = to[1];
			side[3] = to[0];
			GraphicsPath path = new GraphicsPath();
			path.AddPolygon(side);
			style.Fill(path, 0.5f);
			point.GetOutline().Fill(path);
		}
		for (int layer = 1; layer < layers.Count; layer++)
		{
			DataPoint2 point = points[layer - 1];
			StrokeStyle style = point.GetFillStyle();
			IList previous = (IList)layers[layer - 1];
			IList current = (IList)layers[layer];
			// A complete outline needs previous and current to have the same number of edges.
			int count = current.Count * 2;
			PointF[] outline = new PointF[count];
			for (int index = 0; index < previous.Count; index++)
			{
				PointF[] lower = (PointF[])previous[index];
				PointF[] upper = (PointF[])current[index];
				// Point 0 serves front-facing rotations and point 1 all others, matching the
				// front/back split in DrawBandPatches.
				int edgeIndex = chart.GetRotation() <= 90 || (chart.GetRotation() > 270 && chart.GetRotation() <= 360) ? 0 : 1;
				outline[index] = lower[edgeIndex];
				outline[count - index - 1] = upper[edgeIndex];
			}
			GraphicsPath path = new GraphicsPath();
			path.AddPolygon(outline);
			style.Fill(path);
			point.GetOutline().Fill(path);
		}
	}

	private static bool AreEdgesOrdered(IList first, IList second, int index)
	{
		PointF firstStart = ((PointF[])first[index - 1])[0];
		PointF firstEnd = ((PointF[])first[index])[0];
		PointF secondStart = ((PointF[])second[index - 1])[0];
		PointF secondEnd = ((PointF[])second[index])[0];
		// Only the [0] points are compared. A tie in Y counts as not ordered.
		return firstStart.Y < secondStart.Y && firstEnd.Y < secondEnd.Y;
	}

	private static bool SplitEdgeCurve(IList first, IList second, int index, out PointF[] crossing)
	{
		PointF a = ((PointF[])first[index - 1])[0];
		PointF b = ((PointF[])first[index])[0];
		PointF c = ((PointF[])second[index - 1])[0];
		PointF d = ((PointF[])second[index])[0];
		PointF startCrossing;
		PointF endCrossing;
		// Only this result is returned. The [1] crossing is stored whatever IntersectLines reports
		// for it.
		bool intersects = IntersectLines(a, b, c, d, out startCrossing);
		a = ((PointF[])first[index - 1])[1];
		b = ((PointF[])first[index])[1];
		c = ((PointF[])second[index - 1])[1];
		d = ((PointF[])second[index])[1];
		IntersectLines(a, b, c, d, out endCrossing);
		crossing = new PointF[2];
		crossing[0] = startCrossing;
		crossing[1] = endCrossing;
		return intersects;
	}
}
