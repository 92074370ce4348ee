/*
 * Lays out and draws the bars of one clustered bar series and collects the data needed to place
 * their labels afterwards. BuildLabelRows picks the category and value axes by the series' axis
 * kind, splits the plot width into category slots, and works out each bar's width, position and
 * height. It draws error bars, then clips the bar to the plot area and draws it through
 * DrawAxisSegment. For each bar that is kept it adds an object[5] row. DrawLabelRows unpacks those
 * rows in the same order and passes them to PlaceLabel, so both methods must agree on that layout.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarChartLayout
{
	/// <summary>
	/// Returns one row per drawn bar: series number, category index, clipped bounds, category axis
	/// and label-above flag. crossValue is rescaled through MathUtil2.axcg the same way as the
	/// value axis limits.
	/// </summary>
	private static ArrayList BuildLabelRows(RenderContext context, DataSeries2 series, Rectangle plotArea, float baseline, double crossValue)
	{
		ChartModel chart = series.moy();
		DataSeries seriesSet = chart.agdh();
		AxisKind axisKind = series.mpr();
		// These defaults of 0 and 1.5 are used only when aqst finds no settings for this axis
		// kind.
		float overlap = 0f;
		float gapWidth = 1.5f;
		DataSeries2 groupSettings = chart.agdh().aqst(axisKind);
		if (groupSettings != null)
		{
			// Both settings are divided by 100 before use, so a stored 150 becomes 1.5.
			overlap = groupSettings.__n4ec9599fc203d176a301536c() / 100f;
			gapWidth = groupSettings.__n4523540f1504cd17100c4835() / 100f;
		}

		AxisScale categoryAxis;
		AxisScale valueAxis;
		int seriesCount;
		ArrayList categories;
		if (axisKind != AxisKind.Primary)
		{
			categoryAxis = chart.agdd();
			valueAxis = chart.agdk();
			seriesCount = seriesSet.aqsr(AxisKind.Secondary);
			categories = ListHelper.hle((IList)chart.agdh().aqss(), series.moy().__n7a61b53701befdae0eeeffae());
		}
		else
		{
			categoryAxis = chart.agdc();
			valueAxis = chart.agdj();
			seriesCount = seriesSet.aqsr(AxisKind.Primary);
			categories = ListHelper.hle((IList)chart.agdh().aqsq(), series.moy().__n7a61b53701befdae0eeeffae());
		}

		double maximum = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil2.axcg(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		double minimum = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil2.axcg(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		crossValue = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil2.axcg(crossValue) : crossValue;

		ArrayList rows = new ArrayList();
		int count = categories.Count;
		ValueRange range = categoryAxis.__n86e50149658661312a9e0b35();
		int axisMinimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		int axisMaximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int slotCount = 0;
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
		{
			// When either flag is true, one more slot is added than ScaleMath.axdc returns.
			// Otherwise the count is raised to at least 1, so the division below never divides by
			// zero.
			slotCount = ScaleMath.axdc(range, axisMaximum, axisMinimum, series.moy().__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			slotCount = ScaleMath.axdc(range, axisMaximum, axisMinimum, series.moy().__n7a61b53701befdae0eeeffae());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		double slotWidth = (double)plotArea.Width / (double)slotCount;
		for (int index = 0; index < count; index++)
		{
			DataPoint3 point = series.mpg().opl(index);
			// Each slot holds seriesCount bars, minus the overlap between them, plus one gap. For
			// example, a 120-pixel slot with 2 series, overlap 0 and gap 1.5 gives 120 / 3.5 ≈
			// 34.29 per bar.
			float barWidth = (float)(slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
			float overlapWidth = barWidth * overlap;
			float gapSize = barWidth * gapWidth;
			// int.Parse throws if a category's text is not a whole number.
			int categoryValue = int.Parse(categories[index].ToString());
			categoryValue = ScaleMath.axda(range, categoryValue, series.moy().__n7a61b53701befdae0eeeffae());
			int slotIndex = ScaleMath.axdc(range, categoryValue, axisMinimum, series.moy().__n7a61b53701befdae0eeeffae());
			float offset = (float)(slotWidth * slotIndex);
			if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__ne29c9c180c6279b0b02abd6a())
			{
				// Moves the slot start back by half a slot. For example, slotIndex 1 with
				// slotWidth 100 starts at 50 instead of 100.
				offset -= (float)(slotWidth / 2d);
			}

			float left;
			if (!categoryAxis.__n2c624232cdd221771294dfbb())
			{
				left = plotArea.X + offset + gapSize / 2f + 1f;
			}
			else
			{
				// When the category axis flag is set, the bar is placed by measuring from the
				// right edge of the plot instead of the left.
				left = plotArea.X + plotArea.Width - offset - gapSize / 2f - barWidth - 1f;
			}

			int seriesIndex = seriesSet.aqsr(series, axisKind, new ArgumentKind[1] { ArgumentKind.BarClustered });
			// If the series is not found among the clustered bars, the rows gathered so far are
			// returned and later categories are dropped.
			if (seriesIndex == -1)
			{
				return rows;
			}
			int seriesNumber = series.mpu();
			if (!categoryAxis.__n2c624232cdd221771294dfbb())
			{
				// Each earlier series in the cluster shifts this bar by one bar width less the
				// overlap. With overlap 0, the second series sits 34.29 pixels further along.
				left += seriesIndex * (barWidth - overlapWidth);
			}
			else
			{
				left -= seriesIndex * (barWidth - overlapWidth);
			}

			// Empty points are skipped only after the position maths, so they still take up their
			// place in the cluster.
			if (point == null || point.__n5feceb66ffc86f38d952786c())
			{
				continue;
			}

			double value = point.__n8527a891e224136950ff32ca();
			// A value above crossValue gives a negative height. For example, cross 0, value 50,
			// range 0–100 and plot height 200 gives −100.
			float height = (float)(crossValue - value) / (float)(maximum - minimum) * plotArea.Height;
			bool isZeroHeight = height == 0f;

			AxisScale2 errorBars = series.mpa();
			if (errorBars != null && errorBars.__n4e07408562bedb8b60ce05c1() != ItemState.Hidden)
			{
				PointF origin = new PointF(left + barWidth / 2f, baseline);
				double plusAmount = 0d;
				double minusAmount = 0d;
				switch (errorBars.__ne7f6c011776e8db7cd330b54())
				{
				case LabelMode.Custom:
					plusAmount = errorBars.__n4b227777d4dd1fc61c6f884f().Count > index ? errorBars.axdx(errorBars.__n4b227777d4dd1fc61c6f884f()[index]) : 0d;
					minusAmount = errorBars.__nef2d127de37b942baad06145().Count > index ? errorBars.axdx(errorBars.__nef2d127de37b942baad06145()[index]) : 0d;
					break;
				case LabelMode.FixedValue:
					plusAmount = errorBars.__nd4735e3a265e16eee03f5971();
					minusAmount = plusAmount;
					break;
				case LabelMode.Percentage:
					// A percentage is taken of the absolute value, so negative points get error
					// bars of the same size as positive ones.
					plusAmount = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
					minusAmount = plusAmount;
					break;
				}
				float plusLength = (float)plusAmount / (float)(maximum - minimum) * plotArea.Height;
				float minusLength = (float)minusAmount / (float)(maximum - minimum) * plotArea.Height;
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					// The error bar origin moves from the baseline to the bar's end, in a
					// direction that depends on the value axis flag.
					origin.Y -= height;
				}
				else
				{
					origin.Y += height;
				}
				errorBars.axdx(origin, plusLength, minusLength);
			}

			float top = baseline;
			// When the flag is set, a negative height is flipped and the bar grows down from the
			// baseline, while a positive one grows up. Without the flag the directions are
			// swapped.
			if (valueAxis.__n2c624232cdd221771294dfbb())
			{
				if (height < 0f)
				{
					height = -height;
				}
				else
				{
					top -= height;
				}
			}
			else if (height < 0f)
			{
				height = -height;
				top -= height;
			}

			// One extra pixel is added to the height, so the bar overlaps the baseline.
			RectangleF bounds = new RectangleF(left, top, barWidth, height + 1f);
			if (bounds.Y < plotArea.Y)
			{
				bounds.Height -= plotArea.Y - bounds.Y;
				bounds.Y = plotArea.Y;
			}
			// The bottom is trimmed only when it overshoots the plot by more than one pixel, and
			// then it is cut back to the plot bottom exactly.
			if (bounds.Bottom > plotArea.Bottom + 1)
			{
				bounds.Height -= bounds.Bottom - plotArea.Bottom;
			}
			if (!(bounds.Right >= plotArea.X) || !(bounds.Left <= plotArea.Right))
			{
				continue;
			}
			if (bounds.X < plotArea.X)
			{
				bounds.Width -= plotArea.X - bounds.X;
				bounds.X = plotArea.X;
			}
			else if (bounds.Right > plotArea.Right)
			{
				bounds.Width -= bounds.Right - plotArea.Right;
			}
			// Bars clipped below about a third of their width are dropped. For example, barWidth
			// 34 needs width + 1 ≥ 11.
			if (!(bounds.Width + 1f >= (barWidth - 1f) / 3f))
			{
				continue;
			}

			// Zero-height bars are not drawn but still get a label row.
			if (!isZeroHeight)
			{
				DrawAxisSegment(context, point, bounds, chart.__ne7f6c011776e8db7cd330b54(series.__n0b918943df0962bc7a1824c0()).ufb(seriesNumber), baseline, valueAxis);
			}

			object[] row = new object[5];
			bool labelAbove;
			if (bounds.Y < baseline)
			{
				labelAbove = true;
			}
			else if (value == 0d)
			{
				// At a zero value the label side follows the value axis flag, because the bounds
				// give no direction.
				labelAbove = !valueAxis.__n2c624232cdd221771294dfbb();
			}
			else
			{
				labelAbove = false;
			}
			row[0] = seriesNumber;
			row[1] = index;
			row[2] = bounds;
			row[3] = categoryAxis;
			row[4] = labelAbove;
			rows.Add(row);
		}
		return rows;
	}

	private static void DrawAxisSegment(RenderContext context, DataPoint3 point, RectangleF bounds, Color color, float baseline, AxisScale valueAxis)
	{
		// The bounds are copied onto the point when there is a fill or xkj().axdm() holds. This
		// happens before the narrow-bar snap below.
		if ((int)point.xki().__n4b227777d4dd1fc61c6f884f() != 0 || point.xkj().axdm())
		{
			point.__n5feceb66ffc86f38d952786c(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
		}
		if (bounds.Width < 10f)
		{
			bounds.X = (int)bounds.X;
		}

		// The series-level setting is used unless the point's own xki().hnb is false, in which
		// case the point's value replaces it.
		bool invertIfNegative = point.xkg().opl().mpd().__n5feceb66ffc86f38d952786c();
		if (!point.xki().hnb)
		{
			invertIfNegative = point.xki().__n5feceb66ffc86f38d952786c();
		}

		bool isInverted = false;
		// The 2-pixel tolerance stops bars ending at the baseline from being treated as lying on
		// the other side.
		if (invertIfNegative && ((bounds.Bottom - 2f > baseline && !valueAxis.__n2c624232cdd221771294dfbb()) || (bounds.Y + 2f < baseline && valueAxis.__n2c624232cdd221771294dfbb())))
		{
			isInverted = true;
		}

		if ((int)point.xki().__n4b227777d4dd1fc61c6f884f() != 0)
		{
			using (Brush brush = BrushFactory.uez(point.xki(), bounds, isInverted))
			{
				// The fill rectangle is raised half a pixel before painting.
				bounds.Y -= 0.5f;
				context.__n6b86b273ff34fce19d6b804e(brush, bounds);
			}
		}

		// The outline rectangle shrinks by half of the xkj line value, but only in dimensions
		// larger than that half.
		if (bounds.Width > point.xkj().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c() / 2d)
		{
			bounds.Width -= (float)(point.xkj().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c() / 2d);
		}
		if (bounds.Height > point.xkj().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c() / 2d)
		{
			bounds.Height -= (float)point.xkj().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c() / 2f;
		}
		GraphicsHelper.xir(context, bounds, point.xkj());

		bool aboveBaseline = false;
		if (bounds.Bottom - 2f < baseline)
		{
			aboveBaseline = true;
		}

		// The black edge lines are drawn only when the point asks for them and it has a fill or a
		// nonzero xkj value.
		if (!point.__n535fa30d7e25dd8a49f15367())
		{
			return;
		}
		if ((int)point.xki().__n4b227777d4dd1fc61c6f884f() == 0 && (int)point.xkj().__nd4735e3a265e16eee03f5971() == 0)
		{
			return;
		}

		using (Pen pen = new Pen(Color.Black, 2f))
		{
			int offset = 2;
			int inset = 1;
			GraphicsPath path = new GraphicsPath();
			path.AddLine(bounds.Right + inset, bounds.Y + offset, bounds.Right + inset, bounds.Bottom + inset);
			// The bottom edge is skipped for bars whose bottom is near or above the baseline, so
			// only the right edge is drawn.
			if (!aboveBaseline)
			{
				path.AddLine(bounds.X + offset, bounds.Bottom + inset, bounds.Right + inset, bounds.Bottom + inset);
			}
			context.__n5feceb66ffc86f38d952786c(pen, path);
		}
	}

	private static void DrawFilledRegion(RenderContext context, BandModel band, RectangleF bounds)
	{
		if ((int)band.agap().__n4b227777d4dd1fc61c6f884f() != 0)
		{
			using (Brush brush = BrushFactory.uez(band.agap(), bounds))
			{
				context.__n6b86b273ff34fce19d6b804e(brush, bounds);
			}
		}
		if (!band.agaq().axdm())
		{
			return;
		}
		if (bounds.Width > band.agaq().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c() / 2d)
		{
			bounds.Width -= (float)band.agaq().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c() / 2f;
		}
		// Very thin regions are raised to a height of 1, so they still get an outline.
		if (bounds.Height < 1f)
		{
			bounds.Height = 1f;
		}
		GraphicsHelper.xir(context, bounds, band.agaq());
	}

	internal static void DrawLabelRows(RenderContext context, ChartModel chart, ArrayList rows)
	{
		for (int i = 0; i < rows.Count; i++)
		{
			object[] array = (object[])rows[i];
			int temporaryCount = (int)array[0];
			int targetStartingIndex = (int)array[1];
			RectangleF columnRange = (RectangleF)array[2];
			AxisScale item = (AxisScale)array[3];
			bool isMarker = (bool)array[4];
			// The chart value is multiplied by MathUtil2.axca and truncated to an int before being
			// passed on.
			int drawCount = (int)(chart.__nd4735e3a265e16eee03f5971() * MathUtil2.axca);
			PlaceLabel(context, item, temporaryCount, targetStartingIndex, columnRange, isMarker, drawCount);
		}
	}
}
