/*
 * Fills and outlines the band between the last screen point list and the list beneath it, or the
 * baseline when there is none. It also queues data-label entries into the caller's labels list and
 * can draw vertical drop lines. RenderTreeLinks takes a GraphicsState first, sets a clip, draws
 * inside it, and passes that state back at the end. ContainsValue is a linear membership test over
 * an ArrayList of boxed ints.
 */
using System;
using System.Collections;
using LanvoDex.Exporting.XPS.Schema;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Charts.ChartBuiltInLayout;
using MellaRio.Core.Spreadsheet.Charts.ChartDataTable;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BranchRenderer
{
	/// <summary>
	/// Unboxes each element as int, so a non-int element throws InvalidCastException; an empty list
	/// returns false.
	/// </summary>
	private static bool ContainsValue(int value, ArrayList values)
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

	private static void RenderTreeLinks(RenderContext2 context, IList models, IList pointLists, float baseline, bool drawDropLines, AxisLabelOptions dropLineOptions, ArrayList labels, ChartSeries2 series, Rectangle bounds)
	{
		// The clip starts one pixel below bounds and is one pixel taller, so it reaches one pixel
		// past the bottom edge of bounds.
		System.Drawing.Rectangle clip = new System.Drawing.Rectangle(bounds.X, bounds.Y + 1, bounds.Width, bounds.Height + 1);
		System.Drawing.Drawing2D.GraphicsState state = context.__n4b227777d4dd1fc61c6f884f();
		context.__ne7f6c011776e8db7cd330b54();
		context.__n4e07408562bedb8b60ce05c1(clip);
		// Starting at the last index means the body runs once, for the last list only; the list
		// before it serves only as the lower edge.
		for (int index = pointLists.Count - 1; index < pointLists.Count; index++)
		{
			ArrayList points = (ArrayList)(pointLists[index]);
			ChartModel3 model = (ChartModel3)(models[index]);
			ArrayList previous = null;
			if (index > 0)
			{
				previous = (ArrayList)(pointLists[index - 1]);
			}
			// A band needs at least two points, so shorter lists draw nothing.
			if (points.Count < 2)
			{
				continue;
			}
			PointF first = (PointF)(points[0]);
			LineRenderer.DrawLine(context, first.X, first.Y, first.X, baseline, model.mvu());
			// The first half holds the points in order and the second half holds the edge below
			// them in reverse. For 3 points, indices 0..2 are the points, then 3, 4 and 5 lie
			// below points 2, 1 and 0.
			System.Drawing.PointF[] polygon = new System.Drawing.PointF[2 * points.Count];
			for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
			{
				PointF point = (PointF)(points[pointIndex]);
				polygon[pointIndex] = point;
				if (previous != null)
				{
					// Reads previous at the same index, so previous must have at least as many
					// points.
					polygon[polygon.Length - 1 - pointIndex] = (PointF)(previous[pointIndex]);
				}
				else
				{
					polygon[polygon.Length - 1 - pointIndex] = new System.Drawing.PointF(point.X, baseline);
				}
			}
			if (model.mwy())
			{
				System.Drawing.PointF labelPoint = System.Drawing.PointF.Empty;
				// With an odd count the label sits under the middle point. With 4 points it
				// averages indices 1 and 2 and their matching lower points.
				if (points.Count % 2 != 0)
				{
					PointF middle = (PointF)(points[points.Count / 2]);
					if (previous != null)
					{
						PointF below = (PointF)(previous[points.Count / 2]);
						labelPoint = new System.Drawing.PointF(middle.X, (middle.Y + below.Y) / 2f);
					}
					else
					{
						labelPoint = new System.Drawing.PointF(middle.X, (middle.Y + baseline) / 2f);
					}
				}
				else
				{
					PointF right = (PointF)(points[points.Count / 2]);
					PointF left = (PointF)(points[points.Count / 2 - 1]);
					if (previous != null)
					{
						PointF belowRight = (PointF)(previous[points.Count / 2]);
						PointF belowLeft = (PointF)(previous[points.Count / 2 - 1]);
						labelPoint.X = (right.X + left.X) / 2f;
						labelPoint.Y = ((right.Y + belowRight.Y) / 2f + (left.Y + belowLeft.Y) / 2f) / 2f;
					}
					else
					{
						labelPoint.X = (right.X + left.X) / 2f;
						labelPoint.Y = ((right.Y + baseline) / 2f + (left.Y + baseline) / 2f) / 2f;
					}
				}
				// The single label is queued only when the entry for point 0 is non-null. Its
				// point-index slot is 0.
				if (model.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(0) != null)
				{
					object[] label = new object[4];
					label[0] = model.mwj();
					label[1] = 0;
					label[2] = labelPoint;
					label[3] = series;
					labels.Add(label);
				}
			}
			else
			{
				for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
				{
					if (model.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(pointIndex) != null)
					{
						PointF point = (PointF)(points[pointIndex]);
						object[] label = new object[4];
						label[0] = model.mwj();
						label[1] = pointIndex;
						// The mirrored vertex is the one below this point, so Y is the band's
						// vertical middle.
						label[2] = new System.Drawing.PointF(point.X, (point.Y + polygon[polygon.Length - 1 - pointIndex].Y) / 2f);
						label[3] = series;
						labels.Add(label);
					}
				}
			}
			RectangleF area = GetBounds(polygon);
			// The brush is disposed in finally, even when filling throws.
			System.Drawing.Brush brush = BrushFactory.uoh(model.mvv(), area);
			try
			{
				context.__n6b86b273ff34fce19d6b804e(brush, polygon);
			}
			finally
			{
				if (!(brush == null))
				{
					((System.IDisposable)(brush)).Dispose();
				}
			}
			context.__n4b227777d4dd1fc61c6f884f(LineRenderer.CreatePen(model.mvu()), polygon);
		}
		if (drawDropLines)
		{
			for (int listIndex = 0; listIndex < pointLists.Count; listIndex++)
			{
				ArrayList line = (ArrayList)(pointLists[listIndex]);
				// This covers every list, not just the last, and skips each list's first and last
				// point.
				for (int pointIndex = 1; pointIndex < line.Count - 1; pointIndex++)
				{
					PointF point = (PointF)(line[pointIndex]);
					LineRenderer.DrawLine(context, point.X, point.Y, point.X, baseline, dropLineOptions);
				}
			}
		}
		context.__n5feceb66ffc86f38d952786c(state);
	}
}
