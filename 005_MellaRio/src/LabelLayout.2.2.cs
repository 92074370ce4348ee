/*
 * Draws axis decorations for a chart. PlaceRadialPoints traces one closed polygon per major and
 * per minor unit value inside a rectangle, with A_3 vertices each. DrawDataLabels draws a vertical
 * axis line at x = A_3. It then walks the axis values in A_1.odt, giving each one a Y position, an
 * optional formatted label beside the plot and a DrawBorderedLine call. Afterwards it sizes the
 * axis frame to the plot rectangle and passes that frame to ChartLegend.jql.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
	internal static void PlaceRadialPoints(RenderContext3 A_0, AxisScale A_1, System.Drawing.Rectangle A_2, int A_3)
	{
		if (MathUtil2.awkn(A_2))
		{
			return;
		}
		// The angle step is a full circle split into A_3 vertices; for example, A_3 = 5 gives 72
		// degrees per vertex.
		double step = 6.2831853071795862 / (double)A_3;
		double centerX = (double)A_2.X + (double)A_2.Width / 2.0;
		double centerY = (double)A_2.Y + (double)A_2.Height / 2.0;
		// Integer division here, so a width of 101 gives a radius of 50.
		double radius = (double)(A_2.Width / 2);
		double maximum;
		double minimum;
		double majorUnit;
		double minorUnit;
		// The range comes from the odh..odk fields, each passed through MathUtil2.awkm when the
		// flag is set, or otherwise from the oew..oez accessors.
		if (A_1.oen().afmv && object.ReferenceEquals(A_1, A_1.oen().afnj()))
		{
			maximum = A_1.__ne7f6c011776e8db7cd330b54() ? MathUtil2.awkm(A_1.odh) : A_1.odh;
			minimum = A_1.__ne7f6c011776e8db7cd330b54() ? MathUtil2.awkm(A_1.odi) : A_1.odi;
			majorUnit = A_1.__ne7f6c011776e8db7cd330b54() ? MathUtil2.awkm(A_1.odj) : A_1.odj;
			minorUnit = A_1.__ne7f6c011776e8db7cd330b54() ? MathUtil2.awkm(A_1.odk) : A_1.odk;
		}
		else
		{
			maximum = A_1.oew();
			minimum = A_1.oex();
			majorUnit = A_1.oey();
			minorUnit = A_1.oez();
		}
		if (majorUnit > 0.0)
		{
			for (double value = minimum + majorUnit; value <= maximum; value = MathUtil2.ScaleByExponent(value, majorUnit))
			{
				// Ring radius scales linearly with the value's distance from minimum; for example,
				// radius 100 with a range of 0..50 puts value 10 at 20.
				double ringRadius = radius * System.Math.Abs(value - minimum) / (maximum - minimum);
				// Starting at a quarter turn puts the first vertex straight above the centre,
				// because screen Y is subtracted.
				double angle = 1.5707963267948966;
				System.Drawing.PointF previous = System.Drawing.PointF.Empty;
				for (int i = 0; i < A_3; i++)
				{
					if (A_1.oer().awls())
					{
						System.Drawing.PointF point = new System.Drawing.PointF((float)(centerX + ringRadius * System.Math.Cos(angle)), (float)(centerY - ringRadius * System.Math.Sin(angle)));
						if (i == 0)
						{
							// Seeding previous with the vertex at angle + step, which is the last
							// vertex of the walk, makes the first segment close the polygon.
							previous = new System.Drawing.PointF((float)(centerX + ringRadius * System.Math.Cos(angle + step)), (float)(centerY - ringRadius * System.Math.Sin(angle + step)));
						}
						// Segments under one pixel on both axes are skipped without updating
						// previous, so the next segment starts from the last point actually drawn.
						if (System.Math.Abs(point.X - previous.X) > 1f || System.Math.Abs(point.Y - previous.Y) > 1f)
						{
							LineDrawer.wtw(A_0, point, previous, A_1.oer());
							previous = point;
						}
					}
					angle -= step;
				}
			}
		}
		if (minorUnit > 0.0)
		{
			// The minor-unit rings repeat the major-unit walk but check and draw with the oes()
			// style.
			for (double value = minimum + minorUnit; value <= maximum; value = MathUtil2.ScaleByExponent(value, minorUnit))
			{
				double ringRadius = radius * System.Math.Abs(value - minimum) / (maximum - minimum);
				double angle = 1.5707963267948966;
				System.Drawing.PointF previous = System.Drawing.PointF.Empty;
				for (int i = 0; i < A_3; i++)
				{
					if (A_1.oes().awls())
					{
						System.Drawing.PointF point = new System.Drawing.PointF((float)(centerX + ringRadius * System.Math.Cos(angle)), (float)(centerY - ringRadius * System.Math.Sin(angle)));
						if (i == 0)
						{
							previous = new System.Drawing.PointF((float)(centerX + ringRadius * System.Math.Cos(angle + step)), (float)(centerY - ringRadius * System.Math.Sin(angle + step)));
						}
						if (System.Math.Abs(point.X - previous.X) > 1f || System.Math.Abs(point.Y - previous.Y) > 1f)
						{
							LineDrawer.wtw(A_0, point, previous, A_1.oes());
							previous = point;
						}
					}
					angle -= step;
				}
			}
		}
	}

	internal static void DrawDataLabels(RenderContext3 A_0, AxisScale A_1, bool A_2, float A_3, System.Drawing.Rectangle A_4, ChartSeries2 A_5)
	{
		if (MathUtil2.awkn(A_4))
		{
			return;
		}
		TokenKind3 tokenKind = A_5.__n4a44dc15364204a80fe80e90();
		TextStyle style = A_1.oet();
		DataPoint firstPoint = A_5.mbw().obx(0);
		string numberFormat = firstPoint != null ? firstPoint.__n4523540f1504cd17100c4835() : "";
		bool sourceLinked = firstPoint != null && firstPoint.__n4ec9599fc203d176a301536c();
		bool usePointFormat = false;
		if (style.__n4e07408562bedb8b60ce05c1() && firstPoint != null)
		{
			usePointFormat = true;
		}
		// Draws the axis line at x = A_3, spanning the plot rectangle from top to bottom.
		LineDrawer.wtv(A_0, A_3, A_4.Y, A_3, A_4.Bottom, A_1.oeq());
		LabelFrame frame = A_1.oei();
		TextAlignment alignment = TextAlignment.Right;
		float x = 0f;
		// Padding is twice ofa(); for example, ofa() = 1.5 gives 3.
		float padding = 2f * A_1.ofa();
		float halfHeight = A_1.odo / 2f;
		// odu selects the label side. A value of 1 puts right-aligned labels left of the plot, 2
		// puts left-aligned labels right of it, and 3 places them at A_3 on the side chosen by
		// A_2. A value of 0 draws no labels, but the lines are still drawn.
		if (A_1.odu == 1)
		{
			x = A_4.X - A_1.odn;
			// The frame is placed so that its right edge ends at the label column.
			frame.atgv().afkb.X = (int)x - frame.atgv().afkb.Width;
		}
		else if (A_1.odu == 2)
		{
			alignment = TextAlignment.Left;
			x = A_4.Right;
			x += padding;
			frame.atgv().afkb.X = (int)(x + A_1.odn);
		}
		else if (A_1.odu == 3)
		{
			if (A_2)
			{
				alignment = TextAlignment.Left;
				x = A_3;
				x += padding;
				frame.atgv().afkb.X = (int)(x + A_1.odn);
			}
			else
			{
				x = A_3 - A_1.odn;
				frame.atgv().afkb.X = (int)x - frame.atgv().afkb.Width;
			}
		}
		frame.atgv().afkb.Y = A_4.Y;
		System.Collections.ArrayList values = A_1.odt;
		double maximum = A_1.oew();
		double minimum = A_1.oex();
		double majorUnit = A_1.oey();
		// The minor unit is read, but its result is not used.
		A_1.oez();
		double tolerance = 1E-10;
		if (A_1.__n44cb730c420480a0477b505a())
		{
			for (int i = 0; i < values.Count; i++)
			{
				double value = Convert.ToDouble(values[i]);
				double displayValue = A_1.__ne7f6c011776e8db7cd330b54() ? MathUtil2.awkn(value) : value;
				bool skip;
				// Indices 0 and 1 compare with the next value, and later ones with the previous
				// value. A value with no neighbour is never skipped. A skipped value gets neither
				// a label nor a line.
				if (i - 1 > 0)
				{
					skip = System.Math.Abs(MathUtil2.awko(majorUnit, System.Math.Abs(MathUtil2.awko(value, Convert.ToDouble(values[i - 1]))))) / majorUnit > tolerance;
				}
				else
				{
					skip = i + 1 < values.Count && System.Math.Abs(MathUtil2.awko(majorUnit, System.Math.Abs(MathUtil2.awko(value, Convert.ToDouble(values[i + 1]))))) / majorUnit > tolerance;
				}
				if (skip)
				{
					continue;
				}
				// In this branch, Y is measured from the top using the range from the nf5ca and
				// nb17 accessors, so lower values sit nearer the top.
				float labelY = (float)(A_4.Y + (value - A_1.__nf5ca38f748a1d6eaf726b8a4()) / (A_1.__nb17ef6d19c7a5b1ee83b907c() - A_1.__nf5ca38f748a1d6eaf726b8a4()) * A_4.Height);
				if (A_1.odu != 0)
				{
					if (LayoutCalculator.IsKeywordToken(tokenKind))
					{
						// numberFormat is overwritten here and keeps the new value for every later
						// iteration.
						displayValue /= 100.0;
						numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
					}
					if (!A_1.__ne7f6c011776e8db7cd330b54())
					{
						// The value is scaled by ten to the power held in the frame; for example,
						// a power of 3 multiplies 1.5 by 1000, giving 1500.
						displayValue *= System.Math.Pow(10.0, (int)A_1.oei().__n6b86b273ff34fce19d6b804e());
					}
					string labelText;
					System.Drawing.Color textColor = style.__n6b86b273ff34fce19d6b804e();
					if (usePointFormat)
					{
						// When usePointFormat is set, both the text and its colour use the first
						// data point's format instead of the axis style.
						labelText = TextFormatter.ApplyFormat(A_1.oen().__n3d914f9348c9cc0ff8a79716(), (object)displayValue, numberFormat, sourceLinked);
						textColor = TextFormatter.ApplyFormat((object)displayValue, numberFormat, textColor);
					}
					else
					{
						labelText = FormatCellValue(A_1, displayValue);
						textColor = TextFormatter.ApplyFormat((object)displayValue, style.__nd4735e3a265e16eee03f5971(), textColor);
					}
					// The label box is centred vertically on labelY and is odn minus padding wide.
					System.Drawing.RectangleF layoutRectangle = new System.Drawing.RectangleF(x, labelY - halfHeight, A_1.odn - padding, A_1.odo);
					DrawAlignedText(A_0, System.Drawing.Rectangle.Round(layoutRectangle), labelText, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), textColor, alignment, TextAlignment.Center);
				}
				DrawBorderedLine(A_0, A_1, A_2, A_3, labelY);
			}
		}
		else
		{
			// This branch walks the values from last to first.
			for (int i = values.Count - 1; i >= 0; i--)
			{
				double value = Convert.ToDouble(values[i]);
				double displayValue = A_1.__ne7f6c011776e8db7cd330b54() ? MathUtil2.awkn(value) : value;
				bool skip;
				if (i - 1 > 0)
				{
					skip = System.Math.Abs(MathUtil2.awko(majorUnit, System.Math.Abs(MathUtil2.awko(value, Convert.ToDouble(values[i - 1]))))) / majorUnit > tolerance;
				}
				else
				{
					skip = i + 1 < values.Count && System.Math.Abs(MathUtil2.awko(majorUnit, System.Math.Abs(MathUtil2.awko(value, Convert.ToDouble(values[i + 1]))))) / majorUnit > tolerance;
				}
				if (skip)
				{
					continue;
				}
				// Here maximum maps to the top. With a range of 0..100 and a height of 200, value
				// 25 lands 150 below A_4.Y.
				float labelY = (float)(A_4.Y + (maximum - value) / (maximum - minimum) * A_4.Height);
				if (A_1.odu != 0)
				{
					if (LayoutCalculator.IsKeywordToken(tokenKind))
					{
						displayValue /= 100.0;
						numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
					}
					if (!A_1.__ne7f6c011776e8db7cd330b54())
					{
						displayValue *= System.Math.Pow(10.0, (int)A_1.oei().__n6b86b273ff34fce19d6b804e());
					}
					string labelText;
					System.Drawing.Color textColor = style.__n6b86b273ff34fce19d6b804e();
					if (usePointFormat)
					{
						labelText = TextFormatter.ApplyFormat(A_1.oen().__n3d914f9348c9cc0ff8a79716(), (object)displayValue, numberFormat, sourceLinked);
						textColor = TextFormatter.ApplyFormat((object)displayValue, numberFormat, textColor);
					}
					else
					{
						labelText = FormatCellValue(A_1, displayValue);
						textColor = TextFormatter.ApplyFormat((object)displayValue, style.__nd4735e3a265e16eee03f5971(), textColor);
					}
					System.Drawing.RectangleF layoutRectangle = new System.Drawing.RectangleF(x, labelY - halfHeight, A_1.odn - padding, A_1.odo);
					DrawAlignedText(A_0, System.Drawing.Rectangle.Round(layoutRectangle), labelText, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), textColor, alignment, TextAlignment.Center);
				}
				DrawBorderedLine(A_0, A_1, A_2, A_3, labelY);
			}
		}
		// After the per-value lines, one call spans the full plot height.
		DrawBorderedLine(A_0, A_1, A_2, A_3, (float)A_4.Y, (float)A_4.Bottom);
		// The frame takes the plot's width and height before it is handed to ChartLegend.jql.
		frame.atgv().afku(A_4.Width);
		frame.atgv().__n6b86b273ff34fce19d6b804e(A_4.Height);
		ChartLegend.jql(A_1.oen(), frame);
	}
}
