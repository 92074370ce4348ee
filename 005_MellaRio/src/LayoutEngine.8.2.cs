/*
 * Sizes a chart's plot area within a bounding rectangle, working only through the layout engine's
 * helpers. When either record has a gap layout, it derives base, primary and gap sizes from the
 * width and stores them in the layout. Otherwise, for records with axes, it caps axis label size
 * and may shrink the bounds by the largest measured label plus padding. The gap-layout and no-axes
 * paths return early, so only the axis path applies the final minimum size.
 */
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct LayoutEngine
{
	private static void FitShapeText(RenderContext context, LayoutContext layout, CellRecord5 first, CellRecord5 second, ref Rectangle bounds)
	{
		// The gap-layout path writes sizes into the layout and returns, so it never reaches the
		// 15-pixel minimum at the end.
		if (first.HasGapLayout() || second.HasGapLayout())
		{
			ValueKind firstKind = first.GetKind();
			ValueKind secondKind = second.GetKind();
			int sizePercent = 75;
			int spacingPercent = 100;
			// Both records adjust the same bounds in turn, before any width-based arithmetic
			// below.
			LayoutApplier.AdjustBounds(layout, ref bounds, first);
			LayoutApplier.AdjustBounds(layout, ref bounds, second);

			int baseSize;
			// When both records match a kind, the second record's percentages overwrite the
			// first's.
			if (firstKind == ValueKind.Grouped || secondKind == ValueKind.Grouped)
			{
				if (firstKind == ValueKind.Grouped)
				{
					sizePercent = first.GetSizePercent();
					spacingPercent = first.GetSpacingPercent();
				}
				if (secondKind == ValueKind.Grouped)
				{
					sizePercent = second.GetSizePercent();
					spacingPercent = second.GetSpacingPercent();
				}
				// Example: width 400, size 75, spacing 100 gives 40000 / 450 = 88 with integer
				// division.
				baseSize = 100 * bounds.Width / (200 + 2 * sizePercent + spacingPercent);
			}
			else
			{
				// Neither record is Grouped or Overlapped, so the layout sizes are left unset.
				if (firstKind != ValueKind.Overlapped && secondKind != ValueKind.Overlapped)
				{
					RoundingHelper.Normalize(ref bounds);
					return;
				}
				if (firstKind == ValueKind.Overlapped)
				{
					sizePercent = first.GetSizePercent();
					// Only half the spacing is used here. Example: width 400, size 75, spacing 100
					// → 50 gives 40000 / 225 = 177.
					spacingPercent = first.GetSpacingPercent() / 2;
				}
				if (secondKind == ValueKind.Overlapped)
				{
					sizePercent = second.GetSizePercent();
					spacingPercent = second.GetSpacingPercent() / 2;
				}
				baseSize = 100 * bounds.Width / (100 + sizePercent + spacingPercent);
			}

			// The larger of base and primary is capped at half the height, and the other is
			// rederived from it. Example: base 88, size 150 gives primary 132; at height 200 it is
			// capped to 100, so base = 100 * 100 / 150 = 66.
			if (sizePercent > 100)
			{
				int primarySize = sizePercent * baseSize / 100;
				if (primarySize > bounds.Height / 2)
				{
					layout.SetPrimarySize(bounds.Height / 2);
				}
				else
				{
					layout.SetPrimarySize(primarySize);
				}
				layout.SetBaseSize(layout.GetPrimarySize() * 100 / sizePercent);
			}
			else
			{
				if (baseSize > bounds.Height / 2)
				{
					layout.SetBaseSize(bounds.Height / 2);
				}
				else
				{
					layout.SetBaseSize(baseSize);
				}
				layout.SetPrimarySize((int)(layout.GetBaseSize() * sizePercent / 100f));
			}
			layout.SetGapSize((int)(layout.GetBaseSize() * spacingPercent / 100f));
			return;
		}

		if (!first.HasAxes() && !second.HasAxes())
		{
			return;
		}

		// Each label may use at most 20% of the layout width and the full layout height.
		SizeF labelArea = new SizeF(layout.GetWidth() * 0.2f, (float)layout.GetHeight());
		bool firstAxisShown = layout.GetFirstAxis().GetAnchor() != AnchorMode.Hidden;
		bool secondAxisShown = layout.GetSecondAxis().GetAnchor() != AnchorMode.Hidden;

		if (layout.GetPlotOptions().IsEnabled())
		{
			Size margin = Size.Empty;
			int firstPadding = 0;
			int secondPadding = 0;

			// Hidden axes are skipped, so their labels add no margin.
			if (first.HasAxes() && firstAxisShown)
			{
				layout.GetFirstAxis().MaxLabelWidth = labelArea.Width;
				layout.GetFirstAxis().MaxLabelHeight = labelArea.Height;
				Size sample = TextMeasurer.MeasureText(context, RecordTableEnumerator.Decode("", 11), layout.GetFirstAxis().GetLabelFormat().GetFont());
				// The padding is half the width of a measured sample in the axis font.
				layout.GetFirstAxis().GetLabelFormat().SetPadding(sample.Width / 2);
				firstPadding = layout.GetFirstAxis().GetLabelFormat().GetPadding();
				for (int index = 0; index < layout.GetFirstAxis().Labels.Count; index++)
				{
					string text = layout.GetFirstAxis().Labels[index].ToString();
					Font font = layout.GetFirstAxis().GetLabelFormat().GetFont();
					int options = layout.GetFirstAxis().GetLabelFormat().GetTextOptions();
					Size size = TextMeasurer.MeasureBlock(layout.GetRenderContext(), text, options, font, labelArea, TextAlignment2.Center, TextAlignment2.Center);
					// The margin tracks the widest and tallest label across both axes, not their
					// sum.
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

			if (second.HasAxes() && secondAxisShown)
			{
				layout.GetSecondAxis().MaxLabelWidth = labelArea.Width;
				layout.GetSecondAxis().MaxLabelHeight = labelArea.Height;
				Size sample = TextMeasurer.MeasureText(context, RecordTableEnumerator.Decode("", 11), layout.GetSecondAxis().GetLabelFormat().GetFont());
				layout.GetSecondAxis().GetLabelFormat().SetPadding(sample.Width / 2);
				secondPadding = layout.GetSecondAxis().GetLabelFormat().GetPadding();
				for (int index = 0; index < layout.GetSecondAxis().Labels.Count; index++)
				{
					string text = layout.GetSecondAxis().Labels[index].ToString();
					Font font = layout.GetSecondAxis().GetLabelFormat().GetFont();
					int options = layout.GetSecondAxis().GetLabelFormat().GetTextOptions();
					Size size = TextMeasurer.MeasureBlock(layout.GetRenderContext(), text, options, font, labelArea, TextAlignment2.Center, TextAlignment2.Center);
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

			// The larger of the two paddings is added, but only if some label measured nonzero.
			if (margin != Size.Empty)
			{
				if (firstPadding < secondPadding)
				{
					firstPadding = secondPadding;
				}
				margin.Width += firstPadding;
				margin.Height += firstPadding;
			}
			// A negative inflate removes the margin from every side, so width and height each
			// shrink by twice the margin.
			bounds.Inflate(-margin.Width, -margin.Height);
		}
		else
		{
			// Without plot options, label limits are still set, but the bounds are not shrunk.
			if (first.HasAxes() && firstAxisShown)
			{
				layout.GetFirstAxis().MaxLabelWidth = labelArea.Width;
				layout.GetFirstAxis().MaxLabelHeight = labelArea.Height;
			}
			if (second.HasAxes() && secondAxisShown)
			{
				layout.GetSecondAxis().MaxLabelWidth = labelArea.Width;
				layout.GetSecondAxis().MaxLabelHeight = labelArea.Height;
			}
		}

		RoundingHelper.Normalize(ref bounds);
		int minimumSize = 15;
		// This keeps the area at least 15 by 15 even when the margins consumed it.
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
