// An axis of the renderer's chart model (also named AxisScale, AxisScale2 and AxisRange by its users, see
// GlobalUsings.Chart.cs): it holds its range (minimum, maximum, units), its scale and its label and line settings.
// Written from its callers: each value is kept in a field, read by its getter and written by its setter under the
// names the callers use; a value that nothing sets keeps its default.
internal partial class ValueAxis
{
    // The line formats handed out (LabelFormat.cs), made on first use.
    private LabelFormat _lf_GetLineFormat;
    private LabelFormat _lf_pcz;
    private LabelFormat _lf_txd;
    private LabelFormat _lf_GetLineStyle;
    private LabelFormat _lf_pda;
    private LabelFormat _lf_GetAxisLine;
    private System.Collections.ArrayList _categories = new System.Collections.ArrayList();
    private bool _centersLabels;
    private bool _crossesAtMax;
    private bool _crossesAtMaximum;
    private bool _crossesBetween;
    private int _endOverhang;
    private float _firstLabelOverhang;
    private bool _forcesBetweenTicks;
    private bool _autoBaseUnit;
    private ValueKind _autoCrossType;
    private bool _autoMaximum;
    private bool _autoMinimum;
    private int _axisGroup;
    private AxisKind _axisKind;
    private AxisKind _positionKind;
    private int _axisType;
    private PairedIndex _baseTimeUnit;
    private PairedIndex _baseUnit;
    private double _baseValue;
    private PairedIndex _categoryIndex;
    private SeriesRange _categoryRange;
    private int _categoryType;
    private ChartModel2 _chart;
    private ChartModel2 _chartData;
    private ChartKind _chartKind;
    private ChartModel2 _chartModel;
    private Weekday _chartType;
    private double _computedMajorUnit;
    private double _computedMax;
    private double _computedMin;
    private double _computedMinorUnit;
    private ValueKind _crossKind;
    private ValueKind _crossType;
    private double _crossValue;
    private LabelPosition _crosses;
    private double _crossesAt;
    private ChartModel2 _data;
    private PairedIndex _dateIndex;
    private SeriesRange _dateRange;
    private SeriesRange _dateUnit;
    private ValueKind _defaultCrossKind;
    private LabelPosition _defaultCrosses;
    private AxisDirection _direction;
    private int _firstIndex;
    private double _fixedMaximum;
    private double _fixedMinimum;
    private float _height;
    private PairedIndex _indexMap;
    private System.Collections.ArrayList _items = new System.Collections.ArrayList();
    private ChartKind _kind;
    private LineJoin _labelAlignment;
    private ValueAxis _labelBox;
    private int _labelInterval;
    private ChartKind _labelKind;
    private int _labelSkip;
    private int _labelSource;
    private int _lastIndex;
    private LabelFormat _linePen;
    private LabelFormat _lineStroke;
    private int _majorInterval;
    private LayoutMode _majorTickMark;
    private LayoutMode _majorTickMode;
    private PairedIndex _majorTimeUnit;
    private double _majorUnit;
    private SeriesRange _majorUnitScale;
    private double _max;
    private double _maxValue;
    private double _maximum;
    private double _maximumBound;
    private double _maximumValue;
    private double _min;
    private double _minValue;
    private double _minimum;
    private double _minimumBound;
    private int _minorInterval;
    private LayoutMode _minorTickMark;
    private LayoutMode _minorTickMode;
    private PairedIndex _minorTimeUnit;
    private double _minorUnit;
    private SeriesRange _minorUnitScale;
    private ChartModel2 _model;
    private int _orientation;
    private float _origin;
    private ChartModel2 _owner;
    private PairedIndex _pairedIndex;
    private ChartModel2 _parent;
    private Weekday _placement;
    private int _primaryLevel;
    private SeriesRange _range;
    private bool _roundValues;
    private ValueAxis _scale;
    private double _scaleMaximum;
    private double _scaleMinimum;
    private int _secondaryLevel;
    private SeriesRange _seriesRange;
    private int _sourceType;
    private double _stepFactor;
    private TextFormat _textFormat;
    private ValueAxis _textProperties;
    private double _tickInterval;
    private ChartKind _tickLabelKind;
    private int _tickLabelSkip;
    private PairedIndex _tickMark;
    private double _tickMarkInterval;
    private LayoutMode _tickMarkMode;
    private float _tickMarkSkip;
    private float _tickSpacing;
    private int _tickUnit;
    private double _unitScale;
    private float _unitStep;
    private double _value;
    private int _valueKind;
    private int _viewMode;
    private Weekday _weekday;
    private bool _crossBetween;
    private bool _offsetCategories;
    private bool _title;
    private bool _ignoresItemLabels;
    private bool _includesZero;
    private bool _autoMajor;
    private bool _autoMajorUnit;
    private bool _autoMax;
    private bool _autoMin;
    private bool _autoMinor;
    private bool _autoMinorUnit;
    private bool _autoScale;
    private bool _autoScaled;
    private bool _between;
    private bool _betweenCategories;
    private bool _betweenTickMarks;
    private bool _betweenTicks;
    private bool _centered;
    private bool _deleted;
    private bool _empty;
    private bool _hidden;
    private bool _intervalAuto;
    private bool _inverted;
    private bool _labelIntervalAuto;
    private bool _logScale;
    private bool _logarithmic;
    private bool _majorUnitAuto;
    private bool _maxAuto;
    private bool _maximumAuto;
    private bool _minAuto;
    private bool _minimumAuto;
    private bool _minorUnitAuto;
    private bool _mirrored;
    private bool _opposite;
    private bool _primary;
    private bool _reverseOrder;
    private bool _reversed;
    private bool _reversedOrder;
    private bool _shown;
    private bool _timeScale;
    private bool _valueAxis;
    private bool _visible;
    private float _labelAreaHeight;
    private float _labelAreaWidth;
    private float _labelBandHeight;
    private float _labelHeight;
    private System.Collections.ArrayList _labelIndices = new System.Collections.ArrayList();
    private float _labelOffset;
    private int _labelOverhangEnd;
    private float _labelOverhangStart;
    private int _labelPosition;
    private int _labelSide;
    private System.Collections.ArrayList _labelValues = new System.Collections.ArrayList();
    private float _labelWidth;
    private System.Collections.ArrayList _labels = new System.Collections.ArrayList();
    private int _lastLabelOverhang;
    private int _layoutHeight;
    private int _layoutWidth;
    private float _levelGap;
    private float _levelSpacing;
    private LabelFormat _majorGridLines;
    private int _maxLabelHeight;
    private int _maxLabelWidth;
    private int _measuredHeight;
    private int _measuredWidth;
    private LabelFormat _minorGridLines;
    private int _multiLevelMode;
    private int _position;
    private float _startOverhang;
    private int _tickLabelPosition;
    private System.Collections.ArrayList _tickLabels = new System.Collections.ArrayList();
    private System.Collections.ArrayList _tickPositions = new System.Collections.ArrayList();
    private System.Collections.ArrayList _tickValues = new System.Collections.ArrayList();
    private System.Collections.ArrayList _ticks = new System.Collections.ArrayList();
    private int _totalLabelHeight;
    private int _totalLabelWidth;
    private float _unitHeight;
    private float _unitWidth;
    private System.Collections.ArrayList _values = new System.Collections.ArrayList();
    private float _verticalLabelHeight;
    private float _verticalLabelWidth;
    private double ___n19581e27de7ced00ff1ce50b;
    private bool ___n2c624232cdd221771294dfbb;
    private bool ___n35135aaa6cc23891b40cb3f3;
    private LayoutMode ___n3fdba35f04dc8c462986c992;
    private PairedIndex ___n4523540f1504cd17100c4835;
    private double ___n4a44dc15364204a80fe80e90;
    private LabelPosition ___n4e07408562bedb8b60ce05c1;
    private int ___n4ec9599fc203d176a301536c;
    private bool ___n4fc82b26aecb47d2868c4efb;
    private float ___n535fa30d7e25dd8a49f15367;
    private bool ___n59e19706d51d39f66711c265;
    private bool ___n5feceb66ffc86f38d952786c;
    private bool ___n624b60c58c9d8bfb6ff1886c;
    private bool ___n670671cd97404156226e5079;
    private ChartKind ___n6f4b6612125fb3a0daecd279;
    private int ___n785f3ec7eb32f30b90cd0fcf;
    private int ___n8527a891e224136950ff32ca;
    private PairedIndex ___n9400f1b21cb527d7fa3d3eab;
    private int ___nb17ef6d19c7a5b1ee83b907c;
    private float ___nb7a56873cd771f2c446d369b;
    private bool ___nc2356069e9d1e79ca9243781;
    private bool ___nc6f3ac57944a531490cd3990;
    private double ___nd4735e3a265e16eee03f5971;
    private PairedIndex ___ne629fa6598d732768f7c726b;
    private int ___nf5ca38f748a1d6eaf726b8a4;
    private ChartBuilder _agef;
    private ChartBuilder _ageg;
    private float _ahwv;
    private float _ahww;
    private float _ahwx;
    private float _ahwy;
    private float _ahwz;
    private int _ahxa;
    private System.Collections.ArrayList _ahxb = new System.Collections.ArrayList();
    private float _ahxc;
    private float _ahxd;
    private float _ahxe;
    private float _ahxf;
    private int _ahxg;
    private System.Collections.ArrayList _ahxh = new System.Collections.ArrayList();
    private int _ahxi;
    private LineJoin _ahxk;
    private object _ahxl;
    private ChartModel2 _ahxq;
    private Weekday _ahxr;
    private ChartModel2 _ahxw;
    private AxisKind _ahxx;
    private double _ahye;
    private double _ahyf;
    private double _ahyg;
    private System.Drawing.Rectangle _athi;
    private System.Drawing.Rectangle _athj;
    private int _atia;
    private int _atib;
    private int _atic;
    private int _atid;
    private bool _atii;
    private System.Drawing.Size _bavi;
    private float _pcc;
    private float _pcd;
    private float _pce;
    private float _pcf;
    private float _pcg;
    private float _pch;
    private System.Collections.ArrayList _pci = new System.Collections.ArrayList();
    private int _pcj;
    private bool _pck;
    private System.Collections.ArrayList _pcl = new System.Collections.ArrayList();
    private int _pcm;
    private bool _pco;
    private ChartBuilder _pcs;
    private bool _pct;
    private ChartModel2 _pcx;
    private int _pcy;
    private AxisKind _pdb;
    private double _pdg;
    private double _pdh;
    private double _pdi;
    private double _pdj;
    private double _pdk;
    private float _twg;
    private float _twh;
    private float _twi;
    private float _twj;
    private float _twk;
    private int _twl;
    private System.Collections.ArrayList _twm = new System.Collections.ArrayList();
    private int _twn;
    private bool _twp;
    private ChartModel2 _txb;
    private int _txc;
    private double _txg;
    private double _txh;
    private double _txi;

    internal CropMode BaseTimeUnit() => default;
    internal SeriesRange BaseUnit() => default;
    internal System.Collections.ArrayList Categories { get => _categories; set => _categories = value; }
    internal bool CentersLabels() => _centersLabels;
    internal object Chart() => default;
    internal object ClearMaximum() => default;
    internal object ClearMinimum() => default;
    internal double ConvertValue(double a0) => default;
    internal bool CrossesAtMax { get => _crossesAtMax; set => _crossesAtMax = value; }
    internal bool CrossesAtMaximum { get => _crossesAtMaximum; set => _crossesAtMaximum = value; }
    internal bool CrossesBetween() => _crossesBetween;
    internal object DateOrigin() => default;
    internal int EndOverhang { get => _endOverhang; set => _endOverhang = value; }
    internal object ExtendRange(double a0) => default;
    internal float FirstLabelOverhang { get => _firstLabelOverhang; set => _firstLabelOverhang = value; }
    internal bool ForcesBetweenTicks() => _forcesBetweenTicks;
    internal double FromLogScale(double a0) => MathUtil.Pow10(a0);
    internal double FromScale(double a0) => default;
    internal bool GetAutoBaseUnit() => _autoBaseUnit;
    internal ValueKind GetAutoCrossType() => _autoCrossType;
    internal bool GetAutoMaximum() => _autoMaximum;
    internal bool GetAutoMinimum() => _autoMinimum;
    internal object GetAxis() => default;
    internal int GetAxisGroup() => _axisGroup;
    internal AxisKind GetAxisKind() => _axisKind;
    internal LabelFormat GetAxisLine() => _lf_GetAxisLine ??= new LabelFormat();
    internal object GetAxisPosition() => default;
    internal int GetAxisType() => _axisType;
    internal PairedIndex GetBaseTimeUnit() => _baseTimeUnit;
    internal PairedIndex GetBaseUnit() => _baseUnit;
    internal double GetBaseValue() => _baseValue;
    internal object GetCalendar() => default;
    internal object GetCanvas() => default;
    internal PairedIndex GetCategoryIndex() => _categoryIndex;
    internal SeriesRange GetCategoryRange() => _categoryRange;
    internal int GetCategoryType() => _categoryType;
    internal ChartModel2 GetChart() => _chart;
    internal object GetChartArea() => default;
    internal ChartModel2 GetChartData() => _chartData;
    internal object GetChartGroup() => default;
    internal ChartKind GetChartKind() => _chartKind;
    internal ChartModel2 GetChartModel() => _chartModel;
    internal Weekday GetChartType() => _chartType;
    internal double GetComputedMajorUnit() => _computedMajorUnit;
    internal double GetComputedMax() => _computedMax;
    internal double GetComputedMin() => _computedMin;
    internal double GetComputedMinorUnit() => _computedMinorUnit;
    internal ValueKind GetCrossKind() => _crossKind;
    internal object GetCrossMode() => default;
    internal object GetCrossPosition() => default;
    internal ValueKind GetCrossType() => _crossType;
    internal double GetCrossValue() => _crossValue;
    internal LabelPosition GetCrosses() => _crosses;
    internal double GetCrossesAt() => _crossesAt;
    internal ChartModel2 GetData() => _data;
    internal ChartModel2 GetDataSource() => _dataSource;
    private ChartModel2 _dataSource;
    internal PairedIndex GetDateIndex() => _dateIndex;
    internal SeriesRange GetDateRange() => _dateRange;
    internal SeriesRange GetDateUnit() => _dateUnit;
    internal ValueKind GetDefaultCrossKind() => _defaultCrossKind;
    internal LabelPosition GetDefaultCrosses() => _defaultCrosses;
    internal AxisDirection GetDirection() => _direction;
    internal object GetDisplayUnit() => default;
    internal object GetDisplayUnitLabel() => default;
    internal object GetDisplayUnits() => default;
    internal int GetFirstIndex() => _firstIndex;
    internal double GetFixedMaximum() => _fixedMaximum;
    internal double GetFixedMinimum() => _fixedMinimum;
    internal object GetFont() => default;
    internal float GetHeight() => _height;
    internal PairedIndex GetIndexMap() => _indexMap;
    internal System.Collections.ArrayList GetItems() => _items;
    internal ChartKind GetKind() => _kind;
    internal LineJoin GetLabelAlignment() => _labelAlignment;
    internal object GetLabelAnchor() => default;
    internal ValueAxis GetLabelBox() => _labelBox;
    internal object GetLabelContainer() => default;
    internal object GetLabelFormat() => default;
    internal int GetLabelInterval() => _labelInterval;
    internal ChartKind GetLabelKind() => _labelKind;
    internal object GetLabelOrientation() => default;
    internal LabelPosition GetLabelPosition() => default;
    internal object GetLabelShape() => default;
    internal int GetLabelSkip() => _labelSkip;
    internal int GetLabelSource() => _labelSource;
    internal TextStyle2 GetLabelStyle() => _textStyle ??= new TextStyle2();
    internal int GetLastIndex() => _lastIndex;
    internal LabelFormat GetLineFormat() => _lf_GetLineFormat ??= new LabelFormat();
    internal object GetLinePath() => default;
    internal LabelFormat GetLinePen() => _linePen ??= new LabelFormat();
    internal LabelFormat GetLineStroke() => _lineStroke ??= new LabelFormat();
    internal LabelFormat GetLineStyle() => _lf_GetLineStyle ??= new LabelFormat();
    internal object GetMajorGridLines() => default;
    internal object GetMajorGridlines() => default;
    internal int GetMajorInterval() => _majorInterval;
    internal LayoutMode GetMajorTickMark() => _majorTickMark;
    internal LayoutMode GetMajorTickMode() => _majorTickMode;
    internal PairedIndex GetMajorTimeUnit() => _majorTimeUnit;
    internal double GetMajorUnit() => _majorUnit;
    internal SeriesRange GetMajorUnitScale() => _majorUnitScale;
    internal object GetMajorUnitType() => default;
    internal double GetMax() => _max;
    internal double GetMaxValue() => _maxValue;
    internal double GetMaximum() => _maximum;
    internal double GetMaximumBound() => _maximumBound;
    internal object GetMaximumCrossMode() => default;
    internal double GetMaximumValue() => _maximumValue;
    internal double GetMin() => _min;
    internal double GetMinValue() => _minValue;
    internal double GetMinimum() => _minimum;
    internal double GetMinimumBound() => _minimumBound;
    internal object GetMinorGridLines() => default;
    internal object GetMinorGridlines() => default;
    internal int GetMinorInterval() => _minorInterval;
    internal LayoutMode GetMinorTickMark() => _minorTickMark;
    internal LayoutMode GetMinorTickMode() => _minorTickMode;
    internal PairedIndex GetMinorTimeUnit() => _minorTimeUnit;
    internal double GetMinorUnit() => _minorUnit;
    internal SeriesRange GetMinorUnitScale() => _minorUnitScale;
    internal object GetMinorUnitType() => default;
    internal ChartModel2 GetModel() => _model;
    internal object GetNumberFormat() => default;
    internal int GetOrientation() => _orientation;
    internal float GetOrigin() => _origin;
    internal object GetOverflowMode() => default;
    internal ChartModel2 GetOwner() => _owner;
    internal PairedIndex GetPairedIndex() => _pairedIndex;
    internal ChartModel2 GetParent() => _parent;
    internal ChartModel2 GetParentChart() => _chart;
    internal object GetPath() => default;
    internal Weekday GetPlacement() => _placement;
    internal object GetPlotArea() => default;
    internal AxisKind GetPosition() => _positionKind;
    internal object GetPrimaryIndex() => default;
    internal int GetPrimaryLevel() => _primaryLevel;
    internal SeriesRange GetRange() => _range;
    internal object GetRenderer() => default;
    internal bool GetRoundValues() => _roundValues;
    internal ValueAxis GetScale() => _scale;
    internal double GetScaleMaximum() => _scaleMaximum;
    internal double GetScaleMinimum() => _scaleMinimum;
    internal object GetSecondaryIndex() => default;
    internal int GetSecondaryLevel() => _secondaryLevel;
    internal SeriesRange GetSeriesRange() => _seriesRange;
    internal int GetSourceType() => _sourceType;
    internal double GetStepFactor() => _stepFactor;
    internal object GetTextBody() => default;
    internal TextFormat GetTextFormat() => _textFormat;
    internal object GetTextOverflow() => default;
    internal ValueAxis GetTextProperties() => _textProperties;
    internal TextStyle2 GetTextStyle() => _textStyle ??= new TextStyle2();
    internal double GetTickInterval() => _tickInterval;
    internal object GetTickLabelFormat() => default;
    internal ChartKind GetTickLabelKind() => _tickLabelKind;
    internal object GetTickLabelPosition() => default;
    internal int GetTickLabelSkip() => _tickLabelSkip;
    internal object GetTickLabels() => default;
    internal object GetTickLine() => default;
    internal PairedIndex GetTickMark() => _tickMark;
    internal double GetTickMarkInterval() => _tickMarkInterval;
    internal LayoutMode GetTickMarkMode() => _tickMarkMode;
    internal float GetTickMarkSkip() => _tickMarkSkip;
    internal float GetTickSpacing() => _tickSpacing;
    internal int GetTickUnit() => _tickUnit;
    internal object GetTitle() => default;
    internal object GetTitleInfo() => default;
    internal double GetUnitScale() => _unitScale;
    internal float GetUnitStep() => _unitStep;
    internal double GetValue() => _value;
    internal int GetValueKind() => _valueKind;
    internal int GetViewMode() => _viewMode;
    internal Weekday GetWeekday() => _weekday;
    internal object GetWidth() => default;
    internal bool HasCrossBetween() => _crossBetween;
    internal bool HasMaximum() => default;
    internal bool HasMinimum() => default;
    internal bool HasOffsetCategories() => _offsetCategories;
    internal bool HasTitle() => _title;
    internal bool IgnoresItemLabels() => _ignoresItemLabels;
    internal bool IncludesZero() => _includesZero;
    internal bool IsAutoBaseUnit() => _autoBaseUnit;
    internal bool IsAutoMajor() => _autoMajor;
    internal bool IsAutoMajorUnit() => _autoMajorUnit;
    internal bool IsAutoMax() => _autoMax;
    internal bool IsAutoMaximum() => _autoMaximum;
    internal bool IsAutoMin() => _autoMin;
    internal bool IsAutoMinimum() => _autoMinimum;
    internal bool IsAutoMinor() => _autoMinor;
    internal bool IsAutoMinorUnit() => _autoMinorUnit;
    internal bool IsAutoScale() => _autoScale;
    internal bool IsAutoScaled() => _autoScaled;
    internal bool IsBetween() => _between;
    internal bool IsBetweenCategories() => _betweenCategories;
    internal bool IsBetweenTickMarks() => _betweenTickMarks;
    internal bool IsBetweenTicks() => _betweenTicks;
    internal bool IsCentered() => _centered;
    internal bool IsCrossBetween() => _crossBetween;
    // The line layout's name for the same flag: the categories sit between the ticks, one slot each.
    internal bool IsTextAxis() => _crossBetween;
    internal bool IsDeleted() => _deleted;
    internal bool IsEmpty() => _empty;
    internal bool IsHidden() => _hidden;
    internal bool IsIntervalAuto() => _intervalAuto;
    internal bool IsInverted { get => _inverted; set => _inverted = value; }
    internal bool IsLabelIntervalAuto() => _labelIntervalAuto;
    internal bool IsLogScale() => _logScale;
    internal bool IsLogarithmic() => _logarithmic;
    internal bool IsMajorUnitAuto() => _majorUnitAuto;
    internal bool IsMaxAuto() => _maxAuto;
    internal bool IsMaximumAuto() => _maximumAuto;
    internal bool IsMinAuto() => _minAuto;
    internal bool IsMinimumAuto() => _minimumAuto;
    internal bool IsMinorUnitAuto() => _minorUnitAuto;
    internal bool IsMirrored { get => _mirrored; set => _mirrored = value; }
    internal bool IsOpposite { get => _opposite; set => _opposite = value; }
    internal bool IsPrimary { get => _primary; set => _primary = value; }
    internal bool IsReverseOrder() => _reverseOrder;
    internal bool IsReversed() => _reversed;
    internal bool IsReversedOrder() => _reversedOrder;
    internal bool IsShown() => _shown;
    internal bool IsTimeScale() => _timeScale;
    internal bool IsValueAxis() => _valueAxis;
    internal bool IsVisible() => _visible;
    internal System.Collections.ArrayList Items { get => _items; set => _items = value; }
    internal AxisKind Kind() => default;
    internal float LabelAreaHeight { get => _labelAreaHeight; set => _labelAreaHeight = value; }
    internal float LabelAreaWidth { get => _labelAreaWidth; set => _labelAreaWidth = value; }
    internal float LabelBandHeight { get => _labelBandHeight; set => _labelBandHeight = value; }
    internal float LabelHeight { get => _labelHeight; set => _labelHeight = value; }
    internal System.Collections.ArrayList LabelIndices { get => _labelIndices; set => _labelIndices = value; }
    internal float LabelOffset { get => _labelOffset; set => _labelOffset = value; }
    internal int LabelOverhangEnd { get => _labelOverhangEnd; set => _labelOverhangEnd = value; }
    internal float LabelOverhangStart { get => _labelOverhangStart; set => _labelOverhangStart = value; }
    internal int LabelPosition { get => _labelPosition; set => _labelPosition = value; }
    internal int LabelSide { get => _labelSide; set => _labelSide = value; }
    internal System.Collections.ArrayList LabelValues { get => _labelValues; set => _labelValues = value; }
    internal float LabelWidth { get => _labelWidth; set => _labelWidth = value; }
    internal System.Collections.ArrayList Labels { get => _labels; set => _labels = value; }
    internal int LastLabelOverhang { get => _lastLabelOverhang; set => _lastLabelOverhang = value; }
    internal int LayoutHeight { get => _layoutHeight; set => _layoutHeight = value; }
    internal int LayoutWidth { get => _layoutWidth; set => _layoutWidth = value; }
    internal float LevelGap { get => _levelGap; set => _levelGap = value; }
    internal float LevelSpacing { get => _levelSpacing; set => _levelSpacing = value; }
    internal bool LogScale() => _logScale;
    // A value in the axis' own space: its log10 on a logarithmic axis, as the limits are converted.
    internal double LogScale(double a0) => _logScale ? MathUtil.Log(a0) : a0;
    internal LabelFormat MajorGridLines() => _majorGridLines ??= new LabelFormat();
    internal object MajorTimeUnit() => default;
    internal double MajorUnit() => _majorUnit;
    internal object MajorUnitScale() => default;
    internal object MajorUnitType() => default;
    internal float Max() => default;
    internal int MaxLabelHeight { get => _maxLabelHeight; set => _maxLabelHeight = value; }
    internal int MaxLabelWidth { get => _maxLabelWidth; set => _maxLabelWidth = value; }
    internal double MaxValue { get => _maxValue; set => _maxValue = value; }
    internal double Maximum() => _maximum;
    internal int MeasuredHeight { get => _measuredHeight; set => _measuredHeight = value; }
    internal int MeasuredWidth { get => _measuredWidth; set => _measuredWidth = value; }
    internal int Min() => default;
    internal double MinValue { get => _minValue; set => _minValue = value; }
    internal double Minimum() => _minimum;
    internal LabelFormat MinorGridLines() => _minorGridLines ??= new LabelFormat();
    internal double MinorUnit { get => _minorUnit; set => _minorUnit = value; }
    internal object MinorUnitScale() => default;
    internal object MinorUnitType() => default;
    internal int MultiLevelMode { get => _multiLevelMode; set => _multiLevelMode = value; }
    internal object Owner() => default;
    internal int Position { get => _position; set => _position = value; }
    internal object ScaleMajorUnit { get; set; }
    internal object ScaleMaximum { get; set; }
    internal object ScaleMinimum { get; set; }
    internal object ScaleMinorUnit { get; set; }
    internal double ScaleValue(double a0) => default;
    internal object SetActualCross(double a0) => default;
    internal object SetAutoBaseUnit(bool a0) => default;
    internal object SetAutoInterval(bool a0) => default;
    internal void SetAutoMajor(bool a0) => _autoMajor = a0;
    internal void SetAutoMajorUnit(bool a0) => _autoMajorUnit = a0;
    internal void SetAutoMax(bool a0) => _autoMax = a0;
    internal void SetAutoMin(bool a0) => _autoMin = a0;
    internal void SetAutoMinor(bool a0) => _autoMinor = a0;
    internal void SetAutoMinorUnit(bool a0) => _autoMinorUnit = a0;
    internal object SetAutoUnit(bool a0) => default;
    internal object SetBaseUnit(PairedIndex a0) => default;
    internal void SetBaseValue(double a0) => _baseValue = a0;
    internal object SetBound(double a0) => default;
    internal void SetBoundValue(double a0) { }
    internal void SetCrossValue(double a0) => _crossValue = a0;
    internal void SetCrossesAt(double a0) => _crossesAt = a0;
    internal object SetDateUnit(SeriesRange a0) => default;
    internal object SetFillKind(FillKind3 a0) => default;
    internal object SetHasTitle(bool a0) => default;
    internal object SetLabelInterval(int a0) => default;
    internal object SetLabelIntervalAuto(bool a0) => default;
    internal object SetLabelPosition(LabelPosition a0) => default;
    internal object SetMajorTickKind(FillKind3 a0) => default;
    internal void SetMajorTickMark(LayoutMode a0) => _majorTickMark = a0;
    internal void SetMajorUnit(double a0) => _majorUnit = a0;
    internal void SetMajorUnitFlag(bool a0) { }
    internal void SetMaxValue(double a0) => _maxValue = a0;
    internal void SetMaximum(double a0) => _maximum = a0;
    internal void SetMinValue(double a0) => _minValue = a0;
    internal void SetMinimum(double a0) => _minimum = a0;
    internal object SetMinorTickKind(FillKind3 a0) => default;
    internal void SetMinorTickMark(LayoutMode a0) => _minorTickMark = a0;
    internal void SetMinorUnit(double a0) => _minorUnit = a0;
    internal void SetMinorUnitFlag(bool a0) { }
    internal void SetOrientation(object a0) { }
    internal void SetPosition(AxisKind a0) => _positionKind = a0;
    internal object SetPosition(object a0) => default;
    internal object SetRoundValues(bool a0) => default;
    internal object SetScaleValue(object a0) => default;
    internal object SetTickLabelKind(ChartKind a0) => default;
    internal object SetValue(double a0) => default;
    internal void SetVisible(bool a0) => _visible = a0;
    internal object ShowTickMarks() => default;
    internal float StartOverhang { get => _startOverhang; set => _startOverhang = value; }
    internal double StepFactor() => _stepFactor;
    internal double TickInterval() => _tickInterval;
    internal int TickLabelPosition { get => _tickLabelPosition; set => _tickLabelPosition = value; }
    internal System.Collections.ArrayList TickLabels { get => _tickLabels; set => _tickLabels = value; }
    internal System.Collections.ArrayList TickPositions { get => _tickPositions; set => _tickPositions = value; }
    internal System.Collections.ArrayList TickValues { get => _tickValues; set => _tickValues = value; }
    internal System.Collections.ArrayList Ticks { get => _ticks; set => _ticks = value; }
    internal double ToAxisValue(double a0) => default;
    internal double ToLogScale(double a0) => MathUtil.Log(a0);
    internal double ToLogValue(double a0) => MathUtil.Log(a0);
    internal double ToScale(int a0) => default;
    internal double ToScaleBound(int a0) => default;
    internal double ToScaleValue(double a0) => default;
    internal int TotalLabelHeight { get => _totalLabelHeight; set => _totalLabelHeight = value; }
    internal int TotalLabelWidth { get => _totalLabelWidth; set => _totalLabelWidth = value; }
    internal double TransformValue(double a0) => default;
    internal float UnitHeight { get => _unitHeight; set => _unitHeight = value; }
    internal float UnitWidth { get => _unitWidth; set => _unitWidth = value; }
    internal void UpdateScale() { }
    internal System.Collections.ArrayList Values { get => _values; set => _values = value; }
    internal float VerticalLabelHeight { get => _verticalLabelHeight; set => _verticalLabelHeight = value; }
    internal float VerticalLabelWidth { get => _verticalLabelWidth; set => _verticalLabelWidth = value; }
    internal double __n19581e27de7ced00ff1ce50b() => ___n19581e27de7ced00ff1ce50b;
    // A data value in the axis' scale (its log on a log axis), as the bar layouts map a point before measuring it.
    internal double __n19581e27de7ced00ff1ce50b(double a0) => LogScale(a0);
    internal bool __n2c624232cdd221771294dfbb() => ___n2c624232cdd221771294dfbb;
    internal bool __n35135aaa6cc23891b40cb3f3() => ___n35135aaa6cc23891b40cb3f3;
    internal LayoutMode __n3fdba35f04dc8c462986c992() => ___n3fdba35f04dc8c462986c992;
    internal PairedIndex __n4523540f1504cd17100c4835() => ___n4523540f1504cd17100c4835;
    internal double __n4a44dc15364204a80fe80e90() => ___n4a44dc15364204a80fe80e90;
    internal object __n4b227777d4dd1fc61c6f884f() => default;
    internal LabelPosition __n4e07408562bedb8b60ce05c1() => ___n4e07408562bedb8b60ce05c1;
    internal int __n4ec9599fc203d176a301536c() => ___n4ec9599fc203d176a301536c;
    internal bool __n4fc82b26aecb47d2868c4efb() => ___n4fc82b26aecb47d2868c4efb;
    internal float __n535fa30d7e25dd8a49f15367() => ___n535fa30d7e25dd8a49f15367;
    internal bool __n59e19706d51d39f66711c265() => ___n59e19706d51d39f66711c265;
    internal bool __n5feceb66ffc86f38d952786c() => ___n5feceb66ffc86f38d952786c;
    internal bool __n624b60c58c9d8bfb6ff1886c() => ___n624b60c58c9d8bfb6ff1886c;
    internal bool __n670671cd97404156226e5079() => ___n670671cd97404156226e5079;
    internal object __n6b86b273ff34fce19d6b804e(System.Drawing.PointF a0) => default;
    internal ChartKind __n6f4b6612125fb3a0daecd279() => ___n6f4b6612125fb3a0daecd279;
    internal int __n785f3ec7eb32f30b90cd0fcf() => ___n785f3ec7eb32f30b90cd0fcf;
    internal void __n7902699be42c8a8e46fbbb45(int a0) { }
    internal int __n8527a891e224136950ff32ca() => ___n8527a891e224136950ff32ca;
    internal PairedIndex __n9400f1b21cb527d7fa3d3eab() => ___n9400f1b21cb527d7fa3d3eab;
    internal int __nb17ef6d19c7a5b1ee83b907c() => ___nb17ef6d19c7a5b1ee83b907c;
    internal float __nb7a56873cd771f2c446d369b() => ___nb7a56873cd771f2c446d369b;
    internal bool __nc2356069e9d1e79ca9243781() => ___nc2356069e9d1e79ca9243781;
    internal bool __nc6f3ac57944a531490cd3990() => ___nc6f3ac57944a531490cd3990;
    internal double __nd4735e3a265e16eee03f5971() => ___nd4735e3a265e16eee03f5971;
    internal double __nd4735e3a265e16eee03f5971(double a0) => ___nd4735e3a265e16eee03f5971 = a0;
    internal PairedIndex __ne629fa6598d732768f7c726b() => ___ne629fa6598d732768f7c726b;
    // Whether the axis is logarithmic (its callers map the range with MathUtil's log steps when it is).
    internal bool __ne7f6c011776e8db7cd330b54() => _logScale;
    internal void __ne7f6c011776e8db7cd330b54(bool a0) => _logScale = a0;
    internal void __nef2d127de37b942baad06145(double a0) { }
    internal int __nf5ca38f748a1d6eaf726b8a4() => ___nf5ca38f748a1d6eaf726b8a4;
    internal ChartBuilder agef() => _agef;
    internal ChartBuilder ageg() => _ageg;
    internal float ahwv { get => _ahwv; set => _ahwv = value; }
    internal float ahww { get => _ahww; set => _ahww = value; }
    internal float ahwx { get => _ahwx; set => _ahwx = value; }
    internal float ahwy { get => _ahwy; set => _ahwy = value; }
    internal float ahwz { get => _ahwz; set => _ahwz = value; }
    internal int ahxa { get => _ahxa; set => _ahxa = value; }
    internal System.Collections.ArrayList ahxb { get => _ahxb; set => _ahxb = value; }
    internal float ahxc { get => _ahxc; set => _ahxc = value; }
    internal float ahxd { get => _ahxd; set => _ahxd = value; }
    internal float ahxe { get => _ahxe; set => _ahxe = value; }
    internal float ahxf { get => _ahxf; set => _ahxf = value; }
    internal int ahxg { get => _ahxg; set => _ahxg = value; }
    internal System.Collections.ArrayList ahxh { get => _ahxh; set => _ahxh = value; }
    internal int ahxi { get => _ahxi; set => _ahxi = value; }
    internal LineJoin ahxk() => _ahxk;
    internal object ahxl() => _ahxl;
    internal object ahxl(double a0) => _ahxl = a0;
    internal double ahxp(double a0) => default;
    internal ChartModel2 ahxq() => _ahxq;
    internal Weekday ahxr() => _ahxr;
    internal Weekday ahxr(double a0) => default;
    internal object ahxs() => default;
    internal object ahxt() => default;
    internal object ahxu() => default;
    internal double ahxv(double a0) => default;
    internal ChartModel2 ahxw() => _ahxw;
    internal AxisKind ahxx() => _ahxx;
    internal object ahxy() => default;
    internal object ahxz() => default;
    internal object ahya() => default;
    internal void ahyb(bool a0) { }
    internal TextStyle2 ahyc() => _textStyle ??= new TextStyle2();
    internal double ahye() => _ahye;
    internal double ahyf() => _ahyf;
    internal double ahyg() => _ahyg;
    internal System.Drawing.Rectangle athi { get => _athi; set => _athi = value; }
    internal System.Drawing.Rectangle athj { get => _athj; set => _athj = value; }
    internal object athx() => default;
    internal int atia() => _atia;
    internal int atib() => _atib;
    internal int atic() => _atic;
    internal int atid() => _atid;
    internal object atie() => default;
    internal bool atii() => _atii;
    internal object atij() => default;
    internal System.Drawing.Size bavi() => _bavi;
    internal object pby { get; set; }
    internal object pbz { get; set; }
    internal object pca { get; set; }
    internal object pcb { get; set; }
    internal float pcc { get => _pcc; set => _pcc = value; }
    internal float pcd { get => _pcd; set => _pcd = value; }
    internal float pce { get => _pce; set => _pce = value; }
    internal float pcf { get => _pcf; set => _pcf = value; }
    internal float pcg { get => _pcg; set => _pcg = value; }
    internal float pch { get => _pch; set => _pch = value; }
    internal System.Collections.ArrayList pci { get => _pci; set => _pci = value; }
    internal int pcj { get => _pcj; set => _pcj = value; }
    internal bool pck { get => _pck; set => _pck = value; }
    internal System.Collections.ArrayList pcl { get => _pcl; set => _pcl = value; }
    internal int pcm { get => _pcm; set => _pcm = value; }
    internal bool pco { get => _pco; set => _pco = value; }
    internal object pcr() => default;
    internal ChartBuilder pcs() => _pcs;
    internal ChartBuilder pcs(double a0) => default;
    internal bool pct() => _pct;
    internal object pcv(int a0) => default;
    internal void pcw(double a0) { }
    internal ChartModel2 pcx() => _pcx;
    internal int pcy() => _pcy;
    internal LabelFormat pcz() => _lf_pcz ??= new LabelFormat();
    internal LabelFormat pda() => _lf_pda ??= new LabelFormat();
    internal AxisKind pdb() => _pdb;
    // The tick labels' text format (TextStyle2.cs), made on first use.
    private TextStyle2 _textStyle;
    internal TextStyle2 pdc() => _textStyle ??= new TextStyle2();
    internal object pdd() => default;
    internal object pde() => default;
    internal object pdf() => default;
    internal double pdg() => _pdg;
    internal double pdh() => _pdh;
    internal double pdi() => _pdi;
    internal double pdj() => _pdj;
    internal double pdk() => _pdk;
    internal float twg { get => _twg; set => _twg = value; }
    internal float twh { get => _twh; set => _twh = value; }
    internal float twi { get => _twi; set => _twi = value; }
    internal float twj { get => _twj; set => _twj = value; }
    internal float twk { get => _twk; set => _twk = value; }
    internal int twl { get => _twl; set => _twl = value; }
    internal System.Collections.ArrayList twm { get => _twm; set => _twm = value; }
    internal int twn { get => _twn; set => _twn = value; }
    internal bool twp { get => _twp; set => _twp = value; }
    internal object twv() => default;
    internal ChartModel2 txb() => _txb;
    internal int txc() => _txc;
    internal LabelFormat txd() => _lf_txd ??= new LabelFormat();
    internal double txg() => _txg;
    internal double txh() => _txh;
    internal double txi() => _txi;
    internal object txj() => default;
}
