using System;
using System.Collections;
using System.Drawing;

internal partial struct SeriesLayout
{
	/// <summary>
	/// Lays out one category row at a time. Each row's vertical position comes from its distance to
	/// the category axis bound, and each series' horizontal extent comes from its value as a
	/// percentage of the category total. Within a row, bar entries are collected in order and drawn
	/// once every series has been processed. Label anchors are gathered across all rows and placed
	/// in one pass at the end.
	/// </summary>
	private static void LayoutTree(RenderContext context, ChartArea area, float position, double ratio)
	{
		LayoutEngine engine = area.akaz();
		AxisRange valueAxis = area.akbb();
		AxisRange categoryAxis = area.akau();
		ArrayList arrayList = new ArrayList();
		int val = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int val2 = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		AxisScale range = categoryAxis.__nd4735e3a265e16eee03f5971();
		// The +1 counts both ends, so a difference of 4 intervals gives 5 slots.
		int unit_z = GridRenderer.DateDifference(range, val, val2, area.__n7a61b53701befdae0eeeffae()) + 1;
		float height = area.akbf().aftf() / (float)unit_z;
		float unit_width = area.akbf().aftd(true, unit_z, 1);
		float left = area.akbf().afti();
		// The area value is a percentage of the slot width; with unit_width 40 and a value of 50,
		// size is 20.
		float size = unit_width * area.__n670671cd97404156226e5079() / 100f;
		ArrayList arrayList2 = ListBuilder.awya(area.akaz().omi(), area.__n7a61b53701befdae0eeeffae());
		int count = arrayList2.Count;
		for (int i = 0; i < count; i++)
		{
			ArrayList sampleList = new ArrayList();
			int result = int.Parse(arrayList2[i].ToString());
			result = GridRenderer.StartOfInterval(range, result, area.__n7a61b53701befdae0eeeffae());
			// The row offset is measured from the category axis bound in whole intervals. Each
			// interval moves the row by one slot height.
			int def = GridRenderer.DateDifference(range, result, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), area.__n7a61b53701befdae0eeeffae());
			float categoryOffset = (float)(height * def);
			float labelY = categoryOffset + size / 2f;
			// The offset is subtracted from the area value, so it is counted from that edge rather
			// than added to it.
			labelY = area.akbf().aftc() - labelY;
			IList cellCollection = engine.omr();
			for (int id = 0; id < cellCollection.Count; id++)
			{
				DataSeries2 series = (DataSeries2)cellCollection[id];
				int seriesIndex = series.afwg();
				ValueList values = series.afvs();
				int pointIndex = i;
				if (categoryAxis.__n2c624232cdd221771294dfbb())
				{
					// When the axis flag is set, points are read in reverse; with count 5, i = 1
					// reads point 3.
					pointIndex = count - 1 - pointIndex;
				}
				DataPoint2 point = values.hgz(pointIndex);
				if (point == null || point.__n5feceb66ffc86f38d952786c())
				{
					continue;
				}
				double total = MathHelper.aduq(cellCollection, pointIndex);
				// A zero total would make the percentage scaling below divide by zero, so that
				// point is skipped.
				if (total == 0.0)
				{
					continue;
				}
				double valueRight = point.__n8527a891e224136950ff32ca();
				double valueBelow = valueRight;
				// This overload can rewrite valueRight and fill valueBelow. A false result drops
				// the point from both drawing and labelling.
				if (!MathHelper.aduq(ref valueRight, out valueBelow, cellCollection, id, pointIndex, valueAxis, total))
				{
					continue;
				}
				// The value is turned into a percentage of the total, divided by the axis span and
				// scaled by aftd. For example, 30 of 60 gives 50; a span of 100 gives 0.5; times
				// 200 gives 100.
				float unitX = (float)valueRight * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * area.akbf().aftd();
				float unitY = (float)valueBelow * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * area.akbf().aftd();
				float labelX;
				if (!valueAxis.__n2c624232cdd221771294dfbb())
				{
					labelX = position + (unitY - unitX);
				}
				else
				{
					// On a reversed value axis the offset is mirrored around position and the
					// width is negated, so the bar extends the other way.
					labelX = position - (unitY - unitX);
					unitX = -unitX;
				}
				// InsertEntry and the drawing loop below read these slots by index: 2 and 3 give
				// the bar's start and width.
				object[] entry = new object[5];
				entry[0] = point;
				entry[1] = labelY;
				entry[2] = labelX;
				entry[3] = unitX;
				entry[4] = valueBelow;
				InsertEntry(valueRight, entry, sampleList, valueAxis);
				PointF anchor = ComputeAnchorPoint(area, labelY, unit_width, left, labelX, unitX);
				object[] label = new object[3];
				label[0] = seriesIndex;
				label[1] = pointIndex;
				label[2] = anchor;
				arrayList.Add(label);
			}
			// Segments are drawn only after every series of the row has been inserted, so they
			// come out in sorted order.
			for (int dot = 0; dot < sampleList.Count; dot++)
			{
				object[] item = (object[])sampleList[dot];
				DataPoint2 dataPoint = (DataPoint2)item[0];
				ResolveSegments(context, dataPoint, area, (float)item[1], unit_width, left, (float)item[2], (float)item[3], (double)item[4]);
			}
			// The list is reused for the next row.
			sampleList.Clear();
		}
		PlaceLabels(context, area, arrayList);
	}

	/// <summary>
	/// Keeps entries sorted ascending by start plus width. For example, with existing ends 10 and
	/// 30, a new end of 20 is inserted at index 1. On equal ends, the value's sign and the axis
	/// flag decide whether the new entry goes before or after the match.
	/// </summary>
	private static void InsertEntry(double value, object[] entry, ArrayList entries, AxisRange axis)
	{
		axis.aqnd();
		float unit_y = (float)entry[2] + (float)entry[3];
		if (entries.Count == 0)
		{
			entries.Add(entry);
			return;
		}
		for (int num = 0; num < entries.Count; num++)
		{
			object[] current = (object[])entries[num];
			float currentY = (float)current[2] + (float)current[3];
			if (unit_y < currentY)
			{
				entries.Insert(num, entry);
				return;
			}
			if (unit_y == currentY)
			{
				bool before = axis.__n2c624232cdd221771294dfbb() ? value > 0.0 : value < 0.0;
				if (before)
				{
					entries.Insert(num, entry);
				}
				else
				{
					entries.Insert(num + 1, entry);
				}
				return;
			}
			// No earlier entry ends later, so the new one goes last.
			if (num == entries.Count - 1)
			{
				entries.Add(entry);
				return;
			}
		}
	}

	/// <summary>
	/// The corner passed to GetLabelCorner depends on bar direction and on which side of afth the
	/// bar's end lies. The distance passed is twice the gap to afth. The y value is moved up by
	/// half of width plus depth times the sine of the area angle, which is converted from degrees
	/// to radians.
	/// </summary>
	private static PointF ComputeLabelPoint(ChartArea area, float x, float width, float depth, float start, float length)
	{
		float end = start + length;
		float limit = area.akbf().afth();
		PointF xFrom;
		if (end <= limit)
		{
			int corner = start > end ? 0 : 3;
			float distance = 2f * (limit - end);
			xFrom = BarChartLayout.GetLabelCorner(area, x, distance, depth, corner);
		}
		else
		{
			int corner = start > end ? 1 : 2;
			float distance = 2f * (end - limit);
			xFrom = BarChartLayout.GetLabelCorner(area, x, distance, depth, corner);
		}
		PointF xTo = BarChartLayout.GetLabelCorner(area, x, 1f, depth, 0);
		float height = depth * (float)Math.Sin(area.__n59e19706d51d39f66711c265() * 3.1415926535897931 / 180.0);
		return new PointF(xFrom.X, xTo.Y - (width + height) / 2f);
	}

	/// <summary>
	/// Uses the bar's midpoint. With start 10 and length 20 the midpoint is 20; against an afth of
	/// 50 that gives distance 60 and corner 0.
	/// </summary>
	private static PointF ComputeAnchorPoint(ChartArea area, float x, float width, float depth, float start, float length)
	{
		start += length / 2f;
		float limit = area.akbf().afth();
		float distance;
		if (start <= limit)
		{
			distance = 2f * (limit - start);
			return BarChartLayout.GetLabelCorner(area, x - width / 2f, distance, depth, 0);
		}
		distance = 2f * (start - limit);
		return BarChartLayout.GetLabelCorner(area, x - width / 2f, distance, depth, 1);
	}

	/// <summary>
	/// Sizes each recorded label and fits its rectangle around the anchor. The text call is then
	/// repeated with the label's own value.
	/// </summary>
	private static void PlaceLabels(RenderContext context, ChartArea area, ArrayList entries)
	{
		LayoutEngine engine = area.akaz();
		for (int num = 0; num < entries.Count; num++)
		{
			object[] entry = (object[])entries[num];
			int seriesIndex = (int)entry[0];
			int pointIndex = (int)entry[1];
			PointF end = (PointF)entry[2];
			LabelInfo label = engine.oml(seriesIndex).afvs().hgz(pointIndex).aqkl();
			SizeF sizeF = TextFormatter2.xfv(context, area.akau(), engine, seriesIndex, pointIndex, (int)area.akbf().aftd());
			// By default the label is centred horizontally; a width of 40 starts it 20 left of the
			// anchor. For the four listed kinds it starts at the anchor instead.
			float unitXPoint = -sizeF.Width / 2f;
			if (area.__n6b51d431df5d7f141cbececc() == (ElementKind2)9
				|| area.__n6b51d431df5d7f141cbececc() == (ElementKind2)53
				|| area.__n6b51d431df5d7f141cbececc() == (ElementKind2)31
				|| area.__n6b51d431df5d7f141cbececc() == (ElementKind2)24)
			{
				unitXPoint = 0f;
			}
			// The int casts truncate fractional positions and sizes.
			label.atse().hhm = new Rectangle((int)(end.X + unitXPoint), (int)(end.Y - sizeF.Height / 2f), (int)sizeF.Width, (int)sizeF.Height);
			label.atse().hii();
			TextFormatter2.xfv(context, area.akau(), engine, seriesIndex, pointIndex, label.atse().hhl);
		}
	}
}
