/*
 * Draws a radial axis into a rectangle and measures the labels that axis needs. DrawRadialSeries
 * draws one spoke per category from the centre, then value labels up the vertical spoke, then
 * major and minor tick marks across every spoke. LayoutSeriesLabel formats and measures each axis
 * value to find the largest label box, pads it along one direction, and stores the result on the
 * node. Both methods read the node's value list `ope`; DrawRadialSeries sorts it in place, while
 * LayoutSeriesLabel takes neighbour differences in whatever order the list already has.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer
{
	internal static void DrawRadialSeries(RenderContext context, ItemList items, LayoutNode node, Rectangle bounds)
	{
		if (MathHelper3.axae(bounds))
		{
			return;
		}
		if (!node.__n19581e27de7ced00ff1ce50b())
		{
			return;
		}
		CellItem firstItem = items.aqqq(0);
		TextStyle style = node.__ne7f6c011776e8db7cd330b54();
		DataPoint2 dataPoint = firstItem.mnd().oni(0);
		bool useDataPointFormat = false;
		if (style.__n4e07408562bedb8b60ce05c1() && dataPoint != null)
		{
			useDataPointFormat = true;
		}

		// The spoke count is the largest child count among the items, and the full circle of 2π is
		// split evenly between the spokes.
		int spokeCount = AxisScaleCalculator.LargestChildCount(items.aqqv());
		double angleStep = 6.283185307179586 / spokeCount;
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		PointF center = new PointF((float)centerX, (float)centerY);
		// The angle starts one step past π/2 because the loop subtracts before drawing. With 4
		// spokes the steps are π/2: the first spoke points up (π/2), then right (0), down (−π/2)
		// and left (−π), so the spokes run clockwise from the top.
		double angle = 1.5707963267948966 + angleStep;
		double radius = bounds.Width / 2;
		for (int spoke = 0; spoke < spokeCount; spoke++)
		{
			angle -= angleStep;
			double spokeX = centerX + radius * Math.Cos(angle);
			// The sine term is subtracted because screen y grows downward.
			double spokeY = centerY - radius * Math.Sin(angle);
			PointF spokeEnd = new PointF((float)spokeX, (float)spokeY);
			LineRenderer.xgo(context, spokeEnd, center, node.oqc());
		}

		node.ope.Sort();
		double maximum = node.oqf();
		double minimum = node.oqg();
		double majorUnit = node.oqh();
		double minorUnit = node.oqi();
		ArrayList values = node.ope;
		if (node.__n19581e27de7ced00ff1ce50b() && node.__n6f4b6612125fb3a0daecd279() != AxisKind2.None)
		{
			for (int index = 0; index < node.ope.Count; index++)
			{
				double value = Convert.ToDouble(values[index]);
				double displayValue = node.__n3fdba35f04dc8c462986c992() ? MathHelper3.axae(value) : value;
				bool isMajor;
				// For index 0 and 1 the value is compared with the next one, and later values with
				// the previous one. A value with no next neighbour counts as major. A value is
				// major only when that spacing equals majorUnit exactly.
				if (index - 1 <= 0)
				{
					isMajor = index + 1 >= values.Count || Math.Abs(MathHelper3.axaf(value, Convert.ToDouble(values[index + 1]))) == majorUnit;
				}
				else
				{
					isMajor = Math.Abs(MathHelper3.axaf(value, Convert.ToDouble(values[index - 1]))) == majorUnit;
				}
				if (!isMajor)
				{
					continue;
				}

				double distance = Math.Abs(value - minimum);
				// The value is mapped linearly onto the radius. For example, with minimum 0,
				// maximum 100, radius 80 and value 50, the label sits 40 pixels from the centre.
				double labelRadius = radius * distance / (maximum - minimum);
				// cos(π/2) is about zero and sin(π/2) is one, so the label point lies straight
				// above the centre on the vertical spoke.
				double labelX = centerX + labelRadius * Math.Cos(1.5707963267948966);
				double labelY = centerY - labelRadius * Math.Sin(1.5707963267948966);
				string text = FormatCellText(node, displayValue);
				Color color = style.__n6b86b273ff34fce19d6b804e();
				color = TextFormatter2.azyl((object)displayValue, style.__nd4735e3a265e16eee03f5971(), color);
				// When the style enables it and the first item has a first data point, that
				// point's number format replaces the default text and colour.
				if (useDataPointFormat)
				{
					text = TextFormatter2.azyl(node.opz().__n02d20bbd7e394ad5999a4ceb(), (object)displayValue, dataPoint.__n4523540f1504cd17100c4835(), dataPoint.__n4ec9599fc203d176a301536c());
					color = TextFormatter2.azyl((object)displayValue, dataPoint.__n4523540f1504cd17100c4835(), color);
				}
				Font font = style.__n19581e27de7ced00ff1ce50b();
				int fontHeight = style.__nef2d127de37b942baad06145();
				Size textSize = TextMeasure.mkd(node.opz().__n5feceb66ffc86f38d952786c(), text, fontHeight, font, new SizeF(bounds.Width, bounds.Height), Alignment4.Center, Alignment4.Center);
				// The label box is moved left by its own width plus a small gap, so its right edge
				// ends just left of the vertical spoke. It is then centred vertically on the
				// value's position.
				labelX = labelX - textSize.Width - node.opz().__nd4735e3a265e16eee03f5971() * 0.011;
				labelY -= textSize.Height / 2;
				Rectangle labelBounds = new Rectangle((int)labelX, (int)labelY, textSize.Width, textSize.Height);
				DrawAlignedText(context, labelBounds, text, fontHeight, font, color, Alignment4.Center, Alignment4.Center);
			}
		}

		// When this node is the one returned by opz().agbg() and agar is set, the tick limits and
		// units are replaced by oos to oov, passed through axad for logarithmic axes. The labels
		// above have already used the oqf to oqi values.
		if (node.opz().agar && object.ReferenceEquals(node, node.opz().agbg()))
		{
			bool logarithmic = node.__n3fdba35f04dc8c462986c992();
			maximum = logarithmic ? MathHelper3.axad(node.oos) : node.oos;
			minimum = logarithmic ? MathHelper3.axad(node.oot) : node.oot;
			majorUnit = logarithmic ? MathHelper3.axad(node.oou) : node.oou;
			minorUnit = logarithmic ? MathHelper3.axad(node.oov) : node.oov;
		}

		if (majorUnit > 0d)
		{
			// Ticks start one unit above the minimum, so no tick is drawn at the centre. A unit of
			// zero or less skips the ticks entirely, which avoids an endless loop.
			for (double tickValue = minimum + majorUnit; tickValue <= maximum; tickValue = MathHelper3.awzz(tickValue, majorUnit))
			{
				double tickRadius = radius * Math.Abs(tickValue - minimum) / (maximum - minimum);
				angle = 1.5707963267948966;
				for (int spoke = 0; spoke < spokeCount; spoke++)
				{
					if (!node.opu().axbj()
						&& node.__n3fdba35f04dc8c462986c992() != EdgeKind.Outside
						&& !node.__n4a44dc15364204a80fe80e90().axbj()
						&& node.__n19581e27de7ced00ff1ce50b())
					{
						// The two end points sit at ±halfAngle from the spoke, at distance sqrt(r²
						// + len²). This puts them len pixels to either side of the spoke point,
						// giving a tick perpendicular to the spoke. For example, r = 30 and len =
						// 4 give halfAngle ≈ 0.133 rad and distance ≈ 30.27.
						double halfAngle = Math.Atan(node.__nef2d127de37b942baad06145() / tickRadius);
						double tickDistance = Math.Sqrt(Math.Pow(tickRadius, 2d) + Math.Pow((double)node.__nef2d127de37b942baad06145(), 2d));
						PointF tickStart = new PointF((float)(centerX + tickDistance * Math.Cos(angle + halfAngle)), (float)(centerY - tickDistance * Math.Sin(angle + halfAngle)));
						PointF tickEnd = new PointF((float)(centerX + tickDistance * Math.Cos(angle - halfAngle)), (float)(centerY - tickDistance * Math.Sin(angle - halfAngle)));
						LineRenderer.xgo(context, tickStart, tickEnd, node.oqc());
					}
					// The angle starts at π/2 and steps by angleStep, matching the directions of
					// the spokes drawn above.
					angle -= angleStep;
				}
			}
		}

		if (minorUnit > 0d)
		{
			for (double tickValue = minimum + minorUnit; tickValue <= maximum; tickValue = MathHelper3.awzz(tickValue, minorUnit))
			{
				double tickRadius = radius * Math.Abs(tickValue - minimum) / (maximum - minimum);
				angle = 1.5707963267948966;
				for (int spoke = 0; spoke < spokeCount; spoke++)
				{
					if (!node.__n4a44dc15364204a80fe80e90().axbj()
						&& node.__n4523540f1504cd17100c4835() != EdgeKind.Outside
						&& node.__n19581e27de7ced00ff1ce50b())
					{
						double halfAngle = Math.Atan(node.oqj() / tickRadius);
						double tickDistance = Math.Sqrt(Math.Pow(tickRadius, 2d) + Math.Pow((double)node.oqj(), 2d));
						PointF tickStart = new PointF((float)(centerX + tickDistance * Math.Cos(angle + halfAngle)), (float)(centerY - tickDistance * Math.Sin(angle + halfAngle)));
						PointF tickEnd = new PointF((float)(centerX + tickDistance * Math.Cos(angle - halfAngle)), (float)(centerY - tickDistance * Math.Sin(angle - halfAngle)));
						LineRenderer.xgo(context, tickStart, tickEnd, node.oqc());
					}
					angle -= angleStep;
				}
			}
		}
	}

	internal static Size LayoutSeriesLabel(RenderContext context, LayoutNode node, CellItem item, bool vertical)
	{
		// A zero size is returned when the node's first flag is off, when the axis kind is None,
		// or when opz().agbf().afyx() holds, so no space is reserved for labels.
		if (!node.__n19581e27de7ced00ff1ce50b())
		{
			return new Size(0, 0);
		}
		if (node.__n6f4b6612125fb3a0daecd279() == AxisKind2.None)
		{
			return new Size(0, 0);
		}
		if (node.opz().agbf().afyx())
		{
			return new Size(0, 0);
		}

		DataPoint2 dataPoint = item.mnd().oni(0);
		CellKind4 kind = item.mnp();
		TextStyle style = node.__ne7f6c011776e8db7cd330b54();
		string numberFormat = dataPoint != null ? dataPoint.__n4523540f1504cd17100c4835() : null;
		bool sourceLinked = dataPoint != null && dataPoint.__n4ec9599fc203d176a301536c();
		bool useDataPointFormat = false;
		if (style.__n4e07408562bedb8b60ce05c1() && dataPoint != null)
		{
			useDataPointFormat = true;
		}

		int width = 0;
		int height = 0;
		ArrayList values = node.ope;
		double scale = node.__n3fdba35f04dc8c462986c992() ? MathHelper3.axad(node.__n8527a891e224136950ff32ca()) : node.__n8527a891e224136950ff32ca();
		double epsilon = 1e-10;
		// Each value is formatted and measured, and only the largest width and the largest height
		// are kept. Values whose neighbour spacing fails the 1e+10 ratio test are skipped and add
		// no size.
		for (int index = 0; index < node.ope.Count; index++)
		{
			double value = Convert.ToDouble(values[index]);
			double labelValue = node.__n3fdba35f04dc8c462986c992() ? MathHelper3.axae(value) : value;
			if (index - 1 <= 0)
			{
				if (index + 1 < values.Count
					&& Math.Abs(MathHelper3.axaf(scale, Math.Abs(MathHelper3.axaf(value, Convert.ToDouble(values[index + 1]))))) / epsilon > 1e+10)
				{
					continue;
				}
			}
			else if (Math.Abs(MathHelper3.axaf(scale, Math.Abs(MathHelper3.axaf(value, Convert.ToDouble(values[index - 1]))))) / scale > 1e+10)
			{
				continue;
			}

			// For separator kinds the value is divided by 100 and the number format is replaced
			// before formatting.
			if (AxisScaleCalculator.IsSeparatorKind(kind))
			{
				labelValue /= 100d;
				numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
			}
			if (!node.__n3fdba35f04dc8c462986c992())
			{
				// On non-logarithmic axes the label is scaled by a power of ten whose exponent is
				// truncated to an integer.
				labelValue = labelValue * Math.Pow(10d, (int)node.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
			}

			string text;
			if (useDataPointFormat)
			{
				text = TextFormatter2.azyl(node.opz().__n02d20bbd7e394ad5999a4ceb(), (object)labelValue, numberFormat, sourceLinked);
			}
			else
			{
				text = FormatCellText(node, labelValue);
			}

			Size textSize = TextMeasure.mkd(node.opz().__n5feceb66ffc86f38d952786c(), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), new SizeF(node.opz().agbf().afxy.Width, node.opz().agbf().afxy.Height), Alignment4.Center, Alignment4.Center);
			if (textSize.Width > width)
			{
				width = textSize.Width;
			}
			if (textSize.Height > height)
			{
				height = textSize.Height;
			}
		}

		// Padding of twice the node's length value, rounded to the nearest pixel, goes on the
		// width for horizontal layout and on the height for vertical layout.
		if (!vertical)
		{
			width += (int)(2 * node.__nef2d127de37b942baad06145() + 0.5);
		}
		else
		{
			height += (int)(2 * node.__nef2d127de37b942baad06145() + 0.5);
		}
		// The measured size is also stored on the node, so later code can read it without
		// measuring again.
		node.ooy = width;
		node.ooz = height;
		return new Size(width, height);
	}
}
