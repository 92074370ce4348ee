/*
 * Pie chart label helpers. One checks a point's rounded percentage label against the rounded
 * labels of every point in its series and moves it by one display step when rounding leaves the
 * total away from 100. The other draws a string in a rectangle, either directly or rotated about
 * the rectangle's centre. FitText reads each point's value and label format in two passes: first
 * to total the magnitudes and find decimal counts, then to compute shares and sum the rounded
 * labels. DrawRotatedText may switch the context's text rendering hint and restores it before
 * returning.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using System.Text;
using Spire.Presentation.Collections;

internal partial struct PieChartRenderer
{
	/// <summary>
	/// Sets the shared MinStep and MaxRatio values once, before the type is first used.
	/// </summary>
	static PieChartRenderer()
	{
		MinStep = 0.05f;
		MaxRatio = 0.6f;
	}

	/// <summary>
	/// Corrects a rounded percentage label so that the labels of all points add up to 100 percent.
	/// </summary>
	/// <param name="series">The series that owns the points.</param>
	/// <param name="text">The formatted percentage of the point.</param>
	/// <param name="index">The index of the point.</param>
	/// <returns>The corrected percentage text.</returns>
	internal static string FitText(ChartSeries3 series, string text, int index)
	{
		double.Parse(text.Split('%')[0]);
		PointCollection points = series.avko();
		ArrayList plainValues = new ArrayList();
		ArrayList preciseValues = new ArrayList();
		double total = 0d;
		double roundedSum = 0d;
		double step = 0d;
		int lowestRemainder = 4;
		int lowestGap = 4;
		int chosen = 0;
		int maxDecimals = 0;
		int minDecimals = 0;
		int indexDecimals = 0;
		double target = 100d;
		ArrayList adjusted = new ArrayList();

		// First pass: total is the sum of absolute point values, so negative values still count as
		// slices. maxDecimals and indexDecimals record the widest label precision and the
		// precision of the requested point.
		for (int i = 0; i < points.Count; i++)
		{
			total += Math.Abs(points.__n5feceb66ffc86f38d952786c(i).__n3fdba35f04dc8c462986c992());
			DataPoint3 point = points.aeog(i);
			ChartElement label = point.amig();
			int decimals;
			// A label where this flag holds counts as zero decimals. Otherwise the count is the
			// length of the fraction part of the format before '%'.
			if (label.__n8527a891e224136950ff32ca())
			{
				decimals = 0;
			}
			else
			{
				string format = label.__n3fdba35f04dc8c462986c992() == "" ? TextLineFormatCollection.b("", 15) : label.__n3fdba35f04dc8c462986c992();
				if (format == TextLineFormatCollection.b("", 15))
					decimals = 0;
				else
					decimals = format.Split('%')[0].Split('.')[1].Length;
			}
			if (decimals > maxDecimals)
				maxDecimals = decimals;
			if (decimals < minDecimals)
				minDecimals = decimals;
			if (index == i)
				indexDecimals = decimals;
		}

		// step is one unit in the last displayed place of the requested point's label. With no
		// decimals it is 1, one whole percent.
		if (indexDecimals != 0)
		{
			StringBuilder stepText = new StringBuilder(TextLineFormatCollection.b("", 15));
			for (int i = 0; i < indexDecimals - 1; i++)
				stepText.Append(TextLineFormatCollection.b("", 15));
			stepText.Append(TextLineFormatCollection.b("", 15));
			step = double.Parse(stepText.ToString());
		}
		else
		{
			step = 1d;
		}

		// Second pass: each share is the point's absolute value over total. When total is zero the
		// share is 0.01, so no division by zero occurs.
		for (int i = 0; i < points.Count; i++)
		{
			DataPoint3 point = points.aeog(i);
			ChartElement label = point.amig();
			double ratio = total == 0d ? 0.01 : Math.Abs(point.__n3fdba35f04dc8c462986c992()) / total;
			string formatted;
			int decimals;
			if (label.__n8527a891e224136950ff32ca())
			{
				formatted = TextFormatter.cud(ratio, TextLineFormatCollection.b("", 15), false);
				decimals = 0;
			}
			else
			{
				string format = label.__n3fdba35f04dc8c462986c992() == "" ? TextLineFormatCollection.b("", 15) : label.__n3fdba35f04dc8c462986c992();
				if (format == TextLineFormatCollection.b("", 15))
					decimals = 0;
				else
					decimals = format.Split('%')[0].Split('.')[1].Length;
				formatted = TextFormatter.cud(ratio, format, label.__ne629fa6598d732768f7c726b());
			}
			// Points shown with more decimals than minDecimals go to preciseValues. The rest go to
			// plainValues, and their rounded percentages are added to roundedSum.
			if (decimals > minDecimals)
			{
				preciseValues.Add(ratio);
			}
			else
			{
				plainValues.Add(ratio);
				roundedSum += double.Parse(formatted.Split('%')[0]);
			}
		}

		// If the rounded labels already sum to 100 within 1e-5, the text is returned unchanged.
		if (!(Math.Abs(roundedSum - target) > Math.Pow(10d, -5d)))
			return text;

		// Each precise share, formatted at maxDecimals, is subtracted from target, so the plain
		// labels are reconciled only against what remains.
		foreach (double value in preciseValues)
		{
			if (maxDecimals > 0)
			{
				StringBuilder format = new StringBuilder(TextLineFormatCollection.b("", 15));
				for (int i = 0; i < maxDecimals; i++)
					format.Append(TextLineFormatCollection.b("", 15));
				format = format.Append(TextLineFormatCollection.b("", 15));
				string formatted = TextFormatter.cud(value, format.ToString(), false);
				target -= double.Parse(formatted.Split('%')[0]);
			}
		}

		// rows keeps the raw shares as strings so their digits can be inspected. If there are no
		// plain values, the precise ones are used instead.
		string[] rows = new string[plainValues.Count];
		for (int i = 0; i < plainValues.Count; i++)
			rows[i] = plainValues[i].ToString();
		if (rows.Length == 0)
		{
			rows = new string[preciseValues.Count];
			for (int i = 0; i < preciseValues.Count; i++)
				rows[i] = preciseValues[i].ToString();
		}

		// count is how many labels must move by one step. For example, roundedSum 101 with step 1
		// gives count 1.
		int count = (int)Math.Round(Math.Abs(roundedSum - target) / step);

		// Total above target: labels are lowered where rounding went up the least, meaning the
		// inspected digit is 5 or more but closest to 5. Ties go first to the smaller next digit,
		// then to the smaller share.
		if (roundedSum - target > 0.5)
		{
			for (int n = 0; n < count; n++)
			{
				for (int j = 0; j < rows.Length; j++)
				{
					// Rows with no '.' are skipped, which includes rows already chosen and
					// overwritten.
					if (rows[j].Split('.').Length <= 1)
						continue;
					char[] digits = rows[j].Split('.')[1].ToCharArray();
					int digit = 0;
					// The digit at position minDecimals + 2 of the fraction is read only when the
					// fraction has more than three digits; otherwise it stays 0. For share 0.12567
					// the fraction is "12567", so with minDecimals 0 the digit is 5. That is the
					// place just after the displayed whole percent of 12.567.
					if (digits.Length > 3)
						digit = int.Parse(digits[minDecimals + 2].ToString());
					if (digit < 5)
						continue;
					if (digit - 5 < lowestRemainder)
					{
						lowestRemainder = digit - 5;
						chosen = j;
					}
					else if (digit - 5 == lowestRemainder)
					{
						char[] chosenDigits = rows[chosen].Split('.')[1].ToCharArray();
						int chosenNext = 0;
						int next = 0;
						if (chosenDigits.Length > 3)
							chosenNext = int.Parse(chosenDigits[minDecimals + 3].ToString());
						if (digits.Length > 3)
							next = int.Parse(digits[minDecimals + 3].ToString());
						if (chosenNext > next)
							chosen = j;
						else if (chosenNext == next && (double)plainValues[chosen] > (double)plainValues[j])
							chosen = j;
					}
				}
				// The chosen row is recorded, then overwritten so it has no '.' and is passed over
				// in later rounds.
				adjusted.Add(chosen);
				rows[chosen] = TextLineFormatCollection.b("", 15);
			}

			bool lowered = false;
			for (int k = 0; k < adjusted.Count; k++)
			{
				if ((int)adjusted[k] == index)
					lowered = true;
			}
			// Only if the requested point was among those chosen is its own percentage reduced by
			// one step. The number is returned followed by the suffix string.
			if (lowered)
			{
				double percent = double.Parse(text.Split('%')[0]);
				return string.Concat(percent - step, TextLineFormatCollection.b("", 15));
			}
			return text;
		}

		// Total below target by more than 0.5: the mirror case raises labels whose inspected digit
		// is below 5 but closest to it. Ties go to the larger next digit, then to the larger
		// share.
		if (!(Math.Abs(roundedSum - target) > 0.5))
			return text;

		for (int n = 0; n < count; n++)
		{
			for (int j = 0; j < rows.Length; j++)
			{
				if (rows[j].Split('.').Length <= 1)
					continue;
				char[] digits = rows[j].Split('.')[1].ToCharArray();
				int digit = 0;
				if (digits.Length > 3)
					digit = int.Parse(digits[minDecimals + 2].ToString());
				if (digit >= 5)
					continue;
				if (5 - digit < lowestGap)
				{
					lowestGap = 5 - digit;
					chosen = j;
				}
				else if (5 - digit == lowestGap)
				{
					char[] chosenDigits = rows[chosen].Split('.')[1].ToCharArray();
					int chosenNext = 0;
					int next = 0;
					if (chosenDigits.Length > 3)
						chosenNext = int.Parse(chosenDigits[minDecimals + 3].ToString());
					if (digits.Length > 3)
						next = int.Parse(digits[minDecimals + 3].ToString());
					if (chosenNext < next)
						chosen = j;
					else if (chosenNext == next && (double)plainValues[chosen] < (double)plainValues[j])
						chosen = j;
				}
			}
			adjusted.Add(chosen);
			rows[chosen] = TextLineFormatCollection.b("", 15);
		}

		bool raised = false;
		for (int k = 0; k < adjusted.Count; k++)
		{
			if ((int)adjusted[k] == index)
				raised = true;
		}
		// The requested point's label is raised by one step only if it was among those chosen.
		if (raised)
		{
			double percent = double.Parse(text.Split('%')[0]);
			return string.Concat(percent + step, TextLineFormatCollection.b("", 15));
		}
		return text;
	}

	/// <summary>
	/// Draws text in a rectangle, rotated by the given angle around the rectangle's centre.
	/// </summary>
	public static void DrawRotatedText(RenderContext2 context, ChartElement element, Rectangle bounds, string text, int angle, Font font, Color color, Alignment horizontalAlignment, Alignment verticalAlignment)
	{
		bool antiAliased = false;
		TextRenderingHint previousHint = context.__ne629fa6598d732768f7c726b();
		// Anti-aliasing is turned on only for outside-end labels when both nested flags hold. The
		// previous hint is saved so it can be put back at the end.
		if (element.amgy().atia().agha().atic().vcy()
			&& element.amgy().atic().vcy()
			&& element.__n2c624232cdd221771294dfbb() == LabelPosition.OutsideEnd)
		{
			antiAliased = true;
			context.__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
		}

		StringFormat format = new StringFormat();
		format.Alignment = TextMeasurer2.aemu(horizontalAlignment);
		format.LineAlignment = TextMeasurer2.aemu(verticalAlignment);
		// Only the angle's magnitude picks the path: 0 draws directly, 90 or -90 swaps width and
		// height, and any other angle measures the text first.
		int absoluteAngle = Math.Abs(angle);

		if (absoluteAngle == 0)
		{
			context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
		}
		else if (absoluteAngle == 90)
		{
			// The origin moves to the rectangle's centre and rotates by -angle, so the box is
			// rebuilt centred on the origin with its sides swapped. For example, a 40x10 box
			// becomes (-5, -20, 10, 40).
			context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
			context.__n5feceb66ffc86f38d952786c((float)(-angle));
			bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
			context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
			context.__n4e07408562bedb8b60ce05c1();
		}
		else
		{
			// For other angles the text is measured without wrapping against a width equal to the
			// rectangle's diagonal, for example 30 for a 24x18 box. It is then drawn in a box of
			// the measured size centred on the rotated origin.
			double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2d) + Math.Pow((double)bounds.Height, 2d));
			format.FormatFlags = StringFormatFlags.NoWrap;
			SizeF size = context.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, format);
			context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
			context.__n5feceb66ffc86f38d952786c((float)(-angle));
			RectangleF textBounds = new RectangleF(-size.Width / 2f, -size.Height / 2f, size.Width, size.Height);
			context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), textBounds, format);
			context.__n4e07408562bedb8b60ce05c1();
		}

		// The saved hint is restored only when it was changed above.
		if (antiAliased)
			context.__n5feceb66ffc86f38d952786c(previousHint);
	}
}
