// The renderer's chart model (also named ChartModel by its users, see GlobalUsings.Chart.cs): it holds the chart's
// series, its axes and its layout settings. Written from its callers: each value is kept in a field, read by its
// getter and written by its setter under the names the callers use; a value that nothing sets keeps its default.
internal partial class ChartModel2
{
    private ChartBuilder series;
    private int _chartStyle;
    private ValueAxis _commonAxis;
    private bool _crossesBetweenCategories;
    private int _axisCrossing;
    private int _axisLineMode;
    private int _axisLineWidth;
    private ValueAxis _axisScale;
    private int _barShape;
    private int _barWidth;
    private System.Drawing.Rectangle _bounds;
    private ValueAxis _categoryAxis;
    private ValueAxis _categoryScale;
    private double _chartHeight;
    private Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart _chartType;
    private float _chartWidth;
    private bool _date1904;
    private float _depthPercent;
    private int _direction;
    private int _elevation;
    private float _fontScale;
    private float _fontSize;
    private float _gapDepth;
    private float _gapPercent;
    private int _gapWidth;
    private float _height;
    private float _labelWidth;
    private int _orientation;
    private int _pieDiameter;
    private int _pieRadius;
    private System.Drawing.RectangleF _plotBounds;
    private ValueAxis _primaryCategoryAxis;
    private int _primaryRadius;
    private ValueAxis _primaryScale;
    private ValueAxis _primaryValueAxis;
    private ValueAxis _primaryXAxis;
    private ValueAxis _primaryYAxis;
    private RenderContext _renderContext;
    private int _rotation;
    private int _rotationX;
    private double _rotationY;
    private ValueAxis _scale;
    private ValueAxis _secondaryCategoryAxis;
    private ValueAxis _secondaryCategoryScale;
    private int _secondaryRadius;
    private ValueAxis _secondaryScale;
    private ValueAxis _secondaryValueAxis;
    private ValueAxis _secondaryXAxis;
    private ValueAxis _secondaryYAxis;
    private ValueAxis _seriesAxis;
    private float _textScale;
    private float _unitHeight;
    private float _unitWidth;
    private ValueAxis _valueAxis;
    private int _viewMode;
    private float _width;
    private bool _axisBetweenCategories;
    private bool _barChart;
    private bool _barSeries;
    private bool _betweenCategories;
    private bool _categoryOffset;
    private bool _centeredCategories;
    private bool _columnSeries;
    private bool _dataTable;
    private bool _fixedPlotArea;
    private bool _legend;
    private bool _radarStyle;
    private bool _is3D;
    private bool _betweenTickMarks;
    private bool _betweenTicks;
    private bool _categoryCentered;
    private bool _crossBetween;
    private bool _innerLayoutTarget;
    private bool _laidOut;
    private bool _plotBetweenCategories;
    private double _plotHeight;
    private double _plotLeft;
    private double _plotTop;
    private double _plotWidth;
    private bool _plotsBetweenCategories;
    private ChartBuilder _seriesBuilder;
    private bool _useCommonAxis;
    private bool _usesCategoryLevels;
    private bool _usesRadarAxes;
    private bool _usesReferenceAxis;
    private RenderContext ___n0b918943df0962bc7a1824c0;
    private Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart ___n4a44dc15364204a80fe80e90;
    private int ___n4b227777d4dd1fc61c6f884f;
    private bool ___n4e07408562bedb8b60ce05c1;
    private double ___n535fa30d7e25dd8a49f15367;
    private bool ___n59e19706d51d39f66711c265;
    private double ___n5f9c4ab08cac7457e9111a30;
    private float ___n5feceb66ffc86f38d952786c;
    private bool ___n624b60c58c9d8bfb6ff1886c;
    private double ___n670671cd97404156226e5079;
    private ValueAxis ___n6b51d431df5d7f141cbececc;
    private int ___n785f3ec7eb32f30b90cd0fcf;
    private bool ___n7902699be42c8a8e46fbbb45;
    private bool ___n9f14025af0065b30e47e23eb;
    private double ___nb7a56873cd771f2c446d369b;
    private double ___nc2356069e9d1e79ca9243781;
    private float ___nc6f3ac57944a531490cd3990;
    private bool ___neb1e33e8a81b697b75855af6;
    private double ___nef2d127de37b942baad06145;
    private int ___nf5ca38f748a1d6eaf726b8a4;
    private bool _aggj;
    private ValueAxis _aggk;
    private double _aggl;
    private double _aggm;
    private int _aggn;
    private int _aggo;
    private int _aggp;
    private int _aggq;
    private bool _aggr;
    private ValueAxis _aggt;
    private float _aggw;
    private ValueAxis _aggz;
    private ValueAxis _agha;
    private ValueAxis _aghb;
    private ValueAxis _aghc;
    private ValueAxis _aghg;
    private ValueAxis _aghh;
    private ValueAxis _aghi;
    private System.Drawing.RectangleF _aghn;
    private int _aghp;
    private int _aghr;
    private int _aghs;
    private int _ajov;
    private bool _cwz;
    private ValueAxis _cxa;
    private double _cxb;
    private double _cxc;
    private bool _cxd;
    private ValueAxis _cxf;
    private ValueAxis _cxn;
    private ValueAxis _cxp;
    private float _tcl;
    private float _tcm;

    internal void AdjustPlotArea(ref object a0) { }
    internal int ChartStyle { get => _chartStyle; set => _chartStyle = value; }
    internal ValueAxis CommonAxis { get => _commonAxis; set => _commonAxis = value; }
    internal bool CrossesBetweenCategories() => _crossesBetweenCategories;
    internal object ExtendChart { get; set; }
    internal int GetAxisCrossing() => _axisCrossing;
    internal int GetAxisLineMode() => _axisLineMode;
    internal int GetAxisLineWidth() => _axisLineWidth;
    internal object GetAxisOptions() => default;
    internal ValueAxis GetAxisScale() => _axisScale;
    internal int GetBarShape() => _barShape;
    internal int GetBarWidth() => _barWidth;
    internal object GetBaseTimeUnit() => default;
    internal object GetBlockStyle() => default;
    internal object GetBottom() => default;
    internal System.Drawing.Rectangle GetBounds() => _bounds;
    internal ChartBuilder GetBuilder() => series ??= new ChartBuilder(this);
    internal ValueAxis GetCategoryAxis() => _categoryAxis;
    internal object GetCategoryData() => default;
    internal ValueAxis GetCategoryScale() => _categoryScale;
    internal object GetChartArea() => default;
    internal ChartBuilder GetChartBuilder() => series ??= new ChartBuilder(this);
    internal object GetChartData() => default;
    internal object GetChartFormat() => default;
    internal double GetChartHeight() => _chartHeight;
    internal object GetChartLayout() => default;
    internal object GetChartSize() => default;
    internal object GetChartTitle() => default;
    internal Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart GetChartType() => _chartType;
    internal float GetChartWidth() => _chartWidth;
    internal object GetColorScheme() => default;
    internal object GetCrossAxis() => default;
    internal object GetData() => default;
    internal object GetDataSource() => default;
    internal object GetDataTable() => default;
    internal bool GetDate1904() => _date1904;
    internal object GetDateBaseUnit() => default;
    internal object GetDateOptions() => default;
    internal object GetDateOrigin() => default;
    internal object GetDateSystem() => default;
    internal float GetDepthPercent() => _depthPercent;
    internal int GetDirection() => _direction;
    internal object GetDisplayOptions() => default;
    internal object GetDocument() => default;
    internal int GetElevation() => _elevation;
    internal float GetFontScale() => _fontScale;
    internal float GetFontSize() => _fontSize;
    internal object GetFormatSource() => default;
    internal object GetFrame3D() => default;
    internal float GetGapDepth() => _gapDepth;
    internal float GetGapPercent() => _gapPercent;
    internal int GetGapWidth() => _gapWidth;
    internal object GetGeometry() => default;
    internal object GetGraphics() => default;
    internal object GetGrouping() => default;
    internal float GetHeight() => _height;
    internal object GetLabelDistance() => default;
    internal float GetLabelWidth() => _labelWidth;
    internal object GetLayout() => default;
    internal object GetLayoutOptions() => default;
    internal object GetLegend() => default;
    internal object GetLegendKeyStyle() => default;
    internal object GetMultiLevelData() => default;
    internal int GetOrientation() => _orientation;
    internal int GetPieDiameter() => _pieDiameter;
    internal int GetPieRadius() => _pieRadius;
    internal object GetPlotArea() => default;
    internal System.Drawing.RectangleF GetPlotBounds() => _plotBounds;
    internal object GetPlotData() => default;
    internal object GetPlotGroups() => default;
    internal object GetPlotLayout() => default;
    internal object GetPlotVisibleOnly() => default;
    internal object GetPrimaryAxis() => default;
    internal ValueAxis GetPrimaryCategoryAxis() => _primaryCategoryAxis;
    internal int GetPrimaryRadius() => _primaryRadius;
    internal ValueAxis GetPrimaryScale() => _primaryScale;
    internal ValueAxis GetPrimaryValueAxis() => _primaryValueAxis;
    internal ValueAxis GetPrimaryXAxis() => _primaryXAxis;
    internal ValueAxis GetPrimaryYAxis() => _primaryYAxis;
    internal RenderContext GetRenderContext() => _renderContext;
    internal object GetRenderTarget() => default;
    internal object GetRight() => default;
    internal int GetRotation() => _rotation;
    internal int GetRotationX() => _rotationX;
    internal double GetRotationY() => _rotationY;
    internal ValueAxis GetScale() => _scale;
    internal object GetSecondaryAxis() => default;
    internal ValueAxis GetSecondaryCategoryAxis() => _secondaryCategoryAxis;
    internal ValueAxis GetSecondaryCategoryScale() => _secondaryCategoryScale;
    internal int GetSecondaryRadius() => _secondaryRadius;
    internal ValueAxis GetSecondaryScale() => _secondaryScale;
    internal ValueAxis GetSecondaryValueAxis() => _secondaryValueAxis;
    internal ValueAxis GetSecondaryXAxis() => _secondaryXAxis;
    internal ValueAxis GetSecondaryYAxis() => _secondaryYAxis;
    internal ChartBuilder GetSeries() => series ??= new ChartBuilder(this);
    internal ValueAxis GetSeriesAxis() => _seriesAxis;
    internal ChartBuilder GetSeriesBuilder() => series ??= new ChartBuilder(this);
    internal ChartBuilder GetSeriesCollection() => series ??= new ChartBuilder(this);
    internal object GetSeriesData() => default;
    internal ChartBuilder GetSeriesList() => series ??= new ChartBuilder(this);
    internal ChartBuilder GetSeriesSet() => series ??= new ChartBuilder(this);
    internal object GetSettings() => default;
    internal object GetShape() => default;
    internal object GetSize() => default;
    internal object GetStyle() => default;
    internal object GetStyleIndex() => default;
    internal ChartBuilder GetTextFormat() => series ??= new ChartBuilder(this);
    internal ChartBuilder GetTextProperties() => series ??= new ChartBuilder(this);
    internal float GetTextScale() => _textScale;
    internal ChartBuilder GetTextSource() => series ??= new ChartBuilder(this);
    internal object GetTheme() => default;
    internal object GetTitle() => default;
    internal float GetUnitHeight() => _unitHeight;
    internal float GetUnitWidth() => _unitWidth;
    internal object GetUse1904() => default;
    internal ValueAxis GetValueAxis() => _valueAxis;
    internal object GetView3D() => default;
    internal int GetViewMode() => _viewMode;
    internal float GetWidth() => _width;
    internal bool HasAxisBetweenCategories() => _axisBetweenCategories;
    internal bool HasBarChart() => _barChart;
    internal bool HasBarSeries() => _barSeries;
    internal bool HasBetweenCategories() => _betweenCategories;
    internal object HasCategoryLevels() => default;
    internal bool HasCategoryOffset() => _categoryOffset;
    internal bool HasCenteredCategories() => _centeredCategories;
    internal bool HasColumnSeries() => _columnSeries;
    internal bool HasDataTable() => _dataTable;
    internal bool HasFixedPlotArea() => _fixedPlotArea;
    internal bool HasLegend() => _legend;
    internal bool HasRadarStyle() => _radarStyle;
    internal object Height { get; set; }
    internal object Is1904DateSystem() => default;
    internal bool Is3D() => _is3D;
    internal bool IsAxisBetweenCategories() => _axisBetweenCategories;
    internal bool IsBarChart() => _barChart;
    internal bool IsBetweenCategories() => _betweenCategories;
    internal bool IsBetweenTickMarks() => _betweenTickMarks;
    internal bool IsBetweenTicks() => _betweenTicks;
    internal bool IsCategoryCentered() => _categoryCentered;
    internal object IsCategoryDateAxis() => default;
    internal bool IsCategoryOffset() => _categoryOffset;
    internal bool IsCrossBetween() => _crossBetween;
    internal bool IsDate1904() => _date1904;
    internal object IsDateAxis() => default;
    internal object IsDateCategory() => default;
    internal bool IsInnerLayoutTarget() => _innerLayoutTarget;
    internal bool IsLaidOut { get => _laidOut; set => _laidOut = value; }
    internal bool IsPlotBetweenCategories() => _plotBetweenCategories;
    internal bool IsRadarStyle() => _radarStyle;
    internal object Left { get; set; }
    internal double PlotHeight { get => _plotHeight; set => _plotHeight = value; }
    internal double PlotLeft { get => _plotLeft; set => _plotLeft = value; }
    internal double PlotTop { get => _plotTop; set => _plotTop = value; }
    internal double PlotWidth { get => _plotWidth; set => _plotWidth = value; }
    internal bool PlotsBetweenCategories() => _plotsBetweenCategories;
    internal void Prepare() { }
    internal ValueAxis PrimaryCategoryAxis() => _primaryCategoryAxis;
    internal ValueAxis PrimaryValueAxis() => _primaryValueAxis;
    internal object ReferenceAxis { get; set; }
    internal ValueAxis SecondaryCategoryAxis() => _secondaryCategoryAxis;
    internal ValueAxis SecondaryValueAxis() => _secondaryValueAxis;
    internal ChartBuilder Series() => series ??= new ChartBuilder(this);
    internal ChartBuilder SeriesBuilder { get => _seriesBuilder; set => _seriesBuilder = value; }
    internal void SetAxesVisible(bool a0) { }
    internal void SetElevation(int a0) => _elevation = a0;
    internal void SetGapDepth(int a0) => _gapDepth = (float)a0;
    internal void SetGapWidth(int a0) => _gapWidth = a0;
    internal void SetPieDiameter(int a0) => _pieDiameter = a0;
    internal void SetPlotBounds(System.Drawing.RectangleF a0) => _plotBounds = a0;
    internal void SetRotation(int a0) => _rotation = a0;
    internal void SetSecondPlotDiameter(int a0) { }
    internal void SetShowAxes(bool a0) { }
    internal object Top { get; set; }
    internal void Update() { }
    internal bool UseCommonAxis { get => _useCommonAxis; set => _useCommonAxis = value; }
    internal object UseDate1904() => default;
    internal object Uses1904Dates() => default;
    internal bool UsesCategoryLevels() => _usesCategoryLevels;
    internal object UsesDateAxis() => default;
    internal object UsesDateCategories() => default;
    internal bool UsesRadarAxes() => _usesRadarAxes;
    internal bool UsesReferenceAxis { get => _usesReferenceAxis; set => _usesReferenceAxis = value; }
    internal object Width { get; set; }
    internal RenderContext __n0b918943df0962bc7a1824c0() => ___n0b918943df0962bc7a1824c0;
    internal object __n19581e27de7ced00ff1ce50b() => default;
    internal object __n31489056e0916d59fe3add79() => default;
    internal Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart __n4a44dc15364204a80fe80e90() => ___n4a44dc15364204a80fe80e90;
    internal Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart __n4a44dc15364204a80fe80e90(int a0) => default;
    internal int __n4b227777d4dd1fc61c6f884f() => ___n4b227777d4dd1fc61c6f884f;
    internal bool __n4e07408562bedb8b60ce05c1() => ___n4e07408562bedb8b60ce05c1;
    internal double __n535fa30d7e25dd8a49f15367() => ___n535fa30d7e25dd8a49f15367;
    internal bool __n59e19706d51d39f66711c265() => ___n59e19706d51d39f66711c265;
    internal double __n5f9c4ab08cac7457e9111a30() => ___n5f9c4ab08cac7457e9111a30;
    internal float __n5feceb66ffc86f38d952786c() => ___n5feceb66ffc86f38d952786c;
    internal bool __n624b60c58c9d8bfb6ff1886c() => ___n624b60c58c9d8bfb6ff1886c;
    internal double __n670671cd97404156226e5079() => ___n670671cd97404156226e5079;
    internal ValueAxis __n6b51d431df5d7f141cbececc() => ___n6b51d431df5d7f141cbececc;
    internal object __n6b86b273ff34fce19d6b804e() => default;
    internal object __n6f4b6612125fb3a0daecd279() => default;
    internal int __n785f3ec7eb32f30b90cd0fcf() => ___n785f3ec7eb32f30b90cd0fcf;
    internal bool __n7902699be42c8a8e46fbbb45() => ___n7902699be42c8a8e46fbbb45;
    internal object __n7a61b53701befdae0eeeffae() => default;
    internal bool __n9f14025af0065b30e47e23eb() => ___n9f14025af0065b30e47e23eb;
    internal object __na21855da08cb102d1d217c53() => default;
    internal object __nb17ef6d19c7a5b1ee83b907c() => default;
    internal double __nb7a56873cd771f2c446d369b() => ___nb7a56873cd771f2c446d369b;
    internal double __nc2356069e9d1e79ca9243781() => ___nc2356069e9d1e79ca9243781;
    internal float __nc6f3ac57944a531490cd3990() => ___nc6f3ac57944a531490cd3990;
    internal object __nd4735e3a265e16eee03f5971() => default;
    internal object __nda4ea2a5506f2693eae190d9() => default;
    internal object __ne629fa6598d732768f7c726b() => default;
    internal object __ne7f6c011776e8db7cd330b54() => default;
    internal bool __neb1e33e8a81b697b75855af6() => ___neb1e33e8a81b697b75855af6;
    internal double __nef2d127de37b942baad06145() => ___nef2d127de37b942baad06145;
    internal int __nf5ca38f748a1d6eaf726b8a4() => ___nf5ca38f748a1d6eaf726b8a4;
    internal bool aggj { get => _aggj; set => _aggj = value; }
    internal ValueAxis aggk { get => _aggk; set => _aggk = value; }
    internal double aggl { get => _aggl; set => _aggl = value; }
    internal double aggm { get => _aggm; set => _aggm = value; }
    internal int aggn { get => _aggn; set => _aggn = value; }
    internal int aggo { get => _aggo; set => _aggo = value; }
    internal int aggp { get => _aggp; set => _aggp = value; }
    internal int aggq { get => _aggq; set => _aggq = value; }
    internal bool aggr { get => _aggr; set => _aggr = value; }
    internal void aggs(System.Drawing.RectangleF a0) { }
    internal void aggs(int a0, int a1, int a2, int a3) { }
    internal ValueAxis aggt() => _aggt;
    internal object aggu() => default;
    internal object aggv() => default;
    internal float aggw { get => _aggw; set => _aggw = value; }
    internal ChartBuilder aggy() => series ??= new ChartBuilder(this);
    internal ValueAxis aggz() => _aggz;
    internal ValueAxis agha() => _agha;
    internal ValueAxis aghb() => _aghb;
    internal ValueAxis aghb(int a0) => default;
    internal ValueAxis aghc() => _aghc;
    internal object aghd() => default;
    internal ChartBuilder aghe() => series ??= new ChartBuilder(this);
    internal object aghf() => default;
    internal ValueAxis aghg() => _aghg;
    internal ValueAxis aghh() => _aghh;
    internal ValueAxis aghi() => _aghi;
    internal object aghk() => default;
    internal object aghl() => default;
    internal object aghm() => default;
    internal System.Drawing.RectangleF aghn() => _aghn;
    internal int aghp() => _aghp;
    internal void aghq(int a0) { }
    internal int aghr() => _aghr;
    internal int aghs() => _aghs;
    internal int ajov() => _ajov;
    internal bool cwz { get => _cwz; set => _cwz = value; }
    internal ValueAxis cxa { get => _cxa; set => _cxa = value; }
    internal double cxb { get => _cxb; set => _cxb = value; }
    internal double cxc { get => _cxc; set => _cxc = value; }
    internal bool cxd { get => _cxd; set => _cxd = value; }
    internal void cxe(System.Drawing.RectangleF a0) { }
    internal ValueAxis cxf() => _cxf;
    internal object cxg() => default;
    internal object cxi() => default;
    internal object cxj() => default;
    internal object cxk() => default;
    internal object cxl() => default;
    internal object cxm() => default;
    internal ValueAxis cxn() => _cxn;
    internal object cxo() => default;
    internal ValueAxis cxp() => _cxp;
    internal object cxq() => default;
    internal object cxr() => default;
    internal float tcl() => _tcl;
    internal float tcm() => _tcm;
}
