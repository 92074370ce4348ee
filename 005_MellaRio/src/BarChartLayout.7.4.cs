internal partial struct BarChartLayout
{
	/// <summary>
	/// Anchor X comes from the point returned by MarkerFactory.aziu for the segment end, and Y is
	/// lifted above the unit base point by half of height plus the depth rise. For example, with
	/// center 5, start 2 and length 2, end is 4, so offset is 2 and quadrant is 3.
	/// </summary>
	private static System.Drawing.PointF ComputeCalloutAnchor(ChartData2 chartData, float x, float height, float depth, float start, float length)
	{
		float end = start + length;
		float center = chartData.afnn().hcj();
		float offset;
		int quadrant;
		// The offset is twice the distance of end from center; the quadrant depends on which side
		// of center end lies and on whether the length is negative (start > end).
		if (end <= center)
		{
			offset = 2f * (center - end);
			quadrant = start > end ? 0 : 3;
		}
		else
		{
			offset = 2f * (end - center);
			quadrant = start > end ? 1 : 2;
		}
		System.Drawing.PointF point = MarkerFactory.aziu(chartData, x, offset, depth, quadrant);
		System.Drawing.PointF basePoint = MarkerFactory.aziu(chartData, x, 1f, depth, 0);
		// The angle value is treated as degrees and converted to radians before Sin.
		float rise = depth * (float)System.Math.Sin(chartData.__n59e19706d51d39f66711c265() * System.Math.PI / 180d);
		return new System.Drawing.PointF(point.X, basePoint.Y - (height + rise) / 2f);
	}

	/// <summary>
	/// Uses the midpoint of the segment (start + length / 2) and the left edge (x minus half the
	/// width); the quadrant is 0 at or below center, otherwise 1.
	/// </summary>
	private static System.Drawing.PointF ComputeEdgePoint(ChartData2 chartData, float x, float width, float depth, float start, float length)
	{
		start += length / 2f;
		float center = chartData.afnn().hcj();
		float offset;
		if (start <= center)
		{
			offset = 2f * (center - start);
			return MarkerFactory.aziu(chartData, x - width / 2f, offset, depth, 0);
		}
		offset = 2f * (start - center);
		return MarkerFactory.aziu(chartData, x - width / 2f, offset, depth, 1);
	}

	/// <summary>
	/// Each label entry must be an object[] of {series index, point index, PointF center}; any
	/// other shape fails at the casts.
	/// </summary>
	private static void DrawLabels(RenderContext3 context, ChartData2 chartData, System.Collections.ArrayList labels)
	{
		SeriesCollection seriesCollection = chartData.afnh();
		for (int index = 0; index < labels.Count; index++)
		{
			object[] entry = (object[])labels[index];
			int seriesIndex = (int)entry[0];
			int pointIndex = (int)entry[1];
			System.Drawing.PointF center = (System.Drawing.PointF)entry[2];
			seriesCollection.aqbq(seriesIndex).mbp();
			// The text is measured first so that the rectangle can be centered on the stored point
			// before the second ApplyFormat call uses it.
			System.Drawing.SizeF size = TextFormatter.ApplyFormat(context, chartData.__n4a44dc15364204a80fe80e90(), seriesCollection, seriesIndex, pointIndex, (int)chartData.afnn().hcg());
			System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(center.X - size.Width / 2f, center.Y - size.Height / 2f, size.Width, size.Height);
			TextFormatter.ApplyFormat(context, chartData.__n4a44dc15364204a80fe80e90(), seriesCollection, seriesIndex, pointIndex, bounds);
		}
	}

	/// <summary>
	/// Box and Cylinder keep both scales at 1; shapes not handled by the switch return without
	/// drawing.
	/// </summary>
	private static void RenderLabelLayout(RenderContext3 context, DataPoint point, ChartData2 chartData, float x, float y, float width, float height, float depth, double value)
	{
		ChartSeries2 series = point.wvl().obw();
		double startScale = 1d;
		double endScale = 1d;
		double lower;
		double upper;
		double bound;
		LabelPosition2 shape = series.__ne629fa6598d732768f7c726b();
		switch (shape)
		{
			case LabelPosition2.Box:
			case LabelPosition2.Cylinder:
				break;
			case LabelPosition2.PyramidToPoint:
			case LabelPosition2.ConeToPoint:
				if (series.mcm() || series.mco())
				{
					MarkerFactory.azit(series.mcg(), point.__n4b227777d4dd1fc61c6f884f(), out lower, out upper);
					bound = point.__n8527a891e224136950ff32ca() > 0d ? lower : upper;
					// A zero bound falls back to scale 1 instead of dividing. With bound 10, value
					// 4 and a point value of 3, start is 0.6 and end is (10 - 1) / 10 = 0.9.
					startScale = bound == 0d ? 1d : (bound - value) / bound;
					endScale = bound == 0d ? 1d : (bound - (value - point.__n8527a891e224136950ff32ca())) / bound;
				}
				else
				{
					startScale = 0d;
				}
				break;
			case LabelPosition2.PyramidToMax:
			case LabelPosition2.ConeToMax:
				if (series.mcm())
				{
					MarkerFactory.aziu(series.mcg(), point.__n4b227777d4dd1fc61c6f884f(), out lower, out upper);
				}
				else if (series.mco())
				{
					MarkerFactory.azit(series.mcg(), point.__n4b227777d4dd1fc61c6f884f(), out lower, out upper);
				}
				else
				{
					startScale = (float)MarkerFactory.aziu(point);
					endScale = 1d;
					break;
				}
				bound = point.__n8527a891e224136950ff32ca() > 0d ? lower : upper;
				startScale = bound == 0d ? 1d : (bound - value) / bound;
				endScale = bound == 0d ? 1d : (bound - (value - point.__n8527a891e224136950ff32ca())) / bound;
				break;
			default:
				return;
		}
		// Cylinder and cone shapes go to RenderCurves; Box and pyramid shapes go to atey.
		if (shape == LabelPosition2.Cylinder || shape == LabelPosition2.ConeToPoint || shape == LabelPosition2.ConeToMax)
		{
			RenderCurves(context, point, chartData, x, y, width, height, depth, (float)startScale, (float)endScale);
		}
		else
		{
			atey(context, point, chartData, x, y, width, height, depth, (float)startScale, (float)endScale);
		}
	}
}
