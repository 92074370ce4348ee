// SheetContext2 is ChartModel under the name the chart writers, readers and the page renderer give the chart whose
// axes (CellData2, that is AxisScale) they read and write: the chart of a chart sheet or an embedded chart shape.
global using SheetContext2 = ChartModel;

/// <summary>
/// ChartModel's axes under the hashed names its callers call: the page renderer hands rot and rox the category
/// axes' settings and rou and rov the value axes' scale (minimum, maximum, units), the first pair before the
/// second. The 3-D series axis (roy) has no field here yet.
/// </summary>
internal partial class ChartModel
{
	internal AxisScale rot()
	{
		return GetCategoryAxis();
	}

	internal AxisScale rou()
	{
		return GetValueAxis();
	}

	internal AxisScale rox()
	{
		return GetSecondaryCategoryAxis();
	}

	internal AxisScale rov()
	{
		return GetSecondaryValueAxis();
	}
}
