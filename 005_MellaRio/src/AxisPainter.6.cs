/*
 * Draws an axis with its value labels and tick marks. DrawSeriesLabels first passes the axis
 * line's end points (plotArea.X and plotArea.Right at axisY) to the axis's drawing object and
 * places a layout rectangle beside the label row. It then walks the axis values, maps each onto
 * the plot width, formats and draws its label, and calls DrawConnectors for it. When the axis
 * reports reversed order, the walk runs from last to first and positions are measured back from
 * the maximum. PlaceLabelRow then draws ticks at a fixed pixel step across the same span, on one
 * or both sides of axisY.
 */
using System;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct AxisPainter
{
	internal static void DrawSeriesLabels(RenderContext3 context, AxisRange axis, bool mirrored, float axisY, Rectangle plotArea, CellFormat4 format)
	{
		// Nothing is drawn, not even the axis line, when MathUtil.adhg rejects the plot area.
		if (MathUtil.adhg(plotArea))
		{
			return;
		}

		TokenKind3 numberKind = format.__n4a44dc15364204a80fe80e90();
		TextMetrics metrics = axis.apyi();
		LabelStyle labelStyle = axis.apyn();
		CellStyle cellStyle = format.afib().gzj(0);
		// Without a cell style the format string is empty, and cell formatting is never used,
		// because useCellFormat also needs cellStyle.
		string numberFormat = cellStyle != null ? cellStyle.__n4523540f1504cd17100c4835() : "";
		bool formatFlag = cellStyle != null && cellStyle.__n4ec9599fc203d176a301536c();
		bool useCellFormat = false;
		if (labelStyle.__n4e07408562bedb8b60ce05c1() && cellStyle != null)
		{
			useCellFormat = true;
		}

		axis.apyk().__n5feceb66ffc86f38d952786c((float)plotArea.X, axisY, (float)plotArea.Right, axisY);
		PlotLayout layout = axis.apyc();
		float labelTop = 0f;
		// The padding is twice apyt. It moves the label row off the line it hangs from and is
		// taken back out of each label box's height.
		float padding = 2 * axis.apyt();
		float halfWidth = axis.apxh / 2f;

		// apxo picks where the label row goes: 1 below the plot area, 2 above it, 3 beside the
		// axis line (below it, or above it when mirrored). Any other value leaves labelTop at 0,
		// and 0 also suppresses the label text.
		if (axis.apxo == 1)
		{
			labelTop = plotArea.Bottom;
			labelTop += padding;
			layout.apue().gzw.Y = (int)(labelTop + axis.apxi);
		}
		else if (axis.apxo == 2)
		{
			labelTop = plotArea.Y - axis.apxi;
			// When the labels sit above, the layout rectangle goes above them, so its own height
			// is subtracted from the label top.
			layout.apue().gzw.Y = (int)labelTop - layout.apue().__n5f9c4ab08cac7457e9111a30();
		}
		else if (axis.apxo == 3)
		{
			if (mirrored)
			{
				labelTop = axisY - axis.apxi;
				layout.apue().gzw.Y = (int)labelTop - layout.apue().__n5f9c4ab08cac7457e9111a30();
			}
			else
			{
				labelTop = axisY;
				labelTop += padding;
				layout.apue().gzw.Y = (int)(labelTop + axis.apxi);
			}
		}
		// The layout rectangle is always right-aligned with the plot area.
		layout.apue().gzw.X = plotArea.Right - layout.apue().gzw.Width;

		if (axis.__n73475cb40a568e8da8a045ce())
		{
			for (int index = axis.apxn.Count - 1; index >= 0; index--)
			{
				double value = (double)axis.apxn[index];
				// Values at index 2 and up are checked against the previous value, and index 0 and
				// 1 against the next one. A value is skipped, with no label and no connector, when
				// the absolute adhh result for the pair differs from adhc of the axis value at the
				// pair's decimals figure.
				if (index - 1 > 0)
				{
					double[] previousPair = new double[2];
					previousPair[0] = value;
					previousPair[1] = (double)axis.apxn[index - 1];
					int previousDecimals = MathUtil.adhc(previousPair);
					if (Math.Abs(MathUtil.adhh(value, (double)axis.apxn[index - 1])) != MathUtil.adhc(axis.__n8527a891e224136950ff32ca(), previousDecimals))
					{
						continue;
					}
				}
				else if (index + 1 < axis.apxn.Count)
				{
					double[] nextPair = new double[2];
					nextPair[0] = value;
					nextPair[1] = (double)axis.apxn[index + 1];
					int nextDecimals = MathUtil.adhc(nextPair);
					if (Math.Abs(MathUtil.adhh(value, (double)axis.apxn[index + 1])) != MathUtil.adhc(axis.__n8527a891e224136950ff32ca(), nextDecimals))
					{
						continue;
					}
				}

				// Reversed mapping measures from the maximum. For example, with min 0, max 100, X
				// 10 and width 200, the value 25 lands at 10 + (100 - 25) / 100 * 200 = 160.
				float position = (float)(plotArea.X + (axis.__nb17ef6d19c7a5b1ee83b907c() - value) / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Width);
				if (axis.apxo != 0)
				{
					if (AngleMath.awiz(numberKind))
					{
						// Percent kinds divide by 100. The replacement format is written to the
						// shared numberFormat, so it also holds for every later label.
						value /= 100d;
						numberFormat = RecordTableEnumerator.b("", 15);
					}
					string text;
					Color textColor = labelStyle.__n6b86b273ff34fce19d6b804e();
					// The position is already fixed, so this scaling by a power of ten changes
					// only the displayed text and colour.
					value *= Math.Pow(10d, (double)(int)axis.apyc().__n6b86b273ff34fce19d6b804e());
					if (useCellFormat)
					{
						text = TextFormatter2.wtg(metrics.__n3d914f9348c9cc0ff8a79716(), (object)value, numberFormat, formatFlag);
						textColor = TextFormatter2.wtg((object)value, numberFormat, textColor);
					}
					else
					{
						text = FormatCellText(axis, (object)value);
						textColor = TextFormatter2.wtg((object)value, labelStyle.__nd4735e3a265e16eee03f5971(), textColor);
					}
					// The label box is centred on the value's position: apxh wide and apxi less
					// the padding tall.
					RectangleF labelBounds = new RectangleF(position - halfWidth, labelTop, axis.apxh, axis.apxi - padding);
					DrawRotatedText(context, Rectangle.Round(labelBounds), text, labelStyle.__nef2d127de37b942baad06145(), labelStyle.__n5feceb66ffc86f38d952786c(), textColor, TextAlignment.Center, TextAlignment.Center);
				}
				// Connectors are drawn for every value that passes the check, even when apxo is 0
				// and no text is drawn.
				DrawConnectors(context, axis, mirrored, position, axisY, plotArea);
			}
		}
		else
		{
			for (int index = 0; index < axis.apxn.Count; index++)
			{
				double value = (double)axis.apxn[index];
				if (index - 1 > 0)
				{
					double[] previousPair = new double[2];
					previousPair[0] = value;
					previousPair[1] = (double)axis.apxn[index - 1];
					int previousDecimals = MathUtil.adhc(previousPair);
					if (Math.Abs(MathUtil.adhh(value, (double)axis.apxn[index - 1])) != MathUtil.adhc(axis.__n8527a891e224136950ff32ca(), previousDecimals))
					{
						continue;
					}
				}
				else if (index + 1 < axis.apxn.Count)
				{
					double[] nextPair = new double[2];
					nextPair[0] = value;
					nextPair[1] = (double)axis.apxn[index + 1];
					int nextDecimals = MathUtil.adhc(nextPair);
					if (Math.Abs(MathUtil.adhh(value, (double)axis.apxn[index + 1])) != MathUtil.adhc(axis.__n8527a891e224136950ff32ca(), nextDecimals))
					{
						continue;
					}
				}

				// Forward mapping: with min 0, max 100, X 10 and width 200, the value 25 lands at
				// 10 + 25 / 100 * 200 = 60.
				float position = (float)(plotArea.X + (value - axis.__nf5ca38f748a1d6eaf726b8a4()) / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Width);
				if (axis.apxo != 0)
				{
					if (AngleMath.awiz(numberKind))
					{
						value /= 100d;
						numberFormat = RecordTableEnumerator.b("", 15);
					}
					string text;
					Color textColor = labelStyle.__n6b86b273ff34fce19d6b804e();
					value *= Math.Pow(10d, (double)(int)axis.apyc().__n6b86b273ff34fce19d6b804e());
					if (useCellFormat)
					{
						text = TextFormatter2.wtg(metrics.__n3d914f9348c9cc0ff8a79716(), (object)value, numberFormat, formatFlag);
						textColor = TextFormatter2.wtg((object)value, numberFormat, textColor);
					}
					else
					{
						text = FormatCellText(axis, (object)value);
						textColor = TextFormatter2.wtg((object)value, labelStyle.__nd4735e3a265e16eee03f5971(), textColor);
					}
					RectangleF labelBounds = new RectangleF(position - halfWidth, labelTop, axis.apxh, axis.apxi - padding);
					DrawRotatedText(context, Rectangle.Round(labelBounds), text, labelStyle.__nef2d127de37b942baad06145(), labelStyle.__n5feceb66ffc86f38d952786c(), textColor, TextAlignment.Center, TextAlignment.Center);
				}
				DrawConnectors(context, axis, mirrored, position, axisY, plotArea);
			}
		}

		// Ticks come after all labels. The layout object's final call runs only after the whole
		// row is done.
		PlaceLabelRow(context, axis, mirrored, axisY, (float)plotArea.X, (float)plotArea.Right, plotArea);
		layout.__n5feceb66ffc86f38d952786c();
	}

	private static void PlaceLabelRow(RenderContext3 context, AxisRange axis, bool mirrored, float axisY, float left, float right, Rectangle bounds)
	{
		// With no edge kind, neither ticks nor the loop run. Kinds not listed below leave both
		// flags false, so the loop runs but draws nothing.
		if (axis.__n4523540f1504cd17100c4835() == EdgeKind.None)
		{
			return;
		}

		AxisRange source = ResolveTextSource(axis);
		bool tickAbove = false;
		bool tickBelow = false;
		EdgeKind kind = axis.__n4523540f1504cd17100c4835();
		switch (kind)
		{
			case EdgeKind.Cross:
				tickAbove = true;
				tickBelow = true;
				break;
			case EdgeKind.Outside:
				tickAbove = true;
				if (mirrored)
				{
					tickAbove = false;
					tickBelow = true;
				}
				// A set apxq on the source axis turns the outside ticks to the other side, whether
				// or not the axis is mirrored.
				if (source.apxq)
				{
					if (mirrored)
					{
						tickAbove = true;
						tickBelow = false;
					}
					else
					{
						tickAbove = false;
						tickBelow = true;
					}
				}
				break;
			case EdgeKind.Inside:
				tickBelow = true;
				if (mirrored)
				{
					tickBelow = false;
					tickAbove = true;
				}
				if (source.apxq)
				{
					if (mirrored)
					{
						tickAbove = false;
						tickBelow = true;
					}
					else
					{
						tickAbove = true;
						tickBelow = false;
					}
				}
				break;
		}

		// The step is the axis interval converted to pixels. For example, an interval of 20 on a 0
		// to 100 range over 200 pixels gives 40, which means ticks at left, left + 40, and so on.
		float step = (float)(axis.__n4ec9599fc203d176a301536c() / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()) * (right - left));
		float start;
		// A reversed axis starts its ticks at the right edge and steps left, matching the reversed
		// label positions.
		if (axis.__n73475cb40a568e8da8a045ce())
		{
			start = right;
			step = -step;
		}
		else
		{
			start = left;
		}

		float position = start;
		// The do-while always draws the first tick at the start edge. The loop ends on a zero step
		// or once the position leaves the range from left to right. In System.Drawing coordinates,
		// a tick "above" ends at a smaller y.
		do
		{
			if (tickAbove)
			{
				axis.apyk().__n5feceb66ffc86f38d952786c(position, axisY, position, axisY - axis.apyu());
			}
			if (tickBelow)
			{
				axis.apyk().__n5feceb66ffc86f38d952786c(position, axisY, position, axisY + axis.apyu());
			}
			position += step;
		}
		while (step != 0f && left <= position && position <= right);
	}
}
