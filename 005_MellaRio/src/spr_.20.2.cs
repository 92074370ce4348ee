/*
 * Computes the plot positions of one series as a percentage stack, returned as a list built by the
 * overload called at the end. It also computes the positions of the series just before it in the
 * same axis group. Each point's y comes from the absolute sum of its own value and the values of
 * the series before it, divided by the absolute total at that category and scaled against the
 * value axis. Error-bar extents for the requested series are converted the same way and passed to
 * the error-bar object.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct sprᬾ
{

	internal static ArrayList ᜀ(hk context, ayr chart, aul series, Rectangle plotArea, float baseline, int pointCount)
	{
		ArrayList result = new ArrayList();
		// With fewer than two points nothing is built and the empty list is returned.
		if (pointCount < 2)
		{
			return result;
		}
		blb axisGroup = series.ᝁ();
		spr‿ seriesKind = spr‿.ᜂ;
		sprᤲ categoryAxis;
		sprᤲ valueAxis;
		if (axisGroup == blb.ᜀ)
		{
			categoryAxis = chart.rde();
			valueAxis = chart.rdh();
		}
		else
		{
			categoryAxis = chart.rdf();
			valueAxis = chart.ᜦ();
		}
		if (categoryAxis.ᜉ() == sprᡐ.ᜂ)
		{
			// When the category axis reports sprᡐ.ᜂ, the work is passed to the other overload and
			// the rest of this method is skipped.
			return ᜀ(context, chart, series, plotArea, baseline, axisGroup);
		}
		float origin;
		if (valueAxis.ᜐ())
		{
			// The origin sits at the fraction a/(a-b) of the plot height, where a and b are the
			// two value-axis values. It is measured up from the bottom when ᜐ() is true and down
			// from the top otherwise.
			origin = plotArea.Bottom - (float)valueAxis.__n353581f5e56762bc03effb33() / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * plotArea.Height;
		}
		else
		{
			origin = plotArea.Y + (float)valueAxis.__n353581f5e56762bc03effb33() / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * plotArea.Height;
		}
		spr⃭ seriesCollection = chart.ᜪ();
		bool seriesFlag = series.__ndaa8f60f065c43639695d66b();
		aum seriesData = series.ᜍ();
		int categoryCount = pointCount;
		if (categoryAxis.tth)
		{
			categoryCount = (int)categoryAxis.__n353581f5e56762bc03effb33();
		}
		int divisions;
		// With ᜎ() or ᜠ(), each category gets its own slot and x moves to the slot centre.
		// Otherwise points sit on slot edges. For example, a width of 400 with 5 categories gives
		// a step of 100 on edges, or 80 with a 40 offset.
		if (categoryAxis.ᜎ() || chart.ᜠ())
		{
			divisions = categoryCount;
		}
		else
		{
			divisions = categoryCount - 1;
			// A single category would give zero divisions, so the count is raised to one to avoid
			// dividing by zero.
			if (divisions == 0)
			{
				divisions = 1;
			}
		}
		double step = (double)plotArea.Width / (double)divisions;
		ArrayList seriesPoints = new ArrayList();
		IList groupSeries = seriesCollection.ᜀ(axisGroup, new spr‿[] { seriesKind });
		ArrayList seriesToDraw = new ArrayList();
		int seriesIndex = seriesCollection.ᜀ(series, axisGroup, new spr‿[] { seriesKind });
		aul previousSeries = null;
		// The series before this one in stacking order is processed first, so it can supply points
		// where this series has gaps.
		if (seriesIndex > 0)
		{
			previousSeries = seriesCollection.ᜀ(seriesIndex - 1, axisGroup, new spr‿[] { seriesKind });
		}
		if (previousSeries != null)
		{
			seriesToDraw.Add(previousSeries);
		}
		seriesToDraw.Add(series);
		for (int listIndex = 0; listIndex < seriesToDraw.Count; listIndex++)
		{
			aul current = (aul)seriesToDraw[listIndex];
			int currentIndex = seriesCollection.ᜀ(current, axisGroup, new spr‿[] { seriesKind });
			int seriesNumber = current.pae();
			ArrayList points = new ArrayList();
			sprἢ dataPoints = seriesCollection.ᜁ(seriesNumber).ᜏ();
			for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
			{
				bks point = dataPoints.ᜁ(pointIndex);
				double x = (float)step * pointIndex + 1f;
				if (categoryAxis.ᜎ() || chart.ᜠ())
				{
					x += (float)(step / 2d);
				}
				if (categoryAxis.ᜐ())
				{
					x = plotArea.X + plotArea.Width - x;
				}
				else
				{
					x = plotArea.X + x;
				}
				if (point == null)
				{
					// A missing value reuses the point at the same index from an earlier list
					// entry. The first entry falls back to the baseline.
					int previous = listIndex;
					while (previous > 0)
					{
						if (((ArrayList)seriesPoints[previous - 1])[pointIndex] != null)
						{
							points.Add((PointF)((ArrayList)seriesPoints[previous - 1])[pointIndex]);
							break;
						}
						previous--;
					}
					if (listIndex == 0)
					{
						points.Add(new PointF((float)x, baseline));
					}
					continue;
				}
				double value = point.__nf49f21b85715087a7275ff65();
				double stackedValue = value;
				double total = 0d;
				// The series before this one in the group are added to the value. For example, 10
				// on top of 30 with a total of 40 gives 40*100/40, which is 100 axis units.
				for (int k = 0; k < currentIndex; k++)
				{
					bks below = ((aul)groupSeries[k]).ᜏ().ᜁ(pointIndex);
					if (below != null)
					{
						stackedValue += below.__nf49f21b85715087a7275ff65();
					}
				}
				for (int j = 0; j < groupSeries.Count; j++)
				{
					bks other = ((aul)groupSeries[j]).ᜏ().ᜁ(pointIndex);
					if (other != null)
					{
						total += Math.Abs(other.__nf49f21b85715087a7275ff65());
					}
				}
				float y = 0f;
				if (total != 0d)
				{
					y = (float)Math.Abs(stackedValue) * 100f / (float)total / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * plotArea.Height;
				}
				if (valueAxis.ᜐ())
				{
					// A stacked value of zero or less is placed on the opposite side of the origin
					// from a positive value.
					if (stackedValue <= 0d)
					{
						y = origin - y;
					}
					else
					{
						y = origin + y;
					}
				}
				else if (stackedValue <= 0d)
				{
					y = origin + y;
				}
				else
				{
					y = origin - y;
				}
				PointF location = new PointF((float)x, y);
				points.Add(location);
				// Error bars are computed only for the requested series, not for the earlier
				// series added for gap filling.
				if (current.Equals(series))
				{
					agy errorBars = series.ozt();
					double plus = 0d;
					double minus = 0d;
					float plusHeight = 0f;
					float minusHeight = 0f;
					if (errorBars != null)
					{
						switch (errorBars.ᜇ())
						{
						case spr᪹.ᜀ:
							if (errorBars.ᜅ().Count > pointIndex)
							{
								plus = errorBars.ᜀ(errorBars.ᜅ()[pointIndex]);
							}
							else
							{
								plus = 0d;
							}
							if (errorBars.ᜊ().Count > pointIndex)
							{
								minus = errorBars.ᜀ(errorBars.ᜊ()[pointIndex]);
							}
							else
							{
								minus = 0d;
							}
							break;
						case spr᪹.ᜁ:
							plus = errorBars.ᜁ();
							minus = plus;
							break;
						case spr᪹.ᜂ:
							plus = errorBars.ᜁ() * Math.Abs(value) / 100d;
							minus = plus;
							break;
						}
						// Error amounts are converted to percentages of the same category total,
						// then to pixels using the value-axis span.
						minus = total != 0d ? minus * 100d / total : 0d;
						plus = total != 0d ? plus * 100d / total : 0d;
						plusHeight = (float)plus / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * plotArea.Height;
						minusHeight = (float)minus / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * plotArea.Height;
						errorBars.ᜀ(location, plusHeight, minusHeight);
					}
				}
			}
			seriesPoints.Add(points);
		}
		ᜀ(context, (IList)seriesToDraw, (IList)seriesPoints, baseline, seriesFlag, seriesData, result, categoryAxis, plotArea);
		return result;
	}
}
