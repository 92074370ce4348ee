/*
 * Draws a vertical value axis: a line rising from an anchor point by the plot area's height, then
 * one label and major tick for each position in canvas.artn that sits a major unit from its
 * neighbour, and finally evenly spaced minor ticks along the whole line. Each line goes through
 * canvas.aruk(), and label text and colour come either from the first data point's number format
 * or from the canvas's own formatting. DrawLabels3 calls the four-argument DrawTickLine per kept
 * position and the five-argument overload once at the end.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct LabelLayout
{
	/// <summary>
	/// Draws the value axis line with its labels and tick marks.
	/// </summary>
	/// <param name="render"></param>
	/// <param name="canvas"></param>
	internal static void DrawLabels3(RenderContext render, Canvas2 canvas)
	{
		// When this flag is set, nothing is drawn at all: no axis line, labels or ticks.
		if (canvas.arui().aleh().hkn())
		{
			return;
		}

		PlotArea2 plotArea = canvas.arui();
		TokenKind kind = plotArea.__n6b51d431df5d7f141cbececc();
		Bounds2 size = plotArea.alem();
		PointF location = ChartLabelLayout2.GetLabelAnchor(plotArea);
		// The axis line runs from the anchor straight up by the plot height, so the anchor is its
		// bottom end.
		canvas.aruk().__n5feceb66ffc86f38d952786c(location.X, location.Y, location.X, location.Y - size.aguf());
		LabelStyle labelStyle = canvas.arun();
		Series2 chartAxis = plotArea.aleg().ovs(0);
		DataPoint2 dataSeries = chartAxis.agwr().hiz(0);
		// With no first data point the format is empty and source formatting stays off.
		string numberFormat = dataSeries != null ? dataSeries.__n4523540f1504cd17100c4835() : "";
		bool hasDataPointFormatting = dataSeries != null && dataSeries.__n4ec9599fc203d176a301536c();
		bool useSourceFormat = false;
		if (labelStyle.__n4e07408562bedb8b60ce05c1() && dataSeries != null)
		{
			useSourceFormat = true;
		}

		float labelX = 0f;
		TextAlignment textAlignment = TextAlignment.Right;
		// An anchor right of the plot's agug value puts left-aligned labels to its right, offset
		// by the tick length arut. Otherwise right-aligned labels end arut left of the anchor
		// inside a box of width arth.
		if (location.X > plotArea.alem().agug())
		{
			textAlignment = TextAlignment.Left;
			labelX = location.X;
			labelX += canvas.arut();
		}
		else
		{
			labelX = location.X - canvas.arth;
			labelX -= canvas.arut();
		}

		ArrayList bindingValue = canvas.artn;
		double maximum;
		// The same flag decides whether maximum, minimum and major unit pass through aruh; the
		// three must agree because they share one scale below.
		if (canvas.__ne7f6c011776e8db7cd330b54())
		{
			maximum = canvas.aruh(canvas.__nb17ef6d19c7a5b1ee83b907c());
		}
		else
		{
			maximum = canvas.__nb17ef6d19c7a5b1ee83b907c();
		}

		double minimum;
		if (canvas.__ne7f6c011776e8db7cd330b54())
		{
			minimum = canvas.aruh(canvas.__nf5ca38f748a1d6eaf726b8a4());
		}
		else
		{
			minimum = canvas.__nf5ca38f748a1d6eaf726b8a4();
		}

		double majorUnit;
		if (canvas.__ne7f6c011776e8db7cd330b54())
		{
			majorUnit = canvas.aruh(canvas.__n8527a891e224136950ff32ca());
		}
		else
		{
			majorUnit = canvas.__n8527a891e224136950ff32ca();
		}

		for (int index = 0; index < canvas.artn.Count; index++)
		{
			// Each element of artn must be a boxed double, or this cast throws
			// InvalidCastException.
			double position = (double)canvas.artn[index];
			double value;
			if (canvas.__ne7f6c011776e8db7cd330b54())
			{
				value = canvas.aruc(position);
			}
			else
			{
				value = position;
			}

			bool onMajorUnit;
			// Indexes 0 and 1 are compared with the next position, later ones with the previous
			// one. A single-element list passes because there is no next position. The difference
			// must equal majorUnit exactly.
			if (index - 1 <= 0)
			{
				onMajorUnit = index + 1 >= bindingValue.Count
					|| Math.Abs(MathHelper.aevr(position, Convert.ToDouble(bindingValue[index + 1]))) == majorUnit;
			}
			else
			{
				onMajorUnit = Math.Abs(MathHelper.aevr(position, Convert.ToDouble(bindingValue[index - 1]))) == majorUnit;
			}

			if (!onMajorUnit)
			{
				continue;
			}

			// Linear mapping. Minimum 0, maximum 100, position 25 and plot height 200 give
			// 25/100*200 = 50 pixels. Equal minimum and maximum divide by zero.
			float labelY = (float)((position - minimum) / (maximum - minimum) * plotArea.alem().aguf());
			// When set, the offset is measured down from the top of the axis line; otherwise up
			// from the anchor at its bottom.
			if (canvas.__n73475cb40a568e8da8a045ce())
			{
				labelY = location.Y - size.aguf() + labelY;
			}
			else
			{
				labelY = location.Y - labelY;
			}

			// Labels are skipped in mode None, but the tick at the end of the loop is still drawn.
			if (canvas.__n6f4b6612125fb3a0daecd279() != LayoutMode2.None)
			{
				if (LayoutEngine.IsNavigationKey(kind))
				{
					value /= 100d;
					numberFormat = RecordTableEnumerator.b("", 17);
				}

				if (!canvas.__ne7f6c011776e8db7cd330b54())
				{
					// Scales the value by ten raised to an integer taken from aruc().
					value = value * Math.Pow(10d, (int)canvas.aruc().__n6b86b273ff34fce19d6b804e());
				}

				Color colorBuf = labelStyle.__n6b86b273ff34fce19d6b804e();
				string text;
				if (useSourceFormat)
				{
					text = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), (object)value, numberFormat, hasDataPointFormatting);
					colorBuf = TextFormatter2.ybm((object)value, numberFormat, colorBuf);
				}
				else
				{
					text = FormatCellValue(canvas, (object)value);
					colorBuf = TextFormatter2.ybm((object)value, labelStyle.__nd4735e3a265e16eee03f5971(), colorBuf);
				}

				// The label box has height arti and is centred vertically on the tick's y.
				RectangleF rectangleF = new RectangleF(labelX, labelY - canvas.arti / 2f, canvas.arth, canvas.arti);
				DrawRotatedText(render, Rectangle.Round(rectangleF), text, labelStyle.__nef2d127de37b942baad06145(), labelStyle.__n5feceb66ffc86f38d952786c(), colorBuf, textAlignment, TextAlignment.Center);
			}

			DrawTickLine(render, canvas, location.X, labelY);
		}

		// Minor ticks span the full axis from its top to the anchor.
		DrawTickLine(render, canvas, location.X, location.Y - size.aguf(), location.Y);
	}

	private static void DrawTickLine(RenderContext render, Canvas2 canvas, float x, float y)
	{
		// No ticks for position None, or when aruk().agyb() is false.
		if (canvas.__n3fdba35f04dc8c462986c992() == LabelPosition4.None)
		{
			return;
		}

		if (!canvas.aruk().agyb())
		{
			return;
		}

		PlotArea2 plotArea = canvas.arui();
		plotArea.alem();
		bool drawRight = false;
		bool drawLeft = false;
		// Cross draws on both sides. Inside draws right and Outside draws left, each mirrored when
		// x lies beyond agug.
		switch (canvas.__n3fdba35f04dc8c462986c992())
		{
			case LabelPosition4.Cross:
				drawRight = true;
				drawLeft = true;
				break;
			case LabelPosition4.Inside:
				drawRight = true;
				if (x > plotArea.alem().agug())
				{
					drawRight = false;
					drawLeft = true;
				}
				break;
			case LabelPosition4.None:
				break;
			case LabelPosition4.Outside:
				drawLeft = true;
				if (x > plotArea.alem().agug())
				{
					drawLeft = false;
					drawRight = true;
				}
				break;
		}

		if (drawRight)
		{
			canvas.aruk().__n5feceb66ffc86f38d952786c(x, y, x + canvas.arut(), y);
		}

		if (drawLeft)
		{
			canvas.aruk().__n5feceb66ffc86f38d952786c(x - canvas.arut(), y, x, y);
		}
	}

	private static void DrawTickLine(RenderContext render, Canvas2 canvas, float x, float top, float bottom)
	{
		// Uses a separate position setting and tick length aruu from the major ticks.
		if (canvas.__n4523540f1504cd17100c4835() == LabelPosition4.None)
		{
			return;
		}

		if (!canvas.aruk().agyb())
		{
			return;
		}

		PlotArea2 plotArea = canvas.arui();
		plotArea.alem();
		bool drawRight = false;
		bool drawLeft = false;
		switch (canvas.__n4523540f1504cd17100c4835())
		{
			case LabelPosition4.Cross:
				drawRight = true;
				drawLeft = true;
				break;
			case LabelPosition4.Inside:
				drawRight = true;
				if (x > plotArea.alem().agug())
				{
					drawRight = false;
					drawLeft = true;
				}
				break;
			case LabelPosition4.None:
				break;
			case LabelPosition4.Outside:
				drawLeft = true;
				if (x > plotArea.alem().agug())
				{
					drawLeft = false;
					drawRight = true;
				}
				break;
		}

		// Spacing is the minor unit as a fraction of the raw range, times the pixel span. Unit 10,
		// range 0–100 and span 200 give 20 pixels, so 11 ticks.
		float step = (float)(canvas.__n4ec9599fc203d176a301536c() / (canvas.__nb17ef6d19c7a5b1ee83b907c() - canvas.__nf5ca38f748a1d6eaf726b8a4()) * (bottom - top));
		float start;
		if (canvas.__n73475cb40a568e8da8a045ce())
		{
			start = top;
		}
		else
		{
			// Without the flag, ticks start at the bottom and walk upward.
			start = bottom;
			step = -step;
		}

		float y = start;
		// The do-while draws at least one tick. It stops when step is zero or y leaves the span; a
		// NaN step also ends it after one tick.
		do
		{
			if (drawRight)
			{
				canvas.aruk().__n5feceb66ffc86f38d952786c(x, y, x + canvas.aruu(), y);
			}

			if (drawLeft)
			{
				canvas.aruk().__n5feceb66ffc86f38d952786c(x - canvas.aruu(), y, x, y);
			}

			y += step;
		}
		while (step != 0 && top <= y && y <= bottom);
	}
}
