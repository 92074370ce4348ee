internal partial struct LabelLayout2 {
		/// <summary>
		/// Returns how many header rows the category labels need. It returns 1 when the headers are
		/// single level or have one item; otherwise it returns the smallest level count found
		/// between non-empty items.
		/// </summary>
		private static int ComputeAutoHeight(ValueRange range) {
			ChartModel2 model = range.GetModel();
			System.Collections.ArrayList items;
			bool multiLevel;
			if (range.GetMode() != DisplayMode.Column) {
				items = model.GetHeaderData().GetRowItems();
				model.GetHeaderData().UpdateRowItems();
				multiLevel = model.GetHeaderData().RowMultiLevel;
			} else {
				items = model.GetHeaderData().GetColumnItems();
				model.GetHeaderData().UpdateColumnItems();
				multiLevel = model.GetHeaderData().ColumnMultiLevel;
			}
			if (!multiLevel) {
				return 1;
			}
			if (items.Count == 1) {
				return 1;
			}
			int best = int.MaxValue;
			float leading = 0.0f;
			float gap = 0.0f;
			bool first = true;
			// leading counts the empty items before the first non-empty one, and gap counts the
			// empty items after it. Each later non-empty item squeezes both counts down to
			// min(leading, gap / 2), and gap keeps growing from that value. For example, with
			// items A, "", "", B: A at index 0 sets leading to 100, and gap reaches 2 at B. Then
			// span is min(100, 1) = 1, which gives RoundUp(3) levels.
			for (int index = 0; index < items.Count; index++) {
				SeriesItem item = (SeriesItem)items[index];
				if (item.GetValue() == null || item.GetValue().Equals("")) {
					if (first) {
						leading++;
					} else {
						gap++;
					}
					continue;
				}
				if (first) {
					if (index == 0) {
						leading = 100.0f;
					}
					if (!(leading > 0.0f)) {
						return 1;
					}
					first = false;
					continue;
				}
				float span = leading < gap / 2.0f ? leading : gap / 2.0f;
				gap = span;
				leading = gap;
				int levels = MathHelper2.RoundUp(leading + 1.0f + gap);
				if (levels <= 1) {
					return 1;
				}
				if (levels < best) {
					best = levels;
				}
			}
			if (best == int.MaxValue) {
				return 1;
			}
			return best;
		}

		/// <summary>
		/// The order of the checks matters. Value and Depth modes, RadarFilled and
		/// Bar3DPercentStacked return true before the custom angle and rotation tests can reject
		/// them.
		/// </summary>
		internal static bool IsValueVisible(ValueRange range, DataSeries series) {
			if (!range.IsVisible()) {
				return false;
			}
			if (range.GetLayoutMode() == LayoutMode2.None) {
				return false;
			}
			if (range.GetMode() == DisplayMode.Value) {
				return true;
			}
			if (range.GetMode() == DisplayMode.Depth) {
				return true;
			}
			if (series.GetKind() == TokenKind.RadarFilled) {
				return true;
			}
			if (series.GetKind() == TokenKind.Bar3DPercentStacked) {
				return true;
			}
			if (range.HasCustomAngle()) {
				return false;
			}
			if (range.GetStyle().GetRotation() != 0) {
				return false;
			}
			if (series.GetKind() == TokenKind.Radar) {
				return false;
			}
			if (series.GetKind() == TokenKind.RadarMarkers) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// This is true only for a visible Column or Row range that IsValueVisible rejected and
		/// that has a custom angle with a rotation other than 0, 90 or -90. The series must also
		/// not be Radar or RadarMarkers.
		/// </summary>
		internal static bool IsEditableValue(ValueRange range, DataSeries series) {
			if (!range.IsVisible()) {
				return false;
			}
			if (range.GetLayoutMode() == LayoutMode2.None) {
				return false;
			}
			if (IsValueVisible(range, series)) {
				return false;
			}
			if (range.GetMode() != DisplayMode.Column && range.GetMode() != DisplayMode.Row) {
				return false;
			}
			if (!range.HasCustomAngle()) {
				return false;
			}
			if (series.GetKind() == TokenKind.Radar) {
				return false;
			}
			if (series.GetKind() == TokenKind.RadarMarkers) {
				return false;
			}
			if (System.Math.Abs(range.GetStyle().GetRotation()) == 90) {
				return false;
			}
			if (range.GetStyle().GetRotation() == 0) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Width and height are maximised on their own, so the result can take its width and its
		/// height from different items. An empty list gives 0 by 0.
		/// </summary>
		private static System.Drawing.Size MeasureTextBlock(RenderContext context, System.Collections.IList items, int rotation, TextStyle style, System.Drawing.SizeF sizeLimit) {
			// The limit is a by-value copy, so the extra 4 units of width apply only to the
			// measuring here.
			sizeLimit.Width += 4.0f;
			int maxWidth = 0;
			int maxHeight = 0;
			for (int index = 0; index < items.Count; index++) {
				SeriesItem item = (SeriesItem)items[index];
				string text = TextFormatter.Format(style.GetOwner().GetModel().GetFormatContext(), item.GetValue(), item.GetNumberFormat(), item.GetFormatFlag());
				System.Drawing.Size size = TextMeasurer.MeasureString(context, text, rotation, style.GetFont(), sizeLimit, TextAlignment.Center, TextAlignment.Center);
				if (size.Width > maxWidth) {
					maxWidth = size.Width;
				}
				if (size.Height > maxHeight) {
					maxHeight = size.Height;
				}
			}
			return new System.Drawing.Size(maxWidth, maxHeight);
		}

		/// <summary>
		/// Stores half the measured size of the first and last tick labels, as widths when
		/// horizontal and heights otherwise, on the range's FirstLabelExtent and LastLabelExtent.
		/// With no values both extents stay 0.
		/// </summary>
		internal static void LayoutCellText(RenderContext context, ValueRange range, DataSeries series, bool horizontal) {
			if (range.GetLayoutMode() == LayoutMode2.None) {
				return;
			}
			// A null first point leaves the format empty and turns off source formatting, even
			// when the style is linked to the source.
			DataPoint3 point = series.GetPoints().GetItem(0);
			TokenKind kind = series.GetKind();
			TextStyle style = range.GetStyle();
			string numberFormat = point != null ? point.GetNumberFormat() : "";
			bool formatFlag = point != null && point.GetFormatFlag();
			bool useSourceFormat = false;
			if (style.IsLinkedToSource() && point != null) {
				useSourceFormat = true;
			}
			int firstExtent = 0;
			int lastExtent = 0;
			for (int index = 0; index < range.Values.Count; index++) {
				// Only the end values are measured. With a single value, index 0 is both first and
				// last, so both extents come from one label.
				if (index != 0 && index != range.Values.Count - 1) {
					continue;
				}
				string text;
				// Values are scaled back by the unit power, cast to int. For example, 2.5 with
				// power 3 gives 2500.
				double value = (double)range.Values[index] * System.Math.Pow(10.0, (double)(int)range.GetUnitInfo().GetPower());
				if (useSourceFormat) {
					// Percent-stacked kinds replace the source number format with a fixed one.
					if (ChartLayoutHelper.IsPercentStacked(kind)) {
						numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
					}
					text = TextFormatter.Format(range.GetModel().GetFormatContext(), value, numberFormat, formatFlag);
				} else {
					text = FormatCellText(range, value);
				}
				// Labels are measured against the plot bounds as the size limit.
				System.Drawing.Size size = TextMeasurer.MeasureString(range.GetModel().GetRenderContext(), text, style.GetRotation(), style.GetFont(), new System.Drawing.SizeF((float)range.GetModel().GetPlotInfo().Bounds.Width, (float)range.GetModel().GetPlotInfo().Bounds.Height), TextAlignment.Center, TextAlignment.Center);
				if (index == 0) {
					if (horizontal) {
						firstExtent = size.Width / 2;
					} else {
						firstExtent = size.Height / 2;
					}
				}
				if (index == range.Values.Count - 1) {
					if (horizontal) {
						lastExtent = size.Width / 2;
					} else {
						lastExtent = size.Height / 2;
					}
				}
			}
			// On a reversed axis the first value is drawn at the far end, so the extents trade
			// places.
			if (range.IsReversed()) {
				int swap = firstExtent;
				firstExtent = lastExtent;
				lastExtent = swap;
			}
			range.FirstLabelExtent = firstExtent;
			range.LastLabelExtent = lastExtent;
		}

		internal static System.DateTime ToDateTime(double serial, bool use1904) {
			return MathHelper2.SerialToDate(serial, use1904);
		}

		internal static int ToSerialDate(System.DateTime date, bool use1904) {
			return (int)MathHelper2.DateToSerial(date, use1904);
		}

		/// <summary>
		/// Date axes in Column or Row mode turn the value into a date before formatting. Every
		/// other case goes to TextFormatter with the style's own format.
		/// </summary>
		internal static string FormatCellText(ValueRange range, object value) {
			string numberFormat = range.GetStyle().GetNumberFormat();
			bool formatFlag = range.GetStyle().GetFormatFlag();
			string text;
			if ((range.GetMode() == DisplayMode.Column || range.GetMode() == DisplayMode.Row) && range.GetScaleKind() == ScaleKind2.Date) {
				// int.Parse requires the value's text to be a whole number. A serial such as
				// "40000.5" would throw here.
				System.DateTime date = ToDateTime(int.Parse(value.ToString()), range.GetModel().IsDate1904());
				if (numberFormat != "") {
					try {
						// The formatted result is thrown away. The call only tests whether
						// DateTime accepts the format, and an exception swaps in a format chosen
						// by the base unit.
						date.ToString(numberFormat);
					} catch {
						if (range.GetBaseUnit() == ScaleInfo.Days) {
							numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
						} else if (range.GetBaseUnit() == ScaleInfo.Months) {
							numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
						} else {
							numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
						}
					}
				} else if (range.GetBaseUnit() == ScaleInfo.Days) {
					numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
				} else if (range.GetBaseUnit() == ScaleInfo.Months) {
					numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
				} else {
					numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
				}
				text = SpreadsheetFormatter.FormatWithContext(range.GetModel().GetFormatContext(), date, numberFormat);
			} else {
				text = TextFormatter.Format(range.GetModel().GetFormatContext(), value, numberFormat, formatFlag);
			}
			return text;
		}

		/// <summary>
		/// Despite the name, this returns the distance in the given unit. Days give the raw serial
		/// difference, months give 12 per year plus the month difference, and any other unit gives
		/// the year difference.
		/// </summary>
		internal static int CountYearsBetween(ScaleInfo unit, int end, int start, bool use1904) {
			System.DateTime endDate = ToDateTime((double) end, use1904);
			System.DateTime startDate = ToDateTime((double) start, use1904);
			if (unit == ScaleInfo.Days) {
				return end - start;
			}
			if (unit == ScaleInfo.Months) {
				return (endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month;
			}
			return endDate.Year - startDate.Year;
		}

		/// <summary>
		/// Like the whole-unit count, but partial periods round up. For example, Jan 15 to Mar 20
		/// is 2 months, and the day difference of 5 makes it 3. For years, one is added when either
		/// the end month or the end day of month is larger.
		/// </summary>
		internal static int CountMonthsBetween(ScaleInfo unit, int end, int start, bool use1904) {
			System.DateTime endDate = ToDateTime((double) end, use1904);
			System.DateTime startDate = ToDateTime((double) start, use1904);
			if (unit == ScaleInfo.Days) {
				return end - start;
			}
			if (unit == ScaleInfo.Months) {
				int months = (endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month;
				if (endDate.Day - startDate.Day > 0) {
					months++;
				}
				return months;
			}
			int years = endDate.Year - startDate.Year;
			if (endDate.Month - startDate.Month > 0 || endDate.Day - startDate.Day > 0) {
				years++;
			}
			return years;
		}

		/// <summary>
		/// The base unit limits which steps apply. Under Days, any unit is honoured. Under Months,
		/// every non-Months unit adds years. Under any other base, the amount is always years.
		/// </summary>
		internal static int AddDateUnits(ScaleInfo baseUnit, ScaleInfo unit, int amount, int serial, bool use1904) {
			System.DateTime start = ToDateTime((double) serial, use1904);
			System.DateTime result;
			if (baseUnit == ScaleInfo.Days) {
				if (unit == ScaleInfo.Days) {
					result = start.AddDays((double) amount);
				} else if (unit == ScaleInfo.Months) {
					result = start.AddMonths(amount);
				} else {
					result = start.AddYears(amount);
				}
			} else if (baseUnit == ScaleInfo.Months) {
				if (unit == ScaleInfo.Months) {
					result = start.AddMonths(amount);
				} else {
					result = start.AddYears(amount);
				}
			} else {
				result = start.AddYears(amount);
			}
			// The cast to int drops any fraction of the serial.
			return ToSerialDate(result, use1904);
		}

		/// <summary>
		/// Day serials pass through unchanged. Months snap to the 1st of the month and other units
		/// to January 1, with the time of day dropped.
		/// </summary>
		internal static int TruncateToPeriod(ScaleInfo unit, int serial, bool use1904) {
			if (unit == ScaleInfo.Days) {
				return serial;
			}
			if (unit == ScaleInfo.Months) {
				System.DateTime date = ToDateTime((double) serial, use1904);
				System.DateTime monthStart = new System.DateTime(date.Year, date.Month, 1);
				return ToSerialDate(monthStart, use1904);
			}
			System.DateTime yearDate = ToDateTime((double) serial, use1904);
			System.DateTime yearStart = new System.DateTime(yearDate.Year, 1, 1);
			return ToSerialDate(yearStart, use1904);
		}

		/// <summary>
		/// Counts leaves recursively, where an item with null or empty children counts as one. For
		/// example, a parent with one leaf and one child holding two leaves gives 3.
		/// </summary>
		internal static int CountNestedItems(SeriesItem item) {
			if (item.GetChildren() == null) {
				return 1;
			}
			if (item.GetChildren().Count == 0) {
				return 1;
			}
			int total = 0;
			for (int index = 0; index < item.GetChildren().Count; index++) {
				SeriesItem child = (SeriesItem)item.GetChildren().GetItem(index);
				total = total + CountNestedItems(child);
			}
			return total;
		}

		/// <summary>
		/// Follows the first child at each level and counts the steps until an item has null
		/// children.
		/// </summary>
		private static int CountFirstChain(SeriesItem item) {
			int depth = 0;
			while (item.GetChildren() != null) {
				depth++;
				item = (SeriesItem)item.GetChildren().GetItem(0);
			}
			return depth;
		}
	}
