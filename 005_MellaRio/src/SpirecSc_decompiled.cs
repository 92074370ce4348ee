/*
 * Builds stacked area geometry for a chart and passes it on for drawing. A baseline row of point
 * arrays is laid along the category axis. Each series then gets a row whose height at each index
 * is its value plus every earlier series' value there, optionally taken as a percentage of that
 * index's absolute total. Each row is stacked on the one before it, which also places labels
 * between rows.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct sprᬾ
{
	/// <summary>
	/// With fewer than two points nothing is drawn. When the category axis reports sprᡐ.ᜂ, the
	/// five-argument overload draws instead.
	/// </summary>
	internal static void ᜀ(hk canvas, ayr chart, float baseline, double depth, int pointCount, bool isPercent)
	{
		if (pointCount < 2)
		{
			return;
		}
		spr⃭ seriesHost = chart.ᜪ();
		_ = seriesHost.Count;
		sprᤲ valueAxis = chart.rdh();
		sprᤲ categoryAxis = chart.rde();
		if (categoryAxis.ᜉ() == sprᡐ.ᜂ)
		{
			ᜀ(canvas, chart, baseline, depth, isPercent);
			return;
		}
		float widthFactor = chart.__n72e339a6c48df2d7f70e5ceb() / 100f;
		float gapFactor = chart.__nf49f21b85715087a7275ff65() / 100f;
		_ = chart.__n31947bfb9e0da96472aaac41() / 100f;
		float origin;
		// Origin is the pixel of value zero: A/(A−B) of extent ᜌ back from ᜅ, with A and B the two
		// value-axis numbers, flipped when ᜐ() is set. For example, A=100, B=−50, ᜌ=300 and ᜅ=400
		// give 200.
		if (valueAxis.ᜐ())
		{
			origin = (float)chart.rdi().ᜅ() - (float)valueAxis.__n353581f5e56762bc03effb33() / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.rdi().ᜌ();
		}
		else
		{
			origin = (float)(chart.rdi().ᜅ() - chart.rdi().ᜌ()) + (float)valueAxis.__n353581f5e56762bc03effb33() / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.rdi().ᜌ();
		}
		ArrayList labels = new ArrayList();
		bool between = categoryAxis.ᜎ() || chart.ᜠ();
		// In between mode each point sits at the centre of its own slot. Otherwise the points span
		// pointCount−1 gaps, so a width of 300 with 4 points puts them at 0, 100, 200 and 300.
		int slotCount = between ? pointCount : pointCount - 1;
		if (slotCount == 0)
		{
			slotCount = 1;
		}
		float slotWidth = chart.rdi().ᜀ() / slotCount;
		// Factors of 80 and 50 give a width of 100×0.8/1.5 ≈ 53.3 in a 100-wide slot.
		float barWidth = slotWidth * widthFactor / (1f + gapFactor);
		ArrayList allPoints = new ArrayList();
		ArrayList categoryPoints = new ArrayList();
		for (int index = 0; index < pointCount; index++)
		{
			float position = chart.rdi().ᜆ() + slotWidth * index;
			if (between)
			{
				position += slotWidth / 2f;
			}
			PointF[] categoryPoint = ᜀ(chart, position, barWidth, baseline, canvas);
			categoryPoints.Add(categoryPoint);
		}
		// The baseline row comes first, so series k is row k+1 and series 0 stacks on the
		// baseline.
		allPoints.Add(categoryPoints);
		IList seriesList = seriesHost.ᜆ();
		bks[] lastValues = new bks[seriesList.Count];
		ArrayList previousPoints = null;
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			aul series = (aul)seriesList[seriesIndex];
			int seriesKey = series.pae();
			int priorCount = seriesIndex;
			sprἢ values = series.ᜏ();
			ArrayList seriesPoints = new ArrayList();
			if (seriesIndex == 0)
			{
				previousPoints = categoryPoints;
			}
			for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
			{
				int slot = pointIndex;
				float offset = slotWidth * slot;
				offset = chart.rdi().ᜆ() + offset;
				if (between)
				{
					offset += slotWidth / 2f;
				}
				int valueIndex = slot;
				// A reversed category axis reads values back to front, while the slot positions
				// stay in the same order.
				if (categoryAxis.ᜐ())
				{
					valueIndex = pointCount - 1 - slot;
				}
				bks value = values.ᜁ(valueIndex);
				double firstValue = 0d;
				double stackSum = 0d;
				double total = 0d;
				// A missing or flagged value leaves stackSum at zero, so that point falls to the
				// origin. When summing earlier series, only null values are skipped.
				if (value != null && !value.__n844e20388dd97f9e974f1348())
				{
					lastValues[seriesIndex] = value;
					firstValue = value.__nf49f21b85715087a7275ff65();
					stackSum = firstValue;
					for (int prior = 0; prior < priorCount; prior++)
					{
						bks priorValue = ((aul)seriesList[prior]).ᜏ().ᜁ(valueIndex);
						if (priorValue != null)
						{
							stackSum += priorValue.__nf49f21b85715087a7275ff65();
						}
					}
				}
				// The total counts every series at this index, later ones included.
				for (int other = 0; other < seriesList.Count; other++)
				{
					bks otherValue = ((aul)seriesList[other]).ᜏ().ᜁ(valueIndex);
					if (otherValue != null)
					{
						total += Math.Abs(otherValue.__nf49f21b85715087a7275ff65());
					}
				}
				float height;
				if (isPercent)
				{
					// A zero total means a zero stacked value; a unit divisor keeps the shape
					// on the zero line and the row aligned by index.
					if (total == 0d)
					{
						total = 1d;
					}
					// For example, 30 out of a total of 60 is 50 percent; with A−B of 100 and ᜌ of
					// 200, that gives 100 pixels.
					height = (float)Math.Abs(stackSum) * 100f / (float)total / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.rdi().ᜌ();
				}
				else
				{
					height = (float)Math.Abs(stackSum) / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.rdi().ᜌ();
				}
				float top;
				if (valueAxis.ᜐ())
				{
					top = !(stackSum <= 0d) ? origin + height : origin - height;
				}
				else
				{
					top = !(stackSum <= 0d) ? origin - height : origin + height;
				}
				PointF[] barPoints = ᜀ(chart, offset, barWidth, top, canvas);
				seriesPoints.Add(barPoints);
				// Points for missing values stay in the row to keep rows aligned by index, but
				// they get no label.
				if (value == null || value.__n844e20388dd97f9e974f1348())
				{
					continue;
				}
				if (!series.paj())
				{
					PointF labelPoint = new PointF(0f, 0f);
					PointF[] previousBar = (PointF[])previousPoints[slot];
					// The label sits halfway up between this row and the one below it, at corner 0
					// for angles under 90 or from 270 on, and at corner 1 otherwise.
					if (chart.__nb90eea43b1018d208bd0d121() < 90 || chart.__nb90eea43b1018d208bd0d121() >= 270)
					{
						labelPoint.X = barPoints[0].X;
						labelPoint.Y = (previousBar[0].Y + barPoints[0].Y) / 2f;
					}
					else
					{
						labelPoint.X = barPoints[1].X;
						labelPoint.Y = (previousBar[1].Y + barPoints[1].Y) / 2f;
					}
					labels.Add(new object[3] { seriesKey, valueIndex, labelPoint });
				}
				else if (pointIndex == pointCount - 1)
				{
					// A whole-series label is placed only if the series' last point has a value.
					// It averages four corners around the middle slots: slots 1 and 2 of 4, or
					// slots 1 and 3 of 5.
					PointF[] leftBar = (PointF[])seriesPoints[Math.Max(pointCount / 2 - 1, 0)];
					PointF[] rightBar = (PointF[])seriesPoints[pointCount / 2];
					PointF[] previousLeft = (PointF[])previousPoints[Math.Max(pointCount / 2 - 1, 0)];
					PointF[] previousRight = (PointF[])previousPoints[pointCount / 2];
					if (pointCount % 2 != 0 && pointCount > 1)
					{
						rightBar = (PointF[])seriesPoints[pointCount / 2 + 1];
						previousRight = (PointF[])previousPoints[pointCount / 2 + 1];
					}
					PointF center = new PointF(0f, 0f);
					if (chart.__nb90eea43b1018d208bd0d121() < 90 || chart.__nb90eea43b1018d208bd0d121() >= 270)
					{
						center.X = (leftBar[0].X + previousLeft[0].X + rightBar[0].X + previousRight[0].X) / 4f;
						center.Y = (leftBar[0].Y + previousLeft[0].Y + rightBar[0].Y + previousRight[0].Y) / 4f;
					}
					else
					{
						center.X = (leftBar[1].X + previousLeft[1].X + rightBar[1].X + previousRight[1].X) / 4f;
						center.Y = (leftBar[1].Y + previousLeft[1].Y + rightBar[1].Y + previousRight[1].Y) / 4f;
					}
					labels.Add(new object[3] { seriesKey, 0, center });
				}
			}
			allPoints.Add(seriesPoints);
			previousPoints = seriesPoints;
		}
		// lastValues keeps each series' last shown value, or null if the series has none.
		ᜀ(canvas, chart, lastValues, (IList)allPoints);
		bgo.ᜀ(canvas, chart, labels);
	}
}
