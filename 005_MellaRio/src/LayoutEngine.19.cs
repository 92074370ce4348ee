internal partial struct LayoutEngine
{
	/// <summary>
	/// Rebuilds `labels` and sets the canvas minimum, maximum and units, and it may rewrite point
	/// values or X values in the series. It has three exits: separator kinds without a value scale
	/// go to `ComputeTickLayout`, a time scale goes to `FillCellRange`, and everything else gets
	/// numbered or category labels.
	/// </summary>
	internal static void FillRecordRows(RenderContext context, Canvas2 canvas, System.Collections.ArrayList labels, System.Drawing.Rectangle bounds, TokenKind kind, SeriesCollection2 seriesList, bool option)
	{
		// Cleared first so every exit path rebuilds the labels from scratch rather than appending
		// to an earlier call's output.
		labels.Clear();
		PlotArea2 plotArea = canvas.GetPlotArea();
		// Caps how many category labels are taken, e.g. 10 categories with at most 6 columns yield
		// 6 labels.
		int columnCount = MaxColumnCount(seriesList.GetItems());
		double minValue;
		double maxValue;
		if (IsSeparatorKey(kind) && !canvas.UseValueScale)
		{
			ComputeListBounds(seriesList.GetItems(), out minValue, out maxValue, canvas);
			// A line chart whose data bounds are both zero gets a major unit of 1.0, so the tick
			// step is not derived from a zero range.
			if (kind == TokenKind.Line && minValue == 0.0 && maxValue == 0.0)
			{
				canvas.SetMajorUnit(1.0);
			}
			for (int i = 0; i < seriesList.Count; i++)
			{
				Series2 series = seriesList.GetSeries(i);
				double seriesMin;
				double seriesMax;
				// Bounds are measured per series by wrapping each series alone in a new
				// collection.
				SeriesCollection2 single = new SeriesCollection2(plotArea);
				single.AddSeries(series);
				ComputeListBounds(single.GetItems(), out seriesMin, out seriesMax, canvas);
				// A series whose own bounds are both zero gets its point values replaced by their
				// positions, e.g. three points become 1, 2 and 3.
				if (seriesMin == 0.0 && seriesMax == 0.0)
				{
					DataPointList points = series.GetPoints();
					for (int j = 0; j < points.Count; j++)
					{
						points.ItemAt(j).SetValue((double)(j + 1));
					}
				}
			}
			// Limits are reset before the bounds are computed again, so values set during the
			// first pass do not clamp the rewritten data.
			canvas.ResetMinimum();
			canvas.ResetMaximum();
			bool valid = ComputeListBounds(seriesList.GetItems(), out minValue, out maxValue, canvas);
			// The first series is passed along, so this path expects `seriesList` to hold at least
			// one series.
			ComputeTickLayout(context, canvas, maxValue, minValue, valid, labels, kind, bounds, true, seriesList.GetSeries(0));
			return;
		}

		SeriesCollection2 scatterSeries = new SeriesCollection2(plotArea);
		SeriesCollection2 otherSeries = new SeriesCollection2(plotArea);
		double maximum = 0.0;
		// Without a value scale, `otherSeries` is the caller's own collection, so the X-value
		// writes below change those series directly.
		if (!canvas.UseValueScale)
		{
			otherSeries = seriesList;
		}
		else
		{
			// Scatter-marker series are split off because their bounds supply `maximum`, which
			// later extends the numbered category range.
			foreach (Series2 series in seriesList)
			{
				if (series.GetKind() != TokenKind.ScatterMarkers)
				{
					otherSeries.AddSeries(series);
				}
				else
				{
					scatterSeries.AddSeries(series);
				}
			}
			canvas.ResetMinimum();
			canvas.ResetMaximum();
			double minimum;
			bool valid = ComputeListBounds(scatterSeries.GetItems(), out minimum, out maximum, canvas);
			// Rounded up so `maximum` is a whole category number, e.g. 7.2 becomes 8.
			maximum = System.Math.Ceiling(maximum);
			// When the number format equals this decoded string, the scatter series alone drive
			// the tick layout and the category handling below is skipped.
			if (canvas.GetNumberFormat() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 8))
			{
				ComputeTickLayout(context, canvas, maximum, minimum, valid, labels, TokenKind.ScatterMarkers, bounds, true, scatterSeries.GetSeries(0));
				return;
			}
		}

		// This must run before the time-scale check, because it can switch the scale kind to Time
		// or Category.
		ApplyValueMode(canvas);
		if (canvas.GetScaleKind() == ScaleKind2.Time)
		{
			FillCellRange(context, canvas, bounds, kind, otherSeries, option);
			return;
		}

		System.Collections.ArrayList categories;
		if ((int)canvas.GetAxisGroup() != 0)
		{
			categories = plotArea.GetCategoryData().GetSecondaryCategories();
		}
		else
		{
			categories = plotArea.GetCategoryData().GetPrimaryCategories();
		}

		if (categories.Count > 0)
		{
			// Computed once over all categories; a number-formatted entry is shown as a formatted
			// date only when some category holds a string.
			bool isText = IsTextColumn(categories);
			for (int i = 0; i < categories.Count && i < columnCount; i++)
			{
				CellValue4 entry = (CellValue4)categories[i];
				if (entry.HasNumberFormat() && isText)
				{
					// The numeric value is turned into a date using the plot area's date system
					// and then formatted with the entry's own number format.
					System.DateTime date = MathHelper.ToDateTime(System.Convert.ToDouble(entry.GetValue()), plotArea.GetDateSystem());
					string text = SpreadsheetFormatter.FormatWithContext(plotArea.GetWorkbook(), date, entry.GetNumberFormat());
					labels.Add(text);
				}
				else
				{
					labels.Add(entry.GetValue());
				}
			}
			// Non-scatter points get X values 1..n by position, matching the category indices.
			for (int i = 0; i < otherSeries.Count; i++)
			{
				Series2 series = otherSeries.GetSeries(i);
				for (int j = 0; j < series.GetPoints().Count; j++)
				{
					series.GetPoints().GetPoint(j).SetXValue((double)(j + 1));
				}
			}
		}
		else if (kind == TokenKind.Radar)
		{
			// A radar chart with no categories gets one numbered label per value in the first
			// series, plus a matching null-keyed category entry.
			for (int index = 1; index <= otherSeries.ItemAt(0).GetValues().Count; index++)
			{
				labels.Add(System.Convert.ToDouble(index));
				CellValue4 added = new CellValue4(null, index);
				categories.Add(added);
			}
		}
		else
		{
			// With no categories, labels are numbered 1 to `columnCount`, e.g. 1, 2, 3, 4 when
			// `columnCount` is 4.
			for (int index = 1; index <= columnCount; index++)
			{
				labels.Add(System.Convert.ToDouble(index));
				CellValue4 added = new CellValue4(null, index);
				categories.Add(added);
			}
			if (canvas.UseValueScale)
			{
				// Numbering continues past `columnCount` up to the rounded scatter maximum, e.g.
				// `columnCount` 4 and `maximum` 6 add labels 5 and 6.
				for (int index = columnCount + 1; index <= maximum; index++)
				{
					labels.Add(System.Convert.ToDouble(index));
					CellValue4 added = new CellValue4(null, index);
					categories.Add(added);
				}
			}
			for (int i = 0; i < otherSeries.Count; i++)
			{
				Series2 series = otherSeries.GetSeries(i);
				for (int j = 0; j < series.GetPoints().Count; j++)
				{
					series.GetPoints().GetPoint(j).SetXValue((double)(j + 1));
				}
			}
		}

		if (!canvas.UseValueScale)
		{
			canvas.SetMinimum(1.0);
			canvas.SetMaximum((double)columnCount);
		}
		else
		{
			canvas.SetMinimum(1.0);
			// The axis ends at the larger of the column count and the scatter maximum, e.g. 4 and
			// 6 give 6.
			double upper = columnCount > maximum ? columnCount : maximum;
			canvas.SetMaximum(upper);
		}
		canvas.SetMajorUnit(1.0);
		// The minor unit is half of the major unit of 1.0, which is 0.5.
		canvas.SetMinorUnit(canvas.GetMajorUnit() / 2.0);
	}

	/// <summary>
	/// Returns true as soon as any entry's value is a string; an empty list returns false.
	/// </summary>
	private static bool IsTextColumn(System.Collections.ArrayList entries)
	{
		for (int i = 0; i < entries.Count; i++)
		{
			CellValue4 entry = (CellValue4)entries[i];
			System.TypeCode typeCode = System.Type.GetTypeCode(entry.GetValue().GetType());
			if (typeCode == System.TypeCode.String)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Resolves an Automatic scale to Time when the categories are consistent, and forces a
	/// non-automatic scale to Category when they are not. Multi-level categories or an empty
	/// category list leave the scale unchanged.
	/// </summary>
	private static void ApplyValueMode(Canvas2 canvas)
	{
		System.Collections.ArrayList categories = null;
		System.Collections.ArrayList[] levels = null;
		bool consistent = false;
		PlotArea2 plotArea = canvas.GetPlotArea();
		if ((int)canvas.GetAxisGroup() != 0)
		{
			categories = plotArea.GetCategoryData().GetSecondaryCategories();
			levels = plotArea.GetCategoryData().GetSecondaryCategoryLevels();
		}
		else
		{
			categories = plotArea.GetCategoryData().GetPrimaryCategories();
			levels = plotArea.GetCategoryData().GetPrimaryCategoryLevels();
		}
		if (levels != null)
		{
			return;
		}
		if (categories.Count == 0)
		{
			return;
		}
		consistent = IsConsistentType(categories, canvas.GetScaleKind());
		if (canvas.GetScaleKind() == ScaleKind2.Automatic)
		{
			if (consistent)
			{
				canvas.SetScaleKind(ScaleKind2.Time);
			}
		}
		else if (!consistent && categories.Count > 0)
		{
			canvas.SetScaleKind(ScaleKind2.Category);
		}
	}

	/// <summary>
	/// A null name returns false. Otherwise the lowercased name is tested for substrings in order:
	/// a hit on either of the first two gives true, a miss on the third gives false, a hit on the
	/// fourth or fifth gives false, and any other name gives true.
	/// </summary>
	private static bool IsReservedName(string name)
	{
		if (name == null)
		{
			return false;
		}
		name = name.ToLower();
		if (name.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 12)) != -1)
		{
			return true;
		}
		if (name.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 12)) != -1)
		{
			return true;
		}
		if (name.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 12)) == -1)
		{
			return false;
		}
		if (name.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 12)) != -1)
		{
			return false;
		}
		if (name.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 12)) != -1)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns false for a Category scale or multi-level categories. An Automatic scale follows the
	/// consistency test; any other scale returns true when the categories are consistent and
	/// otherwise only when the list is empty.
	/// </summary>
	private static bool CanSkipCell(Canvas2 canvas)
	{
		if (canvas.GetScaleKind() == ScaleKind2.Category)
		{
			return false;
		}
		PlotArea2 plotArea = canvas.GetPlotArea();
		System.Collections.ArrayList categories;
		System.Collections.ArrayList[] levels;
		if ((int)canvas.GetAxisGroup() != 0)
		{
			categories = plotArea.GetCategoryData().GetSecondaryCategories();
			levels = plotArea.GetCategoryData().GetSecondaryCategoryLevels();
		}
		else
		{
			categories = plotArea.GetCategoryData().GetPrimaryCategories();
			levels = plotArea.GetCategoryData().GetPrimaryCategoryLevels();
		}
		if (levels != null)
		{
			return false;
		}
		bool consistent = IsConsistentType(categories, canvas.GetScaleKind());
		if (canvas.GetScaleKind() == ScaleKind2.Automatic)
		{
			return consistent;
		}
		if (consistent)
		{
			return true;
		}
		return categories.Count <= 0;
	}

	/// <summary>
	/// Returns true only for a non-empty list whose first entry has a name-matched number format
	/// (or whose scale is Time), where every visible, non-skipped entry is a Boolean, Int32, Double
	/// or DateTime, and at least one such entry exists.
	/// </summary>
	private static bool IsConsistentType(System.Collections.ArrayList entries, ScaleKind2 scaleKind)
	{
		if (entries.Count <= 0)
		{
			return false;
		}
		CellValue4 first = (CellValue4)entries[0];
		// For example, an Automatic scale whose first entry has no number format returns false
		// here without scanning the list.
		if ((!first.HasNumberFormat() || !IsReservedName(first.GetNumberFormat())) && scaleKind != ScaleKind2.Time)
		{
			return false;
		}
		bool allNumeric = true;
		bool allSkipped = true;
		for (int i = 0; i < entries.Count; i++)
		{
			CellValue4 entry = (CellValue4)entries[i];
			if (entry.IsHidden())
			{
				continue;
			}
			// Entries whose text equals this decoded string are passed over like hidden ones and
			// do not clear `allSkipped`.
			if (entry.GetValue() != null && entry.GetValue().ToString().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 13)))
			{
				continue;
			}
			allSkipped = false;
			bool isBlank = false;
			// A null or empty value ends the scan at once as non-numeric.
			if (entry.GetValue() == null || entry.GetValue().Equals(""))
			{
				isBlank = true;
			}
			if (isBlank)
			{
				allNumeric = false;
				break;
			}
			bool isNumeric = false;
			System.TypeCode typeCode = System.Type.GetTypeCode(entry.GetValue().GetType());
			if (typeCode == System.TypeCode.Boolean || typeCode == System.TypeCode.Int32)
			{
				isNumeric = true;
			}
			else if (typeCode == System.TypeCode.Double || typeCode == System.TypeCode.DateTime)
			{
				isNumeric = true;
			}
			if (!isNumeric)
			{
				allNumeric = false;
				break;
			}
		}
		if (!allNumeric)
		{
			return false;
		}
		// When every entry was hidden or skipped, there is nothing to support a consistent type,
		// so the result is false.
		if (allSkipped)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns true for the 2D and 3D area kinds in their plain, stacked and 100% stacked forms.
	/// </summary>
	private static bool IsHiddenKind(TokenKind kind)
	{
		switch (kind)
		{
		case TokenKind.Area:
		case TokenKind.AreaStacked:
		case TokenKind.AreaStacked100:
		case TokenKind.Area3D:
		case TokenKind.AreaStacked3D:
		case TokenKind.AreaStacked1003D:
			return true;
		default:
			return false;
		}
	}
}
