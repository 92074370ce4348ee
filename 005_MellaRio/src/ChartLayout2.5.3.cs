/*
 * Builds filled bands from lists of chart points and collects label positions for them.
 * DrawConnectors takes a state object from the context, clips to the bounds, and turns a point
 * list into a polygon. That polygon's upper edge is the points and its lower edge is the list
 * before it, or the baseline. It queues label entries into the caller's labels list, fills and
 * outlines the polygon, optionally adds vertical connectors, then passes the saved state back to
 * the context.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Security;
using System.Security.Permissions;
using System.Resources;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Web;

internal partial struct ChartLayout2
{
	/// <summary>
	/// Linear scan that unboxes each element as int, so any element that is not a boxed int throws
	/// InvalidCastException; an empty list returns false.
	/// </summary>
	private static bool Contains(int value, ArrayList values)
	{
		for (int i = 0; i < values.Count; i++)
		{
			if ((int)values[i] == value)
			{
				return true;
			}
		}
		return false;
	}

	private static void DrawConnectors(RenderContext context, IList seriesList, IList pointLists, float baseline, bool drawConnectors, LabelStyle2 connectorStyle, ArrayList labels, ValueRange range, Rectangle bounds)
	{
		// The clip starts one pixel lower and is one pixel taller than the bounds.
		Rectangle clip = new Rectangle(bounds.X, bounds.Y + 1, bounds.Width, bounds.Height + 1);
		System.Drawing.Drawing2D.GraphicsState state = context.__n4b227777d4dd1fc61c6f884f();
		context.__ne7f6c011776e8db7cd330b54();
		context.__n4e07408562bedb8b60ce05c1(clip);
		for (int index = pointLists.Count - 1; index < pointLists.Count; index++)
		{
			ArrayList points = (ArrayList)pointLists[index];
			DataSeries series = (DataSeries)seriesList[index];
			ArrayList lowerPoints = null;
			if (index > 0)
			{
				lowerPoints = (ArrayList)pointLists[index - 1];
			}
			// A band needs at least two points; shorter lists get no fill or labels.
			if (points.Count < 2)
			{
				continue;
			}
			PointF first = (PointF)points[0];
			PenFactory.ycb(context, first.X, first.Y, first.X, baseline, series.muz());
			// The upper points run forward and the lower edge is stored mirrored. With 3 points,
			// polygon[5] is lower[0] and polygon[3] is lower[2], closing the shape. Any lower list
			// must be at least as long as this one.
			PointF[] polygon = new PointF[2 * points.Count];
			for (int n = 0; n < points.Count; n++)
			{
				PointF point = (PointF)points[n];
				polygon[n] = point;
				if (lowerPoints != null)
				{
					polygon[polygon.Length - 1 - n] = (PointF)lowerPoints[n];
				}
				else
				{
					polygon[polygon.Length - 1 - n] = new PointF(point.X, baseline);
				}
			}
			if (series.mwd())
			{
				PointF labelPoint = PointF.Empty;
				// With an odd count, the label sits at the middle column, halfway between the
				// upper and lower edges.
				if (points.Count % 2 != 0)
				{
					PointF center = (PointF)points[points.Count / 2];
					if (lowerPoints != null)
					{
						PointF lowerCenter = (PointF)lowerPoints[points.Count / 2];
						labelPoint = new PointF(center.X, (center.Y + lowerCenter.Y) / 2f);
					}
					else
					{
						labelPoint = new PointF(center.X, (center.Y + baseline) / 2f);
					}
				}
				else
				{
					// With an even count, the two middle columns are averaged. For 4 points, those
					// are indices 1 and 2.
					PointF right = (PointF)points[points.Count / 2];
					PointF left = (PointF)points[points.Count / 2 - 1];
					labelPoint.X = (right.X + left.X) / 2f;
					if (lowerPoints != null)
					{
						PointF lowerRight = (PointF)lowerPoints[points.Count / 2];
						PointF lowerLeft = (PointF)lowerPoints[points.Count / 2 - 1];
						labelPoint.Y = ((right.Y + lowerRight.Y) / 2f + (left.Y + lowerLeft.Y) / 2f) / 2f;
					}
					else
					{
						labelPoint.Y = ((right.Y + baseline) / 2f + (left.Y + baseline) / 2f) / 2f;
					}
				}
				if (series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(0) != null)
				{
					labels.Add(new object[4]
					{
						series.mvo(),
						0,
						labelPoint,
						range
					});
				}
			}
			else
			{
				// Each point gets its own label, halfway between the point and its mirrored
				// lower-edge entry.
				for (int j = 0; j < points.Count; j++)
				{
					if (series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(j) == null)
					{
						continue;
					}
					PointF point = (PointF)points[j];
					labels.Add(new object[4]
					{
						series.mvo(),
						j,
						new PointF(point.X, (point.Y + polygon[polygon.Length - 1 - j].Y) / 2f),
						range
					});
				}
			}
			RectangleF brushBounds = kjh(polygon);
			using (Brush brush = BrushPainter.CreateBrush(series.mva(), brushBounds))
			{
				context.__n6b86b273ff34fce19d6b804e(brush, polygon);
			}
			context.__n4b227777d4dd1fc61c6f884f(PenFactory.ycc(series.muz()), polygon);
		}
		if (drawConnectors)
		{
			for (int i = 0; i < pointLists.Count; i++)
			{
				ArrayList linePoints = (ArrayList)pointLists[i];
				// Only interior points get connectors; the first and last of each list are
				// skipped.
				for (int k = 1; k < linePoints.Count - 1; k++)
				{
					PointF point = (PointF)linePoints[k];
					PenFactory.ycb(context, point.X, point.Y, point.X, baseline, connectorStyle);
				}
			}
		}
		context.__n5feceb66ffc86f38d952786c(state);
	}
}
