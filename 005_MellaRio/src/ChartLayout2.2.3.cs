/*
 * Lays out screen points for one stacked series, plus the series just before it in stacking order,
 * and passes them to DrawConnectors, which fills the returned list. Points sit at evenly spaced x
 * positions across bounds. Each y comes from the running total of the series' sample and the
 * samples of the series stacked under it, measured from a zero line derived from the value range.
 * Columns of points are built in the same order as the groups list, and DrawConnectors relies on
 * that pairing.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
	internal static ArrayList LayoutSeries(RenderContext context, ChartModel2 model, DataSeries series, Rectangle bounds, float baseline, int count)
	{
		ArrayList result = new ArrayList();
		// With fewer than two points there is nothing to join, so an empty list is returned.
		if (count < 2)
		{
			return result;
		}
		AxisKind axisKind = series.mvm();
		TokenKind tokenKind = TokenKind.Value;
		ValueRange categoryRange;
		ValueRange valueRange;
		// Axis kind chooses which pair of model ranges scales the points.
		if (axisKind != AxisKind.Primary)
		{
			categoryRange = model.ahbt();
			valueRange = model.ahca();
		}
		else
		{
			categoryRange = model.__n4a44dc15364204a80fe80e90();
			valueRange = model.ahbz();
		}
		// Date-scaled categories take a separate path and skip everything below.
		if (categoryRange.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Date)
		{
			return ComputeSeriesLayout(context, model, series, bounds, baseline, axisKind);
		}
		float baseY;
		// baseY places value zero inside bounds: with the two range values A=100 and B=-50 and
		// Height=300, zero sits 100/150*300=200 pixels from the Bottom edge, or from Y when the
		// flag swaps direction.
		if (valueRange.__n44cb730c420480a0477b505a())
		{
			baseY = bounds.Bottom - (float)valueRange.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}
		else
		{
			baseY = bounds.Y + (float)valueRange.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}
		SeriesCollection seriesCollection = model.ahbx();
		_ = seriesCollection.Count;
		valueRange.__nf5ca38f748a1d6eaf726b8a4();
		valueRange.__nb17ef6d19c7a5b1ee83b907c();
		bool flag = series.__n9400f1b21cb527d7fa3d3eab();
		LabelStyle2 labelStyle = series.__nef2d127de37b942baad06145();
		int divisions;
		int pointCount = count;
		// When oyt is set, the spacing follows the category range instead of the sample count.
		if (categoryRange.oyt)
		{
			pointCount = (int)categoryRange.__nb17ef6d19c7a5b1ee83b907c();
		}
		// If either flag holds, each point gets its own slot; otherwise the points span the edges.
		// With width 300 and 4 points that gives a step of 75 or 100. A single point would give
		// zero divisions, so it is forced to 1.
		if (categoryRange.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
		{
			divisions = pointCount;
		}
		else
		{
			divisions = pointCount - 1;
			if (divisions == 0)
			{
				divisions = 1;
			}
		}
		double step = (double)bounds.Width / (double)divisions;
		ArrayList columns = new ArrayList();
		IList stackedSeries = seriesCollection.arxq(axisKind, new TokenKind[] { tokenKind });
		ArrayList groups = new ArrayList();
		// groups holds at most two series: the one before this series in stacking order, if any,
		// then this series.
		int seriesIndex = seriesCollection.arxq(series, axisKind, new TokenKind[] { tokenKind });
		DataSeries previousSeries = null;
		if (seriesIndex > 0)
		{
			previousSeries = seriesCollection.arxq(seriesIndex - 1, axisKind, new TokenKind[] { tokenKind });
		}
		if (previousSeries != null)
		{
			groups.Add(previousSeries);
		}
		groups.Add(series);
		for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
		{
			DataSeries current = (DataSeries)groups[groupIndex];
			int stackCount = seriesCollection.arxq(current, axisKind, new TokenKind[] { tokenKind });
			int sourceIndex = current.mvo();
			ArrayList points = new ArrayList();
			SampleCollection samples = seriesCollection.arxq(sourceIndex).mvd();
			for (int pointIndex = 0; pointIndex < count; pointIndex++)
			{
				DataPoint3 sample = samples.GetSample(pointIndex);
				// For step 100 and pointIndex 2, x is 201 before the bounds offset, or 201+step/2
				// in the slot case; a set range flag mirrors x from the right edge.
				double x = (float)step * pointIndex + 1f;
				if (categoryRange.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
				{
					x += (float)(step / 2d);
				}
				if (!categoryRange.__n44cb730c420480a0477b505a())
				{
					x = bounds.X + x;
				}
				else
				{
					x = bounds.X + bounds.Width - x;
				}
				// A missing sample takes the earlier group's point at this index, so the outline
				// stays continuous, or falls back to baseline.
				if (sample == null || sample.__n5feceb66ffc86f38d952786c())
				{
					PointF startPoint = new PointF((float)x, baseline);
					for (int previousGroup = groupIndex; previousGroup > 0; previousGroup--)
					{
						if (((ArrayList)columns[previousGroup - 1])[pointIndex] != null)
						{
							startPoint = (PointF)((ArrayList)columns[previousGroup - 1])[pointIndex];
							break;
						}
					}
					if (groupIndex == 0)
					{
						startPoint = new PointF((float)x, baseline);
					}
					AddPoint(startPoint, points);
					continue;
				}
				double value = sample.__n8527a891e224136950ff32ca();
				double total = value;
				// total adds the samples of the first stackCount stacked series, skipping any that
				// are null.
				for (int stackIndex = 0; stackIndex < stackCount; stackIndex++)
				{
					DataPoint3 stackedSample = ((DataSeries)stackedSeries[stackIndex]).mvd().GetSample(pointIndex);
					if (stackedSample != null)
					{
						total += stackedSample.__n8527a891e224136950ff32ca();
					}
				}
				// The height scales |total| by the same range span as baseY. The sign of total
				// chooses the direction from baseY, and the range flag swaps it.
				float y = (float)Math.Abs(total) / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
				if (valueRange.__n44cb730c420480a0477b505a())
				{
					y = !(total <= 0d) ? baseY + y : baseY - y;
				}
				else
				{
					y = !(total <= 0d) ? baseY - y : baseY + y;
				}
				PointF point = new PointF((float)x, y);
				AddPoint(point, points);
				// Plus and minus amounts are only computed for the requested series. Percentage
				// mode with a setting of 10 and value -40 gives 4 each way.
				if (current.Equals(series))
				{
					Axis axis = series.mux();
					double plus = 0d;
					double minus = 0d;
					float plusHeight = 0f;
					float minusHeight = 0f;
					if (axis != null)
					{
						switch (axis.__ne7f6c011776e8db7cd330b54())
						{
							case LabelPosition.Custom:
								plus = axis.__n4b227777d4dd1fc61c6f884f().Count > pointIndex ? axis.aykn(axis.__n4b227777d4dd1fc61c6f884f()[pointIndex]) : 0d;
								minus = axis.__nef2d127de37b942baad06145().Count > pointIndex ? axis.aykn(axis.__nef2d127de37b942baad06145()[pointIndex]) : 0d;
								break;
							case LabelPosition.Fixed:
								plus = axis.__nd4735e3a265e16eee03f5971();
								minus = plus;
								break;
							case LabelPosition.Percentage:
								plus = axis.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
								minus = plus;
								break;
						}
						plusHeight = (float)plus / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
						minusHeight = (float)minus / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
						axis.aykn(point, plusHeight, minusHeight);
					}
				}
			}
			// columns[i] belongs to groups[i]; the missing-sample lookup above reads columns[i-1].
			columns.Add(points);
		}
		DrawConnectors(context, groups, columns, baseline, flag, labelStyle, result, categoryRange, bounds);
		return result;
	}
}
