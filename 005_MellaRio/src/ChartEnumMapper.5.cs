internal partial class ChartEnumMapper
{
	/// <summary>
	/// Converts an internal chart code into the MellaRio chart type with one switch holding a case
	/// per code. ToInternalChartType below holds the reverse table. Every code that has a case here
	/// also has a case there that returns it, so code → Excel type → code gives back the starting
	/// code for each listed value. A new chart kind must be added to both switches, or each
	/// direction quietly falls back to its own default.
	/// </summary>
	internal static MellaRio.ExcelChartType ToExcelChartType(ChartCommand command)
	{
		// The seed is the same value the default branch assigns. So any code without a case,
		// including a number outside the declared members cast to ChartCommand, comes back as
		// CombinationChart and does not raise an error.
		MellaRio.ExcelChartType result = MellaRio.ExcelChartType.CombinationChart;
		switch (command)
		{
		// Codes run in family blocks: 0–5 area, 6–11 bar, 12–13 bubble, 14–20 column, 21–27 cone,
		// 28–34 cylinder, 35–36 doughnut, 37–43 line, 44–49 pie, 50–56 pyramid, 57–59 radar, 60–64
		// scatter, 65–68 stock, 69–72 surface, and 74–80 funnel through sunburst. Finding the
		// block first is the quickest way to check a pairing.
		case ChartCommand.const_0:
			result = MellaRio.ExcelChartType.Area;
			break;
		case ChartCommand.const_1:
			result = MellaRio.ExcelChartType.AreaStacked;
			break;
		case ChartCommand.const_2:
			result = MellaRio.ExcelChartType.Area100PercentStacked;
			break;
		case ChartCommand.const_3:
			result = MellaRio.ExcelChartType.Area3D;
			break;
		case ChartCommand.const_4:
			result = MellaRio.ExcelChartType.Area3DStacked;
			break;
		case ChartCommand.const_5:
			result = MellaRio.ExcelChartType.Area3D100PercentStacked;
			break;
		case ChartCommand.const_6:
			result = MellaRio.ExcelChartType.BarClustered;
			break;
		case ChartCommand.const_7:
			result = MellaRio.ExcelChartType.BarStacked;
			break;
		case ChartCommand.const_8:
			result = MellaRio.ExcelChartType.Bar100PercentStacked;
			break;
		case ChartCommand.const_9:
			result = MellaRio.ExcelChartType.Bar3DClustered;
			break;
		case ChartCommand.const_10:
			result = MellaRio.ExcelChartType.Bar3DStacked;
			break;
		case ChartCommand.const_11:
			result = MellaRio.ExcelChartType.Bar3D100PercentStacked;
			break;
		case ChartCommand.const_12:
			result = MellaRio.ExcelChartType.Bubble;
			break;
		case ChartCommand.const_13:
			result = MellaRio.ExcelChartType.Bubble3D;
			break;
		case ChartCommand.const_14:
			result = MellaRio.ExcelChartType.ColumnClustered;
			break;
		case ChartCommand.const_15:
			result = MellaRio.ExcelChartType.ColumnStacked;
			break;
		case ChartCommand.const_16:
			result = MellaRio.ExcelChartType.Column100PercentStacked;
			break;
		// Column3D (const_17) and Column3DClustered (const_18) are separate codes, and the reverse
		// table sends each back to its own code, so neither collapses into the other on a round
		// trip.
		case ChartCommand.const_17:
			result = MellaRio.ExcelChartType.Column3D;
			break;
		case ChartCommand.const_18:
			result = MellaRio.ExcelChartType.Column3DClustered;
			break;
		case ChartCommand.const_19:
			result = MellaRio.ExcelChartType.Column3DStacked;
			break;
		case ChartCommand.const_20:
			result = MellaRio.ExcelChartType.Column3D100PercentStacked;
			break;
		case ChartCommand.const_21:
			result = MellaRio.ExcelChartType.ConeClustered;
			break;
		case ChartCommand.const_22:
			result = MellaRio.ExcelChartType.ConeStacked;
			break;
		case ChartCommand.const_23:
			result = MellaRio.ExcelChartType.Cone100PercentStacked;
			break;
		case ChartCommand.const_24:
			result = MellaRio.ExcelChartType.ConeBarClustered;
			break;
		case ChartCommand.const_25:
			result = MellaRio.ExcelChartType.ConeBarStacked;
			break;
		case ChartCommand.const_26:
			result = MellaRio.ExcelChartType.ConeBar100PercentStacked;
			break;
		case ChartCommand.const_27:
			result = MellaRio.ExcelChartType.Cone3DClustered;
			break;
		case ChartCommand.const_28:
			result = MellaRio.ExcelChartType.CylinderClustered;
			break;
		case ChartCommand.const_29:
			result = MellaRio.ExcelChartType.CylinderStacked;
			break;
		case ChartCommand.const_30:
			result = MellaRio.ExcelChartType.Cylinder100PercentStacked;
			break;
		case ChartCommand.const_31:
			result = MellaRio.ExcelChartType.CylinderBarClustered;
			break;
		case ChartCommand.const_32:
			result = MellaRio.ExcelChartType.CylinderBarStacked;
			break;
		case ChartCommand.const_33:
			result = MellaRio.ExcelChartType.CylinderBar100PercentStacked;
			break;
		case ChartCommand.const_34:
			result = MellaRio.ExcelChartType.Cylinder3DClustered;
			break;
		case ChartCommand.const_35:
			result = MellaRio.ExcelChartType.Doughnut;
			break;
		case ChartCommand.const_36:
			result = MellaRio.ExcelChartType.DoughnutExploded;
			break;
		case ChartCommand.const_37:
			result = MellaRio.ExcelChartType.Line;
			break;
		case ChartCommand.const_38:
			result = MellaRio.ExcelChartType.LineStacked;
			break;
		case ChartCommand.const_39:
			result = MellaRio.ExcelChartType.Line100PercentStacked;
			break;
		case ChartCommand.const_40:
			result = MellaRio.ExcelChartType.LineMarkers;
			break;
		case ChartCommand.const_41:
			result = MellaRio.ExcelChartType.LineMarkersStacked;
			break;
		case ChartCommand.const_42:
			result = MellaRio.ExcelChartType.LineMarkers100PercentStacked;
			break;
		case ChartCommand.const_43:
			result = MellaRio.ExcelChartType.Line3D;
			break;
		case ChartCommand.const_44:
			result = MellaRio.ExcelChartType.Pie;
			break;
		case ChartCommand.const_45:
			result = MellaRio.ExcelChartType.Pie3D;
			break;
		case ChartCommand.const_46:
			result = MellaRio.ExcelChartType.PieOfPie;
			break;
		case ChartCommand.const_47:
			result = MellaRio.ExcelChartType.PieExploded;
			break;
		case ChartCommand.const_48:
			result = MellaRio.ExcelChartType.Pie3DExploded;
			break;
		case ChartCommand.const_49:
			result = MellaRio.ExcelChartType.PieBar;
			break;
		case ChartCommand.const_50:
			result = MellaRio.ExcelChartType.PyramidClustered;
			break;
		case ChartCommand.const_51:
			result = MellaRio.ExcelChartType.PyramidStacked;
			break;
		case ChartCommand.const_52:
			result = MellaRio.ExcelChartType.Pyramid100PercentStacked;
			break;
		case ChartCommand.const_53:
			result = MellaRio.ExcelChartType.PyramidBarClustered;
			break;
		case ChartCommand.const_54:
			result = MellaRio.ExcelChartType.PyramidBarStacked;
			break;
		case ChartCommand.const_55:
			result = MellaRio.ExcelChartType.PyramidBar100PercentStacked;
			break;
		case ChartCommand.const_56:
			result = MellaRio.ExcelChartType.Pyramid3DClustered;
			break;
		case ChartCommand.const_57:
			result = MellaRio.ExcelChartType.Radar;
			break;
		case ChartCommand.const_58:
			result = MellaRio.ExcelChartType.RadarMarkers;
			break;
		case ChartCommand.const_59:
			result = MellaRio.ExcelChartType.RadarFilled;
			break;
		case ChartCommand.const_60:
			result = MellaRio.ExcelChartType.ScatterMarkers;
			break;
		case ChartCommand.const_61:
			result = MellaRio.ExcelChartType.ScatterSmoothedLineMarkers;
			break;
		case ChartCommand.const_62:
			result = MellaRio.ExcelChartType.ScatterSmoothedLine;
			break;
		case ChartCommand.const_63:
			result = MellaRio.ExcelChartType.ScatterLineMarkers;
			break;
		case ChartCommand.const_64:
			result = MellaRio.ExcelChartType.ScatterLine;
			break;
		case ChartCommand.const_65:
			result = MellaRio.ExcelChartType.StockHighLowClose;
			break;
		case ChartCommand.const_66:
			result = MellaRio.ExcelChartType.StockOpenHighLowClose;
			break;
		case ChartCommand.const_67:
			result = MellaRio.ExcelChartType.StockVolumeHighLowClose;
			break;
		case ChartCommand.const_68:
			result = MellaRio.ExcelChartType.StockVolumeOpenHighLowClose;
			break;
		case ChartCommand.const_69:
			result = MellaRio.ExcelChartType.Surface3D;
			break;
		case ChartCommand.const_70:
			result = MellaRio.ExcelChartType.Surface3DNoColor;
			break;
		case ChartCommand.const_71:
			result = MellaRio.ExcelChartType.SurfaceContour;
			break;
		case ChartCommand.const_72:
			result = MellaRio.ExcelChartType.SurfaceContourNoColor;
			break;
		// In C# the position of default among the cases does not matter: it runs only when no case
		// label matches, and the cases written after it are still matched normally. Because result
		// already holds CombinationChart, this branch changes nothing.
		default:
			result = MellaRio.ExcelChartType.CombinationChart;
			break;
		// No case names const_73, so the numbering jumps from const_72 to const_74. A value of
		// const_73 that reaches this switch takes the default branch and yields CombinationChart.
		case ChartCommand.const_74:
			result = MellaRio.ExcelChartType.Funnel;
			break;
		case ChartCommand.const_75:
			result = MellaRio.ExcelChartType.WaterFall;
			break;
		case ChartCommand.const_76:
			result = MellaRio.ExcelChartType.BoxAndWhisker;
			break;
		case ChartCommand.const_77:
			result = MellaRio.ExcelChartType.Histogram;
			break;
		case ChartCommand.const_78:
			result = MellaRio.ExcelChartType.Pareto;
			break;
		case ChartCommand.const_79:
			result = MellaRio.ExcelChartType.TreeMap;
			break;
		case ChartCommand.const_80:
			result = MellaRio.ExcelChartType.SunBurst;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reverse of ToExcelChartType, keyed on the MellaRio chart type. CombinationChart has no case,
	/// so it falls to const_0, which ToExcelChartType turns into Area. Traced: CombinationChart →
	/// const_0 → Area, so that type does not come back as itself after a round trip. Every other
	/// type that has a case here returns unchanged.
	/// </summary>
	internal static ChartCommand ToInternalChartType(MellaRio.ExcelChartType chartType)
	{
		// Both the seed and the default branch give const_0, the same code that a genuine Area
		// chart gets. A caller therefore cannot tell an unmapped type from Area by the result
		// alone.
		ChartCommand result = ChartCommand.const_0;
		switch (chartType)
		{
		// The cases are grouped by family in a different order from the forward switch: column,
		// bar, line, pie, scatter, area, and so on. Check a pairing by looking up the constant,
		// not by matching positions between the two methods.
		case MellaRio.ExcelChartType.ColumnClustered:
			result = ChartCommand.const_14;
			break;
		case MellaRio.ExcelChartType.ColumnStacked:
			result = ChartCommand.const_15;
			break;
		case MellaRio.ExcelChartType.Column100PercentStacked:
			result = ChartCommand.const_16;
			break;
		case MellaRio.ExcelChartType.Column3DClustered:
			result = ChartCommand.const_18;
			break;
		case MellaRio.ExcelChartType.Column3DStacked:
			result = ChartCommand.const_19;
			break;
		case MellaRio.ExcelChartType.Column3D100PercentStacked:
			result = ChartCommand.const_20;
			break;
		case MellaRio.ExcelChartType.Column3D:
			result = ChartCommand.const_17;
			break;
		case MellaRio.ExcelChartType.BarClustered:
			result = ChartCommand.const_6;
			break;
		case MellaRio.ExcelChartType.BarStacked:
			result = ChartCommand.const_7;
			break;
		case MellaRio.ExcelChartType.Bar100PercentStacked:
			result = ChartCommand.const_8;
			break;
		case MellaRio.ExcelChartType.Bar3DClustered:
			result = ChartCommand.const_9;
			break;
		case MellaRio.ExcelChartType.Bar3DStacked:
			result = ChartCommand.const_10;
			break;
		case MellaRio.ExcelChartType.Bar3D100PercentStacked:
			result = ChartCommand.const_11;
			break;
		case MellaRio.ExcelChartType.Line:
			result = ChartCommand.const_37;
			break;
		case MellaRio.ExcelChartType.LineStacked:
			result = ChartCommand.const_38;
			break;
		case MellaRio.ExcelChartType.Line100PercentStacked:
			result = ChartCommand.const_39;
			break;
		case MellaRio.ExcelChartType.LineMarkers:
			result = ChartCommand.const_40;
			break;
		case MellaRio.ExcelChartType.LineMarkersStacked:
			result = ChartCommand.const_41;
			break;
		case MellaRio.ExcelChartType.LineMarkers100PercentStacked:
			result = ChartCommand.const_42;
			break;
		case MellaRio.ExcelChartType.Line3D:
			result = ChartCommand.const_43;
			break;
		case MellaRio.ExcelChartType.Pie:
			result = ChartCommand.const_44;
			break;
		case MellaRio.ExcelChartType.Pie3D:
			result = ChartCommand.const_45;
			break;
		case MellaRio.ExcelChartType.PieOfPie:
			result = ChartCommand.const_46;
			break;
		case MellaRio.ExcelChartType.PieExploded:
			result = ChartCommand.const_47;
			break;
		case MellaRio.ExcelChartType.Pie3DExploded:
			result = ChartCommand.const_48;
			break;
		case MellaRio.ExcelChartType.PieBar:
			result = ChartCommand.const_49;
			break;
		case MellaRio.ExcelChartType.ScatterMarkers:
			result = ChartCommand.const_60;
			break;
		case MellaRio.ExcelChartType.ScatterSmoothedLineMarkers:
			result = ChartCommand.const_61;
			break;
		case MellaRio.ExcelChartType.ScatterSmoothedLine:
			result = ChartCommand.const_62;
			break;
		case MellaRio.ExcelChartType.ScatterLineMarkers:
			result = ChartCommand.const_63;
			break;
		case MellaRio.ExcelChartType.ScatterLine:
			result = ChartCommand.const_64;
			break;
		case MellaRio.ExcelChartType.Area:
			result = ChartCommand.const_0;
			break;
		case MellaRio.ExcelChartType.AreaStacked:
			result = ChartCommand.const_1;
			break;
		case MellaRio.ExcelChartType.Area100PercentStacked:
			result = ChartCommand.const_2;
			break;
		case MellaRio.ExcelChartType.Area3D:
			result = ChartCommand.const_3;
			break;
		case MellaRio.ExcelChartType.Area3DStacked:
			result = ChartCommand.const_4;
			break;
		case MellaRio.ExcelChartType.Area3D100PercentStacked:
			result = ChartCommand.const_5;
			break;
		case MellaRio.ExcelChartType.Doughnut:
			result = ChartCommand.const_35;
			break;
		case MellaRio.ExcelChartType.DoughnutExploded:
			result = ChartCommand.const_36;
			break;
		case MellaRio.ExcelChartType.Radar:
			result = ChartCommand.const_57;
			break;
		case MellaRio.ExcelChartType.RadarMarkers:
			result = ChartCommand.const_58;
			break;
		case MellaRio.ExcelChartType.RadarFilled:
			result = ChartCommand.const_59;
			break;
		case MellaRio.ExcelChartType.Surface3D:
			result = ChartCommand.const_69;
			break;
		case MellaRio.ExcelChartType.Surface3DNoColor:
			result = ChartCommand.const_70;
			break;
		case MellaRio.ExcelChartType.SurfaceContour:
			result = ChartCommand.const_71;
			break;
		case MellaRio.ExcelChartType.SurfaceContourNoColor:
			result = ChartCommand.const_72;
			break;
		case MellaRio.ExcelChartType.Bubble:
			result = ChartCommand.const_12;
			break;
		case MellaRio.ExcelChartType.Bubble3D:
			result = ChartCommand.const_13;
			break;
		case MellaRio.ExcelChartType.StockHighLowClose:
			result = ChartCommand.const_65;
			break;
		case MellaRio.ExcelChartType.StockOpenHighLowClose:
			result = ChartCommand.const_66;
			break;
		case MellaRio.ExcelChartType.StockVolumeHighLowClose:
			result = ChartCommand.const_67;
			break;
		case MellaRio.ExcelChartType.StockVolumeOpenHighLowClose:
			result = ChartCommand.const_68;
			break;
		case MellaRio.ExcelChartType.CylinderClustered:
			result = ChartCommand.const_28;
			break;
		case MellaRio.ExcelChartType.CylinderStacked:
			result = ChartCommand.const_29;
			break;
		case MellaRio.ExcelChartType.Cylinder100PercentStacked:
			result = ChartCommand.const_30;
			break;
		case MellaRio.ExcelChartType.CylinderBarClustered:
			result = ChartCommand.const_31;
			break;
		case MellaRio.ExcelChartType.CylinderBarStacked:
			result = ChartCommand.const_32;
			break;
		case MellaRio.ExcelChartType.CylinderBar100PercentStacked:
			result = ChartCommand.const_33;
			break;
		case MellaRio.ExcelChartType.Cylinder3DClustered:
			result = ChartCommand.const_34;
			break;
		case MellaRio.ExcelChartType.ConeClustered:
			result = ChartCommand.const_21;
			break;
		case MellaRio.ExcelChartType.ConeStacked:
			result = ChartCommand.const_22;
			break;
		case MellaRio.ExcelChartType.Cone100PercentStacked:
			result = ChartCommand.const_23;
			break;
		case MellaRio.ExcelChartType.ConeBarClustered:
			result = ChartCommand.const_24;
			break;
		case MellaRio.ExcelChartType.ConeBarStacked:
			result = ChartCommand.const_25;
			break;
		case MellaRio.ExcelChartType.ConeBar100PercentStacked:
			result = ChartCommand.const_26;
			break;
		case MellaRio.ExcelChartType.Cone3DClustered:
			result = ChartCommand.const_27;
			break;
		case MellaRio.ExcelChartType.PyramidClustered:
			result = ChartCommand.const_50;
			break;
		case MellaRio.ExcelChartType.PyramidStacked:
			result = ChartCommand.const_51;
			break;
		case MellaRio.ExcelChartType.Pyramid100PercentStacked:
			result = ChartCommand.const_52;
			break;
		case MellaRio.ExcelChartType.PyramidBarClustered:
			result = ChartCommand.const_53;
			break;
		case MellaRio.ExcelChartType.PyramidBarStacked:
			result = ChartCommand.const_54;
			break;
		case MellaRio.ExcelChartType.PyramidBar100PercentStacked:
			result = ChartCommand.const_55;
			break;
		case MellaRio.ExcelChartType.Pyramid3DClustered:
			result = ChartCommand.const_56;
			break;
		// As in the forward method, default sits in the middle of the switch. It runs only for
		// types with no case, and assigns the value the seed already holds.
		default:
			result = ChartCommand.const_0;
			break;
		// Funnel through SunBurst map to const_74–const_80 in the same order the forward switch
		// uses. This keeps the round trip exact for these seven types.
		case MellaRio.ExcelChartType.Funnel:
			result = ChartCommand.const_74;
			break;
		case MellaRio.ExcelChartType.WaterFall:
			result = ChartCommand.const_75;
			break;
		case MellaRio.ExcelChartType.BoxAndWhisker:
			result = ChartCommand.const_76;
			break;
		case MellaRio.ExcelChartType.Histogram:
			result = ChartCommand.const_77;
			break;
		case MellaRio.ExcelChartType.Pareto:
			result = ChartCommand.const_78;
			break;
		case MellaRio.ExcelChartType.TreeMap:
			result = ChartCommand.const_79;
			break;
		case MellaRio.ExcelChartType.SunBurst:
			result = ChartCommand.const_80;
			break;
		}
		return result;
	}

	/// <summary>
	/// Converts the internal empty-cell code to the MellaRio setting. Three codes have cases, and
	/// anything else keeps the seeded Zero. The seed equals const_1's mapping, and
	/// ToInternalPlotEmptyMode seeds const_1. An unmatched value on either side therefore settles
	/// on the same Zero ↔ const_1 pair.
	/// </summary>
	internal static MellaRio.ChartPlotEmptyType ToPlotEmptyType(EmptyCellsKind emptyCells)
	{
		MellaRio.ChartPlotEmptyType result = MellaRio.ChartPlotEmptyType.Zero;
		switch (emptyCells)
		{
		case EmptyCellsKind.const_0:
			result = MellaRio.ChartPlotEmptyType.NotPlotted;
			break;
		case EmptyCellsKind.const_1:
			result = MellaRio.ChartPlotEmptyType.Zero;
			break;
		case EmptyCellsKind.const_2:
			result = MellaRio.ChartPlotEmptyType.Interpolated;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToPlotEmptyType. Its three pairs are the same as that method's, so converting
	/// NotPlotted, Zero or Interpolated to a code and back returns the input. An unmatched enum
	/// value becomes const_1.
	/// </summary>
	internal static EmptyCellsKind ToInternalPlotEmptyMode(MellaRio.ChartPlotEmptyType plotEmptyType)
	{
		EmptyCellsKind result = EmptyCellsKind.const_1;
		switch (plotEmptyType)
		{
		case MellaRio.ChartPlotEmptyType.NotPlotted:
			result = EmptyCellsKind.const_0;
			break;
		case MellaRio.ChartPlotEmptyType.Zero:
			result = EmptyCellsKind.const_1;
			break;
		case MellaRio.ChartPlotEmptyType.Interpolated:
			result = EmptyCellsKind.const_2;
			break;
		}
		return result;
	}

	/// <summary>
	/// Axis kinds use const_0 for Category, const_1 for Value and const_2 for Serie. The seed is
	/// Category, const_0's target, and the reverse method seeds const_0. An unmatched value in
	/// either direction therefore lands on the category pair.
	/// </summary>
	internal static MellaRio.AxisType ToAxisType(AxisType2 axis)
	{
		MellaRio.AxisType result = MellaRio.AxisType.Category;
		switch (axis)
		{
		case AxisType2.const_0:
			result = MellaRio.AxisType.Category;
			break;
		case AxisType2.const_1:
			result = MellaRio.AxisType.Value;
			break;
		case AxisType2.const_2:
			result = MellaRio.AxisType.Serie;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToAxisType, with the same three pairs. Any other MellaRio axis value keeps the
	/// seeded const_0, which ToAxisType maps back to Category.
	/// </summary>
	internal static AxisType2 ToInternalAxisType(MellaRio.AxisType axisType)
	{
		AxisType2 result = AxisType2.const_0;
		switch (axisType)
		{
		case MellaRio.AxisType.Category:
			result = AxisType2.const_0;
			break;
		case MellaRio.AxisType.Value:
			result = AxisType2.const_1;
			break;
		case MellaRio.AxisType.Serie:
			result = AxisType2.const_2;
			break;
		}
		return result;
	}

	/// <summary>
	/// const_0 maps to Automatic, but the seed is Category, const_1's target. An unknown internal
	/// value therefore becomes Category, not Automatic. This does not mirror the axis mapper above,
	/// where the seed is const_0's target.
	/// </summary>
	internal static MellaRio.CategoryType ToCategoryType(InternalCategoryType category)
	{
		MellaRio.CategoryType result = MellaRio.CategoryType.Category;
		switch (category)
		{
		case InternalCategoryType.const_0:
			result = MellaRio.CategoryType.Automatic;
			break;
		case InternalCategoryType.const_1:
			result = MellaRio.CategoryType.Category;
			break;
		case InternalCategoryType.const_2:
			result = MellaRio.CategoryType.Time;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToCategoryType. The cases are listed as Category, Time, Automatic, but they
	/// resolve to const_1, const_2 and const_0, matching the forward pairs.
	/// </summary>
	internal static InternalCategoryType ToInternalCategoryType(MellaRio.CategoryType categoryType)
	{
		// The seed is const_1, so an unmatched category type becomes const_1, which ToCategoryType
		// maps back to Category. This is consistent with the forward seed.
		InternalCategoryType result = InternalCategoryType.const_1;
		switch (categoryType)
		{
		case MellaRio.CategoryType.Category:
			result = InternalCategoryType.const_1;
			break;
		case MellaRio.CategoryType.Time:
			result = InternalCategoryType.const_2;
			break;
		case MellaRio.CategoryType.Automatic:
			result = InternalCategoryType.const_0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Day, Month and Year sit on const_0, const_1 and const_2. Day is both the seed and const_0's
	/// target. ToInternalBaseUnit seeds const_0 as well, so unmatched values on both sides meet on
	/// Day.
	/// </summary>
	internal static MellaRio.ChartBaseUnitType ToBaseUnitType(InternalBaseUnit baseUnit)
	{
		MellaRio.ChartBaseUnitType result = MellaRio.ChartBaseUnitType.Day;
		switch (baseUnit)
		{
		case InternalBaseUnit.const_0:
			result = MellaRio.ChartBaseUnitType.Day;
			break;
		case InternalBaseUnit.const_1:
			result = MellaRio.ChartBaseUnitType.Month;
			break;
		case InternalBaseUnit.const_2:
			result = MellaRio.ChartBaseUnitType.Year;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToBaseUnitType, with the same three pairs in the same order. An unmatched
	/// MellaRio unit becomes const_0, which maps back to Day.
	/// </summary>
	internal static InternalBaseUnit ToInternalBaseUnit(MellaRio.ChartBaseUnitType baseUnitType)
	{
		InternalBaseUnit result = InternalBaseUnit.const_0;
		switch (baseUnitType)
		{
		case MellaRio.ChartBaseUnitType.Day:
			result = InternalBaseUnit.const_0;
			break;
		case MellaRio.ChartBaseUnitType.Month:
			result = InternalBaseUnit.const_1;
			break;
		case MellaRio.ChartBaseUnitType.Year:
			result = InternalBaseUnit.const_2;
			break;
		}
		return result;
	}

	/// <summary>
	/// The internal display-unit codes are not in order of size. const_0 is Hundreds, const_1 None,
	/// const_2 Thousands, const_3 Millions, const_4 ThousandMillions and const_5 MillionMillions.
	/// const_6 to const_9 then fill the gaps with TenThousands, HundredThousands, TenMillions and
	/// HundredMillions. Comparing codes as numbers does not compare unit sizes: const_3 (Millions)
	/// is below const_6 (TenThousands).
	/// </summary>
	internal static MellaRio.ChartDisplayUnitType ToDisplayUnitType(DisplayUnitKind displayUnit)
	{
		// The seed is Thousands, const_2's target, and ToInternalDisplayUnit seeds const_2. An
		// unmatched value on either side falls to the thousands pair, not to None.
		MellaRio.ChartDisplayUnitType result = MellaRio.ChartDisplayUnitType.Thousands;
		switch (displayUnit)
		{
		// The switch has no case for const_10, and Custom sits on const_11. A const_10 value would
		// keep the seed and return Thousands.
		case DisplayUnitKind.const_11:
			result = MellaRio.ChartDisplayUnitType.Custom;
			break;
		case DisplayUnitKind.const_1:
			result = MellaRio.ChartDisplayUnitType.None;
			break;
		case DisplayUnitKind.const_0:
			result = MellaRio.ChartDisplayUnitType.Hundreds;
			break;
		case DisplayUnitKind.const_2:
			result = MellaRio.ChartDisplayUnitType.Thousands;
			break;
		case DisplayUnitKind.const_6:
			result = MellaRio.ChartDisplayUnitType.TenThousands;
			break;
		case DisplayUnitKind.const_7:
			result = MellaRio.ChartDisplayUnitType.HundredThousands;
			break;
		case DisplayUnitKind.const_3:
			result = MellaRio.ChartDisplayUnitType.Millions;
			break;
		case DisplayUnitKind.const_8:
			result = MellaRio.ChartDisplayUnitType.TenMillions;
			break;
		case DisplayUnitKind.const_9:
			result = MellaRio.ChartDisplayUnitType.HundredMillions;
			break;
		case DisplayUnitKind.const_4:
			result = MellaRio.ChartDisplayUnitType.ThousandMillions;
			break;
		case DisplayUnitKind.const_5:
			result = MellaRio.ChartDisplayUnitType.MillionMillions;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToDisplayUnitType. Each of the eleven MellaRio units named here maps to the code
	/// that ToDisplayUnitType turns back into the same unit. An unmatched unit becomes const_2,
	/// which maps back to Thousands.
	/// </summary>
	internal static DisplayUnitKind ToInternalDisplayUnit(MellaRio.ChartDisplayUnitType displayUnitType)
	{
		DisplayUnitKind result = DisplayUnitKind.const_2;
		switch (displayUnitType)
		{
		case MellaRio.ChartDisplayUnitType.Custom:
			result = DisplayUnitKind.const_11;
			break;
		case MellaRio.ChartDisplayUnitType.None:
			result = DisplayUnitKind.const_1;
			break;
		case MellaRio.ChartDisplayUnitType.Hundreds:
			result = DisplayUnitKind.const_0;
			break;
		case MellaRio.ChartDisplayUnitType.Thousands:
			result = DisplayUnitKind.const_2;
			break;
		case MellaRio.ChartDisplayUnitType.TenThousands:
			result = DisplayUnitKind.const_6;
			break;
		case MellaRio.ChartDisplayUnitType.HundredThousands:
			result = DisplayUnitKind.const_7;
			break;
		case MellaRio.ChartDisplayUnitType.Millions:
			result = DisplayUnitKind.const_3;
			break;
		case MellaRio.ChartDisplayUnitType.TenMillions:
			result = DisplayUnitKind.const_8;
			break;
		case MellaRio.ChartDisplayUnitType.HundredMillions:
			result = DisplayUnitKind.const_9;
			break;
		case MellaRio.ChartDisplayUnitType.ThousandMillions:
			result = DisplayUnitKind.const_4;
			break;
		case MellaRio.ChartDisplayUnitType.MillionMillions:
			result = DisplayUnitKind.const_5;
			break;
		}
		return result;
	}

	/// <summary>
	/// The internal legend codes follow the alphabetical order of the position names: 0 Bottom, 1
	/// Corner, 2 Left, 3 NotDocked, 4 Right, 5 Top. The switch lists them in a different order.
	/// Unmatched values become Right, which is const_4's target and also the reverse method's seed.
	/// </summary>
	internal static MellaRio.LegendPositionType ToLegendPositionType(InternalLegendPosition legendPosition)
	{
		MellaRio.LegendPositionType result = MellaRio.LegendPositionType.Right;
		switch (legendPosition)
		{
		case InternalLegendPosition.const_0:
			result = MellaRio.LegendPositionType.Bottom;
			break;
		case InternalLegendPosition.const_1:
			result = MellaRio.LegendPositionType.Corner;
			break;
		case InternalLegendPosition.const_5:
			result = MellaRio.LegendPositionType.Top;
			break;
		case InternalLegendPosition.const_4:
			result = MellaRio.LegendPositionType.Right;
			break;
		case InternalLegendPosition.const_2:
			result = MellaRio.LegendPositionType.Left;
			break;
		case InternalLegendPosition.const_3:
			result = MellaRio.LegendPositionType.NotDocked;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToLegendPositionType, with the same six pairs. Any other MellaRio position
	/// becomes const_4, which converts back to Right.
	/// </summary>
	internal static InternalLegendPosition ToInternalLegendPosition(MellaRio.LegendPositionType legendPositionType)
	{
		InternalLegendPosition result = InternalLegendPosition.const_4;
		switch (legendPositionType)
		{
		case MellaRio.LegendPositionType.Bottom:
			result = InternalLegendPosition.const_0;
			break;
		case MellaRio.LegendPositionType.Corner:
			result = InternalLegendPosition.const_1;
			break;
		case MellaRio.LegendPositionType.Top:
			result = InternalLegendPosition.const_5;
			break;
		case MellaRio.LegendPositionType.Right:
			result = InternalLegendPosition.const_4;
			break;
		case MellaRio.LegendPositionType.Left:
			result = InternalLegendPosition.const_2;
			break;
		case MellaRio.LegendPositionType.NotDocked:
			result = InternalLegendPosition.const_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Tick-mark codes are 0 Cross, 1 Inside, 2 None and 3 Outside. The seed is TickMarkNone,
	/// const_2's target, and the reverse method seeds const_2. An unmatched value on either side
	/// falls to the no-tick-mark pair.
	/// </summary>
	internal static MellaRio.TickMarkType ToTickMarkType(InternalTickMark tickMark)
	{
		MellaRio.TickMarkType result = MellaRio.TickMarkType.TickMarkNone;
		switch (tickMark)
		{
		case InternalTickMark.const_0:
			result = MellaRio.TickMarkType.TickMarkCross;
			break;
		case InternalTickMark.const_1:
			result = MellaRio.TickMarkType.TickMarkInside;
			break;
		case InternalTickMark.const_2:
			result = MellaRio.TickMarkType.TickMarkNone;
			break;
		case InternalTickMark.const_3:
			result = MellaRio.TickMarkType.TickMarkOutside;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToTickMarkType. The cases appear in a different order, but they form the same
	/// four pairs. An unmatched type becomes const_2, which maps back to TickMarkNone.
	/// </summary>
	internal static InternalTickMark ToInternalTickMark(MellaRio.TickMarkType tickMarkType)
	{
		InternalTickMark result = InternalTickMark.const_2;
		switch (tickMarkType)
		{
		case MellaRio.TickMarkType.TickMarkNone:
			result = InternalTickMark.const_2;
			break;
		case MellaRio.TickMarkType.TickMarkInside:
			result = InternalTickMark.const_1;
			break;
		case MellaRio.TickMarkType.TickMarkOutside:
			result = InternalTickMark.const_3;
			break;
		case MellaRio.TickMarkType.TickMarkCross:
			result = InternalTickMark.const_0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Label-position codes are 0 High, 1 Low, 2 NextToAxis and 3 None. Unmatched input keeps the
	/// seeded TickLabelPositionNone, const_3's target. That matches the reverse seed, so both
	/// directions share one fallback pair.
	/// </summary>
	internal static MellaRio.TickLabelPositionType ToTickLabelPositionType(InternalTickLabelPosition tickLabelPosition)
	{
		MellaRio.TickLabelPositionType result = MellaRio.TickLabelPositionType.TickLabelPositionNone;
		switch (tickLabelPosition)
		{
		case InternalTickLabelPosition.const_0:
			result = MellaRio.TickLabelPositionType.TickLabelPositionHigh;
			break;
		case InternalTickLabelPosition.const_1:
			result = MellaRio.TickLabelPositionType.TickLabelPositionLow;
			break;
		case InternalTickLabelPosition.const_2:
			result = MellaRio.TickLabelPositionType.TickLabelPositionNextToAxis;
			break;
		case InternalTickLabelPosition.const_3:
			result = MellaRio.TickLabelPositionType.TickLabelPositionNone;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToTickLabelPositionType, with the same four pairs. An unmatched value becomes
	/// const_3, which converts back to TickLabelPositionNone.
	/// </summary>
	internal static InternalTickLabelPosition ToInternalTickLabelPosition(MellaRio.TickLabelPositionType tickLabelPositionType)
	{
		InternalTickLabelPosition result = InternalTickLabelPosition.const_3;
		switch (tickLabelPositionType)
		{
		case MellaRio.TickLabelPositionType.TickLabelPositionNone:
			result = InternalTickLabelPosition.const_3;
			break;
		case MellaRio.TickLabelPositionType.TickLabelPositionLow:
			result = InternalTickLabelPosition.const_1;
			break;
		case MellaRio.TickLabelPositionType.TickLabelPositionHigh:
			result = InternalTickLabelPosition.const_0;
			break;
		case MellaRio.TickLabelPositionType.TickLabelPositionNextToAxis:
			result = InternalTickLabelPosition.const_2;
			break;
		}
		return result;
	}

	/// <summary>
	/// Text direction is carried in ResultKind, using Value0 for Context, Value1 for LeftToRight
	/// and Value2 for RightToLeft. Context is both the seed and Value0's target. Any other
	/// ResultKind member passed here becomes Context.
	/// </summary>
	internal static MellaRio.AxisTextDirectionType ToAxisTextDirectionType(ResultKind textDirection)
	{
		MellaRio.AxisTextDirectionType result = MellaRio.AxisTextDirectionType.Context;
		switch (textDirection)
		{
		case ResultKind.Value0:
			result = MellaRio.AxisTextDirectionType.Context;
			break;
		case ResultKind.Value1:
			result = MellaRio.AxisTextDirectionType.LeftToRight;
			break;
		case ResultKind.Value2:
			result = MellaRio.AxisTextDirectionType.RightToLeft;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToAxisTextDirectionType, with the same three pairs. An unmatched MellaRio
	/// direction becomes Value0, which maps back to Context.
	/// </summary>
	internal static ResultKind ToInternalTextDirection(MellaRio.AxisTextDirectionType textDirectionType)
	{
		ResultKind result = ResultKind.Value0;
		switch (textDirectionType)
		{
		case MellaRio.AxisTextDirectionType.Context:
			result = ResultKind.Value0;
			break;
		case MellaRio.AxisTextDirectionType.LeftToRight:
			result = ResultKind.Value1;
			break;
		case MellaRio.AxisTextDirectionType.RightToLeft:
			result = ResultKind.Value2;
			break;
		}
		return result;
	}

	/// <summary>
	/// Error-bar codes are 0 Custom, 1 Fixed, 2 Percentage, 3 StandardDeviation and 4
	/// StandardError. Custom is the seed and const_0's target, and the reverse method seeds
	/// const_0. An unmatched value on either side lands on the Custom pair.
	/// </summary>
	internal static MellaRio.ErrorBarType ToErrorBarType(ErrorBarKind errorBar)
	{
		MellaRio.ErrorBarType result = MellaRio.ErrorBarType.Custom;
		switch (errorBar)
		{
		case ErrorBarKind.const_0:
			result = MellaRio.ErrorBarType.Custom;
			break;
		case ErrorBarKind.const_1:
			result = MellaRio.ErrorBarType.Fixed;
			break;
		case ErrorBarKind.const_2:
			result = MellaRio.ErrorBarType.Percentage;
			break;
		case ErrorBarKind.const_3:
			result = MellaRio.ErrorBarType.StandardDeviation;
			break;
		case ErrorBarKind.const_4:
			result = MellaRio.ErrorBarType.StandardError;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToErrorBarType. The cases start with Percentage, but they give the same five
	/// pairs, so each named type survives a round trip. Anything else becomes const_0, which maps
	/// back to Custom.
	/// </summary>
	internal static ErrorBarKind ToInternalErrorBarType(MellaRio.ErrorBarType errorBarType)
	{
		ErrorBarKind result = ErrorBarKind.const_0;
		switch (errorBarType)
		{
		case MellaRio.ErrorBarType.Percentage:
			result = ErrorBarKind.const_2;
			break;
		case MellaRio.ErrorBarType.Fixed:
			result = ErrorBarKind.const_1;
			break;
		case MellaRio.ErrorBarType.StandardDeviation:
			result = ErrorBarKind.const_3;
			break;
		case MellaRio.ErrorBarType.Custom:
			result = ErrorBarKind.const_0;
			break;
		case MellaRio.ErrorBarType.StandardError:
			result = ErrorBarKind.const_4;
			break;
		}
		return result;
	}
}
