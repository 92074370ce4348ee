/*
 * Draws a horizontal chart axis: the axis line, its text labels and the tick and grid lines at
 * each label position. DrawSeries handles integer, date-like values, turning them into unit counts
 * with CalculateDateDifference and AddDateUnits, then makes a second stepping pass for border
 * lines. DrawDataLabels2 maps double values linearly between the axis maximum and minimum, moves a
 * plot-area element next to the labels and ends with PaintTrack and Painter.kbb. Both take the
 * label side from axis.opd and, when axis.__n2c624232cdd221771294dfbb() is true, lay positions out
 * leftward from the right edge.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct DashPainter
{
	/// <summary>
	/// Each value in axis.opc is parsed as an int and placed at unitWidth times its unit distance
	/// from the axis minimum; axisLine is the y of the axis line, and labelsAbove matters only when
	/// opd is 3.
	/// </summary>
	private static void DrawSeries(RenderContext context, ValueAxis axis, bool labelsAbove, float axisLine, Rectangle bounds)
	{
		ArrayList values = axis.opc;
		ChartModel chart = axis.opx();
		StrokeDrawer.DrawLineSegment(context, bounds.X, axisLine, bounds.Right, axisLine, axis.oqa());
		float labelTop = 0f;
		// The base gap comes from the style; the extra amount is added only when labels are drawn,
		// which is when opd is nonzero.
		float offset = axis.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
		if (axis.opd != 0)
			offset += axis.__nef2d127de37b942baad06145();
		float textTop = 0f;
		// opd 1 puts labels below bounds and opd 2 puts them above, shifted up by the label height
		// ooy so their bottom sits at the gap; opd 3 puts them beside axisLine on the side given
		// by labelsAbove; opd 0 leaves both tops at zero and no labels are drawn.
		if (axis.opd == 1)
		{
			labelTop = bounds.Bottom + offset;
			textTop = bounds.Bottom + offset;
		}
		else if (axis.opd == 2)
		{
			labelTop = bounds.Y - offset - axis.ooy;
			textTop = bounds.Y - offset;
		}
		else if (axis.opd == 3)
		{
			if (labelsAbove)
			{
				labelTop = axisLine - offset - axis.ooy;
				textTop = axisLine - offset;
			}
			else
			{
				labelTop = axisLine + offset;
				textTop = axisLine + offset;
			}
		}

		CellStyle5 style = axis.__ne7f6c011776e8db7cd330b54();
		ArrayList labelItems;
		ArrayList[] labelGroups;
		bool useCustomLabels;
		// opy picks which pair of label lists and which custom-label flag are read from
		// chart.agbb().
		if ((int)axis.opy() != 0)
		{
			labelItems = chart.agbb().aqqk();
			labelGroups = chart.agbb().aqql();
			useCustomLabels = chart.agbb().aqqe;
		}
		else
		{
			labelItems = chart.agbb().aqqi();
			labelGroups = chart.agbb().aqqm();
			useCustomLabels = chart.agbb().aqqd;
		}
		// Label items count only when at least one exists and either the style flag is set or the
		// group array is non-empty.
		bool hasLabelItems = false;
		if (style.__n4e07408562bedb8b60ce05c1() && labelItems.Count > 0)
			hasLabelItems = true;
		if (labelGroups != null && labelGroups.Length > 0 && labelItems.Count > 0)
			hasLabelItems = true;

		int unitCount;
		int maxValue = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
		int minValue = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
		AxisScale scale = axis.__n86e50149658661312a9e0b35();
		// In this branch the count is inclusive, so each value gets its own slot: min 0 and max 4
		// give 5 slots; the other branch raises a zero count to 1 so the division below never
		// divides by zero.
		if (chart.agaw().__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
		{
			unitCount = CalculateDateDifference(scale, maxValue, minValue, axis.opx().__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			unitCount = CalculateDateDifference(scale, maxValue, minValue, axis.opx().__n7a61b53701befdae0eeeffae());
			if (unitCount == 0)
				unitCount = 1;
		}

		double unitWidth = (double)bounds.Width / unitCount;
		// tickPosition starts at the edge and moves by one major step after each value, so ticks
		// fall at interval boundaries rather than at label centres.
		float tickPosition = axis.__n2c624232cdd221771294dfbb() ? bounds.X + bounds.Width : bounds.X;
		SizeF labelSize = new SizeF(axis.oow, axis.ooy);
		for (int index = 0; index < values.Count; index++)
		{
			int value = int.Parse(values[index].ToString());
			// Example: with unitWidth 20 and a value 3 units past the minimum, labelOffset is 60;
			// the half-unit shift below makes it 70, the middle of the fourth slot.
			float labelOffset = (float)(unitWidth * CalculateDateDifference(scale, value, minValue, axis.opx().__n7a61b53701befdae0eeeffae()));
			float step = (float)(unitWidth * CalculateDateDifference(scale, AddDateUnits(axis.__n86e50149658661312a9e0b35(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), value, axis.opx().__n7a61b53701befdae0eeeffae()), value, axis.opx().__n7a61b53701befdae0eeeffae()));
			if (axis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
				labelOffset += (float)(unitWidth / 2d);

			float labelCenter;
			if (axis.__n2c624232cdd221771294dfbb())
			{
				labelCenter = bounds.X + bounds.Width - labelOffset;
				tickPosition -= step;
			}
			else
			{
				labelCenter = bounds.X + labelOffset;
				tickPosition += step;
			}

			// Only every Nth value is labelled; N is used as a modulus and must be nonzero.
			if (axis.opd != 0 && index % axis.__n535fa30d7e25dd8a49f15367() == 0)
			{
				string text = "";
				Color color = style.__n6b86b273ff34fce19d6b804e();
				if (hasLabelItems && useCustomLabels)
				{
					text = FormatCellValue(axis, values[index]);
					color = TextFormatter.azyd(values[index], style.__nd4735e3a265e16eee03f5971(), color);
					// The first label item whose converted key equals the value replaces the text
					// and colour with its own format; with no match, the default formatting stays.
					foreach (LabelItem2 item in labelItems)
					{
						if (LayoutEngine2.ConvertToInt(item.__n5feceb66ffc86f38d952786c(), chart.__n7a61b53701befdae0eeeffae()) != Convert.ToInt32(values[index]))
							continue;
						string format = item.__nd4735e3a265e16eee03f5971();
						bool sourceLinked = item.__n6b86b273ff34fce19d6b804e();
						text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), values[index], format, sourceLinked);
						color = TextFormatter.azyd(values[index], format, color);
						break;
					}
				}
				else
				{
					text = FormatCellValue(axis, values[index]);
					color = TextFormatter.azyd(values[index], style.__nd4735e3a265e16eee03f5971(), color);
				}

				// Label height is capped at ooy but shrinks to the measured text height when the
				// text is shorter.
				float textHeight = axis.ooy;
				Size measured = TextMeasurer.mkb(context, text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), labelSize, TextAlignment.Center, TextAlignment.Center);
				if (measured.Height < axis.ooy)
					textHeight = measured.Height;
				RectangleF labelBounds = new RectangleF(labelCenter - axis.oow / 2f, labelTop, axis.oow, textHeight);
				int rotation = style.__nef2d127de37b942baad06145();
				// Angles of 0 and ±90 degrees are drawn in the rounded label box; any other angle
				// goes to DrawClippedText, anchored at the label centre and textTop.
				if (rotation == 0 || rotation == 90 || rotation == -90)
					DrawRotatedText(context, Rectangle.Round(labelBounds), text, rotation, style.__n19581e27de7ced00ff1ce50b(), color, TextAlignment.Center, TextAlignment.Center);
				else
					DrawClippedText(context, text, new PointF(labelCenter, textTop), new SizeF(axis.oow, textHeight), rotation, style.__n19581e27de7ced00ff1ce50b(), color, axis.opq());
			}

			// Tick and grid lines are drawn for every Nth value, and only while tickPosition lies
			// inside the horizontal span of bounds.
			if (index % axis.__nb7a56873cd771f2c446d369b() == 0 && tickPosition >= bounds.X && tickPosition <= bounds.X + bounds.Width)
				DrawGridLines(context, axis, labelsAbove, tickPosition, axisLine, bounds);
		}

		// The second pass steps from minValue by the interval from __n9400f1b21cb527d7fa3d3eab and
		// __n4ec9599fc203d176a301536c, while next tracks the following major boundary.
		float linePosition = axis.__n2c624232cdd221771294dfbb() ? bounds.X + bounds.Width : bounds.X;
		int previous = minValue;
		int next = AddDateUnits(axis.__n86e50149658661312a9e0b35(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), minValue, axis.opx().__n7a61b53701befdae0eeeffae());
		do
		{
			bool drawLine = true;
			int current = AddDateUnits(axis.__n86e50149658661312a9e0b35(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), previous, axis.opx().__n7a61b53701befdae0eeeffae());
			// A step that lands exactly on next draws no line, and next moves on by one major
			// step.
			if (current == next)
			{
				drawLine = false;
				next = AddDateUnits(axis.__n86e50149658661312a9e0b35(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), next, axis.opx().__n7a61b53701befdae0eeeffae());
			}
			// When a step overshoots next, next moves on by only one major step.
			if (current >= next)
				next = AddDateUnits(axis.__n86e50149658661312a9e0b35(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), next, axis.opx().__n7a61b53701befdae0eeeffae());

			float distance = (float)(unitWidth * CalculateDateDifference(scale, current, previous, axis.opx().__n7a61b53701befdae0eeeffae()));
			// A zero distance would leave linePosition unchanged, so the do-while loop could never
			// leave bounds; stopping here ends it.
			if (distance == 0f)
				break;
			if (axis.__n2c624232cdd221771294dfbb())
				linePosition -= distance;
			else
				linePosition += distance;

			if (drawLine && linePosition >= bounds.X && linePosition <= bounds.X + bounds.Width)
				DrawBorderLines(context, axis, labelsAbove, linePosition, axisLine, bounds);
			previous = current;
		}
		while (linePosition >= bounds.X && linePosition <= bounds.X + bounds.Width);
	}

	/// <summary>
	/// A linear value axis: each double in axis.opc is placed proportionally between minimum and
	/// maximum, and the method returns at once when MathUtil.awzw reports the bounds unusable.
	/// </summary>
	internal static void DrawDataLabels2(RenderContext context, ValueAxis axis, bool labelsAbove, float axisLine, Rectangle bounds, DataSeries series)
	{
		if (MathUtil.awzw(bounds))
			return;

		ElementKind2 kind = series.mnn();
		CellStyle5 style = axis.__ne7f6c011776e8db7cd330b54();
		// The first data point's number format and source-linked flag are used for labels only
		// when the style flag is set and that point exists.
		DataPoint3 point = series.mnb().ong(0);
		string numberFormat = point != null ? point.__n4523540f1504cd17100c4835() : "";
		bool sourceLinked = point != null && point.__n4ec9599fc203d176a301536c();
		bool usePointFormat = false;
		if (style.__n4e07408562bedb8b60ce05c1() && point != null)
			usePointFormat = true;

		StrokeDrawer.DrawLineSegment(context, bounds.X, axisLine, bounds.Right, axisLine, axis.oqa());
		PlotArea2 plotArea = axis.__n4b227777d4dd1fc61c6f884f();
		float labelTop = 0f;
		float padding = 2 * axis.__nef2d127de37b942baad06145();
		float halfWidth = axis.oow / 2f;
		// Label tops follow opd as in DrawSeries, but oox is the label height and the padding is
		// twice the style gap; each case also places the plot-area element afxv just below or
		// above the labels.
		if (axis.opd == 1)
		{
			labelTop = bounds.Bottom;
			labelTop += padding;
			plotArea.atwc().afxv.Y = (int)(labelTop + axis.oox);
		}
		else if (axis.opd == 2)
		{
			labelTop = bounds.Y - axis.oox;
			plotArea.atwc().afxv.Y = (int)labelTop - plotArea.atwc().__n535fa30d7e25dd8a49f15367();
		}
		else if (axis.opd == 3)
		{
			if (labelsAbove)
			{
				labelTop = axisLine - axis.oox;
				plotArea.atwc().afxv.Y = (int)labelTop - plotArea.atwc().__n535fa30d7e25dd8a49f15367();
			}
			else
			{
				labelTop = axisLine;
				labelTop += padding;
				plotArea.atwc().afxv.Y = (int)(labelTop + axis.oox);
			}
		}
		// afxv is right-aligned with bounds whatever the label side.
		plotArea.atwc().afxv.X = bounds.Right - plotArea.atwc().afxv.Width;

		ArrayList values = axis.opc;
		axis.oqd();
		axis.oqe();
		double span = axis.oqf();
		axis.oqg();
		// The label-skip test compares a ratio to span against this relative tolerance.
		double tolerance = 1e-10;

		// Example with min 0, max 100 and width 200: value 25 lands at bounds.X + 150 in this
		// branch and at bounds.X + 50 in the other, so the maximum sits at the left edge here.
		if (axis.__n2c624232cdd221771294dfbb())
		{
			for (int index = axis.opc.Count - 1; index >= 0; index--)
			{
				double value = (double)axis.opc[index];
				bool skipLabel;
				if (index - 1 > 0)
					skipLabel = Math.Abs(MathUtil.awzx(span, Math.Abs(MathUtil.awzx(value, Convert.ToDouble(values[index - 1]))))) / span > tolerance;
				else
					skipLabel = index + 1 < values.Count && Math.Abs(MathUtil.awzx(span, Math.Abs(MathUtil.awzx(value, Convert.ToDouble(values[index + 1]))))) / span > tolerance;
				if (skipLabel)
					continue;

				float position = (float)(bounds.X + (axis.__nb17ef6d19c7a5b1ee83b907c() - value) / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width);
				if (axis.opd != 0)
				{
					if (LayoutEngine2.IsDelimiter(kind))
					{
						// For kinds that pass IsDelimiter, the value is divided by 100 and the
						// number format is replaced before formatting.
						value /= 100d;
						numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
					}
					string text = "";
					Color color = style.__n6b86b273ff34fce19d6b804e();
					// The value is scaled by ten to the power read from the plot area before it is
					// formatted.
					value *= Math.Pow(10d, (int)axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
					if (usePointFormat)
					{
						text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), (object)value, numberFormat, sourceLinked);
						color = TextFormatter.azyd((object)value, numberFormat, color);
					}
					else
					{
						text = FormatCellValue(axis, value);
						color = TextFormatter.azyd((object)value, style.__nd4735e3a265e16eee03f5971(), color);
					}
					// The box is oox tall minus the padding already added to labelTop.
					RectangleF labelBounds = new RectangleF(position - halfWidth, labelTop, axis.oow, axis.oox - padding);
					DrawRotatedText(context, Rectangle.Round(labelBounds), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, TextAlignment.Center, TextAlignment.Center);
				}
				// A grid line is drawn for each value that is not skipped, whether or not labels
				// are shown.
				DrawGridLines(context, axis, labelsAbove, position, axisLine, bounds);
			}
		}
		else
		{
			// Same steps as above, in ascending order with positions measured from the minimum.
			for (int index = 0; index < axis.opc.Count; index++)
			{
				double value = (double)axis.opc[index];
				bool skipLabel;
				if (index - 1 > 0)
					skipLabel = Math.Abs(MathUtil.awzx(span, Math.Abs(MathUtil.awzx(value, Convert.ToDouble(values[index - 1]))))) / span > tolerance;
				else
					skipLabel = index + 1 < values.Count && Math.Abs(MathUtil.awzx(span, Math.Abs(MathUtil.awzx(value, Convert.ToDouble(values[index + 1]))))) / span > tolerance;
				if (skipLabel)
					continue;

				float position = (float)(bounds.X + (value - axis.__nf5ca38f748a1d6eaf726b8a4()) / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width);
				if (axis.opd != 0)
				{
					if (LayoutEngine2.IsDelimiter(kind))
					{
						value /= 100d;
						numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
					}
					string text = "";
					Color color = style.__n6b86b273ff34fce19d6b804e();
					value *= Math.Pow(10d, (int)axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
					if (usePointFormat)
					{
						text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), (object)value, numberFormat, sourceLinked);
						color = TextFormatter.azyd((object)value, numberFormat, color);
					}
					else
					{
						text = FormatCellValue(axis, value);
						color = TextFormatter.azyd((object)value, style.__nd4735e3a265e16eee03f5971(), color);
					}
					RectangleF labelBounds = new RectangleF(position - halfWidth, labelTop, axis.oow, axis.oox - padding);
					DrawRotatedText(context, Rectangle.Round(labelBounds), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, TextAlignment.Center, TextAlignment.Center);
				}
				DrawGridLines(context, axis, labelsAbove, position, axisLine, bounds);
			}
		}

		// After all labels, the track is painted across the full width, then Painter.kbb gets the
		// plot area whose afxv was placed above.
		PaintTrack(context, axis, labelsAbove, axisLine, bounds.X, bounds.Right, bounds);
		Painter.kbb(axis.opx(), plotArea);
	}
}
