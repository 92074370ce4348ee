/*
 * Traces concentric polygon rings around the centre of a rectangle, and draws axis labels beside a
 * vertical line on a ChartCanvas. LayoutRadialPoints draws one closed ring of A_3 vertices for
 * each major and minor step between an axis minimum and maximum. RenderAxisLabels draws the line
 * at x = A_3 and places a label at the y of each value in the canvas's aqlh list. It also passes
 * each kept y to RenderSpan and the full height to RenderSpanInRange. Both methods return at once
 * when MathHelper.adtv reports true for the rectangle.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelPainter
{
	/// <summary>
	/// Draws major rings through the aqlw() object and minor rings through the
	/// __n4a44dc15364204a80fe80e90() object. If A_3 is zero, step becomes infinite, but the inner
	/// loop never runs, so nothing is drawn.
	/// </summary>
	internal static void LayoutRadialPoints(RenderContext A_0, ChartCanvas A_1, Rectangle A_2, int A_3)
	{
		if (MathHelper.adtv(A_2))
		{
			return;
		}
		// Angular distance between neighbouring vertices; for A_3 = 4, step = π/2, so vertices
		// fall at top, right, bottom and left.
		double step = 2.0 * Math.PI / A_3;
		double centerX = A_2.X + A_2.Width / 2.0;
		double centerY = A_2.Y + A_2.Height / 2.0;
		double halfWidth = A_2.Width / 2;
		// Bounds come from the aqkv..aqky fields only when the plot area's ajzk is set and this
		// canvas is the object its akad() returns; otherwise the aqmi..aqml getters are used
		// below.
		if (A_1.aqmc().ajzk && object.ReferenceEquals(A_1, A_1.aqmc().akad()))
		{
			// When __n3fdba35f04dc8c462986c992() is true, each bound is passed through aqmf before
			// use.
			double maxValue = A_1.__n3fdba35f04dc8c462986c992() ? A_1.aqmf(A_1.aqkv) : A_1.aqkv;
			double minValue = A_1.__n3fdba35f04dc8c462986c992() ? A_1.aqmf(A_1.aqkw) : A_1.aqkw;
			double majorStep = A_1.__n3fdba35f04dc8c462986c992() ? A_1.aqmf(A_1.aqkx) : A_1.aqkx;
			double minorStep = A_1.__n3fdba35f04dc8c462986c992() ? A_1.aqmf(A_1.aqky) : A_1.aqky;
			if (majorStep > 0.0)
			{
				// Rings start one step above the minimum, so no ring is drawn at the centre; when
				// max equals min the loop never runs, which also avoids dividing by zero below.
				// The next value comes from MathHelper.adtr.
				for (double value = minValue + majorStep; value <= maxValue; value = MathHelper.adtr(value, majorStep))
				{
					// Radius grows linearly from the centre; with halfWidth 100, min 0, max 50 and
					// value 25, the radius is 50.
					double radius = halfWidth * Math.Abs(value - minValue) / (maxValue - minValue);
					// The first vertex is at the top; y is subtracted because screen y grows
					// downward, so decreasing the angle walks clockwise.
					double angle = Math.PI / 2.0;
					PointF previous = PointF.Empty;
					for (int index = 0; index < A_3; index++)
					{
						// afwh() is checked before every vertex, so a false result skips single
						// vertices rather than the whole ring.
						if (A_1.aqlw().afwh())
						{
							PointF current = new PointF((float)(centerX + radius * Math.Cos(angle)), (float)(centerY - radius * Math.Sin(angle)));
							if (index == 0)
							{
								// On the first vertex, previous is set to the point one step back,
								// which is the ring's last vertex, so the first segment closes the
								// polygon.
								previous = new PointF((float)(centerX + radius * Math.Cos(angle + step)), (float)(centerY - radius * Math.Sin(angle + step)));
							}
							// Segments no longer than one pixel on both axes are skipped, and
							// previous is not advanced, so short steps add up until the gap
							// exceeds a pixel.
							if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
							{
								A_1.aqlw().afwg(current, previous);
								previous = current;
							}
						}
						angle -= step;
					}
				}
			}
			// Minor rings repeat the major logic with minorStep and the
			// __n4a44dc15364204a80fe80e90() object.
			if (minorStep > 0.0)
			{
				for (double value = minValue + minorStep; value <= maxValue; value = MathHelper.adtr(value, minorStep))
				{
					double radius = halfWidth * Math.Abs(value - minValue) / (maxValue - minValue);
					double angle = Math.PI / 2.0;
					PointF previous = PointF.Empty;
					for (int index = 0; index < A_3; index++)
					{
						if (A_1.__n4a44dc15364204a80fe80e90().afwh())
						{
							PointF current = new PointF((float)(centerX + radius * Math.Cos(angle)), (float)(centerY - radius * Math.Sin(angle)));
							if (index == 0)
							{
								previous = new PointF((float)(centerX + radius * Math.Cos(angle + step)), (float)(centerY - radius * Math.Sin(angle + step)));
							}
							if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
							{
								A_1.__n4a44dc15364204a80fe80e90().afwg(current, previous);
								previous = current;
							}
						}
						angle -= step;
					}
				}
			}
			return;
		}
		// Default bounds, used when the condition above fails; the two loops below match the ones
		// above.
		double axisMax = A_1.aqmi();
		double axisMin = A_1.aqmj();
		double majorUnit = A_1.aqmk();
		double minorUnit = A_1.aqml();
		if (majorUnit > 0.0)
		{
			for (double value = axisMin + majorUnit; value <= axisMax; value = MathHelper.adtr(value, majorUnit))
			{
				double radius = halfWidth * Math.Abs(value - axisMin) / (axisMax - axisMin);
				double angle = Math.PI / 2.0;
				PointF previous = PointF.Empty;
				for (int index = 0; index < A_3; index++)
				{
					if (A_1.aqlw().afwh())
					{
						PointF current = new PointF((float)(centerX + radius * Math.Cos(angle)), (float)(centerY - radius * Math.Sin(angle)));
						if (index == 0)
						{
							previous = new PointF((float)(centerX + radius * Math.Cos(angle + step)), (float)(centerY - radius * Math.Sin(angle + step)));
						}
						if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
						{
							A_1.aqlw().afwg(current, previous);
							previous = current;
						}
					}
					angle -= step;
				}
			}
		}
		if (minorUnit > 0.0)
		{
			for (double value = axisMin + minorUnit; value <= axisMax; value = MathHelper.adtr(value, minorUnit))
			{
				double radius = halfWidth * Math.Abs(value - axisMin) / (axisMax - axisMin);
				double angle = Math.PI / 2.0;
				PointF previous = PointF.Empty;
				for (int index = 0; index < A_3; index++)
				{
					if (A_1.__n4a44dc15364204a80fe80e90().afwh())
					{
						PointF current = new PointF((float)(centerX + radius * Math.Cos(angle)), (float)(centerY - radius * Math.Sin(angle)));
						if (index == 0)
						{
							previous = new PointF((float)(centerX + radius * Math.Cos(angle + step)), (float)(centerY - radius * Math.Sin(angle + step)));
						}
						if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
						{
							A_1.__n4a44dc15364204a80fe80e90().afwg(current, previous);
							previous = current;
						}
					}
					angle -= step;
				}
			}
		}
	}

	/// <summary>
	/// A_5 supplies the axis info and the first cell item, whose format can replace the default
	/// label formatting.
	/// </summary>
	internal static void RenderAxisLabels(RenderContext A_0, ChartCanvas A_1, bool A_2, float A_3, Rectangle A_4, ChartSeries A_5)
	{
		if (MathHelper.adtv(A_4))
		{
			return;
		}
		PlotArea2 plotArea = A_1.aqmc();
		AxisInfo axisInfo = A_5.afvf();
		ChartLabelStyle labelStyle = A_1.__ne7f6c011776e8db7cd330b54();
		CellItem cellItem = A_5.afut().hgd(0);
		// Without a cell item the format is the empty string and flag is false.
		string format = cellItem != null ? cellItem.__n4523540f1504cd17100c4835() : "";
		bool flag = cellItem != null && cellItem.__n4ec9599fc203d176a301536c();
		bool useCellFormat = false;
		if (labelStyle.__n4e07408562bedb8b60ce05c1() && cellItem != null)
		{
			useCellFormat = true;
		}
		// The vertical line spans the rectangle's full height at x = A_3.
		A_1.aqme().afwg(A_3, (float)A_4.Y, A_3, (float)A_4.Bottom);
		ColumnBounds bounds = A_1.__n4b227777d4dd1fc61c6f884f();
		Alignment alignment = Alignment.Right;
		float left = 0f;
		float gap = 2 * A_1.aqmf();
		float halfHeight = A_1.aqlc / 2f;
		// aqli selects placement. Case 1 puts right-aligned labels left of A_3. Case 2 puts
		// left-aligned labels right of A_4. Case 3 picks either side from A_2. Any other value
		// leaves left at 0, and the label text is skipped below.
		if (A_1.aqli == 1)
		{
			left = A_3 - A_1.aqlb;
			bounds.aqhw().hgq.X = (int)left - bounds.aqhw().hgq.Width;
		}
		else if (A_1.aqli == 2)
		{
			alignment = Alignment.Left;
			left = A_4.Right;
			left += gap;
			bounds.aqhw().hgq.X = (int)(left + A_1.aqlb);
		}
		else if (A_1.aqli == 3)
		{
			if (A_2)
			{
				alignment = Alignment.Left;
				left = A_3;
				left += gap;
				bounds.aqhw().hgq.X = (int)(left + A_1.aqlb);
			}
			else
			{
				left = A_3 - A_1.aqlb;
				bounds.aqhw().hgq.X = (int)left - bounds.aqhw().hgq.Width;
			}
		}
		bounds.aqhw().hgq.Y = A_4.Y;
		// maxValue and minValue are only used by the descending branch; the ascending branch reads
		// the raw getters.
		ArrayList values = A_1.aqlh;
		double maxValue = A_1.__n3fdba35f04dc8c462986c992() ? A_1.aqmf(A_1.__nb17ef6d19c7a5b1ee83b907c()) : A_1.__nb17ef6d19c7a5b1ee83b907c();
		double minValue = A_1.__n3fdba35f04dc8c462986c992() ? A_1.aqmf(A_1.__nf5ca38f748a1d6eaf726b8a4()) : A_1.__nf5ca38f748a1d6eaf726b8a4();
		double majorUnit = A_1.__n3fdba35f04dc8c462986c992() ? A_1.aqmf(A_1.__n8527a891e224136950ff32ca()) : A_1.__n8527a891e224136950ff32ca();
		double tolerance = 1E-10;
		// When the style reports 1000, __n6b86b273ff34fce19d6b804e(0) is called once before any
		// label is drawn; that getter's result is passed to every DrawRotatedText call.
		if (labelStyle.__nef2d127de37b942baad06145() == 1000)
		{
			labelStyle.__n6b86b273ff34fce19d6b804e(0);
		}
		// When true, values run in list order and the minimum maps to the top edge; otherwise they
		// run backwards and the maximum maps to the top.
		if (A_1.__n2c624232cdd221771294dfbb())
		{
			for (int index = 0; index < values.Count; index++)
			{
				double value = Convert.ToDouble(values[index]);
				double labelValue = A_1.__n3fdba35f04dc8c462986c992() ? A_1.aqmg(value) : value;
				bool skip;
				// Indexes 0 and 1 are checked against the next value, later ones against the
				// previous. A value is skipped, with its span, when the adtw result divided by
				// majorUnit exceeds 1e-10; a one-element list is never skipped.
				if (index - 1 <= 0)
				{
					skip = index + 1 < values.Count && Math.Abs(MathHelper.adtw(majorUnit, Math.Abs(MathHelper.adtw(value, Convert.ToDouble(values[index + 1]))))) / majorUnit > tolerance;
				}
				else
				{
					skip = Math.Abs(MathHelper.adtw(majorUnit, Math.Abs(MathHelper.adtw(value, Convert.ToDouble(values[index - 1]))))) / majorUnit > tolerance;
				}
				if (skip)
				{
					continue;
				}
				// With Y 0, Height 200, min 0 and max 100, a value of 25 lands at y = 50.
				float y = (float)(A_4.Y + (value - A_1.__nf5ca38f748a1d6eaf726b8a4()) / (A_1.__nb17ef6d19c7a5b1ee83b907c() - A_1.__nf5ca38f748a1d6eaf726b8a4()) * A_4.Height);
				// Labels are drawn only when aqli is non-zero, but RenderSpan still runs for every
				// kept value.
				if (A_1.aqli != 0)
				{
					if (AngleMath.awxd(axisInfo))
					{
						labelValue /= 100.0;
						// format is a method-level variable, so once replaced here it stays
						// replaced for all later labels.
						format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
					}
					if (!A_1.__n3fdba35f04dc8c462986c992())
					{
						// Scales by 10 raised to the integer part of
						// __n6b86b273ff34fce19d6b804e(); with 3, a value of 2 becomes 2000.
						labelValue *= Math.Pow(10.0, (int)A_1.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
					}
					Color textColor = labelStyle.Color();
					string text;
					// Colour starts from the style; TextFormatter.xey may change it using the cell
					// format or the style's Label() format.
					if (useCellFormat)
					{
						text = TextFormatter.xey(plotArea.__n3d914f9348c9cc0ff8a79716(), (object)labelValue, format, flag);
						textColor = TextFormatter.xey((object)labelValue, format, textColor);
					}
					else
					{
						text = FormatLabel(A_1, (object)labelValue);
						textColor = TextFormatter.xey((object)labelValue, labelStyle.Label(), textColor);
					}
					// The box starts at left, is centred on y using half of aqlc, and is aqlb
					// minus the gap wide.
					RectangleF textBounds = new RectangleF(left, y - halfHeight, A_1.aqlb - gap, A_1.aqlc);
					DrawRotatedText(A_0, Rectangle.Round(textBounds), text, labelStyle.__nef2d127de37b942baad06145(), labelStyle.Font(), textColor, alignment, Alignment.Center);
				}
				RenderSpan(A_0, A_1, A_2, A_3, y);
			}
		}
		else
		{
			for (int index = values.Count - 1; index >= 0; index--)
			{
				double value = Convert.ToDouble(values[index]);
				double labelValue = A_1.__n3fdba35f04dc8c462986c992() ? A_1.aqmg(value) : value;
				bool skip;
				if (index - 1 <= 0)
				{
					skip = index + 1 < values.Count && Math.Abs(MathHelper.adtw(majorUnit, Math.Abs(MathHelper.adtw(value, Convert.ToDouble(values[index + 1]))))) / majorUnit > tolerance;
				}
				else
				{
					skip = Math.Abs(MathHelper.adtw(majorUnit, Math.Abs(MathHelper.adtw(value, Convert.ToDouble(values[index - 1]))))) / majorUnit > tolerance;
				}
				if (skip)
				{
					continue;
				}
				// With Y 0, Height 200, min 0 and max 100, a value of 25 lands at y = 150.
				float y = (float)(A_4.Y + (maxValue - value) / (maxValue - minValue) * A_4.Height);
				if (A_1.aqli != 0)
				{
					if (AngleMath.awxd(axisInfo))
					{
						labelValue /= 100.0;
						format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
					}
					if (!A_1.__n3fdba35f04dc8c462986c992())
					{
						labelValue *= Math.Pow(10.0, (int)A_1.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
					}
					Color textColor = labelStyle.Color();
					string text;
					if (useCellFormat)
					{
						text = TextFormatter.xey(plotArea.__n3d914f9348c9cc0ff8a79716(), (object)labelValue, format, flag);
						textColor = TextFormatter.xey((object)labelValue, format, textColor);
					}
					else
					{
						text = FormatLabel(A_1, (object)labelValue);
						textColor = TextFormatter.xey((object)labelValue, labelStyle.Label(), textColor);
					}
					RectangleF textBounds = new RectangleF(left, y - halfHeight, A_1.aqlb - gap, A_1.aqlc);
					DrawRotatedText(A_0, Rectangle.Round(textBounds), text, labelStyle.__nef2d127de37b942baad06145(), labelStyle.Font(), textColor, alignment, Alignment.Center);
				}
				RenderSpan(A_0, A_1, A_2, A_3, y);
			}
		}
		// After the per-value spans, one span covers the whole height of A_4.
		RenderSpanInRange(A_0, A_1, A_2, A_3, (float)A_4.Y, (float)A_4.Bottom);
		// Called last, after the X and Y of bounds.aqhw().hgq were set at the start.
		bounds.aqhx();
	}
}
