internal partial struct LayoutEngine {
	/// <summary>
	/// Splits the context's records by border style, with any style other than Primary going to the
	/// secondary group, then normalizes every record's kind. The result comes from DecodeString
	/// when no primary record exists or when the secondary group mixes kinds, and is the literal
	/// returned at the end otherwise.
	/// </summary>
	internal static string ExportText(LayoutContext context) {
		ItemCollection4 records = context.GetRecords();
		ItemCollection4 primaryRecords = new ItemCollection4(context);
		ItemCollection4 secondaryRecords = new ItemCollection4(context);
		foreach (CellRecord5 record in records) {
			if (record.GetBorderStyle() != BorderStyle.Primary) {
				secondaryRecords.Add(record);
			}
			else {
				primaryRecords.Add(record);
			}
		}
		// With no primary record, this returns before any record's kind is normalized.
		if (primaryRecords.Count == 0) {
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 0);
		}
		// Kinds are normalized before the comparisons below, so variants count as one kind. For
		// example, ColumnClustered and ConeClustered both become BarClustered and stay together.
		ApplyCellStyles(records);
		CellRecord5 first = primaryRecords.GetAt(0);
		// Each primary record whose normalized kind differs from the first one's is restyled
		// Secondary and appended to secondaryRecords. It is still kept in primaryRecords.
		for (int i = 1; i < primaryRecords.Count; i++) {
			CellRecord5 current = primaryRecords.GetAt(i);
			if (current.GetKind() != first.GetKind()) {
				current.SetBorderStyle(BorderStyle.Secondary);
				secondaryRecords.Add(current);
			}
		}
		// This default reference is replaced whenever a secondary record exists. The check loop
		// below only runs when there are at least two secondary records.
		CellRecord5 reference = new CellRecord5(context, null, ValueKind.BarClustered);
		// With no secondary records, both secondary axes are hidden and their titles set to an
		// empty text.
		if (secondaryRecords.Count <= 0) {
			context.GetSecondaryAxis().SetVisible(false);
			context.GetSecondaryAxis().GetTitle().SetText("");
			context.GetSecondaryValueAxis().SetVisible(false);
			context.GetSecondaryValueAxis().GetTitle().SetText("");
		}
		else {
			reference = secondaryRecords.GetAt(0);
		}
		// Each secondary record is compared against the first one from index 1 on. The first
		// mismatch ends the method early.
		for (int n = 1; n < secondaryRecords.Count; n++) {
			CellRecord5 current = secondaryRecords.GetAt(n);
			if (current.GetKind() != reference.GetKind()) {
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 0);
			}
		}
		return "";
	}

	private static void ApplyCellStyles(ItemCollection4 records) {
		foreach (CellRecord5 record in records) {
			// Each record is first reset to its base kind, so a base kind not listed in the switch
			// keeps that value unchanged.
			record.SetKind(record.GetBaseKind());
			switch (record.GetBaseKind()) {
			case ValueKind.ColumnClustered:
			case ValueKind.BarClustered:
			case ValueKind.CylinderClustered:
			case ValueKind.ConeClustered:
				record.SetKind(ValueKind.BarClustered);
				break;
			case ValueKind.ColumnStacked:
			case ValueKind.BarStacked:
			case ValueKind.CylinderStacked:
			case ValueKind.ConeStacked:
				record.SetKind(ValueKind.BarStacked);
				break;
			case ValueKind.ColumnPercentStacked:
			case ValueKind.BarPercentStacked:
			case ValueKind.CylinderPercentStacked:
			case ValueKind.ConePercentStacked:
				record.SetKind(ValueKind.BarPercentStacked);
				break;
			case ValueKind.Area:
				record.SetKind(ValueKind.Area);
				break;
			case ValueKind.Line:
				record.SetKind(ValueKind.Line);
				break;
			case ValueKind.LineStacked:
				record.SetKind(ValueKind.LineStacked);
				break;
			case ValueKind.Pie:
			case ValueKind.PieExploded:
				record.SetKind(ValueKind.Pie);
				break;
			case ValueKind.Scatter:
				record.SetKind(ValueKind.Scatter);
				break;
			case ValueKind.ScatterLines:
				record.SetKind(ValueKind.ScatterLines);
				break;
			case ValueKind.Doughnut:
			case ValueKind.DoughnutExploded:
			case ValueKind.DoughnutRing:
				record.SetKind(ValueKind.Doughnut);
				break;
			case ValueKind.Radar:
			case ValueKind.RadarMarkers:
			case ValueKind.RadarFilled:
			case ValueKind.RadarLines:
			case ValueKind.RadarArea:
				record.SetKind(ValueKind.Radar);
				break;
			case ValueKind.Bubble:
			case ValueKind.Bubble3D:
				record.SetKind(ValueKind.Bubble);
				break;
			case ValueKind.Stock:
				record.SetKind(ValueKind.Stock);
				break;
			case ValueKind.Surface:
			case ValueKind.SurfaceWireframe:
			case ValueKind.SurfaceContour:
			case ValueKind.SurfaceContourWireframe:
			case ValueKind.Surface3D:
				record.SetKind(ValueKind.Surface);
				break;
			}
		}
	}

	/// <summary>
	/// Adjusts fill, labels and axes from each record's normalized kind, so it relies on the kinds
	/// set by ApplyCellStyles.
	/// </summary>
	private static void ApplySheetStyles(LayoutContext context, ItemCollection4 primaryRecords, ItemCollection4 secondaryRecords)
	{
		ItemCollection4 records = context.GetRecords();
		foreach (CellRecord5 record in records)
		{
			// Surface and Pie records keep their fill pattern, and every other record gets a solid
			// fill.
			if (record.GetKind() != ValueKind.Surface && record.GetKind() != ValueKind.Pie)
			{
				record.GetFill().SetPattern(FillPattern4.Solid);
			}
			ValueKind kind = record.GetKind();
			if (kind == ValueKind.Doughnut || kind == ValueKind.Radar)
			{
				if (record.HasLabels())
				{
					record.SetLabelsOutside(true);
				}
				context.SetVaryColors(false);
				// Doughnut and Radar records hide the axis pair of their own group, secondary or
				// primary, clearing titles, axis lines and major gridlines. They also turn off
				// varied colors for the whole context.
				if (record.GetBorderStyle() != BorderStyle.Primary)
				{
					context.GetSecondaryAxis().SetVisible(false);
					context.GetSecondaryAxis().GetTitle().SetText("");
					context.GetSecondaryValueAxis().SetVisible(false);
					context.GetSecondaryValueAxis().GetTitle().SetText("");
					context.GetSecondaryAxis().GetLineFormat().SetColorKind(ColorValue.None);
					context.GetSecondaryAxis().GetMajorGridLines().SetColorKind(ColorValue.None);
					context.GetSecondaryValueAxis().GetLineFormat().SetColorKind(ColorValue.None);
					context.GetSecondaryValueAxis().GetMajorGridLines().SetColorKind(ColorValue.None);
				}
				else
				{
					context.GetPrimaryAxis().SetVisible(false);
					context.GetPrimaryAxis().GetTitle().SetText("");
					context.GetPrimaryValueAxis().SetVisible(false);
					context.GetPrimaryValueAxis().GetTitle().SetText("");
					context.GetPrimaryAxis().GetLineFormat().SetColorKind(ColorValue.None);
					context.GetPrimaryAxis().GetMajorGridLines().SetColorKind(ColorValue.None);
					context.GetPrimaryValueAxis().GetLineFormat().SetColorKind(ColorValue.None);
					context.GetPrimaryValueAxis().GetMajorGridLines().SetColorKind(ColorValue.None);
				}
			}
			else if (kind == ValueKind.Bubble || kind == ValueKind.Stock)
			{
				context.SetVaryColors(false);
				// Bubble and Stock records leave their axes visible but hide the category labels
				// and clear the titles, the category axis line and its gridlines.
				if (record.GetBorderStyle() != BorderStyle.Primary)
				{
					context.GetSecondaryAxis().SetLabelPosition(Alignment3.Hidden);
					context.GetSecondaryAxis().GetTitle().SetText("");
					context.GetSecondaryValueAxis().GetTitle().SetText("");
					context.GetSecondaryAxis().GetLineFormat().SetColorKind(ColorValue.None);
					context.GetSecondaryAxis().GetMajorGridLines().SetColorKind(ColorValue.None);
				}
				else
				{
					context.GetPrimaryAxis().SetLabelPosition(Alignment3.Hidden);
					context.GetPrimaryAxis().GetTitle().SetText("");
					context.GetPrimaryValueAxis().GetTitle().SetText("");
					context.GetPrimaryAxis().GetLineFormat().SetColorKind(ColorValue.None);
					context.GetPrimaryAxis().GetMajorGridLines().SetColorKind(ColorValue.None);
				}
			}
		}
		// When the primary axis is inactive, each group is checked against its own axis. Otherwise
		// all records are checked against the primary axis, and its between-categories and
		// auto-crossing settings are copied to the secondary axis.
		if (!context.GetPrimaryAxis().IsActive)
		{
			ApplyRowFlags(primaryRecords, context.GetPrimaryAxis());
			ApplyRowFlags(secondaryRecords, context.GetSecondaryAxis());
			return;
		}
		ApplyRowFlags(records, context.GetPrimaryAxis());
		context.GetSecondaryAxis().IsBetweenCategories = context.GetPrimaryAxis().IsBetweenCategories;
		context.GetSecondaryAxis().SetAutoCrossing(context.GetPrimaryAxis().GetAutoCrossing());
	}

	/// <summary>
	/// Sets axis flags from the mix of Surface and other kinds among the records. Surface only
	/// turns auto-crossing off, a mixture sets IsBetweenCategories, and no Surface or an empty
	/// collection changes nothing.
	/// </summary>
	private static void ApplyRowFlags(ItemCollection4 records, DataSeries axis)
	{
		bool hasSurface = false;
		bool hasOther = false;
		foreach (CellRecord5 record in records)
		{
			if (record.GetKind() != ValueKind.Surface)
			{
				hasOther = true;
			}
			else
			{
				hasSurface = true;
			}
		}
		if (hasSurface && !hasOther)
		{
			axis.SetAutoCrossing(false);
		}
		if (hasSurface && hasOther)
		{
			axis.IsBetweenCategories = true;
		}
	}

	/// <summary>
	/// Writes the integer as a double through the target's writer, but only when the target's color
	/// kind is Solid. Any other color kind leaves the target unchanged.
	/// </summary>
	private static void WriteNumericValue(NumericCellTarget target, int value)
	{
		if (target.GetColorKind() != ColorValue.Solid)
		{
			return;
		}
		CellValueWriter writer = target.GetWriter();
		writer.SetNumber((double)value);
	}
}
