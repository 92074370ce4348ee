/*
 * Measures how much room a row of labels (a column when vertical) needs, and records the results
 * on the canvas. The labels are built from the canvas values. MeasureContentSize copies
 * canvas.aqlh, turns each value into text, and measures it against cells carved out of bounds. One
 * of three paths does this, chosen by the label style's angle: a repeated-pass loop for angled
 * styles, a similar loop for 0, 90 and -90, or a single pass for other angles. The loops may
 * change the label angle, shrink the depth ratio or change the canvas stride between passes. Group
 * rows then add to the size, and the final width, height and overhangs are written to canvas.aqlb,
 * aqlc, aqlf and aqlg.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct LabelPainter
{
	/// <summary>
	/// Returns the measured label block size. The canvas (stride, date field, aqlh, aqld/aqle,
	/// aqlb/aqlc, aqlf/aqlg) and labelStyle (angle and a scaled value) are changed along the way,
	/// so callers read the settled values after this returns.
	/// </summary>
	internal static Size MeasureContentSize(RenderContext context, ChartCanvas canvas, Rectangle bounds, Rectangle plotBounds, int count, bool vertical, ChartSeries series)
	{
		// Passed unchanged, with an empty string, to every RecordTableEnumerator.b call in the
		// method.
		int stringKey = 19;
		// These guards return an empty Size before any canvas or style field is written, so a
		// rejected call leaves the earlier aqlb to aqlg values in place.
		if (!canvas.__n19581e27de7ced00ff1ce50b())
		{
			return new Size(0, 0);
		}
		if (canvas.__n6f4b6612125fb3a0daecd279() == LayoutMode.None)
		{
			return new Size(0, 0);
		}
		if (MathHelper.adtv(bounds))
		{
			return new Size(0, 0);
		}

		bool isDateAxis = false;
		// A Date field marks the path as date-based, which later makes slotCount equal to the
		// value count. It also resets the stride written by __n4e07408562bedb8b60ce05c1(int) to 1.
		if (canvas.__n4e07408562bedb8b60ce05c1() == DateField.Date)
		{
			isDateAxis = true;
			canvas.aqmg(false);
			canvas.__n4e07408562bedb8b60ce05c1(1);
		}
		// Rewrites canvas.aqlh in place, before the clone below, so the short-date text is what
		// gets formatted and measured. Entries that fail the string cast or the date parse keep
		// their original value.
		if (canvas.__n785f3ec7eb32f30b90cd0fcf().__nd4735e3a265e16eee03f5971() == RecordTableEnumerator.b("", stringKey))
		{
			for (int itemIndex = 0; itemIndex < canvas.aqlh.Count; itemIndex++)
			{
				try
				{
					string rawText = (string)canvas.aqlh[itemIndex];
					DateTime date = Convert.ToDateTime(rawText);
					canvas.aqlh[itemIndex] = date.ToShortDateString();
				}
				catch
				{
				}
			}
		}

		ArrayList values = (ArrayList)canvas.aqlh.Clone();
		if (canvas.__n3fdba35f04dc8c462986c992())
		{
			for (int valueIndex = 0; valueIndex < values.Count; valueIndex++)
			{
				values[valueIndex] = canvas.aqmg(Convert.ToDouble(values[valueIndex]));
			}
		}

		PlotArea2 plotArea = canvas.aqmc();
		bool measureFlag = plotArea.akal();
		ArrayList labelItems;
		ArrayList[] groups;
		bool fitToCell;
		// Picks between two sets of label items, group lists and the fit-to-cell flag, depending
		// on whether canvas.aqmd() is nonzero.
		if (canvas.aqmd() != 0)
		{
			labelItems = plotArea.akab().oln();
			groups = plotArea.akab().olo();
			fitToCell = plotArea.akab().olh;
		}
		else
		{
			labelItems = plotArea.akab().oll();
			groups = plotArea.akab().olp();
			fitToCell = plotArea.akab().olg;
		}

		bool hasGroups = groups != null && groups.Length > 0;
		// visibleCount sets a lower bound on how many slots one horizontal cell spans, whatever
		// the stride.
		int visibleCount = ubu(canvas);
		ChartLabelStyle labelStyle = canvas.__ne7f6c011776e8db7cd330b54();
		// Turns the reference text width into the style value set on the first pass. For example,
		// width 60 and Scale() 150 give 60 * 150 / 300 = 30.
		int scaleDivisor = 300;
		string numberFormat = series.afut().__n5feceb66ffc86f38d952786c(0).__n6b51d431df5d7f141cbececc();
		bool sourceLinked = series.afut().__n5feceb66ffc86f38d952786c(0).__n3fdba35f04dc8c462986c992();
		string format = "";
		bool linked = false;
		bool useCustomFormat = false;
		// Percent series use custom formatting whenever the style flag is set. Other series also
		// need at least one label item, either with the style flag or with non-empty groups.
		if (series.afvf() == AxisInfo.PercentStacked || series.afvf() == AxisInfo.Percent)
		{
			if (labelStyle.__n4e07408562bedb8b60ce05c1())
			{
				useCustomFormat = true;
			}
		}
		else
		{
			if (labelStyle.__n4e07408562bedb8b60ce05c1() && labelItems.Count > 0)
			{
				useCustomFormat = true;
			}
			if (groups != null && groups.Length > 0 && labelItems.Count > 0)
			{
				useCustomFormat = true;
			}
		}

		SizeF cellSize = new SizeF(0f, 0f);
		// slotCount divides the axis length. Date paths use one slot per value, and flagged
		// canvases or plot areas use count. Otherwise it is count minus one, raised to 1 so that
		// count 1 cannot divide by zero; for example, count 5 gives 4.
		int slotCount;
		if (isDateAxis)
		{
			slotCount = values.Count;
		}
		else if (canvas.__n5feceb66ffc86f38d952786c() || plotArea.__ne29c9c180c6279b0b02abd6a())
		{
			slotCount = count;
		}
		else
		{
			slotCount = count - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		// The stride grows by step, which is 10 when a slot is under one pixel and 100 when under
		// a tenth. For example, height 50 over 200 slots is 0.25, so step is 10; over 1000 slots
		// it is 0.05, scaled to 0.5, so step is 100.
		int step = 1;
		if (!series.afvs())
		{
			if (vertical)
			{
				if (bounds.Height / (float)slotCount < 1f)
				{
					float scaled = bounds.Height / (float)slotCount * 10f;
					step *= 10;
					if (scaled < 1f)
					{
						step *= 10;
					}
				}
			}
			else if (bounds.Width / (float)slotCount < 1f)
			{
				float scaled = bounds.Width / (float)slotCount * 10f;
				step *= 10;
				if (scaled < 1f)
				{
					step *= 10;
				}
			}
		}

		int width = 0;
		int height = 0;
		int startOverhang = 0;
		int endOverhang = 0;

		if (labelStyle.HasAngle())
		{
			// ratio is the share of the cross-axis size given to a label cell. Each shrinking pass
			// multiplies it by 4/5.
			float ratio = 0.55f;
			// The last* values hold the previous pass's size and cell extent, so stride stepping
			// stops once a pass changes nothing.
			int lastWidth = 0;
			int lastHeight = 0;
			float lastExtent = 0f;
			bool intervalFixed = false;
			Size referenceSize = TextMeasurer.afrl(context, RecordTableEnumerator.b("", stringKey), labelStyle.Font());
			int passCount = 0;
			// Per-value caches filled on pass 0 and reused afterwards, because values and formats
			// do not change between passes; only cell sizes, angle, ratio and stride do.
			float[,] measured = new float[values.Count, 2];
			Size[] sizes = new Size[values.Count];
			string[] texts = new string[values.Count];
			// Each continue starts a new pass with a changed angle, ratio or stride. Only the
			// break at the end leaves the loop.
			while (true)
			{
				width = 0;
				height = 0;
				startOverhang = 0;
				endOverhang = 0;
				float cellExtent;
				// For this series kind, cells are one per value, not per slot, widened by
				// MathHelper.adts of the sample marker size.
				if (series.afvs())
				{
					SizeF markerSize = TextMeasurer.afrj(context, RecordTableEnumerator.b("", stringKey), labelStyle.Font());
					if (vertical)
					{
						cellSize.Height = bounds.Height / (float)values.Count;
						cellSize.Width = bounds.Width * ratio;
						cellSize.Height += MathHelper.adts(markerSize.Height);
						cellExtent = cellSize.Height;
					}
					else
					{
						cellSize.Width = bounds.Width / (float)values.Count;
						cellSize.Height = bounds.Height * ratio;
						cellSize.Width += MathHelper.adts(markerSize.Width);
						cellExtent = cellSize.Width;
					}
				}
				else if (vertical)
				{
					// The cell spans stride slots. For example, height 300, slotCount 30 and
					// stride 2 give a cell height of 20.
					cellSize.Height = bounds.Height / (float)slotCount * canvas.__n535fa30d7e25dd8a49f15367();
					cellSize.Width = bounds.Width * ratio;
					// While the stride is below slotCount, a cell too short for the sample text
					// makes the stride grow by step and the pass restart. At angle 0 the text
					// height is checked; at ±90 the text width is.
					if (canvas.__nc2356069e9d1e79ca9243781())
					{
						if (Math.Abs(labelStyle.__nef2d127de37b942baad06145()) == 0 && canvas.__n535fa30d7e25dd8a49f15367() < slotCount)
						{
							if (cellSize.Height < referenceSize.Height)
							{
								SizeF fullSize = context.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", stringKey), labelStyle.Font());
								SizeF innerSize = context.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", stringKey), labelStyle.Font());
								// The threshold is the difference of the two sample heights plus
								// half of the inner height left over. The stride is only stepped
								// when the cell is also below that value.
								double minHeight = fullSize.Height - innerSize.Height;
								double padding = (innerSize.Height - minHeight) / 2d;
								minHeight += padding;
								if (cellSize.Height < minHeight)
								{
									canvas.__n4e07408562bedb8b60ce05c1(canvas.__n535fa30d7e25dd8a49f15367() + step);
									continue;
								}
							}
						}
						else if (Math.Abs(labelStyle.__nef2d127de37b942baad06145()) == 90 && cellSize.Height < referenceSize.Width && canvas.__n535fa30d7e25dd8a49f15367() < slotCount)
						{
							canvas.__n4e07408562bedb8b60ce05c1(canvas.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					}
					cellExtent = cellSize.Height;
				}
				else
				{
					// The cell spans the larger of the stride and visibleCount slots. For example,
					// width 400, slotCount 20, stride 1 and visibleCount 3 give 60.
					if (visibleCount <= canvas.__n535fa30d7e25dd8a49f15367())
					{
						cellSize.Width = bounds.Width / (float)slotCount * canvas.__n535fa30d7e25dd8a49f15367();
					}
					else
					{
						cellSize.Width = bounds.Width / (float)slotCount * visibleCount;
					}
					cellSize.Height = bounds.Height * ratio;
					if (canvas.__nc2356069e9d1e79ca9243781())
					{
						if (Math.Abs(labelStyle.__nef2d127de37b942baad06145()) == 0)
						{
							if (cellSize.Width < referenceSize.Width)
							{
								canvas.__n4e07408562bedb8b60ce05c1(canvas.__n535fa30d7e25dd8a49f15367() + step);
								continue;
							}
						}
						else if (Math.Abs(labelStyle.__nef2d127de37b942baad06145()) == 90 && cellSize.Width < referenceSize.Height)
						{
							canvas.__n4e07408562bedb8b60ce05c1(canvas.__n535fa30d7e25dd8a49f15367() + step);
							if (!hasGroups)
							{
								labelStyle.__n6b86b273ff34fce19d6b804e(45);
							}
							continue;
						}
					}
					cellExtent = cellSize.Width;
				}

				// slot is the distance between neighbouring labels, used only for 45-degree cells.
				// For example, width 400 over 10 slots gives 40.
				float slot = 0f;
				if (labelStyle.__nef2d127de37b942baad06145() == 45)
				{
					if (series.afvs())
					{
						slot = vertical ? bounds.Height / values.Count : bounds.Width / values.Count;
					}
					else
					{
						slot = vertical ? bounds.Height / slotCount : bounds.Width / slotCount;
					}
				}

				float maxTextWidth = 0f;
				float maxTextLength = 0f;
				for (int index = 0; index < values.Count; index++)
				{
					// At 45 degrees each label's cell reaches from its position to the far edge,
					// at least bounds times ratio. With width 400, slot 40 and ratio 0.55:
					// position 2 gives 400 - 80 - 20 = 300, and position 9 gives 20, raised to
					// 220.
					if (labelStyle.__nef2d127de37b942baad06145() == 45)
					{
						int reverseIndex = values.Count - 1 - index;
						// Whether positions count from the start or the end depends on the canvas
						// direction flag matching the sign of the angle.
						int position = canvas.__n2c624232cdd221771294dfbb() == (labelStyle.__nef2d127de37b942baad06145() > 0) ? index : reverseIndex;
						if (vertical)
						{
							cellSize.Width = bounds.Width * ratio;
							cellSize.Height = bounds.Height - position * slot - slot / 2f;
						}
						else
						{
							cellSize.Width = bounds.Width - position * slot - slot / 2f;
							cellSize.Height = bounds.Height * ratio;
						}
						if (cellSize.Width < bounds.Width * ratio)
						{
							cellSize.Width = bounds.Width * ratio;
						}
						if (cellSize.Height < bounds.Height * ratio)
						{
							cellSize.Height = bounds.Height * ratio;
						}
					}

					// Set once, from the first value of the first pass.
					if (index == 0 && passCount <= 0)
					{
						canvas.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(referenceSize.Width * canvas.__ne7f6c011776e8db7cd330b54().Scale() / scaleDivisor);
					}

					string text;
					float textWidth;
					float textLength;
					// Later passes reuse the cached text and both widths; only the first pass
					// formats and measures.
					if (passCount > 0)
					{
						text = texts[index];
						textWidth = measured[index, 0];
						textLength = measured[index, 1];
					}
					else
					{
						if (!useCustomFormat)
						{
							text = ubs(canvas, values[index]);
						}
						else
						{
							// An index past the end of labelItems gets an empty format and an
							// unlinked flag.
							format = index < labelItems.Count ? ((LabelItem)labelItems[index]).__nd4735e3a265e16eee03f5971() : "";
							linked = index < labelItems.Count && ((LabelItem)labelItems[index]).__n6b86b273ff34fce19d6b804e();
							if (series.afvf() == AxisInfo.PercentStacked || series.afvf() == AxisInfo.Percent)
							{
								// Percent values are scaled by ten to the power read from the
								// canvas before being formatted with the series number format.
								text = TextFormatter.xey(plotArea.__n3d914f9348c9cc0ff8a79716(), (object)(Convert.ToDouble(values[index]) * Math.Pow(10d, (int)canvas.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e())), numberFormat, sourceLinked);
							}
							else
							{
								text = TextFormatter.xey(plotArea.__n3d914f9348c9cc0ff8a79716(), values[index], format, linked);
							}
						}
						texts[index] = text;
						// Two widths are kept. textWidth, measured with the inverted measureFlag,
						// is compared to the cell extent. textLength feeds the rotated-width
						// estimate below.
						textWidth = TextMeasurer.afrk(context, text, labelStyle.Font(), !measureFlag);
						textLength = TextMeasurer.afrk(context, text, labelStyle.Font()).Width;
						measured[index, 0] = textWidth;
						measured[index, 1] = textLength;
					}
					if (textWidth > maxTextWidth)
					{
						maxTextWidth = textWidth;
					}
					if (textLength > maxTextLength)
					{
						maxTextLength = textLength;
					}

					Size textSize;
					// Fit-to-cell text is measured inside the current cell on every pass, because
					// cellSize changes between passes. Otherwise the plain size from pass 0 is
					// reused.
					if (fitToCell)
					{
						textSize = TextMeasurer.afrk(context, text, labelStyle.__nef2d127de37b942baad06145(), labelStyle.Font(), cellSize, Alignment.Center, Alignment.Center);
					}
					else if (passCount > 0)
					{
						textSize = sizes[index];
					}
					else
					{
						textSize = TextMeasurer.afrl(context, text, labelStyle.Font());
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
					// The overhangs are half of the first and last label along the axis. For
					// example, a first label 40 wide gives startOverhang 20.
					if (index == 0)
					{
						startOverhang = vertical ? textSize.Height / 2 : textSize.Width / 2;
					}
					if (index == values.Count - 1)
					{
						endOverhang = vertical ? textSize.Height / 2 : textSize.Width / 2;
					}
				}

				passCount++;
				// Exposes the latest pass's label height and width on the canvas before any retry.
				canvas.aqld = height;
				canvas.aqle = width;

				// When fitted text is wider than its cell, the angle is raised and the pass
				// repeated, so each change leads to a fresh measurement.
				if (fitToCell && maxTextWidth > cellExtent)
				{
					if (vertical)
					{
						if (labelStyle.__nef2d127de37b942baad06145() == 0 && height > cellSize.Height * 1.5f)
						{
							labelStyle.__n6b86b273ff34fce19d6b804e(45);
							continue;
						}
						if (labelStyle.__nef2d127de37b942baad06145() == 45)
						{
							// The estimate is length times cos(angle) plus reference height times
							// sin(angle). For example, length 100 and height 14 at 45 degrees give
							// about 70.7 + 9.9 = 80.6.
							double radians = Math.Abs(labelStyle.__nef2d127de37b942baad06145()) / 180d * Math.PI;
							double rotatedWidth = maxTextLength * Math.Cos(radians) + referenceSize.Height * Math.Sin(radians);
							if (rotatedWidth > width)
							{
								labelStyle.__n6b86b273ff34fce19d6b804e(90);
								continue;
							}
						}
					}
					else if (hasGroups)
					{
						if (labelStyle.__nef2d127de37b942baad06145() != 90)
						{
							labelStyle.__n6b86b273ff34fce19d6b804e(90);
							continue;
						}
					}
					else
					{
						// Tall horizontal text turns to 90 degrees if the cell is at most 1.4
						// reference heights, else to 45. For example, reference height 10 and
						// extent 12 give 90.
						if (labelStyle.__nef2d127de37b942baad06145() == 0 && height > referenceSize.Height * 1.5f)
						{
							if (cellExtent <= referenceSize.Height * 1.4)
							{
								labelStyle.__n6b86b273ff34fce19d6b804e(90);
							}
							else
							{
								labelStyle.__n6b86b273ff34fce19d6b804e(45);
							}
							continue;
						}
						if (labelStyle.__nef2d127de37b942baad06145() == 45 && cellExtent <= referenceSize.Height * 1.4)
						{
							labelStyle.__n6b86b273ff34fce19d6b804e(90);
							continue;
						}
					}
				}
				else if (vertical)
				{
					// A cell more than twice the label size shrinks ratio by 4/5 and retries. From
					// 0.55 this runs 0.44, 0.352, 0.2816, and horizontally it stops there because
					// 0.2816 is not above 0.3.
					if (cellSize.Height / height > 2f && ratio > 0.2 && cellSize.Width * 4f / 5f > maxTextWidth)
					{
						ratio = ratio * 4f / 5f;
						continue;
					}
				}
				else if (cellSize.Width / width > 2f && ratio > 0.3)
				{
					ratio = ratio * 4f / 5f;
					continue;
				}

				// Stride tuning. While the label nearly fills the cell (within 5 pixels) and the
				// size changed since the last pass, the stride grows by step. After that, a stride
				// above 1 is reduced by one step (not below 1) once, and intervalFixed ends the
				// tuning.
				if (canvas.__nc2356069e9d1e79ca9243781() && !intervalFixed)
				{
					if (vertical)
					{
						if ((width != lastWidth || height != lastHeight || lastExtent != cellSize.Height) && height > cellSize.Height - 5f && canvas.__n535fa30d7e25dd8a49f15367() < slotCount)
						{
							lastWidth = width;
							lastHeight = height;
							lastExtent = cellSize.Height;
							canvas.__n4e07408562bedb8b60ce05c1(canvas.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					}
					else if ((width != lastWidth || height != lastHeight || lastExtent != cellSize.Width) && width > cellSize.Width - 5f && canvas.__n535fa30d7e25dd8a49f15367() < slotCount)
					{
						lastWidth = width;
						lastHeight = height;
						lastExtent = cellSize.Width;
						canvas.__n4e07408562bedb8b60ce05c1(canvas.__n535fa30d7e25dd8a49f15367() + step);
						continue;
					}
					if (canvas.__n535fa30d7e25dd8a49f15367() > 1)
					{
						canvas.__n4e07408562bedb8b60ce05c1(canvas.__n535fa30d7e25dd8a49f15367() - step);
						if (canvas.__n535fa30d7e25dd8a49f15367() < 1)
						{
							canvas.__n4e07408562bedb8b60ce05c1(1);
						}
						intervalFixed = true;
						continue;
					}
				}
				break;
			}
			// On a reversed canvas the first label sits at the far end, so the two overhangs trade
			// places.
			if (canvas.__n2c624232cdd221771294dfbb())
			{
				int swap = startOverhang;
				startOverhang = endOverhang;
				endOverhang = swap;
			}
		}
		else if (labelStyle.__nef2d127de37b942baad06145() == 0 || labelStyle.__nef2d127de37b942baad06145() == 90 || labelStyle.__nef2d127de37b942baad06145() == -90)
		{
			// This loop runs like the angled one without the angle changes or cached widths. A
			// false plot-area flag presets intervalFixed, which turns stride tuning off.
			float ratio = 0.5f;
			int lastWidth = 0;
			int lastHeight = 0;
			bool intervalFixed = false;
			if (!plotArea.akac().__n4fc82b26aecb47d2868c4efb())
			{
				intervalFixed = true;
			}
			Size referenceSize = TextMeasurer.afrl(context, RecordTableEnumerator.b("", stringKey), labelStyle.Font());
			int passCount = 0;
			string[] texts = new string[values.Count];
			while (true)
			{
				width = 0;
				height = 0;
				startOverhang = 0;
				endOverhang = 0;
				if (series.afvs())
				{
					SizeF markerSize = TextMeasurer.afrj(context, RecordTableEnumerator.b("", stringKey), labelStyle.Font());
					if (vertical)
					{
						cellSize.Height = bounds.Height / (float)values.Count;
						cellSize.Width = bounds.Width * ratio;
						cellSize.Height += MathHelper.adts(markerSize.Height);
					}
					else
					{
						cellSize.Width = bounds.Width / (float)values.Count;
						cellSize.Height = bounds.Height * ratio;
						cellSize.Width += MathHelper.adts(markerSize.Width);
					}
				}
				else if (vertical)
				{
					cellSize.Height = bounds.Height / (float)slotCount * canvas.__n535fa30d7e25dd8a49f15367();
					cellSize.Width = bounds.Width * ratio;
					if (canvas.__nc2356069e9d1e79ca9243781())
					{
						if (Math.Abs(labelStyle.__nef2d127de37b942baad06145()) == 0 && canvas.__n535fa30d7e25dd8a49f15367() < slotCount)
						{
							if (cellSize.Height < referenceSize.Height)
							{
								canvas.__n4e07408562bedb8b60ce05c1(canvas.__n535fa30d7e25dd8a49f15367() + step);
								continue;
							}
						}
						else if (Math.Abs(labelStyle.__nef2d127de37b942baad06145()) == 90 && cellSize.Height < referenceSize.Width && canvas.__n535fa30d7e25dd8a49f15367() < slotCount)
						{
							canvas.__n4e07408562bedb8b60ce05c1(canvas.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					}
				}
				else
				{
					if (visibleCount <= canvas.__n535fa30d7e25dd8a49f15367())
					{
						cellSize.Width = bounds.Width / (float)slotCount * canvas.__n535fa30d7e25dd8a49f15367();
					}
					else
					{
						cellSize.Width = bounds.Width / (float)slotCount * visibleCount;
					}
					// The cell height depends on where bounds sits relative to the plot. Bounds
					// reaching below the plot gets 0. Otherwise the height is capped by the room
					// under bounds, or by the positive share of plotBounds.Bottom when akad spans
					// both signs.
					if (plotArea.akac().__n4fc82b26aecb47d2868c4efb())
					{
						cellSize.Height = plotBounds.Height * ratio;
					}
					else if (bounds.Bottom > plotBounds.Bottom)
					{
						cellSize.Height = 0f;
					}
					else
					{
						cellSize.Height = plotBounds.Height * ratio;
						int availableHeight = plotBounds.Bottom - bounds.Bottom;
						if (plotArea.akad().__nb17ef6d19c7a5b1ee83b907c() > 0d && plotArea.akad().__nf5ca38f748a1d6eaf726b8a4() < 0d)
						{
							double positive = plotArea.akad().__nb17ef6d19c7a5b1ee83b907c();
							double negative = -plotArea.akad().__nf5ca38f748a1d6eaf726b8a4();
							// For example, a maximum of 30 and a minimum of -10 give a share of
							// 0.75, so Bottom 400 allows 300.
							double share = positive / (positive + negative);
							availableHeight = (int)(plotBounds.Bottom * share);
						}
						if (cellSize.Height > availableHeight)
						{
							cellSize.Height = availableHeight;
						}
					}
					if (canvas.__nc2356069e9d1e79ca9243781())
					{
						if (Math.Abs(labelStyle.__nef2d127de37b942baad06145()) == 0)
						{
							if (cellSize.Width < referenceSize.Width)
							{
								canvas.__n4e07408562bedb8b60ce05c1(canvas.__n535fa30d7e25dd8a49f15367() + step);
								continue;
							}
						}
						else if (Math.Abs(labelStyle.__nef2d127de37b942baad06145()) == 90 && cellSize.Width < referenceSize.Height)
						{
							canvas.__n4e07408562bedb8b60ce05c1(canvas.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					}
				}

				// Only every stride-th value is formatted and measured. Index 0 is always visited,
				// but endOverhang is set only if the last index lands on the stride. Because the
				// visited indices change with the stride, cached texts are checked for null.
				for (int index = 0; index < values.Count; index += canvas.__n535fa30d7e25dd8a49f15367())
				{
					if (index == 0 && passCount <= 0)
					{
						canvas.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(MathHelper.adtu(referenceSize.Width * canvas.__ne7f6c011776e8db7cd330b54().Scale() / scaleDivisor));
					}

					string text;
					if (passCount > 0 && texts[index] != null)
					{
						text = texts[index];
					}
					else
					{
						if (!useCustomFormat)
						{
							text = ubs(canvas, values[index]);
						}
						else
						{
							format = index < labelItems.Count ? ((LabelItem)labelItems[index]).__nd4735e3a265e16eee03f5971() : "";
							linked = index < labelItems.Count && ((LabelItem)labelItems[index]).__n6b86b273ff34fce19d6b804e();
							// Here the scaled number format is chosen by series.afvs(), not by the
							// percent axis test used in the other branches.
							if (series.afvs())
							{
								text = TextFormatter.xey(plotArea.__n3d914f9348c9cc0ff8a79716(), (object)(Convert.ToDouble(values[index]) * Math.Pow(10d, (int)canvas.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e())), numberFormat, sourceLinked);
							}
							else
							{
								text = TextFormatter.xey(plotArea.__n3d914f9348c9cc0ff8a79716(), values[index], format, linked);
							}
						}
						texts[index] = text;
					}

					Size textSize = TextMeasurer.afrk(context, text, labelStyle.__nef2d127de37b942baad06145(), labelStyle.Font(), cellSize, Alignment.Center, Alignment.Center);
					Size plainSize = TextMeasurer.afrl(context, text, labelStyle.Font());
					// Combines the in-cell and plain sizes through ArrangeBlocks, which also
					// receives the reference size, plot height and angle.
					textSize = ArrangeBlocks(plainSize, textSize, referenceSize, plotBounds.Height, labelStyle.__nef2d127de37b942baad06145());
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
						startOverhang = vertical ? textSize.Height / 2 : textSize.Width / 2;
					}
					if (index == values.Count - 1)
					{
						endOverhang = vertical ? textSize.Height / 2 : textSize.Width / 2;
					}
				}

				passCount++;
				canvas.aqld = height;
				canvas.aqle = width;

				if (vertical)
				{
					// Shrinks ratio the same way, with a 0.3 floor in both directions.
					if (cellSize.Height / height > 2f && ratio > 0.3)
					{
						ratio = ratio * 4f / 5f;
						continue;
					}
				}
				else if (cellSize.Width / width > 2f && ratio > 0.3)
				{
					ratio = ratio * 4f / 5f;
					continue;
				}

				if (canvas.__nc2356069e9d1e79ca9243781() && !intervalFixed)
				{
					if (vertical)
					{
						// Same stride tuning as the angled loop, but without tracking the cell
						// extent.
						if ((width != lastWidth || height != lastHeight) && height > cellSize.Height - 5f && canvas.__n535fa30d7e25dd8a49f15367() < slotCount)
						{
							lastWidth = width;
							lastHeight = height;
							canvas.__n4e07408562bedb8b60ce05c1(canvas.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					}
					else if ((width != lastWidth || height != lastHeight) && width > cellSize.Width - 5f && canvas.__n535fa30d7e25dd8a49f15367() < slotCount)
					{
						lastWidth = width;
						lastHeight = height;
						canvas.__n4e07408562bedb8b60ce05c1(canvas.__n535fa30d7e25dd8a49f15367() + step);
						continue;
					}
					if (canvas.__n535fa30d7e25dd8a49f15367() > 1)
					{
						canvas.__n4e07408562bedb8b60ce05c1(canvas.__n535fa30d7e25dd8a49f15367() - step);
						if (canvas.__n535fa30d7e25dd8a49f15367() < 1)
						{
							canvas.__n4e07408562bedb8b60ce05c1(1);
						}
						intervalFixed = true;
						continue;
					}
				}
				break;
			}
			if (canvas.__n2c624232cdd221771294dfbb())
			{
				int swap = startOverhang;
				startOverhang = endOverhang;
				endOverhang = swap;
			}
		}
		else
		{
			// Other angles are measured in one pass. Each rotated label's reach past the axis
			// start or end becomes an overhang.
			float depthRatio = 0.5f;
			float slot = 0f;
			if (series.afvs())
			{
				SizeF sampleSize = TextMeasurer.afrj(context, RecordTableEnumerator.b("", stringKey), labelStyle.Font());
				if (vertical)
				{
					slot = bounds.Height / values.Count;
					slot += sampleSize.Height;
				}
				else
				{
					slot = bounds.Width / values.Count;
					slot += sampleSize.Width;
				}
			}
			else if (vertical)
			{
				slot = bounds.Height / slotCount * canvas.__n535fa30d7e25dd8a49f15367();
			}
			else
			{
				slot = bounds.Width / slotCount * canvas.__n535fa30d7e25dd8a49f15367();
			}

			for (int index = 0; index < values.Count; index++)
			{
				int reverseIndex = values.Count - 1 - index;
				int position = canvas.__n2c624232cdd221771294dfbb() == (labelStyle.__nef2d127de37b942baad06145() > 0) ? index : reverseIndex;
				if (vertical)
				{
					cellSize.Width = bounds.Width * depthRatio;
					cellSize.Height = bounds.Height - position * slot - slot / 2f;
				}
				else
				{
					cellSize.Width = bounds.Width - position * slot - slot / 2f;
					cellSize.Height = bounds.Height * depthRatio;
				}
				if (cellSize.Width < bounds.Width * depthRatio)
				{
					cellSize.Width = bounds.Width * depthRatio;
				}
				if (cellSize.Height < bounds.Height * depthRatio)
				{
					cellSize.Height = bounds.Height * depthRatio;
				}

				if (index == 0)
				{
					Size sampleTextSize = TextMeasurer.afrl(context, RecordTableEnumerator.b("", stringKey), labelStyle.Font());
					// This path scales the sample width four times more than the loops do.
					canvas.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(sampleTextSize.Width * canvas.__ne7f6c011776e8db7cd330b54().Scale() / scaleDivisor * 4);
				}

				string text;
				if (!useCustomFormat)
				{
					text = ubs(canvas, values[index]);
				}
				else
				{
					format = index < labelItems.Count ? ((LabelItem)labelItems[index]).__nd4735e3a265e16eee03f5971() : "";
					linked = index < labelItems.Count && ((LabelItem)labelItems[index]).__n6b86b273ff34fce19d6b804e();
					if (series.afvf() == AxisInfo.PercentStacked || series.afvf() == AxisInfo.Percent)
					{
						text = TextFormatter.xey(plotArea.__n3d914f9348c9cc0ff8a79716(), (object)(Convert.ToDouble(values[index]) * Math.Pow(10d, (int)canvas.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e())), numberFormat, sourceLinked);
					}
					else
					{
						text = TextFormatter.xey(plotArea.__n3d914f9348c9cc0ff8a79716(), values[index], format, linked);
					}
				}

				Size textSize = TextMeasurer.afrk(context, text, labelStyle.__nef2d127de37b942baad06145(), labelStyle.Font(), cellSize, Alignment.Center, Alignment.Center);
				if (textSize.Width > width)
				{
					width = textSize.Width;
				}
				if (textSize.Height > height)
				{
					height = textSize.Height;
				}
				// extent is the running maximum so far, not only the current label's size.
				float extent = vertical ? height : width;

				// The alignment and the angle's sign decide which end a label leans toward. Any
				// other alignment skips the overhang step for that label.
				AlignmentMode alignment = canvas.aqlv();
				bool toStart;
				if (alignment == AlignmentMode.Left || alignment == AlignmentMode.Right)
				{
					toStart = labelStyle.__nef2d127de37b942baad06145() > 0;
				}
				else if (alignment == AlignmentMode.Top || alignment == AlignmentMode.Bottom)
				{
					toStart = labelStyle.__nef2d127de37b942baad06145() < 0;
				}
				else
				{
					continue;
				}

				// The overflow is extent minus the label's distance from that edge. For example,
				// extent 120, slot 40 and edgeIndex 1 give an offset of 60 and an overflow of 60,
				// kept if larger than the current overhang.
				int edgeIndex = canvas.__n2c624232cdd221771294dfbb() == toStart ? reverseIndex : index;
				float offset = edgeIndex * slot + slot / 2f;
				if (extent > offset)
				{
					float overflow = extent - offset;
					if (toStart)
					{
						if (overflow > startOverhang)
						{
							startOverhang = (int)overflow;
						}
					}
					else if (overflow > endOverhang)
					{
						endOverhang = (int)overflow;
					}
				}
			}
			canvas.aqle = width;
			canvas.aqld = height;
		}

		// Group rows are measured with the stride reset to 1. Their sizes stack across the depth:
		// width grows when vertical, height when horizontal.
		if (groups != null && groups.Length > 0 && labelItems.Count > 0)
		{
			canvas.__n4e07408562bedb8b60ce05c1(1);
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
					// Each group cell is an even share of the axis at half the depth. For example,
					// 4 entries over width 400 give cells 100 wide.
					cellSize.Height = bounds.Height / group.Count;
					cellSize.Width = bounds.Width * 0.5f;
				}
				else
				{
					cellSize.Width = bounds.Width / group.Count;
					cellSize.Height = bounds.Height * 0.5f;
				}
				Size groupSize = ubs(context, group, angle, labelStyle, cellSize);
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

		// Stores the final size. The overhangs are then half the size on both ends, or the
		// measured start and end values, depending on the two predicates; if neither holds, aqlf
		// and aqlg are left unchanged.
		canvas.aqlb = width;
		canvas.aqlc = height;
		if (ubu(canvas, series))
		{
			if (vertical)
			{
				canvas.aqlf = height / 2f;
			}
			else
			{
				canvas.aqlf = width / 2f;
			}
			canvas.aqlg = canvas.aqlf;
		}
		else if (ubs(canvas, series))
		{
			canvas.aqlf = startOverhang;
			canvas.aqlg = endOverhang;
		}
		return new Size(width, height);
	}
}
