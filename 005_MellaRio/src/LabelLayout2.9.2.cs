/*
 * Measures how much room one axis's tick labels need inside the rectangle A_2 and returns that
 * size, or a zero size when nothing is shown. It works on a copy of the range's values, picks a
 * text format for each label, then measures the labels in one of four ways depending on the text
 * style's angle setting. For angle 0 and ±90, and when the style's __n7902699be42c8a8e46fbbb45
 * flag is set, it loops, changing the label stride, cell ratio or angle until the sizes settle.
 * Along the way it writes its results back into A_1: the stride, sizes in oyi/oyj and oyg/oyh, and
 * edge margins in oyk/oyl. It also changes the text style's angle.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
	/// <summary>
	/// A_4 picks the axis direction: when true, labels are spread along A_2's height, otherwise
	/// along its width. A_3 is the slot count used for scales that are not category scales. Callers
	/// should expect A_1 and its text style to be changed by this call.
	/// </summary>
	internal static Size MeasureLayout(RenderContext A_0, ValueRange A_1, Rectangle A_2, int A_3, bool A_4, DataSeries A_5)
	{
		// Nothing to lay out: a false __n19581e27de7ced00ff1ce50b, a Hidden layout mode or an A_2
		// rejected by ayiw each give an empty size, and A_1 is left unchanged.
		if (!A_1.__n19581e27de7ced00ff1ce50b() || A_1.__n6f4b6612125fb3a0daecd279() == LayoutMode2.Hidden || MathHelper2.ayiw(A_2))
		{
			return new Size(0, 0);
		}
		// Category scales call __ne7f6c011776e8db7cd330b54 with false and reset the stride value
		// to 1 before anything else reads them. This happens before the value conversion check
		// just below.
		bool isCategoryScale = false;
		if (A_1.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Category)
		{
			isCategoryScale = true;
			A_1.__ne7f6c011776e8db7cd330b54(false);
			A_1.__n6b86b273ff34fce19d6b804e(1);
		}
		// ArrayList.Clone is a shallow copy, so replacing elements in the conversion loop does not
		// touch the list held in A_1.oym.
		ArrayList values = (ArrayList)A_1.oym.Clone();
		if (A_1.__ne7f6c011776e8db7cd330b54())
		{
			for (int index = 0; index < values.Count; index++)
			{
				// Each value is read as a double and replaced by its MathHelper2.ayiw result. The
				// labels measured later come from these converted values, not from the raw ones.
				values[index] = MathHelper2.ayiw(Convert.ToDouble(values[index]));
			}
		}
		ChartModel2 chartModel = A_1.ozg();
		ArrayList items;
		ArrayList[] itemGroups;
		bool matchItems;
		// ozh selects which of the two item sets on chartModel.ahbx() supplies the items, the item
		// groups and the matching flag used for label formats.
		if ((int)A_1.ozh() != 0)
		{
			items = chartModel.ahbx().arxr();
			itemGroups = chartModel.ahbx().arxu();
			matchItems = chartModel.ahbx().arxl;
		}
		else
		{
			items = chartModel.ahbx().arxp();
			itemGroups = chartModel.ahbx().arxt();
			matchItems = chartModel.ahbx().arxk;
		}
		// Group rows are measured only when there are item groups, items and a nonzero oyn.
		// Several branches below read this flag to widen or cut short the measuring.
		bool useGroups = itemGroups != null && itemGroups.Length > 0 && items.Count > 0 && A_1.oyn != 0;
		TextStyle textStyle = A_1.ozm();
		float scaleFactor = MathHelper2.ayir(chartModel, A_4);
		string numberFormat = A_5.mvd().__n5feceb66ffc86f38d952786c(0).__n6b51d431df5d7f141cbececc();
		bool linkedFormat = A_5.mvd().__n5feceb66ffc86f38d952786c(0).__n3fdba35f04dc8c462986c992();
		string itemFormat = "";
		bool itemLinked = false;
		bool useItemFormats = false;
		// For PercentStacked and Percent series, only the text style flag enables item formats.
		// Other series also need a non-empty item list, or they get item formats from groups plus
		// items.
		if (A_5.__n4a44dc15364204a80fe80e90() == TokenKind.PercentStacked || A_5.__n4a44dc15364204a80fe80e90() == TokenKind.Percent)
		{
			if (textStyle.__n4e07408562bedb8b60ce05c1())
			{
				useItemFormats = true;
			}
		}
		else
		{
			if (textStyle.__n4e07408562bedb8b60ce05c1() && items.Count > 0)
			{
				useItemFormats = true;
			}
			if (itemGroups != null && itemGroups.Length > 0 && items.Count > 0)
			{
				useItemFormats = true;
			}
		}
		SizeF cellSize = new SizeF(0f, 0f);
		int slotCount;
		// Category scales give one slot per value. Otherwise the slot count is A_3, or A_3 - 1
		// when neither flag is set, with 0 raised to 1. For example, A_3 = 1 gives 0 and then 1,
		// so the divisions below do not divide by zero.
		if (isCategoryScale)
		{
			slotCount = values.Count;
		}
		else if (A_1.__n5feceb66ffc86f38d952786c() || chartModel.__ne29c9c180c6279b0b02abd6a())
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
		int autoHeight = ComputeAutoHeight(A_1);
		int step = 1;
		// The stride grows in steps of 1, 10 or 100, depending on how crowded the slots are. For
		// example, a height of 50 over 200 slots gives 0.25 < 1, so the step is 10. A height of 5
		// gives 0.025, and 0.25 after ×10 is still < 1, so the step is 100. When mwb is true the
		// step stays 1.
		if (!A_5.mwb())
		{
			if (A_4)
			{
				if ((float)A_2.Height / (float)slotCount < 1f)
				{
					float heightRatio = (float)A_2.Height / (float)slotCount * 10f;
					step *= 10;
					if (heightRatio < 1f)
					{
						step *= 10;
					}
				}
			}
			else if ((float)A_2.Width / (float)slotCount < 1f)
			{
				float widthRatio = (float)A_2.Width / (float)slotCount * 10f;
				step *= 10;
				if (widthRatio < 1f)
				{
					step *= 10;
				}
			}
		}
		int maxWidth = 0;
		int maxHeight = 0;
		int startMargin = 0;
		int endMargin = 0;
		// This branch runs repeated passes. Each pass sizes a cell, measures every label and then
		// either adjusts the stride, the cell ratio sizeRatio or the text angle and loops again,
		// or breaks out of the loop.
		if (textStyle.__n7902699be42c8a8e46fbbb45())
		{
			float sizeRatio = 0.55f;
			int lastWidth = 0;
			int lastHeight = 0;
			float lastExtent = 0f;
			bool stepReduced = false;
			// A sample string from RecordTableEnumerator.b is measured once. Its size is the
			// yardstick for whether a cell can hold even one line of text.
			Size sampleSize = TextMeasurer.msd(A_0, RecordTableEnumerator.b("", 5), textStyle.__n5feceb66ffc86f38d952786c());
			int pass = 0;
			// These three arrays cache the first pass's formatted labels, their msf/mse extents
			// and their msd sizes. Later passes reuse them instead of formatting and measuring
			// again.
			float[,] textExtents = new float[values.Count, 2];
			Size[] textSizes = new Size[values.Count];
			string[] labels = new string[values.Count];
			while (true)
			{
				maxWidth = 0;
				maxHeight = 0;
				startMargin = 0;
				endMargin = 0;
				float cellExtent = 0f;
				// When mwb is true, cells split A_2 evenly by the number of values and add the
				// rounded sample unit size. The stride checks are skipped.
				if (A_5.mwb())
				{
					SizeF unitSize = TextMeasurer.msc(A_0, RecordTableEnumerator.b("", 5), textStyle.__n5feceb66ffc86f38d952786c());
					if (A_4)
					{
						cellSize.Height = (float)A_2.Height / (float)values.Count;
						cellSize.Width = A_2.Width * sizeRatio;
						cellSize.Height += MathHelper2.ayis(unitSize.Height);
						cellExtent = cellSize.Height;
					}
					else
					{
						cellSize.Width = (float)A_2.Width / (float)values.Count;
						cellSize.Height = A_2.Height * sizeRatio;
						cellSize.Width += MathHelper2.ayis(unitSize.Width);
						cellExtent = cellSize.Width;
					}
				}
				else if (A_4)
				{
					// The cell covers stride-many slots. While a single sample line does not fit,
					// the stride grows by step and the pass restarts before any label is measured.
					// This growth stops once the stride reaches slotCount.
					cellSize.Height = (float)A_2.Height / (float)slotCount * A_1.__n535fa30d7e25dd8a49f15367();
					cellSize.Width = A_2.Width * sizeRatio;
					if (A_1.__nc2356069e9d1e79ca9243781())
					{
						if (Math.Abs(textStyle.__nef2d127de37b942baad06145()) == 0 && A_1.__n535fa30d7e25dd8a49f15367() < slotCount && cellSize.Height < sampleSize.Height)
						{
							A_1.__n6b86b273ff34fce19d6b804e(A_1.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
						if (Math.Abs(textStyle.__nef2d127de37b942baad06145()) == 90 && cellSize.Height < sampleSize.Width && A_1.__n535fa30d7e25dd8a49f15367() < slotCount)
						{
							A_1.__n6b86b273ff34fce19d6b804e(A_1.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					}
					cellExtent = cellSize.Height;
				}
				else
				{
					if (autoHeight <= A_1.__n535fa30d7e25dd8a49f15367())
					{
						cellSize.Width = (float)A_2.Width / (float)slotCount * A_1.__n535fa30d7e25dd8a49f15367();
					}
					else
					{
						cellSize.Width = (float)A_2.Width / (float)slotCount * autoHeight;
					}
					cellSize.Height = A_2.Height * sizeRatio;
					if (A_1.__nc2356069e9d1e79ca9243781())
					{
						if (Math.Abs(textStyle.__nef2d127de37b942baad06145()) == 0 && cellSize.Width < sampleSize.Width)
						{
							A_1.__n6b86b273ff34fce19d6b804e(A_1.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
						if (Math.Abs(textStyle.__nef2d127de37b942baad06145()) == 90 && cellSize.Width < sampleSize.Height)
						{
							A_1.__n6b86b273ff34fce19d6b804e(A_1.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					}
					cellExtent = cellSize.Width;
				}
				float spacing = 0f;
				// At 45 degrees each label gets its own cell size, so the even spacing per label
				// is computed first. A_2's sides and the counts are integers, so the division
				// truncates before it is stored as a float.
				if (textStyle.__nef2d127de37b942baad06145() == 45)
				{
					if (A_5.mwb())
					{
						if (A_4)
						{
							spacing = A_2.Height / values.Count;
						}
						else
						{
							spacing = A_2.Width / values.Count;
						}
					}
					else if (A_4)
					{
						spacing = A_2.Height / slotCount;
					}
					else
					{
						spacing = A_2.Width / slotCount;
					}
				}
				float maxMeasure = 0f;
				float maxTextWidth = 0f;
				for (int labelIndex = 0; labelIndex < values.Count; labelIndex++)
				{
					if (textStyle.__nef2d127de37b942baad06145() == 45)
					{
						int reverseIndex = values.Count - 1 - labelIndex;
						// The label index is counted from the end unless the flag from
						// __n44cb730c420480a0477b505a matches the angle's sign. Later labels get a
						// shorter cell, with a floor of sizeRatio of the side. For example, width
						// 400 with 4 values gives spacing 100. Offset 0 gets 400 - 0 - 50 = 350,
						// and offset 3 gets 50, which is raised to 220 when sizeRatio is 0.55.
						int offsetIndex = (A_1.__n44cb730c420480a0477b505a() == (textStyle.__nef2d127de37b942baad06145() > 0)) ? labelIndex : reverseIndex;
						if (A_4)
						{
							cellSize.Width = A_2.Width * sizeRatio;
							cellSize.Height = A_2.Height - offsetIndex * spacing - spacing / 2f;
						}
						else
						{
							cellSize.Width = A_2.Width - offsetIndex * spacing - spacing / 2f;
							cellSize.Height = A_2.Height * sizeRatio;
						}
						if (cellSize.Width < A_2.Width * sizeRatio)
						{
							cellSize.Width = A_2.Width * sizeRatio;
						}
						if (cellSize.Height < A_2.Height * sizeRatio)
						{
							cellSize.Height = A_2.Height * sizeRatio;
						}
					}
					// Only on the first pass, the text style's __n6b86b273ff34fce19d6b804e is set
					// from the sample width scaled by __n4b227777d4dd1fc61c6f884f and divided by
					// scaleFactor.
					if (labelIndex == 0 && pass <= 0)
					{
						A_1.ozm().__n6b86b273ff34fce19d6b804e(MathHelper2.ayis(sampleSize.Width * A_1.ozm().__n4b227777d4dd1fc61c6f884f() / scaleFactor));
					}
					string label;
					// Labels are formatted only on pass 0. Later passes read them from the cache,
					// because the values and formats do not change between passes.
					if (pass > 0)
					{
						label = labels[labelIndex];
					}
					else
					{
						if (isCategoryScale)
						{
							label = FormatCellText(A_1, values[labelIndex]);
							// For category values with item formats and matching on, the first
							// item whose converted key equals the value as an integer supplies the
							// format and linked flag. If no item matches, the FormatCellText
							// result stays.
							if (useItemFormats && matchItems)
							{
								foreach (SeriesItem item in items)
								{
									if (ChartLayoutHelper.ConvertToInt(item.__n5feceb66ffc86f38d952786c(), chartModel.__n7a61b53701befdae0eeeffae()) == Convert.ToInt32(values[labelIndex]))
									{
										itemFormat = item.__nd4735e3a265e16eee03f5971();
										itemLinked = item.__n6b86b273ff34fce19d6b804e();
										label = TextFormatter.bbif(A_1.ozg().__n3d914f9348c9cc0ff8a79716(), values[labelIndex], itemFormat, itemLinked);
										break;
									}
								}
							}
						}
						else if (useItemFormats)
						{
							// Items are matched by position, and labels past the end of the item
							// list get an empty format. Percent series instead scale the value by
							// 10 to the power of ozb's exponent and use the series' own format.
							// For example, an exponent of 2 turns 0.35 into 35.
							itemFormat = labelIndex < items.Count ? ((SeriesItem)items[labelIndex]).__nd4735e3a265e16eee03f5971() : "";
							itemLinked = labelIndex < items.Count && ((SeriesItem)items[labelIndex]).__n6b86b273ff34fce19d6b804e();
							if (A_5.__n4a44dc15364204a80fe80e90() == TokenKind.PercentStacked || A_5.__n4a44dc15364204a80fe80e90() == TokenKind.Percent)
							{
								label = TextFormatter.bbif(A_1.ozg().__n3d914f9348c9cc0ff8a79716(), Convert.ToDouble(values[labelIndex]) * Math.Pow(10d, (int)A_1.ozb().__n6b86b273ff34fce19d6b804e()), numberFormat, linkedFormat);
							}
							else
							{
								label = TextFormatter.bbif(A_1.ozg().__n3d914f9348c9cc0ff8a79716(), values[labelIndex], itemFormat, itemLinked);
							}
						}
						else
						{
							label = FormatCellText(A_1, values[labelIndex]);
						}
						labels[labelIndex] = label;
					}
					float measure;
					float textWidth;
					// The msf measure and the mse width are cached per label on pass 0. maxMeasure
					// and maxTextWidth drive the angle changes after the loop.
					if (pass > 0)
					{
						measure = textExtents[labelIndex, 0];
						textWidth = textExtents[labelIndex, 1];
					}
					else
					{
						measure = TextMeasurer.msf(A_0, label, textStyle.__n5feceb66ffc86f38d952786c());
						SizeF textSize = TextMeasurer.mse(A_0, label, textStyle.__n5feceb66ffc86f38d952786c());
						textWidth = textSize.Width;
						textExtents[labelIndex, 0] = measure;
						textExtents[labelIndex, 1] = textWidth;
					}
					if (measure > maxMeasure)
					{
						maxMeasure = measure;
					}
					if (textWidth > maxTextWidth)
					{
						maxTextWidth = textWidth;
					}
					if (useGroups && textStyle.__nef2d127de37b942baad06145() == 0 && !A_4)
					{
						cellSize.Width += 1f;
					}
					Size labelSize;
					// With matching on, each label is measured again against the current cell and
					// angle, because both can change between passes. Otherwise the plain msd size
					// is cached on pass 0.
					if (matchItems)
					{
						labelSize = TextMeasurer.msb(A_0, label, textStyle.__nef2d127de37b942baad06145(), textStyle.__n5feceb66ffc86f38d952786c(), cellSize, TextAlignment.Center, TextAlignment.Center);
					}
					else if (pass > 0)
					{
						labelSize = textSizes[labelIndex];
					}
					else
					{
						labelSize = TextMeasurer.msd(A_0, label, textStyle.__n5feceb66ffc86f38d952786c());
						textSizes[labelIndex] = labelSize;
					}
					if (labelSize.Width > maxWidth)
					{
						maxWidth = labelSize.Width;
					}
					if (labelSize.Height > maxHeight)
					{
						maxHeight = labelSize.Height;
					}
					// Half of the first and of the last label's size along the axis become the
					// start and end margins, so those labels can extend past the ends.
					if (labelIndex == 0)
					{
						startMargin = A_4 ? labelSize.Height / 2 : labelSize.Width / 2;
					}
					if (labelIndex == values.Count - 1)
					{
						endMargin = A_4 ? labelSize.Height / 2 : labelSize.Width / 2;
					}
					// With groups, angle 0 and the horizontal direction, only the first label is
					// measured. The decrement cancels the increment after the loop, so the pass
					// count stays the same and the next pass formats again.
					if (useGroups && labelIndex == 0 && textStyle.__nef2d127de37b942baad06145() == 0 && !A_4)
					{
						pass--;
						break;
					}
				}
				// oyi/oyj receive the largest label height and width from this pass, before any
				// group rows are added.
				pass++;
				A_1.oyi = maxHeight;
				A_1.oyj = maxWidth;
				// When the labels are longer than the cell along the axis, the angle moves from 0
				// to 45 once labels wrap past 1.5 sample lines. It moves from 45 to 90 when the
				// rotated width, maxTextWidth·cos + sampleHeight·sin, exceeds the limit for that
				// case. Each change reruns the pass.
				if (matchItems && cellExtent < maxMeasure)
				{
					if (A_4)
					{
						if (textStyle.__nef2d127de37b942baad06145() == 0 && maxHeight > sampleSize.Height * 1.5f)
						{
							textStyle.__n5feceb66ffc86f38d952786c(45);
							continue;
						}
						if (textStyle.__nef2d127de37b942baad06145() == 45)
						{
							double angleRadians = Math.Abs(textStyle.__nef2d127de37b942baad06145()) / 180d * Math.PI;
							double rotatedWidth = maxTextWidth * Math.Cos(angleRadians) + sampleSize.Height * Math.Sin(angleRadians);
							if (rotatedWidth > maxWidth)
							{
								textStyle.__n5feceb66ffc86f38d952786c(90);
								continue;
							}
						}
					}
					else
					{
						if (textStyle.__nef2d127de37b942baad06145() == 0 && maxHeight > sampleSize.Height * 1.5f)
						{
							textStyle.__n5feceb66ffc86f38d952786c(45);
							continue;
						}
						if (textStyle.__nef2d127de37b942baad06145() == 45)
						{
							double angleRadians = Math.Abs(textStyle.__nef2d127de37b942baad06145()) / 180d * Math.PI;
							if (useGroups)
							{
								double rotatedWidth = maxTextWidth * Math.Cos(angleRadians) + sampleSize.Height * Math.Sin(angleRadians);
								if (rotatedWidth > maxWidth)
								{
									textStyle.__n5feceb66ffc86f38d952786c(90);
									continue;
								}
							}
							else
							{
								double rotatedWidth = maxTextWidth * Math.Cos(angleRadians) + sampleSize.Height * Math.Sin(angleRadians);
								if (rotatedWidth > A_2.Height * 0.3f && cellExtent > 2.5 * sampleSize.Height)
								{
									textStyle.__n5feceb66ffc86f38d952786c(90);
									continue;
								}
								double rotatedHeight = sampleSize.Height * Math.Cos(angleRadians) * 2d + 3d;
								if (rotatedHeight > cellExtent)
								{
									textStyle.__n5feceb66ffc86f38d952786c(90);
									continue;
								}
							}
						}
					}
				}
				else if (A_4)
				{
					// When a cell is more than twice the label, sizeRatio shrinks by 4/5 and the
					// pass repeats. For example, 0.55 → 0.44 → 0.352 → 0.2816. Vertical axes stop
					// shrinking once the ratio is 0.2 or less, horizontal ones once it is 0.3 or
					// less.
					if (cellSize.Height / maxHeight > 2f && sizeRatio > 0.2 && cellSize.Width * 4f / 5f > maxMeasure)
					{
						sizeRatio = sizeRatio * 4f / 5f;
						continue;
					}
				}
				else if (cellSize.Width / maxWidth > 2f && sizeRatio > 0.3)
				{
					sizeRatio = sizeRatio * 4f / 5f;
					continue;
				}
				// While labels still come within 5 units of filling the cell, the stride grows by
				// step. The last* values stop this when a pass measures exactly as the previous
				// one did, so the loop cannot repeat without change.
				if (A_1.__nc2356069e9d1e79ca9243781() && !stepReduced)
				{
					if (A_4)
					{
						if (!(maxWidth == lastWidth && maxHeight == lastHeight && lastExtent == cellSize.Height) && maxHeight > cellSize.Height - 5f && A_1.__n535fa30d7e25dd8a49f15367() < slotCount)
						{
							lastWidth = maxWidth;
							lastHeight = maxHeight;
							lastExtent = cellSize.Height;
							A_1.__n6b86b273ff34fce19d6b804e(A_1.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					}
					else if (!(maxWidth == lastWidth && maxHeight == lastHeight && lastExtent == cellSize.Width) && maxWidth > cellSize.Width - 5f && A_1.__n535fa30d7e25dd8a49f15367() < slotCount)
					{
						lastWidth = maxWidth;
						lastHeight = maxHeight;
						lastExtent = cellSize.Width;
						A_1.__n6b86b273ff34fce19d6b804e(A_1.__n535fa30d7e25dd8a49f15367() + step);
						continue;
					}
					// Once labels fit, the stride steps back by one step, with a floor of 1.
					// stepReduced makes the next pass the final one, with no further stride
					// changes.
					if (A_1.__n535fa30d7e25dd8a49f15367() > 1)
					{
						A_1.__n6b86b273ff34fce19d6b804e(A_1.__n535fa30d7e25dd8a49f15367() - step);
						if (A_1.__n535fa30d7e25dd8a49f15367() < 1)
						{
							A_1.__n6b86b273ff34fce19d6b804e(1);
						}
						stepReduced = true;
						continue;
					}
				}
				break;
			}
			// With the order flag set, the first and last labels sit at opposite ends, so the two
			// margins trade places.
			if (A_1.__n44cb730c420480a0477b505a())
			{
				int swap = startMargin;
				startMargin = endMargin;
				endMargin = swap;
			}
		}
		else if (textStyle.__nef2d127de37b942baad06145() == 0 || textStyle.__nef2d127de37b942baad06145() == 90 || textStyle.__nef2d127de37b942baad06145() == -90)
		{
			// For angles 0 and ±90 this branch does the same kind of fitting with fitRatio
			// starting at 0.5. It measures only every stride-th label, and it has no angle
			// changes.
			float fitRatio = 0.5f;
			int prevWidth = 0;
			int prevHeight = 0;
			bool reachedLimit = false;
			Size unitTextSize = TextMeasurer.msd(A_0, RecordTableEnumerator.b("", 5), textStyle.__n5feceb66ffc86f38d952786c());
			int passCount = 0;
			// cachedLabels is indexed by value position. Because the stride can change between
			// passes, a later pass may reach an index that was never formatted, hence the null
			// check when reading it.
			string[] cachedLabels = new string[values.Count];
			float maxRowWidth = 0f;
			// This first loop finds the widest label, by msf, among the labels the starting stride
			// reaches. For horizontal angle-0 text it sets the minimum cell width.
			for (int rowIndex = 0; rowIndex < values.Count; rowIndex += A_1.__n535fa30d7e25dd8a49f15367())
			{
				string rowText;
				if (isCategoryScale)
				{
					rowText = FormatCellText(A_1, values[rowIndex]);
					if (useItemFormats && matchItems)
					{
						foreach (SeriesItem item in items)
						{
							if (ChartLayoutHelper.ConvertToInt(item.__n5feceb66ffc86f38d952786c(), chartModel.__n7a61b53701befdae0eeeffae()) == Convert.ToInt32(values[rowIndex]))
							{
								itemFormat = item.__nd4735e3a265e16eee03f5971();
								itemLinked = item.__n6b86b273ff34fce19d6b804e();
								rowText = TextFormatter.bbif(A_1.ozg().__n3d914f9348c9cc0ff8a79716(), values[rowIndex], itemFormat, itemLinked);
								break;
							}
						}
					}
				}
				else if (useItemFormats)
				{
					itemFormat = rowIndex < items.Count ? ((SeriesItem)items[rowIndex]).__nd4735e3a265e16eee03f5971() : "";
					itemLinked = rowIndex < items.Count && ((SeriesItem)items[rowIndex]).__n6b86b273ff34fce19d6b804e();
					if (A_5.mwb())
					{
						rowText = TextFormatter.bbif(A_1.ozg().__n3d914f9348c9cc0ff8a79716(), Convert.ToDouble(values[rowIndex]) * Math.Pow(10d, (int)A_1.ozb().__n6b86b273ff34fce19d6b804e()), numberFormat, linkedFormat);
					}
					else
					{
						rowText = TextFormatter.bbif(A_1.ozg().__n3d914f9348c9cc0ff8a79716(), values[rowIndex], itemFormat, itemLinked);
					}
				}
				else
				{
					rowText = FormatCellText(A_1, values[rowIndex]);
				}
				float rowWidth = TextMeasurer.msf(A_0, rowText, textStyle.__n5feceb66ffc86f38d952786c());
				if (rowWidth > maxRowWidth)
				{
					maxRowWidth = rowWidth;
				}
			}
			while (true)
			{
				maxWidth = 0;
				maxHeight = 0;
				startMargin = 0;
				endMargin = 0;
				if (A_5.mwb())
				{
					SizeF unitSize = TextMeasurer.msc(A_0, RecordTableEnumerator.b("", 5), textStyle.__n5feceb66ffc86f38d952786c());
					if (A_4)
					{
						cellSize.Height = (float)A_2.Height / (float)values.Count;
						cellSize.Width = A_2.Width * fitRatio;
						cellSize.Height += MathHelper2.ayis(unitSize.Height);
					}
					else
					{
						cellSize.Width = (float)A_2.Width / (float)values.Count;
						cellSize.Height = A_2.Height * fitRatio;
						cellSize.Width += MathHelper2.ayis(unitSize.Width);
					}
				}
				else if (A_4)
				{
					cellSize.Height = (float)A_2.Height / (float)slotCount * A_1.__n535fa30d7e25dd8a49f15367();
					cellSize.Width = A_2.Width * fitRatio;
					if (A_1.__nc2356069e9d1e79ca9243781())
					{
						if (Math.Abs(textStyle.__nef2d127de37b942baad06145()) == 0 && A_1.__n535fa30d7e25dd8a49f15367() < slotCount && cellSize.Height < unitTextSize.Height)
						{
							A_1.__n6b86b273ff34fce19d6b804e(A_1.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
						if (Math.Abs(textStyle.__nef2d127de37b942baad06145()) == 90 && cellSize.Height < unitTextSize.Width && A_1.__n535fa30d7e25dd8a49f15367() < slotCount)
						{
							A_1.__n6b86b273ff34fce19d6b804e(A_1.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					}
				}
				else
				{
					if (autoHeight <= A_1.__n535fa30d7e25dd8a49f15367())
					{
						cellSize.Width = (float)A_2.Width / (float)slotCount * A_1.__n535fa30d7e25dd8a49f15367();
					}
					else
					{
						cellSize.Width = (float)A_2.Width / (float)slotCount * autoHeight;
					}
					cellSize.Height = A_2.Height * fitRatio;
					if (A_1.__nc2356069e9d1e79ca9243781())
					{
						if (Math.Abs(textStyle.__nef2d127de37b942baad06145()) == 0 && cellSize.Width < unitTextSize.Width)
						{
							A_1.__n6b86b273ff34fce19d6b804e(A_1.__n535fa30d7e25dd8a49f15367() + 1);
							continue;
						}
						if (Math.Abs(textStyle.__nef2d127de37b942baad06145()) == 90 && cellSize.Width < unitTextSize.Height)
						{
							A_1.__n6b86b273ff34fce19d6b804e(A_1.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					}
					// Horizontal angle-0 cells widen to the widest label when the stride is not
					// being adjusted, or once the stride has been stepped back.
					if (Math.Abs(textStyle.__nef2d127de37b942baad06145()) == 0 && (!A_1.__nc2356069e9d1e79ca9243781() || reachedLimit) && cellSize.Width < maxRowWidth)
					{
						cellSize.Width = maxRowWidth;
					}
				}
				for (int labelIndex = 0; labelIndex < values.Count; labelIndex += A_1.__n535fa30d7e25dd8a49f15367())
				{
					if (labelIndex == 0 && passCount <= 0)
					{
						A_1.ozm().__n6b86b273ff34fce19d6b804e(MathHelper2.ayiu(unitTextSize.Width * A_1.ozm().__n4b227777d4dd1fc61c6f884f() / scaleFactor));
					}
					string label;
					// A label is reused only if an earlier pass formatted it at this index.
					// Otherwise it is formatted now and stored.
					if (passCount > 0 && cachedLabels[labelIndex] != null)
					{
						label = cachedLabels[labelIndex];
					}
					else
					{
						if (isCategoryScale)
						{
							label = FormatCellText(A_1, values[labelIndex]);
							if (useItemFormats && matchItems)
							{
								foreach (SeriesItem item in items)
								{
									if (ChartLayoutHelper.ConvertToInt(item.__n5feceb66ffc86f38d952786c(), chartModel.__n7a61b53701befdae0eeeffae()) == Convert.ToInt32(values[labelIndex]))
									{
										itemFormat = item.__nd4735e3a265e16eee03f5971();
										itemLinked = item.__n6b86b273ff34fce19d6b804e();
										label = TextFormatter.bbif(A_1.ozg().__n3d914f9348c9cc0ff8a79716(), values[labelIndex], itemFormat, itemLinked);
										break;
									}
								}
							}
						}
						else if (useItemFormats)
						{
							itemFormat = labelIndex < items.Count ? ((SeriesItem)items[labelIndex]).__nd4735e3a265e16eee03f5971() : "";
							itemLinked = labelIndex < items.Count && ((SeriesItem)items[labelIndex]).__n6b86b273ff34fce19d6b804e();
							if (A_5.mwb())
							{
								label = TextFormatter.bbif(A_1.ozg().__n3d914f9348c9cc0ff8a79716(), Convert.ToDouble(values[labelIndex]) * Math.Pow(10d, (int)A_1.ozb().__n6b86b273ff34fce19d6b804e()), numberFormat, linkedFormat);
							}
							else
							{
								label = TextFormatter.bbif(A_1.ozg().__n3d914f9348c9cc0ff8a79716(), values[labelIndex], itemFormat, itemLinked);
							}
						}
						else
						{
							label = FormatCellText(A_1, values[labelIndex]);
						}
						cachedLabels[labelIndex] = label;
					}
					Size labelSize = TextMeasurer.msb(A_0, label, textStyle.__nef2d127de37b942baad06145(), textStyle.__n5feceb66ffc86f38d952786c(), cellSize, TextAlignment.Center, TextAlignment.Center);
					if (labelSize.Width > maxWidth)
					{
						maxWidth = labelSize.Width;
					}
					if (labelSize.Height > maxHeight)
					{
						maxHeight = labelSize.Height;
					}
					if (labelIndex == 0)
					{
						startMargin = A_4 ? labelSize.Height / 2 : labelSize.Width / 2;
					}
					if (labelIndex == values.Count - 1)
					{
						endMargin = A_4 ? labelSize.Height / 2 : labelSize.Width / 2;
					}
				}
				passCount++;
				A_1.oyi = maxHeight;
				A_1.oyj = maxWidth;
				if (A_4)
				{
					if (cellSize.Height / maxHeight > 2f && fitRatio > 0.3)
					{
						fitRatio = fitRatio * 4f / 5f;
						continue;
					}
				}
				else if (cellSize.Width / maxWidth > 2f && fitRatio > 0.3)
				{
					fitRatio = fitRatio * 4f / 5f;
					continue;
				}
				// This is the same grow-then-step-back stride search as the first branch. Here
				// repeats are detected by label sizes alone, and reachedLimit marks the final
				// pass.
				if (A_1.__nc2356069e9d1e79ca9243781() && !reachedLimit)
				{
					if (A_4)
					{
						if (!(maxWidth == prevWidth && maxHeight == prevHeight) && maxHeight > cellSize.Height - 5f && A_1.__n535fa30d7e25dd8a49f15367() < slotCount)
						{
							prevWidth = maxWidth;
							prevHeight = maxHeight;
							A_1.__n6b86b273ff34fce19d6b804e(A_1.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					}
					else if (!(maxWidth == prevWidth && maxHeight == prevHeight) && maxWidth > cellSize.Width - 5f && A_1.__n535fa30d7e25dd8a49f15367() < slotCount)
					{
						prevWidth = maxWidth;
						prevHeight = maxHeight;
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
						reachedLimit = true;
						continue;
					}
				}
				break;
			}
			if (A_1.__n44cb730c420480a0477b505a())
			{
				int swap = startMargin;
				startMargin = endMargin;
				endMargin = swap;
			}
		}
		else if (textStyle.__nef2d127de37b942baad06145() == 255)
		{
			// Angle value 255 is sized by character count, not by measuring whole labels. The
			// width is one sample width, and the height is the longest label's length, counted
			// every stride-th value, times the sample height.
			Size charSize = TextMeasurer.msd(A_0, RecordTableEnumerator.b("", 5), textStyle.__n5feceb66ffc86f38d952786c());
			string longestText = "";
			for (int valueIndex = 0; valueIndex < values.Count; valueIndex += A_1.__n535fa30d7e25dd8a49f15367())
			{
				if (valueIndex == 0)
				{
					A_1.ozm().__n6b86b273ff34fce19d6b804e(MathHelper2.ayiu(charSize.Width * A_1.ozm().__n4b227777d4dd1fc61c6f884f() / scaleFactor));
				}
				string text;
				if (isCategoryScale)
				{
					text = FormatCellText(A_1, values[valueIndex]);
					if (useItemFormats && matchItems)
					{
						foreach (SeriesItem item in items)
						{
							if (ChartLayoutHelper.ConvertToInt(item.__n5feceb66ffc86f38d952786c(), chartModel.__n7a61b53701befdae0eeeffae()) == Convert.ToInt32(values[valueIndex]))
							{
								itemFormat = item.__nd4735e3a265e16eee03f5971();
								itemLinked = item.__n6b86b273ff34fce19d6b804e();
								text = TextFormatter.bbif(A_1.ozg().__n3d914f9348c9cc0ff8a79716(), values[valueIndex], itemFormat, itemLinked);
								break;
							}
						}
					}
				}
				else if (useItemFormats)
				{
					itemFormat = valueIndex < items.Count ? ((SeriesItem)items[valueIndex]).__nd4735e3a265e16eee03f5971() : "";
					itemLinked = valueIndex < items.Count && ((SeriesItem)items[valueIndex]).__n6b86b273ff34fce19d6b804e();
					if (A_5.mwb())
					{
						text = TextFormatter.bbif(A_1.ozg().__n3d914f9348c9cc0ff8a79716(), Convert.ToDouble(values[valueIndex]) * Math.Pow(10d, (int)A_1.ozb().__n6b86b273ff34fce19d6b804e()), numberFormat, linkedFormat);
					}
					else
					{
						text = TextFormatter.bbif(A_1.ozg().__n3d914f9348c9cc0ff8a79716(), values[valueIndex], itemFormat, itemLinked);
					}
				}
				else
				{
					text = FormatCellText(A_1, values[valueIndex]);
				}
				if (text.Length > longestText.Length)
				{
					longestText = text;
				}
			}
			// For example, a longest label of 12 characters with a sample height of 14 gives 168.
			// With A_2.Height = 200 this is capped at 100.
			maxWidth = charSize.Width;
			maxHeight = longestText.Length * charSize.Height;
			if (maxHeight > A_2.Height / 2)
			{
				maxHeight = A_2.Height / 2;
			}
			A_1.oyi = maxHeight;
			A_1.oyj = maxWidth;
		}
		else
		{
			// Other angles are measured in a single pass. The margins here come from how far each
			// rotated label reaches past its own slot centre, not from half the end labels.
			float sizeRatio = 0.5f;
			float spacing = 0f;
			if (A_5.mwb())
			{
				SizeF unitSize = TextMeasurer.msc(A_0, RecordTableEnumerator.b("", 5), textStyle.__n5feceb66ffc86f38d952786c());
				if (A_4)
				{
					spacing = A_2.Height / values.Count;
					spacing += unitSize.Height;
				}
				else
				{
					spacing = A_2.Width / values.Count;
					spacing += unitSize.Width;
				}
			}
			else if (A_4)
			{
				// Without mwb, the spacing is integer arithmetic: A_2.Height / slotCount truncates
				// before it is multiplied by the stride. For example, 100 / 3 = 33, and with a
				// stride of 2 the spacing is 66.
				spacing = A_2.Height / slotCount * A_1.__n535fa30d7e25dd8a49f15367();
			}
			else
			{
				spacing = A_2.Width / slotCount * A_1.__n535fa30d7e25dd8a49f15367();
			}
			Size sampleSize = new Size(0, 0);
			for (int labelIndex = 0; labelIndex < values.Count; labelIndex++)
			{
				int reverseIndex = values.Count - 1 - labelIndex;
				// The offset picks the cell length the same way as the 45-degree case of the first
				// branch, with sizeRatio 0.5 as the floor.
				int offsetIndex = (A_1.__n44cb730c420480a0477b505a() == (textStyle.__nef2d127de37b942baad06145() > 0)) ? labelIndex : reverseIndex;
				if (A_4)
				{
					cellSize.Width = A_2.Width * sizeRatio;
					cellSize.Height = A_2.Height - offsetIndex * spacing - spacing / 2f;
				}
				else
				{
					cellSize.Width = A_2.Width - offsetIndex * spacing - spacing / 2f;
					cellSize.Height = A_2.Height * sizeRatio;
				}
				if (cellSize.Width < A_2.Width * sizeRatio)
				{
					cellSize.Width = A_2.Width * sizeRatio;
				}
				if (cellSize.Height < A_2.Height * sizeRatio)
				{
					cellSize.Height = A_2.Height * sizeRatio;
				}
				if (labelIndex == 0)
				{
					sampleSize = TextMeasurer.msd(A_0, RecordTableEnumerator.b("", 5), textStyle.__n5feceb66ffc86f38d952786c());
					A_1.ozm().__n6b86b273ff34fce19d6b804e(MathHelper2.ayis(sampleSize.Width * A_1.ozm().__n4b227777d4dd1fc61c6f884f() / scaleFactor));
				}
				string label;
				if (isCategoryScale)
				{
					label = FormatCellText(A_1, values[labelIndex]);
					if (useItemFormats && matchItems)
					{
						foreach (SeriesItem item in items)
						{
							if (ChartLayoutHelper.ConvertToInt(item.__n5feceb66ffc86f38d952786c(), chartModel.__n7a61b53701befdae0eeeffae()) == Convert.ToInt32(values[labelIndex]))
							{
								itemFormat = item.__nd4735e3a265e16eee03f5971();
								itemLinked = item.__n6b86b273ff34fce19d6b804e();
								label = TextFormatter.bbif(A_1.ozg().__n3d914f9348c9cc0ff8a79716(), values[labelIndex], itemFormat, itemLinked);
								break;
							}
						}
					}
				}
				else if (useItemFormats)
				{
					itemFormat = labelIndex < items.Count ? ((SeriesItem)items[labelIndex]).__nd4735e3a265e16eee03f5971() : "";
					itemLinked = labelIndex < items.Count && ((SeriesItem)items[labelIndex]).__n6b86b273ff34fce19d6b804e();
					if (A_5.__n4a44dc15364204a80fe80e90() == TokenKind.PercentStacked || A_5.__n4a44dc15364204a80fe80e90() == TokenKind.Percent)
					{
						label = TextFormatter.bbif(A_1.ozg().__n3d914f9348c9cc0ff8a79716(), Convert.ToDouble(values[labelIndex]) * Math.Pow(10d, (int)A_1.ozb().__n6b86b273ff34fce19d6b804e()), numberFormat, linkedFormat);
					}
					else
					{
						label = TextFormatter.bbif(A_1.ozg().__n3d914f9348c9cc0ff8a79716(), values[labelIndex], itemFormat, itemLinked);
					}
				}
				else
				{
					label = FormatCellText(A_1, values[labelIndex]);
				}
				Size labelSize = TextMeasurer.msb(A_0, label, textStyle.__nef2d127de37b942baad06145(), textStyle.__n5feceb66ffc86f38d952786c(), cellSize, TextAlignment.Center, TextAlignment.Center);
				if (labelSize.Width > maxWidth)
				{
					maxWidth = labelSize.Width;
				}
				if (labelSize.Height > maxHeight)
				{
					maxHeight = labelSize.Height;
				}
				int extent = maxWidth;
				if (A_4)
				{
					extent = maxHeight;
				}
				bool toStart;
				// The alignment and the angle's sign decide whether overflow adds to the start or
				// the end margin. Other alignment modes skip the margin step for this label, but
				// its size still counts.
				switch (A_1.oza())
				{
					case AlignmentMode.Top:
					case AlignmentMode.Bottom:
						toStart = textStyle.__nef2d127de37b942baad06145() > 0;
						break;
					case AlignmentMode.Left:
					case AlignmentMode.Right:
						toStart = textStyle.__nef2d127de37b942baad06145() < 0;
						break;
					default:
						continue;
				}
				// The label's slot centre is index × spacing + half a spacing, with the index
				// reversed when the order flag equals toStart. For example, with spacing 50, index
				// 0 and extent 80, the centre is 25 and the overflow 55 becomes the margin if it
				// is larger.
				float center = (A_1.__n44cb730c420480a0477b505a() == toStart ? reverseIndex : labelIndex) * spacing + spacing / 2f;
				if (extent > center)
				{
					float overflow = extent - center;
					if (toStart)
					{
						if (overflow > startMargin)
						{
							startMargin = (int)overflow;
						}
					}
					else if (overflow > endMargin)
					{
						endMargin = (int)overflow;
					}
				}
			}
			A_1.oyj = maxWidth;
			A_1.oyi = maxHeight;
		}
		// Group rows are added after the labels. The stride is reset to 1, and each group is
		// measured at angle 90 (vertical) or 0. Its width or height is stacked onto the total
		// across the axis.
		if (itemGroups != null && itemGroups.Length > 0 && items.Count > 0)
		{
			A_1.__n6b86b273ff34fce19d6b804e(1);
			int groupAngle = 0;
			if (A_4)
			{
				groupAngle = 90;
			}
			for (int groupIndex = 0; groupIndex < itemGroups.Length; groupIndex++)
			{
				IList group = itemGroups[groupIndex];
				if (A_4)
				{
					// A_2's side divided by group.Count is integer division, so the cell is
					// truncated before the cast to float.
					cellSize.Height = (float)(A_2.Height / group.Count);
					cellSize.Width = A_2.Width * 0.5f;
				}
				else
				{
					cellSize.Width = (float)(A_2.Width / group.Count);
					cellSize.Height = A_2.Height * 0.5f;
				}
				Size groupSize = MeasureTextBlock(A_0, group, groupAngle, textStyle, cellSize);
				if (A_4)
				{
					maxWidth += groupSize.Width;
				}
				else
				{
					maxHeight += groupSize.Height;
				}
			}
		}
		// oyg/oyh hold the totals including group rows, while oyi/oyj keep the label-only sizes.
		A_1.oyg = maxWidth;
		A_1.oyh = maxHeight;
		// When IsValueVisible holds, both edge margins are half the total along the axis. When
		// only IsEditableValue holds, they take the measured start and end margins. When neither
		// holds, oyk and oyl keep their earlier values.
		if (IsValueVisible(A_1, A_5))
		{
			if (A_4)
			{
				A_1.oyk = maxHeight / 2f;
			}
			else
			{
				A_1.oyk = maxWidth / 2f;
			}
			A_1.oyl = A_1.oyk;
		}
		else if (IsEditableValue(A_1, A_5))
		{
			A_1.oyk = startMargin;
			A_1.oyl = endMargin;
		}
		return new Size(maxWidth, maxHeight);
	}
}
