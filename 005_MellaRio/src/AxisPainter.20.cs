/*
 * Draws axis decorations for a chart through shared static helpers of the AxisPainter partial
 * struct. PaintAxisLabels spaces numeric labels along the segment between the two endpoints from
 * CurveGeometry.ajiu, centring each under its position, and then calls PaintTickMarks, which walks
 * the same segment twice to draw two sets of ticks. PaintLabelTree handles the other case: after
 * an early hand-off to DrawLabels for Depth ranges, it stacks one label per level to the left of
 * the first endpoint and then hands over to DrawLabelRows and DrawLabelGroups. All three read
 * their positions, sizes and values from the AxisRange and its TextMetrics.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct AxisPainter
{
	internal static void PaintAxisLabels(RenderContext3 context, AxisRange range)
	{
		if (range.apyi().ajmt().hax())
		{
			return;
		}
		TextMetrics chart = range.apyi();
		TokenKind3 axis = chart.__n6b51d431df5d7f141cbececc();
		chart.ajmy();
		PointF[] pts = CurveGeometry.ajiu(chart);
		range.apyk().__n5feceb66ffc86f38d952786c(pts[0], pts[1]);
		LabelStyle ft = range.apyn();
		CellFormat4 format = chart.ajms().oay(0);
		CellStyle valax = format.afib().gzj(0);
		// A missing valax gives the empty string and false, and it also keeps useSourceFormat
		// false below.
		string formatStr = valax != null ? valax.__n4523540f1504cd17100c4835() : "";
		bool isLinked = valax != null && valax.__n4ec9599fc203d176a301536c();
		bool useSourceFormat = false;
		if (ft.__n4e07408562bedb8b60ce05c1() && valax != null)
		{
			useSourceFormat = true;
		}
		float y = pts[0].Y + range.apyt();
		ArrayList lable = range.apxn;
		// When this flag is set, the bounds and the unit go through apyh, and each label value
		// goes through apyc further down, so all of them are compared in the same units.
		double axisMax = range.__ne7f6c011776e8db7cd330b54()
			? range.apyh(range.__nb17ef6d19c7a5b1ee83b907c())
			: range.__nb17ef6d19c7a5b1ee83b907c();
		double axisMin = range.__ne7f6c011776e8db7cd330b54()
			? range.apyh(range.__nf5ca38f748a1d6eaf726b8a4())
			: range.__nf5ca38f748a1d6eaf726b8a4();
		double majorUnit = range.__ne7f6c011776e8db7cd330b54()
			? range.apyh(range.__n8527a891e224136950ff32ca())
			: range.__n8527a891e224136950ff32ca();
		for (int i = 0; i < range.apxn.Count; i++)
		{
			double value = (double)range.apxn[i];
			double currentlable = range.__ne7f6c011776e8db7cd330b54() ? range.apyc(value) : value;
			bool show;
			// Indices 0 and 1 are checked against the following label and later indices against
			// the preceding one; a label is shown only when that gap equals majorUnit exactly. A
			// lone label (Count 1) is always shown.
			if (i - 1 <= 0)
			{
				show = i + 1 >= lable.Count
					|| Math.Abs(MathUtil.adhh(value, Convert.ToDouble(lable[i + 1]))) == majorUnit;
			}
			else
			{
				show = Math.Abs(MathUtil.adhh(value, Convert.ToDouble(lable[i - 1]))) == majorUnit;
			}
			if (!show)
			{
				continue;
			}
			// Maps the value linearly onto the axis length, e.g. min 0, max 100, value 25 and a
			// length of 200 give an offset of 50.
			float x = (float)((value - axisMin) / (axisMax - axisMin) * chart.ajmy().affn());
			if (range.__n73475cb40a568e8da8a045ce())
			{
				// Reversed axes measure the offset back from the far endpoint instead of forward
				// from the near one.
				x = pts[1].X - x;
			}
			else
			{
				x = pts[0].X + x;
			}
			// Positions are still computed, but nothing is drawn when the layout is None.
			if (range.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None)
			{
				continue;
			}
			if (AngleMath.awiz(axis))
			{
				currentlable /= 100d;
				formatStr = RecordTableEnumerator.b("", 5);
			}
			if (!range.__ne7f6c011776e8db7cd330b54())
			{
				// Multiplies by ten to the power of the truncated integer from apyc(), e.g. 3
				// turns 1.5 into 1500.
				currentlable = currentlable * Math.Pow(10d, (double)(int)range.apyc().__n6b86b273ff34fce19d6b804e());
			}
			Color color = ft.__n6b86b273ff34fce19d6b804e();
			string text;
			if (useSourceFormat)
			{
				text = TextFormatter2.wtg(chart.__n3d914f9348c9cc0ff8a79716(), (object)currentlable, formatStr, isLinked);
				color = TextFormatter2.wtg((object)currentlable, formatStr, color);
			}
			else
			{
				text = FormatCellText(range, (object)currentlable);
				color = TextFormatter2.wtg((object)currentlable, ft.__nd4735e3a265e16eee03f5971(), color);
			}
			// The box is apxh wide and centred on x, with its top at y.
			RectangleF bounds = new RectangleF(x - range.apxh / 2f, y, range.apxh, range.apxi);
			DrawRotatedText(context, Rectangle.Round(bounds), text, ft.__nef2d127de37b942baad06145(),
				ft.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Top);
		}
		// Ticks are drawn only after every label has been drawn.
		PaintTickMarks(context, range);
	}

	private static void PaintTickMarks(RenderContext3 context, AxisRange range)
	{
		TextMetrics a = range.apyi();
		a.ajmy();
		// Returns when both tick kinds are None, when afjl() is false, or when the endpoints
		// match, so dw below never divides a zero-length axis.
		if (range.__n3fdba35f04dc8c462986c992() == EdgeKind.None && range.__n4523540f1504cd17100c4835() == EdgeKind.None)
		{
			return;
		}
		if (!range.apyk().afjl())
		{
			return;
		}
		PointF[] pts = CurveGeometry.ajiu(a);
		if (pts[0] == pts[1])
		{
			return;
		}
		bool vert = false;
		bool horz = false;
		// Cross draws a tick on both sides of the axis, Inside only toward smaller y and Outside
		// only toward larger y.
		switch (range.__n3fdba35f04dc8c462986c992())
		{
			case EdgeKind.Cross:
				vert = true;
				horz = true;
				break;
			case EdgeKind.Inside:
				vert = true;
				break;
			case EdgeKind.Outside:
				horz = true;
				break;
		}
		PointF pt1, pt2;
		// pt1 is always the start of the walk, so a reversed axis steps from pts[1] toward pts[0].
		if (range.__n73475cb40a568e8da8a045ce())
		{
			pt1 = pts[1];
			pt2 = pts[0];
		}
		else
		{
			pt1 = pts[0];
			pt2 = pts[1];
		}
		// Pixels per axis unit, e.g. a 400-pixel axis spanning 10 units gives 40.
		float dw = (float)((pt2.X - pt1.X) / (range.__nb17ef6d19c7a5b1ee83b907c() - range.__nf5ca38f748a1d6eaf726b8a4()));
		float x = pt1.X;
		float y = pt1.Y;
		// Stops once x leaves the span in either direction, but the rounding tests still let a
		// tick that drifts just past an endpoint through float error be drawn.
		while ((pt1.X <= x && x <= pt2.X)
			|| (pt1.X >= x && x >= pt2.X)
			|| Math.Round((double)x) == Math.Round((double)pt1.X)
			|| Math.Round((double)x) == Math.Round((double)pt2.X))
		{
			if (vert)
			{
				range.apyk().__n5feceb66ffc86f38d952786c(x, y - range.apyt(), x, y);
			}
			if (horz)
			{
				range.apyk().__n5feceb66ffc86f38d952786c(x, y, x, y + range.apyt());
			}
			// With 40 pixels per unit and a step of 2, ticks fall at 0, 80, …, 400, six in all.
			x += dw * (float)range.__n8527a891e224136950ff32ca();
		}
		// The second pass repeats the walk with the other tick kind, the length from apyu and the
		// step from __n4ec95….
		vert = false;
		horz = false;
		switch (range.__n4523540f1504cd17100c4835())
		{
			case EdgeKind.Cross:
				vert = true;
				horz = true;
				break;
			case EdgeKind.Inside:
				vert = true;
				break;
			case EdgeKind.Outside:
				horz = true;
				break;
		}
		x = pt1.X;
		y = pt1.Y;
		while ((pt1.X <= x && x <= pt2.X)
			|| (pt1.X >= x && x >= pt2.X)
			|| Math.Round((double)x) == Math.Round((double)pt1.X)
			|| Math.Round((double)x) == Math.Round((double)pt2.X))
		{
			if (vert)
			{
				range.apyk().__n5feceb66ffc86f38d952786c(x, y - range.apyu(), x, y);
			}
			if (horz)
			{
				range.apyk().__n5feceb66ffc86f38d952786c(x, y, x, y + range.apyu());
			}
			x += dw * (float)range.__n4ec9599fc203d176a301536c();
		}
	}

	internal static void PaintLabelTree(RenderContext3 context, AxisRange range, int levelCount, Rectangle area)
	{
		if (range.apyi().ajmt().hax())
		{
			return;
		}
		// Depth ranges are drawn entirely by DrawLabels.
		if (range.__n4e07408562bedb8b60ce05c1() == Direction.Depth)
		{
			DrawLabels(context, range);
			return;
		}
		TextMetrics chart = range.apyi();
		chart.ajmy();
		PointF[] points = CurveGeometry.ajiu(chart);
		CurveGeometry.ajiw(chart);
		double height;
		if (chart.ajmu().__n73475cb40a568e8da8a045ce())
		{
			height = chart.ajmu().__nb17ef6d19c7a5b1ee83b907c() - chart.ajmu().__n4b227777d4dd1fc61c6f884f();
		}
		else
		{
			height = chart.ajmu().__n4b227777d4dd1fc61c6f884f() - chart.ajmu().__nf5ca38f748a1d6eaf726b8a4();
		}
		// The offset is truncated to whole pixels, and a line is drawn there only when it is
		// non-zero.
		int gap = (int)(height / (chart.ajmu().__nb17ef6d19c7a5b1ee83b907c() -
			chart.ajmu().__nf5ca38f748a1d6eaf726b8a4()) * chart.ajmy().affn());
		if (gap != 0)
		{
			range.apyk().__n5feceb66ffc86f38d952786c(points[0].X + gap, points[0].Y,
				points[0].X + gap, points[0].Y - chart.ajmy().affp());
		}
		if (chart.__n6208ef0f7750c111548cf90b() >= 0)
		{
			range.apyk().__n5feceb66ffc86f38d952786c(points[0].X, points[0].Y,
				points[0].X, points[0].Y - chart.ajmy().affp());
		}
		if (range.__n6f4b6612125fb3a0daecd279() == LayoutMode2.NextToAxis)
		{
			// NextToAxis moves the label origin by the same offset, so the labels follow that
			// line.
			points[0].X += gap;
		}
		float indent = range.apyn().aaar();
		if (range.__n6f4b6612125fb3a0daecd279() != LayoutMode2.None)
		{
			// Leaves room for both tick lengths unless labels are hidden.
			indent += range.apyt() + range.apyu();
		}
		TextAlignment textHorzAlign = TextAlignment.Right;
		float x = points[0].X - range.apxk - indent;
		// Each level gets an equal share of affp(); with 300 and 3 levels the centres sit at 50,
		// 150 and 250.
		float currentTickSpace = chart.ajmy().affp() / levelCount;
		LabelStyle fontType = range.apyn();
		ArrayList labelList = range.apyi().ajms().oax();
		bool useSourceFormat = false;
		if (fontType.__n4e07408562bedb8b60ce05c1() && labelList.Count > 0)
		{
			useSourceFormat = true;
		}
		float y1;
		for (int currentIndex = 0; currentIndex < levelCount; currentIndex++)
		{
			double startPosition = currentIndex * currentTickSpace;
			startPosition += currentTickSpace / 2f;
			// Reversed ranges count down from the top (Y minus affp()); others count up from
			// points[0].Y.
			if (range.__n73475cb40a568e8da8a045ce())
			{
				y1 = (float)(points[0].Y - chart.ajmy().affp() + startPosition) - range.apxj / 2f;
			}
			else
			{
				y1 = (float)(points[0].Y - startPosition) - range.apxj / 2f;
			}
			if (range.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None)
			{
				continue;
			}
			// Only every nth level is labelled, where n comes from __n535…, and only levels that
			// have a value in apxn.
			if (currentIndex % range.__n535fa30d7e25dd8a49f15367() != 0)
			{
				continue;
			}
			if (currentIndex >= range.apxn.Count)
			{
				continue;
			}
			string xstr;
			Color backColor = fontType.__n6b86b273ff34fce19d6b804e();
			if (useSourceFormat)
			{
				// If there are fewer format items than levels, the extra levels use the empty
				// string and false.
				string itemFormat = currentIndex < labelList.Count
					? ((LabelItem2)labelList[currentIndex]).__nd4735e3a265e16eee03f5971()
					: "";
				bool itemLinked = currentIndex < labelList.Count
					? ((LabelItem2)labelList[currentIndex]).__n6b86b273ff34fce19d6b804e()
					: false;
				xstr = TextFormatter2.wtg(chart.__n3d914f9348c9cc0ff8a79716(), range.apxn[currentIndex], itemFormat, itemLinked);
				backColor = TextFormatter2.wtg(range.apxn[currentIndex], itemFormat, backColor);
			}
			else
			{
				xstr = FormatCellText(range, range.apxn[currentIndex]);
				backColor = TextFormatter2.wtg(range.apxn[currentIndex], fontType.__nd4735e3a265e16eee03f5971(), backColor);
			}
			RectangleF bounds = new RectangleF(x, y1, range.apxk, range.apxj);
			DrawRotatedText(context, Rectangle.Round(bounds), xstr, fontType.__nef2d127de37b942baad06145(),
				fontType.__n5feceb66ffc86f38d952786c(), backColor, textHorzAlign, TextAlignment.Center);
		}
		DrawLabelRows(context, range, gap, levelCount);
		chart.ajmu().__n73475cb40a568e8da8a045ce();
		ArrayList[] groups = chart.ajms().obb();
		// Returns without drawing group labels when there are no groups, no label items or the
		// layout is None; firstGroup[0] below needs a non-empty first group.
		if (groups == null || groups.Length <= 0 || labelList.Count <= 0
			|| range.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None)
		{
			return;
		}
		IList firstGroup = groups[0];
		LabelItem2 firstItem = (LabelItem2)firstGroup[0];
		string sample = TextFormatter2.wtg(chart.__n3d914f9348c9cc0ff8a79716(), firstItem.__n5feceb66ffc86f38d952786c(),
			firstItem.__nd4735e3a265e16eee03f5971(), firstItem.__n6b86b273ff34fce19d6b804e());
		TextLayoutHelper.MeasureRotatedText(range.apyi().__n5feceb66ffc86f38d952786c(), sample, 0,
			fontType.__n5feceb66ffc86f38d952786c(), new SizeF((float)area.Width, (float)area.Height),
			TextAlignment.Center, TextAlignment.Center);
		float top;
		if (range.__n73475cb40a568e8da8a045ce())
		{
			top = points[0].Y - chart.ajmy().affp();
		}
		else
		{
			top = points[0].Y;
		}
		// Moves left one indent per group plus one, then apxh more; e.g. indent 10, 2 groups and
		// apxh 50 put x 80 pixels left of the axis.
		x = points[0].X - indent * (groups.Length + 1) - range.apxh;
		float axisX = points[0].X;
		bool isVertical = true;
		DrawLabelGroups(context, groups, isVertical, range, fontType, (double)currentTickSpace, area, indent, axisX, x, top);
	}
}
