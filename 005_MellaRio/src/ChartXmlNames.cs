/// <summary>
/// Collects the fixed text of the DrawingML chart format. This covers namespace URIs for the base
/// chart schema and its later extension schemas, relationship types for the style and color parts,
/// extension GUID strings, element and attribute names, and their enumerated values. A few integer
/// and double constants sit among them as unit factors and defaults. Members are const, so they are
/// read by type name and folded into callers when the code compiles. Many constants share the same
/// text because the schema reuses short names such as "val", "x" or "tx" under different parents.
/// </summary>
internal sealed class ChartXmlNames
{
	/// <summary>
	/// With a private constructor, the type cannot be instantiated from outside, unlike the other
	/// name holders, whose constructors are public.
	/// </summary>
	private ChartXmlNames()
	{
	}

	/// <summary>
	/// Base namespace of the chart part. Chart elements named below without a version prefix belong
	/// to it.
	/// </summary>
	public const string ChartNamespace = "http://schemas.openxmlformats.org/drawingml/2006/chart";

	public const string SlicerNamespace = "http://schemas.microsoft.com/office/drawing/2010/slicer";

	/// <summary>
	/// Namespace conventionally bound to the c14 prefix. ChartNamespace2007Alt holds the same text.
	/// </summary>
	public const string Chart2007Namespace = "http://schemas.microsoft.com/office/drawing/2007/8/2/chart";

	/// <summary>
	/// Namespace conventionally bound to the c16 prefix.
	/// </summary>
	public const string Chart2014Namespace = "http://schemas.microsoft.com/office/drawing/2014/chart";

	/// <summary>
	/// Relationship type URIs for the color style and chart style parts attached to a chart.
	/// Relationship types are identified by their exact string.
	/// </summary>
	public const string ChartColorStyleRelationship = "http://schemas.microsoft.com/office/2011/relationships/chartColorStyle";

	public const string ChartStyleRelationship = "http://schemas.microsoft.com/office/2011/relationships/chartStyle";

	/// <summary>
	/// Namespace of the chart style and color style part markup.
	/// </summary>
	internal const string ChartStyle2012Namespace = "http://schemas.microsoft.com/office/drawing/2012/chartStyle";

	/// <summary>
	/// Main DrawingML namespace, the a: prefix, which carries shape and text properties inside
	/// charts.
	/// </summary>
	internal const string DrawingMLNamespace = "http://schemas.openxmlformats.org/drawingml/2006/main";

	public const string ChartGuidSlicerA = "{781A3756-C4B2-4CAC-9D66-4F8BD8637D16}";

	public const string ChartGuidSlicerB = "{E28EC0CA-F0BB-4C9C-879D-F8772B89E7AC}";

	public const string C14Prefix = "c14";

	public const string C16Prefix = "c16";

	/// <summary>
	/// Element names of the four axis kinds. Each axis has an axId, and another axis points at it
	/// through crossAx.
	/// </summary>
	public const string CategoryAxisTag = "catAx";

	public const string ValueAxisTag = "valAx";

	public const string SeriesAxisTag = "serAx";

	public const string DateAxisTag = "dateAx";

	public const string ValueTag = "val";

	public const int ChartVersionFlagA = 57253888;

	public const int ChartVersionFlagB = 59983360;

	public const int ChartVersionFlagC = 63149376;

	public const int ChartVersionFlagD = 62908672;

	public const int ChartVersionFlagE = 61870848;

	public const string ScalingTag = "scaling";

	public const string LogBaseTag = "logBase";

	public const string MaxTag = "max";

	public const string MinTag = "min";

	/// <summary>
	/// orientation takes minMax, where values grow away from the origin, or maxMin for a reversed
	/// axis.
	/// </summary>
	public const string OrientationTag = "orientation";

	public const string AxisIdTag = "axId";

	public const string MaxMinValue = "maxMin";

	public const string MinMaxValue = "minMax";

	/// <summary>
	/// axPos takes one-letter values: l, r, t or b, for left, right, top and bottom.
	/// </summary>
	public const string AxisPositionTag = "axPos";

	public const string LeftValue = "l";

	public const string RightValue = "r";

	public const string TopValue = "t";

	public const string BottomValue = "b";

	public const string MajorGridlinesTag = "majorGridlines";

	public const string MinorGridlinesTag = "minorGridlines";

	public const string NumberFormatTag = "numFmt";

	public const string FormatCodeAttr = "formatCode";

	public const string SourceLinkedAttr = "sourceLinked";

	public const string TickLabelPositionTag = "tickLblPos";

	/// <summary>
	/// Values for tickLblPos. The value none hides the tick labels.
	/// </summary>
	public const string HighValue = "high";

	public const string LowValue = "low";

	public const string NextToValue = "nextTo";

	public const string NoneValue = "none";

	public const string MajorTickMarkTag = "majorTickMark";

	public const string MinorTickMarkTag = "minorTickMark";

	/// <summary>
	/// Tick mark values for majorTickMark and minorTickMark. This constant has the same text as
	/// NoneValue.
	/// </summary>
	public const string NoneTickValue = "none";

	public const string InValue = "in";

	public const string OutValue = "out";

	public const string CrossValue = "cross";

	public const string CrossAxisTag = "crossAx";

	/// <summary>
	/// crossBetween takes between or midCat. This decides whether the crossing axis meets the value
	/// axis between categories or at their midpoints.
	/// </summary>
	public const string CrossBetweenTag = "crossBetween";

	public const string BetweenValue = "between";

	public const string MidCatValue = "midCat";

	public const string MajorUnitTag = "majorUnit";

	public const string MinorUnitTag = "minorUnit";

	public const string LabelOffsetTag = "lblOffset";

	public const string TickLabelSkipTag = "tickLblSkip";

	public const string TickMarkSkipTag = "tickMarkSkip";

	public const string NoMultiLevelLabelTag = "noMultiLvlLbl";

	public const string BaseTimeUnitTag = "baseTimeUnit";

	public const string MajorTimeUnitTag = "majorTimeUnit";

	public const string MinorTimeUnitTag = "minorTimeUnit";

	public const string ChartTag = "chart";

	public const string PlotAreaTag = "plotArea";

	/// <summary>
	/// barDir takes bar for horizontal bars or col for vertical columns.
	/// </summary>
	public const string BarDirectionTag = "barDir";

	public const string BarValue = "bar";

	public const string ColumnValue = "col";

	/// <summary>
	/// Values for grouping. percentStacked scales each category's stack to 100 percent.
	/// </summary>
	public const string GroupingTag = "grouping";

	public const string ClusteredValue = "clustered";

	public const string PercentStackedValue = "percentStacked";

	public const string StackedValue = "stacked";

	public const string StandardValue = "standard";

	public const string VaryColorsTag = "varyColors";

	public const string SeriesTag = "ser";

	public const string IndexTag = "idx";

	public const string OrderTag = "order";

	/// <summary>
	/// Same text as ValueTag and ValueTagAlt. "val" is both the series values element and the value
	/// attribute on many simple elements.
	/// </summary>
	public const string ValueRefTag = "val";

	public const string CategoryTag = "cat";

	/// <summary>
	/// Series data references. numRef, strRef and multiLvlStrRef each hold a formula in f plus a
	/// cached copy of the data in the matching cache element.
	/// </summary>
	public const string NumRefTag = "numRef";

	public const string StrRefTag = "strRef";

	public const string MultiLevelStrRefTag = "multiLvlStrRef";

	public const string NumCacheTag = "numCache";

	public const string StrCacheTag = "strCache";

	public const string MultiLevelStrCacheTag = "multiLvlStrCache";

	public const string FormulaTag = "f";

	public const string ChartSpaceTag = "chartSpace";

	public const string Area3DChartTag = "area3DChart";

	public const string AreaChartTag = "areaChart";

	public const string BarChartTag = "barChart";

	public const string Bar3DChartTag = "bar3DChart";

	public const string Line3DChartTag = "line3DChart";

	public const string LineChartTag = "lineChart";

	public const string GapWidthTag = "gapWidth";

	public const string GapDepthTag = "gapDepth";

	public const string OverlapTag = "overlap";

	/// <summary>
	/// shape values for 3-D bar charts. box is the plain rectangular bar.
	/// </summary>
	public const string ConeValue = "cone";

	public const string ConeToMaxValue = "coneToMax";

	public const string PyramidValue = "pyramid";

	public const string PyramidToMaxValue = "pyramidToMax";

	public const string CylinderValue = "cylinder";

	public const string BoxValue = "box";

	public const string ShapeTag = "shape";

	public const string BubbleChartTag = "bubbleChart";

	public const string Bubble3DTag = "bubble3D";

	/// <summary>
	/// Bubble size scale given as a percentage. 100 keeps bubbles at their natural size, and the
	/// schema allows 0 to 300.
	/// </summary>
	public const int BubbleScaleDefault = 100;

	public const string BubbleScaleTag = "bubbleScale";

	public const string ShowNegativeBubblesTag = "showNegBubbles";

	public const string AreaValue = "area";

	public const string WidthTag = "w";

	/// <summary>
	/// sizeRepresents takes area or w. Compare a bubble for value 4 with one for value 1: under
	/// area its diameter is twice as large, under w four times as large.
	/// </summary>
	public const string SizeRepresentsTag = "sizeRepresents";

	public const string SurfaceChartTag = "surfaceChart";

	public const string Surface3DChartTag = "surface3DChart";

	/// <summary>
	/// Value for wireframe surfaces. bandFmts lists the per-band formats of a surface chart.
	/// </summary>
	public const string WireframeValue = "wireframe";

	public const string BandFormatsTag = "bandFmts";

	public const string RadarChartTag = "radarChart";

	public const string RadarStyleTag = "radarStyle";

	public const string ScatterChartTag = "scatterChart";

	public const string ScatterStyleTag = "scatterStyle";

	public const string PieChartTag = "pieChart";

	public const string Pie3DChartTag = "pie3DChart";

	public const string FirstSliceAngleTag = "firstSliceAng";

	public const string DoughnutChartTag = "doughnutChart";

	public const string HoleSizeTag = "holeSize";

	/// <summary>
	/// Used by pie-of-pie and bar-of-pie charts. ofPieType takes pie or bar, and splitType together
	/// with splitPos chooses which points move to the secondary plot.
	/// </summary>
	public const string OfPieChartTag = "ofPieChart";

	public const string PieValue = "pie";

	/// <summary>
	/// Same text as BarValue.
	/// </summary>
	public const string BarValueAlt = "bar";

	public const string OfPieTypeTag = "ofPieType";

	public const string SplitPositionTag = "splitPos";

	public const string SecondPieSizeTag = "secondPieSize";

	public const string SplitTypeTag = "splitType";

	public const string StockChartTag = "stockChart";

	/// <summary>
	/// Data label elements. Each show* flag is a boolean child under dLbls or dLbl.
	/// </summary>
	public const string DataLabelsTag = "dLbls";

	public const string DataLabelPositionTag = "dLblPos";

	public const string ShowValueTag = "showVal";

	public const string ShowCategoryNameTag = "showCatName";

	public const string ShowPercentTag = "showPercent";

	public const string ShowBubbleSizeTag = "showBubbleSize";

	public const string ShowSeriesNameTag = "showSerName";

	public const string ShowLegendKeyTag = "showLegendKey";

	public const string ShowLeaderLinesTag = "showLeaderLines";

	/// <summary>
	/// Names for labels whose text comes from a cell range. The range formula sits under
	/// datalabelsRange and its cached text under dlblRangeCache. The lower-case l in
	/// datalabelsRange is part of the element name and must match exactly.
	/// </summary>
	internal const string ShowDataLabelsRangeTag = "showDataLabelsRange";

	internal const string DataLabelsRangeTag = "datalabelsRange";

	internal const string DataLabelsRangeCacheTag = "dlblRangeCache";

	/// <summary>
	/// Bracketed field tokens used in label text. The brackets, spaces and upper case are all part
	/// of each value.
	/// </summary>
	internal const string CellRangePlaceholder = "[CELLRANGE]";

	internal const string SeriesNamePlaceholder = "[SERIES NAME]";

	internal const string ValuePlaceholder = "[VALUE]";

	internal const string CategoryNamePlaceholder = "[CATEGORY NAME]";

	internal const string PercentagePlaceholder = "[PERCENTAGE]";

	internal const string XValuePlaceholder = "[X VALUE]";

	internal const string YValuePlaceholder = "[Y VALUE]";

	public const string SeparatorTag = "separator";

	public const string MarkerTag = "marker";

	public const string SymbolTag = "symbol";

	public const string SizeTag = "size";

	public const string FloorTag = "floor";

	public const string BackWallTag = "backWall";

	public const string SideWallTag = "sideWall";

	public const string TitleTag = "title";

	public const string TrendlineTag = "trendline";

	public const string NameTag = "name";

	public const string TrendlineTypeTag = "trendlineType";

	/// <summary>
	/// Same text as OrderTag. "order" serves both as a series' plotting order and as a polynomial
	/// trendline's degree.
	/// </summary>
	public const string TrendlineOrderTag = "order";

	public const string PeriodTag = "period";

	public const string ForwardTag = "forward";

	public const string BackwardTag = "backward";

	public const string InterceptTag = "intercept";

	public const string DisplayRSquaredTag = "dispRSqr";

	public const string DisplayEquationTag = "dispEq";

	/// <summary>
	/// Error bar element and its children. errDir takes x or y, and errBarType takes values such as
	/// plus or minus.
	/// </summary>
	public const string ErrorBarsTag = "errBars";

	public const string ErrorBarTypeTag = "errBarType";

	public const string ErrorValueTypeTag = "errValType";

	public const string NoEndCapTag = "noEndCap";

	public const string ValueTagAlt = "val";

	public const string PlusValue = "plus";

	public const string MinusValue = "minus";

	public const string XErrorAxisTag = "x";

	public const string YErrorAxisTag = "y";

	public const string ErrorDirectionTag = "errDir";

	/// <summary>
	/// Children of view3D: rotX, rotY, perspective, and the height and depth percentages. rAngAx
	/// switches right-angle axes on.
	/// </summary>
	public const string View3DTag = "view3D";

	public const string RotXTag = "rotX";

	public const string HPercentTag = "hPercent";

	public const string RotYTag = "rotY";

	public const string RightAngleAxesTag = "rAngAx";

	public const string PerspectiveTag = "perspective";

	public const string DepthPercentTag = "depthPercent";

	public const string LegendTag = "legend";

	public const string LegendPositionTag = "legendPos";

	public const string OverlayTag = "overlay";

	public const string LegendEntryTag = "legendEntry";

	public const string DeleteTag = "delete";

	public const string DisplayBlanksAsTag = "dispBlanksAs";

	public const string PlotVisibleOnlyTag = "plotVisOnly";

	public const string PageMarginsTag = "pageMargins";

	/// <summary>
	/// Attributes of pageMargins. They share their letters with the axPos values above but are
	/// separate constants.
	/// </summary>
	public const string LeftMarginTag = "l";

	public const string RightMarginTag = "r";

	public const string TopMarginTag = "t";

	public const string BottomMarginTag = "b";

	public const string HeaderTag = "header";

	public const string FooterTag = "footer";

	public const string UpDownBarsTag = "upDownBars";

	public const string UpBarsTag = "upBars";

	public const string DownBarsTag = "downBars";

	/// <summary>
	/// Same text as TextTag.
	/// </summary>
	public const string TextPropertiesTag = "tx";

	public const string RichTag = "rich";

	public const string ChartsheetTag = "chartsheet";

	public const string CTag = "c";

	/// <summary>
	/// Underline and strike values from DrawingML text run properties: sng and dbl for underline,
	/// and sngStrike, dblStrike and noStrike for strike.
	/// </summary>
	public const string SngValue = "sng";

	public const string DblValue = "dbl";

	public const string SngStrikeValue = "sngStrike";

	public const string DblStrikeValue = "dblStrike";

	public const string NoStrikeValue = "noStrike";

	/// <summary>
	/// crosses takes autoZero, max or min. crossesAt instead gives an explicit value at which the
	/// other axis crosses.
	/// </summary>
	public const string CrossesTag = "crosses";

	public const string CrossesAtTag = "crossesAt";

	public const string AutoZeroValue = "autoZero";

	public const string MaxValue = "max";

	/// <summary>
	/// Scatter and bubble series use xVal and yVal in place of cat and val. Bubble series add
	/// bubbleSize.
	/// </summary>
	public const string XValuesTag = "xVal";

	public const string YValuesTag = "yVal";

	public const string BubbleSizeTag = "bubbleSize";

	public const string ExplosionTag = "explosion";

	public const string SeriesLinesTag = "serLines";

	public const string SmoothTag = "smooth";

	public const string TrendlineLabelTag = "trendlineLbl";

	public const string TextTag = "tx";

	public const string VTag = "v";

	public const string HiLowLinesTag = "hiLowLines";

	public const string LayoutTag = "layout";

	/// <summary>
	/// Children of manualLayout. x, y, w and h are fractions of the chart area, and xMode or yMode
	/// decide whether x and y are read as an edge position or an offset factor.
	/// </summary>
	public const string ManualLayoutTag = "manualLayout";

	public const string LayoutTargetTag = "layoutTarget";

	public const string XModeTag = "xMode";

	public const string YModeTag = "yMode";

	public const string XTag = "x";

	public const string YTag = "y";

	public const string DXTag = "dX";

	public const string DYTag = "dY";

	public const string WModeTag = "wMode";

	public const string HModeTag = "hMode";

	public const string WTag = "w";

	public const string HTag = "h";

	public const string DataPointTag = "dPt";

	public const string DataLabelTag = "dLbl";

	/// <summary>
	/// Same text as LogBaseTag.
	/// </summary>
	public const string LogBaseAltTag = "logBase";

	/// <summary>
	/// Default logarithm base. The schema accepts bases from 2 to 1000.
	/// </summary>
	public const int LogBaseDefault = 10;

	/// <summary>
	/// dispUnits holds either a builtInUnit name or a custUnit divisor, and dispUnitsLbl holds its
	/// caption.
	/// </summary>
	public const string DisplayUnitsTag = "dispUnits";

	public const string BuiltInUnitTag = "builtInUnit";

	public const string CustomUnitTag = "custUnit";

	public const string DataTableTag = "dTable";

	public const string ShowHorizontalBorderTag = "showHorzBorder";

	public const string ShowVerticalBorderTag = "showVertBorder";

	public const string ShowOutlineTag = "showOutline";

	public const string ShowKeysTag = "showKeys";

	public const string DropLinesTag = "dropLines";

	public const string TxPrTag = "txPr";

	public const string AutoValue = "auto";

	public const string RoundedCornersTag = "roundedCorners";

	public const string StyleTag = "style";

	public const string UserShapesTag = "userShapes";

	public const string RelSizeAnchorTag = "relSizeAnchor";

	public const string RelXTag = "x";

	public const string RelYTag = "y";

	public const double ThousandDefault = 1000.0;

	/// <summary>
	/// Literal series data. numLit and strLit carry their values inline, with ptCount giving the
	/// number of pt entries.
	/// </summary>
	public const string NumLitTag = "numLit";

	public const string StrLitTag = "strLit";

	public const string PtCountTag = "ptCount";

	public const string PtTag = "pt";

	public const string InvertIfNegativeTag = "invertIfNegative";

	public const string VTagAlt2 = "v";

	public const string PivotSourceTag = "pivotSource";

	public const string PivotFormatsTag = "pivotFmts";

	public const string DispUnitsLabelTag = "dispUnitsLbl";

	public const string ZoomToFitTag = "zoomToFit";

	public const string LabelAlignTag = "lblAlgn";

	public const string PrintSettingsTag = "printSettings";

	public const int SpreadsheetUnitScaleA = 1000;

	public const int SpreadsheetUnitScaleB = 1000;

	/// <summary>
	/// One point is 12700 EMU, which is 914400 EMU per inch divided by 72 points. A 2 pt line is
	/// therefore 25400 EMU.
	/// </summary>
	public const int EmuPerPoint = 12700;

	/// <summary>
	/// DrawingML angles are stored in 60000ths of a degree, so 90 degrees is stored as 5400000.
	/// </summary>
	public const int AngleUnit60000 = 60000;

	/// <summary>
	/// Same value as EmuPerPoint.
	/// </summary>
	public const int EmuPerPointAlt = 12700;

	public const int EmuPerPointAltB = 12700;

	/// <summary>
	/// Pivot chart options. Each dropZone* flag and showExpandCollapseFieldButtons switches one
	/// group of pivot chart field buttons.
	/// </summary>
	public const string PivotOptionsTag = "pivotOptions";

	public const string PivotOptions16Tag = "pivotOptions16";

	public const string DropZoneFilterTag = "dropZoneFilter";

	public const string DropZoneCategoriesTag = "dropZoneCategories";

	public const string ShowExpandCollapseButtonsTag = "showExpandCollapseFieldButtons";

	public const string DropZoneDataTag = "dropZoneData";

	public const string DropZoneSeriesTag = "dropZoneSeries";

	public const string DropZonesVisibleTag = "dropZonesVisible";

	public const string NameAttr = "name";

	public const string FmtIdAttr = "fmtId";

	/// <summary>
	/// Markup compatibility element. Unlike most tag names here, it is written in PascalCase, as is
	/// the text of StandardTag.
	/// </summary>
	public const string AlternateContentTag = "AlternateContent";

	public const string AutoTitleDeletedTag = "autoTitleDeleted";

	public const string StandardTag = "Standard";

	public const string FormulaRefTag = "formulaRef";

	public const string SqRefTag = "sqref";

	public const string FullRefTag = "fullRef";

	/// <summary>
	/// Prefix conventionally bound to ChartNamespace2012. The filtered series and filtered title
	/// elements below belong to that namespace.
	/// </summary>
	public const string C15Prefix = "c15";

	/// <summary>
	/// Same text as C14Prefix. ChartNamespace2007Alt below likewise matches Chart2007Namespace.
	/// </summary>
	public const string C14PrefixAlt = "c14";

	public const string ChartNamespace2012 = "http://schemas.microsoft.com/office/drawing/2012/chart";

	public const string ChartNamespace2007Alt = "http://schemas.microsoft.com/office/drawing/2007/8/2/chart";

	public const string ChartGuidGalteNix = "{02D57815-91ED-43cb-92C2-25804820EDAC}";

	public const string ChartGuidAltB = "{6F2FDCE9-48DA-4B69-8628-5D25D57E5C99}";

	/// <summary>
	/// Per-type containers for series that are filtered out of the plot but kept in the file, with
	/// one container for each chart family.
	/// </summary>
	public const string FilteredAreaSeriesTag = "filteredAreaSeries";

	public const string FilteredBarSeriesTag = "filteredBarSeries";

	public const string FilteredLineSeriesTag = "filteredLineSeries";

	public const string FilteredPieSeriesTag = "filteredPieSeries";

	public const string FilteredRadarSeriesTag = "filteredRadarSeries";

	public const string FilteredScatterSeriesTag = "filteredScatterSeries";

	public const string FilteredSurfaceSeriesTag = "filteredSurfaceSeries";

	public const string FilteredBubbleSeriesTag = "filteredBubbleSeries";

	public const string FilteredSeriesTitleTag = "filteredSeriesTitle";

	public const string FilteredCategoryTitleTag = "filteredCategoryTitle";

	public const string InvertSolidFillFormatTag = "invertSolidFillFmt";

	/// <summary>
	/// Generic containers: clrMapOvr overrides the theme color mapping, and extLst holds ext
	/// entries that carry versioned extension markup.
	/// </summary>
	internal const string ClrMapOverrideTag = "clrMapOvr";

	internal const string ExtLstTag = "extLst";

	internal const string ExtTag = "ext";

	internal const string LeaderLinesTag = "leaderLines";
}
