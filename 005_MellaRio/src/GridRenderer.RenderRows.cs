/*
 * Lays out axis labels and lines for GridRenderer: RenderRows works along a vertical segment at
 * crossPosition, and RenderGroups works along a horizontal one. RenderRows divides the bounds
 * height into equal steps counted by DateDifference. It places one label and one LayoutRun call
 * per entry of axis.aqmi, then walks AddDateInterval steps from last to draw in-between lines
 * through DrawBorderedRows. RenderGroups maps each numeric entry of aqmi linearly across the
 * bounds width and draws its label and leader line, then finishes with DrawSeriesLabels and
 * shape.aqiy. Both reverse their direction when __n2c624232cdd221771294dfbb is true.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct GridRenderer
{
	private static void RenderRows(RenderContext context, AxisRange axis, bool opposite, float crossPosition, Rectangle bounds)
	{
		ArrayList values = axis.aqmi;
		ChartArea area = axis.aqnd();
		// Hands afxf the axis segment at crossPosition, from the top of bounds to its bottom.
		axis.aqnf().afxf(crossPosition, (float)bounds.Y, crossPosition, (float)bounds.Bottom);
		float labelLeft = 0f;
		float padding = axis.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
		// Labels use alignment 8 by default; only the branches that put labels to the right of the
		// line switch to 7.
		TextAlignment alignment = (TextAlignment)8;
		// aqmj picks where the aqmc-wide label box goes: 1 is left of bounds, 2 is right of
		// bounds, and 3 is beside crossPosition on the side chosen by opposite. Any other value
		// leaves labelLeft at 0.
		if (axis.aqmj == 1)
		{
			labelLeft = bounds.X - axis.aqmc - padding;
		}
		else if (axis.aqmj == 2)
		{
			labelLeft = bounds.Right + padding;
			alignment = (TextAlignment)7;
		}
		else if (axis.aqmj == 3)
		{
			if (opposite)
			{
				labelLeft = crossPosition + padding;
				alignment = (TextAlignment)7;
			}
			else
			{
				labelLeft = crossPosition - padding - axis.aqmc;
			}
		}

		TextStyle2 style = axis.__ne7f6c011776e8db7cd330b54();
		ArrayList labels;
		ArrayList[] levels;
		// A nonzero aqne selects the omk/oml pair of label and level lists; zero selects omi/omm.
		if ((int)axis.aqne() != 0)
		{
			labels = area.akaz().omk();
			levels = area.akaz().oml();
		}
		else
		{
			labels = area.akaz().omi();
			levels = area.akaz().omm();
		}

		// Labels from the list are used when the style flag is set or when levels exist, but in
		// both cases only if the list is not empty.
		bool useLabels = style.__n4e07408562bedb8b60ce05c1() && labels.Count > 0;
		if (levels != null && levels.Length > 0 && labels.Count > 0)
		{
			useLabels = true;
		}

		int count;
		int first = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
		int last = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
		AxisScale scale = axis.__nd4735e3a265e16eee03f5971();
		// With either flag, both endpoints are counted, so a difference of 4 gives 5 rows.
		// Otherwise the plain difference is used, raised to 1 so the division below never has a
		// zero divisor.
		if (area.akau().__n5feceb66ffc86f38d952786c() || area.__ne29c9c180c6279b0b02abd6a())
		{
			count = DateDifference(scale, first, last, axis.aqnd().__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			count = DateDifference(scale, first, last, axis.aqnd().__n7a61b53701befdae0eeeffae());
			if (count == 0)
			{
				count = 1;
			}
		}

		// Pixels per scale unit: a height of 200 with count 5 gives a step of 40.
		double step = (double)bounds.Height / (double)count;
		float position = axis.__n2c624232cdd221771294dfbb() ? bounds.Y : bounds.Y + bounds.Height;

		for (int index = 0; index < values.Count; index++)
		{
			int value = Convert.ToInt32(axis.aqmi[index]);
			// The label is placed by its distance from last, measured in scale units and converted
			// to pixels with step.
			int offset = DateDifference(scale, value, last, axis.aqnd().__n7a61b53701befdae0eeeffae());
			float labelOffset = (float)(step * offset);
			// span is the pixel length of one interval starting at value; it moves position for
			// LayoutRun below.
			float span = (float)(step * DateDifference(scale, AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), value, axis.aqnd().__n7a61b53701befdae0eeeffae()), value, axis.aqnd().__n7a61b53701befdae0eeeffae()));
			// Centres the label in its row; with step 40 this adds 20.
			if (axis.__n5feceb66ffc86f38d952786c() || area.__ne29c9c180c6279b0b02abd6a())
			{
				labelOffset += (float)(step / 2d);
			}

			float labelTop;
			if (axis.__n2c624232cdd221771294dfbb())
			{
				position += span;
				labelTop = bounds.Y + labelOffset;
			}
			else
			{
				position -= span;
				labelTop = bounds.Y + bounds.Height - labelOffset;
			}
			// Raises the box by half its height (aqmd) so its middle lands on the computed
			// position.
			labelTop -= axis.aqmd / 2f;

			// Labels are drawn only when a placement is set, and only on every Nth entry.
			if (axis.aqmj != 0 && index % axis.__n535fa30d7e25dd8a49f15367() == 0)
			{
				string text;
				Color color = style.__n6b86b273ff34fce19d6b804e();
				if (useLabels)
				{
					// Entries beyond the end of the label list fall back to an empty format and
					// false.
					string labelFormat = index < labels.Count ? ((LabelItem)labels[index]).__nd4735e3a265e16eee03f5971() : "";
					bool labelLinked = index < labels.Count ? ((LabelItem)labels[index]).__n6b86b273ff34fce19d6b804e() : false;
					text = TextFormatter2.xfv(area.__n3d914f9348c9cc0ff8a79716(), axis.aqmi[index], labelFormat, labelLinked);
					color = TextFormatter2.xfv(axis.aqmi[index], labelFormat, color);
				}
				else
				{
					text = FormatCellValue(axis, axis.aqmi[index]);
					color = TextFormatter2.xfv(axis.aqmi[index], style.__nd4735e3a265e16eee03f5971(), color);
				}
				RectangleF labelRect = new RectangleF(labelLeft, labelTop, axis.aqmc, axis.aqmd);
				DrawRotatedText(context, Rectangle.Round(labelRect), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, alignment, (TextAlignment)1);
			}

			// LayoutRun runs for every Mth entry whose accumulated position is still within
			// bounds.
			if (index % axis.__nb7a56873cd771f2c446d369b() == 0 && position >= bounds.Y && position <= bounds.Y + bounds.Height)
			{
				LayoutRun(context, axis, opposite, crossPosition, position);
			}
		}

		float linePosition = axis.__n2c624232cdd221771294dfbb() ? bounds.Y : bounds.Y + bounds.Height;
		int previous = last;
		int next = AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), last, axis.aqnd().__n7a61b53701befdae0eeeffae());
		// Steps from last in minor intervals while next tracks the following major one. A step
		// that lands exactly on next counts as major and is skipped. The do-while body runs at
		// least once.
		do
		{
			bool isMinor = true;
			int current = AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), previous, axis.aqnd().__n7a61b53701befdae0eeeffae());
			if (current == next)
			{
				isMinor = false;
				next = AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), next, axis.aqnd().__n7a61b53701befdae0eeeffae());
			}
			// If a minor step passes next, next advances one more major interval, so it can still
			// lag after a large step.
			if (current >= next)
			{
				next = AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), next, axis.aqnd().__n7a61b53701befdae0eeeffae());
			}

			float gap = (float)(step * DateDifference(scale, current, previous, axis.aqnd().__n7a61b53701befdae0eeeffae()));
			// A zero gap would leave linePosition unchanged forever, so the walk stops here.
			if (gap == 0f)
			{
				break;
			}
			if (axis.__n2c624232cdd221771294dfbb())
			{
				linePosition += gap;
			}
			else
			{
				linePosition -= gap;
			}

			if (isMinor && linePosition >= bounds.Y && linePosition <= bounds.Y + bounds.Height)
			{
				DrawBorderedRows(context, axis, opposite, crossPosition, linePosition, bounds);
			}
			previous = current;
		}
		while (linePosition >= bounds.Y && linePosition <= bounds.Y + bounds.Height);
	}

	internal static void RenderGroups(RenderContext context, AxisRange axis, bool opposite, float crossPosition, Rectangle bounds, DataSeries2 series)
	{
		// Nothing is drawn or moved when aduu reports the bounds.
		if (MathHelper.aduu(bounds))
		{
			return;
		}

		axis.aqnf().afxf((float)bounds.X, crossPosition, (float)bounds.Right, crossPosition);
		ChartArea area = axis.aqnd();
		LabelShape2 shape = axis.__n4b227777d4dd1fc61c6f884f();
		float labelTop = 0f;
		float padding = axis.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
		// Puts the label band below (1) or above (2) the bounds, or on the chosen side of
		// crossPosition (3). The shape's hhm.Y is set just beyond that band.
		if (axis.aqmj == 1)
		{
			labelTop = bounds.Bottom + padding;
			shape.aqix().hhm.Y = (int)(labelTop + axis.aqmd);
		}
		else if (axis.aqmj == 2)
		{
			labelTop = bounds.Y - padding - axis.aqmd;
			shape.aqix().hhm.Y = (int)labelTop - shape.aqix().hhm.Height;
		}
		else if (axis.aqmj == 3)
		{
			if (opposite)
			{
				labelTop = crossPosition - padding - axis.aqmd;
				shape.aqix().hhm.Y = (int)labelTop - shape.aqix().hhm.Height;
			}
			else
			{
				labelTop = crossPosition + padding;
				shape.aqix().hhm.Y = (int)(labelTop + axis.aqmd);
			}
		}

		// Right-aligns the shape with bounds.Right.
		shape.aqix().hhm.X = bounds.Right - shape.aqix().hhm.Width;
		TextStyle2 style = axis.__ne7f6c011776e8db7cd330b54();
		// The series' first point supplies the label format and link flag. Without a point these
		// are empty and false, and the style format is used.
		DataPoint2 point = series.afvs().hgz(0);
		string pointFormat = point != null ? point.__n6b51d431df5d7f141cbececc() : "";
		bool pointLinked = point != null && point.__n3fdba35f04dc8c462986c992();
		bool usePointFormat = false;
		if (style.__n4e07408562bedb8b60ce05c1() && point != null)
		{
			usePointFormat = true;
		}

		ArrayList values = axis.aqmi;
		// When the flag is set, the range ends and the interval pass through aqng before mapping.
		double maximum = axis.__n3fdba35f04dc8c462986c992() ? axis.aqng(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
		double minimum = axis.__n3fdba35f04dc8c462986c992() ? axis.aqng(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4();
		double interval = axis.__n3fdba35f04dc8c462986c992() ? axis.aqng(axis.__n8527a891e224136950ff32ca()) : axis.__n8527a891e224136950ff32ca();

		// Without the flag, entries are read in order and mapped left to right; otherwise they are
		// read in reverse and mapped right to left.
		if (!axis.__n2c624232cdd221771294dfbb())
		{
			for (int index = 0; index < values.Count; index++)
			{
				double value = Convert.ToDouble(values[index]);
				double shown = axis.__n3fdba35f04dc8c462986c992() ? axis.aqnh(value) : value;
				// An entry is kept only if its aduv distance to a neighbour equals interval
				// exactly. Indices 0 and 1 compare with the next entry, and later ones with the
				// previous entry.
				if (index - 1 > 0)
				{
					if (Math.Abs(MathHelper.aduv(value, Convert.ToDouble(values[index - 1]))) != interval)
					{
						continue;
					}
				}
				else if (index + 1 < values.Count && Math.Abs(MathHelper.aduv(value, Convert.ToDouble(values[index + 1]))) != interval)
				{
					continue;
				}

				// Linear mapping: X=50, width 400, range 0 to 100 and value 25 give 150.
				float labelCenter = (float)(bounds.X + (value - minimum) / (maximum - minimum) * bounds.Width);
				if (axis.aqmj != 0)
				{
					string text;
					Color color = style.__n6b86b273ff34fce19d6b804e();
					// Without the flag, the value is scaled by 10 to the integer power read from
					// the shape, so 2.5 with a power of 3 becomes 2500.
					shown = axis.__n3fdba35f04dc8c462986c992() ? shown : shown * Math.Pow(10d, (double)(int)axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
					if (usePointFormat)
					{
						text = TextFormatter2.xfv(area.__n3d914f9348c9cc0ff8a79716(), (object)shown, pointFormat, pointLinked);
						color = TextFormatter2.xfv((object)shown, pointFormat, color);
					}
					else
					{
						text = FormatCellValue(axis, (object)shown);
						color = TextFormatter2.xfv((object)shown, style.__nd4735e3a265e16eee03f5971(), color);
					}
					RectangleF labelRect = new RectangleF(labelCenter - axis.aqmc / 2f, labelTop, axis.aqmc, axis.aqmd);
					DrawRotatedText(context, Rectangle.Round(labelRect), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, (TextAlignment)1, (TextAlignment)1);
				}
				// The leader line is drawn even when aqmj is 0 and no label is shown.
				DrawLeaderLine(context, axis, opposite, labelCenter, crossPosition, bounds);
			}
		}
		else
		{
			for (int index = values.Count - 1; index >= 0; index--)
			{
				double value = Convert.ToDouble(values[index]);
				double shown = axis.__n3fdba35f04dc8c462986c992() ? axis.aqnh(value) : value;
				if (index - 1 > 0)
				{
					if (Math.Abs(MathHelper.aduv(value, Convert.ToDouble(values[index - 1]))) != interval)
					{
						continue;
					}
				}
				else if (index + 1 < values.Count && Math.Abs(MathHelper.aduv(value, Convert.ToDouble(values[index + 1]))) != interval)
				{
					continue;
				}

				// Measuring from maximum puts higher values further left: with the same numbers,
				// 25 maps to 350.
				float labelCenter = (float)(bounds.X + (maximum - value) / (maximum - minimum) * bounds.Width);
				if (axis.aqmj != 0)
				{
					string text;
					Color color = style.__n6b86b273ff34fce19d6b804e();
					shown = axis.__n3fdba35f04dc8c462986c992() ? shown : shown * Math.Pow(10d, (double)(int)axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
					if (usePointFormat)
					{
						text = TextFormatter2.xfv(area.__n3d914f9348c9cc0ff8a79716(), (object)shown, pointFormat, pointLinked);
						color = TextFormatter2.xfv((object)shown, pointFormat, color);
					}
					else
					{
						text = FormatCellValue(axis, (object)shown);
						color = TextFormatter2.xfv((object)shown, style.__nd4735e3a265e16eee03f5971(), color);
					}
					RectangleF labelRect = new RectangleF(labelCenter - axis.aqmc / 2f, labelTop, axis.aqmc, axis.aqmd);
					DrawRotatedText(context, Rectangle.Round(labelRect), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, (TextAlignment)1, (TextAlignment)1);
				}
				DrawLeaderLine(context, axis, opposite, labelCenter, crossPosition, bounds);
			}
		}

		// Once every entry is done, DrawSeriesLabels spans the full width and the shape is
		// finalised with aqiy.
		DrawSeriesLabels(context, axis, opposite, crossPosition, (float)bounds.X, (float)bounds.Right, bounds);
		shape.aqiy();
	}
}
