/*
 * Helpers over int-keyed tables and lists of PointF: one finds the entries with the largest and
 * smallest X, one copies an ArrayList into an array, optionally reversed, and one draws a smoothed
 * curve. The curve method reads the table one integer angle at a time, wrapping past 359 back to
 * 0. It then passes the points to GraphicsPath.AddCurve and draws the path through the context.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarChartLayout
{
    private static void FindExtremePoints(Hashtable points, out PointF maxPoint, out PointF minPoint, out int maxKey, out int minKey)
    {
		maxPoint = PointF.Empty;
		minPoint = PointF.Empty;
		maxKey = 0;
		minKey = 0;
		IDictionaryEnumerator dictionaryEnumerator = points.GetEnumerator();
		while (dictionaryEnumerator.MoveNext())
		{
			PointF pointF = (PointF)dictionaryEnumerator.Value;
			// PointF.Empty marks "nothing chosen yet", so the first entry always wins. An empty
			// table leaves both points Empty and both keys 0.
			if ((maxPoint == PointF.Empty) || (pointF.X > maxPoint.X))
			{
				maxPoint = pointF;
				maxKey = (int)dictionaryEnumerator.Key;
			}
			if ((minPoint == PointF.Empty) || (pointF.X < minPoint.X))
			{
				minPoint = pointF;
				minKey = (int)dictionaryEnumerator.Key;
			}
		}		
	}

	internal static PointF[] ToPointArray(ArrayList points, bool reverse)
	{
		PointF[] array = new PointF[points.Count];
		for (int i = 0; i < points.Count; i++)
		{
			if (!reverse)
			{
				array[i] = (PointF)points[i];
			}
			else
			{
				// With reverse, item i goes to the mirrored slot, so for 3 items index 0 lands in
				// 2.
				array[points.Count - 1 - i] = (PointF)points[i];
			}
		}
		return array;
	}

	internal static void DrawCurveFromTable(RenderContext context, int endAngle, int startAngle, Hashtable points, System.Drawing.Pen pen)
	{
		PointF[] array;
		int num;
		int num2;
		if (startAngle > endAngle)
		{
			// For a range that crosses zero, start 350 and end 10 give end 370. That yields 21
			// points, read from keys 350..359 and then 0..10.
			endAngle += 360;
		}
		array = new PointF[Math.Abs(endAngle - startAngle + 1)];
		num = 0;
		num2 = startAngle;
		while (num2 <= endAngle)
		{
			array[num] = (PointF)points[num2 % 360];
			num++;
			num2++;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddCurve(array);
		context.DrawPath(pen, graphicsPath);
	}
}
