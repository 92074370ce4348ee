/*
 * Measures how much room an axis's tick labels need and returns that size, writing the measured
 * extents and end margins back onto the axis. It copies the axis values and picks label items,
 * group lists and formats from the chart. It then takes one of four measuring paths, chosen by a
 * style flag and the style's rotation value. The two loop paths re-measure on each pass after
 * changing shared state: the axis step value (read through __n535fa30d7e25dd8a49f15367 and set
 * through __n4e07408562bedb8b60ce05c1), the style's rotation, or a local size ratio. They stop
 * when no rule asks for another pass. Group rows are then added to the extent, and the margins are
 * stored according to the operand check.
 */
using System;
using System.Collections;
using System.Drawing;


internal partial struct DashPainter
{
	/// <summary>
	/// Returns the largest label size found plus any group rows. It writes label-only sizes to
	/// axis.ooy/ooz and totals to axis.oow/oox, and may write start and end margins to
	/// axis.opa/opb. count is the caller's label count, and vertical selects which side of bounds
	/// the labels run along.
	/// </summary>
	internal static Size MeasureLabels(RenderContext context, ValueAxis axis, Rectangle bounds, int count, bool vertical, DataSeries series)
	{
		// All three early exits return an empty size and leave every axis field untouched.
		if (!axis.__n19581e27de7ced00ff1ce50b())
		{
			return new Size(0, 0);
		}
		if (axis.__n6f4b6612125fb3a0daecd279() == ItemKind.Hidden)
		{
			return new Size(0, 0);
		}
		if (MathUtil.awzw(bounds))
		{
			return new Size(0, 0);
		}
		// When the axis reports Orientation3.Custom, every value is labelled. The flag is cleared
		// and the step is forced to 1, so labelCount below becomes values.Count.
		bool showAll = false;
		if (axis.__n4e07408562bedb8b60ce05c1() == Orientation3.Custom)
		{
			showAll = true;
			axis.__nd4735e3a265e16eee03f5971(false);
			axis.__n4e07408562bedb8b60ce05c1(1);
		}
		// The list is shallow-copied so that the in-place conversion below replaces entries only
		// in the copy and leaves axis.opc as it was.
		ArrayList values = (ArrayList)axis.opc.Clone();
		if (axis.__n3fdba35f04dc8c462986c992())
		{
			for (int i = 0; i < values.Count; i++)
			{
				values[i] = MathUtil.awzw(Convert.ToDouble(values[i]));
			}
		}
		ChartModel chart = axis.opx();
		ArrayList labelItems;
		ArrayList[] groups;
		bool useItemFormats;
		// A nonzero axis.opy() reads the first set of label items, groups and item-format flag
		// from chart.agbb(); zero reads the other set.
		if ((int)axis.opy() != 0)
		{
			labelItems = chart.agbb().aqqk();
			groups = chart.agbb().aqql();
			useItemFormats = chart.agbb().aqqe;
		}
		else
		{
			labelItems = chart.agbb().aqqi();
			groups = chart.agbb().aqqm();
			useItemFormats = chart.agbb().aqqd;
		}
		// hasGroups is used only to adjust unrotated horizontal measuring. It also needs axis.opd
		// to be nonzero, which the later group-row block does not check.
		bool hasGroups = groups != null && groups.Length > 0 && labelItems.Count > 0 && axis.opd != 0;
		CellStyle5 style = axis.__ne7f6c011776e8db7cd330b54();
		float scale = MathUtil.awzr(chart, vertical);
		// The number format and its link flag come from the series' first entry. They are used
		// only when percent-stacked values are scaled.
		string numberFormat = series.mnb().__n5feceb66ffc86f38d952786c(0).__n6b51d431df5d7f141cbececc();
		bool sourceLinked = series.mnb().__n5feceb66ffc86f38d952786c(0).__n3fdba35f04dc8c462986c992();
		string format = "";
		bool linked = false;
		bool useFormats = false;
		// For either percent-stacked kind, values are multiplied by a power of ten before
		// formatting, instead of using the per-item format.
		bool scaledValues = series.mnn() == ElementKind2.PercentStacked3D || series.mnn() == ElementKind2.PercentStacked;
		if (scaledValues)
		{
			if (style.__n4e07408562bedb8b60ce05c1())
			{
				useFormats = true;
			}
		}
		else
		{
			if (style.__n4e07408562bedb8b60ce05c1() && labelItems.Count > 0)
			{
				useFormats = true;
			}
			if (groups != null && groups.Length > 0 && labelItems.Count > 0)
			{
				useFormats = true;
			}
		}
		SizeF cell = new SizeF(0f, 0f);
		int labelCount;
		// labelCount divides the bounds into label slots. For example, count 5 gives 4 and count 1
		// gives 0, which is raised to 1 so the divisions below never divide by zero.
		if (showAll)
		{
			labelCount = values.Count;
		}
		else if (axis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
		{
			labelCount = count;
		}
		else
		{
			labelCount = count - 1;
			if (labelCount == 0)
			{
				labelCount = 1;
			}
		}
		// maxInterval sets a lower bound on the slot multiplier in the horizontal cell width.
		int maxInterval = ComputeColumnWidth(axis);
		int step = 1;
		// When a label slot would be under one pixel, the step grows tenfold, and a hundredfold if
		// ten slots are still under a pixel. With a height of 50 and 200 labels, 0.25 < 1 gives
		// step 10, and 2.5 is not < 1, so the step stays 10. With 1000 labels, 0.05 and 0.5 give
		// step 100.
		if (!series.mob())
		{
			if (vertical)
			{
				if ((float)bounds.Height / (float)labelCount < 1f)
				{
					step *= 10;
					if ((float)bounds.Height / (float)labelCount * 10f < 1f)
					{
						step *= 10;
					}
				}
			}
			else if ((float)bounds.Width / (float)labelCount < 1f)
			{
				step *= 10;
				if ((float)bounds.Width / (float)labelCount * 10f < 1f)
				{
					step *= 10;
				}
			}
		}
		int width = 0;
		int height = 0;
		int startMargin = 0;
		int endMargin = 0;
		// Retry loop for the style flag. Texts, widths and sizes are cached per value index on the
		// first pass and reused later, so each later pass only re-lays out the labels against the
		// new cell.
		if (style.__n7902699be42c8a8e46fbbb45())
		{
			// The label cell's cross size starts at 55% of bounds and shrinks by 4/5 per retry
			// when labels are much smaller than the cell.
			float extentRatio = 0.55f;
			int lastWidth = 0;
			int lastHeight = 0;
			float lastExtent = 0f;
			bool intervalFixed = false;
			// sample is the size of a fixed reference string in the label font. It is the
			// yardstick for the fit tests and rotation rules below.
			Size sample = TextMeasurer.mkd(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⭉", 15), style.__n19581e27de7ced00ff1ce50b());
			int pass = 0;
			float[,] metrics = new float[values.Count, 2];
			Size[] sizes = new Size[values.Count];
			string[] texts = new string[values.Count];
			while (true)
			{
				width = 0;
				height = 0;
				startMargin = 0;
				endMargin = 0;
				float cellExtent = 0f;
				// For series where mob() is true, each value gets its own slot. The slot is
				// widened by the rounded size of a padding reference string, and the axis step is
				// not used.
				if (series.mob())
				{
					SizeF padding = TextMeasurer.mkc(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("祉", 15), style.__n19581e27de7ced00ff1ce50b());
					if (vertical)
					{
						cell.Height = (float)bounds.Height / (float)values.Count;
						cell.Width = bounds.Width * extentRatio;
						cell.Height += MathUtil.awzs(padding.Height);
						cellExtent = cell.Height;
					}
					else
					{
						cell.Width = (float)bounds.Width / (float)values.Count;
						cell.Height = bounds.Height * extentRatio;
						cell.Width += MathUtil.awzs(padding.Width);
						cellExtent = cell.Width;
					}
				}
				else if (vertical)
				{
					// The slot along the axis covers as many labels as the current step. The
					// auto-step checks below raise the step and retry whenever one reference line
					// cannot fit in that slot.
					cell.Height = (float)bounds.Height / (float)labelCount * axis.__n535fa30d7e25dd8a49f15367();
					cell.Width = bounds.Width * extentRatio;
					if (axis.__nc2356069e9d1e79ca9243781())
					{
						int angle = Math.Abs(style.__nef2d127de37b942baad06145());
						if (angle == 0 && axis.__n535fa30d7e25dd8a49f15367() < labelCount && cell.Height < sample.Height)
						{
							axis.__n4e07408562bedb8b60ce05c1(axis.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
						if (angle == 90 && cell.Height < sample.Width && axis.__n535fa30d7e25dd8a49f15367() < labelCount)
						{
							axis.__n4e07408562bedb8b60ce05c1(axis.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					}
					cellExtent = cell.Height;
				}
				else
				{
					// The slot multiplier is the larger of maxInterval and the step. For example,
					// width 600, 20 labels, step 2 and maxInterval 3 give 30 × 3 = 90.
					cell.Width = (float)bounds.Width / (float)labelCount * (maxInterval <= axis.__n535fa30d7e25dd8a49f15367() ? axis.__n535fa30d7e25dd8a49f15367() : maxInterval);
					cell.Height = bounds.Height * extentRatio;
					if (axis.__nc2356069e9d1e79ca9243781())
					{
						int angle = Math.Abs(style.__nef2d127de37b942baad06145());
						if (angle == 0 && cell.Width < sample.Width)
						{
							axis.__n4e07408562bedb8b60ce05c1(axis.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
						if (angle == 90 && cell.Width < sample.Height)
						{
							axis.__n4e07408562bedb8b60ce05c1(axis.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					}
					cellExtent = cell.Width;
				}
				float slot = 0f;
				// At 45 degrees each label gets its own cell, whose size depends on how far the
				// label sits from the end of the axis. slot is the per-label spacing used for
				// that.
				if (style.__nef2d127de37b942baad06145() == 45)
				{
					if (series.mob())
					{
						if (vertical)
						{
							slot = bounds.Height / values.Count;
						}
						else
						{
							slot = bounds.Width / values.Count;
						}
					}
					else if (vertical)
					{
						slot = bounds.Height / labelCount;
					}
					else
					{
						slot = bounds.Width / labelCount;
					}
				}
				float maxTextWidth = 0f;
				float maxTextLength = 0f;
				for (int index = 0; index < values.Count; index++)
				{
					if (style.__nef2d127de37b942baad06145() == 45)
					{
						// slotIndex counts from the far end unless the axis reversal flag is set.
						int slotIndex = axis.__n2c624232cdd221771294dfbb() ? index : values.Count - 1 - index;
						if (vertical)
						{
							cell.Width = bounds.Width * extentRatio;
							// The cell runs from the label's centre to the end of the bounds. For
							// example, height 200, slot 20 and slotIndex 3 give 200 − 60 − 10 =
							// 130. The cell is then clamped to at least the ratio size.
							cell.Height = bounds.Height - slotIndex * slot - slot / 2f;
						}
						else
						{
							cell.Width = bounds.Width - slotIndex * slot - slot / 2f;
							cell.Height = bounds.Height * extentRatio;
						}
						if (cell.Width < bounds.Width * extentRatio)
						{
							cell.Width = bounds.Width * extentRatio;
						}
						if (cell.Height < bounds.Height * extentRatio)
						{
							cell.Height = bounds.Height * extentRatio;
						}
					}
					// On the first pass only, a value on the label style is set from the sample
					// width, scaled by the chart factor and rounded.
					if (index == 0 && pass <= 0)
					{
						axis.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(MathUtil.awzs(sample.Width * axis.__ne7f6c011776e8db7cd330b54().__n4b227777d4dd1fc61c6f884f() / scale));
					}
					string text;
					if (pass > 0)
					{
						text = texts[index];
					}
					else
					{
						// When every value is labelled and item formats apply, each value first
						// gets its default text. The first label item whose converted key equals
						// the value as an integer then replaces it with that item's format.
						if (showAll && useFormats && useItemFormats)
						{
							text = FormatCellValue(axis, values[index]);
							foreach (LabelItem2 item in labelItems)
							{
								if (LayoutEngine2.ConvertToInt(item.__n5feceb66ffc86f38d952786c(), chart.__n7a61b53701befdae0eeeffae()) == Convert.ToInt32(values[index]))
								{
									format = item.__nd4735e3a265e16eee03f5971();
									linked = item.__n6b86b273ff34fce19d6b804e();
									text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), values[index], format, linked);
									break;
								}
							}
						}
						else if (showAll || !useFormats)
						{
							text = FormatCellValue(axis, values[index]);
						}
						else
						{
							// Otherwise formats are matched by position. Indices beyond the label
							// items get an empty format and no link.
							format = index < labelItems.Count ? ((LabelItem2)labelItems[index]).__nd4735e3a265e16eee03f5971() : "";
							linked = index < labelItems.Count && ((LabelItem2)labelItems[index]).__n6b86b273ff34fce19d6b804e();
							if (scaledValues)
							{
								// The value is scaled by 10 raised to the axis exponent. For
								// example, 0.25 with exponent 2 is formatted as 25, using the
								// series' first format.
								text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), (object)(Convert.ToDouble(values[index]) * Math.Pow(10d, (int)axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e())), numberFormat, sourceLinked);
							}
							else
							{
								text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), values[index], format, linked);
							}
						}
						texts[index] = text;
					}
					float textWidth;
					float textLength;
					if (pass > 0)
					{
						textWidth = metrics[index, 0];
						textLength = metrics[index, 1];
					}
					else
					{
						// Two text widths are cached. The first is compared with the cell extent
						// to trigger rotation, and the second is used as the text length in the
						// rotated-footprint tests.
						textWidth = TextMeasurer.mkf(context, text, style.__n19581e27de7ced00ff1ce50b());
						textLength = TextMeasurer.mke(context, text, style.__n19581e27de7ced00ff1ce50b()).Width;
						metrics[index, 0] = textWidth;
						metrics[index, 1] = textLength;
					}
					if (textWidth > maxTextWidth)
					{
						maxTextWidth = textWidth;
					}
					if (textLength > maxTextLength)
					{
						maxTextLength = textLength;
					}
					// In the grouped, unrotated horizontal case the cell is widened by one before
					// that label is measured.
					if (hasGroups && style.__nef2d127de37b942baad06145() == 0 && !vertical)
					{
						cell.Width += 1f;
					}
					Size textSize;
					// With item formats, text is laid out inside the current cell every pass
					// because the cell changes. Otherwise the unconstrained size depends only on
					// the text, so it is cached.
					if (useItemFormats)
					{
						textSize = TextMeasurer.mkb(context, text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), cell, TextAlignment.Center, TextAlignment.Center);
					}
					else if (pass > 0)
					{
						textSize = sizes[index];
					}
					else
					{
						textSize = TextMeasurer.mkd(context, text, style.__n19581e27de7ced00ff1ce50b());
						sizes[index] = textSize;
					}
					if (textSize.Width > width)
					{
						width = textSize.Width;
					}
					if (textSize.Height > height)
					{
						height = textSize.Height;
					}
					// The start and end margins are half of the first and last label's size along
					// the axis.
					if (index == 0)
					{
						startMargin = vertical ? textSize.Height / 2 : textSize.Width / 2;
					}
					if (index == values.Count - 1)
					{
						endMargin = vertical ? textSize.Height / 2 : textSize.Width / 2;
					}
					// In the grouped case only the first label is measured. pass is decremented so
					// the increment after the loop leaves it at zero, which keeps later passes
					// from reading caches that hold only index 0.
					if (hasGroups && index == 0 && style.__nef2d127de37b942baad06145() == 0 && !vertical)
					{
						pass--;
						break;
					}
				}
				pass++;
				// The label sizes are stored on every pass, so the axis ends up holding those of
				// the last pass.
				axis.ooy = height;
				axis.ooz = width;
				if (useItemFormats && cellExtent < maxTextWidth)
				{
					if (vertical)
					{
						if (style.__nef2d127de37b942baad06145() == 0 && height > sample.Height * 1.5f)
						{
							style.__n6b86b273ff34fce19d6b804e(45);
							continue;
						}
						if (style.__nef2d127de37b942baad06145() == 45)
						{
							double angle = Math.Abs(style.__nef2d127de37b942baad06145()) / 180d * Math.PI;
							double needed = maxTextLength * Math.Cos(angle) + sample.Height * Math.Sin(angle);
							if (needed > width)
							{
								style.__n6b86b273ff34fce19d6b804e(90);
								continue;
							}
						}
					}
					else
					{
						if (style.__nef2d127de37b942baad06145() == 0 && height > sample.Height * 1.5f)
						{
							style.__n6b86b273ff34fce19d6b804e(45);
							continue;
						}
						if (style.__nef2d127de37b942baad06145() == 45)
						{
							double angle = Math.Abs(style.__nef2d127de37b942baad06145()) / 180d * Math.PI;
							if (hasGroups)
							{
								double needed = maxTextLength * Math.Cos(angle) + sample.Height * Math.Sin(angle);
								if (needed > width)
								{
									style.__n6b86b273ff34fce19d6b804e(90);
									continue;
								}
							}
							else
							{
								double needed = maxTextLength * Math.Cos(angle) + sample.Height * Math.Sin(angle);
								// Without groups, a horizontal 45-degree label turns to 90 degrees
								// when its footprint exceeds 30% of the bounds height and the cell
								// exceeds 2.5 reference lines.
								if (needed > bounds.Height * 0.3f && cellExtent > 2.5 * sample.Height)
								{
									style.__n6b86b273ff34fce19d6b804e(90);
									continue;
								}
								// This rule also turns a label to 90 degrees when two slanted
								// lines do not fit the cell. With a line height of 14, the space
								// needed is 2·14·cos45 + 3 ≈ 22.8, so a cell of 20 forces 90
								// degrees.
								double slanted = sample.Height * Math.Cos(angle) * 2d + 3d;
								if (slanted > cellExtent)
								{
									style.__n6b86b273ff34fce19d6b804e(90);
									continue;
								}
							}
						}
					}
				}
				else if (vertical)
				{
					// The ratio shrinks while the cell is over twice the label height and 80% of
					// its width still exceeds the widest text. From 0.55 it goes to 0.44, 0.352,
					// 0.2816 and 0.2253, and stops at 0.1802 because that is no longer above 0.2.
					if (cell.Height / height > 2f && extentRatio > 0.2 && cell.Width * 4f / 5f > maxTextWidth)
					{
						extentRatio = extentRatio * 4f / 5f;
						continue;
					}
				}
				else if (cell.Width / width > 2f && extentRatio > 0.3)
				{
					extentRatio = extentRatio * 4f / 5f;
					continue;
				}
				// With auto step on, the step grows while labels come within 5 pixels of the slot.
				// It stops growing once the step reaches labelCount or when the sizes and slot
				// repeat those of the previous attempt, which keeps the loop from running forever.
				if (axis.__nc2356069e9d1e79ca9243781() && !intervalFixed)
				{
					if (vertical)
					{
						bool unchanged = width == lastWidth && height == lastHeight && lastExtent == cell.Height;
						if (!unchanged && height > cell.Height - 5f && axis.__n535fa30d7e25dd8a49f15367() < labelCount)
						{
							lastWidth = width;
							lastHeight = height;
							lastExtent = cell.Height;
							axis.__n4e07408562bedb8b60ce05c1(axis.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					}
					else
					{
						bool unchanged = width == lastWidth && height == lastHeight && lastExtent == cell.Width;
						if (!unchanged && width > cell.Width - 5f && axis.__n535fa30d7e25dd8a49f15367() < labelCount)
						{
							lastWidth = width;
							lastHeight = height;
							lastExtent = cell.Width;
							axis.__n4e07408562bedb8b60ce05c1(axis.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					}
					// When the step stops growing, it steps back one increment (not below 1) and
					// is marked fixed. The next pass then measures at that step and this block
					// does not run again.
					if (axis.__n535fa30d7e25dd8a49f15367() > 1)
					{
						axis.__n4e07408562bedb8b60ce05c1(axis.__n535fa30d7e25dd8a49f15367() - step);
						if (axis.__n535fa30d7e25dd8a49f15367() < 1)
						{
							axis.__n4e07408562bedb8b60ce05c1(1);
						}
						intervalFixed = true;
						continue;
					}
				}
				break;
			}
			// On a reversed axis the first and last labels swap ends, so their margins are swapped
			// too.
			if (axis.__n2c624232cdd221771294dfbb())
			{
				int swap = startMargin;
				startMargin = endMargin;
				endMargin = swap;
			}
		}
		else if (style.__nef2d127de37b942baad06145() == 0 || style.__nef2d127de37b942baad06145() == 90 || style.__nef2d127de37b942baad06145() == -90)
		{
			float ratio = 0.5f;
			int previousWidth = 0;
			int previousHeight = 0;
			bool fixedInterval = false;
			Size sample = TextMeasurer.mkd(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⭉", 15), style.__n19581e27de7ced00ff1ce50b());
			int pass = 0;
			// Text is cached per value index. Indices skipped at one step stay null and are
			// formatted when a changed step first reaches them.
			string[] cachedTexts = new string[values.Count];
			float maxRowWidth = 0f;
			for (int index = 0; index < values.Count; index += axis.__n535fa30d7e25dd8a49f15367())
			{
				string text;
				if (showAll && useFormats && useItemFormats)
				{
					text = FormatCellValue(axis, values[index]);
					foreach (LabelItem2 item in labelItems)
					{
						if (LayoutEngine2.ConvertToInt(item.__n5feceb66ffc86f38d952786c(), chart.__n7a61b53701befdae0eeeffae()) == Convert.ToInt32(values[index]))
						{
							format = item.__nd4735e3a265e16eee03f5971();
							linked = item.__n6b86b273ff34fce19d6b804e();
							text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), values[index], format, linked);
							break;
						}
					}
				}
				else if (showAll || !useFormats)
				{
					text = FormatCellValue(axis, values[index]);
				}
				else
				{
					format = index < labelItems.Count ? ((LabelItem2)labelItems[index]).__nd4735e3a265e16eee03f5971() : "";
					linked = index < labelItems.Count && ((LabelItem2)labelItems[index]).__n6b86b273ff34fce19d6b804e();
					// In this branch the power-of-ten scaling is chosen by series.mob() rather
					// than by the percent-stacked check.
					if (series.mob())
					{
						text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), (object)(Convert.ToDouble(values[index]) * Math.Pow(10d, (int)axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e())), numberFormat, sourceLinked);
					}
					else
					{
						text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), values[index], format, linked);
					}
				}
				float rowWidth = TextMeasurer.mkf(context, text, style.__n19581e27de7ced00ff1ce50b());
				if (rowWidth > maxRowWidth)
				{
					maxRowWidth = rowWidth;
				}
			}
			while (true)
			{
				width = 0;
				height = 0;
				startMargin = 0;
				endMargin = 0;
				if (series.mob())
				{
					SizeF padding = TextMeasurer.mkc(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("祉", 15), style.__n19581e27de7ced00ff1ce50b());
					if (vertical)
					{
						cell.Height = (float)bounds.Height / (float)values.Count;
						cell.Width = bounds.Width * ratio;
						cell.Height += MathUtil.awzs(padding.Height);
					}
					else
					{
						cell.Width = (float)bounds.Width / (float)values.Count;
						cell.Height = bounds.Height * ratio;
						cell.Width += MathUtil.awzs(padding.Width);
					}
				}
				else if (vertical)
				{
					cell.Height = (float)bounds.Height / (float)labelCount * axis.__n535fa30d7e25dd8a49f15367();
					cell.Width = bounds.Width * ratio;
					if (axis.__nc2356069e9d1e79ca9243781())
					{
						int angle = Math.Abs(style.__nef2d127de37b942baad06145());
						if (angle == 0 && axis.__n535fa30d7e25dd8a49f15367() < labelCount && cell.Height < sample.Height)
						{
							axis.__n4e07408562bedb8b60ce05c1(axis.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
						if (angle == 90 && cell.Height < sample.Width && axis.__n535fa30d7e25dd8a49f15367() < labelCount)
						{
							axis.__n4e07408562bedb8b60ce05c1(axis.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					}
				}
				else
				{
					cell.Width = (float)bounds.Width / (float)labelCount * (maxInterval <= axis.__n535fa30d7e25dd8a49f15367() ? axis.__n535fa30d7e25dd8a49f15367() : maxInterval);
					cell.Height = bounds.Height * ratio;
					if (axis.__nc2356069e9d1e79ca9243781())
					{
						int angle = Math.Abs(style.__nef2d127de37b942baad06145());
						if (angle == 0 && cell.Width < sample.Width)
						{
							axis.__n4e07408562bedb8b60ce05c1(axis.__n535fa30d7e25dd8a49f15367() + 1);
							continue;
						}
						if (angle == 90 && cell.Width < sample.Height)
						{
							axis.__n4e07408562bedb8b60ce05c1(axis.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					}
					// Unrotated horizontal cells are widened to the widest label when auto step is
					// off or already fixed, so that text is not wrapped into a narrower slot.
					if (Math.Abs(style.__nef2d127de37b942baad06145()) == 0 && (!axis.__nc2356069e9d1e79ca9243781() || fixedInterval) && cell.Width < maxRowWidth)
					{
						cell.Width = maxRowWidth;
					}
				}
				for (int index = 0; index < values.Count; index += axis.__n535fa30d7e25dd8a49f15367())
				{
					if (index == 0 && pass <= 0)
					{
						axis.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(MathUtil.awzu(sample.Width * axis.__ne7f6c011776e8db7cd330b54().__n4b227777d4dd1fc61c6f884f() / scale));
					}
					string text;
					if (pass > 0 && cachedTexts[index] != null)
					{
						text = cachedTexts[index];
					}
					else
					{
						if (showAll && useFormats && useItemFormats)
						{
							text = FormatCellValue(axis, values[index]);
							foreach (LabelItem2 item in labelItems)
							{
								if (LayoutEngine2.ConvertToInt(item.__n5feceb66ffc86f38d952786c(), chart.__n7a61b53701befdae0eeeffae()) == Convert.ToInt32(values[index]))
								{
									format = item.__nd4735e3a265e16eee03f5971();
									linked = item.__n6b86b273ff34fce19d6b804e();
									text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), values[index], format, linked);
									break;
								}
							}
						}
						else if (showAll || !useFormats)
						{
							text = FormatCellValue(axis, values[index]);
						}
						else
						{
							format = index < labelItems.Count ? ((LabelItem2)labelItems[index]).__nd4735e3a265e16eee03f5971() : "";
							linked = index < labelItems.Count && ((LabelItem2)labelItems[index]).__n6b86b273ff34fce19d6b804e();
							if (series.mob())
							{
								text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), (object)(Convert.ToDouble(values[index]) * Math.Pow(10d, (int)axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e())), numberFormat, sourceLinked);
							}
							else
							{
								text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), values[index], format, linked);
							}
						}
						cachedTexts[index] = text;
					}
					// Every visited label is laid out inside the current cell, because both the
					// cell and the step can change between passes.
					Size textSize = TextMeasurer.mkb(context, text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), cell, TextAlignment.Center, TextAlignment.Center);
					if (textSize.Width > width)
					{
						width = textSize.Width;
					}
					if (textSize.Height > height)
					{
						height = textSize.Height;
					}
					if (index == 0)
					{
						startMargin = vertical ? textSize.Height / 2 : textSize.Width / 2;
					}
					if (index == values.Count - 1)
					{
						endMargin = vertical ? textSize.Height / 2 : textSize.Width / 2;
					}
				}
				pass++;
				axis.ooy = height;
				axis.ooz = width;
				// The ratio shrinks by 4/5 while it stays above 0.3, so from 0.5 it goes to 0.4,
				// 0.32 and 0.256.
				if (vertical)
				{
					if (cell.Height / height > 2f && ratio > 0.3)
					{
						ratio = ratio * 4f / 5f;
						continue;
					}
				}
				else if (cell.Width / width > 2f && ratio > 0.3)
				{
					ratio = ratio * 4f / 5f;
					continue;
				}
				if (axis.__nc2356069e9d1e79ca9243781() && !fixedInterval)
				{
					// This works like the auto-step rule in the first loop, but only the width and
					// height are compared with the previous attempt.
					bool unchanged = width == previousWidth && height == previousHeight;
					if (vertical)
					{
						if (!unchanged && height > cell.Height - 5f && axis.__n535fa30d7e25dd8a49f15367() < labelCount)
						{
							previousWidth = width;
							previousHeight = height;
							axis.__n4e07408562bedb8b60ce05c1(axis.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					}
					else if (!unchanged && width > cell.Width - 5f && axis.__n535fa30d7e25dd8a49f15367() < labelCount)
					{
						previousWidth = width;
						previousHeight = height;
						axis.__n4e07408562bedb8b60ce05c1(axis.__n535fa30d7e25dd8a49f15367() + step);
						continue;
					}
					if (axis.__n535fa30d7e25dd8a49f15367() > 1)
					{
						axis.__n4e07408562bedb8b60ce05c1(axis.__n535fa30d7e25dd8a49f15367() - step);
						if (axis.__n535fa30d7e25dd8a49f15367() < 1)
						{
							axis.__n4e07408562bedb8b60ce05c1(1);
						}
						fixedInterval = true;
						continue;
					}
				}
				break;
			}
			if (axis.__n2c624232cdd221771294dfbb())
			{
				int swap = startMargin;
				startMargin = endMargin;
				endMargin = swap;
			}
		}
		else if (style.__nef2d127de37b942baad06145() == 255)
		{
			Size sample = TextMeasurer.mkd(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⭉", 15), style.__n19581e27de7ced00ff1ce50b());
			string longest = "";
			for (int index = 0; index < values.Count; index += axis.__n535fa30d7e25dd8a49f15367())
			{
				if (index == 0)
				{
					axis.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(MathUtil.awzu(sample.Width * axis.__ne7f6c011776e8db7cd330b54().__n4b227777d4dd1fc61c6f884f() / scale));
				}
				string text;
				if (showAll && useFormats && useItemFormats)
				{
					text = FormatCellValue(axis, values[index]);
					foreach (LabelItem2 item in labelItems)
					{
						if (LayoutEngine2.ConvertToInt(item.__n5feceb66ffc86f38d952786c(), chart.__n7a61b53701befdae0eeeffae()) == Convert.ToInt32(values[index]))
						{
							format = item.__nd4735e3a265e16eee03f5971();
							linked = item.__n6b86b273ff34fce19d6b804e();
							text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), values[index], format, linked);
							break;
						}
					}
				}
				else if (showAll || !useFormats)
				{
					text = FormatCellValue(axis, values[index]);
				}
				else
				{
					format = index < labelItems.Count ? ((LabelItem2)labelItems[index]).__nd4735e3a265e16eee03f5971() : "";
					linked = index < labelItems.Count && ((LabelItem2)labelItems[index]).__n6b86b273ff34fce19d6b804e();
					if (series.mob())
					{
						text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), (object)(Convert.ToDouble(values[index]) * Math.Pow(10d, (int)axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e())), numberFormat, sourceLinked);
					}
					else
					{
						text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), values[index], format, linked);
					}
				}
				if (text.Length > longest.Length)
				{
					longest = text;
				}
			}
			width = sample.Width;
			height = longest.Length * sample.Height;
			if (height > bounds.Height / 2)
			{
				height = bounds.Height / 2;
			}
			axis.ooy = height;
			axis.ooz = width;
		}
		else
		{
			// The remaining rotations are measured in one pass. Each label's cell runs from its
			// centre to the end of the bounds, and the margins grow where slanted labels spill
			// past an end.
			float ratio = 0.5f;
			float slot;
			if (series.mob())
			{
				SizeF padding = TextMeasurer.mkc(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("祉", 15), style.__n19581e27de7ced00ff1ce50b());
				if (vertical)
				{
					slot = bounds.Height / values.Count;
					slot += padding.Height;
				}
				else
				{
					slot = bounds.Width / values.Count;
					slot += padding.Width;
				}
			}
			else if (vertical)
			{
				slot = bounds.Height / labelCount * axis.__n535fa30d7e25dd8a49f15367();
			}
			else
			{
				slot = bounds.Width / labelCount * axis.__n535fa30d7e25dd8a49f15367();
			}
			for (int index = 0; index < values.Count; index++)
			{
				int reverseIndex = values.Count - 1 - index;
				// The order in which labels are placed depends on whether the reversal flag
				// matches the rotation's sign.
				int slotIndex = axis.__n2c624232cdd221771294dfbb() == style.__nef2d127de37b942baad06145() > 0 ? index : reverseIndex;
				if (vertical)
				{
					cell.Width = bounds.Width * ratio;
					cell.Height = bounds.Height - slotIndex * slot - slot / 2f;
				}
				else
				{
					cell.Width = bounds.Width - slotIndex * slot - slot / 2f;
					cell.Height = bounds.Height * ratio;
				}
				if (cell.Width < bounds.Width * ratio)
				{
					cell.Width = bounds.Width * ratio;
				}
				if (cell.Height < bounds.Height * ratio)
				{
					cell.Height = bounds.Height * ratio;
				}
				if (index == 0)
				{
					Size sample = TextMeasurer.mkd(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⭉", 15), style.__n19581e27de7ced00ff1ce50b());
					axis.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(MathUtil.awzs(sample.Width * axis.__ne7f6c011776e8db7cd330b54().__n4b227777d4dd1fc61c6f884f() / scale));
				}
				string text;
				if (showAll && useFormats && useItemFormats)
				{
					text = FormatCellValue(axis, values[index]);
					foreach (LabelItem2 item in labelItems)
					{
						if (LayoutEngine2.ConvertToInt(item.__n5feceb66ffc86f38d952786c(), chart.__n7a61b53701befdae0eeeffae()) == Convert.ToInt32(values[index]))
						{
							format = item.__nd4735e3a265e16eee03f5971();
							linked = item.__n6b86b273ff34fce19d6b804e();
							text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), values[index], format, linked);
							break;
						}
					}
				}
				else if (showAll || !useFormats)
				{
					text = FormatCellValue(axis, values[index]);
				}
				else
				{
					format = index < labelItems.Count ? ((LabelItem2)labelItems[index]).__nd4735e3a265e16eee03f5971() : "";
					linked = index < labelItems.Count && ((LabelItem2)labelItems[index]).__n6b86b273ff34fce19d6b804e();
					if (scaledValues)
					{
						text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), (object)(Convert.ToDouble(values[index]) * Math.Pow(10d, (int)axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e())), numberFormat, sourceLinked);
					}
					else
					{
						text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), values[index], format, linked);
					}
				}
				Size textSize = TextMeasurer.mkb(context, text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), cell, TextAlignment.Center, TextAlignment.Center);
				if (textSize.Width > width)
				{
					width = textSize.Width;
				}
				if (textSize.Height > height)
				{
					height = textSize.Height;
				}
				// extent is the running maximum size so far, not only this label's size.
				int extent = vertical ? height : width;
				BorderStyle position = axis.opq();
				// For an axis on one of the four sides, any amount by which the extent exceeds the
				// distance from the label's centre to the edge becomes a margin on the side the
				// slant points to. For example, slot 40 and position 0 give a centre of 20, so an
				// extent of 50 needs 30.
				if (position == BorderStyle.Top || position == BorderStyle.Bottom || position == BorderStyle.Left || position == BorderStyle.Right)
				{
					int rotation = style.__nef2d127de37b942baad06145();
					bool forward = (position == BorderStyle.Top || position == BorderStyle.Bottom) ? rotation > 0 : rotation < 0;
					int marginIndex = axis.__n2c624232cdd221771294dfbb() == forward ? reverseIndex : index;
					float center = marginIndex * slot + slot / 2f;
					if (extent > center)
					{
						float overflow = extent - center;
						if (forward)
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
			}
			axis.ooz = width;
			axis.ooy = height;
		}
		// Each group list adds one row. The step is reset to 1, vertical rows are measured at 90
		// degrees, and each row's size is added to the label size. For example, two horizontal
		// rows of 14 and 16 add 30 to the height.
		if (groups != null && groups.Length > 0 && labelItems.Count > 0)
		{
			axis.__n4e07408562bedb8b60ce05c1(1);
			int angle = 0;
			if (vertical)
			{
				angle = 90;
			}
			for (int groupIndex = 0; groupIndex < groups.Length; groupIndex++)
			{
				IList group = groups[groupIndex];
				if (vertical)
				{
					cell.Height = (float)(bounds.Height / group.Count);
					cell.Width = bounds.Width * 0.5f;
				}
				else
				{
					cell.Width = (float)(bounds.Width / group.Count);
					cell.Height = bounds.Height * 0.5f;
				}
				Size groupSize = MeasureWrappedText(context, group, angle, style, cell);
				if (vertical)
				{
					width += groupSize.Width;
				}
				else
				{
					height += groupSize.Height;
				}
			}
		}
		// oow/oox hold the totals including the group rows, while ooy/ooz keep the label-only
		// sizes.
		axis.oow = width;
		axis.oox = height;
		// For a simple operand each margin is half the total size along the axis, so a horizontal
		// width of 80 gives 40 at each end. For a range operand the measured start and end margins
		// are used. Otherwise opa and opb are left unchanged.
		if (IsSimpleOperand(axis, series))
		{
			if (vertical)
			{
				axis.opa = height / 2f;
			}
			else
			{
				axis.opa = width / 2f;
			}
			axis.opb = axis.opa;
		}
		else if (IsRangeOperand(axis, series))
		{
			axis.opa = startMargin;
			axis.opb = endMargin;
		}
		return new Size(width, height);
	}
}
