/*
 * Represents one chart series: its position, its name and value text, its values, categories and
 * bubble-size formula references, and lazily created formatting objects. Per-series overrides live
 * in a SeriesFormat (seriesSettings), created on first access through GetSeriesSettings and seeded
 * from the shared group object held in seriesData; most readers prefer the override and fall back
 * to the group. SetChartType and SetIsOnSecondaryAxis move the series between Annotation2 groups
 * in the owning chart's chartGroups, reusing a matching group or adding a new one. Many members
 * dereference seriesData without a check, so a group must be assigned first. CopyFrom rebuilds
 * formula state from another series against this series's workbook.
 */
using System;
using System.Drawing;

internal class ChartSeries4
{
    /// <summary>
    /// Position number set by the constructor and by CopyFrom; also the fallback for
    /// ResolveDisplayIndex.
    /// </summary>
    private int index;

    /// <summary>
    /// Created on demand by GetDataLabels; null means none exists yet, which PeekDataLabels exposes
    /// without creating one.
    /// </summary>
    private ChartDataPointCollection dataLabels;

    /// <summary>
    /// Per-series override object. While null, getters fall back to the group's values;
    /// GetSeriesSettings creates it.
    /// </summary>
    private SeriesFormat seriesSettings;

    internal Metadata Metadata;

    internal bool RequiresRebuild;

    private bool isAutoFormat;

    private bool isWireframe;

    private LayoutNode errorBarSettings;

    private bool isVaryColors;

    private bool isLineSmooth;

    private string labelFormatString;

    private string categoryText;

    private FillFormat2 fillFormat;

    /// <summary>
    /// Owning collection; the workbook, the worksheet and the chart (method_25) are all reached
    /// through it.
    /// </summary>
    private PointCollection2 seriesCollection;

    /// <summary>
    /// Holds one of three shapes: null, a literal string, or the byte[] data of a parsed formula.
    /// GetValueText interprets each shape.
    /// </summary>
    private object rawValue;

    internal string valuesFormulaText;

    private IRecordBuffer valuesReference;

    private IRecordBuffer categoriesReference;

    private IRecordBuffer bubbleSizesReference;

    private TrendlineCollection dataPoints;

    /// <summary>
    /// Stays -1 until SetPointIndex assigns it; nothing else in this class reads it.
    /// </summary>
    private int pointIndex = -1;

    /// <summary>
    /// -1 means "no explicit display index"; ResolveDisplayIndex then falls back to index.
    /// </summary>
    private int displayIndex = -1;

    internal int chartGroupIndex;

    private ElementState legendEntries;

    /// <summary>
    /// Group object this series belongs to. Other series can reference the same instance, so
    /// group-level setters affect all of them. The constructor leaves it null.
    /// </summary>
    private Annotation2 seriesData;

    private bool isEnabled = true;

    private bool isFormulaSet;

    private string seriesName = "";

    private bool isAutoName = true;

    private ErrorBar2 errorBarsX;

    private ErrorBar2 errorBarsY;

    private bool isHidden;

    private bool isInverted;

    private bool isRecalculated;

    private CellRange2 trendLine;

    private FillFormat2 trendLineValues;

    private EffectFormat labelFormat;

    private EffectFormat borderFormat;

    /// <summary>
    /// -1 until SetSourceIndex is called; CopyFrom carries it over from the source series.
    /// </summary>
    internal int sourceIndex = -1;

    public int GetIndex()
    {
        return index;
    }

    public void SetIndex(int value)
    {
        index = value;
    }

    /// <summary>
    /// Example: with index 3 and no display index this returns 3; after SetDisplayIndex(0) it
    /// returns 0. GetStoredDisplayIndex returns the raw field, including the -1 sentinel.
    /// </summary>
    internal int ResolveDisplayIndex()
    {
        if (displayIndex == -1)
        {
            return GetIndex();
        }
        return displayIndex;
    }

    internal void SetDisplayIndex(int value)
    {
        displayIndex = value;
    }

    internal int GetStoredDisplayIndex()
    {
        return displayIndex;
    }

    /// <summary>
    /// Both branches start from this series's current position in the collection. The two
    /// directions are clamped differently. Negative offsets clamp the end at 0: position 2 with
    /// offset -5 gives end 0. Positive offsets add one more and clamp at the last index: with 4
    /// series, position 1 and offset 1 give to = 3, and offset 5 (7) is also clamped to 3.
    /// </summary>
    public void ShiftPoints(int offset)
    {
        int start;
        int end;
        if (offset < 0)
        {
            start = GetSeriesPosition();
            end = GetSeriesPosition() + offset;
            if (end < 0)
            {
                end = 0;
            }
            seriesCollection.method_13(start, end);
            return;
        }
        int from = GetSeriesPosition();
        int to = from + offset + 1;
        if (to >= seriesCollection.Count)
        {
            to = seriesCollection.Count - 1;
        }
        seriesCollection.method_14(from, to);
    }

    /// <summary>
    /// Lazily creates the collection bound to this series; later calls return the same instance
    /// until ResetDataLabels clears it.
    /// </summary>
    public ChartDataPointCollection GetDataLabels()
    {
        if (dataLabels == null)
        {
            dataLabels = new ChartDataPointCollection(this);
        }
        return dataLabels;
    }

    internal ChartDataPointCollection PeekDataLabels()
    {
        return dataLabels;
    }

    /// <summary>
    /// SetChartType calls this, so the next GetDataLabels builds a fresh collection.
    /// </summary>
    internal void ResetDataLabels()
    {
        dataLabels = null;
    }

    /// <summary>
    /// Goes through GetSeriesSettings, so calling this creates the per-series override if it does
    /// not exist yet.
    /// </summary>
    public Annotation GetSeriesFormat()
    {
        return GetSeriesSettings().get_Labels();
    }

    /// <summary>
    /// Non-creating counterpart: null if there is no override, or if the override has not built its
    /// labels object.
    /// </summary>
    internal Annotation PeekSeriesFormat()
    {
        if (seriesSettings == null)
        {
            return null;
        }
        return seriesSettings.GetLabelsIfCreated();
    }

    /// <summary>
    /// Creates the per-series override as a side effect; SetChartType reaches SetUseTheme through
    /// this accessor.
    /// </summary>
    public FillFormat2 GetValueReference()
    {
        return GetSeriesSettings().get_Border();
    }

    public FillFormat2 GetCategoryReference()
    {
        return GetSeriesSettings().get_Border();
    }

    /// <summary>
    /// Returns null rather than creating anything, so callers can test whether a border object was
    /// ever built.
    /// </summary>
    internal FillFormat2 PeekCategoryReference()
    {
        if (seriesSettings == null)
        {
            return null;
        }
        return seriesSettings.GetBorderIfCreated();
    }

    /// <summary>
    /// On first use, the new override copies the group's current format object, if it has one. This
    /// lets later reads from the override start from the group's values instead of defaults. After
    /// creation the two are independent. The seeding step requires seriesData to be non-null.
    /// </summary>
    internal SeriesFormat GetSeriesSettings()
    {
        if (seriesSettings == null)
        {
            seriesSettings = new SeriesFormat(this);
            if (seriesData.method_3() != null)
            {
                seriesSettings.CopyFrom(seriesData.method_3());
            }
        }
        return seriesSettings;
    }

    internal void SetSeriesSettings(SeriesFormat value)
    {
        seriesSettings = value;
    }

    internal SeriesFormat PeekSeriesSettings()
    {
        return seriesSettings;
    }

    /// <summary>
    /// The collection must be stored before any accessor runs, because workbook, worksheet and
    /// chart lookups all go through it. seriesData stays null here, so GetChartType reports the
    /// chart's type until a group is assigned.
    /// </summary>
    internal ChartSeries4(Workbook3 workbook, PointCollection2 collection, int seriesIndex)
    {
        SetIndex(seriesIndex);
        seriesCollection = collection;
        Metadata = new Metadata();
    }

    internal PointCollection2 GetSeriesCollection()
    {
        return seriesCollection;
    }

    internal Workbook3 GetWorkbook()
    {
        return seriesCollection.method_1();
    }

    internal Worksheet4 GetWorksheet()
    {
        return seriesCollection.method_0();
    }

    /// <summary>
    /// Literal strings come back unchanged. Formula bytes are rendered back to text through the
    /// workbook's method_8().method_4. Any other stored object type yields "".
    /// </summary>
    public string GetValueText()
    {
        if (rawValue == null)
        {
            return null;
        }
        if (rawValue is string)
        {
            return (string)rawValue;
        }
        if (rawValue is byte[] array)
        {
            return GetWorkbook().method_8().method_4(-1, -1, array, 0, 0, false);
        }
        return "";
    }

    /// <summary>
    /// Examples: null clears both fields; "   " trims to "" and stores "" in both fields; "Sales"
    /// is stored as a literal; "=A1" loses its '=' and is parsed by CodecFactory, and only the
    /// resulting byte data is kept. In every branch except the empty one, valuesFormulaText ends up
    /// null.
    /// </summary>
    public void SetValueText(string value)
    {
        if (value == null)
        {
            rawValue = null;
            valuesFormulaText = null;
            return;
        }
        value = value.Trim();
        if (value == "")
        {
            rawValue = "";
            valuesFormulaText = "";
        }
        else if (value[0] != '=')
        {
            rawValue = value;
            valuesFormulaText = null;
        }
        else
        {
            value = value.Substring(1);
            IRecordBuffer buffer = CodecFactory.Create(GetWorkbook(), GetWorksheet(), value);
            rawValue = buffer.GetData();
            valuesFormulaText = null;
        }
    }

    internal void SetRawValue(object value)
    {
        rawValue = value;
    }

    internal object GetRawValue()
    {
        return rawValue;
    }

    public string GetSeriesName()
    {
        return seriesName;
    }

    internal void SetSeriesName(string value)
    {
        seriesName = value;
    }

    /// <summary>
    /// 0 when no values formula is set; otherwise the reference's GetEndIndex.
    /// </summary>
    public int GetValueCount()
    {
        if (valuesReference == null)
        {
            return 0;
        }
        return valuesReference.GetEndIndex();
    }

    /// <summary>
    /// Compares the reference's GetFlags with its GetDepth; assumes a values reference is set.
    /// </summary>
    public bool HasDifferentRange()
    {
        return valuesReference.GetFlags() != valuesReference.GetDepth();
    }

    public string GetValuesFormula()
    {
        if (valuesReference == null)
        {
            return null;
        }
        return valuesReference.GetDescription();
    }

    /// <summary>
    /// Whitespace or a bare "=" clears the reference, but leaves isFormulaSet unchanged. A real
    /// formula also marks isFormulaSet and notifies existing data labels through method_17. When no
    /// data labels exist, none are created.
    /// </summary>
    public void SetValuesFormula(string value)
    {
        string text = NormalizeFormula(value);
        if (text != null && !(text == ""))
        {
            valuesReference = CodecFactory.Create(GetWorkbook(), GetWorksheet(), text);
            isFormulaSet = true;
            if (dataLabels != null)
            {
                dataLabels.method_17();
            }
        }
        else
        {
            valuesReference = null;
        }
    }

    /// <summary>
    /// Strips one leading '=' after trimming. Examples: " =A1 " gives "A1", "==A1" gives "=A1", and
    /// both "=" and "   " give null. Callers therefore only need to test for null or "".
    /// </summary>
    private string NormalizeFormula(string value)
    {
        if (value == null)
        {
            return null;
        }
        value = value.Trim();
        if (value != null && !(value == ""))
        {
            if (value[0] == '=')
            {
                value = value.Substring(1);
            }
            if (value != null && !(value == ""))
            {
                return value;
            }
            return null;
        }
        return null;
    }

    internal IRecordBuffer GetValuesReference()
    {
        return valuesReference;
    }

    internal void SetValuesReference(IRecordBuffer value)
    {
        valuesReference = value;
    }

    public string GetCategoriesFormula()
    {
        if (categoriesReference == null)
        {
            return null;
        }
        return categoriesReference.GetDescription();
    }

    /// <summary>
    /// Same normalize-then-parse flow as SetValuesFormula, but it neither touches isFormulaSet nor
    /// notifies data labels.
    /// </summary>
    public void SetCategoriesFormula(string value)
    {
        string text = NormalizeFormula(value);
        if (text != null && !(text == ""))
        {
            categoriesReference = CodecFactory.Create(GetWorkbook(), GetWorksheet(), text);
        }
        else
        {
            categoriesReference = null;
        }
    }

    internal IRecordBuffer GetCategoriesReference()
    {
        return categoriesReference;
    }

    internal void SetCategoriesReference(IRecordBuffer value)
    {
        categoriesReference = value;
    }

    public string GetBubbleSizesFormula()
    {
        if (bubbleSizesReference == null)
        {
            return null;
        }
        return bubbleSizesReference.GetDescription();
    }

    /// <summary>
    /// Same flow as SetCategoriesFormula, applied to the bubble-size reference.
    /// </summary>
    public void SetBubbleSizesFormula(string value)
    {
        string text = NormalizeFormula(value);
        if (text != null && !(text == ""))
        {
            bubbleSizesReference = CodecFactory.Create(GetWorkbook(), GetWorksheet(), text);
        }
        else
        {
            bubbleSizesReference = null;
        }
    }

    internal IRecordBuffer GetBubbleSizesReference()
    {
        return bubbleSizesReference;
    }

    internal void SetBubbleSizesReference(IRecordBuffer value)
    {
        bubbleSizesReference = value;
    }

    /// <summary>
    /// Lazily created and bound to this series; PeekDataPoints returns null if it was never
    /// requested.
    /// </summary>
    public TrendlineCollection GetDataPoints()
    {
        if (dataPoints == null)
        {
            dataPoints = new TrendlineCollection(this);
        }
        return dataPoints;
    }

    internal TrendlineCollection PeekDataPoints()
    {
        return dataPoints;
    }

    /// <summary>
    /// The override answers only when its get_LinkedFlag says the value was set there. Otherwise
    /// the group's format object decides, and the result is false when the group has none.
    /// </summary>
    public bool GetInvertIfNegative()
    {
        if (seriesSettings != null && seriesSettings.get_LinkedFlag())
        {
            return GetSeriesSettings().get_IsLinkedToSource();
        }
        return seriesData.method_5() != null && seriesData.method_3().get_IsLinkedToSource();
    }

    /// <summary>
    /// Always writes to the override, creating it and seeding it from the group if needed.
    /// </summary>
    public void SetInvertIfNegative(bool value)
    {
        GetSeriesSettings().set_IsLinkedToSource(value);
    }

    /// <summary>
    /// Returns false while there is no override; unlike GetInvertIfNegative, it does not consult
    /// the group.
    /// </summary>
    public bool GetIsSmooth()
    {
        if (seriesSettings == null)
        {
            return false;
        }
        return GetSeriesSettings().get_IsAutoScaled();
    }

    public void SetIsSmooth(bool value)
    {
        GetSeriesSettings().set_IsAutoScaled(value);
    }

    /// <summary>
    /// Meaningful only for chart types accepted by smethod_18; every other type reports false.
    /// Within those types, the override wins if its CustomFillFlag is set, then the group's format
    /// object, then false.
    /// </summary>
    public bool GetShowDataLabels()
    {
        if (ChartElementRules.smethod_18(GetChartType()))
        {
            if (seriesSettings != null && seriesSettings.get_CustomFillFlag())
            {
                return GetSeriesSettings().get_HasCustomFill();
            }
            if (seriesData.method_3() != null)
            {
                return seriesData.method_3().get_HasCustomFill();
            }
        }
        return false;
    }

    /// <summary>
    /// For chart types rejected by smethod_18 the call is silently ignored.
    /// </summary>
    public void SetShowDataLabels(bool value)
    {
        if (ChartElementRules.smethod_18(GetChartType()))
        {
            GetSeriesSettings().set_HasCustomFill(value);
        }
    }

    /// <summary>
    /// Chart types rejected by smethod_1 always report const_0. Here the mere existence of an
    /// override decides the source, with no flag check: override, else the group's format object,
    /// else const_0.
    /// </summary>
    public DataPointKind GetLabelPosition()
    {
        if (!ChartElementRules.smethod_1(GetChartType()))
        {
            return DataPointKind.const_0;
        }
        if (seriesSettings == null)
        {
            if (seriesData.method_3() == null)
            {
                return DataPointKind.const_0;
            }
            return seriesData.method_3().get_Kind();
        }
        return GetSeriesSettings().get_Kind();
    }

    public void SetLabelPosition(DataPointKind value)
    {
        if (ChartElementRules.smethod_1(GetChartType()))
        {
            GetSeriesSettings().set_Kind(value);
        }
    }

    /// <summary>
    /// Unlike SetLabelPosition, this skips the chart-type check and writes through SetKindOverride.
    /// </summary>
    internal void ApplyLabelPosition(DataPointKind value)
    {
        GetSeriesSettings().SetKindOverride(value);
    }

    public DataPointKind GetDataLabelPosition()
    {
        return GetLabelPosition();
    }

    public void SetDataLabelPosition(DataPointKind value)
    {
        SetLabelPosition(value);
    }

    internal int GetChartGroupIndex()
    {
        return chartGroupIndex;
    }

    internal void SetChartGroupIndex(int value)
    {
        chartGroupIndex = value;
    }

    /// <summary>
    /// The order matters. seriesData is assigned first because later steps, such as building
    /// labelFormat, read it. The group is looked up by position: the source group's method_15 value
    /// indexes this chart's chartGroups, so that position must exist here.
    /// </summary>
    internal void CopyFrom(ChartSeries4 source, CopyContext context)
    {
        SetSeriesData(seriesCollection.method_25().chartGroups.method_2(source.GetSeriesData().method_15()));
        // The source override is copied into a new SeriesFormat owned by this series. If the
        // source has no override, this series keeps its own.
        if (source.seriesSettings != null)
        {
            seriesSettings = new SeriesFormat(this);
            seriesSettings.CopyFrom(source.seriesSettings);
        }
        RequiresRebuild = source.RequiresRebuild;
        // Error bars are copied only when the source has created them. GetErrorBarsX on this side
        // creates the target on demand.
        if (source.errorBarsX != null)
        {
            GetErrorBarsX().CopyFrom(source.GetErrorBarsX());
        }
        if (source.errorBarsY != null)
        {
            GetErrorBarsY().CopyFrom(source.GetErrorBarsY());
        }
        // When the source has no raw value, this series keeps its own. Strings are reused
        // directly. Formula bytes are decoded against the source workbook and worksheet, applied
        // into a buffer for this workbook using the source sheet's method_56 and the copy context,
        // and re-encoded.
        if (source.rawValue != null)
        {
            valuesFormulaText = source.valuesFormulaText;
            if (source.rawValue is string)
            {
                rawValue = source.rawValue;
            }
            else if (source.rawValue is byte[])
            {
                IRecordBuffer buffer = CodecFactory.Create(source.GetWorkbook(), source.GetWorksheet());
                buffer.SetData((byte[])source.rawValue);
                IRecordBuffer target = CodecFactory.Create(GetWorkbook(), GetWorksheet());
                target.Apply(buffer, source.GetWorksheet().method_56(), context);
                rawValue = target.GetData();
            }
        }
        // Each reference is rebuilt through Apply with the copy context instead of being assigned,
        // so the source reference object is never held by this series.
        if (source.valuesReference != null)
        {
            valuesReference = CodecFactory.Create(GetWorkbook(), source.GetWorksheet());
            valuesReference.Apply(source.valuesReference, source.GetWorksheet().method_56(), context);
        }
        if (source.categoriesReference != null)
        {
            categoriesReference = CodecFactory.Create(GetWorkbook(), source.GetWorksheet());
            categoriesReference.Apply(source.categoriesReference, source.GetWorksheet().method_56(), context);
        }
        if (source.bubbleSizesReference != null)
        {
            bubbleSizesReference = CodecFactory.Create(GetWorkbook(), source.GetWorksheet());
            bubbleSizesReference.Apply(source.bubbleSizesReference, source.GetWorksheet().method_56(), context);
        }
        // Trend-line ranges are copied only for recalculated source series. If both worksheets
        // share the same method_8 value, the range is reused as is. Otherwise the copy context
        // maps the range's sheet to a sheet index, and a range with the same rows and columns is
        // built on that sheet. When no mapping exists, neither trendLine nor isRecalculated is
        // set.
        if (source.GetIsRecalculated() && source.GetTrendLine() != null)
        {
            if (source.GetWorksheet().method_8().Equals(GetWorksheet().method_8()))
            {
                SetTrendLine(source.GetTrendLine());
                SetIsRecalculated(true);
            }
            else
            {
                CellRange2 range = source.GetTrendLine();
                if (context.hashtable_4[range.Workbook().method_56()] != null)
                {
                    int sheetIndex = (int)context.hashtable_4[range.Workbook().method_56()];
                    CellRange2 parsedValue = new CellRange2(range.FirstRow(), range.FirstColumn(), range.RowCount(), range.ColumnCount(), GetWorksheet().method_7().method_35(sheetIndex).method_10());
                    SetTrendLine(parsedValue);
                    SetIsRecalculated(true);
                }
            }
        }
        // Unlike seriesSettings, a source without legend entries clears this series's entries.
        if (source.legendEntries != null)
        {
            if (legendEntries == null)
            {
                legendEntries = new ElementState(this, GetSeriesCollection().method_25());
            }
            legendEntries.CopyStateFrom(source.legendEntries);
        }
        else
        {
            legendEntries = null;
        }
        // Data labels are copied only when the source has entries (method_12 is nonzero).
        // Otherwise this series's existing data labels are left as they are.
        if (source.dataLabels != null && source.dataLabels.method_12() != 0)
        {
            GetDataLabels().method_18(source.dataLabels);
        }
        if (source.dataPoints != null && source.dataPoints.Count != 0)
        {
            GetDataPoints().CopyFrom(source.GetDataPoints());
        }
        // The index is copied as well, so afterwards this series reports the source's index.
        SetIndex(source.index);
        isFormulaSet = source.isFormulaSet;
        isAutoName = source.isAutoName;
        // Assigned directly, without the context-based rebuild used for the formula references.
        trendLineValues = source.trendLineValues;
        if (source.labelFormat != null)
        {
            // Built against this series's new group (assigned at the start of the method), then
            // filled from the source through method_11.
            labelFormat = new EffectFormat(seriesData.method_0().method_1(), this, EffectType.const_16);
            labelFormat.method_11(source.labelFormat);
        }
        isHidden = source.isHidden;
        SetSourceIndex(source.GetSourceIndex());
    }

    /// <summary>
    /// Lazily created against the owning chart; CopyFrom can replace or clear it.
    /// </summary>
    public ElementState GetLegendEntries()
    {
        if (legendEntries == null)
        {
            legendEntries = new ElementState(this, GetSeriesCollection().method_25());
        }
        return legendEntries;
    }

    internal ElementState PeekLegendEntries()
    {
        return legendEntries;
    }

    /// <summary>
    /// The same group position that CopyFrom uses to find the matching group in the destination
    /// chart.
    /// </summary>
    internal int GetSeriesIndexInChart()
    {
        return seriesData.method_15();
    }

    /// <summary>
    /// Falls back to the chart-wide type while no group is assigned, so it is usable straight after
    /// construction.
    /// </summary>
    public ChartCommand GetChartType()
    {
        if (seriesData == null)
        {
            return seriesCollection.method_25().get_ChartType();
        }
        return seriesData.method_12();
    }

    public void SetChartType(ChartCommand type)
    {
        // Re-setting the group's current type does nothing.
        if (seriesData != null && seriesData.method_12() == type)
        {
            return;
        }
        ChartModel2 chart = seriesCollection.method_25();
        // With a single series, the chart-wide type is changed and no regrouping happens.
        if (seriesCollection.Count == 1)
        {
            chart.set_ChartType(type);
            return;
        }
        // smethod_1 is the test that SetIsOnSecondaryAxis reports as a 3-D chart type. When either
        // the new type or the chart's type passes it, the whole chart switches.
        if (ChartElementRules.smethod_1(type))
        {
            chart.set_ChartType(type);
            return;
        }
        if (ChartElementRules.smethod_1(chart.get_ChartType()))
        {
            chart.set_ChartType(type);
            return;
        }
        // Types accepted by smethod_19 cannot share a chart with other series, so the change is
        // refused.
        if (ChartElementRules.smethod_19(type))
        {
            throw new FormulaException(ErrorCode2.const_0, "Some chart types could not be combined with other chart types.");
        }
        // When both the old and new types are in the smethod_12 family, only per-series settings
        // change: the theme flag, the invert flag and the symbol read by GetAxisGroup. The group's
        // type is left as it is. For example, const_61 sets the theme flag and the invert flag to
        // true and the symbol to const_0.
        if (ChartElementRules.smethod_12(type) && ChartElementRules.smethod_12(seriesData.method_12()))
        {
            switch (type)
            {
                case ChartCommand.const_60:
                    GetValueReference().SetUseTheme(false);
                    SetAxisGroup(MarkerKind2.const_5);
                    return;
                case ChartCommand.const_61:
                    GetValueReference().SetUseTheme(true);
                    SetInvertIfNegative(true);
                    SetAxisGroup(MarkerKind2.const_0);
                    return;
                case ChartCommand.const_62:
                    GetValueReference().SetUseTheme(true);
                    SetInvertIfNegative(true);
                    SetAxisGroup(MarkerKind2.const_5);
                    return;
                case ChartCommand.const_63:
                    GetValueReference().SetUseTheme(true);
                    SetInvertIfNegative(false);
                    SetAxisGroup(MarkerKind2.const_5);
                    return;
                case ChartCommand.const_64:
                    GetValueReference().SetUseTheme(true);
                    SetInvertIfNegative(false);
                    SetAxisGroup(MarkerKind2.const_5);
                    return;
                default:
                    return;
            }
        }
        // Marks the series for rebuild. Within the pairs const_37/const_40, const_38/const_41 and
        // const_39/const_42, a switch only sets the symbol and returns. For example, going from
        // const_40 to const_37 sets const_5, and going from const_37 to const_40 sets const_0.
        // Other moves fall through to regrouping.
        if (ChartElementRules.smethod_15(type))
        {
            RequiresRebuild = true;
            switch (type)
            {
                case ChartCommand.const_37:
                    if (seriesData.method_12() == ChartCommand.const_40)
                    {
                        SetAxisGroup(MarkerKind2.const_5);
                        return;
                    }
                    SetAxisGroup(MarkerKind2.const_5);
                    break;
                case ChartCommand.const_38:
                    if (seriesData.method_12() == ChartCommand.const_41)
                    {
                        SetAxisGroup(MarkerKind2.const_5);
                        return;
                    }
                    break;
                case ChartCommand.const_39:
                    if (seriesData.method_12() == ChartCommand.const_42)
                    {
                        SetAxisGroup(MarkerKind2.const_5);
                        return;
                    }
                    break;
                case ChartCommand.const_40:
                    if (seriesData.method_12() == ChartCommand.const_37)
                    {
                        SetAxisGroup(MarkerKind2.const_0);
                        return;
                    }
                    break;
                case ChartCommand.const_41:
                    if (seriesData.method_12() == ChartCommand.const_38)
                    {
                        SetAxisGroup(MarkerKind2.const_0);
                        return;
                    }
                    break;
                case ChartCommand.const_42:
                    if (seriesData.method_12() == ChartCommand.const_39)
                    {
                        SetAxisGroup(MarkerKind2.const_0);
                        return;
                    }
                    break;
            }
        }
        // Groups whose type is in the smethod_16 family handle const_57, const_58 and const_59
        // specially. Moving away from const_59 just retypes the group. Swapping between const_57
        // and const_58 changes the series format visibility and symbol. A target of const_59
        // retypes the group and still continues to regrouping.
        if (ChartElementRules.smethod_16(seriesData.method_12()))
        {
            switch (type)
            {
                case ChartCommand.const_57:
                    switch (seriesData.method_12())
                    {
                        case ChartCommand.const_59:
                            seriesData.method_13(type);
                            return;
                        case ChartCommand.const_58:
                            GetSeriesFormat().method_9(ElementVisibility.const_2);
                            SetAxisGroup(MarkerKind2.const_5);
                            return;
                    }
                    break;
                case ChartCommand.const_58:
                    switch (seriesData.method_12())
                    {
                        case ChartCommand.const_59:
                            seriesData.method_13(type);
                            return;
                        case ChartCommand.const_57:
                            GetSeriesFormat().method_9(ElementVisibility.const_2);
                            SetAxisGroup(MarkerKind2.const_0);
                            return;
                    }
                    break;
                case ChartCommand.const_59:
                    seriesData.method_13(type);
                    break;
            }
        }
        // General path. isOnlySeries records whether this series is the group's only member
        // (method_16 equals 1), and isSecondary records the group's current side. Data labels are
        // dropped because they belong to the old layout.
        Annotation2 previous = seriesData;
        bool isOnlySeries = previous.method_16() == 1;
        bool isSecondary = previous.method_17();
        ResetDataLabels();
        // An incompatible type cannot stay with the current group. A series already on the
        // secondary side has nowhere to go, so an exception is thrown. Otherwise the target
        // becomes the secondary side.
        if (!ChartElementRules.smethod_3(previous.method_12(), type))
        {
            if (previous.method_17())
            {
                throw new FormulaException(ErrorCode2.const_0, "Some chart types could not be combined with other chart types.");
            }
            isSecondary = true;
            // When chartGroups.method_6 is false, a series alone in its group is retyped in place
            // and flagged secondary. A series sharing its group gets a new secondary group, which
            // is appended.
            if (!chart.chartGroups.method_6())
            {
                if (isOnlySeries)
                {
                    seriesData.method_13(type);
                    GetSeriesData().method_18(true);
                    return;
                }
                seriesData.method_15();
                seriesData = new Annotation2(chart.chartGroups, type, true);
                chart.chartGroups.method_4(seriesData);
                return;
            }
            // When method_6 is true, the secondary group returned by method_7(true) must accept
            // the new type; otherwise an exception is thrown.
            if (!ChartElementRules.smethod_3(chart.chartGroups.method_7(true).method_12(), type))
            {
                throw new FormulaException(ErrorCode2.const_0, "Some chart types could not be combined with other chart types.");
            }
        }
        // The group used only by this series is handed to method_8 before the search for a new
        // group.
        if (isOnlySeries)
        {
            chart.chartGroups.method_8(seriesData);
        }
        // Searches groups on the chosen side. An exact type match is joined as is. A
        // smethod_2-compatible group is joined and retyped. When nothing matches, a new group of
        // the requested type is appended.
        foreach (Annotation2 item in chart.chartGroups)
        {
            if (item.method_17() != isSecondary)
            {
                continue;
            }
            if (item.method_12() == type)
            {
                seriesData = item;
                return;
            }
            if (ChartElementRules.smethod_2(item.method_12(), type))
            {
                seriesData = item;
                item.method_13(type);
                return;
            }
        }
        seriesData = new Annotation2(chart.chartGroups, type, isSecondary);
        chart.chartGroups.method_4(seriesData);
    }

    /// <summary>
    /// Points the series at the group at position 0 of the chart's groups.
    /// </summary>
    internal void ResetChartTypeToFirst(ChartCommand type)
    {
        seriesData = seriesCollection.method_25().chartGroups.method_2(0);
    }

    /// <summary>
    /// Unlike GetChartType, this has no fallback and requires an assigned group.
    /// </summary>
    internal ChartCommand GetChartTypeValue()
    {
        return seriesData.method_12();
    }

    internal Annotation2 GetSeriesData()
    {
        return seriesData;
    }

    internal void SetSeriesData(Annotation2 value)
    {
        seriesData = value;
    }

    internal bool GetIsFormulaSet()
    {
        return isFormulaSet;
    }

    internal void SetIsFormulaSet(bool value)
    {
        isFormulaSet = value;
    }

    /// <summary>
    /// Data is checked only when the chart reports get_IsDefaultStyle. Then a values reference must
    /// exist and report GetIsReadOnly. Other charts always pass.
    /// </summary>
    internal bool HasValidData()
    {
        if (seriesCollection.method_25().get_IsDefaultStyle())
        {
            if (valuesReference == null)
            {
                return false;
            }
            return valuesReference.GetIsReadOnly();
        }
        return true;
    }

    /// <summary>
    /// Creates the override if needed; the marker-style getters and setters below all go through
    /// this accessor.
    /// </summary>
    public MarkerSettings GetSeriesStyle()
    {
        return GetSeriesSettings().get_Point();
    }

    internal MarkerSettings PeekSeriesStyle()
    {
        if (seriesSettings == null)
        {
            return null;
        }
        return seriesSettings.GetPointIfCreated();
    }

    /// <summary>
    /// Never creates anything. It prefers the override's point object, then the group's, and
    /// returns null when neither has been built.
    /// </summary>
    internal MarkerSettings ResolveSeriesStyle()
    {
        if (seriesSettings != null && seriesSettings.GetPointIfCreated() != null)
        {
            return seriesSettings.GetPointIfCreated();
        }
        if (seriesData.method_5() != null)
        {
            return seriesData.method_5().GetPointIfCreated();
        }
        return null;
    }

    public MarkerKind2 GetAxisGroup()
    {
        return GetSeriesStyle().GetSymbol();
    }

    public void SetAxisGroup(MarkerKind2 value)
    {
        GetSeriesStyle().SetSymbol(value);
    }

    public int GetLineWeight()
    {
        return GetSeriesStyle().GetSize();
    }

    /// <summary>
    /// Only sizes from 2 to 72 inclusive are stored. For example, 1 or 73 leaves the current size
    /// unchanged without an error.
    /// </summary>
    public void SetLineWeight(int value)
    {
        if (value >= 2 && value <= 72)
        {
            GetSeriesStyle().SetSize(value);
        }
    }

    public Color GetLineColor()
    {
        return GetSeriesStyle().GetColor();
    }

    public void SetLineColor(Color value)
    {
        GetSeriesStyle().SetColor(value);
    }

    public ElementVisibility GetLineDashStyle()
    {
        return GetSeriesStyle().GetFillKind();
    }

    public void SetLineDashStyle(ElementVisibility value)
    {
        GetSeriesStyle().SetFillKind(value);
    }

    public Color GetFillColor()
    {
        return GetSeriesStyle().GetBorderColor();
    }

    public void SetFillColor(Color value)
    {
        GetSeriesStyle().SetBorderColor(value);
    }

    public ElementVisibility GetFillPattern()
    {
        return GetSeriesStyle().GetBorderKind();
    }

    public void SetFillPattern(ElementVisibility value)
    {
        GetSeriesStyle().SetBorderKind(value);
    }

    public bool GetIsOnSecondaryAxis()
    {
        return seriesData.method_17();
    }

    /// <summary>
    /// Three guards apply before any move. Re-setting the current side does nothing. smethod_1
    /// types (reported as 3-D) are refused. A series may leave the primary side only while
    /// method_26(false) counts more than one series there; with two primary series, the move is
    /// allowed.
    /// </summary>
    public void SetIsOnSecondaryAxis(bool value)
    {
        if (seriesData.method_17() == value)
        {
            return;
        }
        if (ChartElementRules.smethod_1(seriesData.method_12()))
        {
            throw new FormulaException(ErrorCode2.const_0, "If the chart type is 3-D chart type, you could not plot the series to the second axis ");
        }
        if (!seriesData.method_17() && seriesCollection.method_26(false) <= 1)
        {
            throw new FormulaException(ErrorCode2.const_0, "If there is only a series on the primary axis, you could not plot the series to the second axis ");
        }
        ChartModel2 chart = seriesCollection.method_25();
        // As in SetChartType, a group used only by this series is passed to method_8 before a
        // target group is chosen.
        if (seriesData.method_16() == 1)
        {
            chart.chartGroups.method_8(seriesData);
        }
        // When method_7 finds no group on the target side, a new one is seeded from the current
        // group, flagged for that side and appended. The secondary value axis is then enabled.
        // When moving to the secondary side, and neither category axis passes method_51 and the
        // secondary value axis's method_44 is 0, the secondary category axis also gets const_1.
        Annotation2 existing = chart.chartGroups.method_7(value);
        if (existing == null)
        {
            Annotation2 group = new Annotation2(chart.chartGroups);
            group.method_7(seriesData);
            group.method_18(value);
            seriesData = group;
            chart.chartGroups.method_4(seriesData);
            chart.get_SecondaryValueAxis().method_89(true);
            chart.get_SecondaryValueAxis().method_43(AxisFlag.const_2);
            if (value && !chart.get_CategoryAxis().method_51() && !chart.get_SecondaryCategoryAxis().method_51() && chart.get_SecondaryValueAxis().method_44() == 0)
            {
                chart.get_SecondaryCategoryAxis().method_45(AxisFlag.const_1);
            }
            return;
        }
        // An existing group on the target side must be smethod_3-compatible with this series's
        // type; otherwise an exception is thrown.
        if (!ChartElementRules.smethod_3(existing.method_12(), seriesData.method_12()))
        {
            throw new FormulaException(ErrorCode2.const_0, "Some chart types could not be combined with other chart types");
        }
        // Same reuse order as SetChartType: exact type match first, then an smethod_2-compatible
        // group retyped to this series's type. If neither is found, a new group seeded from the
        // current one is appended.
        foreach (Annotation2 item in chart.chartGroups)
        {
            if (item.method_17() != value)
            {
                continue;
            }
            if (item.method_12() == seriesData.method_12())
            {
                seriesData = item;
                return;
            }
            if (ChartElementRules.smethod_2(item.method_12(), seriesData.method_12()))
            {
                item.method_13(seriesData.method_12());
                seriesData = item;
                return;
            }
        }
        Annotation2 newGroup = new Annotation2(chart.chartGroups);
        newGroup.method_7(seriesData);
        newGroup.method_18(value);
        seriesData = newGroup;
        chart.chartGroups.method_4(newGroup);
    }

    /// <summary>
    /// The boolean argument separates the two axes: false here, true for GetErrorBarsY. Both
    /// objects are created on demand.
    /// </summary>
    public ErrorBar2 GetErrorBarsX()
    {
        if (errorBarsX == null)
        {
            errorBarsX = new ErrorBar2(this, false);
        }
        return errorBarsX;
    }

    internal ErrorBar2 PeekErrorBarsX()
    {
        return errorBarsX;
    }

    public ErrorBar2 GetErrorBarsY()
    {
        if (errorBarsY == null)
        {
            errorBarsY = new ErrorBar2(this, true);
        }
        return errorBarsY;
    }

    internal ErrorBar2 PeekErrorBarsY()
    {
        return errorBarsY;
    }

    /// <summary>
    /// The accessors from here through SetExplosion read and write the shared group directly, and
    /// none of them create the per-series override. Series that share the group see each other's
    /// changes.
    /// </summary>
    public bool GetHasLeaderLines()
    {
        return seriesData.method_19();
    }

    public void SetHasLeaderLines(bool value)
    {
        seriesData.method_20(value);
    }

    public FillFormat2 GetTrendLineRef()
    {
        return seriesData.method_22();
    }

    public bool GetIsExploded()
    {
        return seriesData.method_23();
    }

    public void SetIsExploded(bool value)
    {
        seriesData.method_24(value);
    }

    public FillFormat2 GetBubbleRef()
    {
        return seriesData.method_26();
    }

    public bool GetHasShadow()
    {
        return seriesData.method_27();
    }

    public void SetHasShadow(bool value)
    {
        seriesData.method_28(value);
    }

    public FillFormat2 GetErrorRef()
    {
        return seriesData.method_30();
    }

    public bool GetHasBorder()
    {
        return seriesData.method_31();
    }

    public void SetHasBorder(bool value)
    {
        seriesData.method_32(value);
    }

    public TitleFormatContainer GetPlotArea()
    {
        return seriesData.method_34();
    }

    public TitleFormatContainer GetAxisArea()
    {
        return seriesData.method_35();
    }

    public bool GetIsSmoothed()
    {
        return seriesData.method_38();
    }

    public void SetIsSmoothed(bool value)
    {
        seriesData.method_39(value);
    }

    public short GetGapWidth()
    {
        return (short)seriesData.method_40();
    }

    public void SetGapWidth(short value)
    {
        seriesData.method_41(value);
    }

    public short GetOverlap()
    {
        return (short)seriesData.method_42();
    }

    public void SetOverlap(short value)
    {
        seriesData.method_43(value);
    }

    public short GetFirstSliceAngle()
    {
        return (short)seriesData.method_44();
    }

    public void SetFirstSliceAngle(short value)
    {
        seriesData.method_45(value);
    }

    public short GetHoleSize()
    {
        return (short)seriesData.method_46();
    }

    public void SetHoleSize(short value)
    {
        seriesData.method_47(value);
    }

    public SplitKind GetMarkerStyle()
    {
        return seriesData.method_48();
    }

    /// <summary>
    /// Setting the style also resets the group's method_53 flag to false.
    /// </summary>
    public void SetMarkerStyle(SplitKind value)
    {
        seriesData.method_49(value);
        seriesData.method_53(false);
    }

    public double GetBubbleScale()
    {
        return seriesData.method_50();
    }

    public void SetBubbleScale(double value)
    {
        seriesData.method_51(value);
    }

    public bool GetShowNegativeBubbles()
    {
        return seriesData.method_52();
    }

    public int GetExplosion()
    {
        return seriesData.method_54();
    }

    public void SetExplosion(int value)
    {
        seriesData.method_55(value);
    }

    public BubbleSizeKind GetLabelAlignment()
    {
        return seriesData.method_56();
    }

    public void SetLabelAlignment(BubbleSizeKind value)
    {
        seriesData.method_57(value);
    }

    public bool GetShowLegendKey()
    {
        return seriesData.method_58();
    }

    public void SetShowLegendKey(bool value)
    {
        seriesData.method_59(value);
    }

    public int GetLabelOffset()
    {
        return seriesData.method_60();
    }

    public void SetLabelOffset(int value)
    {
        seriesData.method_61(value);
    }

    /// <summary>
    /// Same fallback order as the other format readers: the override's spacing object, then the
    /// group's, then 0.
    /// </summary>
    public int GetTrendLineCount()
    {
        if (seriesSettings != null && seriesSettings.GetSpacing() != null)
        {
            return seriesSettings.GetSpacing().method_1();
        }
        if (seriesData.method_5() != null && seriesData.method_3().GetSpacing() != null)
        {
            return seriesData.method_3().get_Spacing().method_1();
        }
        return 0;
    }

    /// <summary>
    /// Accepted only when the group's type passes smethod_4 or smethod_14; other types ignore the
    /// call. The write goes to the override, which is created if needed.
    /// </summary>
    public void SetBubbleSizeScale(int value)
    {
        if (ChartElementRules.smethod_4(seriesData.method_12()) || ChartElementRules.smethod_14(seriesData.method_12()))
        {
            GetSeriesSettings().get_Spacing().method_2(value);
        }
    }

    /// <summary>
    /// Mirrors the checks in GetTrendLineCount, so whenever this returns true, that count is 0.
    /// </summary>
    internal bool HasNoTrendLines()
    {
        if (seriesSettings != null && seriesSettings.GetSpacing() != null)
        {
            return false;
        }
        if (seriesData.method_5() != null && seriesData.method_3().GetSpacing() != null)
        {
            return false;
        }
        return true;
    }

    public bool GetIsFilled()
    {
        return seriesData.method_64();
    }

    public void SetIsFilled(bool value)
    {
        seriesData.method_65(value);
    }

    public bool GetHasDropLines()
    {
        return seriesData.method_66();
    }

    public void SetHasDropLines(bool value)
    {
        seriesData.method_67(value);
    }

    /// <summary>
    /// isHidden is one of the flags that CopyFrom carries over.
    /// </summary>
    internal bool GetIsHidden()
    {
        return isHidden;
    }

    internal void SetIsHidden(bool value)
    {
        isHidden = value;
    }

    internal bool GetIsInverted()
    {
        return isInverted;
    }

    internal void SetIsInverted(bool value)
    {
        isInverted = value;
    }

    internal bool GetIsRecalculated()
    {
        return isRecalculated;
    }

    internal void SetIsRecalculated(bool value)
    {
        isRecalculated = value;
    }

    internal int GetSourceIndex()
    {
        return sourceIndex;
    }

    internal void SetSourceIndex(int value)
    {
        sourceIndex = value;
    }

    internal CellRange2 GetTrendLine()
    {
        return trendLine;
    }

    internal void SetTrendLine(CellRange2 value)
    {
        trendLine = value;
    }

    /// <summary>
    /// Reads from the group, whereas PeekTrendLineValues returns the field that CopyFrom assigns,
    /// so the two can differ.
    /// </summary>
    public FillFormat2 GetTrendLineValues()
    {
        return seriesData.method_68();
    }

    internal FillFormat2 PeekTrendLineValues()
    {
        return trendLineValues;
    }

    /// <summary>
    /// Created on demand against the group's method_0().method_1() owner, the same way CopyFrom
    /// builds it. This needs an assigned group.
    /// </summary>
    internal EffectFormat GetLabelFormat()
    {
        if (labelFormat == null)
        {
            labelFormat = new EffectFormat(seriesData.method_0().method_1(), this, EffectType.const_16);
        }
        return labelFormat;
    }

    /// <summary>
    /// Linear scan that compares by reference. A series not in its collection gets position 0,
    /// which is indistinguishable from the first series. For example, with three series and this
    /// one last, the result is 2; if it is absent, the loop stops at 3 and 0 is returned.
    /// </summary>
    internal int GetSeriesPosition()
    {
        int i;
        for (i = 0; i < GetSeriesCollection().Count && seriesCollection.method_2(i) != this; i++)
        {
        }
        if (GetSeriesCollection().Count <= i)
        {
            return 0;
        }
        return i;
    }

    /// <summary>
    /// Looks up the chart-level entry at this series's position, as found by GetSeriesPosition.
    /// </summary>
    public PointFormat GetSeriesAt()
    {
        return GetSeriesCollection().method_25().get_DataPointSet().method_85().method_0(GetSeriesPosition());
    }

    /// <summary>
    /// Returns null instead of going further when the chart's data point set has no method_90
    /// object.
    /// </summary>
    internal PointFormat ResolveSeriesAt()
    {
        if (GetSeriesCollection().method_25().get_DataPointSet().method_90() == null)
        {
            return null;
        }
        return GetSeriesCollection().method_25().get_DataPointSet().method_85().method_2(GetSeriesPosition());
    }

    /// <summary>
    /// Same fallback chain as the other readers: the override's IsLocked, then the group format
    /// object's IsLocked, then false.
    /// </summary>
    internal bool HasPrimaryAxisOverride()
    {
        if (seriesSettings == null)
        {
            if (seriesData.method_5() != null)
            {
                return seriesData.method_3().IsLocked;
            }
            return false;
        }
        return seriesSettings.IsLocked;
    }

    /// <summary>
    /// Lazily created against the chart itself, unlike GetLabelFormat, which binds to the group's
    /// owner.
    /// </summary>
    public EffectFormat GetBorderFormat()
    {
        if (borderFormat == null)
        {
            borderFormat = new EffectFormat(seriesCollection.method_25(), this, EffectType.const_8);
        }
        return borderFormat;
    }

    internal EffectFormat PeekBorderFormat()
    {
        return borderFormat;
    }

    /// <summary>
    /// Created only while the chart type is const_78; for other types this returns null unless an
    /// object was created earlier.
    /// </summary>
    internal LayoutNode GetErrorBarSettings()
    {
        if (GetChartType() == ChartCommand.const_78 && errorBarSettings == null)
        {
            errorBarSettings = new LayoutNode(seriesCollection.method_25());
        }
        return errorBarSettings;
    }

    /// <summary>
    /// This and the remaining flags and strings are plain storage with no side effects. CopyFrom
    /// does not copy them, nor pointIndex, displayIndex or seriesName.
    /// </summary>
    internal bool GetIsWireframe()
    {
        return isWireframe;
    }

    internal void SetIsWireframe(bool value)
    {
        isWireframe = value;
    }

    internal bool GetIsAutoFormat()
    {
        return isAutoFormat;
    }

    internal void SetIsAutoFormat(bool value)
    {
        isAutoFormat = value;
    }

    internal int GetPointIndex()
    {
        return pointIndex;
    }

    internal void SetPointIndex(int value)
    {
        pointIndex = value;
    }

    internal bool GetIsVaryColors()
    {
        return isVaryColors;
    }

    internal void SetIsVaryColors(bool value)
    {
        isVaryColors = value;
    }

    internal bool GetIsLineSmooth()
    {
        return isLineSmooth;
    }

    internal void SetIsLineSmooth(bool value)
    {
        isLineSmooth = value;
    }

    internal string GetLabelFormatString()
    {
        return labelFormatString;
    }

    internal void SetLabelFormatString(string value)
    {
        labelFormatString = value;
    }

    internal string GetCategoryText()
    {
        return categoryText;
    }

    internal void SetCategoryText(string value)
    {
        categoryText = value;
    }
}
