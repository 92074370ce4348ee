internal partial struct PlotLayout
{
    /// <summary>
    /// Maps each slice of chartData to a pixel location inside plotArea and hands the list to
    /// Painter. It returns one four-element array per point whose label reports ablt(): muz(), the
    /// index, the location and categoryRange.
    /// </summary>
    internal static System.Collections.ArrayList CalculatePoints(RenderContext renderContext, ChartData chartData, System.Drawing.Rectangle plotArea, float baseY, double originValue, int pointCount)
    {
		LayoutContext layout = chartData.mug();
		ScaleMode scaleMode = chartData.mux();
		AxisRange valueRange;
		AxisRange categoryRange;
		// The scale mode decides which pair of layout ranges serves as the category axis and which
		// serves as the value axis.
		if (scaleMode == ScaleMode.aqlq)
		{
			categoryRange = layout.__n4a44dc15364204a80fe80e90();
			valueRange = layout.ahbj();
		}
		else
		{
			categoryRange = layout.ahbd();
			valueRange = layout.ahbk();
		}
		double valueMin;
		// When a range's flag is set, its bounds and originValue pass through MathHelper.ayid.
		// This keeps the span and the origin in the same space used for the pixel ratios below.
		if (valueRange.__ne7f6c011776e8db7cd330b54())
		{
			valueMin = MathHelper.ayid(valueRange.__nf5ca38f748a1d6eaf726b8a4());
		}
		else
		{
			valueMin = valueRange.__nf5ca38f748a1d6eaf726b8a4();
		}
		double valueMax;
		if (valueRange.__ne7f6c011776e8db7cd330b54())
		{
			valueMax = MathHelper.ayid(valueRange.__nb17ef6d19c7a5b1ee83b907c());
		}
		else
		{
			valueMax = valueRange.__nb17ef6d19c7a5b1ee83b907c();
		}
		if (valueRange.__ne7f6c011776e8db7cd330b54())
		{
			originValue = MathHelper.ayid(originValue);
		}
		double categoryMin;
		if (categoryRange.__ne7f6c011776e8db7cd330b54())
		{
			categoryMin = MathHelper.ayid(categoryRange.__nf5ca38f748a1d6eaf726b8a4());
		}
		else
		{
			categoryMin = categoryRange.__nf5ca38f748a1d6eaf726b8a4();
		}
		double categoryMax;
		if (categoryRange.__ne7f6c011776e8db7cd330b54())
		{
			categoryMax = MathHelper.ayid(categoryRange.__nb17ef6d19c7a5b1ee83b907c());
		}
		else
		{
			categoryMax = categoryRange.__nb17ef6d19c7a5b1ee83b907c();
		}
		chartData.__n9400f1b21cb527d7fa3d3eab();
		chartData.__nef2d127de37b942baad06145();
		chartData.mur();
		chartData.__n4b227777d4dd1fc61c6f884f();
		chartData.mut();
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		// This is pixels per category unit. For example, a width of 400 with a category range of 0
		// to 8 gives 50.
		double step = plotArea.Width / (categoryMax - categoryMin);
		int count = pointCount;
		// With oye set, the loop count comes from the category maximum instead of pointCount. If
		// __n5feceb66… is also true, the span gets one extra unit so each category owns a whole
		// slot. For example, a width of 400 with a range of 1 to 4 gives a step of 100.
		if (categoryRange.oye)
		{
			count = (int)categoryRange.__nb17ef6d19c7a5b1ee83b907c();
			if (categoryRange.__n5feceb66ffc86f38d952786c())
			{
				step = plotArea.Width / (categoryMax - categoryMin + 1d);
			}
		}
		System.Drawing.Pen pen = null;
		System.Collections.ArrayList points = new System.Collections.ArrayList();
		SliceCollection slices = chartData.muo();
		for (int index = 0; index < count; index++)
		{
			DataPoint2 point = slices.owb(index);
			// A null is stored instead of skipping, so entries in points keep the same index as
			// the slices.
			if (point == null || point.__n5feceb66ffc86f38d952786c() || point.__n6b86b273ff34fce19d6b804e() || point.ydi())
			{
				points.Add(null);
				continue;
			}
			// The previous pen is disposed before the next is made. Only the pen of the last valid
			// point is still alive after the loop for Painter.
			if (pen != null)
			{
				pen.Dispose();
			}
			pen = ShapeDrawer.CreatePen(point.ydf());
			double x = (float)step * (point.__n7a61b53701befdae0eeeffae() - categoryMin);
			// This centres the point in its slot. Continuing the example above, a category value
			// of 2 gives 100 × (2 − 1) + 50 = 150.
			if (categoryRange.__n5feceb66ffc86f38d952786c())
			{
				x += (float)step / 2f;
			}
			// When the flag is set, the x position is mirrored so it is measured leftwards from
			// the right edge.
			if (!categoryRange.__n44cb730c420480a0477b505a())
			{
				x = plotArea.X + x;
			}
			else
			{
				x = plotArea.X + plotArea.Width - x;
			}
			double y = baseY;
			// This is the pixel distance from the origin. For example, a value of 30 with an
			// origin of 10, a range of 0 to 100 and a height of 200 gives 40. Normally that is 40
			// pixels up from baseY.
			double offset = (point.__n8527a891e224136950ff32ca() - originValue) / (valueMax - valueMin) * plotArea.Height;
			ChartAxis2 horizontalErrorBar = chartData.muj();
			System.Drawing.PointF pointF = new System.Drawing.PointF((float)x, baseY);
			if (valueRange.__n44cb730c420480a0477b505a())
			{
				// pointF.Y is offset before both error bars, so each is anchored at the point.
				pointF.Y += (float)offset;
			}
			else
			{
				pointF.Y -= (float)offset;
			}
			double plus = 0.0;
			double minus = 0.0;
			float plusLength = 0f;
			float minusLength = 0f;
			if (horizontalErrorBar != null)
			{
				// The abd alignment reads per-index plus and minus lists and uses 0 when a list is
				// too short. The abc alignment uses one fixed amount for both sides. The aba
				// alignment takes that amount as a percentage of the point's category value.
				switch (horizontalErrorBar.__ne7f6c011776e8db7cd330b54())
				{
				case LabelAlignment.abd:
					if (horizontalErrorBar.__n4b227777d4dd1fc61c6f884f().Count > index)
					{
						plus = horizontalErrorBar.ayjv(horizontalErrorBar.__n4b227777d4dd1fc61c6f884f()[index]);
					}
					else
					{
						plus = 0.0;
					}
					if (horizontalErrorBar.__nef2d127de37b942baad06145().Count > index)
					{
						minus = horizontalErrorBar.ayjv(horizontalErrorBar.__nef2d127de37b942baad06145()[index]);
					}
					else
					{
						minus = 0.0;
					}
					break;
				case LabelAlignment.abc:
					plus = horizontalErrorBar.__nd4735e3a265e16eee03f5971();
					minus = plus;
					break;
				case LabelAlignment.aba:
					plus = horizontalErrorBar.__nd4735e3a265e16eee03f5971() * System.Math.Abs(point.__n7a61b53701befdae0eeeffae()) / 100d;
					minus = plus;
					break;
				}
				// Error amounts are scaled by the category span and width, the same ratio used for
				// x.
				plusLength = (float)(plus / (categoryMax - categoryMin) * plotArea.Width);
				minusLength = (float)(minus / (categoryMax - categoryMin) * plotArea.Width);
				horizontalErrorBar.ayjv(pointF, plusLength, minusLength);
			}
			ChartAxis2 verticalErrorBar = chartData.mui();
			// These are reset so values from the horizontal bar do not leak into the vertical one.
			plus = 0.0;
			minus = 0.0;
			plusLength = 0f;
			minusLength = 0f;
			if (verticalErrorBar != null)
			{
				switch (verticalErrorBar.__ne7f6c011776e8db7cd330b54())
				{
				case LabelAlignment.abd:
					if (verticalErrorBar.__n4b227777d4dd1fc61c6f884f().Count > index)
					{
						plus = verticalErrorBar.ayjv(verticalErrorBar.__n4b227777d4dd1fc61c6f884f()[index]);
					}
					else
					{
						plus = 0.0;
					}
					if (verticalErrorBar.__nef2d127de37b942baad06145().Count > index)
					{
						minus = verticalErrorBar.ayjv(verticalErrorBar.__nef2d127de37b942baad06145()[index]);
					}
					else
					{
						minus = 0.0;
					}
					break;
				case LabelAlignment.abc:
					plus = verticalErrorBar.__nd4735e3a265e16eee03f5971();
					minus = plus;
					break;
				case LabelAlignment.aba:
					plus = verticalErrorBar.__nd4735e3a265e16eee03f5971() * System.Math.Abs(point.__n8527a891e224136950ff32ca()) / 100d;
					minus = plus;
					break;
				}
				// Vertical amounts use the value span and height. The aba alignment takes its
				// percentage of the point's value rather than its category value.
				plusLength = (float)plus / (float)(valueMax - valueMin) * plotArea.Height;
				minusLength = (float)minus / (float)(valueMax - valueMin) * plotArea.Height;
				verticalErrorBar.ayjv(pointF, plusLength, minusLength);
			}
			// The y coordinate repeats the offset applied to pointF.Y, but it is kept as a double
			// until the final PointF is built.
			if (valueRange.__n44cb730c420480a0477b505a())
			{
				y += offset;
			}
			else
			{
				y -= offset;
			}
			System.Drawing.PointF location = new System.Drawing.PointF((float)x, (float)y);
			points.Add(location);
			LabelInfo label = point.ydg();
			if (label.ablt())
			{
				result.Add(new object[4]
				{
					chartData.muz(),
					index,
					location,
					categoryRange
				});
			}
		}
		// If no point was valid, no pen exists yet. The series pen from muk() is used so Painter
		// still receives one.
		if (pen == null)
		{
			pen = ShapeDrawer.CreatePen(chartData.muk());
		}
		// Painter runs two overloads over the same point list: the first takes the pen and the
		// second does not.
		Painter.bbhq(renderContext, chartData, points, pen, plotArea);
		Painter.bbhq(renderContext, chartData, points, plotArea);
		if (pen != null)
		{
			pen.Dispose();
		}
		return result;
	}
}
