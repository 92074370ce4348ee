internal partial struct BarChartLayout
{
	/// <summary>
	/// Returns the two side-edge points of one bar, each from GetLabelCorner. The slot index is
	/// measured against the middle of the plot width. Bars past the middle, and every bar on a
	/// reversed axis, start at a depth that grows by two bar widths between the points. Bars on the
	/// near half start at a depth that shrinks by the same step.
	/// </summary>
	internal static System.Drawing.PointF[] BuildRadialPoints(RenderContext context, ChartArea area, float position, float shift, float value, float barWidth, int index, int count)
	{
		float depth;
		float size;
		// The gap width is a percentage of the bar width: barWidth 20 with gap width 50 gives a
		// gap of 10.
		float gap = barWidth * area.GetGapWidth() / 100f;
		System.Drawing.PointF[] points = new System.Drawing.PointF[2];
		float baseline = area.GetPlotArea().GetBaseline();
		AxisRange range = area.GetAxisRange();
		float slotWidth = area.GetPlotArea().GetWidth() / count;
		// Kept as a float so an odd count splits between slots: count 5 gives 2.5.
		float middle = count / 2f;
		if (range.IsReversed())
		{
			// Mirrors the slot on a reversed axis: with count 4, index 1 becomes 4.
			index = count + 1 - index;
		}
		// After mirroring, a reversed axis always takes this branch, whatever the index.
		if (index > middle || range.IsReversed())
		{
			// Example: width 400 and count 4 give slotWidth 100 and middle 2. Index 3 with gap 10
			// and barWidth 20 gives ((1 * 100) - 5 - 20) * 2 = 150.
			depth = ((index - middle) * slotWidth - gap / 2f - barWidth) * 2f;
			if (value <= baseline)
			{
				// The subtraction order keeps the size non-negative, and the corner index records
				// which side of the baseline the value lies on.
				size = 2f * (baseline - value);
				points[0] = GetLabelCorner(area, position + shift, size, depth, 3);
				depth += barWidth * 2f;
				points[1] = GetLabelCorner(area, position + shift, size, depth, 3);
			}
			else
			{
				size = 2f * (value - baseline);
				points[0] = GetLabelCorner(area, position + shift, size, depth, 2);
				depth += barWidth * 2f;
				points[1] = GetLabelCorner(area, position + shift, size, depth, 2);
			}
		}
		else
		{
			depth = ((middle - index) * slotWidth + gap / 2f + barWidth) * 2f;
			if (value <= baseline)
			{
				size = 2f * (baseline - value);
				points[0] = GetLabelCorner(area, position + shift, size, depth, 0);
				depth -= barWidth * 2f;
				points[1] = GetLabelCorner(area, position + shift, size, depth, 0);
			}
			else
			{
				size = 2f * (value - baseline);
				points[0] = GetLabelCorner(area, position + shift, size, depth, 1);
				depth -= barWidth * 2f;
				points[1] = GetLabelCorner(area, position + shift, size, depth, 1);
			}
		}
		return points;
	}

	/// <summary>
	/// Box and pyramid take the flat eight-point path, while cylinder and cone take the sampled
	/// curve. A top scale of 1 keeps the top as wide as the base and 0 narrows it to a point. Any
	/// other shape kind draws nothing.
	/// </summary>
	private static void RenderSeries(RenderContext context, DataPoint2 point, ChartArea area, float position, float offsetY, float start, float length, float barWidth, int index, int count)
	{
		DataSeries2 series = point.GetParent().GetSeries();
		switch (series.GetShapeKind())
		{
		case ElementKind.Box:
			ComputeSeriesPoints(context, point, area, position, offsetY, start, length, barWidth, index, count, 1f);
			break;
		case ElementKind.Pyramid:
			ComputeSeriesPoints(context, point, area, position, offsetY, start, length, barWidth, index, count, 0f);
			break;
		case ElementKind.Cylinder:
			RenderSeriesLayer(context, point, area, position, offsetY, start, length, barWidth, index, count, 1f);
			break;
		case ElementKind.Cone:
			RenderSeriesLayer(context, point, area, position, offsetY, start, length, barWidth, index, count, 0f);
			break;
		}
	}

	/// <summary>
	/// Fills eight points and hands them to DrawShadedCube. Points 0 to 3 lie at start and start +
	/// length. Points 4 to 7 form the face shifted down by offsetY, whose extent is pulled toward
	/// the middle as topScale drops.
	/// </summary>
	private static void ComputeSeriesPoints(RenderContext context, DataPoint2 point, ChartArea area, float position, float offsetY, float start, float length, float barWidth, int index, int count, float topScale)
	{
		float gap = barWidth * area.GetGapWidth() / 100f;
		System.Drawing.PointF[] points = new System.Drawing.PointF[8];
		float baseline = area.GetPlotArea().GetBaseline();
		AxisRange range = area.GetAxisRange();
		float bottom = start;
		float top = start + length * (1f - topScale) / 2f;
		float slotWidth = area.GetPlotArea().GetWidth() / count;
		float middle = count / 2f;
		if (range.IsReversed())
		{
			index = count + 1 - index;
		}
		bool flip = false;
		if (index <= middle && !range.IsReversed())
		{
			flip = true;
		}
		int nearCorner;
		int farCorner;
		if (flip)
		{
			nearCorner = 0;
			farCorner = 1;
		}
		else
		{
			nearCorner = 3;
			farCorner = 2;
		}
		// On the first pass a stride of 3 fills slots 0, 3, 4 and 7. It is then set to 1, so the
		// second pass fills 1, 2, 5 and 6.
		int stride = 3;
		for (int row = 0; row < 2; row++)
		{
			float size;
			int cornerIndex;
			// Recomputed from scratch because the previous steps moved the depth by a bar width.
			float depth = ((index - middle) * slotWidth - gap / 2f - barWidth) * 2f;
			if (flip)
			{
				// On the near half the depth is negated and stepped the other way, which mirrors
				// the geometry.
				depth = -depth;
			}
			if (bottom <= baseline)
			{
				size = 2f * (baseline - bottom);
				cornerIndex = nearCorner;
			}
			else
			{
				size = 2f * (bottom - baseline);
				cornerIndex = farCorner;
			}
			points[row] = GetLabelCorner(area, position, size, depth, cornerIndex);
			if (flip)
			{
				depth -= barWidth * 2f;
			}
			else
			{
				depth += barWidth * 2f;
			}
			points[row + stride] = GetLabelCorner(area, position, size, depth, cornerIndex);
			depth = ((index - middle) * slotWidth - gap / 2f - barWidth) * 2f;
			if (flip)
			{
				depth = -depth;
			}
			if (top <= baseline)
			{
				size = 2f * (baseline - top);
				cornerIndex = nearCorner;
			}
			else
			{
				size = 2f * (top - baseline);
				cornerIndex = farCorner;
			}
			// AdjustAngle moves the depth by barWidth * (1 - topScale) toward the bar's centre
			// line. For topScale 0 that is one bar width, which is halfway across the doubled
			// step.
			System.Drawing.PointF cornerPoint = GetLabelCorner(area, position, size, AdjustAngle(depth, flip, barWidth, topScale), cornerIndex);
			points[row + 4].X = cornerPoint.X;
			points[row + 4].Y = cornerPoint.Y + offsetY;
			// Only a full-width top steps to its second edge. For a pyramid the step is skipped,
			// so both top points land on the same apex.
			if (topScale == 1f)
			{
				if (flip)
				{
					depth -= barWidth * 2f;
				}
				else
				{
					depth += barWidth * 2f;
				}
			}
			cornerPoint = GetLabelCorner(area, position, size, AdjustAngle(depth, flip, barWidth, topScale), cornerIndex);
			points[row + stride + 4].X = cornerPoint.X;
			points[row + stride + 4].Y = cornerPoint.Y + offsetY;
			stride = 1;
			bottom += length;
			top += length * topScale;
		}
		DrawShadedCube(context, area, point, points, offsetY);
	}

	/// <summary>
	/// Samples the base and the top as rings keyed by whole degrees from 0 to 360, then passes both
	/// rings to DrawOutline. Each angle a from 0 to 180 also fills 360 - a, since the cosine is the
	/// same for both.
	/// </summary>
	private static void RenderSeriesLayer(RenderContext context, DataPoint2 point, ChartArea area, float position, float offsetY, float start, float length, float barWidth, int index, int count, float topScale)
	{
		float baseline = area.GetPlotArea().GetBaseline();
		System.Collections.Hashtable basePoints = new System.Collections.Hashtable();
		System.Collections.Hashtable topPoints = new System.Collections.Hashtable();
		float center = start + length / 2f;
		float gap = barWidth * area.GetGapWidth() / 100f;
		AxisRange range = area.GetAxisRange();
		float slotWidth = area.GetPlotArea().GetWidth() / count;
		float middle = count / 2f;
		if (range.IsReversed())
		{
			index = count + 1 - index;
		}
		bool flip = false;
		if (index <= middle && !range.IsReversed())
		{
			flip = true;
		}
		// Uses half a bar width instead of a full one, so the curve is centred on the bar's middle
		// rather than starting at its edge.
		float depth = ((index - middle) * slotWidth - gap / 2f - barWidth / 2f) * 2f;
		int nearCorner;
		int farCorner;
		if (flip)
		{
			depth = -depth;
			nearCorner = 0;
			farCorner = 1;
		}
		else
		{
			nearCorner = 3;
			farCorner = 2;
		}
		for (int angle = 0; angle <= 180; angle++)
		{
			float size;
			int cornerIndex;
			double radians = angle * System.Math.PI / 180d;
			float offset = (float)(barWidth * System.Math.Sin(radians));
			// The extent runs from start + length at 0 degrees down to start at 180 degrees.
			float extent = (float)(center + length / 2f * System.Math.Cos(radians));
			if (extent <= baseline)
			{
				size = 2f * (baseline - extent);
				cornerIndex = nearCorner;
			}
			else
			{
				size = 2f * (extent - baseline);
				cornerIndex = farCorner;
			}
			// Hashtable.Add throws on a duplicate key, and at 180 degrees both keys are 180, so
			// the check skips the second add. The result is 361 entries, keys 0 to 360.
			if (!basePoints.ContainsKey(360 - angle))
			{
				basePoints.Add(360 - angle, GetLabelCorner(area, position, size, GetAngleOffset(360 - angle, flip, depth, offset), cornerIndex));
			}
			if (!basePoints.ContainsKey(angle))
			{
				basePoints.Add(angle, GetLabelCorner(area, position, size, GetAngleOffset(angle, flip, depth, offset), cornerIndex));
			}
			// topScale shrinks both the length swing and the sideways offset. For a cone (0) every
			// top point collapses to the centre at the base depth.
			extent = (float)(center + length / 2f * topScale * System.Math.Cos(radians));
			offset = (float)(barWidth * topScale * System.Math.Sin(radians));
			if (extent <= baseline)
			{
				size = 2f * (baseline - extent);
				cornerIndex = nearCorner;
			}
			else
			{
				size = 2f * (extent - baseline);
				cornerIndex = farCorner;
			}
			if (!topPoints.ContainsKey(360 - angle))
			{
				System.Drawing.PointF topPoint = GetLabelCorner(area, position, size, GetAngleOffset(360 - angle, flip, depth, offset), cornerIndex);
				topPoint.Y += offsetY;
				topPoints.Add(360 - angle, topPoint);
			}
			if (!topPoints.ContainsKey(angle))
			{
				System.Drawing.PointF topPoint = GetLabelCorner(area, position, size, GetAngleOffset(angle, flip, depth, offset), cornerIndex);
				topPoint.Y += offsetY;
				topPoints.Add(angle, topPoint);
			}
		}
		DrawOutline(context, point, basePoints, topPoints, offsetY);
	}

	/// <summary>
	/// Returns depth + offset on the flipped near half and depth - offset otherwise. The angle does
	/// not change the result.
	/// </summary>
	private static float GetAngleOffset(int angle, bool flip, float depth, float offset)
	{
		if (flip)
		{
			if (angle > 180)
			{
				return depth + offset;
			}
			return depth + offset;
		}
		if (angle > 180)
		{
			return depth - offset;
		}
		return depth - offset;
	}

	private static float AdjustAngle(float depth, bool flip, float width, float scale)
	{
		if (flip)
		{
			depth -= width * (1f - scale);
		}
		else
		{
			depth += width * (1f - scale);
		}
		return depth;
	}

	/// <summary>
	/// Each item is either null or an object[] holding a DataPoint2 and its PointF[]. DrawSlice is
	/// called for each non-null item with the previous item's points. A null item resets previous
	/// to null for the next one, and lists with fewer than two items draw nothing.
	/// </summary>
	private static void ConnectSeriesPoints(RenderContext context, ChartArea area, System.Collections.IList items)
	{
		if (items.Count > 1)
		{
			System.Drawing.PointF[] previous = null;
			int first = 0;
			// The first non-null item only seeds previous and is not drawn itself.
			while (first < items.Count)
			{
				if (items[first] != null)
				{
					object[] firstEntry = (object[])items[first];
					previous = (System.Drawing.PointF[])firstEntry[1];
					first++;
					break;
				}
				first++;
			}
			for (int i = first; i < items.Count; i++)
			{
				if (items[i] == null)
				{
					previous = null;
					continue;
				}
				object[] entry = (object[])items[i];
				DataPoint2 point = (DataPoint2)entry[0];
				System.Drawing.PointF[] current = (System.Drawing.PointF[])entry[1];
				DrawSlice(context, area, point, previous, current);
				previous = current;
			}
		}
	}
}
