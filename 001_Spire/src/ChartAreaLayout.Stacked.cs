// A piece of ChartAreaLayout moved out of ChartAreaLayout.5.cs (StackSeriesLabels), whose other steps do not build yet:
// the stacked area layouts call it alone.
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartAreaLayout
{
	private static void StackSeriesLabels(RenderContext3 context, IList seriesList, IList lines, float baseY, bool drawDropLines, LabelFormat dropLineFormat, ArrayList labels, ValueAxis axis)
	{
		// Lines are painted from last to first, so lower-index bands are painted over higher ones.
		for (var index1 = lines.Count - 1; index1 >= 0; --index1)
		{
			var arrayList1 = (ArrayList) lines[index1];
			var series = (ChartSeries2) seriesList[index1];
			ArrayList arrayList2 = null;
			if (index1 > 0)
				arrayList2 = (ArrayList) lines[index1 - 1];
			if (arrayList1.Count < 2)
				continue;
			var firstPoint = (PointF) arrayList1[0];
			PenFactory.DrawLine(context, firstPoint.X, firstPoint.Y, firstPoint.X, baseY, series.GetLine());
			var pointArray = new PointF[2 * arrayList1.Count];
			for (var index2 = 0; index2 < arrayList1.Count; ++index2)
			{
				var point = (PointF) arrayList1[index2];
				pointArray[index2] = point;
				if (arrayList2 != null)
					pointArray[pointArray.Length - 1 - index2] = (PointF) arrayList2[index2];
				else
					pointArray[pointArray.Length - 1 - index2] = new PointF(point.X, baseY);
				labels.Add(new object[4]
				{
					series.GetIndex(),
					index2,
					new PointF(point.X, (point.Y + pointArray[pointArray.Length - 1 - index2].Y) / 2f),
					axis
				});
			}
			var rectangle = GetBoundingRectangle(pointArray);
			var brush = BrushFactory.CreateBrush(series.GetFill(), rectangle);
			context.FillPolygon(brush, pointArray);
			context.DrawPolygon(PenFactory.CreatePen(series.GetLine()), pointArray);
		}
		if (!drawDropLines)
			return;
		for (var index1 = 0; index1 < lines.Count; ++index1)
		{
			var line = (ArrayList) lines[index1];
			for (var index2 = 1; index2 < line.Count - 1; ++index2)
			{
				var point = (PointF) line[index2];
				PenFactory.DrawLine(context, point.X, point.Y, point.X, baseY, dropLineFormat);
			}
		}
	}
}
