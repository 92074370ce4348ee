/*
 * Computes screen positions for one line-kind series on the given axis, stacked on the series
 * before it, and passes the per-series point lists to DrawConnectors, which fills the returned
 * list. When a series of that kind sits before it on the axis, that series is laid out first, so
 * its points can stand in for gaps. Each category maps to a horizontal slot, and each value is
 * summed with the values of earlier stacked series to get its height. Only points of the requested
 * series get error-bar extents.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
	private static ArrayList ComputeSeriesLayout(RenderContext context, ChartModel2 model, DataSeries series, Rectangle bounds, float baseline, AxisKind axisKind)
	{
		ArrayList result = new ArrayList();
		TokenKind kind = TokenKind.Line;
		SeriesCollection seriesCollection = model.ahbx();
		DataSeries firstSeries = model.ahbx().arxq(axisKind, kind);
		// With no line-kind series on this axis, the empty list is returned and DrawConnectors is
		// never called.
		if (firstSeries == null)
		{
			return result;
		}

		ValueRange categoryRange;
		ValueRange valueRange;
		ArrayList categories;
		// The secondary axis reads its ranges from different model members and its categories from
		// arxp instead of arxr.
		if (axisKind == AxisKind.Secondary)
		{
			categoryRange = model.__n4a44dc15364204a80fe80e90();
			valueRange = model.ahbz();
			categories = ChartLayoutHelper.CollectChildLists((IList)model.ahbx().arxp(), model.__n7a61b53701befdae0eeeffae());
		}
		else
		{
			categoryRange = model.ahbt();
			valueRange = model.ahca();
			categories = ChartLayoutHelper.CollectChildLists((IList)model.ahbx().arxr(), model.__n7a61b53701befdae0eeeffae());
		}

		float baseY;
		// baseY is where value zero falls: max/(max-min) of the height, measured from
		// bounds.Bottom when the flag is true and from bounds.Y otherwise. With max 100, min -50
		// and height 300, zero lies 200 pixels from that edge.
		if (valueRange.__n44cb730c420480a0477b505a())
		{
			baseY = bounds.Bottom - (float)valueRange.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}
		else
		{
			baseY = bounds.Y + (float)valueRange.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}

		bool connectorFlag = firstSeries.__n9400f1b21cb527d7fa3d3eab();
		LabelStyle2 labelStyle = firstSeries.__nef2d127de37b942baad06145();
		int categoryCount = categories.Count;
		ScaleInfo scaleStart = categoryRange.__nd4735e3a265e16eee03f5971();
		int minCategory = (int)categoryRange.__nf5ca38f748a1d6eaf726b8a4();
		int maxCategory = (int)categoryRange.__nb17ef6d19c7a5b1ee83b907c();

		int slotCount;
		// When either flag holds, one extra slot is added and each point is centred in its slot
		// (see the offset below); otherwise slotCount is kept at least 1 so slotWidth stays
		// finite.
		if (categoryRange.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
		{
			slotCount = LabelLayout2.CountYearsBetween(scaleStart, maxCategory, minCategory, model.__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			slotCount = LabelLayout2.CountYearsBetween(scaleStart, maxCategory, minCategory, model.__n7a61b53701befdae0eeeffae());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		// With width 600 and 4 slots each slot is 150 wide; slot 2 gives offset 300, or 375 when
		// centred.
		double slotWidth = (double)bounds.Width / (double)slotCount;
		ArrayList pointLists = new ArrayList();
		IList stackedSeries = seriesCollection.arxq(axisKind, new TokenKind[] { kind });
		ArrayList seriesList = new ArrayList();
		// The previous series is added first, so its points land in pointLists[0] before the
		// requested series is processed.
		int seriesIndex = seriesCollection.arxq(series, axisKind, new TokenKind[] { kind });
		DataSeries previousSeries = null;
		if (seriesIndex > 0)
		{
			previousSeries = seriesCollection.arxq(seriesIndex - 1, axisKind, new TokenKind[] { kind });
		}
		if (previousSeries != null)
		{
			seriesList.Add(previousSeries);
		}
		seriesList.Add(series);

		for (int seriesPos = 0; seriesPos < seriesList.Count; seriesPos++)
		{
			DataSeries current = (DataSeries)seriesList[seriesPos];
			int stackIndex = seriesCollection.arxq(current, axisKind, new TokenKind[] { kind });
			int sourceIndex = current.mvo();
			ArrayList points = new ArrayList();

			for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
			{
				DataPoint3 dataPoint = seriesCollection.arxq(sourceIndex).mvd().owq(categoryIndex);
				// Each category entry's text must parse as an integer; int.Parse throws otherwise.
				int category = int.Parse(categories[categoryIndex].ToString());
				category = LabelLayout2.TruncateToPeriod(scaleStart, category, model.__n7a61b53701befdae0eeeffae());
				int slot = LabelLayout2.CountYearsBetween(scaleStart, category, minCategory, model.__n7a61b53701befdae0eeeffae());
				float offset = (float)(slotWidth * slot);
				if (categoryRange.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
				{
					offset += (float)(slotWidth / 2d);
				}

				float xPos;
				// With the flag set, x is measured leftward from the right edge.
				if (!categoryRange.__n44cb730c420480a0477b505a())
				{
					xPos = bounds.X + offset;
				}
				else
				{
					xPos = bounds.X + bounds.Width - offset;
				}

				// For a missing or flagged point, the nearest earlier series with an entry at this
				// category supplies the position; the first series always falls back to the
				// baseline.
				if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c())
				{
					PointF previous = new PointF(xPos, baseline);
					int previousPos = seriesPos;
					while (previousPos > 0)
					{
						if (((ArrayList)pointLists[previousPos - 1])[categoryIndex] != null)
						{
							previous = (PointF)((ArrayList)pointLists[previousPos - 1])[categoryIndex];
							break;
						}
						previousPos--;
					}
					if (seriesPos == 0)
					{
						previous = new PointF(xPos, baseline);
					}
					kjh(previous, points);
					continue;
				}

				double pointValue = dataPoint.__n8527a891e224136950ff32ca();
				double stackedValue = pointValue;
				// The values of the series stacked before this one are added, skipping null
				// points: 10 and 5 below a 20 give 35.
				for (int stackPos = 0; stackPos < stackIndex; stackPos++)
				{
					DataPoint3 stackedPoint = ((DataSeries)stackedSeries[stackPos]).mvd().owq(categoryIndex);
					if (stackedPoint != null)
					{
						stackedValue += stackedPoint.__n8527a891e224136950ff32ca();
					}
				}

				// The pixel height uses the absolute stacked value, and the sign picks the side of
				// baseY: with range 150 and height 300, 35 becomes 70 pixels, so a positive value
				// sits at baseY-70 when the flag is false.
				float yPos = (float)Math.Abs(stackedValue) / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
				if (valueRange.__n44cb730c420480a0477b505a())
				{
					yPos = !(stackedValue <= 0d) ? baseY + yPos : baseY - yPos;
				}
				else
				{
					yPos = !(stackedValue <= 0d) ? baseY - yPos : baseY + yPos;
				}

				PointF position = new PointF(xPos, yPos);
				kjh(position, points);

				// Error bars are computed only for the requested series, never for the earlier
				// one.
				if (current.Equals(series))
				{
					Axis errorBar = series.mux();
					double plusValue = 0d;
					double minusValue = 0d;
					if (errorBar != null)
					{
						switch (errorBar.__ne7f6c011776e8db7cd330b54())
						{
						case LabelPosition.Custom:
							// Custom bars read per-category plus and minus values and use 0 when a
							// list has no entry at this index.
							plusValue = errorBar.__n4b227777d4dd1fc61c6f884f().Count > categoryIndex ? errorBar.aykn(errorBar.__n4b227777d4dd1fc61c6f884f()[categoryIndex]) : 0d;
							minusValue = errorBar.__nef2d127de37b942baad06145().Count > categoryIndex ? errorBar.aykn(errorBar.__nef2d127de37b942baad06145()[categoryIndex]) : 0d;
							break;
						case LabelPosition.Fixed:
							plusValue = errorBar.__nd4735e3a265e16eee03f5971();
							minusValue = plusValue;
							break;
						case LabelPosition.Percentage:
							// Percentage bars use the unstacked value: 10 percent of 20 gives 2 in
							// each direction.
							plusValue = errorBar.__nd4735e3a265e16eee03f5971() * Math.Abs(pointValue) / 100d;
							minusValue = plusValue;
							break;
						}
						// Bar extents use the same value-to-pixel scale as yPos.
						float plusHeight = (float)plusValue / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
						float minusHeight = (float)minusValue / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
						errorBar.aykn(position, plusHeight, minusHeight);
					}
				}
			}

			pointLists.Add(points);
		}

		// Connectors are built from all point lists, in series order, into result.
		DrawConnectors(context, seriesList, pointLists, baseline, connectorFlag, labelStyle, result, categoryRange, bounds);
		return result;
	}
}
