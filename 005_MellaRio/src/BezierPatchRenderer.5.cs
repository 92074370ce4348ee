/*
 * Draws each series as a filled band between its own points and the points of the series before
 * it, or the baseline for the first series. It also gathers label positions and can add drop
 * lines. Label entries go into the caller's labelInfos as object arrays of series name, point
 * index, position and axis. Clipping is swapped for the plot area and the saved graphics state is
 * restored at the end.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BezierPatchRenderer
{
	private static void DrawTreeConnectors(RenderContext2 context, IList seriesList, IList pointLists, float baseline, bool drawDropLines, ArrowLineStyle dropLineStyle, ArrayList labelInfos, AxisScale axis, Rectangle plotArea)
	{
		// The clip is the plot area moved down one pixel and made one pixel taller.
		Rectangle clipRect = new Rectangle(plotArea.X, plotArea.Y + 1, plotArea.Width, plotArea.Height + 1);
		// The saved state lets the clip reset below be undone once drawing ends.
		GraphicsState state = context.SaveState();
		context.ResetClip();
		context.SetClip(clipRect);

		// Series are walked from last to first, so lower-index bands are painted later, over
		// higher ones.
		for (int index = pointLists.Count - 1; index >= 0; index--)
		{
			ArrayList points = (ArrayList)pointLists[index];
			DataSeries series = (DataSeries)seriesList[index];
			ArrayList previousPoints = null;
			if (index > 0)
			{
				previousPoints = (ArrayList)pointLists[index - 1];
			}
			// A series with fewer than two points gets no band and no labels.
			if (points.Count < 2)
			{
				continue;
			}

			PointF first = (PointF)points[0];
			series.GetBorder().DrawLine(first.X, first.Y, first.X, baseline);

			// The first half holds the upper edge left to right, and the second half holds the
			// lower edge reversed. With three points, slots 3, 4 and 5 take lower points 2, 1 and
			// 0.
			PointF[] polygon = new PointF[2 * points.Count];
			for (int n = 0; n < points.Count; n++)
			{
				PointF point = (PointF)points[n];
				polygon[n] = point;
				if (previousPoints != null)
				{
					polygon[polygon.Length - 1 - n] = (PointF)previousPoints[n];
				}
				else
				{
					polygon[polygon.Length - 1 - n] = new PointF(point.X, baseline);
				}
			}

			if (series.HasSingleLabel())
			{
				PointF labelPoint = PointF.Empty;
				// Odd counts use the middle point: five points use index 2. Even counts average
				// the two middle columns: four points use indices 1 and 2.
				int middle = points.Count / 2;
				if (points.Count % 2 != 0)
				{
					PointF center = (PointF)points[middle];
					if (previousPoints != null)
					{
						PointF below = (PointF)previousPoints[middle];
						labelPoint = new PointF(center.X, (center.Y + below.Y) / 2f);
					}
					else
					{
						labelPoint = new PointF(center.X, (center.Y + baseline) / 2f);
					}
				}
				else
				{
					PointF right = (PointF)points[middle];
					PointF left = (PointF)points[middle - 1];
					if (previousPoints != null)
					{
						PointF belowRight = (PointF)previousPoints[middle];
						PointF belowLeft = (PointF)previousPoints[middle - 1];
						labelPoint.X = (right.X + left.X) / 2f;
						labelPoint.Y = ((right.Y + belowRight.Y) / 2f + (left.Y + belowLeft.Y) / 2f) / 2f;
					}
					else
					{
						labelPoint.X = (right.X + left.X) / 2f;
						labelPoint.Y = ((right.Y + baseline) / 2f + (left.Y + baseline) / 2f) / 2f;
					}
				}
				// The single label is recorded only when data point 0 exists.
				if (series.GetDataPoints().Get(0) != null)
				{
					labelInfos.Add(new object[]
					{
						series.GetName(),
						0,
						labelPoint,
						axis
					});
				}
			}
			else
			{
				for (int r = 0; r < points.Count; r++)
				{
					if (series.GetDataPoints().Get(r) == null)
					{
						continue;
					}
					PointF point = (PointF)points[r];
					// Each label sits halfway between a point and its matching lower-edge vertex
					// in the polygon.
					labelInfos.Add(new object[]
					{
						series.GetName(),
						r,
						new PointF(point.X, (point.Y + polygon[polygon.Length - 1 - r].Y) / 2f),
						axis
					});
				}
			}

			GraphicsPath path = new GraphicsPath();
			path.AddPolygon(polygon);
			series.GetFill().Fill(path);
			series.GetBorder().Draw(path);
		}

		if (drawDropLines)
		{
			for (int i = 0; i < pointLists.Count; i++)
			{
				ArrayList linePoints = (ArrayList)pointLists[i];
				// Drop lines skip the first and last point of every series.
				for (int j = 1; j < linePoints.Count - 1; j++)
				{
					PointF point = (PointF)linePoints[j];
					dropLineStyle.DrawLine(point.X, point.Y, point.X, baseline);
				}
			}
		}

		context.RestoreState(state);
	}
}
