/*
 * Draws the labels and tick marks for one axis whose points share an x and differ only in y.
 * DrawLabels places each label in an equal slot along the axis height, draws it right-aligned in a
 * box left of the axis line, then calls DrawLabelColumns for the ticks. Both tick routines start
 * at the point from CurveGeometry.ajiu and walk y from one end of the height affp() to the other.
 * When a positive offset is passed, they run a second pass with x shifted by that offset, then
 * zero it so the loop ends.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisPainter
{
	private static void DrawLabels(RenderContext3 context, AxisRange axis)
	{
		TextMetrics metrics = axis.apyi();
		FontMetrics fontMetrics = metrics.ajmy();
		PointF[] points = CurveGeometry.ajiu(metrics);
		CurveGeometry.ajiw(metrics);
		// crossDistance is the distance from the value of __n4b227777d4dd1fc61c6f884f() to one end
		// of the range; which end depends on the __n73475cb40a568e8da8a045ce() flag.
		double crossDistance;
		if (metrics.ajmu().__n73475cb40a568e8da8a045ce())
		{
			crossDistance = metrics.ajmu().__nb17ef6d19c7a5b1ee83b907c() - metrics.ajmu().__n4b227777d4dd1fc61c6f884f();
		}
		else
		{
			crossDistance = metrics.ajmu().__n4b227777d4dd1fc61c6f884f() - metrics.ajmu().__nf5ca38f748a1d6eaf726b8a4();
		}
		// The distance is turned into a fraction of the whole range and scaled by affn(), then
		// truncated to int. For example, a range of 0 to 100, a distance of 25 and affn() of 400
		// give 25 / 100 * 400 = 100.
		int crossOffset = (int)(crossDistance / (metrics.ajmu().__nb17ef6d19c7a5b1ee83b907c() - metrics.ajmu().__nf5ca38f748a1d6eaf726b8a4()) * metrics.ajmy().affn());
		// Draws a second line of height affp() at the shifted x, but only when the offset is
		// nonzero.
		if (crossOffset != 0)
		{
			axis.apyk().__n5feceb66ffc86f38d952786c(points[0].X + crossOffset, points[0].Y, points[0].X + crossOffset, points[0].Y - metrics.ajmy().affp());
		}
		if (metrics.__n6208ef0f7750c111548cf90b() >= 0)
		{
			axis.apyk().__n5feceb66ffc86f38d952786c(points[0].X, points[0].Y, points[0].X, points[0].Y - metrics.ajmy().affp());
		}
		if (axis.__n6f4b6612125fb3a0daecd279() == LayoutMode2.Inside)
		{
			// In Inside mode the labels follow the shifted line, so labelX below is measured from
			// the moved x.
			points[0].X = points[0].X + crossOffset;
		}
		ArrayList labels = axis.apxn;
		float spacing = axis.apyn().aaar();
		float halfHeight = axis.apxi / 2f;
		TextAlignment alignment = TextAlignment.Right;
		// The label box has width apxh. Its right edge sits spacing units left of the axis x,
		// which is why the alignment is Right.
		float labelX = points[0].X - axis.apxh - spacing;
		LabelStyle style = axis.apyn();
		ArrayList items = axis.apyi().ajms().oax();
		// Per-item formats are used only when the style flag is set and items is nonempty. An
		// index past items.Count falls back to an empty format and linked = false.
		bool useItems = style.__n4e07408562bedb8b60ce05c1() && items.Count > 0;
		int maximum = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
		int minimum = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
		Affine2D startDate = axis.__nd4735e3a265e16eee03f5971();
		// Adding one gives both ends of the date range their own slot. With affp() of 300 and a
		// difference of 9, there are 10 slots of 30 units each.
		int slotCount = CalculateDateDifference(startDate, maximum, minimum, axis.apyi().__n7a61b53701befdae0eeeffae()) + 1;
		float slotHeight = fontMetrics.affp() / slotCount;
		for (int index = 0; index < labels.Count; index++)
		{
			int value = Convert.ToInt32(axis.apxn[index]);
			int position = CalculateDateDifference(startDate, value, minimum, axis.apyi().__n7a61b53701befdae0eeeffae());
			// Centers the label in its slot. Position 2 gives 2 * 30 + 15 = 75.
			float offsetY = slotHeight * position;
			offsetY += slotHeight / 2f;
			float labelY;
			// When the flag is true, offsetY counts down from the top (points[0].Y - affp()).
			// Otherwise it counts up from points[0].Y.
			if (axis.__n73475cb40a568e8da8a045ce())
			{
				labelY = points[0].Y - metrics.ajmy().affp() + offsetY;
			}
			else
			{
				labelY = points[0].Y - offsetY;
			}
			// In None mode nothing is drawn, but the loop still runs to the end of the labels.
			if (axis.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None)
			{
				continue;
			}
			// Only every Nth label is drawn, where N comes from __n535fa30d7e25dd8a49f15367(). The
			// index, not the value, decides which labels are skipped.
			if (index % axis.__n535fa30d7e25dd8a49f15367() != 0)
			{
				continue;
			}
			string text = "";
			Color color = style.__n6b86b273ff34fce19d6b804e();
			if (useItems)
			{
				string format = "";
				if (index < items.Count)
				{
					format = ((LabelItem2)items[index]).__nd4735e3a265e16eee03f5971();
				}
				bool linked = false;
				if (index < items.Count)
				{
					linked = ((LabelItem2)items[index]).__n6b86b273ff34fce19d6b804e();
				}
				text = TextFormatter2.wtg(metrics.__n3d914f9348c9cc0ff8a79716(), axis.apxn[index], format, linked);
				color = TextFormatter2.wtg(axis.apxn[index], format, color);
			}
			else
			{
				text = FormatCellText(axis, axis.apxn[index]);
				color = TextFormatter2.wtg(axis.apxn[index], style.__nd4735e3a265e16eee03f5971(), color);
			}
			// The box is centered on labelY, with height apxi and halfHeight above and below.
			RectangleF bounds = new RectangleF(labelX, labelY - halfHeight, axis.apxh, axis.apxi);
			DrawRotatedText(context, Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Middle);
		}
		// Ticks are drawn after the labels. Passing crossOffset makes DrawLabelColumns repeat its
		// ticks at the shifted line.
		DrawLabelColumns(context, crossOffset, axis);
	}

	private static void DrawLabelRows(RenderContext3 context, AxisRange axis, int offset, int divisions)
	{
		TextMetrics metrics = axis.apyi();
		FontMetrics fontMetrics = metrics.ajmy();
		// Nothing is drawn when both the major and minor edge kinds are None, or when afjl() is
		// false.
		if (axis.__n3fdba35f04dc8c462986c992() == EdgeKind.None && axis.__n4523540f1504cd17100c4835() == EdgeKind.None)
		{
			return;
		}
		if (!axis.apyk().afjl())
		{
			return;
		}
		PointF[] points = CurveGeometry.ajiu(metrics);
		while (true)
		{
			bool majorInside = false;
			bool majorOutside = false;
			switch (axis.__n3fdba35f04dc8c462986c992())
			{
				case EdgeKind.Cross:
					majorInside = true;
					majorOutside = true;
					break;
				case EdgeKind.Inside:
					majorInside = true;
					break;
				case EdgeKind.Outside:
					majorOutside = true;
					break;
			}
			bool minorInside = false;
			bool minorOutside = false;
			switch (axis.__n4523540f1504cd17100c4835())
			{
				case EdgeKind.Cross:
					minorInside = true;
					minorOutside = true;
					break;
				case EdgeKind.Inside:
					minorInside = true;
					break;
				case EdgeKind.Outside:
					minorOutside = true;
					break;
			}
			PointF start;
			PointF end;
			if (axis.__n73475cb40a568e8da8a045ce())
			{
				start = new PointF(points[0].X, points[0].Y - fontMetrics.affp());
				end = new PointF(points[0].X, points[0].Y);
			}
			else
			{
				start = new PointF(points[0].X, points[0].Y);
				end = new PointF(points[0].X, points[0].Y - fontMetrics.affp());
			}
			// step can be negative, depending on which end is start. The loop tests allow either
			// direction. The rounded comparisons keep a point that float drift moved just past an
			// end.
			float step = (end.Y - start.Y) / divisions;
			float x = start.X;
			float y = start.Y;
			while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y)
				|| Math.Round(y) == Math.Round(start.Y) || Math.Round(y) == Math.Round(end.Y))
			{
				if (majorInside)
				{
					axis.apyk().__n5feceb66ffc86f38d952786c(x, y, x + axis.apyt(), y);
				}
				if (majorOutside)
				{
					axis.apyk().__n5feceb66ffc86f38d952786c(x - axis.apyt(), y, x, y);
				}
				// The minor tick sits halfway back toward the previous major tick. At the first
				// major tick that point lies before start and fails the range check. For example,
				// height 300, divisions 10 and a multiplier of 2 give majors every 60 units and
				// minors 30 units before each.
				float middle = y - axis.__nb7a56873cd771f2c446d369b() * step / 2f;
				if ((start.Y <= middle && middle <= end.Y) || (start.Y >= middle && middle >= end.Y)
					|| Math.Round(middle) == Math.Round(start.Y) || Math.Round(middle) == Math.Round(end.Y))
				{
					if (minorInside)
					{
						axis.apyk().__n5feceb66ffc86f38d952786c(x, middle, x + axis.apyt(), middle);
					}
					if (minorOutside)
					{
						axis.apyk().__n5feceb66ffc86f38d952786c(x - axis.apyt(), middle, x, middle);
					}
				}
				// The multiplier __nb7a56873cd771f2c446d369b() sets how many steps lie between
				// major ticks.
				y += axis.__nb7a56873cd771f2c446d369b() * step;
			}
			// If one major interval is longer than the whole height, only the tick at start was
			// drawn. This adds the minor tick halfway into that interval when it still falls
			// inside the range.
			if (axis.__nb7a56873cd771f2c446d369b() * step > end.Y - start.Y)
			{
				float lastMiddle = y - axis.__nb7a56873cd771f2c446d369b() * step / 2f;
				if ((start.Y <= lastMiddle && lastMiddle <= end.Y) || (start.Y >= lastMiddle && lastMiddle >= end.Y)
					|| Math.Round(lastMiddle) == Math.Round(start.Y) || Math.Round(lastMiddle) == Math.Round(end.Y))
				{
					if (minorInside)
					{
						axis.apyk().__n5feceb66ffc86f38d952786c(x, lastMiddle, x + axis.apyt(), lastMiddle);
					}
					if (minorOutside)
					{
						axis.apyk().__n5feceb66ffc86f38d952786c(x - axis.apyt(), lastMiddle, x, lastMiddle);
					}
				}
			}
			if (offset <= 0)
			{
				return;
			}
			// Second pass: x moves by offset, and setting offset to zero makes the next check
			// return.
			points[0].X += offset;
			offset = 0;
		}
	}

	private static void DrawLabelColumns(RenderContext3 context, int offset, AxisRange axis)
	{
		TextMetrics metrics = axis.apyi();
		FontMetrics fontMetrics = metrics.ajmy();
		if (axis.__n3fdba35f04dc8c462986c992() == EdgeKind.None && axis.__n4523540f1504cd17100c4835() == EdgeKind.None)
		{
			return;
		}
		if (!axis.apyk().afjl())
		{
			return;
		}
		PointF[] points = CurveGeometry.ajiu(metrics);
		while (true)
		{
			bool majorInside = false;
			bool majorOutside = false;
			switch (axis.__n3fdba35f04dc8c462986c992())
			{
				case EdgeKind.Cross:
					majorInside = true;
					majorOutside = true;
					break;
				case EdgeKind.Inside:
					majorInside = true;
					break;
				case EdgeKind.Outside:
					majorOutside = true;
					break;
			}
			PointF start;
			PointF end;
			if (axis.__n73475cb40a568e8da8a045ce())
			{
				start = new PointF(points[0].X, points[0].Y - fontMetrics.affp());
				end = new PointF(points[0].X, points[0].Y);
			}
			else
			{
				start = new PointF(points[0].X, points[0].Y);
				end = new PointF(points[0].X, points[0].Y - fontMetrics.affp());
			}
			Affine2D startDate = axis.__nd4735e3a265e16eee03f5971();
			double unitCount;
			// For apyj() of 0 and Years, the height is split into date slots counted the same way
			// as in DrawLabels, plus one. Otherwise it is split into maximum minus minimum units.
			if ((int)axis.apyj() == 0 && axis.__n4e07408562bedb8b60ce05c1() == Direction.Years)
			{
				unitCount = CalculateDateDifference(startDate, (int)axis.__nb17ef6d19c7a5b1ee83b907c(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.apyi().__n7a61b53701befdae0eeeffae()) + 1;
			}
			else
			{
				unitCount = axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4();
			}
			// With a range of 12 units and a height of 300, each unit is 25 long.
			float unitLength = (float)((end.Y - start.Y) / unitCount);
			float x = start.X;
			float y = start.Y;
			while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y)
				|| Math.Round(y) == Math.Round(start.Y) || Math.Round(y) == Math.Round(end.Y))
			{
				if (majorInside)
				{
					axis.apyk().__n5feceb66ffc86f38d952786c(x, y, x + axis.apyt(), y);
				}
				if (majorOutside)
				{
					axis.apyk().__n5feceb66ffc86f38d952786c(x - axis.apyt(), y, x, y);
				}
				// The step is the same every time: the date distance from the start to one major
				// interval after it. If that distance is zero, y would never move, so the loop
				// stops there.
				int majorSpan = CalculateDateDifference(startDate, AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.apyi().__n7a61b53701befdae0eeeffae()), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.apyi().__n7a61b53701befdae0eeeffae());
				if (majorSpan <= 0)
				{
					break;
				}
				// A span of 3 units at a unitLength of 25 moves y by 75.
				y += unitLength * majorSpan;
			}
			bool minorInside = false;
			bool minorOutside = false;
			switch (axis.__n4523540f1504cd17100c4835())
			{
				case EdgeKind.Cross:
					minorInside = true;
					minorOutside = true;
					break;
				case EdgeKind.Inside:
					minorInside = true;
					break;
				case EdgeKind.Outside:
					minorOutside = true;
					break;
			}
			// Minor ticks get their own pass from start with the minor interval. Their length is
			// apyu() rather than apyt().
			x = start.X;
			y = start.Y;
			while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y)
				|| Math.Round(y) == Math.Round(start.Y) || Math.Round(y) == Math.Round(end.Y))
			{
				if (minorInside)
				{
					axis.apyk().__n5feceb66ffc86f38d952786c(x, y, x + axis.apyu(), y);
				}
				if (minorOutside)
				{
					axis.apyk().__n5feceb66ffc86f38d952786c(x - axis.apyu(), y, x, y);
				}
				int minorSpan = CalculateDateDifference(startDate, AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.apyi().__n7a61b53701befdae0eeeffae()), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.apyi().__n7a61b53701befdae0eeeffae());
				if (minorSpan <= 0)
				{
					break;
				}
				y += unitLength * minorSpan;
			}
			if (offset <= 0)
			{
				return;
			}
			points[0].X += offset;
			offset = 0;
		}
	}
}
