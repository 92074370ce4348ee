/*
 * Shrinks a chart's bounding rectangle, passed by reference, to fit two series and records sizes
 * on the chart through its setters. If either series reports mcq(), the sizes are derived from a
 * factor and a spacing percentage and the rectangle is shrunk around them. Otherwise, if either
 * reports mcs(), the text of each odt entry may be measured and the rectangle is inset by the
 * largest result. That path then passes the rectangle to MathUtil2.awko and clamps it to a 15-unit
 * minimum.
 */
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class LayoutCalculator
{
	private static void ArrangeLabels(RenderContext3 context, ChartData2 chart, ChartSeries2 primarySeries, ChartSeries2 secondarySeries, ref Rectangle bounds)
	{
		// Passed with an empty string to RecordTableEnumerator.b to build the text whose width
		// sets the half-gap below.
		int dot = 3;
		TokenKind3 primaryKind = primarySeries.__n8527a891e224136950ff32ca();
		TokenKind3 secondaryKind = secondarySeries.__n8527a891e224136950ff32ca();

		if (primarySeries.mcq() || secondarySeries.mcq())
		{
			// Defaults used when neither series is Inches or Pixels; in that case they are never
			// read, since that path goes straight to awko.
			int factor = 75;
			int spacing = 100;
			ImageHelper.awkr(chart, ref bounds, primarySeries);
			ImageHelper.awkr(chart, ref bounds, secondarySeries);

			// When both series are Inches, the secondary assignments run last and win.
			if (primaryKind == TokenKind3.Inches || secondaryKind == TokenKind3.Inches)
			{
				if (primaryKind == TokenKind3.Inches)
				{
					factor = primarySeries.__ne29c9c180c6279b0b02abd6a();
					spacing = primarySeries.__n4523540f1504cd17100c4835();
				}
				if (secondaryKind == TokenKind3.Inches)
				{
					factor = secondarySeries.__ne29c9c180c6279b0b02abd6a();
					spacing = secondarySeries.__n4523540f1504cd17100c4835();
				}
				// Width is split into two 100-unit halves plus two factor shares and one spacing
				// share; for example Width 500, factor 75, spacing 100 gives 50000 / 450 = 111.
				int extent = 100 * bounds.Width / (200 + 2 * factor + spacing);
				// Above 100 percent the factor-scaled value is limited to half the height and afnt
				// is derived back from afnu() by dividing by the factor.
				if (factor > 100)
				{
					int limit = factor * extent / 100;
					if (limit > bounds.Height / 2)
					{
						chart.__n19581e27de7ced00ff1ce50b(bounds.Height / 2);
					}
					else
					{
						chart.__n19581e27de7ced00ff1ce50b(limit);
					}
					chart.afnt(chart.afnu() * 100 / factor);
					chart.afnf((int)(chart.afns() * spacing / 100f));
					int width = bounds.Width - (2 * chart.afns() + chart.afnv() + 2 * chart.afnu());
					int height = bounds.Height - 2 * chart.afnu();
					// Negative inflate removes width/2 from each side, so the rectangle ends up
					// about the computed size, off by one unit when the difference is odd; a
					// negative difference grows it.
					bounds.Inflate(-width / 2, -height / 2);
					return;
				}
				// At or below 100 percent, extent itself is capped at half the height before the
				// factor and spacing values are scaled from afns().
				if (extent > bounds.Height / 2)
				{
					chart.afnt(bounds.Height / 2);
				}
				else
				{
					chart.afnt(extent);
				}
				chart.__n19581e27de7ced00ff1ce50b((int)(chart.afns() * factor / 100f));
				chart.afnf((int)(chart.afns() * spacing / 100f));
				int width2 = bounds.Width - (2 * chart.afns() + chart.afnv() + 2 * chart.afnu());
				int height2 = bounds.Height - 2 * chart.afns();
				bounds.Inflate(-width2 / 2, -height2 / 2);
				return;
			}

			if (primaryKind == TokenKind3.Pixels || secondaryKind == TokenKind3.Pixels)
			{
				if (primaryKind == TokenKind3.Pixels)
				{
					factor = primarySeries.__ne29c9c180c6279b0b02abd6a();
					// Pixels use half the spacing and a single factor share, so Width 500, factor
					// 75, spacing 100 gives 50000 / (200 + 75 + 50) = 153.
					spacing = primarySeries.__n4523540f1504cd17100c4835() / 2;
				}
				if (secondaryKind == TokenKind3.Pixels)
				{
					factor = secondarySeries.__ne29c9c180c6279b0b02abd6a();
					spacing = secondarySeries.__n4523540f1504cd17100c4835() / 2;
				}
				int extent = 100 * bounds.Width / (200 + factor + spacing);
				if (factor > 100)
				{
					int limit = factor * extent / 100;
					if (limit > bounds.Height / 2)
					{
						chart.__n19581e27de7ced00ff1ce50b(bounds.Height / 2);
					}
					else
					{
						chart.__n19581e27de7ced00ff1ce50b(limit);
					}
					chart.afnt(chart.afnu() * 100 / factor);
					chart.afnf((int)(chart.afns() * spacing / 100f));
					int width3 = bounds.Width - (2 * chart.afns() + chart.afnv() + 2 * chart.afnu());
					int height3 = bounds.Height - 2 * chart.afnu();
					bounds.Inflate(-width3 / 2, -height3 / 2);
					return;
				}
				if (extent > bounds.Height / 2)
				{
					chart.afnt(bounds.Height / 2);
				}
				else
				{
					chart.afnt(extent);
				}
				chart.__n19581e27de7ced00ff1ce50b((int)(chart.afns() * factor / 100f));
				chart.afnf((int)(chart.afns() * spacing / 100f));
				int width4 = bounds.Width - (2 * chart.afns() + chart.afnv() + chart.afnu());
				int height4 = bounds.Height - 2 * chart.afns();
				bounds.Inflate(-width4 / 2, -height4 / 2);
				return;
			}

			// Neither kind matched, so only awko runs and the 15-unit minimum at the end is
			// skipped.
			MathUtil2.awko(ref bounds);
			return;
		}

		// Nothing is changed when neither series reports mcs().
		if (!primarySeries.mcs() && !secondarySeries.mcs())
		{
			return;
		}

		// Measured text is limited to 30 percent of one chart value in width and another chart
		// value in height.
		SizeF maxSize = new SizeF(chart.__nd4735e3a265e16eee03f5971() * 0.3f, (float)chart.__nc6f3ac57944a531490cd3990());
		bool showPrimary = chart.__n4a44dc15364204a80fe80e90().__n6f4b6612125fb3a0daecd279() != LayoutMode2.None;
		bool showSecondary = chart.afnd().__n6f4b6612125fb3a0daecd279() != LayoutMode2.None;

		if (chart.afni().__n4fc82b26aecb47d2868c4efb())
		{
			// Fixed 13-unit inset on every side, 26 off each dimension, before the measured
			// insets.
			bounds.Inflate(-13, -13);
			int maxWidth = 0;
			int maxHeight = 0;
			int primaryLine = 0;
			int secondaryLine = 0;

			if (primarySeries.mcs() && showPrimary)
			{
				Size gap = TextMeasurer.lyx(context, RecordTableEnumerator.b("", dot), chart.__n4a44dc15364204a80fe80e90().oet().__n5feceb66ffc86f38d952786c());
				chart.__n4a44dc15364204a80fe80e90().oet().__n6b86b273ff34fce19d6b804e(gap.Width / 2);
				primaryLine = chart.__n4a44dc15364204a80fe80e90().oet().hcx();
				// Tracks the widest and tallest measured text; both loops share maxWidth and
				// maxHeight, so the result covers both series.
				for (int index = 0; index < chart.__n4a44dc15364204a80fe80e90().odt.Count; index++)
				{
					string text = chart.__n4a44dc15364204a80fe80e90().odt[index].ToString();
					Font font = chart.__n4a44dc15364204a80fe80e90().oet().__n5feceb66ffc86f38d952786c();
					int rotation = chart.__n4a44dc15364204a80fe80e90().oet().__nef2d127de37b942baad06145();
					Size size = TextMeasurer.MeasureText(chart.__n5feceb66ffc86f38d952786c(), text, rotation, font, maxSize, TextAlignment.Left, TextAlignment.Left);
					if (size.Width > maxWidth)
					{
						maxWidth = size.Width;
					}
					if (size.Height > maxHeight)
					{
						maxHeight = size.Height;
					}
				}
				// The stored values are the limits from maxSize, not the measured maxima.
				chart.__n4a44dc15364204a80fe80e90().odn = maxSize.Width;
				chart.__n4a44dc15364204a80fe80e90().odo = maxSize.Height;
			}

			if (secondarySeries.mcs() && showSecondary)
			{
				Size gap2 = TextMeasurer.lyx(context, RecordTableEnumerator.b("", dot), chart.afnd().oet().__n5feceb66ffc86f38d952786c());
				chart.afnd().oet().__n6b86b273ff34fce19d6b804e(gap2.Width / 2);
				secondaryLine = chart.afnd().oet().hcx();
				for (int index = 0; index < chart.afnd().odt.Count; index++)
				{
					string text = chart.afnd().odt[index].ToString();
					Font font = chart.afnd().oet().__n5feceb66ffc86f38d952786c();
					int rotation = chart.afnd().oet().__nef2d127de37b942baad06145();
					Size size = TextMeasurer.MeasureText(chart.__n5feceb66ffc86f38d952786c(), text, rotation, font, maxSize, TextAlignment.Left, TextAlignment.Left);
					if (size.Width > maxWidth)
					{
						maxWidth = size.Width;
					}
					if (size.Height > maxHeight)
					{
						maxHeight = size.Height;
					}
				}
				chart.afnd().odn = maxSize.Width;
				chart.afnd().odo = maxSize.Height;
			}

			// The larger of the two line values is added only when some text had height, so an
			// empty odt leaves the height inset at zero.
			if (maxHeight > 0)
			{
				if (primaryLine < secondaryLine)
				{
					primaryLine = secondaryLine;
				}
				maxHeight += primaryLine;
			}
			// Each side is inset by the maxima, taking twice each value off the rectangle.
			bounds.Inflate(-maxWidth, -maxHeight);
		}
		else
		{
			if (primarySeries.mcs() && showPrimary)
			{
				chart.__n4a44dc15364204a80fe80e90().odn = maxSize.Width;
				chart.__n4a44dc15364204a80fe80e90().odo = maxSize.Height;
			}
			if (secondarySeries.mcs() && showSecondary)
			{
				chart.afnd().odn = maxSize.Width;
				chart.afnd().odo = maxSize.Height;
			}
		}

		MathUtil2.awko(ref bounds);
		// The floor runs after awko, so its result is never narrower or shorter than 15.
		int minimum = 15;
		if (bounds.Width < minimum)
		{
			bounds.Width = minimum;
		}
		if (bounds.Height < minimum)
		{
			bounds.Height = minimum;
		}
	}
}
