/*
 * Fits a chart's plot rectangle to the series it will draw, working on two series at once. For
 * pie-like charts it first trims the bounds for pie labels. For pie-of-pie or bar-of-pie it then
 * derives the primary, secondary and gap sizes and stores them on the plot area. For axis charts
 * it caps label sizes on each visible axis. When the chart reserves label space, it also shrinks
 * the bounds by the widest and tallest label. Both the plain-pie and the axis paths end by
 * centering a square in the bounds.
 */
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct LayoutEngine
{
	private static void FitCellsToBounds(RenderContext context, PlotArea2 plotArea, Series2 first, Series2 second, ref Rectangle bounds)
	{
		int stringKey = 1;

		// If either series is pie-like, this branch decides the layout and always returns, so the
		// axis code below never runs for pies.
		if (first.IsPieLike() || second.IsPieLike())
		{
			TokenKind firstKind = first.GetKind();
			TokenKind secondKind = second.GetKind();
			int sizePercent = 75;
			int gapPercent = 100;
			PieChartRenderer.FitLabelBounds(plotArea, ref bounds, first);
			PieChartRenderer.FitLabelBounds(plotArea, ref bounds, second);

			int primarySize;
			// When both series match a kind, the second series' settings overwrite the first's.
			if (firstKind == TokenKind.PieOfPie || secondKind == TokenKind.PieOfPie)
			{
				if (firstKind == TokenKind.PieOfPie)
				{
					sizePercent = first.GetSecondSize();
					gapPercent = first.GetGapWidth();
				}
				if (secondKind == TokenKind.PieOfPie)
				{
					sizePercent = second.GetSecondSize();
					gapPercent = second.GetGapWidth();
				}
				// Two pies plus the gap must fit the width. For example, width 400, second size 75
				// and gap 100 gives 40000 / (200 + 150 + 100) = 88.
				primarySize = 100 * bounds.Width / (200 + 2 * sizePercent + gapPercent);
			}
			else if (firstKind == TokenKind.BarOfPie || secondKind == TokenKind.BarOfPie)
			{
				if (firstKind == TokenKind.BarOfPie)
				{
					sizePercent = first.GetSecondSize();
					// Only half the gap width is used here, so width 400, size 75 and gap 100
					// gives 40000 / (100 + 75 + 50) = 177.
					gapPercent = first.GetGapWidth() / 2;
				}
				if (secondKind == TokenKind.BarOfPie)
				{
					sizePercent = second.GetSecondSize();
					gapPercent = second.GetGapWidth() / 2;
				}
				primarySize = 100 * bounds.Width / (100 + sizePercent + gapPercent);
			}
			else
			{
				MathHelper.CenterSquare(ref bounds);
				return;
			}

			// When the secondary is larger than the primary, the secondary is capped at half the
			// height and the primary is derived back from it. For example, primary 88 and size 150
			// give secondary 132; with height 200 that is capped to 100, and the primary becomes
			// 10000 / 150 = 66.
			if (sizePercent > 100)
			{
				int secondarySize = sizePercent * primarySize / 100;
				if (secondarySize > bounds.Height / 2)
				{
					plotArea.SetSecondarySize(bounds.Height / 2);
				}
				else
				{
					plotArea.SetSecondarySize(secondarySize);
				}
				plotArea.SetPrimarySize(plotArea.GetSecondarySize() * 100 / sizePercent);
				plotArea.SetGapSize((int)(plotArea.GetPrimarySize() * gapPercent / 100f));
			}
			else
			{
				// Otherwise the primary is capped at half the height and the secondary and gap are
				// scaled from it.
				if (primarySize > bounds.Height / 2)
				{
					plotArea.SetPrimarySize(bounds.Height / 2);
				}
				else
				{
					plotArea.SetPrimarySize(primarySize);
				}
				plotArea.SetSecondarySize((int)(plotArea.GetPrimarySize() * sizePercent / 100f));
				plotArea.SetGapSize((int)(plotArea.GetPrimarySize() * gapPercent / 100f));
			}
			return;
		}

		// With no axes on either series, the bounds are returned untouched, without centering.
		if (!first.HasAxes() && !second.HasAxes())
		{
			return;
		}

		// Each axis label may use at most a fifth of the plot width and the full plot height.
		SizeF labelArea = new SizeF(plotArea.GetWidth() * 0.2f, (float)plotArea.GetHeight());
		bool firstVisible = plotArea.GetFirstAxis().GetLabelMode() != LayoutMode2.None;
		bool secondVisible = plotArea.GetSecondAxis().GetLabelMode() != LayoutMode2.None;

		if (plotArea.GetChart().ReservesLabelSpace())
		{
			Size margin = Size.Empty;
			int firstOffset = 0;
			int secondOffset = 0;

			if (first.HasAxes() && firstVisible)
			{
				var axis = plotArea.GetFirstAxis();
				axis.MaxLabelWidth = labelArea.Width;
				axis.MaxLabelHeight = labelArea.Height;
				// The label offset is half the measured width of a string from
				// RecordTableEnumerator in the axis font.
				Size extent = TextLayoutHelper.MeasureTextExtent(context, RecordTableEnumerator.GetString("", stringKey), axis.GetLabelFormat().GetFont());
				axis.GetLabelFormat().SetLabelOffset(extent.Width / 2);
				firstOffset = axis.GetLabelFormat().GetLabelOffset();
				for (int index = 0; index < axis.Labels.Count; index++)
				{
					string text = axis.Labels[index].ToString();
					Font font = axis.GetLabelFormat().GetFont();
					int rotation = axis.GetLabelFormat().GetRotation();
					Size size = TextLayoutHelper.MeasureTextSize(plotArea.GetRenderContext(), text, rotation, font, labelArea, TextAlignment.Center, TextAlignment.Center);
					if (size.Width > margin.Width)
					{
						margin.Width = size.Width;
					}
					if (size.Height > margin.Height)
					{
						margin.Height = size.Height;
					}
				}
			}

			if (second.HasAxes() && secondVisible)
			{
				var axis = plotArea.GetSecondAxis();
				axis.MaxLabelWidth = labelArea.Width;
				axis.MaxLabelHeight = labelArea.Height;
				Size extent = TextLayoutHelper.MeasureTextExtent(context, RecordTableEnumerator.GetString("", stringKey), axis.GetLabelFormat().GetFont());
				axis.GetLabelFormat().SetLabelOffset(extent.Width / 2);
				secondOffset = axis.GetLabelFormat().GetLabelOffset();
				for (int index = 0; index < axis.Labels.Count; index++)
				{
					string text = axis.Labels[index].ToString();
					Font font = axis.GetLabelFormat().GetFont();
					int rotation = axis.GetLabelFormat().GetRotation();
					Size size = TextLayoutHelper.MeasureTextSize(plotArea.GetRenderContext(), text, rotation, font, labelArea, TextAlignment.Center, TextAlignment.Center);
					if (size.Width > margin.Width)
					{
						margin.Width = size.Width;
					}
					if (size.Height > margin.Height)
					{
						margin.Height = size.Height;
					}
				}
			}

			// The margin stays empty only if no label was measured with a nonzero size. Otherwise
			// the larger of the two axis offsets is added to both dimensions.
			if (margin != Size.Empty)
			{
				if (firstOffset < secondOffset)
				{
					firstOffset = secondOffset;
				}
				margin.Width += firstOffset;
				margin.Height += firstOffset;
			}
			// A negative inflate pulls in every side, so the width shrinks by twice margin.Width.
			bounds.Inflate(-margin.Width, -margin.Height);
		}
		else
		{
			if (first.HasAxes() && firstVisible)
			{
				plotArea.GetFirstAxis().MaxLabelWidth = labelArea.Width;
				plotArea.GetFirstAxis().MaxLabelHeight = labelArea.Height;
			}
			if (second.HasAxes() && secondVisible)
			{
				plotArea.GetSecondAxis().MaxLabelWidth = labelArea.Width;
				plotArea.GetSecondAxis().MaxLabelHeight = labelArea.Height;
			}
		}

		MathHelper.CenterSquare(ref bounds);
		int minimumSize = 15;
		// The 15-pixel floor is applied after centering and changes only the size, not X or Y.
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
