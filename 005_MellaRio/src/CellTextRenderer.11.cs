/*
 * Measures the space an axis's labels need and returns it as a Size, returning 0x0 before any
 * measurement when one of three guards on cell and bounds applies. Each value from cell.aqmn is
 * turned into label text, by TextFormatter3.xfy or FormatCellValue, and measured with
 * TextMeasurer2. One of three strategies then applies: a retry loop that can change the interval,
 * the style angle and a size factor; a similar loop for 0 and ±90 degrees; or a single pass for
 * other angles. Results are written into cell fields (aqmj, aqmk, aqmh, aqmi, aqml, aqmm), so
 * callers read both the return value and those fields.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct CellTextRenderer {
	internal static Size MeasureLayout(RenderContext context, CellContext2 cell, Rectangle bounds, Rectangle plotBounds, int count, bool vertical, CellFormat3 format) {
		// codeKey is the second argument to every RecordTableEnumerator.b call below.
		int codeKey = 19;
		// These three guards return before any cell field is written, so earlier measurements
		// stored on cell stay as they were.
		if (!cell.__n19581e27de7ced00ff1ce50b()) {
			return new Size(0, 0);
		}
		if (cell.__n6f4b6612125fb3a0daecd279() == AxisKind2.SeriesAxis) {
			return new Size(0, 0);
		}
		if (MathHelper.adux(bounds)) {
			return new Size(0, 0);
		}
		bool showAll = false;
		// When the value is Orientation3.All, every value gets a slot (slotCount becomes
		// values.Count below), and the setter is reset to 1 before any interval tuning starts.
		if (cell.__n4e07408562bedb8b60ce05c1() == Orientation3.All) {
			showAll = true;
			cell.aqnm(false);
			cell.__n4e07408562bedb8b60ce05c1(1);
		}
		// This rewrites the entries of cell.aqmn itself, not a copy, as short dates; an entry that
		// fails the cast or the date conversion stays unchanged because the catch discards the
		// exception.
		if (cell.__n785f3ec7eb32f30b90cd0fcf().__nd4735e3a265e16eee03f5971() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", codeKey)) {
			for (int i = 0; i < cell.aqmn.Count; i++) {
				try {
					string dateText = (string)cell.aqmn[i];
					DateTime date = Convert.ToDateTime(dateText);
					string shortDate = date.ToShortDateString();
					cell.aqmn[i] = shortDate;
				} catch {
				}
			}
		}
		// ArrayList.Clone is shallow, so replacing entries with the aqnm(double) results changes
		// only values, and aqmn keeps its own entries.
		ArrayList values = (ArrayList)cell.aqmn.Clone();
		if (cell.__n3fdba35f04dc8c462986c992()) {
			for (int i = 0; i < values.Count; i++) {
				values[i] = cell.aqnm(Convert.ToDouble(values[i]));
			}
		}
		ChartArea chartArea = cell.aqni();
		bool chartFlag = chartArea.akbo();
		ArrayList items;
		ArrayList[] groups;
		bool measureRotated;
		// The item list, the group arrays and the rotate flag must all come from the same pair of
		// akbe() members, chosen by whether aqnj() is nonzero.
		if (cell.aqnj() != 0) {
			items = chartArea.akbe().omm();
			groups = chartArea.akbe().omn();
			measureRotated = chartArea.akbe().omg;
		} else {
			items = chartArea.akbe().omk();
			groups = chartArea.akbe().omo();
			measureRotated = chartArea.akbe().omf;
		}
		bool hasGroups = groups != null && groups.Length > 0;
		// maxLines sets a floor on the multiplier in the horizontal branches: the cell width is
		// the slot width times the larger of maxLines and the current interval.
		int maxLines = GetMaxLineCount(cell);
		LabelStyle style = cell.__ne7f6c011776e8db7cd330b54();
		int scaleBase = 300;
		string numberFormat = format.afvv().__n5feceb66ffc86f38d952786c(0).__n6b51d431df5d7f141cbececc();
		bool linked = format.afvv().__n5feceb66ffc86f38d952786c(0).__n3fdba35f04dc8c462986c992();
		// useItemFormat picks TextFormatter3.xfy (per-item format, or the first afvv entry's
		// format for percent kinds) over FormatCellValue; percent kinds need only the style flag,
		// and other kinds also need a non-empty item list, or groups plus items.
		bool useItemFormat = false;
		if (format.afwh() == CellKind4.Percent3D || format.afwh() == CellKind4.Percent) {
			if (style.__n4e07408562bedb8b60ce05c1()) {
				useItemFormat = true;
			}
		} else {
			if (style.__n4e07408562bedb8b60ce05c1() && items.Count > 0) {
				useItemFormat = true;
			}
			if (groups != null && groups.Length > 0 && items.Count > 0) {
				useItemFormat = true;
			}
		}
		SizeF cellSize = new SizeF(0f, 0f);
		int slotCount;
		// With neither flag set, slotCount is count - 1, and 0 is lifted to 1 so the divisions
		// below never divide by zero; for example, count 1 gives 0, then 1.
		if (showAll) {
			slotCount = values.Count;
		} else if (cell.__n5feceb66ffc86f38d952786c() || chartArea.__ne29c9c180c6279b0b02abd6a()) {
			slotCount = count;
		} else {
			slotCount = count - 1;
			if (slotCount == 0) {
				slotCount = 1;
			}
		}
		// step, the amount the interval moves by, grows tenfold when a slot is under 1 pixel and a
		// hundredfold under 0.1 pixel. For example, width 50 over 1000 slots is 0.05 per slot;
		// times 10 is 0.5, still under 1, so step becomes 100.
		int step = 1;
		if (!format.afwu()) {
			if (vertical) {
				if ((float)bounds.Height / (float)slotCount < 1f) {
					float scaledSlot = (float)bounds.Height / (float)slotCount * 10f;
					step *= 10;
					if (scaledSlot < 1f) {
						step *= 10;
					}
				}
			} else {
				if ((float)bounds.Width / (float)slotCount < 1f) {
					float scaledSlot = (float)bounds.Width / (float)slotCount * 10f;
					step *= 10;
					if (scaledSlot < 1f) {
						step *= 10;
					}
				}
			}
		}
		int width = 0;
		int height = 0;
		int startOverflow = 0;
		int endOverflow = 0;
		// In the first branch this is reread at the start of each pass, because a retry can first
		// call __n6b86b273ff34fce19d6b804e with 45 or 90.
		var angle = style.__nef2d127de37b942baad06145();
		// Each continue in this loop starts a new pass with changed state (interval, style value
		// or sizeFactor); only a pass that reaches the break at the end is final.
		if (style.__n7902699be42c8a8e46fbbb45()) {
			// sizeFactor shrinks by 4/5 per retry: 0.55, 0.44, 0.352, 0.2816, 0.225, 0.180. The
			// vertical test (> 0.2) allows five shrinks, and the horizontal test (> 0.3) allows
			// three.
			float sizeFactor = 0.55f;
			// These remember the previous pass's result, so the interval grows only while the
			// measurement keeps changing, which stops repeated growth on identical results.
			int lastWidth = 0;
			int lastHeight = 0;
			float lastExtent = 0f;
			bool intervalAdjusted = false;
			Size sample = TextMeasurer2.afsn(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", codeKey), style.__n19581e27de7ced00ff1ce50b());
			int pass = 0;
			// These caches are filled on pass 0 and reused later, so label text and unrotated
			// sizes are computed once; measuredWidths holds the flagged width at [i,0] and the
			// plain width at [i,1].
			float[,] measuredWidths = new float[values.Count, 2];
			Size[] labelSizes = new Size[values.Count];
			string[] labelTexts = new string[values.Count];
			while (true) {
				angle = style.__nef2d127de37b942baad06145();
				width = 0;
				height = 0;
				startOverflow = 0;
				endOverflow = 0;
				float slotExtent;
				// In this mode each value gets its own cell, widened by the rounded padding, and
				// the interval checks below are skipped.
				if (format.afwu()) {
					SizeF padding = TextMeasurer2.afsl(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", codeKey), style.__n19581e27de7ced00ff1ce50b());
					if (vertical) {
						cellSize.Height = (float)bounds.Height / (float)values.Count;
						cellSize.Width = bounds.Width * sizeFactor;
						cellSize.Height += MathHelper.aduu(padding.Height);
						slotExtent = cellSize.Height;
					} else {
						cellSize.Width = (float)bounds.Width / (float)values.Count;
						cellSize.Height = bounds.Height * sizeFactor;
						cellSize.Width += MathHelper.aduu(padding.Width);
						slotExtent = cellSize.Width;
					}
				} else if (vertical) {
					// The cell spans interval slots; for example, height 400 over 20 slots with
					// interval 2 gives 40.
					cellSize.Height = (float)bounds.Height / (float)slotCount * cell.__n535fa30d7e25dd8a49f15367();
					cellSize.Width = bounds.Width * sizeFactor;
					// When __nc2356069e9d1e79ca9243781() is true, the interval grows by step and
					// the pass restarts while one line of sample text does not fit the cell.
					if (cell.__nc2356069e9d1e79ca9243781()) {
						if (Math.Abs(angle) == 0) {
							if (cell.__n535fa30d7e25dd8a49f15367() < slotCount && cellSize.Height < sample.Height) {
								SizeF lineSize = context.__n5feceb66ffc86f38d952786c(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", codeKey), style.__n19581e27de7ced00ff1ce50b());
								SizeF textSize = context.__n5feceb66ffc86f38d952786c(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", codeKey), style.__n19581e27de7ced00ff1ce50b());
								double threshold = lineSize.Height - textSize.Height;
								double centerOffset = (textSize.Height - threshold) / 2d;
								threshold += centerOffset;
								if (cellSize.Height < threshold) {
									cell.__n4e07408562bedb8b60ce05c1(cell.__n535fa30d7e25dd8a49f15367() + step);
									continue;
								}
							}
						} else if (Math.Abs(angle) == 90) {
							if (cellSize.Height < sample.Width && cell.__n535fa30d7e25dd8a49f15367() < slotCount) {
								cell.__n4e07408562bedb8b60ce05c1(cell.__n535fa30d7e25dd8a49f15367() + step);
								continue;
							}
						}
					}
					slotExtent = cellSize.Height;
				} else {
					if (maxLines <= cell.__n535fa30d7e25dd8a49f15367()) {
						cellSize.Width = (float)bounds.Width / (float)slotCount * cell.__n535fa30d7e25dd8a49f15367();
					} else {
						cellSize.Width = (float)bounds.Width / (float)slotCount * maxLines;
					}
					cellSize.Height = bounds.Height * sizeFactor;
					if (cell.__nc2356069e9d1e79ca9243781()) {
						if (Math.Abs(angle) == 0) {
							if (cellSize.Width < sample.Width) {
								cell.__n4e07408562bedb8b60ce05c1(cell.__n535fa30d7e25dd8a49f15367() + step);
								continue;
							}
						} else if (Math.Abs(angle) == 90) {
							// At 90 degrees the text runs across the axis, so the cell width is
							// compared with the sample height; without groups, the style is also
							// set to 45.
							if (cellSize.Width < sample.Height) {
								cell.__n4e07408562bedb8b60ce05c1(cell.__n535fa30d7e25dd8a49f15367() + step);
								if (!hasGroups) {
									style.__n6b86b273ff34fce19d6b804e(45);
								}
								continue;
							}
						}
					}
					slotExtent = cellSize.Width;
				}
				float slotSize = 0f;
				// slotSize is only needed at 45 degrees, where each label's box narrows with its
				// position along the axis.
				if (angle == 45) {
					if (format.afwu()) {
						if (vertical) {
							slotSize = bounds.Height / values.Count;
						} else {
							slotSize = bounds.Width / values.Count;
						}
					} else {
						if (vertical) {
							slotSize = bounds.Height / slotCount;
						} else {
							slotSize = bounds.Width / slotCount;
						}
					}
				}
				float maxTextWidth = 0f;
				float maxLineWidth = 0f;
				for (int index = 0; index < values.Count; index++) {
					// At 45 degrees the box is the full extent minus offset slots and half a slot,
					// floored at extent times sizeFactor. For example, width 300, slot 30 and
					// offset 2 give 300 - 60 - 15 = 225. The offset counts from the end chosen by
					// __n2c624232cdd221771294dfbb().
					if (angle == 45) {
						int mirror = values.Count - 1 - index;
						int offset = cell.__n2c624232cdd221771294dfbb() ? index : mirror;
						if (vertical) {
							cellSize.Width = bounds.Width * sizeFactor;
							cellSize.Height = bounds.Height - offset * slotSize - slotSize / 2f;
						} else {
							cellSize.Width = bounds.Width - offset * slotSize - slotSize / 2f;
							cellSize.Height = bounds.Height * sizeFactor;
						}
						if (cellSize.Width < bounds.Width * sizeFactor) {
							cellSize.Width = bounds.Width * sizeFactor;
						}
						if (cellSize.Height < bounds.Height * sizeFactor) {
							cellSize.Height = bounds.Height * sizeFactor;
						}
					}
					// Only on the first index of the first pass is the style value set: sample
					// width times __n4b227777d4dd1fc61c6f884f() over scaleBase, for example 60 *
					// 100 / 300 = 20.
					if (index == 0 && pass <= 0) {
						cell.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(sample.Width * cell.__ne7f6c011776e8db7cd330b54().__n4b227777d4dd1fc61c6f884f() / scaleBase);
					}
					string text;
					// Text is built only on pass 0, so later passes, whatever angle or interval
					// they use, measure the same strings.
					if (pass > 0) {
						text = labelTexts[index];
					} else {
						if (useItemFormat) {
							string itemFormat = index < items.Count ? ((Item)items[index]).__nd4735e3a265e16eee03f5971() : string.Empty;
							bool itemFlag = index < items.Count && ((Item)items[index]).__n6b86b273ff34fce19d6b804e();
							if (format.afwh() == CellKind4.Percent3D || format.afwh() == CellKind4.Percent) {
								// For percent kinds the value is scaled by 10 to the power n
								// before formatting; for example, 0.25 with n = 2 becomes 25.
								text = TextFormatter3.xfy(chartArea.__n3d914f9348c9cc0ff8a79716(), (object)(Convert.ToDouble(values[index]) * Math.Pow(10d, (int)cell.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e())), numberFormat, linked);
							} else {
								text = TextFormatter3.xfy(chartArea.__n3d914f9348c9cc0ff8a79716(), values[index], itemFormat, itemFlag);
							}
						} else {
							text = FormatCellValue(cell, values[index]);
						}
						labelTexts[index] = text;
					}
					float textWidth;
					float lineWidth;
					if (pass > 0) {
						textWidth = measuredWidths[index, 0];
						lineWidth = measuredWidths[index, 1];
					} else {
						// Two widths are kept per label, one measured with !chartFlag and one
						// without, and the maxima of both drive the rotation checks below.
						textWidth = TextMeasurer2.afsm(context, text, style.__n19581e27de7ced00ff1ce50b(), !chartFlag);
						SizeF lineSize = TextMeasurer2.afsm(context, text, style.__n19581e27de7ced00ff1ce50b());
						lineWidth = lineSize.Width;
						measuredWidths[index, 0] = textWidth;
						measuredWidths[index, 1] = lineWidth;
					}
					if (textWidth > maxTextWidth) {
						maxTextWidth = textWidth;
					}
					if (lineWidth > maxLineWidth) {
						maxLineWidth = lineWidth;
					}
					Size labelSize = new Size(0, 0);
					// Rotated measurement depends on the current angle and cellSize, so it is
					// redone every pass; only the unrotated size can be cached.
					if (measureRotated) {
						labelSize = TextMeasurer2.afsm(context, text, angle, style.__n19581e27de7ced00ff1ce50b(), cellSize, Alignment4.Center, Alignment4.Center);
					} else if (pass > 0) {
						labelSize = labelSizes[index];
					} else {
						labelSize = TextMeasurer2.afsn(context, text, style.__n19581e27de7ced00ff1ce50b());
						labelSizes[index] = labelSize;
					}
					if (labelSize.Width > width) {
						width = labelSize.Width;
					}
					if (labelSize.Height > height) {
						height = labelSize.Height;
					}
					// The start and end overflows are half the first and last label's size along
					// the axis.
					if (index == 0) {
						if (vertical) {
							startOverflow = labelSize.Height / 2;
						} else {
							startOverflow = labelSize.Width / 2;
						}
					}
					if (index == values.Count - 1) {
						if (vertical) {
							endOverflow = labelSize.Height / 2;
						} else {
							endOverflow = labelSize.Width / 2;
						}
					}
				}
				pass++;
				// These are overwritten on each pass, so after the loop they hold the final pass's
				// maxima.
				cell.aqmj = height;
				cell.aqmk = width;
				// Rotation escalates only when the widest text exceeds the slot. Vertically, 0
				// becomes 45 when height exceeds 1.5 cell heights, and 45 becomes 90 when the
				// rotated width exceeds width; for example, line width 100 and sample height 20 at
				// 45 degrees give 70.7 + 14.1 = 84.9.
				if (measureRotated && maxTextWidth > slotExtent) {
					if (vertical) {
						if (angle == 0 && height > cellSize.Height * 1.5f) {
							style.__n6b86b273ff34fce19d6b804e(45);
							continue;
						}
						if (angle == 45) {
							double radians = Math.Abs(angle) / 180d * 3.141592653589793;
							double rotatedWidth = maxLineWidth * Math.Cos(radians) + sample.Height * Math.Sin(radians);
							if (rotatedWidth > width) {
								style.__n6b86b273ff34fce19d6b804e(90);
								continue;
							}
						}
					} else if (hasGroups) {
						if (angle != 90) {
							style.__n6b86b273ff34fce19d6b804e(90);
							continue;
						}
					} else {
						// Horizontally without groups, 0 jumps straight to 90 when the slot is at
						// most 1.4 sample heights, otherwise to 45; for example, sample height 15
						// sets the limit at 21.
						if (angle == 0 && height > sample.Height * 1.5f) {
							if (slotExtent <= sample.Height * 1.4) {
								style.__n6b86b273ff34fce19d6b804e(90);
							} else {
								style.__n6b86b273ff34fce19d6b804e(45);
							}
							continue;
						}
						if (angle == 45 && slotExtent <= sample.Height * 1.4) {
							style.__n6b86b273ff34fce19d6b804e(90);
							continue;
						}
					}
				} else if (vertical) {
					// When labels fill less than half the cell, the cell is shrunk and
					// re-measured, which tightens rotated measurements.
					if (cellSize.Height / height > 2f && sizeFactor > 0.2 && cellSize.Width * 4f / 5f > maxTextWidth) {
						sizeFactor = sizeFactor * 4f / 5f;
						continue;
					}
				} else {
					if (cellSize.Width / width > 2f && sizeFactor > 0.3) {
						sizeFactor = sizeFactor * 4f / 5f;
						continue;
					}
				}
				// The interval grows while labels come within 5 pixels of the cell, stay below
				// slotCount and keep changing. When growth stops, it steps back once (floor 1),
				// and intervalAdjusted ends tuning; for example, stopping at 3 with step 1 leaves
				// 2 for the final pass.
				if (cell.__nc2356069e9d1e79ca9243781() && !intervalAdjusted) {
					if (vertical) {
						bool unchanged = width == lastWidth && height == lastHeight && lastExtent == cellSize.Height;
						if (!unchanged && height > cellSize.Height - 5f && cell.__n535fa30d7e25dd8a49f15367() < slotCount) {
							lastWidth = width;
							lastHeight = height;
							lastExtent = cellSize.Height;
							cell.__n4e07408562bedb8b60ce05c1(cell.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					} else {
						bool unchanged = width == lastWidth && height == lastHeight && lastExtent == cellSize.Width;
						if (!unchanged && width > cellSize.Width - 5f && cell.__n535fa30d7e25dd8a49f15367() < slotCount) {
							lastWidth = width;
							lastHeight = height;
							lastExtent = cellSize.Width;
							cell.__n4e07408562bedb8b60ce05c1(cell.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					}
					if (cell.__n535fa30d7e25dd8a49f15367() > 1) {
						cell.__n4e07408562bedb8b60ce05c1(cell.__n535fa30d7e25dd8a49f15367() - step);
						if (cell.__n535fa30d7e25dd8a49f15367() < 1) {
							cell.__n4e07408562bedb8b60ce05c1(1);
						}
						intervalAdjusted = true;
						continue;
					}
				}
				break;
			}
			// With reversed order the first value sits at the far end, so the two overflows trade
			// places.
			if (cell.__n2c624232cdd221771294dfbb()) {
				int swap = startOverflow;
				startOverflow = endOverflow;
				endOverflow = swap;
			}
		} else if (angle == 0 || angle == 90 || angle == -90) {
			float widthFactor = 0.5f;
			int prevWidth = 0;
			int prevHeight = 0;
			bool locked = false;
			if (!chartArea.akbf().__n4fc82b26aecb47d2868c4efb()) {
				locked = true;
			}
			Size reference = TextMeasurer2.afsn(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", codeKey), style.__n19581e27de7ced00ff1ce50b());
			int passCount = 0;
			// Only indices visited by the stride are cached, and a changed interval can visit new
			// ones, hence the null check below.
			string[] cachedTexts = new string[values.Count];
			while (true) {
				width = 0;
				height = 0;
				startOverflow = 0;
				endOverflow = 0;
				if (format.afwu()) {
					SizeF margin = TextMeasurer2.afsl(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", codeKey), style.__n19581e27de7ced00ff1ce50b());
					if (vertical) {
						cellSize.Height = (float)bounds.Height / (float)values.Count;
						cellSize.Width = bounds.Width * widthFactor;
						cellSize.Height += MathHelper.aduu(margin.Height);
					} else {
						cellSize.Width = (float)bounds.Width / (float)values.Count;
						cellSize.Height = bounds.Height * widthFactor;
						cellSize.Width += MathHelper.aduu(margin.Width);
					}
				} else if (vertical) {
					cellSize.Height = (float)bounds.Height / (float)slotCount * cell.__n535fa30d7e25dd8a49f15367();
					cellSize.Width = bounds.Width * widthFactor;
					if (cell.__nc2356069e9d1e79ca9243781()) {
						if (Math.Abs(angle) == 0) {
							if (cell.__n535fa30d7e25dd8a49f15367() < slotCount && cellSize.Height < reference.Height) {
								cell.__n4e07408562bedb8b60ce05c1(cell.__n535fa30d7e25dd8a49f15367() + step);
								continue;
							}
						} else if (Math.Abs(angle) == 90) {
							if (cellSize.Height < reference.Width && cell.__n535fa30d7e25dd8a49f15367() < slotCount) {
								cell.__n4e07408562bedb8b60ce05c1(cell.__n535fa30d7e25dd8a49f15367() + step);
								continue;
							}
						}
					}
				} else {
					if (maxLines <= cell.__n535fa30d7e25dd8a49f15367()) {
						cellSize.Width = (float)bounds.Width / (float)slotCount * cell.__n535fa30d7e25dd8a49f15367();
					} else {
						cellSize.Width = (float)bounds.Width / (float)slotCount * maxLines;
					}
					// The height comes from plotBounds: the plot height times the factor when the
					// akbf flag is set, 0 when bounds extends below the plot, and otherwise capped
					// by the space between the two bottoms.
					if (chartArea.akbf().__n4fc82b26aecb47d2868c4efb()) {
						cellSize.Height = plotBounds.Height * widthFactor;
					} else if (bounds.Bottom > plotBounds.Bottom) {
						cellSize.Height = 0f;
					} else {
						cellSize.Height = plotBounds.Height * widthFactor;
						int maxHeight = plotBounds.Bottom - bounds.Bottom;
						// When the akbg values straddle zero, the cap becomes plotBounds.Bottom
						// times upper / (upper + lower); for example, 30 and -10 give 0.75, so a
						// bottom of 400 caps at 300.
						if (chartArea.akbg().__nb17ef6d19c7a5b1ee83b907c() > 0d && chartArea.akbg().__nf5ca38f748a1d6eaf726b8a4() < 0d) {
							double upper = chartArea.akbg().__nb17ef6d19c7a5b1ee83b907c();
							double lower = -chartArea.akbg().__nf5ca38f748a1d6eaf726b8a4();
							double ratio = upper / (upper + lower);
							maxHeight = (int)(plotBounds.Bottom * ratio);
						}
						if (cellSize.Height > maxHeight) {
							cellSize.Height = (float)maxHeight;
						}
					}
					if (cell.__nc2356069e9d1e79ca9243781()) {
						if (Math.Abs(angle) == 0) {
							if (cellSize.Width < reference.Width) {
								cell.__n4e07408562bedb8b60ce05c1(cell.__n535fa30d7e25dd8a49f15367() + step);
								continue;
							}
						} else if (Math.Abs(angle) == 90) {
							if (cellSize.Width < reference.Height) {
								cell.__n4e07408562bedb8b60ce05c1(cell.__n535fa30d7e25dd8a49f15367() + step);
								continue;
							}
						}
					}
				}
				for (int index = 0; index < values.Count; index += cell.__n535fa30d7e25dd8a49f15367()) {
					if (index == 0 && passCount <= 0) {
						cell.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(MathHelper.aduw(reference.Width * cell.__ne7f6c011776e8db7cd330b54().__n4b227777d4dd1fc61c6f884f() / scaleBase));
					}
					string label;
					if (passCount > 0 && cachedTexts[index] != null) {
						label = cachedTexts[index];
					} else {
						if (useItemFormat) {
							string itemFormat = index < items.Count ? ((Item)items[index]).__nd4735e3a265e16eee03f5971() : string.Empty;
							bool itemFlag = index < items.Count && ((Item)items[index]).__n6b86b273ff34fce19d6b804e();
							if (format.afwu()) {
								label = TextFormatter3.xfy(chartArea.__n3d914f9348c9cc0ff8a79716(), (object)(Convert.ToDouble(values[index]) * Math.Pow(10d, (int)cell.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e())), numberFormat, linked);
							} else {
								label = TextFormatter3.xfy(chartArea.__n3d914f9348c9cc0ff8a79716(), values[index], itemFormat, itemFlag);
							}
						} else {
							label = FormatCellValue(cell, values[index]);
						}
						cachedTexts[index] = label;
					}
					Size blockSize = TextMeasurer2.afsm(context, label, angle, style.__n19581e27de7ced00ff1ce50b(), cellSize, Alignment4.Center, Alignment4.Center);
					Size textSize = TextMeasurer2.afsn(context, label, style.__n19581e27de7ced00ff1ce50b());
					// LayoutBlocks combines the unrotated and rotated sizes with the reference
					// size and plot height into the size counted below.
					blockSize = LayoutBlocks(textSize, blockSize, reference, plotBounds.Height, angle);
					if (blockSize.Width > width) {
						width = blockSize.Width;
					}
					if (blockSize.Height > height) {
						height = blockSize.Height;
					}
					if (index == 0) {
						if (vertical) {
							startOverflow = blockSize.Height / 2;
						} else {
							startOverflow = blockSize.Width / 2;
						}
					}
					// endOverflow is set only if the stride lands on the last index: 10 values
					// with interval 3 visit 0, 3, 6 and 9, but interval 4 visits 0, 4 and 8 and
					// leaves it 0.
					if (index == values.Count - 1) {
						if (vertical) {
							endOverflow = blockSize.Height / 2;
						} else {
							endOverflow = blockSize.Width / 2;
						}
					}
				}
				passCount++;
				cell.aqmj = height;
				cell.aqmk = width;
				if (vertical) {
					// widthFactor goes 0.5, 0.4, 0.32, 0.256, so at most three shrinks happen.
					if (cellSize.Height / height > 2f && widthFactor > 0.3) {
						widthFactor = widthFactor * 4f / 5f;
						continue;
					}
				} else {
					if (cellSize.Width / width > 2f && widthFactor > 0.3) {
						widthFactor = widthFactor * 4f / 5f;
						continue;
					}
				}
				// This is the same grow-then-step-back tuning as the first branch, without the
				// extent comparison; setting locked ends it.
				if (cell.__nc2356069e9d1e79ca9243781() && !locked) {
					bool unchanged = width == prevWidth && height == prevHeight;
					if (vertical) {
						if (!unchanged && height > cellSize.Height - 5f && cell.__n535fa30d7e25dd8a49f15367() < slotCount) {
							prevWidth = width;
							prevHeight = height;
							cell.__n4e07408562bedb8b60ce05c1(cell.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					} else {
						if (!unchanged && width > cellSize.Width - 5f && cell.__n535fa30d7e25dd8a49f15367() < slotCount) {
							prevWidth = width;
							prevHeight = height;
							cell.__n4e07408562bedb8b60ce05c1(cell.__n535fa30d7e25dd8a49f15367() + step);
							continue;
						}
					}
					if (cell.__n535fa30d7e25dd8a49f15367() > 1) {
						cell.__n4e07408562bedb8b60ce05c1(cell.__n535fa30d7e25dd8a49f15367() - step);
						if (cell.__n535fa30d7e25dd8a49f15367() < 1) {
							cell.__n4e07408562bedb8b60ce05c1(1);
						}
						locked = true;
						continue;
					}
				}
				break;
			}
			if (cell.__n2c624232cdd221771294dfbb()) {
				int swap = startOverflow;
				startOverflow = endOverflow;
				endOverflow = swap;
			}
		} else {
			// Other angles get a single pass with no retries; each label's box narrows with its
			// distance along the axis, as in the 45-degree case above.
			float fillFactor = 0.5f;
			float slotSpan;
			if (format.afwu()) {
				SizeF spacing = TextMeasurer2.afsl(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", codeKey), style.__n19581e27de7ced00ff1ce50b());
				if (vertical) {
					slotSpan = bounds.Height / values.Count;
					slotSpan += spacing.Height;
				} else {
					slotSpan = bounds.Width / values.Count;
					slotSpan += spacing.Width;
				}
			} else if (vertical) {
				slotSpan = bounds.Height / slotCount * cell.__n535fa30d7e25dd8a49f15367();
			} else {
				slotSpan = bounds.Width / slotCount * cell.__n535fa30d7e25dd8a49f15367();
			}
			for (int index = 0; index < values.Count; index++) {
				int mirror = values.Count - 1 - index;
				bool reversed = cell.__n2c624232cdd221771294dfbb();
				// The offset counts from the start when the reversed flag matches the sign of the
				// angle, otherwise from the end.
				int offset = (reversed == (angle > 0)) ? index : mirror;
				if (vertical) {
					cellSize.Width = bounds.Width * fillFactor;
					cellSize.Height = bounds.Height - offset * slotSpan - slotSpan / 2f;
				} else {
					cellSize.Width = bounds.Width - offset * slotSpan - slotSpan / 2f;
					cellSize.Height = bounds.Height * fillFactor;
				}
				if (cellSize.Width < bounds.Width * fillFactor) {
					cellSize.Width = bounds.Width * fillFactor;
				}
				if (cellSize.Height < bounds.Height * fillFactor) {
					cellSize.Height = bounds.Height * fillFactor;
				}
				if (index == 0) {
					Size sample = TextMeasurer2.afsn(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", codeKey), style.__n19581e27de7ced00ff1ce50b());
					// Unlike the other branches, this scale is multiplied by 4.
					cell.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(sample.Width * cell.__ne7f6c011776e8db7cd330b54().__n4b227777d4dd1fc61c6f884f() / scaleBase * 4);
				}
				string text;
				if (useItemFormat) {
					string itemFormat = index < items.Count ? ((Item)items[index]).__nd4735e3a265e16eee03f5971() : string.Empty;
					bool itemFlag = index < items.Count && ((Item)items[index]).__n6b86b273ff34fce19d6b804e();
					if (format.afwh() == CellKind4.Percent3D || format.afwh() == CellKind4.Percent) {
						text = TextFormatter3.xfy(chartArea.__n3d914f9348c9cc0ff8a79716(), (object)(Convert.ToDouble(values[index]) * Math.Pow(10d, (int)cell.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e())), numberFormat, linked);
					} else {
						text = TextFormatter3.xfy(chartArea.__n3d914f9348c9cc0ff8a79716(), values[index], itemFormat, itemFlag);
					}
				} else {
					text = FormatCellValue(cell, values[index]);
				}
				Size measured = TextMeasurer2.afsm(context, text, angle, style.__n19581e27de7ced00ff1ce50b(), cellSize, Alignment4.Center, Alignment4.Center);
				if (measured.Width > width) {
					width = measured.Width;
				}
				if (measured.Height > height) {
					height = measured.Height;
				}
				// The extent is the running maximum so far, not just this label's size.
				int extent = width;
				if (vertical) {
					extent = height;
				}
				float position;
				// The overflow is how far the extent reaches past the label's tick position; for
				// example, slot 40 at position 1 gives 60, and an extent of 100 overflows by 40.
				// The side depends on aqnb() and the angle's sign.
				switch (cell.aqnb()) {
					case BlockKind.Bottom:
					case BlockKind.Left:
						if (angle > 0) {
							position = (reversed ? mirror : index) * slotSpan + slotSpan / 2f;
							if (extent > position && extent - position > startOverflow) {
								startOverflow = (int)(extent - position);
							}
						} else {
							position = (reversed ? index : mirror) * slotSpan + slotSpan / 2f;
							if (extent > position && extent - position > endOverflow) {
								endOverflow = (int)(extent - position);
							}
						}
						break;
					case BlockKind.Top:
					case BlockKind.Right:
						if (angle < 0) {
							position = (reversed ? mirror : index) * slotSpan + slotSpan / 2f;
							if (extent > position && extent - position > startOverflow) {
								startOverflow = (int)(extent - position);
							}
						} else {
							position = (reversed ? index : mirror) * slotSpan + slotSpan / 2f;
							if (extent > position && extent - position > endOverflow) {
								endOverflow = (int)(extent - position);
							}
						}
						break;
				}
			}
			// This branch writes these once, after all values.
			cell.aqmk = width;
			cell.aqmj = height;
		}
		// Group rows are stacked across the axis: the interval is reset to 1, and each group's
		// measured size, in cells of the axis length over its count, adds to width (vertical) or
		// height.
		if (groups != null && groups.Length > 0 && items.Count > 0) {
			cell.__n4e07408562bedb8b60ce05c1(1);
			int groupAngle = 0;
			if (vertical) {
				groupAngle = 90;
			}
			for (int groupIndex = 0; groupIndex < groups.Length; groupIndex++) {
				IList group = groups[groupIndex];
				if (vertical) {
					cellSize.Height = (float)(bounds.Height / group.Count);
					cellSize.Width = bounds.Width * 0.5f;
				} else {
					cellSize.Width = (float)(bounds.Width / group.Count);
					cellSize.Height = bounds.Height * 0.5f;
				}
				Size groupSize = MeasureCellGroup(context, group, groupAngle, style, cellSize);
				if (vertical) {
					width += groupSize.Width;
				} else {
					height += groupSize.Height;
				}
			}
		}
		// aqmh and aqmi include group rows, while aqmj and aqmk hold only the label maxima.
		cell.aqmh = width;
		cell.aqmi = height;
		// Wrapped text reserves half the size at both ends, auto-fit reserves the measured
		// overflows, and otherwise aqml and aqmm keep their previous values.
		if (ShouldWrapText(cell, format)) {
			if (vertical) {
				cell.aqml = height / 2f;
			} else {
				cell.aqml = width / 2f;
			}
			cell.aqmm = cell.aqml;
		} else if (NeedsAutoFit(cell, format)) {
			cell.aqml = startOverflow;
			cell.aqmm = endOverflow;
		}
		return new Size(width, height);
	}
}
