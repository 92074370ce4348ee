using MellaRio;

/// <summary>
/// A chart's type as the chart readers and writers of other versions name it (ShapeCollection2.AddShape,
/// the chart format's rpx(), ChartReader, the sheet readers' and XML writers' type switches): the types of
/// <see cref="ExcelChartType"/>, each member standing for the ExcelChartType of the same number, under the
/// spellings those files use (Bar_Stacked_100_3D, BAR_3D_STACKED_100, Bar3DStacked100, BarPercent3D). A
/// percent type is the 100-percent stacked one; a wireframe surface is the 3-D surface with no color; the
/// cone, cylinder and pyramid "3D" types are their 3-D clustered columns. The bare family names (Bar,
/// Column, Cone, Scatter, Surface...) and the obfuscated members a..bu are left out: their callers don't
/// show which type of the family they stand for.
/// </summary>
internal enum TokenKind5
{
	COLUMN_CLUSTERED = (int)ExcelChartType.ColumnClustered,
	Column_Clustered = (int)ExcelChartType.ColumnClustered,

	COLUMN_STACKED = (int)ExcelChartType.ColumnStacked,
	ColumnStacked = (int)ExcelChartType.ColumnStacked,
	Column_Stacked = (int)ExcelChartType.ColumnStacked,

	COLUMN_STACKED_100 = (int)ExcelChartType.Column100PercentStacked,
	ColumnPercent = (int)ExcelChartType.Column100PercentStacked,
	ColumnStacked100 = (int)ExcelChartType.Column100PercentStacked,
	Column_Stacked_100 = (int)ExcelChartType.Column100PercentStacked,

	COLUMN_3D_CLUSTERED = (int)ExcelChartType.Column3DClustered,
	Column_Clustered_3D = (int)ExcelChartType.Column3DClustered,

	COLUMN_3D_STACKED = (int)ExcelChartType.Column3DStacked,
	Column_Stacked_3D = (int)ExcelChartType.Column3DStacked,

	COLUMN_3D_STACKED_100 = (int)ExcelChartType.Column3D100PercentStacked,
	ColumnPercent3D = (int)ExcelChartType.Column3D100PercentStacked,
	Column_Stacked_100_3D = (int)ExcelChartType.Column3D100PercentStacked,

	COLUMN_3D = (int)ExcelChartType.Column3D,
	Column3D = (int)ExcelChartType.Column3D,
	Column_3D = (int)ExcelChartType.Column3D,

	BAR_CLUSTERED = (int)ExcelChartType.BarClustered,
	BarClustered = (int)ExcelChartType.BarClustered,
	Bar_Clustered = (int)ExcelChartType.BarClustered,

	BAR_STACKED = (int)ExcelChartType.BarStacked,
	BarStacked = (int)ExcelChartType.BarStacked,
	Bar_Stacked = (int)ExcelChartType.BarStacked,

	BAR_STACKED_100 = (int)ExcelChartType.Bar100PercentStacked,
	BarPercent = (int)ExcelChartType.Bar100PercentStacked,
	BarStacked100 = (int)ExcelChartType.Bar100PercentStacked,
	Bar_Stacked_100 = (int)ExcelChartType.Bar100PercentStacked,

	BAR_3D_CLUSTERED = (int)ExcelChartType.Bar3DClustered,
	Bar3DClustered = (int)ExcelChartType.Bar3DClustered,
	Bar_Clustered_3D = (int)ExcelChartType.Bar3DClustered,

	BAR_3D_STACKED = (int)ExcelChartType.Bar3DStacked,
	Bar3DStacked = (int)ExcelChartType.Bar3DStacked,
	Bar_Stacked_3D = (int)ExcelChartType.Bar3DStacked,

	BAR_3D_STACKED_100 = (int)ExcelChartType.Bar3D100PercentStacked,
	Bar3DStacked100 = (int)ExcelChartType.Bar3D100PercentStacked,
	BarPercent3D = (int)ExcelChartType.Bar3D100PercentStacked,
	Bar_Stacked_100_3D = (int)ExcelChartType.Bar3D100PercentStacked,

	LINE = (int)ExcelChartType.Line,
	Line = (int)ExcelChartType.Line,

	LINE_STACKED = (int)ExcelChartType.LineStacked,
	LineStacked = (int)ExcelChartType.LineStacked,
	Line_Stacked = (int)ExcelChartType.LineStacked,

	LINE_STACKED_100 = (int)ExcelChartType.Line100PercentStacked,
	LinePercent = (int)ExcelChartType.Line100PercentStacked,
	LineStacked100 = (int)ExcelChartType.Line100PercentStacked,
	Line_Stacked_100 = (int)ExcelChartType.Line100PercentStacked,

	LINE_MARKERS = (int)ExcelChartType.LineMarkers,
	LineWithMarkers = (int)ExcelChartType.LineMarkers,
	Line_Markers = (int)ExcelChartType.LineMarkers,

	LINE_MARKERS_STACKED = (int)ExcelChartType.LineMarkersStacked,
	LineMarkersStacked = (int)ExcelChartType.LineMarkersStacked,
	Line_Markers_Stacked = (int)ExcelChartType.LineMarkersStacked,

	LINE_MARKERS_STACKED_100 = (int)ExcelChartType.LineMarkers100PercentStacked,
	LineMarkersPercent = (int)ExcelChartType.LineMarkers100PercentStacked,
	LineMarkersStacked100 = (int)ExcelChartType.LineMarkers100PercentStacked,
	Line_Markers_Stacked_100 = (int)ExcelChartType.LineMarkers100PercentStacked,

	LINE_3D = (int)ExcelChartType.Line3D,
	Line3D = (int)ExcelChartType.Line3D,
	Line_3D = (int)ExcelChartType.Line3D,

	PIE = (int)ExcelChartType.Pie,
	Pie = (int)ExcelChartType.Pie,

	PIE_3D = (int)ExcelChartType.Pie3D,
	Pie3D = (int)ExcelChartType.Pie3D,
	Pie_3D = (int)ExcelChartType.Pie3D,

	PIE_OF_PIE = (int)ExcelChartType.PieOfPie,
	PieOfPie = (int)ExcelChartType.PieOfPie,

	PIE_EXPLODED = (int)ExcelChartType.PieExploded,
	PieExploded = (int)ExcelChartType.PieExploded,
	Pie_Exploded = (int)ExcelChartType.PieExploded,

	PIE_3D_EXPLODED = (int)ExcelChartType.Pie3DExploded,
	Pie3DExploded = (int)ExcelChartType.Pie3DExploded,
	PieExploded3D = (int)ExcelChartType.Pie3DExploded,
	Pie_Exploded_3D = (int)ExcelChartType.Pie3DExploded,

	PIE_BAR = (int)ExcelChartType.PieBar,
	PieBar = (int)ExcelChartType.PieBar,
	Pie_Bar = (int)ExcelChartType.PieBar,

	SCATTER_MARKERS = (int)ExcelChartType.ScatterMarkers,
	ScatterMarkers = (int)ExcelChartType.ScatterMarkers,
	Scatter_Markers = (int)ExcelChartType.ScatterMarkers,

	SCATTER_SMOOTHED_LINE_MARKERS = (int)ExcelChartType.ScatterSmoothedLineMarkers,
	ScatterSmoothWithMarkers = (int)ExcelChartType.ScatterSmoothedLineMarkers,
	Scatter_SmoothedLine_Markers = (int)ExcelChartType.ScatterSmoothedLineMarkers,

	SCATTER_SMOOTHED_LINE = (int)ExcelChartType.ScatterSmoothedLine,
	ScatterSmoothNoMarkers = (int)ExcelChartType.ScatterSmoothedLine,
	Scatter_SmoothedLine = (int)ExcelChartType.ScatterSmoothedLine,

	SCATTER_LINE_MARKERS = (int)ExcelChartType.ScatterLineMarkers,
	Scatter_Line_Markers = (int)ExcelChartType.ScatterLineMarkers,

	SCATTER_LINE = (int)ExcelChartType.ScatterLine,
	ScatterLine = (int)ExcelChartType.ScatterLine,
	ScatterLineNoMarkers = (int)ExcelChartType.ScatterLine,
	Scatter_Line = (int)ExcelChartType.ScatterLine,

	AREA = (int)ExcelChartType.Area,
	Area = (int)ExcelChartType.Area,

	AREA_STACKED = (int)ExcelChartType.AreaStacked,
	AreaStacked = (int)ExcelChartType.AreaStacked,
	Area_Stacked = (int)ExcelChartType.AreaStacked,

	AREA_STACKED_100 = (int)ExcelChartType.Area100PercentStacked,
	AreaPercent = (int)ExcelChartType.Area100PercentStacked,
	AreaStacked100 = (int)ExcelChartType.Area100PercentStacked,
	Area_Stacked_100 = (int)ExcelChartType.Area100PercentStacked,

	AREA_3D = (int)ExcelChartType.Area3D,
	Area3D = (int)ExcelChartType.Area3D,
	Area_3D = (int)ExcelChartType.Area3D,

	AREA_3D_STACKED = (int)ExcelChartType.Area3DStacked,
	Area_3D_Stacked = (int)ExcelChartType.Area3DStacked,

	AREA_3D_STACKED_100 = (int)ExcelChartType.Area3D100PercentStacked,
	AreaPercent3D = (int)ExcelChartType.Area3D100PercentStacked,
	Area_3D_Stacked_100 = (int)ExcelChartType.Area3D100PercentStacked,

	DOUGHNUT = (int)ExcelChartType.Doughnut,
	Doughnut = (int)ExcelChartType.Doughnut,

	DOUGHNUT_EXPLODED = (int)ExcelChartType.DoughnutExploded,
	DoughnutExploded = (int)ExcelChartType.DoughnutExploded,
	Doughnut_Exploded = (int)ExcelChartType.DoughnutExploded,

	RADAR = (int)ExcelChartType.Radar,
	Radar = (int)ExcelChartType.Radar,

	Radar_Markers = (int)ExcelChartType.RadarMarkers,

	RadarFilled = (int)ExcelChartType.RadarFilled,
	Radar_Filled = (int)ExcelChartType.RadarFilled,

	SURFACE_3D = (int)ExcelChartType.Surface3D,
	Surface_3D = (int)ExcelChartType.Surface3D,

	SURFACE_WIREFRAME_3D = (int)ExcelChartType.Surface3DNoColor,
	SurfaceWireframe = (int)ExcelChartType.Surface3DNoColor,
	Surface_NoColor_3D = (int)ExcelChartType.Surface3DNoColor,

	SURFACE_CONTOUR = (int)ExcelChartType.SurfaceContour,
	Surface_Contour = (int)ExcelChartType.SurfaceContour,

	Surface_NoColor_Contour = (int)ExcelChartType.SurfaceContourNoColor,

	BUBBLE = (int)ExcelChartType.Bubble,
	Bubble = (int)ExcelChartType.Bubble,

	BUBBLE_3D = (int)ExcelChartType.Bubble3D,
	Bubble3D = (int)ExcelChartType.Bubble3D,
	Bubble_3D = (int)ExcelChartType.Bubble3D,

	STOCK_HIGH_LOW_CLOSE = (int)ExcelChartType.StockHighLowClose,
	StockHighLowClose = (int)ExcelChartType.StockHighLowClose,
	Stock_HighLowClose = (int)ExcelChartType.StockHighLowClose,

	STOCK_OPEN_HIGH_LOW_CLOSE = (int)ExcelChartType.StockOpenHighLowClose,
	StockOpenHighLowClose = (int)ExcelChartType.StockOpenHighLowClose,
	Stock_OpenHighLowClose = (int)ExcelChartType.StockOpenHighLowClose,

	STOCK_VOLUME_HIGH_LOW_CLOSE = (int)ExcelChartType.StockVolumeHighLowClose,
	StockVolumeHighLowClose = (int)ExcelChartType.StockVolumeHighLowClose,
	Stock_VolumeHighLowClose = (int)ExcelChartType.StockVolumeHighLowClose,

	STOCK_VOLUME_OPEN_HIGH_LOW_CLOSE = (int)ExcelChartType.StockVolumeOpenHighLowClose,
	StockVolumeOpenHighLowClose = (int)ExcelChartType.StockVolumeOpenHighLowClose,
	Stock_VolumeOpenHighLowClose = (int)ExcelChartType.StockVolumeOpenHighLowClose,

	CYLINDER_CLUSTERED = (int)ExcelChartType.CylinderClustered,
	Cylinder_Clustered = (int)ExcelChartType.CylinderClustered,

	CYLINDER_STACKED = (int)ExcelChartType.CylinderStacked,
	CylinderStacked = (int)ExcelChartType.CylinderStacked,
	Cylinder_Stacked = (int)ExcelChartType.CylinderStacked,

	CYLINDER_STACKED_100 = (int)ExcelChartType.Cylinder100PercentStacked,
	CylinderColumnPercent = (int)ExcelChartType.Cylinder100PercentStacked,
	CylinderStacked100 = (int)ExcelChartType.Cylinder100PercentStacked,
	Cylinder_Stacked_100 = (int)ExcelChartType.Cylinder100PercentStacked,

	CYLINDER_BAR_CLUSTERED = (int)ExcelChartType.CylinderBarClustered,
	CylinderBarClustered = (int)ExcelChartType.CylinderBarClustered,
	Cylinder_Bar_Clustered = (int)ExcelChartType.CylinderBarClustered,

	CylinderBarStacked = (int)ExcelChartType.CylinderBarStacked,
	Cylinder_Bar_Stacked = (int)ExcelChartType.CylinderBarStacked,

	CylinderBarPercent = (int)ExcelChartType.CylinderBar100PercentStacked,
	CylinderBarStacked100 = (int)ExcelChartType.CylinderBar100PercentStacked,
	Cylinder_Bar_Stacked_100 = (int)ExcelChartType.CylinderBar100PercentStacked,

	Cylinder3D = (int)ExcelChartType.Cylinder3DClustered,
	Cylinder_3D = (int)ExcelChartType.Cylinder3DClustered,

	CONE_CLUSTERED = (int)ExcelChartType.ConeClustered,
	Cone_Clustered = (int)ExcelChartType.ConeClustered,

	ConeStacked = (int)ExcelChartType.ConeStacked,
	Cone_Stacked = (int)ExcelChartType.ConeStacked,

	ConeColumnPercent = (int)ExcelChartType.Cone100PercentStacked,
	ConeStacked100 = (int)ExcelChartType.Cone100PercentStacked,
	Cone_Stacked_100 = (int)ExcelChartType.Cone100PercentStacked,

	ConeBarClustered = (int)ExcelChartType.ConeBarClustered,
	Cone_Bar_Clustered = (int)ExcelChartType.ConeBarClustered,

	ConeBarStacked = (int)ExcelChartType.ConeBarStacked,
	Cone_Bar_Stacked = (int)ExcelChartType.ConeBarStacked,

	ConeBarPercent = (int)ExcelChartType.ConeBar100PercentStacked,
	ConeBarStacked100 = (int)ExcelChartType.ConeBar100PercentStacked,
	Cone_Bar_Stacked_100 = (int)ExcelChartType.ConeBar100PercentStacked,

	Cone3D = (int)ExcelChartType.Cone3DClustered,
	Cone_3D = (int)ExcelChartType.Cone3DClustered,

	PYRAMID_CLUSTERED = (int)ExcelChartType.PyramidClustered,
	Pyramid_Clustered = (int)ExcelChartType.PyramidClustered,

	PyramidStacked = (int)ExcelChartType.PyramidStacked,
	Pyramid_Stacked = (int)ExcelChartType.PyramidStacked,

	PyramidColumnPercent = (int)ExcelChartType.Pyramid100PercentStacked,
	PyramidStacked100 = (int)ExcelChartType.Pyramid100PercentStacked,
	Pyramid_Stacked_100 = (int)ExcelChartType.Pyramid100PercentStacked,

	PyramidBarClustered = (int)ExcelChartType.PyramidBarClustered,
	Pyramid_Bar_Clustered = (int)ExcelChartType.PyramidBarClustered,

	PyramidBarStacked = (int)ExcelChartType.PyramidBarStacked,
	Pyramid_Bar_Stacked = (int)ExcelChartType.PyramidBarStacked,

	PyramidBarPercent = (int)ExcelChartType.PyramidBar100PercentStacked,
	PyramidBarStacked100 = (int)ExcelChartType.PyramidBar100PercentStacked,
	Pyramid_Bar_Stacked_100 = (int)ExcelChartType.PyramidBar100PercentStacked,

	Pyramid3D = (int)ExcelChartType.Pyramid3DClustered,
	Pyramid_3D = (int)ExcelChartType.Pyramid3DClustered
}
