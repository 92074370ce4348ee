/*
 * Shrinks and squares a chart's plotting rectangle, based on its two data series. If either series
 * reports agyf, the rectangle is passed to PieLabelLayout.FitLabelInRect for each series. For
 * pie-of-pie or bar-of-pie kinds, a pie size is then derived from bounds.Width and written to the
 * chart through alfm, alfa and __n2c624232cdd221771294dfbb. Otherwise, if either series reports
 * agyg, a maximum label size is stored on the chart's two label holders. When alfc() allows it,
 * the rectangle is also inset by the largest measured label plus an offset, then squared and held
 * to a minimum size.
 */
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct AxisLabelLayout
{
	private static void FitTextToRectangle(RenderContext2 context, ChartModel chart, DataSeries primarySeries, DataSeries secondarySeries, ref Rectangle bounds)
	{
		// Passed with an empty string to RecordTableEnumerator.b to get the sample text whose
		// width sets the label offset below.
		int sampleTextKey = 14;
		// Applied only at the end of the label path; the agyf path returns before reaching it.
		int minimumSize = 15;

		if (primarySeries.agyf() || secondarySeries.agyf())
		{
			TokenKind primaryKind = primarySeries.__n8527a891e224136950ff32ca();
			TokenKind secondaryKind = secondarySeries.__n8527a891e224136950ff32ca();
			// Defaults for when no series of the matching kind supplies values; if both series
			// share that kind, the secondary's values win because they are read last.
			int ratio = 75;
			int scale = 100;
			PieLabelLayout.FitLabelInRect(chart, ref bounds, primarySeries);
			PieLabelLayout.FitLabelInRect(chart, ref bounds, secondarySeries);

			int pieSize;
			if (primaryKind == TokenKind.PieOfPie || secondaryKind == TokenKind.PieOfPie)
			{
				if (primaryKind == TokenKind.PieOfPie)
				{
					ratio = primarySeries.__ne29c9c180c6279b0b02abd6a();
					scale = primarySeries.__n4523540f1504cd17100c4835();
				}
				if (secondaryKind == TokenKind.PieOfPie)
				{
					ratio = secondarySeries.__ne29c9c180c6279b0b02abd6a();
					scale = secondarySeries.__n4523540f1504cd17100c4835();
				}
				// Example: Width 400, ratio 75, scale 100 gives 40000 / (200 + 150 + 100) = 88,
				// since integer division truncates.
				pieSize = 100 * bounds.Width / (200 + 2 * ratio + scale);
			}
			else if (primaryKind == TokenKind.BarOfPie || secondaryKind == TokenKind.BarOfPie)
			{
				if (primaryKind == TokenKind.BarOfPie)
				{
					ratio = primarySeries.__ne29c9c180c6279b0b02abd6a();
					scale = primarySeries.__n4523540f1504cd17100c4835() / 2;
				}
				if (secondaryKind == TokenKind.BarOfPie)
				{
					ratio = secondarySeries.__ne29c9c180c6279b0b02abd6a();
					scale = secondarySeries.__n4523540f1504cd17100c4835() / 2;
				}
				// Example: Width 400, ratio 75, scale 50 (halved from 100) gives 40000 / (100 + 75
				// + 50) = 177.
				pieSize = 100 * bounds.Width / (100 + ratio + scale);
			}
			else
			{
				// Neither series is a split kind, so the rectangle is only squared and no chart
				// sizes are set.
				ShapeGeometry2.MakeSquare(ref bounds);
				return;
			}

			// With ratio above 100 the secondary size is computed first and capped at half the
			// height; alfm is then derived from alfq(). Example: ratio 150, pieSize 100, Height
			// 240 gives 150, capped to 120.
			if (ratio > 100)
			{
				int secondarySize = ratio * pieSize / 100;
				if (secondarySize > bounds.Height / 2)
				{
					chart.alfa(bounds.Height / 2);
				}
				else
				{
					chart.alfa(secondarySize);
				}
				chart.alfm(chart.alfq() * 100 / ratio);
				chart.__n2c624232cdd221771294dfbb((int)(chart.alfp() * scale / 100f));
			}
			else
			{
				// The pie size is capped at half the height, and the other two sizes follow from
				// alfp() as ratio and scale percentages.
				if (pieSize > bounds.Height / 2)
				{
					chart.alfm(bounds.Height / 2);
				}
				else
				{
					chart.alfm(pieSize);
				}
				chart.alfa((int)(chart.alfp() * ratio / 100f));
				chart.__n2c624232cdd221771294dfbb((int)(chart.alfp() * scale / 100f));
			}
			return;
		}

		// With neither series reporting agyg, bounds are returned unchanged: no squaring and no
		// minimum.
		if (!primarySeries.agyg() && !secondarySeries.agyg())
		{
			return;
		}

		// Label width is limited to 20% of one chart value; label height is taken from another.
		SizeF maxLabelSize = new SizeF(chart.__nd4735e3a265e16eee03f5971() * 0.2f, (float)chart.__n4e07408562bedb8b60ce05c1());
		bool primaryLabelsVisible = chart.__n3fdba35f04dc8c462986c992().__n6f4b6612125fb3a0daecd279() != ValueKind8.None;
		bool secondaryLabelsVisible = chart.alex().__n6f4b6612125fb3a0daecd279() != ValueKind8.None;

		if (chart.alfc().__n4fc82b26aecb47d2868c4efb())
		{
			Size margin = Size.Empty;
			int primaryOffset = 0;
			int secondaryOffset = 0;

			if (primarySeries.agyg() && primaryLabelsVisible)
			{
				chart.__n3fdba35f04dc8c462986c992().aruc = maxLabelSize.Width;
				chart.__n3fdba35f04dc8c462986c992().arud = maxLabelSize.Height;
				// Half the sample text's width is handed to arvi, and abkm is then read back as
				// this holder's offset.
				Size sampleSize = TextMeasurer3.aguf(context, RecordTableEnumerator.b("", sampleTextKey), chart.__n3fdba35f04dc8c462986c992().arvi().__n5feceb66ffc86f38d952786c());
				chart.__n3fdba35f04dc8c462986c992().arvi().__n6b86b273ff34fce19d6b804e(sampleSize.Width / 2);
				primaryOffset = chart.__n3fdba35f04dc8c462986c992().arvi().abkm();
				for (int index = 0; index < chart.__n3fdba35f04dc8c462986c992().arui.Count; index++)
				{
					string text = chart.__n3fdba35f04dc8c462986c992().arui[index].ToString();
					Font font = chart.__n3fdba35f04dc8c462986c992().arvi().__n5feceb66ffc86f38d952786c();
					int rotation = chart.__n3fdba35f04dc8c462986c992().arvi().__nef2d127de37b942baad06145();
					// Width and height maxima are tracked separately, so they may come from
					// different labels of either holder.
					Size textSize = TextMeasurer3.agud(chart.__n5feceb66ffc86f38d952786c(), text, rotation, font, maxLabelSize, TextAlignment.Center, TextAlignment.Center);
					if (textSize.Width > margin.Width)
					{
						margin.Width = textSize.Width;
					}
					if (textSize.Height > margin.Height)
					{
						margin.Height = textSize.Height;
					}
				}
			}

			if (secondarySeries.agyg() && secondaryLabelsVisible)
			{
				chart.alex().aruc = maxLabelSize.Width;
				chart.alex().arud = maxLabelSize.Height;
				Size sampleSize = TextMeasurer3.aguf(context, RecordTableEnumerator.b("", sampleTextKey), chart.alex().arvi().__n5feceb66ffc86f38d952786c());
				chart.alex().arvi().__n6b86b273ff34fce19d6b804e(sampleSize.Width / 2);
				secondaryOffset = chart.alex().arvi().abkm();
				for (int index = 0; index < chart.alex().arui.Count; index++)
				{
					string text = chart.alex().arui[index].ToString();
					Font font = chart.alex().arvi().__n5feceb66ffc86f38d952786c();
					int rotation = chart.alex().arvi().__nef2d127de37b942baad06145();
					Size textSize = TextMeasurer3.agud(chart.__n5feceb66ffc86f38d952786c(), text, rotation, font, maxLabelSize, TextAlignment.Center, TextAlignment.Center);
					if (textSize.Width > margin.Width)
					{
						margin.Width = textSize.Width;
					}
					if (textSize.Height > margin.Height)
					{
						margin.Height = textSize.Height;
					}
				}
			}

			// The larger of the two offsets is added to both dimensions. Inflate with negative
			// values shrinks each side, so the width drops by twice margin.Width.
			if (margin != Size.Empty)
			{
				if (primaryOffset < secondaryOffset)
				{
					primaryOffset = secondaryOffset;
				}
				margin.Width += primaryOffset;
				margin.Height += primaryOffset;
			}
			bounds.Inflate(-margin.Width, -margin.Height);
		}
		else
		{
			// Without the alfc() condition, only the size limits are stored and bounds keep their
			// size.
			if (primarySeries.agyg() && primaryLabelsVisible)
			{
				chart.__n3fdba35f04dc8c462986c992().aruc = maxLabelSize.Width;
				chart.__n3fdba35f04dc8c462986c992().arud = maxLabelSize.Height;
			}
			if (secondarySeries.agyg() && secondaryLabelsVisible)
			{
				chart.alex().aruc = maxLabelSize.Width;
				chart.alex().arud = maxLabelSize.Height;
			}
		}

		// The minimum of 15 is applied after squaring.
		ShapeGeometry2.MakeSquare(ref bounds);
		if (bounds.Width < minimumSize)
		{
			bounds.Width = minimumSize;
		}
		if (bounds.Height < minimumSize)
		{
			bounds.Height = minimumSize;
		}
	}
}
