internal partial struct ChartLayout2
{
	/// <summary>
	/// Scans every entry for the largest and smallest X and returns them with their int keys. Empty
	/// doubles as the "none yet" marker, so the first entry fills both slots. Ties keep the earlier
	/// entry in Hashtable order. An empty table leaves Empty points and zero keys.
	/// </summary>
	private static void FindExtremePoints(System.Collections.Hashtable points, out System.Drawing.PointF rightPoint, out System.Drawing.PointF leftPoint, out int rightKey, out int leftKey)
	{
		rightPoint = System.Drawing.PointF.Empty;
		leftPoint = System.Drawing.PointF.Empty;
		rightKey = 0;
		leftKey = 0;
		System.Collections.IDictionaryEnumerator enumerator = points.GetEnumerator();
		while (enumerator.MoveNext())
		{
			System.Drawing.PointF point = (System.Drawing.PointF)enumerator.Value;
			if (rightPoint == System.Drawing.PointF.Empty || point.X > rightPoint.X)
			{
				rightPoint = point;
				rightKey = (int)enumerator.Key;
			}
			if (leftPoint == System.Drawing.PointF.Empty || point.X < leftPoint.X)
			{
				leftPoint = point;
				leftKey = (int)enumerator.Key;
			}
		}
	}

	internal static System.Drawing.PointF[] ToPointArray(System.Collections.ArrayList points, bool reverse)
	{
		System.Drawing.PointF[] result = new System.Drawing.PointF[points.Count];
		for (int i = 0; i < points.Count; i++)
		{
			if (reverse)
			{
				// Fills from the end, so with Count 3, item 0 lands at index 2.
				result[points.Count - 1 - i] = (System.Drawing.PointF)points[i];
			}
			else
			{
				result[i] = (System.Drawing.PointF)points[i];
			}
		}
		return result;
	}

	internal static void DrawCurveFromTable(RenderContext2 context, int endAngle, int startAngle, System.Collections.Hashtable pointsByAngle, System.Drawing.Pen pen)
	{
		if (startAngle > endAngle)
		{
			// Handles arcs that wrap past zero: start 350 and end 10 become 350 to 370.
			endAngle += 360;
		}
		// That example gives 21 points.
		System.Drawing.PointF[] curvePoints = new System.Drawing.PointF[System.Math.Abs(endAngle - startAngle + 1)];
		int index = 0;
		for (int angle = startAngle; angle <= endAngle; angle++)
		{
			// The modulo maps 360 to 370 back to 0 to 10, so the table needs every whole angle in
			// the arc.
			curvePoints[index] = (System.Drawing.PointF)pointsByAngle[angle % 360];
			index++;
		}
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		path.AddCurve(curvePoints);
		context.__n5feceb66ffc86f38d952786c(pen, path);
	}
}
