/*
 * Computes screen points for one series stacked as a percent of each category's absolute total,
 * together with the series just below it in its group. Each value is divided by that total and
 * scaled over the value axis span. Missing values borrow points from the series below, or the base
 * line. Error bar heights are placed for the requested series, and another overload turns the
 * point lists into the returned list.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct sprᭁ
{
	internal static ArrayList ᜀ(hh renderer, ayk chart, auh series, Rectangle plotArea, float baseY, int pointCount)
	{
		ArrayList result = new ArrayList();
		// With fewer than two points, an empty list is returned and nothing is drawn.
		if (pointCount < 2)
		{
			return result;
		}
		bko groupType = series.ᝁ();
		aha axisGroup = aha.ᜂ;
		sprᤵ categoryAxis;
		sprᤵ valueAxis;
		if (groupType != bko.ᜀ)
		{
			categoryAxis = chart.rbt();
			valueAxis = chart.ᜦ();
		}
		else
		{
			categoryAxis = chart.rbs();
			valueAxis = chart.rbv();
		}
		// This category axis mode is handled wholly by another overload.
		if (categoryAxis.ᜉ() == sprᡒ.ᜂ)
		{
			return ᜀ(renderer, chart, series, plotArea, baseY, groupType);
		}
		float originY;
		// The origin sits the fraction A/(A-B) of the height from the bottom when ᜐ() is true,
		// else from the top; with A=100, B=0, height 200, top 50, that gives 250.
		if (valueAxis.ᜐ())
		{
			originY = plotArea.Bottom - (float)valueAxis.__n353581f5e56762bc03effb33() / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * plotArea.Height;
		}
		else
		{
			originY = plotArea.Y + (float)valueAxis.__n353581f5e56762bc03effb33() / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * plotArea.Height;
		}
		spr⃫ seriesList = chart.ᜪ();
		_ = seriesList.Count;
		valueAxis.__n9ba8e90e2376b82eff7294a5();
		valueAxis.__n353581f5e56762bc03effb33();
		bool seriesOption = series.__ndaa8f60f065c43639695d66b();
		aui seriesFormat = series.ᜍ();
		int categoryCount = pointCount;
		if (categoryAxis.tru)
		{
			categoryCount = (int)categoryAxis.__n353581f5e56762bc03effb33();
		}
		int intervals;
		// Centered points need one interval per category, else one fewer (at least 1): width 400
		// and 5 categories give step 80 or 100.
		if (categoryAxis.ᜎ() || chart.ᜠ())
		{
			intervals = categoryCount;
		}
		else
		{
			intervals = categoryCount - 1;
			if (intervals == 0)
			{
				intervals = 1;
			}
		}
		double step = (double)plotArea.Width / (double)intervals;
		ArrayList allPoints = new ArrayList();
		IList stackedSeries = seriesList.ᜀ(groupType, new aha[] { axisGroup });
		ArrayList drawSeries = new ArrayList();
		int seriesIndex = seriesList.ᜀ(series, groupType, new aha[] { axisGroup });
		auh previousSeries = null;
		// The series below is computed first, so null points in the requested series can fall back
		// to its points.
		if (seriesIndex > 0)
		{
			previousSeries = seriesList.ᜀ(seriesIndex - 1, groupType, new aha[] { axisGroup });
		}
		if (previousSeries != null)
		{
			drawSeries.Add(previousSeries);
		}
		drawSeries.Add(series);
		for (int i = 0; i < drawSeries.Count; i++)
		{
			auh current = (auh)drawSeries[i];
			int stackIndex = seriesList.ᜀ(current, groupType, new aha[] { axisGroup });
			int dataIndex = current.oys();
			ArrayList points = new ArrayList();
			sprἤ values = seriesList.ᜁ(dataIndex).ᜏ();
			for (int j = 0; j < pointCount; j++)
			{
				bkf point = values.ᜁ(j);
				double pointX = (float)step * j + 1f;
				if (categoryAxis.ᜎ() || chart.ᜠ())
				{
					pointX += (float)(step / 2d);
				}
				// When ᜐ() is true, x is measured back from the right edge.
				if (!categoryAxis.ᜐ())
				{
					pointX = plotArea.X + pointX;
				}
				else
				{
					pointX = plotArea.X + plotArea.Width - pointX;
				}
				// A null value takes the nearest earlier list's point at this index, and the first
				// list uses baseY; otherwise no point is added.
				if (point == null)
				{
					int lower = i;
					while (lower > 0)
					{
						if (((ArrayList)allPoints[lower - 1])[j] == null)
						{
							lower--;
							continue;
						}
						points.Add((PointF)((ArrayList)allPoints[lower - 1])[j]);
						break;
					}
					if (i == 0)
					{
						points.Add(new PointF((float)pointX, baseY));
					}
					continue;
				}
				double value = point.__nf49f21b85715087a7275ff65();
				double stackedValue = value;
				double total = 0d;
				// Values of every series before this one in the stack order are added, skipping
				// nulls.
				for (int k = 0; k < stackIndex; k++)
				{
					bkf below = ((auh)stackedSeries[k]).ᜏ().ᜁ(j);
					if (below != null)
					{
						stackedValue += below.__nf49f21b85715087a7275ff65();
					}
				}
				for (int k = 0; k < stackedSeries.Count; k++)
				{
					bkf item = ((auh)stackedSeries[k]).ᜏ().ᜁ(j);
					if (item != null)
					{
						total += Math.Abs(item.__nf49f21b85715087a7275ff65());
					}
				}
				float offset = 0f;
				// A zero total leaves the point on the origin.
				if (total != 0d)
				{
					offset = (float)Math.Abs(stackedValue) * 100f / (float)total / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * plotArea.Height;
				}
				float pointY;
				if (valueAxis.ᜐ())
				{
					pointY = stackedValue <= 0d ? originY - offset : originY + offset;
				}
				else
				{
					pointY = stackedValue <= 0d ? originY + offset : originY - offset;
				}
				PointF location = new PointF((float)pointX, pointY);
				points.Add(location);
				// Error bars are placed only for the requested series.
				if (!current.Equals(series))
				{
					continue;
				}
				agw errorBars = series.oyh();
				double plusValue = 0d;
				double minusValue = 0d;
				float plusHeight = 0f;
				float minusHeight = 0f;
				if (errorBars == null)
				{
					continue;
				}
				// Bars come from per-point lists (0 past their end), a fixed amount, or a percent
				// of |value|; each is then rescaled like the points.
				switch (errorBars.ᜇ())
				{
				case spr᪺.ᜀ:
					plusValue = errorBars.ᜅ().Count > j ? errorBars.ᜀ(errorBars.ᜅ()[j]) : 0d;
					minusValue = errorBars.ᜊ().Count > j ? errorBars.ᜀ(errorBars.ᜊ()[j]) : 0d;
					break;
				case spr᪺.ᜁ:
					plusValue = errorBars.ᜁ();
					minusValue = plusValue;
					break;
				case spr᪺.ᜂ:
					plusValue = errorBars.ᜁ() * Math.Abs(value) / 100d;
					minusValue = plusValue;
					break;
				}
				minusValue = total != 0d ? minusValue * 100d / total : 0d;
				plusValue = total != 0d ? plusValue * 100d / total : 0d;
				plusHeight = (float)plusValue / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * plotArea.Height;
				minusHeight = (float)minusValue / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * plotArea.Height;
				errorBars.ᜀ(location, plusHeight, minusHeight);
			}
			allPoints.Add(points);
		}
		// The other overload builds the drawn shapes from all point lists and adds them to result.
		ᜀ(renderer, drawSeries, allPoints, baseY, seriesOption, seriesFormat, result, categoryAxis, plotArea);
		return result;
	}
}
