/// <summary>
/// Supplies the fixed namespace URIs, prefixes, element and attribute names, and a few enumerated
/// attribute values for the chartex chart markup. Every member is a compile-time const string, read
/// by type name, and its text is copied into each use when the code compiles. The names carry no
/// prefix, so code that uses them pairs them with one of the namespace constants here. Some
/// constants hold the same text because the schema reuses a name in different places.
/// </summary>
internal sealed class ChartExXmlNames
{
	public ChartExXmlNames()
	{
	}

	/// <summary>
	/// Two chartex namespaces are kept, this 2014 one and the 2015/9/8 one below. They differ, so
	/// an element's namespace URI tells which schema version it belongs to.
	/// </summary>
	internal const string ChartExNamespace = "http://schemas.microsoft.com/office/drawing/2014/chartex";

	internal const string ChartExPrefix = "cx";

	/// <summary>
	/// A second prefix distinct from cx, so both chartex namespaces can be declared on one document
	/// without a prefix clash.
	/// </summary>
	internal const string ChartExPrefixV1 = "cx1";

	internal const string ChartEx2015Namespace = "http://schemas.microsoft.com/office/drawing/2015/9/8/chartex";

	internal const string ChartDataTag = "chartData";

	internal const string DataTag = "data";

	internal const string TxDataTag = "txData";

	internal const string ValueElementTag = "v";

	internal const string PosTag = "pos";

	internal const string AlignTag = "align";

	internal const string PlotAreaRegionTag = "plotAreaRegion";

	internal const string AxisTag = "axis";

	internal const string SeriesTag = "series";

	internal const string PlotSurfaceTag = "plotSurface";

	internal const string DataPointTag = "dataPt";

	internal const string DataLabelsTag = "dataLabels";

	internal const string DataLabelTag = "dataLabel";

	internal const string DataIdTag = "dataId";

	internal const string LayoutPrTag = "layoutPr";

	internal const string AxisIdTag = "axisId";

	/// <summary>
	/// Same text as PosTag, so an element named "pos" matches both constants.
	/// </summary>
	internal const string LabelPosTag = "pos";

	internal const string DataLabelHiddenTag = "dataLabelHidden";

	internal const string VisibilityTag = "visibility";

	internal const string SeriesNameTag = "seriesName";

	internal const string CategoryNameTag = "categoryName";

	internal const string ValueNameTag = "value";

	internal const string LayoutIdTag = "layoutId";

	internal const string HiddenTag = "hidden";

	internal const string OwnerIdxTag = "ownerIdx";

	internal const string UniqueIdTag = "uniqueId";

	internal const string FormatIdxTag = "formatIdx";

	internal const string ParentLabelLayoutTag = "parentLabelLayout";

	internal const string AggregationTag = "aggregation";

	internal const string BinningTag = "binning";

	internal const string StatisticsTag = "statistics";

	internal const string SubtotalsTag = "subtotals";

	internal const string ConnectorLinesTag = "connectorLines";

	internal const string MeanLineTag = "meanLine";

	internal const string MeanMarkerTag = "meanMarker";

	internal const string NonOutliersTag = "nonoutliers";

	internal const string OutliersTag = "outliers";

	internal const string IntervalClosedTag = "intervalClosed";

	internal const string UnderflowTag = "underflow";

	internal const string OverflowTag = "overflow";

	/// <summary>
	/// binSize and binCount are alternative children of binning: one fixes the width of each bin,
	/// the other fixes the number of bins.
	/// </summary>
	internal const string BinSizeTag = "binSize";

	internal const string BinCountTag = "binCount";

	internal const string QuartileMethodTag = "quartileMethod";

	/// <summary>
	/// Values for the quartileMethod attribute. XML attribute values are case-sensitive, so the
	/// lower-case text must be kept exactly.
	/// </summary>
	internal const string ExclusiveValue = "exclusive";

	internal const string InclusiveValue = "inclusive";

	internal const string CatScalingTag = "catScaling";

	internal const string ValScalingTag = "valScaling";

	internal const string IdTag = "id";

	internal const string AutoTag = "auto";

	internal const string UnitsTag = "units";

	internal const string MajorTickMarksTag = "majorTickMarks";

	internal const string MinorTickMarksTag = "minorTickMarks";

	internal const string TickLabelsTag = "tickLabels";

	internal const string TypeTag = "type";

	internal const string UnitsLabelTag = "unitsLabel";

	internal const string UnitTag = "unit";

	internal const string ExternalDataTag = "externalData";

	internal const string AutoUpdateTag = "autoUpdate";

	internal const string NumDimTag = "numDim";

	internal const string StrDimTag = "strDim";

	internal const string LevelTag = "lvl";

	internal const string DirTag = "dir";

	internal const string ColTag = "col";

	internal const string RowTag = "row";
}
