/*
 * Measures how much room an axis's labels need next to the plot rectangle A_2 and returns the
 * result as a Size. Along the way it writes label widths, heights and end overhangs onto the
 * AxisScale A_1. It copies the axis values and turns each one into text, using FormatCellValue, a
 * per-item format, or the series number format on a scaled value. TextMeasurer then sizes the
 * texts. The style's rotation value picks one of four paths: an iterative fitting loop that can
 * pass 45 or 90 to the text style and retune the interval, a loop for 0 and ±90 degrees, a fixed
 * computation for 255, and a per-label overhang computation for other angles. Grouped label levels
 * are then added, and the totals are stored on A_1, so callers read A_1's fields and interval only
 * after this returns.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
	/// <summary>
	/// A_0 is passed to every TextMeasurer call. A_4 set means labels are spread along A_2.Height,
	/// otherwise along A_2.Width. A_3 is the count that slotCount is derived from. A_5 supplies the
	/// series kind, the mcu flag and the number format. The returned size is the largest label plus
	/// any group levels.
	/// </summary>
	internal static Size MeasureAxisLabels(RenderContext3 A_0, AxisScale A_1, Rectangle A_2, int A_3, bool A_4, ChartSeries2 A_5)
	{
		// This early exit returns 0×0 without writing odn, odo, odp or odq. It happens when the
		// first check on A_1 fails, the axis is Hidden, or MathUtil2.awkn flags the rectangle.
		if (!A_1.__n19581e27de7ced00ff1ce50b() || A_1.__n6f4b6612125fb3a0daecd279() == LayoutMode2.Hidden || MathUtil2.awkn(A_2))
		{
			return new Size(0, 0);
		}
		bool useAllCategories = false;
		// A Depth axis labels every value. The flag is cleared and the interval forced to 1 before
		// the values are copied, and slotCount later becomes values.Count.
		if (A_1.__n4e07408562bedb8b60ce05c1() == Direction.Depth)
		{
			useAllCategories = true;
			A_1.__ne7f6c011776e8db7cd330b54(false);
			A_1.__n6b86b273ff34fce19d6b804e(1);
		}
		// The clone lets the loop below rewrite entries without changing A_1.odt. Every label loop
		// indexes this copy.
		ArrayList values = (ArrayList)A_1.odt.Clone();
		// When this flag is set, each value is replaced by MathUtil2.awkn of its double, so all
		// formatting below sees the transformed number.
		if (A_1.__ne7f6c011776e8db7cd330b54())
		{
			for (int index = 0; index < values.Count; index++)
			{
				values[index] = MathUtil2.awkn(Convert.ToDouble(values[index]));
			}
		}
		ChartData2 chartData = A_1.oen();
		ArrayList labelItems;
		ArrayList[] labelGroups;
		bool hasItemFormats;
		// Both branches read from the same afnh() source. Whether oeo() is zero picks the item
		// list, the group lists and the hasItemFormats flag together, so the three always match.
		if (A_1.oeo() != 0)
		{
			labelItems = chartData.afnh().aqbr();
			labelGroups = chartData.afnh().aqbu();
			hasItemFormats = chartData.afnh().aqbl;
		}
		else
		{
			labelItems = chartData.afnh().aqbp();
			labelGroups = chartData.afnh().aqbt();
			hasItemFormats = chartData.afnh().aqbk;
		}
		// Grouped labels only count here when groups and items both exist and odu is nonzero. This
		// flag drives the per-label widening and the early break in the first fitting loop.
		bool hasGroupedLabels = labelGroups != null && labelGroups.Length > 0 && labelItems.Count > 0 && A_1.odu != 0;
		TextStyle textStyle = A_1.oet();
		// scale is the divisor used when the text style value is set at the first label of each
		// path.
		float scale = MathUtil2.ScaleByExponent(chartData, A_4);
		// numberFormat and sourceLinked come from the first entry of the series' mbw() list. They
		// are used only for the scaled formatting that multiplies values by a power of ten.
		string numberFormat = A_5.mbw().__n5feceb66ffc86f38d952786c(0).__n6b51d431df5d7f141cbececc();
		bool sourceLinked = A_5.mbw().__n5feceb66ffc86f38d952786c(0).__n3fdba35f04dc8c462986c992();
		string itemFormat = "";
		bool itemFlag = false;
		bool useItemFormats = false;
		TokenKind3 kind = A_5.__n4a44dc15364204a80fe80e90();
		// For percent stacked kinds, the text style flag alone enables item formats. For other
		// kinds, item formats also need at least one item, and groups together with items enable
		// them by themselves.
		bool scaledKind = kind == TokenKind3.PercentStacked3D || kind == TokenKind3.PercentStacked;
		if (scaledKind)
		{
			if (textStyle.__n4e07408562bedb8b60ce05c1())
			{
				useItemFormats = true;
			}
		}
		else
		{
			if (textStyle.__n4e07408562bedb8b60ce05c1() && labelItems.Count > 0)
			{
				useItemFormats = true;
			}
			if (labelGroups != null && labelGroups.Length > 0 && labelItems.Count > 0)
			{
				useItemFormats = true;
			}
		}
		SizeF labelArea = new SizeF(0f, 0f);
		int slotCount;
		// slotCount splits the rectangle into label slots. Example: A_3 = 5 with neither flag set
		// gives 4 slots, while A_3 = 1 gives 0, which is raised to 1 so the one-category case does
		// not divide by zero below.
		if (useAllCategories)
		{
			slotCount = values.Count;
		}
		else if (A_1.__n5feceb66ffc86f38d952786c() || chartData.__ne29c9c180c6279b0b02abd6a())
		{
			slotCount = A_3;
		}
		else
		{
			slotCount = A_3 - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		// labelSpan acts as a floor on horizontal paths: the slot width is multiplied by the
		// larger of labelSpan and the interval.
		int labelSpan = MeasureCellHeight(A_1);
		// step is how far the interval moves per adjustment. It is 1 normally, 10 when a slot is
		// under one unit long, and 100 when under a tenth. Example: Height 50 over 200 slots is
		// 0.25 per slot, ratio 2.5, so step is 10; over 1000 slots it is 0.05, ratio 0.5, so step
		// is 100.
		int step = 1;
		if (!A_5.mcu())
		{
			if (A_4)
			{
				if ((float)A_2.Height / (float)slotCount < 1f)
				{
					float ratio = (float)A_2.Height / (float)slotCount * 10f;
					step *= 10;
					if (ratio < 1f)
					{
						step *= 10;
					}
				}
			}
			else if ((float)A_2.Width / (float)slotCount < 1f)
			{
				float ratio = (float)A_2.Width / (float)slotCount * 10f;
				step *= 10;
				if (ratio < 1f)
				{
					step *= 10;
				}
			}
		}
		int width = 0;
		int height = 0;
		int startOffset = 0;
		int endOffset = 0;
		// rotation is read again at the start of every pass of the first loop, because that loop
		// writes to the text style between passes.
		int rotation = textStyle.__nef2d127de37b942baad06145();
		// First path: each pass sizes labelArea from the interval and measures every label. It
		// then either passes 45 or 90 to the text style, shrinks areaRatio by a fifth, moves the
		// interval by step, or breaks. Every change restarts the pass with fresh width, height and
		// offsets.
		if (textStyle.__n7902699be42c8a8e46fbbb45())
		{
			// areaRatio is the share of the cross-axis size each label box may use. Example: it
			// runs 0.55 → 0.44 → 0.352 → 0.2816 while labels fill under half the box; vertical
			// shrinking stops once it is 0.2 or less, horizontal once it is 0.3 or less.
			float areaRatio = 0.55f;
			// These remember the previous pass's size and box extent, so the interval keeps
			// growing only while a pass gives different figures. Without them, identical passes
			// could repeat without end.
			int lastWidth = 0;
			int lastHeight = 0;
			float lastExtent = 0f;
			// Once the interval has stepped back down, intervalFixed stops further interval tuning
			// so the next pass can finish.
			bool intervalFixed = false;
			Size sampleSize = TextMeasurer.lyx(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), textStyle.__n5feceb66ffc86f38d952786c());
			// Passes after the first reuse the cached texts, extents and sizes instead of
			// formatting again. All three arrays are indexed by label position and sized to
			// values.Count.
			int passCount = 0;
			float[,] cachedExtents = new float[values.Count, 2];
			Size[] cachedSizes = new Size[values.Count];
			string[] cachedTexts = new string[values.Count];
			while (true)
			{
				rotation = textStyle.__nef2d127de37b942baad06145();
				width = 0;
				height = 0;
				startOffset = 0;
				endOffset = 0;
				float availableExtent = 0f;
				// With mcu set, every value gets its own slot regardless of the interval. The slot
				// is widened by awkj of the sample's extent, and availableExtent is that slot
				// length.
				if (A_5.mcu())
				{
					SizeF sampleExtent = TextMeasurer.lyw(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), textStyle.__n5feceb66ffc86f38d952786c());
					if (A_4)
					{
						labelArea.Height = (float)A_2.Height / (float)values.Count;
						labelArea.Width = A_2.Width * areaRatio;
						labelArea.Height += MathUtil2.awkj(sampleExtent.Height);
						availableExtent = labelArea.Height;
					}
					else
					{
						labelArea.Width = (float)A_2.Width / (float)values.Count;
						labelArea.Height = A_2.Height * areaRatio;
						labelArea.Width += MathUtil2.awkj(sampleExtent.Width);
						availableExtent = labelArea.Width;
					}
				}
				else if (A_4)
				{
					// The vertical box height is the slot height times the interval. If it cannot
					// hold the sample (its height at 0 degrees, its width at ±90) and the interval
					// is still below slotCount, the interval grows by step and the pass restarts
					// before anything is measured.
					labelArea.Height = (float)A_2.Height / (float)slotCount * A_1.__n535fa30d7e25dd8a49f15367();
					labelArea.Width = A_2.Width * areaRatio;
					if (A_1.__nc2356069e9d1e79ca9243781() && A_1.__n535fa30d7e25dd8a49f15367() < slotCount
						&& ((rotation == 0 && labelArea.Height < sampleSize.Height) || (Math.Abs(rotation) == 90 && labelArea.Height < sampleSize.Width)))
					{
						A_1.__n6b86b273ff34fce19d6b804e(A_1.__n535fa30d7e25dd8a49f15367() + step);
						continue;
					}
					availableExtent = labelArea.Height;
				}
				else
				{
					// Example: Width 400 with 8 slots, interval 2 and labelSpan 1 gives 400 / 8 ×
					// 2 = 100 for the box width.
					if (labelSpan <= A_1.__n535fa30d7e25dd8a49f15367())
					{
						labelArea.Width = (float)A_2.Width / (float)slotCount * A_1.__n535fa30d7e25dd8a49f15367();
					}
					else
					{
						labelArea.Width = (float)A_2.Width / (float)slotCount * labelSpan;
					}
					labelArea.Height = A_2.Height * areaRatio;
					if (A_1.__nc2356069e9d1e79ca9243781()
						&& ((rotation == 0 && labelArea.Width < sampleSize.Width) || (Math.Abs(rotation) == 90 && labelArea.Width < sampleSize.Height)))
					{
						A_1.__n6b86b273ff34fce19d6b804e(A_1.__n535fa30d7e25dd8a49f15367() + step);
						continue;
					}
					availableExtent = labelArea.Width;
				}
				float slotSize = 0f;
				// At 45 degrees each label's box depends on its distance from the far end.
				// slotSize is one slot's length, divided by values.Count under mcu or by slotCount
				// otherwise.
				if (rotation == 45)
				{
					if (A_5.mcu())
					{
						if (A_4)
						{
							slotSize = A_2.Height / values.Count;
						}
						else
						{
							slotSize = A_2.Width / values.Count;
						}
					}
					else if (A_4)
					{
						slotSize = A_2.Height / slotCount;
					}
					else
					{
						slotSize = A_2.Width / slotCount;
					}
				}
				float maxTextLength = 0f;
				float maxTextWidth = 0f;
				for (int labelIndex = 0; labelIndex < values.Count; labelIndex++)
				{
					if (rotation == 45)
					{
						// position counts from either end depending on
						// __n44cb730c420480a0477b505a. Example: Width 300, slotSize 50, position 2
						// gives 300 − 100 − 25 = 175. Boxes smaller than areaRatio of the
						// rectangle are raised to that floor.
						int reverseIndex = values.Count - 1 - labelIndex;
						int position = A_1.__n44cb730c420480a0477b505a() ? labelIndex : reverseIndex;
						if (A_4)
						{
							labelArea.Width = A_2.Width * areaRatio;
							labelArea.Height = A_2.Height - position * slotSize - slotSize / 2f;
						}
						else
						{
							labelArea.Width = A_2.Width - position * slotSize - slotSize / 2f;
							labelArea.Height = A_2.Height * areaRatio;
						}
						if (labelArea.Width < A_2.Width * areaRatio)
						{
							labelArea.Width = A_2.Width * areaRatio;
						}
						if (labelArea.Height < A_2.Height * areaRatio)
						{
							labelArea.Height = A_2.Height * areaRatio;
						}
					}
					// Only on the first label of the first pass, the text style gets awkj of the
					// sample width times its __n4b227777d4dd1fc61c6f884f value divided by scale.
					if (labelIndex == 0 && passCount <= 0)
					{
						A_1.oet().__n6b86b273ff34fce19d6b804e(MathUtil2.awkj(sampleSize.Width * A_1.oet().__n4b227777d4dd1fc61c6f884f() / scale));
					}
					string labelText;
					if (passCount > 0)
					{
						labelText = cachedTexts[labelIndex];
					}
					else
					{
						// All-category axes start from FormatCellValue. The first item whose
						// ToDateSerial date equals the value as an integer then overrides it with
						// that item's format and flag. Later matches are ignored because of the
						// break.
						if (useAllCategories)
						{
							labelText = FormatCellValue(A_1, values[labelIndex]);
							if (useItemFormats && hasItemFormats)
							{
								foreach (object obj in labelItems)
								{
									LabelItem item = (LabelItem)obj;
									if (LayoutCalculator.ToDateSerial(item.__n5feceb66ffc86f38d952786c(), chartData.__n7a61b53701befdae0eeeffae()) == Convert.ToInt32(values[labelIndex]))
									{
										itemFormat = item.__nd4735e3a265e16eee03f5971();
										itemFlag = item.__n6b86b273ff34fce19d6b804e();
										labelText = TextFormatter.ApplyFormat(A_1.oen().__n3d914f9348c9cc0ff8a79716(), values[labelIndex], itemFormat, itemFlag);
										break;
									}
								}
							}
						}
						else if (useItemFormats)
						{
							// Items are matched by index. Past the end of the list the format is
							// empty and the flag false, so extra values still get a text.
							itemFormat = labelIndex < labelItems.Count ? ((LabelItem)labelItems[labelIndex]).__nd4735e3a265e16eee03f5971() : "";
							itemFlag = labelIndex < labelItems.Count && ((LabelItem)labelItems[labelIndex]).__n6b86b273ff34fce19d6b804e();
							if (scaledKind)
							{
								// Example: a value of 0.25 with oei() giving 2 becomes 25 before
								// the series number format and its linked flag are applied.
								labelText = TextFormatter.ApplyFormat(A_1.oen().__n3d914f9348c9cc0ff8a79716(), Convert.ToDouble(values[labelIndex]) * Math.Pow(10d, (int)A_1.oei().__n6b86b273ff34fce19d6b804e()), numberFormat, sourceLinked);
							}
							else
							{
								labelText = TextFormatter.ApplyFormat(A_1.oen().__n3d914f9348c9cc0ff8a79716(), values[labelIndex], itemFormat, itemFlag);
							}
						}
						else
						{
							labelText = FormatCellValue(A_1, values[labelIndex]);
						}
						// The text is cached only on the first full pass, which every later pass
						// reads back.
						cachedTexts[labelIndex] = labelText;
					}
					float textLength;
					float textWidth;
					if (passCount > 0)
					{
						textLength = cachedExtents[labelIndex, 0];
						textWidth = cachedExtents[labelIndex, 1];
					}
					else
					{
						// The lyz length and the lyy width feed maxTextLength and maxTextWidth.
						// These two decide the rotation and shrink tests once the pass ends.
						textLength = TextMeasurer.lyz(A_0, labelText, textStyle.__n5feceb66ffc86f38d952786c());
						textWidth = TextMeasurer.lyy(A_0, labelText, textStyle.__n5feceb66ffc86f38d952786c()).Width;
						cachedExtents[labelIndex, 0] = textLength;
						cachedExtents[labelIndex, 1] = textWidth;
					}
					if (textLength > maxTextLength)
					{
						maxTextLength = textLength;
					}
					if (textWidth > maxTextWidth)
					{
						maxTextWidth = textWidth;
					}
					// For horizontal grouped labels at 0 degrees the box grows by one unit per
					// label. Combined with the break below, only the first label is ever measured
					// in that case.
					if (hasGroupedLabels && rotation == 0 && !A_4)
					{
						labelArea.Width += 1f;
					}
					Size labelSize;
					// With item formats, the text is measured inside labelArea at the current
					// rotation. This is redone every pass because the box changes between passes.
					// Otherwise the plain lyx size from the first pass is cached and reused.
					if (hasItemFormats)
					{
						labelSize = TextMeasurer.MeasureText(A_0, labelText, rotation, textStyle.__n5feceb66ffc86f38d952786c(), labelArea, TextAlignment.Center, TextAlignment.Center);
					}
					else if (passCount > 0)
					{
						labelSize = cachedSizes[labelIndex];
					}
					else
					{
						labelSize = TextMeasurer.lyx(A_0, labelText, textStyle.__n5feceb66ffc86f38d952786c());
						cachedSizes[labelIndex] = labelSize;
					}
					if (labelSize.Width > width)
					{
						width = labelSize.Width;
					}
					if (labelSize.Height > height)
					{
						height = labelSize.Height;
					}
					// startOffset and endOffset are half the first and last labels' size along the
					// axis. That is how far those labels reach past the axis ends.
					if (labelIndex == 0)
					{
						startOffset = A_4 ? labelSize.Height / 2 : labelSize.Width / 2;
					}
					if (labelIndex == values.Count - 1)
					{
						endOffset = A_4 ? labelSize.Height / 2 : labelSize.Width / 2;
					}
					// The decrement cancels the increment that follows, so passCount stays at
					// zero. The next pass therefore formats and measures fresh rather than reading
					// cache entries that were never filled.
					if (hasGroupedLabels && labelIndex == 0 && rotation == 0 && !A_4)
					{
						passCount--;
						break;
					}
				}
				passCount++;
				// odp and odq are overwritten on each pass, so the final pass's maximum height and
				// width are what remain.
				A_1.odp = height;
				A_1.odq = width;
				// This branch applies when item-formatted text is longer than the space available.
				// At 0 degrees, labels taller than 1.5 sample heights send 45 to the text style;
				// at 45 degrees the rotated extent is tested against further limits.
				if (hasItemFormats && availableExtent < maxTextLength)
				{
					if (rotation == 0 && height > sampleSize.Height * 1.5f)
					{
						textStyle.__n5feceb66ffc86f38d952786c(45);
						continue;
					}
					if (rotation == 45)
					{
						double angle = Math.Abs(rotation) / 180d * Math.PI;
						// Example: maxTextWidth 100 and sample height 12 at 45 degrees give
						// 100·0.707 + 12·0.707 ≈ 79.2. On a vertical axis or with groups,
						// exceeding the widest label sends 90.
						double rotatedExtent = maxTextWidth * Math.Cos(angle) + sampleSize.Height * Math.Sin(angle);
						if (A_4 || hasGroupedLabels)
						{
							if (rotatedExtent > width)
							{
								textStyle.__n5feceb66ffc86f38d952786c(90);
								continue;
							}
						}
						else
						{
							// Horizontally, 90 is sent in two cases. The first is a rotated extent
							// over 30% of the rectangle height while the slot exceeds 2.5 sample
							// heights. The second is when 2·height·cos + 3 exceeds the slot; a
							// sample height of 12 gives about 20, so slots under 20 switch.
							if (rotatedExtent > A_2.Height * 0.3f && availableExtent > 2.5 * sampleSize.Height)
							{
								textStyle.__n5feceb66ffc86f38d952786c(90);
								continue;
							}
							double estimatedExtent = sampleSize.Height * Math.Cos(angle) * 2d + 3d;
							if (estimatedExtent > availableExtent)
							{
								textStyle.__n5feceb66ffc86f38d952786c(90);
								continue;
							}
						}
					}
				}
				else if (A_4)
				{
					// When labels fill less than half the box, areaRatio shrinks by a fifth. The
					// vertical case also requires that four fifths of the box width still exceeds
					// the longest text.
					if (labelArea.Height / height > 2f && areaRatio > 0.2 && labelArea.Width * 4f / 5f > maxTextLength)
					{
						areaRatio = areaRatio * 4f / 5f;
						continue;
					}
				}
				else if (labelArea.Width / width > 2f && areaRatio > 0.3)
				{
					areaRatio = areaRatio * 4f / 5f;
					continue;
				}
				// While the largest label comes within 5 units of filling its box and the figures
				// changed since the last pass, the interval grows by step. After that, an interval
				// above 1 drops back one step, never below 1, and intervalFixed lets the next pass
				// end the loop.
				if (A_1.__nc2356069e9d1e79ca9243781() && !intervalFixed)
				{
					if (A_4)
					{
						if ((width != lastWidth || height != lastHeight || lastExtent != labelArea.Height) && height > labelArea.Height - 5f && A_1.__n535fa30d7e25dd8a49f15367() < slotCount)
						{
							lastWidth = width;
							lastHeight = height;
							lastExtent = labelArea.Height;
							A_1.__n6b86b273ff34fce19d6b804e(A_1.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					}
					else if ((width != lastWidth || height != lastHeight || lastExtent != labelArea.Width) && width > labelArea.Width - 5f && A_1.__n535fa30d7e25dd8a49f15367() < slotCount)
					{
						lastWidth = width;
						lastHeight = height;
						lastExtent = labelArea.Width;
						A_1.__n6b86b273ff34fce19d6b804e(A_1.__n535fa30d7e25dd8a49f15367() + step);
						continue;
					}
					if (A_1.__n535fa30d7e25dd8a49f15367() > 1)
					{
						A_1.__n6b86b273ff34fce19d6b804e(A_1.__n535fa30d7e25dd8a49f15367() - step);
						if (A_1.__n535fa30d7e25dd8a49f15367() < 1)
						{
							A_1.__n6b86b273ff34fce19d6b804e(1);
						}
						intervalFixed = true;
						continue;
					}
				}
				break;
			}
			// When __n44cb730c420480a0477b505a is set, the first and last labels sit at opposite
			// ends, so the two overhangs swap.
			if (A_1.__n44cb730c420480a0477b505a())
			{
				int swap = startOffset;
				startOffset = endOffset;
				endOffset = swap;
			}
		}
		else if (rotation == 0 || rotation == 90 || rotation == -90)
		{
			// This path handles 0 and ±90 degrees. It finds the longest text once, then loops
			// measuring every interval-th label in labelArea. It tunes areaRatio from 0.5 and the
			// interval the same way as the first path, but never touches rotation and caches only
			// texts.
			float areaRatio = 0.5f;
			int lastWidth = 0;
			int lastHeight = 0;
			bool intervalFixed = false;
			Size sampleSize = TextMeasurer.lyx(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), textStyle.__n5feceb66ffc86f38d952786c());
			int passCount = 0;
			string[] cachedTexts = new string[values.Count];
			float maxTextLength = 0f;
			// The loop steps by the current interval, so only labels at interval positions are
			// measured. Their longest length later sets a minimum box width.
			for (int valueIndex = 0; valueIndex < values.Count; valueIndex += A_1.__n535fa30d7e25dd8a49f15367())
			{
				string text;
				if (useAllCategories)
				{
					text = FormatCellValue(A_1, values[valueIndex]);
					if (useItemFormats && hasItemFormats)
					{
						foreach (object obj in labelItems)
						{
							LabelItem item = (LabelItem)obj;
							if (LayoutCalculator.ToDateSerial(item.__n5feceb66ffc86f38d952786c(), chartData.__n7a61b53701befdae0eeeffae()) == Convert.ToInt32(values[valueIndex]))
							{
								itemFormat = item.__nd4735e3a265e16eee03f5971();
								itemFlag = item.__n6b86b273ff34fce19d6b804e();
								text = TextFormatter.ApplyFormat(A_1.oen().__n3d914f9348c9cc0ff8a79716(), values[valueIndex], itemFormat, itemFlag);
								break;
							}
						}
					}
				}
				else if (useItemFormats)
				{
					itemFormat = valueIndex < labelItems.Count ? ((LabelItem)labelItems[valueIndex]).__nd4735e3a265e16eee03f5971() : "";
					itemFlag = valueIndex < labelItems.Count && ((LabelItem)labelItems[valueIndex]).__n6b86b273ff34fce19d6b804e();
					if (A_5.mcu())
					{
						text = TextFormatter.ApplyFormat(A_1.oen().__n3d914f9348c9cc0ff8a79716(), Convert.ToDouble(values[valueIndex]) * Math.Pow(10d, (int)A_1.oei().__n6b86b273ff34fce19d6b804e()), numberFormat, sourceLinked);
					}
					else
					{
						text = TextFormatter.ApplyFormat(A_1.oen().__n3d914f9348c9cc0ff8a79716(), values[valueIndex], itemFormat, itemFlag);
					}
				}
				else
				{
					text = FormatCellValue(A_1, values[valueIndex]);
				}
				float textLength = TextMeasurer.lyz(A_0, text, textStyle.__n5feceb66ffc86f38d952786c());
				if (textLength > maxTextLength)
				{
					maxTextLength = textLength;
				}
			}
			while (true)
			{
				width = 0;
				height = 0;
				startOffset = 0;
				endOffset = 0;
				if (A_5.mcu())
				{
					SizeF sampleExtent = TextMeasurer.lyw(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), textStyle.__n5feceb66ffc86f38d952786c());
					if (A_4)
					{
						labelArea.Height = (float)A_2.Height / (float)values.Count;
						labelArea.Width = A_2.Width * areaRatio;
						labelArea.Height += MathUtil2.awkj(sampleExtent.Height);
					}
					else
					{
						labelArea.Width = (float)A_2.Width / (float)values.Count;
						labelArea.Height = A_2.Height * areaRatio;
						labelArea.Width += MathUtil2.awkj(sampleExtent.Width);
					}
				}
				else if (A_4)
				{
					labelArea.Height = (float)A_2.Height / (float)slotCount * A_1.__n535fa30d7e25dd8a49f15367();
					labelArea.Width = A_2.Width * areaRatio;
					if (A_1.__nc2356069e9d1e79ca9243781() && A_1.__n535fa30d7e25dd8a49f15367() < slotCount
						&& ((rotation == 0 && labelArea.Height < sampleSize.Height) || (Math.Abs(rotation) == 90 && labelArea.Height < sampleSize.Width)))
					{
						A_1.__n6b86b273ff34fce19d6b804e(A_1.__n535fa30d7e25dd8a49f15367() + step);
						continue;
					}
				}
				else
				{
					if (labelSpan <= A_1.__n535fa30d7e25dd8a49f15367())
					{
						labelArea.Width = (float)A_2.Width / (float)slotCount * A_1.__n535fa30d7e25dd8a49f15367();
					}
					else
					{
						labelArea.Width = (float)A_2.Width / (float)slotCount * labelSpan;
					}
					labelArea.Height = A_2.Height * areaRatio;
					if (A_1.__nc2356069e9d1e79ca9243781())
					{
						if (rotation == 0 && labelArea.Width < sampleSize.Width)
						{
							// A horizontal 0-degree overflow grows the interval by 1, while a
							// ±90-degree overflow grows it by step.
							A_1.__n6b86b273ff34fce19d6b804e(A_1.__n535fa30d7e25dd8a49f15367() + 1);
							continue;
						}
						if (Math.Abs(rotation) == 90 && labelArea.Width < sampleSize.Height)
						{
							A_1.__n6b86b273ff34fce19d6b804e(A_1.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					}
					// Once tuning is off or settled, a horizontal 0-degree box is widened to at
					// least the longest text's length before measuring.
					if (rotation == 0 && (!A_1.__nc2356069e9d1e79ca9243781() || intervalFixed) && labelArea.Width < maxTextLength)
					{
						labelArea.Width = maxTextLength;
					}
				}
				for (int labelIndex = 0; labelIndex < values.Count; labelIndex += A_1.__n535fa30d7e25dd8a49f15367())
				{
					if (labelIndex == 0 && passCount <= 0)
					{
						// The rounding here goes through awkl rather than awkj. It runs once, on
						// the first pass.
						A_1.oet().__n6b86b273ff34fce19d6b804e(MathUtil2.awkl(sampleSize.Width * A_1.oet().__n4b227777d4dd1fc61c6f884f() / scale));
					}
					string labelText;
					// The interval can change between passes, so positions visited now may never
					// have been cached. A null entry is therefore formatted on demand.
					if (passCount > 0 && cachedTexts[labelIndex] != null)
					{
						labelText = cachedTexts[labelIndex];
					}
					else
					{
						if (useAllCategories)
						{
							labelText = FormatCellValue(A_1, values[labelIndex]);
							if (useItemFormats && hasItemFormats)
							{
								foreach (object obj in labelItems)
								{
									LabelItem item = (LabelItem)obj;
									if (LayoutCalculator.ToDateSerial(item.__n5feceb66ffc86f38d952786c(), chartData.__n7a61b53701befdae0eeeffae()) == Convert.ToInt32(values[labelIndex]))
									{
										itemFormat = item.__nd4735e3a265e16eee03f5971();
										itemFlag = item.__n6b86b273ff34fce19d6b804e();
										labelText = TextFormatter.ApplyFormat(A_1.oen().__n3d914f9348c9cc0ff8a79716(), values[labelIndex], itemFormat, itemFlag);
										break;
									}
								}
							}
						}
						else if (useItemFormats)
						{
							itemFormat = labelIndex < labelItems.Count ? ((LabelItem)labelItems[labelIndex]).__nd4735e3a265e16eee03f5971() : "";
							itemFlag = labelIndex < labelItems.Count && ((LabelItem)labelItems[labelIndex]).__n6b86b273ff34fce19d6b804e();
							if (A_5.mcu())
							{
								labelText = TextFormatter.ApplyFormat(A_1.oen().__n3d914f9348c9cc0ff8a79716(), Convert.ToDouble(values[labelIndex]) * Math.Pow(10d, (int)A_1.oei().__n6b86b273ff34fce19d6b804e()), numberFormat, sourceLinked);
							}
							else
							{
								labelText = TextFormatter.ApplyFormat(A_1.oen().__n3d914f9348c9cc0ff8a79716(), values[labelIndex], itemFormat, itemFlag);
							}
						}
						else
						{
							labelText = FormatCellValue(A_1, values[labelIndex]);
						}
						cachedTexts[labelIndex] = labelText;
					}
					// Every label is measured inside the current box at the current rotation, so
					// the sizes follow each change to areaRatio or the interval.
					Size labelSize = TextMeasurer.MeasureText(A_0, labelText, rotation, textStyle.__n5feceb66ffc86f38d952786c(), labelArea, TextAlignment.Center, TextAlignment.Center);
					if (labelSize.Width > width)
					{
						width = labelSize.Width;
					}
					if (labelSize.Height > height)
					{
						height = labelSize.Height;
					}
					if (labelIndex == 0)
					{
						startOffset = A_4 ? labelSize.Height / 2 : labelSize.Width / 2;
					}
					if (labelIndex == values.Count - 1)
					{
						endOffset = A_4 ? labelSize.Height / 2 : labelSize.Width / 2;
					}
				}
				passCount++;
				A_1.odp = height;
				A_1.odq = width;
				if (A_4)
				{
					// Unlike the first path, vertical shrinking here stops at 0.3 and has no test
					// on text length.
					if (labelArea.Height / height > 2f && areaRatio > 0.3)
					{
						areaRatio = areaRatio * 4f / 5f;
						continue;
					}
				}
				else if (labelArea.Width / width > 2f && areaRatio > 0.3)
				{
					areaRatio = areaRatio * 4f / 5f;
					continue;
				}
				if (A_1.__nc2356069e9d1e79ca9243781() && !intervalFixed)
				{
					if (A_4)
					{
						// Only width and height are compared with the last pass here. The box
						// extent is not tracked in this path.
						if ((width != lastWidth || height != lastHeight) && height > labelArea.Height - 5f && A_1.__n535fa30d7e25dd8a49f15367() < slotCount)
						{
							lastWidth = width;
							lastHeight = height;
							A_1.__n6b86b273ff34fce19d6b804e(A_1.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					}
					else if ((width != lastWidth || height != lastHeight) && width > labelArea.Width - 5f && A_1.__n535fa30d7e25dd8a49f15367() < slotCount)
					{
						lastWidth = width;
						lastHeight = height;
						A_1.__n6b86b273ff34fce19d6b804e(A_1.__n535fa30d7e25dd8a49f15367() + step);
						continue;
					}
					if (A_1.__n535fa30d7e25dd8a49f15367() > 1)
					{
						A_1.__n6b86b273ff34fce19d6b804e(A_1.__n535fa30d7e25dd8a49f15367() - step);
						if (A_1.__n535fa30d7e25dd8a49f15367() < 1)
						{
							A_1.__n6b86b273ff34fce19d6b804e(1);
						}
						intervalFixed = true;
						continue;
					}
				}
				break;
			}
			if (A_1.__n44cb730c420480a0477b505a())
			{
				int swap = startOffset;
				startOffset = endOffset;
				endOffset = swap;
			}
		}
		else if (rotation == 255)
		{
			// For 255 the width is one sample width. The height is the character count of the
			// longest text (by Length, not measured width) times the sample height, capped at half
			// the rectangle height. Example: 8 characters at a 12-unit height gives 96, capped at
			// 60 for a rectangle 120 tall.
			Size charSize = TextMeasurer.lyx(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), textStyle.__n5feceb66ffc86f38d952786c());
			string longestText = "";
			for (int valueIndex = 0; valueIndex < values.Count; valueIndex += A_1.__n535fa30d7e25dd8a49f15367())
			{
				if (valueIndex == 0)
				{
					A_1.oet().__n6b86b273ff34fce19d6b804e(MathUtil2.awkl(charSize.Width * A_1.oet().__n4b227777d4dd1fc61c6f884f() / scale));
				}
				string text;
				if (useAllCategories)
				{
					text = FormatCellValue(A_1, values[valueIndex]);
					if (useItemFormats && hasItemFormats)
					{
						foreach (object obj in labelItems)
						{
							LabelItem item = (LabelItem)obj;
							if (LayoutCalculator.ToDateSerial(item.__n5feceb66ffc86f38d952786c(), chartData.__n7a61b53701befdae0eeeffae()) == Convert.ToInt32(values[valueIndex]))
							{
								itemFormat = item.__nd4735e3a265e16eee03f5971();
								itemFlag = item.__n6b86b273ff34fce19d6b804e();
								text = TextFormatter.ApplyFormat(A_1.oen().__n3d914f9348c9cc0ff8a79716(), values[valueIndex], itemFormat, itemFlag);
								break;
							}
						}
					}
				}
				else if (useItemFormats)
				{
					itemFormat = valueIndex < labelItems.Count ? ((LabelItem)labelItems[valueIndex]).__nd4735e3a265e16eee03f5971() : "";
					itemFlag = valueIndex < labelItems.Count && ((LabelItem)labelItems[valueIndex]).__n6b86b273ff34fce19d6b804e();
					if (A_5.mcu())
					{
						text = TextFormatter.ApplyFormat(A_1.oen().__n3d914f9348c9cc0ff8a79716(), Convert.ToDouble(values[valueIndex]) * Math.Pow(10d, (int)A_1.oei().__n6b86b273ff34fce19d6b804e()), numberFormat, sourceLinked);
					}
					else
					{
						text = TextFormatter.ApplyFormat(A_1.oen().__n3d914f9348c9cc0ff8a79716(), values[valueIndex], itemFormat, itemFlag);
					}
				}
				else
				{
					text = FormatCellValue(A_1, values[valueIndex]);
				}
				if (text.Length > longestText.Length)
				{
					longestText = text;
				}
			}
			width = charSize.Width;
			height = longestText.Length * charSize.Height;
			if (height > A_2.Height / 2)
			{
				height = A_2.Height / 2;
			}
			A_1.odp = height;
			A_1.odq = width;
		}
		else
		{
			// For other angles each label's box is as long as the distance to the end it slants
			// toward, with areaRatio as the floor. Overhang past the axis ends comes from each
			// label's extent compared with its slot center.
			float areaRatio = 0.5f;
			float slotSize = 0f;
			if (A_5.mcu())
			{
				SizeF sampleExtent = TextMeasurer.lyw(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), textStyle.__n5feceb66ffc86f38d952786c());
				if (A_4)
				{
					slotSize = A_2.Height / values.Count;
					slotSize += sampleExtent.Height;
				}
				else
				{
					slotSize = A_2.Width / values.Count;
					slotSize += sampleExtent.Width;
				}
			}
			else if (A_4)
			{
				slotSize = A_2.Height / slotCount * A_1.__n535fa30d7e25dd8a49f15367();
			}
			else
			{
				slotSize = A_2.Width / slotCount * A_1.__n535fa30d7e25dd8a49f15367();
			}
			for (int labelIndex = 0; labelIndex < values.Count; labelIndex++)
			{
				int reverseIndex = values.Count - 1 - labelIndex;
				// Comparing the flag with the sign of the rotation makes positive and negative
				// angles measure position from opposite ends.
				int position = A_1.__n44cb730c420480a0477b505a() == (rotation > 0) ? labelIndex : reverseIndex;
				if (A_4)
				{
					labelArea.Width = A_2.Width * areaRatio;
					labelArea.Height = A_2.Height - position * slotSize - slotSize / 2f;
				}
				else
				{
					labelArea.Width = A_2.Width - position * slotSize - slotSize / 2f;
					labelArea.Height = A_2.Height * areaRatio;
				}
				if (labelArea.Width < A_2.Width * areaRatio)
				{
					labelArea.Width = A_2.Width * areaRatio;
				}
				if (labelArea.Height < A_2.Height * areaRatio)
				{
					labelArea.Height = A_2.Height * areaRatio;
				}
				if (labelIndex == 0)
				{
					Size sampleSize = TextMeasurer.lyx(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), textStyle.__n5feceb66ffc86f38d952786c());
					A_1.oet().__n6b86b273ff34fce19d6b804e(MathUtil2.awkj(sampleSize.Width * A_1.oet().__n4b227777d4dd1fc61c6f884f() / scale));
				}
				string labelText;
				if (useAllCategories)
				{
					labelText = FormatCellValue(A_1, values[labelIndex]);
					if (useItemFormats && hasItemFormats)
					{
						foreach (object obj in labelItems)
						{
							LabelItem item = (LabelItem)obj;
							if (LayoutCalculator.ToDateSerial(item.__n5feceb66ffc86f38d952786c(), chartData.__n7a61b53701befdae0eeeffae()) == Convert.ToInt32(values[labelIndex]))
							{
								itemFormat = item.__nd4735e3a265e16eee03f5971();
								itemFlag = item.__n6b86b273ff34fce19d6b804e();
								labelText = TextFormatter.ApplyFormat(A_1.oen().__n3d914f9348c9cc0ff8a79716(), values[labelIndex], itemFormat, itemFlag);
								break;
							}
						}
					}
				}
				else if (useItemFormats)
				{
					itemFormat = labelIndex < labelItems.Count ? ((LabelItem)labelItems[labelIndex]).__nd4735e3a265e16eee03f5971() : "";
					itemFlag = labelIndex < labelItems.Count && ((LabelItem)labelItems[labelIndex]).__n6b86b273ff34fce19d6b804e();
					if (scaledKind)
					{
						labelText = TextFormatter.ApplyFormat(A_1.oen().__n3d914f9348c9cc0ff8a79716(), Convert.ToDouble(values[labelIndex]) * Math.Pow(10d, (int)A_1.oei().__n6b86b273ff34fce19d6b804e()), numberFormat, sourceLinked);
					}
					else
					{
						labelText = TextFormatter.ApplyFormat(A_1.oen().__n3d914f9348c9cc0ff8a79716(), values[labelIndex], itemFormat, itemFlag);
					}
				}
				else
				{
					labelText = FormatCellValue(A_1, values[labelIndex]);
				}
				Size labelSize = TextMeasurer.MeasureText(A_0, labelText, rotation, textStyle.__n5feceb66ffc86f38d952786c(), labelArea, TextAlignment.Center, TextAlignment.Center);
				if (labelSize.Width > width)
				{
					width = labelSize.Width;
				}
				if (labelSize.Height > height)
				{
					height = labelSize.Height;
				}
				int extent = width;
				if (A_4)
				{
					extent = height;
				}
				bool towardStart;
				// The axis side from oeh(), together with the rotation sign, picks the end a label
				// overhangs. On other sides, continue skips only the offset update; width and
				// height were already updated.
				switch (A_1.oeh())
				{
					case ContentMode.Bottom:
					case ContentMode.Left:
						towardStart = rotation > 0;
						break;
					case ContentMode.Top:
					case ContentMode.Right:
						towardStart = rotation < 0;
						break;
					default:
						continue;
				}
				if (towardStart)
				{
					// The overhang is the label extent minus the distance from the end to its slot
					// center, and the largest one is kept. Example: extent 80, slotSize 40, index
					// 1 gives center 60 and overhang 20.
					float center = (A_1.__n44cb730c420480a0477b505a() ? reverseIndex : labelIndex) * slotSize + slotSize / 2f;
					if (extent > center && extent - center > startOffset)
					{
						startOffset = (int)(extent - center);
					}
				}
				else
				{
					float center = (A_1.__n44cb730c420480a0477b505a() ? labelIndex : reverseIndex) * slotSize + slotSize / 2f;
					if (extent > center && extent - center > endOffset)
					{
						endOffset = (int)(extent - center);
					}
				}
			}
			A_1.odq = width;
			A_1.odp = height;
		}
		// Groups force the interval back to 1. Each group level's measured size is added to the
		// total: widths on a vertical axis, where the text sits at 90 degrees, and heights on a
		// horizontal one. Each box is the rectangle divided by the group's item count.
		if (labelGroups != null && labelGroups.Length > 0 && labelItems.Count > 0)
		{
			A_1.__n6b86b273ff34fce19d6b804e(1);
			int groupRotation = 0;
			if (A_4)
			{
				groupRotation = 90;
			}
			for (int groupIndex = 0; groupIndex < labelGroups.Length; groupIndex++)
			{
				IList group = labelGroups[groupIndex];
				if (A_4)
				{
					labelArea.Height = (float)(A_2.Height / group.Count);
					labelArea.Width = A_2.Width * 0.5f;
				}
				else
				{
					labelArea.Width = (float)(A_2.Width / group.Count);
					labelArea.Height = A_2.Height * 0.5f;
				}
				Size groupSize = MeasureTextBlock(A_0, group, groupRotation, textStyle, labelArea);
				if (A_4)
				{
					width += groupSize.Width;
				}
				else
				{
					height += groupSize.Height;
				}
			}
		}
		// odn and odo include the group levels, while odp and odq keep the labels-only size from
		// the path taken.
		A_1.odn = width;
		A_1.odo = height;
		// When IsSpacerToken returns true, both end margins are half the total size along the
		// axis. Otherwise, when NeedsParentheses returns true, the measured overhangs are used. In
		// any other case odr and ods keep their earlier values.
		if (IsSpacerToken(A_1, A_5))
		{
			if (A_4)
			{
				A_1.odr = height / 2f;
			}
			else
			{
				A_1.odr = width / 2f;
			}
			A_1.ods = A_1.odr;
		}
		else if (NeedsParentheses(A_1, A_5))
		{
			A_1.odr = startOffset;
			A_1.ods = endOffset;
		}
		return new Size(width, height);
	}
}
