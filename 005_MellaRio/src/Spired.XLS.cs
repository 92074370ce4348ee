/*
 * Gets information from, and draws, a Hashtable of points keyed by integer angle. FindExtremes
 * finds the points with the smallest and largest X, ToPointArray copies a list into an array in
 * either order, and DrawCurve draws a smooth curve through the points for an angle range that may
 * wrap past 360.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;

internal partial struct ChartRenderer2
{
		private static void FindExtremes(Hashtable points, out PointF maxPoint, out PointF minPoint, out int maxKey, out int minKey)
		{
			IDictionaryEnumerator enum_ = default(IDictionaryEnumerator);
			PointF p = default(PointF);
			maxPoint = PointF.Empty;
			minPoint = PointF.Empty;
			maxKey = 0;
			minKey = 0;
			enum_ = points.GetEnumerator();
			while (enum_.MoveNext())
			{
				p = (PointF) enum_.Value;
				// PointF.Empty marks a slot as still unset, so a point at (0,0) is overwritten by
				// the next point. Ties keep whichever point is met first.
				if (minPoint == PointF.Empty)
				{
					minPoint = p;
					minKey = (int) enum_.Key;
				}
				else
				if (p.X < minPoint.X)
				{
					minPoint = p;
					minKey = (int) enum_.Key;
				}
				if (maxPoint == PointF.Empty)
				{
					maxPoint = p;
					maxKey = (int) enum_.Key;
				}
				else
				if (p.X > maxPoint.X)
				{
					maxPoint = p;
					maxKey = (int) enum_.Key;
				}
			}
		}

		internal static PointF[] ToPointArray(ArrayList points, bool reverse)
		{
			int i = default(int);
			PointF[] apt = new PointF[points.Count];
			for (i = 0; i < points.Count; i++)
			{
				if (!reverse)
					apt[i] = (PointF) points[i];
				else
					apt[points.Count - 1 - i] = (PointF) points[i];
			}
			return apt;
		}

		internal static void DrawCurve(RenderContext context, int endAngle, int startAngle, Hashtable points, Pen pen)
		{
			PointF[] apt = default;
			int index = default(int);
			int angle = default(int);
			GraphicsPath s = default(GraphicsPath);
			// The end is moved past 360 so the range can wrap. For example, start 350 and end 10
			// become 350..370. That gives 21 points, read from keys 350..359 and then 0..10.
			if (startAngle > endAngle)
			{
				endAngle += 360;
			}
			apt = new PointF[System.Math.Abs(endAngle - startAngle + 1)];
			index = 0;
			for (angle = startAngle; angle <= endAngle; angle++)
			{
				apt[index] = (PointF) points[angle % 360];
				index++;
			}
			s = new GraphicsPath();
			s.AddCurve(apt);
			context.DrawPath(pen, s);
		}
}
