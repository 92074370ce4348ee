/*
 * Draws a vertical axis: its axis line, its labels placed by date-interval slots, and its major
 * and minor tick marks. RenderTree reads the axis geometry from the chart model and the origin
 * point from PathBuilder2.pyq, then lays out each label. It finishes by calling
 * RenderLevelReversed with the same pixel offset. Both tick renderers first draw at the origin X.
 * When the offset is positive, they repeat the drawing once at origin X plus the offset, then
 * stop.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LayoutEngine
{
	/// <summary>
	/// Gets its geometry from array[0] (the axis origin), msh().flv() (the axis height) and
	/// msh().flw(). Label slots come from GetDateDifference between the axis minimum and maximum.
	/// </summary>
	private static void RenderTree(RenderContext context, AxisRange axis)
	{
		ChartModel2 chartData = axis.txb();
		AxisInfo axisInfo = chartData.msh();
		PointF[] array = PathBuilder2.pyq(chartData);
		PathBuilder2.pys(chartData);
		// Picks one of two distances on the mse() range, depending on its flag. Either maximum
		// minus the middle value, or the middle value minus minimum.
		double span;
		if (chartData.mse().__n2c624232cdd221771294dfbb())
		{
			span = chartData.mse().__nb17ef6d19c7a5b1ee83b907c() - chartData.mse().__n785f3ec7eb32f30b90cd0fcf();
		}
		else
		{
			span = chartData.mse().__n785f3ec7eb32f30b90cd0fcf() - chartData.mse().__nf5ca38f748a1d6eaf726b8a4();
		}
		// Converts that distance into pixels as a fraction of flw(). For example, a range of 0..10
		// with a distance of 4 and flw() of 200 gives an offset of 80.
		int offset = (int)(span / (chartData.mse().__nb17ef6d19c7a5b1ee83b907c() - chartData.mse().__nf5ca38f748a1d6eaf726b8a4()) * chartData.msh().flw());
		// Always draws the axis line at the origin. A second parallel line is drawn only when the
		// offset is positive.
		StrokeDrawing.DrawSegment(context, array[0].X, array[0].Y, array[0].X, array[0].Y - chartData.msh().flv(), axis.txd());
		if (offset > 0)
		{
			StrokeDrawing.DrawSegment(context, array[0].X + (float)offset, array[0].Y, array[0].X + (float)offset, array[0].Y - chartData.msh().flv(), axis.txd());
		}
		// For QuadKind.const_2 the label anchor moves to the shifted line. The local origin is
		// changed only after both lines are drawn.
		if (axis.__n6f4b6612125fb3a0daecd279() == QuadKind.const_2)
		{
			array[0].X += (float)offset;
		}
		ArrayList values = axis.twm;
		float left = 0f;
		float alphaLevel = axis.__ne7f6c011776e8db7cd330b54().GetAlphaLevel();
		float halfHeight = axis.twh / 2f;
		TextAlignment border = TextAlignment.const_8;
		// Labels sit to the left of the anchor, one label width plus the format's alpha level
		// away.
		left = array[0].X - axis.twg - alphaLevel;
		TextFormat format = axis.__ne7f6c011776e8db7cd330b54();
		ArrayList labels = axis.txb().msc().rdr();
		int maxValue = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
		int minValue = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
		CropMode mode = axis.__n624b60c58c9d8bfb6ff1886c();
		// One slot is added so that both the minimum and the maximum get their own slot. For
		// example, a minimum of 0 and a maximum of 4 give 5 slots; a height of 100 then gives a
		// step of 20.
		int count = GetDateDifference(mode, maxValue, minValue, axis.txb().__n9f14025af0065b30e47e23eb()) + 1;
		float step = axisInfo.flv() / (float)count;
		for (int i = 0; i < values.Count; i++)
		{
			// Each entry in twm must parse as an int. A non-numeric entry makes int.Parse throw.
			int value = int.Parse(axis.twm[i].ToString());
			int index = GetDateDifference(mode, value, minValue, axis.txb().__n9f14025af0065b30e47e23eb());
			float position = step * (float)index;
			// Centres the label in its slot. With a step of 20 and an index of 2, the position is
			// 40 + 10 = 50 pixels from the starting end.
			position += step / 2f;
			float top;
			if (axis.__n2c624232cdd221771294dfbb())
			{
				top = array[0].Y - chartData.msh().flv() + position;
			}
			else
			{
				top = array[0].Y - position;
			}
			// Positions are computed for every value, but labels are skipped entirely for
			// QuadKind.const_3. Otherwise only every n-th value is drawn, where n is the interval.
			if (axis.__n6f4b6612125fb3a0daecd279() == QuadKind.const_3 || i % axis.__n535fa30d7e25dd8a49f15367() != 0)
			{
				continue;
			}
			string text = "";
			Color color = format.ForeColor();
			text = FormatCellValue(axis, (object)value);
			color = TextLayoutHelper.ParseColorOrDefault((object)value, format.Caption(), color);
			// A matching LabelEntry replaces the default text and colour. Only the first match
			// counts, because of the break.
			if (format.__n4e07408562bedb8b60ce05c1() && chartData.msc().rdm)
			{
				string caption = "";
				bool flag = false;
				foreach (LabelEntry entry in labels)
				{
					if (ListHelper.usd(entry.__n5feceb66ffc86f38d952786c(), chartData.__n9f14025af0065b30e47e23eb()) == Convert.ToInt32(value))
					{
						caption = entry.__nd4735e3a265e16eee03f5971();
						flag = entry.__n6b86b273ff34fce19d6b804e();
						text = TextLayoutHelper.FormatValue((object)value, caption, flag);
						color = TextLayoutHelper.ParseColorOrDefault((object)value, caption, color);
						break;
					}
				}
			}
			// The label box is centred vertically on top by subtracting half the label height.
			DrawRotatedText(context, Rectangle.Round(new RectangleF(left, top - halfHeight, axis.twg, axis.twh)), text, format.__nef2d127de37b942baad06145(), format.GetDefaultSpacing(), color, border, TextAlignment.const_1);
		}
		// Tick marks use the same offset, so they are duplicated on the second axis line as well.
		RenderLevelReversed(context, offset, axis);
	}

	/// <summary>
	/// Spaces ticks evenly by dividing the axis height into the given number of divisions.
	/// </summary>
	private static void RenderLevel(RenderContext context, AxisRange axis, int offset, int divisions)
	{
		ChartModel2 chartData = axis.txb();
		AxisInfo axisInfo = chartData.msh();
		// Nothing is drawn when both tick alignments are const_2, or when the line style reports
		// mpz() as false.
		if (axis.__n3fdba35f04dc8c462986c992() == Alignment6.const_2 && axis.__n4523540f1504cd17100c4835() == Alignment6.const_2)
		{
			return;
		}
		if (!axis.txd().mpz())
		{
			return;
		}
		PointF[] array = PathBuilder2.pyq(chartData);
		// This loop runs at most twice: once at the origin X, and once more at X plus the offset
		// if the offset is positive.
		while (true)
		{
			bool majorRight = false;
			bool majorLeft = false;
			switch (axis.__n3fdba35f04dc8c462986c992())
			{
			case Alignment6.const_0:
				majorRight = true;
				majorLeft = true;
				break;
			case Alignment6.const_1:
				majorRight = true;
				break;
			case Alignment6.const_3:
				majorLeft = true;
				break;
			}
			bool minorRight = false;
			bool minorLeft = false;
			switch (axis.__n4523540f1504cd17100c4835())
			{
			case Alignment6.const_0:
				minorRight = true;
				minorLeft = true;
				break;
			case Alignment6.const_1:
				minorRight = true;
				break;
			case Alignment6.const_3:
				minorLeft = true;
				break;
			}
			PointF start;
			PointF end;
			// The flag decides the walking direction. Without it, start is the bottom and step
			// becomes negative, so the position moves upward.
			if (axis.__n2c624232cdd221771294dfbb())
			{
				start = new PointF(array[0].X, array[0].Y - axisInfo.flv());
				end = new PointF(array[0].X, array[0].Y);
			}
			else
			{
				start = new PointF(array[0].X, array[0].Y);
				end = new PointF(array[0].X, array[0].Y - axisInfo.flv());
			}
			// The step is the pixel size of one division. The multiplier from
			// __nb7a56873cd771f2c446d369b scales it into a major interval.
			float step = (end.Y - start.Y) / (float)divisions;
			float x = start.X;
			float position = start.Y;
			float tickLength = ScaleTo40Percent(axis.__ne7f6c011776e8db7cd330b54().GetDefaultSpacing().Size);
			// Accepts positions inside the span in either direction. It also accepts positions
			// that round to an endpoint, so float drift does not drop the last tick.
			while ((start.Y <= position && position <= end.Y) || (start.Y >= position && position >= end.Y) || Math.Round((double)position) == Math.Round((double)start.Y) || Math.Round((double)position) == Math.Round((double)end.Y))
			{
				if (majorRight)
				{
					StrokeDrawing.DrawSegment(context, x, position, x + tickLength, position, axis.txd());
				}
				if (majorLeft)
				{
					StrokeDrawing.DrawSegment(context, x - tickLength, position, x, position, axis.txd());
				}
				// A minor tick sits halfway back toward the previous major tick. It is drawn only
				// if that point lies inside the span.
				float minor = position - axis.__nb7a56873cd771f2c446d369b() * step / 2f;
				if ((start.Y <= minor && minor <= end.Y) || (start.Y >= minor && minor >= end.Y) || Math.Round((double)minor) == Math.Round((double)start.Y) || Math.Round((double)minor) == Math.Round((double)end.Y))
				{
					if (minorRight)
					{
						StrokeDrawing.DrawSegment(context, x, minor, x + tickLength, minor, axis.txd());
					}
					if (minorLeft)
					{
						StrokeDrawing.DrawSegment(context, x - tickLength, minor, x, minor, axis.txd());
					}
				}
				position += axis.__nb7a56873cd771f2c446d369b() * step;
			}
			// When one major interval is longer than the span, this adds the halfway minor tick
			// measured back from where the walk ended.
			if (axis.__nb7a56873cd771f2c446d369b() * step > end.Y - start.Y)
			{
				float last = position - axis.__nb7a56873cd771f2c446d369b() * step / 2f;
				if ((start.Y <= last && last <= end.Y) || (start.Y >= last && last >= end.Y) || Math.Round((double)last) == Math.Round((double)start.Y) || Math.Round((double)last) == Math.Round((double)end.Y))
				{
					if (minorRight)
					{
						StrokeDrawing.DrawSegment(context, x, last, x + tickLength, last, axis.txd());
					}
					if (minorLeft)
					{
						StrokeDrawing.DrawSegment(context, x - tickLength, last, x, last, axis.txd());
					}
				}
			}
			// Resetting the offset to zero ends the loop after the second pass.
			if (offset <= 0)
			{
				return;
			}
			array[0].X += offset;
			offset = 0;
		}
	}

	/// <summary>
	/// Places ticks on a date scale. Major and minor spacing each come from the pixel length of a
	/// date interval added to the minimum.
	/// </summary>
	private static void RenderLevelReversed(RenderContext context, int offset, AxisRange axis)
	{
		ChartModel2 chartData = axis.txb();
		AxisInfo axisInfo = chartData.msh();
		if (axis.__n3fdba35f04dc8c462986c992() == Alignment6.const_2 && axis.__n4523540f1504cd17100c4835() == Alignment6.const_2)
		{
			return;
		}
		if (!axis.txd().mpz())
		{
			return;
		}
		PointF[] array = PathBuilder2.pyq(chartData);
		while (true)
		{
			bool majorRight = false;
			bool majorLeft = false;
			switch (axis.__n3fdba35f04dc8c462986c992())
			{
			case Alignment6.const_0:
				majorRight = true;
				majorLeft = true;
				break;
			case Alignment6.const_1:
				majorRight = true;
				break;
			case Alignment6.const_3:
				majorLeft = true;
				break;
			}
			PointF start;
			PointF end;
			if (axis.__n2c624232cdd221771294dfbb())
			{
				start = new PointF(array[0].X, array[0].Y - axisInfo.flv());
				end = new PointF(array[0].X, array[0].Y);
			}
			else
			{
				start = new PointF(array[0].X, array[0].Y);
				end = new PointF(array[0].X, array[0].Y - axisInfo.flv());
			}
			CropMode mode = axis.__n624b60c58c9d8bfb6ff1886c();
			double units;
			// Only when txc() is 0 and the kind is AxisKind.const_2 are units counted as date
			// slots, including both ends. Otherwise the raw numeric range is used.
			if (axis.txc() == 0 && axis.__n4e07408562bedb8b60ce05c1() == AxisKind.const_2)
			{
				units = GetDateDifference(mode, (int)axis.__nb17ef6d19c7a5b1ee83b907c(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.txb().__n9f14025af0065b30e47e23eb()) + 1;
			}
			else
			{
				units = axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4();
			}
			// For example, a span of -100 pixels with 5 units gives a unitLength of -20 pixels per
			// unit.
			float unitLength = (float)((end.Y - start.Y) / units);
			float x = start.X;
			float position = start.Y;
			float majorLength = ScaleTo40Percent(axis.__ne7f6c011776e8db7cd330b54().GetDefaultSpacing().Size);
			while ((start.Y <= position && position <= end.Y) || (start.Y >= position && position >= end.Y) || Math.Round((double)position) == Math.Round((double)start.Y) || Math.Round((double)position) == Math.Round((double)end.Y))
			{
				if (majorRight)
				{
					StrokeDrawing.DrawSegment(context, x, position, x + majorLength, position, axis.txd());
				}
				if (majorLeft)
				{
					StrokeDrawing.DrawSegment(context, x - majorLength, position, x, position, axis.txd());
				}
				// The advance is unitLength times the number of units covered by one major
				// interval. An interval of 2 units at -20 gives a step of -40.
				position += unitLength * GetDateDifference(mode, AddDateInterval(axis.__n624b60c58c9d8bfb6ff1886c(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.txb().__n9f14025af0065b30e47e23eb()), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.txb().__n9f14025af0065b30e47e23eb());
			}
			bool minorRight = false;
			bool minorLeft = false;
			switch (axis.__n4523540f1504cd17100c4835())
			{
			case Alignment6.const_0:
				minorRight = true;
				minorLeft = true;
				break;
			case Alignment6.const_1:
				minorRight = true;
				break;
			case Alignment6.const_3:
				minorLeft = true;
				break;
			}
			x = start.X;
			position = start.Y;
			// Minor ticks are shorter than major ticks (28% versus 40% of the spacing size). They
			// are walked in a separate pass from the start.
			float minorLength = ScaleTo28Percent(axis.__ne7f6c011776e8db7cd330b54().GetDefaultSpacing().Size);
			while ((start.Y <= position && position <= end.Y) || (start.Y >= position && position >= end.Y) || Math.Round((double)position) == Math.Round((double)start.Y) || Math.Round((double)position) == Math.Round((double)end.Y))
			{
				if (minorRight)
				{
					StrokeDrawing.DrawSegment(context, x, position, x + minorLength, position, axis.txd());
				}
				if (minorLeft)
				{
					StrokeDrawing.DrawSegment(context, x - minorLength, position, x, position, axis.txd());
				}
				float minorStep = unitLength * GetDateDifference(mode, AddDateInterval(axis.__n624b60c58c9d8bfb6ff1886c(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.txb().__n9f14025af0065b30e47e23eb()), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.txb().__n9f14025af0065b30e47e23eb());
				// A zero-length minor interval would never move position. Stopping here avoids
				// endless drawing.
				if (minorStep == 0)
				{
					break;
				}
				position += minorStep;
			}
			// As in RenderLevel, a positive offset triggers exactly one extra pass at the shifted
			// X.
			if (offset <= 0)
			{
				return;
			}
			array[0].X += offset;
			offset = 0;
		}
	}
}
