/*
 * Holds the state of one chart on a worksheet and drives its main jobs: type-dependent defaults,
 * refreshing series data, copying, assigning font indexes, preparing token blocks and rendering.
 * Every constructor links the chart to its workbook, worksheet and drawing objects and creates the
 * layout, series collection, plot area and the four main axes. Among the constructors only the
 * typed one runs InitializeChartType, which builds the chart group list that StartAngle and
 * GapWidth read through group 0. RefreshSeriesReferences rewrites each series' category and value
 * buffers from their cell data, or hands the work to a defined name when DataRange is set.
 * RebuildConnectors walks every element that carries a FontRecord in a fixed order and gives each
 * font an index in a shared list, using connectorList and the pass-local processedConnectors as
 * shared state. Each rendering and saving method creates a GraphicsQuality renderer and disposes
 * it when the call ends.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using MellaRio;
using MellaRio.Core.Converter.Exporting.EMF;

internal class ChartModel2
{
    /// <summary>
    /// Holds cached XML for the color scheme. SetColorScheme clears CachedXml after a valid change,
    /// and CopyFrom copies it only when the source has a cached value; set_ColorScheme leaves it
    /// alone.
    /// </summary>
    internal ColorSchemeCache formatInfo;
    internal ArrayList pendingItems;
    internal bool needsRefresh;
    internal Stream outputStream;
    /// <summary>
    /// Separate from get_IsLocked, which reads bit value 4 of flags and never consults this field.
    /// </summary>
    internal bool isLocked;

    internal Stream get_OutputStream()
    {
        return outputStream;
    }

    internal void set_OutputStream(Stream value)
    {
        outputStream = value;
    }

    internal int get_ColorScheme()
    {
        return colorScheme;
    }

    /// <summary>
    /// Values outside 1 to 48 are ignored without an error. Unlike SetColorScheme, this leaves
    /// formatInfo's cached XML in place.
    /// </summary>
    internal void set_ColorScheme(int value)
    {
        if (value >= 1 && value <= 48)
        {
            colorScheme = value;
        }
    }

    internal int ReadColorScheme()
    {
        return colorScheme;
    }

    public int GetColorScheme()
    {
        return colorScheme;
    }

    /// <summary>
    /// Uses the same range check as set_ColorScheme, so for example 0 or 49 is dropped silently. A
    /// stored change also discards the cached XML when formatInfo exists.
    /// </summary>
    public void SetColorScheme(int value)
    {
        if (value >= 1 && value <= 48)
        {
            colorScheme = value;
            if (formatInfo != null)
            {
                formatInfo.CachedXml = null;
            }
        }
    }

    /// <summary>
    /// Creates the table on first use and returns that same table on every later call.
    /// </summary>
    internal Hashtable get_CustomProperties()
    {
        if (customProperties == null)
        {
            customProperties = new Hashtable();
        }
        return customProperties;
    }

    public ChartLayoutInfo get_Layout()
    {
        return layout;
    }

    /// <summary>
    /// Creates the list on first use, whereas GetElementList returns the field as it is and may
    /// return null.
    /// </summary>
    internal ArrayList get_ElementList()
    {
        if (elementList == null)
        {
            elementList = new ArrayList();
        }
        return elementList;
    }

    internal ArrayList GetElementList()
    {
        return elementList;
    }

    public bool get_IsAutoTitle()
    {
        return isAutoTitle;
    }

    public void set_IsAutoTitle(bool value)
    {
        isAutoTitle = value;
    }

    public string get_DataRange()
    {
        return dataRange;
    }

    public void set_DataRange(string value)
    {
        dataRange = value;
    }

    /// <summary>
    /// Treats null and the empty string alike. RefreshSeriesReferences uses this to choose between
    /// the named-range path and rebuilding each series.
    /// </summary>
    internal bool HasDataRange()
    {
        return dataRange != null && dataRange != "";
    }

    internal void SetDataRange(string value)
    {
        dataRange = value;
    }

    /// <summary>
    /// When a data range is set, the whole refresh goes to ResolveDataReference and no series
    /// buffer is rebuilt here. Otherwise each series has its category and value buffers rebuilt,
    /// but only when the buffer exists and holds at least one data element. A series whose buffer
    /// is null or empty is left untouched.
    /// </summary>
    internal void RefreshSeriesReferences()
    {
        if (HasDataRange())
        {
            ResolveDataReference();
            return;
        }
        // Computed once before the loop, so every series' category rebuild gets the flag as it
        // stood before any buffer was rebuilt.
        bool hasDirtyValues = HasDirtyValues();
        for (int i = 0; i < get_SeriesCollection().Count; i++)
        {
            ChartSeries4 series = get_SeriesCollection().GetAt(i);
            if (series.CategoryReference() != null && series.CategoryReference().GetData() != null && series.CategoryReference().GetData().Length != 0)
            {
                RebuildCategories(hasDirtyValues, series.CategoryReference());
            }
            if (series.ValueReference() != null && series.ValueReference().GetData() != null && series.ValueReference().GetData().Length != 0)
            {
                RebuildValues(series.ValueReference());
            }
        }
    }

    /// <summary>
    /// Turns the cells behind a value buffer into a comma-joined list of number texts and stores
    /// the pieces back as the buffer's items. Cells of Currency, DateTime or Number type contribute
    /// GetNumberText(); every other type contributes "0". While IsDefaultStyle is on, cells that
    /// are not visible are skipped. Example: visible cells 1.5, "abc" and 4 give "1.5,0,4", which
    /// splits into the three strings "1.5", "0" and "4". If nothing is collected, the items are set
    /// to null.
    /// </summary>
    private void RebuildValues(IRecordBuffer buffer)
    {
        bool flagged = false;
        StringBuilder builder = new StringBuilder(50);
        ArrayList items = buffer.ReadFlaggedItems(true, false, ref flagged);
        if (items != null && items.Count != 0)
        {
            // first decides the separator, so the first kept cell gets no leading comma; skipped
            // hidden cells leave it unchanged.
            bool first = true;
            for (int i = 0; i < items.Count; i++)
            {
                ReadResult result = (ReadResult)items[i];
                if (!get_IsDefaultStyle() || result.IsVisible)
                {
                    string text = "0";
                    if (result.ValueType == CellValueType.Currency || result.ValueType == CellValueType.DateTime || result.ValueType == CellValueType.Number)
                    {
                        text = result.GetNumberText();
                    }
                    if (first)
                    {
                        builder.Append(text);
                    }
                    else
                    {
                        builder.Append("," + text);
                    }
                    first = false;
                }
            }
            // Removes the whole run of commas at the end, so trailing empty texts do not become
            // trailing empty items after Split; for example "1,2,," becomes "1,2".
            TrimTrailing(builder, ',');
        }
        string joined = builder.ToString();
        // An empty result gives the buffer null rather than an empty list.
        if (joined.Length != 0)
        {
            ArrayList values = new ArrayList();
            values.AddRange(joined.Split(','));
            buffer.SetItems(values);
            return;
        }
        buffer.SetItems(null);
    }

    /// <summary>
    /// Builds category labels for a category buffer and stores them as its items. ReadItems reports
    /// through levelCount how many label levels the data has. With one level, each kept cell gives
    /// its text, or an empty string for an empty cell, joined by commas as in RebuildValues. With
    /// several levels, items holds one ArrayList per level, and the labels each column has across
    /// all levels are stacked into one string separated by "\n". includeDirty is passed on as
    /// ReadItems' first argument.
    /// </summary>
    private void RebuildCategories(bool includeDirty, IRecordBuffer buffer)
    {
        // If ReadItems leaves this value unchanged, the single-level branch is taken.
        int levelCount = 1;
        StringBuilder builder = new StringBuilder(50);
        ArrayList items = buffer.ReadItems(includeDirty, false, ref levelCount);
        if (items != null && items.Count != 0)
        {
            if (levelCount == 1)
            {
                bool first = true;
                for (int i = 0; i < items.Count; i++)
                {
                    ReadResult result = (ReadResult)items[i];
                    // The visibility filter applies only in this single-level branch; the
                    // multi-level branch below keeps every cell.
                    if (!get_IsDefaultStyle() || result.IsVisible)
                    {
                        string text = "";
                        if (!result.IsEmpty && result.GetText() != "")
                        {
                            text = result.GetText();
                        }
                        if (first)
                        {
                            builder.Append(text);
                        }
                        else
                        {
                            builder.Append("," + text);
                        }
                        first = false;
                    }
                }
                // Trailing empty categories are dropped here: "A,B,," becomes "A,B" and yields two
                // items, while a leading empty one survives, so ",B" yields "" and "B".
                TrimTrailing(builder, ',');
            }
            else
            {
                int count = items.Count;
                // The column count comes from the first level. Each later entry picks its column
                // by its position in its level, so no level may have more entries than the first.
                int columnCount = ((ArrayList)items[0]).Count;
                ArrayList columns = new ArrayList(columnCount);
                for (int j = 0; j < columnCount; j++)
                {
                    columns.Add(new StringBuilder());
                }
                // Levels are walked from last to first, so the last level's text starts each
                // column and earlier levels follow after "\n". Example: items[0] = {"Q1","Q2"} and
                // items[1] = {"A","B"} give columns "A\nQ1" and "B\nQ2", joined as "A\nQ1,B\nQ2".
                for (int k = count - 1; k >= 0; k--)
                {
                    ArrayList level = (ArrayList)items[k];
                    for (int l = 0; l < level.Count; l++)
                    {
                        ReadResult result = (ReadResult)level[l];
                        string text = "";
                        if (!result.IsEmpty && result.GetText() != "")
                        {
                            text = result.GetText();
                        }
                        StringBuilder column = (StringBuilder)columns[l];
                        if (k == count - 1)
                        {
                            column.Append(text);
                        }
                        else
                        {
                            column.Append("\n" + text);
                        }
                    }
                }
                for (int m = 0; m < columnCount; m++)
                {
                    StringBuilder column = (StringBuilder)columns[m];
                    // Removes trailing "\n" left by empty texts from the earlier levels, so "A\n"
                    // becomes "A".
                    TrimTrailing(column, '\n');
                    if (m == 0)
                    {
                        builder.Append(column.ToString());
                    }
                    else
                    {
                        builder.Append("," + column.ToString());
                    }
                }
            }
        }
        // Split on ',' separates columns, not levels, because levels are joined by "\n". A label
        // text that contains a comma is split at that comma as well.
        string joined = builder.ToString();
        if (joined.Length != 0)
        {
            ArrayList values = new ArrayList();
            values.AddRange(joined.Split(','));
            buffer.SetItems(values);
            return;
        }
        buffer.SetItems(null);
    }

    /// <summary>
    /// Removes every trailing occurrence of the character, not just one, and stops at the first
    /// other character. A builder made up only of that character ends up empty.
    /// </summary>
    private void TrimTrailing(StringBuilder builder, char trailing)
    {
        while (builder.Length > 0)
        {
            if (builder[builder.Length - 1] != trailing)
            {
                break;
            }
            builder.Remove(builder.Length - 1, 1);
        }
    }

    /// <summary>
    /// Returns true at the first series whose value buffer reports GetIsDirty. Series without a
    /// value buffer are skipped, and an empty collection gives false.
    /// </summary>
    private bool HasDirtyValues()
    {
        bool result = false;
        int i = 0;
        while (i < get_SeriesCollection().Count)
        {
            IRecordBuffer values = get_SeriesCollection().GetAt(i).ValueReference();
            if (values == null || !values.GetIsDirty())
            {
                i++;
                continue;
            }
            result = true;
            break;
        }
        return result;
    }

    /// <summary>
    /// Parses dataRange as an optional "[...]" prefix, an optional sheet name before the last '!',
    /// and a defined name, then applies that name to this chart. Example: "'Q 1'!Sales" splits at
    /// the last '!' into "'Q 1'", which loses its first and last characters to become "Q 1", and
    /// the name "Sales". Without a '!', the chart's own worksheet is searched. The method returns
    /// silently when the prefix has no ']', when the sheet is not found or when no name matches.
    /// </summary>
    public void ResolveDataReference()
    {
        NameRecord nameRecord = null;
        if (dataRange != null && !(dataRange == ""))
        {
            string reference = dataRange;
            int index = -1;
            // Everything up to and including the last ']' is discarded before the sheet name is
            // looked for.
            if (reference[0] == '[')
            {
                index = reference.LastIndexOf(']');
                if (index == -1)
                {
                    return;
                }
                reference = reference.Substring(index + 1);
            }
            index = reference.LastIndexOf('!');
            Worksheet4 sheet = worksheet;
            string sheetName = sheet.GetName();
            if (index != -1)
            {
                sheetName = reference.Substring(0, index);
                // Only the first character is tested; when it is a quote, both the first and the
                // last characters are removed.
                if (sheetName[0] == '\'')
                {
                    sheetName = sheetName.Substring(1, sheetName.Length - 2);
                }
                sheet = workbook.FindSheet(sheetName);
                if (sheet == null)
                {
                    return;
                }
                reference = reference.Substring(index + 1);
            }
            // The sheet name is quoted again only when StringHelper.NeedsQuoting says so. The
            // result is passed to ApplyToChart, so a name that was read with quotes keeps them
            // only if it needs them.
            bool needsQuotes = StringHelper.NeedsQuoting(sheetName);
            string quotedName = sheetName;
            if (needsQuotes)
            {
                quotedName = "'" + quotedName + "'";
            }
            int i = 0;
            while (sheet.Names != null && i < sheet.Names.Count)
            {
                // Name lookup ignores case and takes the first match in the sheet's Names
                // collection; a null collection counts as no names.
                if (string.Compare(sheet.Names.GetAt(i).GetName(), reference, ignoreCase: true) == 0)
                {
                    nameRecord = sheet.Names.GetAt(i);
                    break;
                }
                i++;
            }
            if (nameRecord == null)
            {
                return;
            }
            // The name's updating flag is turned on just for the ApplyToChart call and turned off
            // once it returns.
            nameRecord.SetUpdating(true);
            nameRecord.ApplyToChart(this, quotedName);
            nameRecord.SetUpdating(false);
        }
    }

    internal byte get_Flags()
    {
        return flags;
    }

    internal void set_Flags(byte value)
    {
        flags = value;
    }

    public EmptyCellsKind get_LabelPosition()
    {
        return labelPosition;
    }

    public void set_LabelPosition(EmptyCellsKind value)
    {
        labelPosition = value;
    }

    /// <summary>
    /// Reads bit value 2 of flags. The default flags value of 2 makes this true for a new chart.
    /// </summary>
    public bool get_IsDefaultStyle()
    {
        return (flags & 2) != 0;
    }

    /// <summary>
    /// 253 is the byte mask with only bit value 2 cleared, so turning this off leaves bit value 4,
    /// which backs IsLocked, untouched.
    /// </summary>
    public void set_IsDefaultStyle(bool value)
    {
        if (value)
        {
            flags |= 2;
        }
        else
        {
            flags &= 253;
        }
    }

    public string get_DisplayTitle()
    {
        return get_Layout().GetTitle();
    }

    public void set_DisplayTitle(string value)
    {
        get_Layout().SetTitle(value);
    }

    /// <summary>
    /// The bit is read inverted: the chart counts as locked while bit value 4 of flags is clear.
    /// With the default flags value of 2 a new chart is locked, unless InitializeChartType finds a
    /// chart-kind worksheet and sets the bit.
    /// </summary>
    public bool get_IsLocked()
    {
        return (get_Flags() & 4) == 0;
    }

    /// <summary>
    /// Clears bit value 4 with the mask 251, then sets it again only for false. Example: flags 6
    /// with true gives 6 &amp; 251 = 2, locked; flags 2 with false gives 2 | 4 = 6, unlocked.
    /// </summary>
    public void set_IsLocked(bool value)
    {
        set_Flags((byte)(get_Flags() & 251));
        if (!value)
        {
            set_Flags((byte)(get_Flags() | 4));
        }
    }

    internal bool isValid = true;
    /// <summary>
    /// -1 lies outside the 1 to 48 range the setters accept, so this value can only come from
    /// construction or from a source copied by CopyFrom.
    /// </summary>
    private int colorScheme = -1;
    /// <summary>
    /// Bit value 2 backs IsDefaultStyle and bit value 4 backs IsLocked, read inverted. The whole
    /// byte is also exposed through get_Flags and set_Flags and is copied by CopyFrom.
    /// </summary>
    private byte flags = 2;
    /// <summary>
    /// The constructors that do not take a type leave chartType at Code14.
    /// </summary>
    private ChartCommand chartType = ChartCommand.Code14;
    private bool isLegendVisible = true;
    private bool isAnimated = true;
    private int maxGapWidth = 150;
    /// <summary>
    /// InitializeChartType overwrites these 3D view values for some types; other changes go through
    /// the range-checked setters.
    /// </summary>
    private int rotation = 20;
    private int elevation = 15;
    private bool isRightAngled = true;
    private bool isRoundedCorners = true;
    private short heightPercent = 100;
    private short perspective = 30;
    private int chartSize = 100;
    /// <summary>
    /// Both start at 1.0. CopyFrom copies them; otherwise only set_ZoomX and set_ZoomY change them.
    /// </summary>
    private double zoomX = 1.0;
    private double zoomY = 1.0;
    private bool isSortable = true;
    private bool isFilterable = true;
    private bool isPrintable = true;
    private bool isEditable = true;
    private bool isSelectable = true;

    internal bool get_IsAutoSize()
    {
        return isAutoSize;
    }

    internal void set_IsAutoSize(bool value)
    {
        isAutoSize = value;
    }

    private Hashtable customProperties;

    private ChartLayoutInfo layout;

    private ArrayList elementList;

    private bool isAutoTitle;

    private bool isAutoSize;

    private ChartRenderHandler renderHandler;

    private string dataRange;

    private EmptyCellsKind labelPosition;

    private Workbook3 workbook;

    private Worksheet4 worksheet;

    private DrawingObjectCollection seriesData;

    private PlotFillMode fillMode;

    internal ChartGroupList chartGroups;

    private PointCollection2 seriesCollection;

    private ChartTitle2 chartTitle;

    private ChartTitle2 subtitle;

    private PlotAreaNode plotMargins;

    private GridCell selectionState;

    private ChartAxis3 categoryAxis;

    private ChartAxis3 valueAxis;

    private ChartAxis3 secondaryValueAxis;

    private ChartAxis3 secondaryCategoryAxis;

    private ChartAxis3 seriesAxis;

    private ChartSeries3 dataPointSet;

    private DataTableFormat pictureFill;

    private bool usePictureFill;

    private bool layoutApplied;

    private ChartFormatBase dataLabels;

    private SeriesFillFormat textFormat;

    private SeriesFillFormat secondaryTextFormat;

    private bool isFilled;

    private ArrayList connectorList;

    private ArrayList processedConnectors;

    private PageSetup2 chartOptions;

    internal int sheetIndex;

    private ChartKind2 styleKind;

    private StyleSheetRecord styleSheet;

    private bool isAntiAliased;

    private ushort sortOrder;

    private bool isAutoScale;

    private bool? isCrossed;

    private string caption;

    /// <summary>
    /// Creates a new chart of the given type. Besides the shared setup, it resets the plot area
    /// defaults, makes the value axis line use the theme, places the tick labels of both secondary
    /// axes at Low, and then runs InitializeChartType, which builds the chart group list from the
    /// type.
    /// </summary>
    internal ChartModel2(Worksheet4 sheet, ChartCommand type)
    {
        workbook = sheet.GetWorkbook();
        worksheet = sheet;
        // Auto size is on only when the workbook settings are not XML format; all three
        // constructors use the same rule.
        isAutoSize = !sheet.GetWorkbook().GetSettings().IsXmlFormat();
        layout = new ChartLayoutInfo(sheet.GetDrawingObjects(), this);
        seriesCollection = new PointCollection2(this);
        selectionState = new GridCell(this);
        plotMargins = new PlotAreaNode(this);
        plotMargins.ResetDefaults();
        categoryAxis = new ChartAxis3(AxisType2.Category, true, this);
        valueAxis = new ChartAxis3(AxisType2.Value, true, this);
        valueAxis.GetLineFormat().SetUseTheme(true);
        secondaryValueAxis = new ChartAxis3(AxisType2.Value, false, this);
        secondaryCategoryAxis = new ChartAxis3(AxisType2.Category, false, this);
        secondaryValueAxis.SetTickLabelPosition(TickLabelPlacement.Low);
        secondaryCategoryAxis.SetTickLabelPosition(TickLabelPlacement.Low);
        // chartType must be assigned before InitializeChartType runs, because that method branches
        // on it throughout.
        chartType = type;
        InitializeChartType();
    }

    /// <summary>
    /// Does not run InitializeChartType, so chartType stays Code14 and chartGroups starts empty.
    /// Group 0, which StartAngle and GapWidth read, exists only once a group has been added.
    /// </summary>
    internal ChartModel2(Worksheet4 sheet)
    {
        workbook = sheet.GetWorkbook();
        worksheet = sheet;
        isAutoSize = !sheet.GetWorkbook().GetSettings().IsXmlFormat();
        layout = new ChartLayoutInfo(sheet.GetDrawingObjects(), this);
        seriesCollection = new PointCollection2(this);
        selectionState = new GridCell(this);
        plotMargins = new PlotAreaNode(this);
        categoryAxis = new ChartAxis3(AxisType2.Category, true, this);
        valueAxis = new ChartAxis3(AxisType2.Value, true, this);
        secondaryValueAxis = new ChartAxis3(AxisType2.Value, false, this);
        secondaryCategoryAxis = new ChartAxis3(AxisType2.Category, false, this);
        chartGroups = new ChartGroupList(this);
    }

    /// <summary>
    /// Same as the worksheet-only constructor, except that the layout is bound to the given drawing
    /// object collection instead of the worksheet's own.
    /// </summary>
    internal ChartModel2(Worksheet4 sheet, DrawingObjectCollection drawingObjects)
    {
        workbook = sheet.GetWorkbook();
        worksheet = sheet;
        isAutoSize = !sheet.GetWorkbook().GetSettings().IsXmlFormat();
        layout = new ChartLayoutInfo(drawingObjects, this);
        seriesCollection = new PointCollection2(this);
        selectionState = new GridCell(this);
        plotMargins = new PlotAreaNode(this);
        categoryAxis = new ChartAxis3(AxisType2.Category, true, this);
        valueAxis = new ChartAxis3(AxisType2.Value, true, this);
        secondaryValueAxis = new ChartAxis3(AxisType2.Value, false, this);
        secondaryCategoryAxis = new ChartAxis3(AxisType2.Category, false, this);
        chartGroups = new ChartGroupList(this);
    }

    /// <summary>
    /// Applies the defaults that depend on chartType and rebuilds the chart group list from
    /// scratch. It runs from the typed constructor and again from set_ChartType on each type
    /// change, so groups added earlier are discarded.
    /// </summary>
    private void InitializeChartType()
    {
        // This only ever sets bit value 4; nothing here clears it, so a bit set earlier survives a
        // later type change.
        if (worksheet.GetKind() == WorksheetKind.Chart)
        {
            flags = (byte)(flags | 4);
        }
        // Types with a hidden plot area get a plot border that does not use the theme and a hidden
        // annotation. Of the other types, only those that have axes and are not radial get a text
        // format created here.
        if (ChartElementRules.IsPlotAreaHidden(chartType))
        {
            plotMargins.GetOrCreateBorder().SetUseTheme(false);
            plotMargins.GetOrCreateAnnotation().SetVisibility(ElementVisibility.Hidden);
        }
        else if (ChartElementRules.HasAxes(chartType) && !ChartElementRules.IsRadialType(chartType))
        {
            textFormat = new SeriesFillFormat(this);
        }
        // Only the listed types overwrite these 3D fields. For every other type the fields keep
        // whatever values they already held, including values set for a previous type.
        switch (chartType)
        {
            case ChartCommand.Code71:
            case ChartCommand.Code72:
                isRightAngled = false;
                elevation = 90;
                rotation = 0;
                perspective = 0;
                break;
            case ChartCommand.Code3:
            case ChartCommand.Code43:
            case ChartCommand.Code69:
            case ChartCommand.Code70:
                isRightAngled = false;
                break;
            case ChartCommand.Code45:
            case ChartCommand.Code48:
                rotation = 0;
                isRightAngled = false;
                break;
        }
        chartGroups = new ChartGroupList(this);
        Annotation2 group = null;
        // Code65 and Code66 get one stacked Code37 group, and Code66's is also percent. Code67 and
        // Code68 show the secondary value axis and get a Code14 group followed by a stacked Code37
        // group; Code68's second group also has gap width 100 and percent on. Every other type
        // gets a single group of its own type.
        switch (chartType)
        {
            case ChartCommand.Code65:
                group = new Annotation2(chartGroups, ChartCommand.Code37, false);
                group.SetIsStacked(true);
                chartGroups.Add(group);
                break;
            case ChartCommand.Code66:
                group = new Annotation2(chartGroups, ChartCommand.Code37, false);
                group.SetIsStacked(true);
                group.SetIsPercent(true);
                chartGroups.Add(group);
                break;
            case ChartCommand.Code67:
                get_SecondaryValueAxis().SetIsVisible(true);
                group = new Annotation2(chartGroups, ChartCommand.Code14, false);
                chartGroups.Add(group);
                group = new Annotation2(chartGroups, ChartCommand.Code37, true);
                group.SetIsStacked(true);
                chartGroups.Add(group);
                break;
            case ChartCommand.Code68:
                get_SecondaryValueAxis().SetIsVisible(true);
                group = new Annotation2(chartGroups, ChartCommand.Code14, false);
                chartGroups.Add(group);
                group = new Annotation2(chartGroups, ChartCommand.Code37, true);
                group.SetIsStacked(true);
                group.SetGapWidth(100);
                group.SetIsPercent(true);
                chartGroups.Add(group);
                break;
            default:
                group = new Annotation2(chartGroups, chartType, false);
                chartGroups.Add(group);
                break;
        }
    }

    internal Workbook3 get_Workbook()
    {
        return workbook;
    }

    internal Worksheet4 get_Worksheet()
    {
        return worksheet;
    }

    internal ChartElementRules get_DataCache()
    {
        return worksheet.GetDataCache();
    }

    /// <summary>
    /// Creates the collection on first use, with -1 as its last argument. GetSeriesDataRaw returns
    /// the field without creating it, and NegateBinaryBlocks uses it to test whether any data
    /// exists.
    /// </summary>
    public DrawingObjectCollection get_SeriesData()
    {
        if (seriesData == null)
        {
            seriesData = new DrawingObjectCollection(workbook, worksheet, workbook.GetDrawingGroup(), this, -1);
        }
        return seriesData;
    }

    internal DrawingObjectCollection GetSeriesDataRaw()
    {
        return seriesData;
    }

    internal void SetSeriesData(DrawingObjectCollection value)
    {
        seriesData = value;
    }

    public PlotFillMode get_FillMode()
    {
        return fillMode;
    }

    public void set_FillMode(PlotFillMode value)
    {
        fillMode = value;
    }

    internal bool get_IsOffset()
    {
        return isOffset;
    }

    internal void set_IsOffset(bool value)
    {
        isOffset = value;
    }

    public ChartCommand get_ChartType()
    {
        return chartType;
    }

    /// <summary>
    /// Setting the type the chart already has does nothing. A change updates axis label rotation by
    /// bar membership, drops any per-point formats on the data point set, and re-runs
    /// InitializeChartType, which replaces chartGroups. Every series is then moved into the new
    /// group 0 and has its format reset, since its old group is no longer in the list.
    /// </summary>
    public void set_ChartType(ChartCommand value)
    {
        if (chartType != value)
        {
            chartType = value;
            // Types outside barChartTypes auto-rotate value axis labels but not category labels.
            // Bar types do the reverse, and a value axis label rotation of -90 is reset to 0.
            if (Array.IndexOf(ChartModel2.barChartTypes, chartType) < 0)
            {
                valueAxis.GetLabelFormat().UseAutoRotation(true);
                categoryAxis.GetLabelFormat().UseAutoRotation(false);
            }
            else if (Array.IndexOf(ChartModel2.barChartTypes, chartType) >= 0)
            {
                valueAxis.GetLabelFormat().UseAutoRotation(false);
                categoryAxis.GetLabelFormat().UseAutoRotation(true);
                if (valueAxis.GetLabelFormat().Rotation() == -90)
                {
                    valueAxis.GetLabelFormat().SetRotation(0);
                }
            }
            if (dataPointSet != null && dataPointSet.PeekPointFormats() != null)
            {
                dataPointSet.ClearPointFormats();
            }
            InitializeChartType();
            foreach (ChartSeries4 series in seriesCollection)
            {
                series.SetGroup(chartGroups.GetAt(0));
                series.DataLabelState();
                series.ResetFormat();
            }
        }
    }

    internal ChartGroupList get_ChartGroups()
    {
        return chartGroups;
    }

    /// <summary>
    /// Stores the type without any of set_ChartType's side effects: the groups are not rebuilt,
    /// axis rotation does not change and series are not reset.
    /// </summary>
    internal void SetChartTypeRaw(ChartCommand value)
    {
        chartType = value;
    }

    public void SetLayoutBounds(int left, int top, int width, int height)
    {
        layout.SetBounds(left, top, width, height);
    }

    public PointCollection2 get_SeriesCollection()
    {
        return seriesCollection;
    }

    public ChartTitle2 get_ChartTitle()
    {
        if (chartTitle == null)
        {
            chartTitle = new ChartTitle2(this);
            chartTitle.GetOrCreateBorder().SetUseTheme(false);
            chartTitle.GetOrCreateAnnotation().SetVisibility(ElementVisibility.Hidden);
        }
        return chartTitle;
    }

    public ChartTitle2 get_Subtitle()
    {
        return subtitle;
    }

    internal ChartTitle2 GetChartTitleRaw()
    {
        return chartTitle;
    }

    /// <summary>
    /// Returns a new node on each call, filled with plotMargins' inner bounds as they are at that
    /// moment.
    /// </summary>
    public LayoutNode CreatePlotMargins()
    {
        LayoutNode margins = new LayoutNode(this);
        margins.SetBounds(plotMargins.GetInnerLeft(), plotMargins.GetInnerTop(), plotMargins.GetInnerWidth(), plotMargins.GetInnerHeight());
        return margins;
    }

    public PlotAreaNode get_PlotMargins()
    {
        return plotMargins;
    }

    public GridCell get_SelectionState()
    {
        return selectionState;
    }

    public ChartAxis3 get_CategoryAxis()
    {
        return categoryAxis;
    }

    public ChartAxis3 get_ValueAxis()
    {
        return valueAxis;
    }

    public ChartAxis3 get_SecondaryValueAxis()
    {
        return secondaryValueAxis;
    }

    public ChartAxis3 get_SecondaryCategoryAxis()
    {
        return secondaryCategoryAxis;
    }

    /// <summary>
    /// Creates a primary Series axis on first use. CopyFrom's check and the connector and reference
    /// passes read GetSeriesAxisRaw or the field instead, so they do not create one.
    /// </summary>
    public ChartAxis3 get_SeriesAxis()
    {
        if (seriesAxis == null)
        {
            seriesAxis = new ChartAxis3(AxisType2.Series, true, this);
        }
        return seriesAxis;
    }

    internal ChartAxis3 GetSeriesAxisRaw()
    {
        return seriesAxis;
    }

    /// <summary>
    /// Replaces the axis slot chosen by the axis type and the secondary flag. Secondary axes have
    /// only Value and Category slots, so a secondary Series axis is ignored, and a type with no
    /// matching case changes nothing.
    /// </summary>
    internal void AssignAxis(bool secondary, ChartAxis3 axis)
    {
        if (secondary)
        {
            switch (axis.GetAxisType())
            {
                case AxisType2.Value:
                    secondaryValueAxis = axis;
                    break;
                case AxisType2.Category:
                    secondaryCategoryAxis = axis;
                    break;
            }
            return;
        }
        switch (axis.GetAxisType())
        {
            case AxisType2.Category:
                categoryAxis = axis;
                break;
            case AxisType2.Value:
                valueAxis = axis;
                break;
            case AxisType2.Series:
                seriesAxis = axis;
                break;
        }
    }

    /// <summary>
    /// Created on first use. GetDataPointSetRaw returns the field and may return null.
    /// </summary>
    public ChartSeries3 get_DataPointSet()
    {
        if (dataPointSet == null)
        {
            dataPointSet = new ChartSeries3(this);
        }
        return dataPointSet;
    }

    internal ChartSeries3 GetDataPointSetRaw()
    {
        return dataPointSet;
    }

    public DataTableFormat get_PictureFill()
    {
        if (pictureFill == null)
        {
            pictureFill = new DataTableFormat(this);
        }
        return pictureFill;
    }

    internal DataTableFormat GetPictureFillRaw()
    {
        return pictureFill;
    }

    public bool get_IsLegendVisible()
    {
        return isLegendVisible;
    }

    public void set_IsLegendVisible(bool value)
    {
        isLegendVisible = value;
    }

    /// <summary>
    /// Shares isLegendVisible with get_IsLegendVisible; both setters write the same field.
    /// </summary>
    public bool get_IsLegendEnabled()
    {
        return isLegendVisible;
    }

    public void set_IsLegendEnabled(bool value)
    {
        isLegendVisible = value;
    }

    public bool get_IsAnimated()
    {
        return isAnimated;
    }

    public void set_IsAnimated(bool value)
    {
        isAnimated = value;
    }

    /// <summary>
    /// This pair and UsePictureFill read and write the same usePictureFill field.
    /// </summary>
    public bool get_HasPictureFillFlag()
    {
        return usePictureFill;
    }

    public void set_HasPictureFillFlag(bool value)
    {
        usePictureFill = value;
    }

    public bool get_UsePictureFill()
    {
        return usePictureFill;
    }

    public void set_UsePictureFill(bool value)
    {
        usePictureFill = value;
    }

    /// <summary>
    /// Start angle and gap width are stored on the first chart group, so these methods need
    /// chartGroups to hold at least one group.
    /// </summary>
    public int get_StartAngle()
    {
        return chartGroups.GetAt(0).GetStartAngle();
    }

    /// <summary>
    /// Accepts 0 through 360 inclusive; any other value throws ArgumentException before the group
    /// is touched.
    /// </summary>
    public void set_StartAngle(int value)
    {
        if (value < 0 || value > 360)
        {
            throw new ArgumentException("First slice angle should be degree 0 to 360.");
        }
        chartGroups.GetAt(0).SetStartAngle(value);
    }

    public int get_GapWidth()
    {
        return chartGroups.GetAt(0).GetGapWidth();
    }

    /// <summary>
    /// Accepts 0 to 500 inclusive, the same check as set_MaxGapWidth, which stores its value on
    /// this model rather than on a group.
    /// </summary>
    public void set_GapWidth(int value)
    {
        if (value < 0 || value > 500)
        {
            throw new ArgumentException("The GapWidth should be degree 0 to 500.");
        }
        chartGroups.GetAt(0).SetGapWidth(value);
    }

    private bool isOffset;

    public int get_MaxGapWidth()
    {
        return maxGapWidth;
    }

    public void set_MaxGapWidth(int value)
    {
        if (value < 0 || value > 500)
        {
            throw new ArgumentException("The GapWidth should be degree 0 to 500.");
        }
        maxGapWidth = value;
    }

    /// <summary>
    /// Forces the layout pass with applyFormat false, whether or not a layout was applied before.
    /// </summary>
    public void ResetDefaults()
    {
        RenderChart(force: true, applyFormat: false);
    }

    /// <summary>
    /// Writes layoutApplied directly. true makes later non-forced RenderChart calls skip the layout
    /// pass; false lets the next one run it.
    /// </summary>
    internal void SetDirtyFlag(bool value)
    {
        layoutApplied = value;
    }

    /// <summary>
    /// A forced call always applies the layout and leaves layoutApplied as it was. A non-forced
    /// call applies it only while layoutApplied is false and then sets it, so repeated non-forced
    /// calls run the pass once.
    /// </summary>
    internal void RenderChart(bool force, bool applyFormat)
    {
        ChartLayoutSync layoutSync = new ChartLayoutSync();
        if (force)
        {
            layoutSync.ApplyLayoutChecked(this, applyFormat);
        }
        else if (!layoutApplied)
        {
            layoutSync.ApplyLayoutChecked(this, applyFormat);
            layoutApplied = true;
        }
    }

    internal void ReservedHook()
    {
    }

    /// <summary>
    /// Copies chart state from source into this chart, remapping sheet references through context.
    /// When the context has no sheet map yet, one is built and stored on the context, so later
    /// copies in the same operation reuse it. Nested parts are copied into this chart's existing
    /// objects or into new ones, and parts missing in the source become null here. Fields not
    /// assigned below, such as perspective, maxGapWidth, fillMode and labelPosition, keep this
    /// chart's values.
    /// </summary>
    internal void CopyFrom(ChartModel2 source, CopyContext context)
    {
        if (context.SheetIndexMap == null)
        {
            Hashtable sheetMap = new Hashtable();
            Worksheet4 sourceSheet = source.get_Worksheet();
            // Each extern-sheet entry in the source workbook that refers to the source sheet is
            // mapped to one entry in this workbook for this chart's sheet, and that entry is
            // created if needed. Example: source entries 3 and 7 that both point at the source
            // sheet both map to the single target entry, say 2.
            int[] references = sourceSheet.GetWorkbook().GetExternSheets().FindReferences(sourceSheet.GetWorkbook().GetSelfReferenceIndex(), sourceSheet.GetIndex());
            int reference = get_Workbook().GetExternSheets().GetOrAddReference(get_Workbook().GetSelfReferenceIndex(), get_Worksheet().GetIndex());
            for (int i = 0; i < references.Length; i++)
            {
                sheetMap.Add(references[i], reference);
            }
            // Makes sure this workbook has an entry for its own reference index with
            // ushort.MaxValue as both sheet values, adding one when FindReference returns -1.
            if (get_Workbook().GetExternSheets().FindReference(get_Workbook().GetSelfReferenceIndex(), ushort.MaxValue, ushort.MaxValue) == -1)
            {
                get_Workbook().GetExternSheets().AddReference((ushort)get_Workbook().GetSelfReferenceIndex(), ushort.MaxValue, ushort.MaxValue);
            }
            Hashtable nameMap = new Hashtable();
            context.SheetIndexMap = sheetMap;
            context.NameIndexMap = nameMap;
            // Only when the source and target workbooks differ and the context reports
            // cross-workbook copying are the other source sheets mapped, by name, to sheets of the
            // same name here. Sheets with no namesake stay unmapped, and the indexer lets later
            // entries overwrite earlier ones.
            if (!ReferenceEquals(workbook, sourceSheet.GetWorkbook()) && context.IsCrossWorkbook())
            {
                for (int j = 0; j < sourceSheet.GetWorkbook().Count; j++)
                {
                    Worksheet4 otherSheet = sourceSheet.GetWorkbook().GetSheetAt(j);
                    if (!ReferenceEquals(otherSheet, sourceSheet))
                    {
                        Worksheet4 targetSheet = workbook.FindSheet(otherSheet.GetName());
                        if (targetSheet != null)
                        {
                            references = sourceSheet.GetWorkbook().GetExternSheets().FindReferences(sourceSheet.GetWorkbook().GetSelfReferenceIndex(), otherSheet.GetIndex());
                            reference = get_Workbook().GetExternSheets().GetOrAddReference(get_Workbook().GetSelfReferenceIndex(), targetSheet.GetIndex());
                            for (int k = 0; k < references.Length; k++)
                            {
                                sheetMap[references[k]] = reference;
                            }
                        }
                    }
                }
            }
        }
        isAnimated = source.isAnimated;
        sheetIndex = source.sheetIndex;
        // Every constructor creates these four axes, so they are copied in place without null
        // checks.
        categoryAxis.CopyFrom(source.categoryAxis, context);
        valueAxis.CopyFrom(source.valueAxis, context);
        secondaryCategoryAxis.CopyFrom(source.secondaryCategoryAxis, context);
        secondaryValueAxis.CopyFrom(source.secondaryValueAxis, context);
        colorScheme = source.colorScheme;
        if (source.formatInfo != null && source.formatInfo.CachedXml != null)
        {
            formatInfo = new ColorSchemeCache();
            formatInfo.CachedXml = source.formatInfo.CachedXml;
        }
        if (source.chartGroups != null)
        {
            // The target groups are cleared and replaced by one copy per source group, in source
            // order.
            chartGroups.Clear();
            foreach (Annotation2 item in source.chartGroups)
            {
                Annotation2 group = new Annotation2(chartGroups);
                group.CopyFrom(item);
                chartGroups.Add(group);
            }
        }
        // A missing source series axis removes this chart's one; otherwise the getter first
        // creates it here if needed.
        if (source.seriesAxis != null)
        {
            get_SeriesAxis().CopyFrom(source.seriesAxis, context);
        }
        else
        {
            seriesAxis = null;
        }
        selectionState.CopyFrom(source.selectionState);
        usePictureFill = source.usePictureFill;
        isLegendVisible = source.isLegendVisible;
        if (source.dataPointSet != null)
        {
            if (dataPointSet == null)
            {
                dataPointSet = new ChartSeries3(this);
            }
            dataPointSet.CopyFrom(source.dataPointSet);
        }
        // Assigned directly rather than through set_ChartType, so the group rebuild and series
        // reset done there do not run.
        chartType = source.chartType;
        if (source.pictureFill != null)
        {
            pictureFill = new DataTableFormat(this);
            pictureFill.CopyFrom(source.pictureFill);
        }
        else
        {
            pictureFill = null;
        }
        if (source.chartTitle != null)
        {
            if (chartTitle == null)
            {
                chartTitle = new ChartTitle2(this);
            }
            chartTitle.CopyFrom(source.chartTitle, context);
        }
        else
        {
            chartTitle = null;
        }
        plotMargins.CopyFrom(source.plotMargins);
        seriesCollection.CopyFrom(source.seriesCollection, context);
        rotation = source.rotation;
        chartSize = source.chartSize;
        isFilled = source.isFilled;
        isRightAngled = source.isRightAngled;
        isRoundedCorners = source.isRoundedCorners;
        elevation = source.elevation;
        heightPercent = source.heightPercent;
        if (source.textFormat != null)
        {
            textFormat = new SeriesFillFormat(this);
            textFormat.CopyFrom(source.textFormat);
        }
        else
        {
            textFormat = null;
        }
        if (source.dataLabels != null)
        {
            dataLabels = new ChartFormatBase(this);
            dataLabels.CopyFrom(source.dataLabels);
        }
        else
        {
            dataLabels = null;
        }
        flags = source.flags;
        // An empty source collection is treated like a missing one. Otherwise the field is set to
        // null so that get_SeriesData creates a new collection bound to this chart before the
        // copy.
        if (source.seriesData != null && source.seriesData.Count != 0)
        {
            seriesData = null;
            get_SeriesData().CopyFrom(source.get_SeriesData(), context);
        }
        else
        {
            seriesData = null;
        }
        // Set to null first so that get_ChartOptions creates a new instance, with its print order
        // reset, before the source options are copied in. With no source options it stays null.
        chartOptions = null;
        if (source.chartOptions != null)
        {
            get_ChartOptions().CopyFrom(source.chartOptions, context);
        }
        dataRange = source.dataRange;
        isAutoTitle = source.isAutoTitle;
        zoomX = source.zoomX;
        zoomY = source.zoomY;
    }

    /// <summary>
    /// Created on demand only for types with axes; for other types the stored value is returned,
    /// which can be null. EnsureDataLabels creates it whatever the type.
    /// </summary>
    public ChartFormatBase get_DataLabels()
    {
        if (ChartElementRules.HasAxes(chartType) && dataLabels == null)
        {
            dataLabels = new ChartFormatBase(this);
        }
        return dataLabels;
    }

    internal ChartFormatBase EnsureDataLabels()
    {
        if (dataLabels == null)
        {
            dataLabels = new ChartFormatBase(this);
        }
        return dataLabels;
    }

    internal ChartFormatBase GetDataLabelsRaw()
    {
        return dataLabels;
    }

    /// <summary>
    /// GetTextFormatOrCreate applies the same axis-type rule, while EnsureTextFormat and
    /// EnsurePrimaryTextFormat create the format whatever the type.
    /// </summary>
    public SeriesFillFormat get_TextFormat()
    {
        if (ChartElementRules.HasAxes(chartType) && textFormat == null)
        {
            textFormat = new SeriesFillFormat(this);
        }
        return textFormat;
    }

    internal SeriesFillFormat GetTextFormatOrCreate()
    {
        if (ChartElementRules.HasAxes(chartType) && textFormat == null)
        {
            textFormat = new SeriesFillFormat(this);
        }
        return textFormat;
    }

    /// <summary>
    /// Same rule for the secondary format: created here only for types with axes, and created by
    /// EnsureSecondaryTextFormat whatever the type.
    /// </summary>
    internal SeriesFillFormat get_SecondaryTextFormat()
    {
        if (ChartElementRules.HasAxes(chartType) && secondaryTextFormat == null)
        {
            secondaryTextFormat = new SeriesFillFormat(this);
        }
        return secondaryTextFormat;
    }

    internal SeriesFillFormat GetTextFormatRaw()
    {
        return textFormat;
    }

    internal SeriesFillFormat GetTextFormatAlt()
    {
        return textFormat;
    }

    internal SeriesFillFormat EnsureTextFormat()
    {
        if (textFormat == null)
        {
            textFormat = new SeriesFillFormat(this);
        }
        return textFormat;
    }

    internal SeriesFillFormat GetSecondaryTextFormatRaw()
    {
        return secondaryTextFormat;
    }

    internal SeriesFillFormat EnsureSecondaryTextFormat()
    {
        if (secondaryTextFormat == null)
        {
            secondaryTextFormat = new SeriesFillFormat(this);
        }
        return secondaryTextFormat;
    }

    internal SeriesFillFormat EnsurePrimaryTextFormat()
    {
        if (textFormat == null)
        {
            textFormat = new SeriesFillFormat(this);
        }
        return textFormat;
    }

    /// <summary>
    /// For types without axes this getter also resets the stored flag to false, so a value kept
    /// from an earlier axis type is lost when read.
    /// </summary>
    public bool get_IsFilled()
    {
        if (!ChartElementRules.HasAxes(chartType))
        {
            isFilled = false;
        }
        return isFilled;
    }

    /// <summary>
    /// Ignored for types without axes.
    /// </summary>
    public void set_IsFilled(bool value)
    {
        if (ChartElementRules.HasAxes(chartType))
        {
            isFilled = value;
        }
    }

    public int get_Rotation()
    {
        return rotation;
    }

    /// <summary>
    /// Code11, Code9 and Code10 accept 0 to 44; every other type accepts 0 to 360. An out-of-range
    /// value throws ArgumentException with no message and leaves rotation unchanged. The check uses
    /// the current type, so a stored value is not checked again after a type change.
    /// </summary>
    public void SetRotation(int value)
    {
        if (chartType == ChartCommand.Code11 || chartType == ChartCommand.Code9 || chartType == ChartCommand.Code10)
        {
            if (value >= 0 && value <= 44)
            {
                rotation = value;
                return;
            }
            throw new ArgumentException();
        }
        if (value >= 0 && value <= 360)
        {
            rotation = value;
            return;
        }
        throw new ArgumentException();
    }

    public int GetRotationValue()
    {
        return rotation;
    }

    public void SetRotationValue(int value)
    {
        SetRotation(value);
    }

    public int get_Elevation()
    {
        return elevation;
    }

    /// <summary>
    /// Code11, Code9 and Code10 again accept 0 to 44, while other types accept -90 to 90, so
    /// negative values are allowed only outside those three types. Example: -30 is stored for
    /// Code14 but throws for Code9.
    /// </summary>
    public void set_Elevation(int value)
    {
        if (chartType == ChartCommand.Code11 || chartType == ChartCommand.Code9 || chartType == ChartCommand.Code10)
        {
            if (value >= 0 && value <= 44)
            {
                elevation = value;
                return;
            }
            throw new ArgumentException();
        }
        if (value >= -90 && value <= 90)
        {
            elevation = value;
            return;
        }
        throw new ArgumentException();
    }

    public bool get_IsRightAngled()
    {
        return isRightAngled;
    }

    public void set_IsRightAngled(bool value)
    {
        isRightAngled = value;
    }

    public bool get_IsRoundedCorners()
    {
        return isRoundedCorners;
    }

    public void set_IsRoundedCorners(bool value)
    {
        isRoundedCorners = value;
    }

    public short get_HeightPercent()
    {
        return heightPercent;
    }

    /// <summary>
    /// Accepts 5 to 500 inclusive; a value outside that range throws FormulaException with
    /// ErrorCode2.General rather than ArgumentException.
    /// </summary>
    public void set_HeightPercent(short value)
    {
        if (value < 5 || value > 500)
        {
            throw new FormulaException(ErrorCode2.General, "The height percent must be between 5 and 500.");
        }
        heightPercent = value;
    }

    public short get_Perspective()
    {
        return perspective;
    }

    /// <summary>
    /// Accepts 0 to 100 inclusive and throws the same FormulaException kind as set_HeightPercent.
    /// </summary>
    public void set_Perspective(short value)
    {
        if (value < 0 || value > 100)
        {
            throw new FormulaException(ErrorCode2.General, "The perspective must be between 0 and 100.");
        }
        perspective = value;
    }

    public bool get_SupportsAxes()
    {
        return ChartElementRules.HasAxes(chartType);
    }

    public int get_ChartSize()
    {
        return chartSize;
    }

    /// <summary>
    /// Accepts 20 to 2000 inclusive; a value outside that range throws ArgumentException.
    /// </summary>
    public void set_ChartSize(int value)
    {
        if (value < 20 || value > 2000)
        {
            throw new ArgumentException();
        }
        chartSize = value;
    }

    internal void SetRenderHandler(ChartRenderHandler handler)
    {
        renderHandler = handler;
    }

    /// <summary>
    /// The only method here that passes the stored render handler to the renderer. It also uses the
    /// application's converter setting; the renderer is disposed after the bitmap has been
    /// produced.
    /// </summary>
    public Bitmap ToBitmap()
    {
        using GraphicsQuality renderer = new GraphicsQuality(worksheet.GetApplication().GetConverterSetting());
        renderer.SetRenderHandler(renderHandler);
        return renderer.RenderBitmap(this);
    }

    /// <summary>
    /// This saver and the other savers that take no setting create the renderer with a null setting
    /// and do not pass the render handler.
    /// </summary>
    public void SaveToFile(string fileName)
    {
        using GraphicsQuality renderer = new GraphicsQuality(null);
        renderer.SaveImage(fileName, this);
    }

    public void SaveToFileWithFormat(string fileName, ImageFormat imageFormat)
    {
        using GraphicsQuality renderer = new GraphicsQuality(null);
        renderer.SaveImageWithFormat(fileName, imageFormat, this);
    }

    public void SaveToFileWithSize(string fileName, long size)
    {
        using GraphicsQuality renderer = new GraphicsQuality(null);
        renderer.SaveImageWithSize(fileName, size, this);
    }

    public void SaveToStreamWithSize(Stream stream, long size)
    {
        using GraphicsQuality renderer = new GraphicsQuality(null);
        renderer.SaveStreamWithSize(stream, size, this);
    }

    /// <summary>
    /// Starts from a new ConverterSetting, uses the application's setting instead when there is
    /// one, and switches SaveFormat to OpcodeKind2.Value13 when HasTransparentElements finds any
    /// non-zero transparency.
    /// </summary>
    public void SaveToStreamWithFormat(Stream stream, ImageFormat imageFormat)
    {
        ConverterSetting converterSetting = new ConverterSetting();
        if (worksheet.GetApplication().GetConverterSetting() != null)
        {
            converterSetting = worksheet.GetApplication().GetConverterSetting();
        }
        if (HasTransparentElements())
        {
            converterSetting.SaveFormat = OpcodeKind2.Value13;
        }
        using GraphicsQuality renderer = new GraphicsQuality(converterSetting);
        renderer.SaveStreamWithFormat(stream, imageFormat, this);
    }

    public Bitmap ToBitmapWithSetting(ConverterSetting converterSetting)
    {
        using GraphicsQuality renderer = new GraphicsQuality(converterSetting);
        return renderer.RenderBitmap(this);
    }

    public void SaveToFileWithSetting(string fileName, ConverterSetting converterSetting)
    {
        using GraphicsQuality renderer = new GraphicsQuality(converterSetting);
        renderer.SaveImage(fileName, this);
    }

    /// <summary>
    /// The image format comes from the setting itself rather than from a parameter.
    /// </summary>
    public void SaveToStreamWithSetting(Stream stream, ConverterSetting converterSetting)
    {
        ImageFormat imageFormat = converterSetting.ImageFormat;
        using GraphicsQuality renderer = new GraphicsQuality(converterSetting);
        renderer.SaveStream(stream, imageFormat, this, true);
    }

    internal MetafileImage ToMetafile()
    {
        using GraphicsQuality renderer = new GraphicsQuality(null);
        return renderer.RenderMetafile(this);
    }

    /// <summary>
    /// Created on first use; the connector methods below add to it and search it.
    /// </summary>
    internal ArrayList get_ConnectorList()
    {
        if (connectorList == null)
        {
            connectorList = new ArrayList();
        }
        return connectorList;
    }

    /// <summary>
    /// Sends a font down one of two index-assignment paths: shared fonts are matched against
    /// connector labels by AddUniqueConnector, other fonts against the font list by
    /// InsertConnector. In both cases a new index is a count of fonts, so indexes start at 1.
    /// </summary>
    internal void RegisterConnector(FontRecord font, ArrayList fonts)
    {
        if (font.IsShared())
        {
            AddUniqueConnector(font, fonts);
        }
        else
        {
            InsertConnector(font, fonts);
        }
    }

    /// <summary>
    /// Runs only for workbooks that are not XML format. processedConnectors exists only while
    /// CollectAllConnectors runs, so InsertConnector, and RegisterConnector for a non-shared font,
    /// work only inside this pass; outside it the field is null and enumerating it throws
    /// NullReferenceException. connectorList is not cleared, so it keeps entries from earlier
    /// passes.
    /// </summary>
    internal void RebuildConnectors(ArrayList fonts)
    {
        if (!get_Workbook().GetSettings().IsXmlFormat())
        {
            processedConnectors = new ArrayList();
            if (connectorList == null)
            {
                connectorList = new ArrayList();
            }
            CollectAllConnectors(fonts);
            processedConnectors = null;
            if (seriesData != null)
            {
                seriesData.ResetConnectors();
            }
        }
    }

    /// <summary>
    /// Works on the font's owner, a DataLabel4, and does nothing when there is none. If a label
    /// already in connectorList Matches it, the font reuses that label's Id and the owner gets the
    /// same Id. Otherwise the font is appended to fonts, its index becomes the new count, and the
    /// owner joins connectorList with that Id. Example: with 4 fonts already listed, a new font
    /// gets index 5.
    /// </summary>
    internal void AddUniqueConnector(FontRecord font, ArrayList fonts)
    {
        DataLabel4 label = (DataLabel4)font.GetOwner();
        if (label != null)
        {
            DataLabel4 match = null;
            IEnumerator enumerator = connectorList.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    DataLabel4 existing = (DataLabel4)enumerator.Current;
                    if (existing.Matches(label, font))
                    {
                        match = existing;
                        break;
                    }
                }
            }
            finally
            {
                if (enumerator is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }
            if (match != null)
            {
                font.SetIndex(match.Id);
                label.Id = font.GetIndex();
            }
            else
            {
                fonts.Add(font);
                font.SetIndex(fonts.Count);
                DataLabel4 owner = (DataLabel4)font.GetOwner();
                connectorList.Add(owner);
                owner.Id = font.GetIndex();
            }
        }
    }

    /// <summary>
    /// Scans fonts from startIndex for an entry SameAs the font, skipping entries with the same
    /// owner when both fonts are shared. On a match the font takes that entry's stored index, and
    /// the match position is returned with added false. With no match the font is appended and
    /// given index fonts.Count, and the returned position equals the old count. Example: 5 fonts
    /// and no match returns 5 and gives the font index 6.
    /// </summary>
    internal int FindConnectorIndex(FontRecord font, ArrayList fonts, int startIndex, ref bool added)
    {
        added = false;
        int index = 0;
        index = startIndex;
        while (true)
        {
            if (index < fonts.Count)
            {
                FontRecord candidate = (FontRecord)fonts[index];
                if (font.IsShared() && candidate.IsShared() && font.GetOwner() == candidate.GetOwner())
                {
                    index++;
                    continue;
                }
                if (font.SameAs(candidate))
                {
                    font.SetIndex(candidate.GetIndex());
                    break;
                }
                index++;
                continue;
            }
            fonts.Add(font);
            font.SetIndex(fonts.Count);
            added = true;
            break;
        }
        return index;
    }

    /// <summary>
    /// Gives a non-shared font an index, first by reusing the index of an equal font processed
    /// earlier in this pass. Otherwise it searches fonts but rejects a match whose index is already
    /// the Id of a connector label, resuming the search after it; if no acceptable match remains,
    /// the font is appended. Example: fonts[2] is equal, but a label's Id equals its index, so the
    /// search resumes at position 3. Every outcome except the early reuse records the font in
    /// processedConnectors.
    /// </summary>
    internal void InsertConnector(FontRecord font, ArrayList fonts)
    {
        IEnumerator enumerator = processedConnectors.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                FontRecord processed = (FontRecord)enumerator.Current;
                if (processed.SameAs(font))
                {
                    font.SetIndex(processed.GetIndex());
                    return;
                }
            }
        }
        finally
        {
            if (enumerator is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }
        int index = -1;
        bool added = false;
        while (true)
        {
            // index + 1 starts the first search at position 0 and each retry just after the
            // rejected match.
            index = FindConnectorIndex(font, fonts, index + 1, ref added);
            if (!added)
            {
                IEnumerator labels = connectorList.GetEnumerator();
                bool taken;
                try
                {
                    while (true)
                    {
                        if (labels.MoveNext())
                        {
                            if (((DataLabel4)labels.Current).Id != font.GetIndex())
                            {
                                continue;
                            }
                            taken = true;
                        }
                        else
                        {
                            taken = false;
                        }
                        break;
                    }
                }
                finally
                {
                    if (labels is IDisposable disposable2)
                    {
                        disposable2.Dispose();
                    }
                }
                if (taken)
                {
                    continue;
                }
            }
            else
            {
                processedConnectors.Add(font);
                return;
            }
            break;
        }
        processedConnectors.Add(font);
    }

    /// <summary>
    /// Linear search that returns the first label with the given Id, or null when the list does not
    /// exist or nothing matches.
    /// </summary>
    internal DataLabel4 FindConnectorById(int id)
    {
        if (connectorList == null)
        {
            return null;
        }
        IEnumerator enumerator = connectorList.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                DataLabel4 label = (DataLabel4)enumerator.Current;
                if (label.Id == id)
                {
                    return label;
                }
            }
        }
        finally
        {
            if (enumerator is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }
        return null;
    }

    /// <summary>
    /// Handles the selection state's font only when the calculation mode is not Manual or the
    /// selection state already has a surface, and then only if it has a surface or one of its two
    /// indexes is -1. The pending index is then set to -1.
    /// </summary>
    internal void ProcessPendingConnectors(ArrayList fonts)
    {
        if (workbook.GetSettings().GetCalcMode() != CalcMode.Manual || selectionState.ExistingSurface() != null)
        {
            if (selectionState.ExistingSurface() != null || selectionState.SourceIndex() == -1 || selectionState.PendingIndex() == -1)
            {
                // With a surface, both the font and a copy whose label has Flags 0 are registered
                // as unique and moved to the front of connectorList. The copy is moved last, so it
                // ends at position 0 and the original at position 1.
                if (selectionState.HasSurface())
                {
                    FontRecord surface = selectionState.BuildSurface();
                    AddUniqueConnector(surface, fonts);
                    get_ConnectorList().Remove(surface.GetOwner());
                    get_ConnectorList().Insert(0, surface.GetOwner());
                    DataLabel4 label = new DataLabel4(this, 0, false);
                    label.CopyFrom((DataLabel4)surface.GetOwner());
                    label.Flags = 0;
                    FontRecord copy = new FontRecord(get_Workbook(), label, true);
                    copy.CopyFrom(surface);
                    copy.SetOwner(label);
                    AddUniqueConnector(copy, fonts);
                    get_ConnectorList().Remove(copy.GetOwner());
                    get_ConnectorList().Insert(0, copy.GetOwner());
                    selectionState.SourceIndex(selectionState.BuildSurface().GetIndex());
                }
                else
                {
                    // Without a surface, the built font takes the usual shared or non-shared path
                    // and its index is stored as the source index.
                    RegisterConnector(selectionState.BuildSurface(), fonts);
                    selectionState.SourceIndex(selectionState.BuildSurface().GetIndex());
                }
                selectionState.PendingIndex(-1);
            }
        }
    }

    /// <summary>
    /// Indexes are handed out in order of first registration, so this sequence decides the final
    /// numbering: selection state, the picture fill font while picture fill is on, chart title,
    /// data point set and its point formats (formats only while the legend is visible), the four
    /// main axes, the value axis pair lines, the series axis if it exists, and then for each series
    /// its label, point labels and trendline equation labels.
    /// </summary>
    internal void CollectAllConnectors(ArrayList fonts)
    {
        ProcessPendingConnectors(fonts);
        if (usePictureFill && pictureFill != null && pictureFill.GetFont() != null)
        {
            RegisterConnector(pictureFill.GetFont(), fonts);
        }
        CollectTitleConnectors(chartTitle, fonts);
        if (dataPointSet != null)
        {
            CollectMarginConnectors(dataPointSet, fonts);
            if (isLegendVisible && dataPointSet.PeekPointFormats() != null)
            {
                PointFormatCollection formats = dataPointSet.PointFormats();
                for (int i = 0; i < formats.Count; i++)
                {
                    PointFormat format = formats.GetAt(i);
                    if (format != null && format.FindFormat() != null)
                    {
                        RegisterConnector(format.FindFormat(), fonts);
                    }
                }
            }
        }
        CollectAxisConnectors(categoryAxis, fonts);
        CollectAxisConnectors(valueAxis, fonts);
        CollectAxisConnectors(secondaryValueAxis, fonts);
        CollectAxisConnectors(get_SecondaryCategoryAxis(), fonts);
        CollectAxisPairConnectors(valueAxis, get_SecondaryValueAxis(), fonts);
        if (GetSeriesAxisRaw() != null)
        {
            CollectAxisConnectors(GetSeriesAxisRaw(), fonts);
        }
        for (int j = 0; j < seriesCollection.Count; j++)
        {
            ChartSeries4 series = seriesCollection.GetAt(j);
            CollectMarginConnectors(series.DataLabelState(), fonts);
            if (series.ExistingDataPoints() != null)
            {
                ChartDataPointCollection points = series.DataPoints();
                for (int k = 0; k < points.GetCount(); k++)
                {
                    CollectMarginConnectors(points.GetAt(k).GetLabelState(), fonts);
                }
            }
            if (series.ExistingTrendlines() != null && series.Trendlines().Count != 0)
            {
                for (int l = 0; l < series.Trendlines().Count; l++)
                {
                    Trendline2 trendline = series.Trendlines().GetAt(l);
                    CollectMarginConnectors(trendline.ExistingEquationLabel(), fonts);
                }
            }
        }
    }

    /// <summary>
    /// Null titles are skipped. An existing surface is registered and its index stored as the
    /// title's source index.
    /// </summary>
    internal void CollectTitleConnectors(ChartTitle2 title, ArrayList fonts)
    {
        if (title != null)
        {
            if (title.ExistingSurface() != null)
            {
                RegisterConnector(title.BuildSurface(), fonts);
                title.SourceIndex(title.BuildSurface().GetIndex());
            }
            // When custom points exist but the title has neither a surface nor a source index
            // (-1), the built surface font is registered without storing its index; each point's
            // own font is registered after it.
            if (title.CustomPoints() != null)
            {
                if (title.ExistingSurface() == null && title.SourceIndex() == -1)
                {
                    RegisterConnector(title.BuildSurface(), fonts);
                }
                foreach (CellRecord item in title.CustomPoints())
                {
                    if (item.GetFont() != null)
                    {
                        RegisterConnector(item.GetFont(), fonts);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Accepts null, and registers only when ExistingSurface reports a surface, storing the
    /// resulting index as the node's source index.
    /// </summary>
    internal void CollectMarginConnectors(LayoutNode node, ArrayList fonts)
    {
        if (node != null && node.ExistingSurface() != null)
        {
            RegisterConnector(node.BuildSurface(), fonts);
            node.SourceIndex(node.BuildSurface().GetIndex());
        }
    }

    /// <summary>
    /// Null axes are skipped. Tick-label text, the axis line surface and the axis title are handled
    /// only when they already exist; the tick-label index is stored through SeriesIndex and the
    /// line's through SourceIndex.
    /// </summary>
    internal void CollectAxisConnectors(ChartAxis3 axis, ArrayList fonts)
    {
        if (axis != null)
        {
            if (axis.ExistingTickLabels() != null && axis.TickLabels().ExistingTextBody() != null)
            {
                RegisterConnector(axis.TickLabels().TextBody(), fonts);
                axis.TickLabels().SeriesIndex(axis.TickLabels().TextBody().GetIndex());
            }
            if (axis.ExistingAxisLine() != null && axis.ExistingAxisLine().ExistingSurface() != null)
            {
                RegisterConnector(axis.AxisLine().BuildSurface(), fonts);
                axis.AxisLine().SourceIndex(axis.AxisLine().BuildSurface().GetIndex());
            }
            CollectTitleConnectors(axis.ExistingTitle(), fonts);
        }
    }

    /// <summary>
    /// For each of the two axes, acts only on a visible Value axis whose tick mark kind is
    /// non-zero. Unlike CollectAxisConnectors, it builds the axis-line surface font without
    /// checking that one exists. When the line has a surface, the owner label's Id is set to the
    /// font's index, and the index is then stored as the line's source index. Neither argument is
    /// checked for null.
    /// </summary>
    internal void CollectAxisPairConnectors(ChartAxis3 primary, ChartAxis3 secondary, ArrayList fonts)
    {
        bool hasPrimaryLine = primary.GetAxisType() == AxisType2.Value && primary.GetTickMarkKind() != 0 && primary.IsAxisVisible();
        FontRecord font = null;
        if (hasPrimaryLine)
        {
            font = primary.AxisLine().BuildSurface();
            RegisterConnector(font, fonts);
            if (primary.AxisLine().HasSurface())
            {
                ((DataLabel4)font.GetOwner()).Id = font.GetIndex();
            }
            primary.AxisLine().SourceIndex(font.GetIndex());
        }
        if (secondary.GetAxisType() == AxisType2.Value && secondary.GetTickMarkKind() != 0 && secondary.IsAxisVisible())
        {
            font = secondary.AxisLine().BuildSurface();
            RegisterConnector(font, fonts);
            if (secondary.AxisLine().HasSurface())
            {
                ((DataLabel4)font.GetOwner()).Id = font.GetIndex();
            }
            secondary.AxisLine().SourceIndex(font.GetIndex());
        }
    }

    /// <summary>
    /// Replaces custom tick-label text and custom data-label captions with indexes from the
    /// workbook's string lookup, stored through LabelIndexRaw and SetRawLevel. Tick labels qualify
    /// only when they have custom text and ShowValue is off, and the series axis is checked only if
    /// it exists. Data labels qualify when they have an active flag, are not default and have a
    /// caption; series without data points still have their series-level label checked.
    /// </summary>
    internal void ResolveReferences()
    {
        TickLabelSettings tickLabels = categoryAxis.ExistingTickLabels();
        if (tickLabels != null && tickLabels.CustomText() != null && !tickLabels.ShowValue())
        {
            tickLabels.LabelIndexRaw(workbook.GetStringIndex(tickLabels.CustomText()));
        }
        tickLabels = valueAxis.ExistingTickLabels();
        if (tickLabels != null && tickLabels.CustomText() != null && !tickLabels.ShowValue())
        {
            tickLabels.LabelIndexRaw(workbook.GetStringIndex(tickLabels.CustomText()));
        }
        tickLabels = get_SecondaryValueAxis().ExistingTickLabels();
        if (tickLabels != null && tickLabels.CustomText() != null && !tickLabels.ShowValue())
        {
            tickLabels.LabelIndexRaw(workbook.GetStringIndex(tickLabels.CustomText()));
        }
        if (GetSeriesAxisRaw() != null)
        {
            tickLabels = GetSeriesAxisRaw().ExistingTickLabels();
            if (tickLabels != null && tickLabels.CustomText() != null && !tickLabels.ShowValue())
            {
                tickLabels.LabelIndexRaw(workbook.GetStringIndex(tickLabels.CustomText()));
            }
        }
        tickLabels = get_SecondaryCategoryAxis().ExistingTickLabels();
        if (tickLabels != null && tickLabels.CustomText() != null && !tickLabels.ShowValue())
        {
            tickLabels.LabelIndexRaw(workbook.GetStringIndex(tickLabels.CustomText()));
        }
        foreach (ChartSeries4 series in seriesCollection)
        {
            ElementState state = null;
            if (series.ExistingDataPoints() != null)
            {
                foreach (Axis3 point in series.ExistingDataPoints().Items)
                {
                    if (point.GetLabelState() != null && point.GetLabelState().HasAnyActiveFlag())
                    {
                        state = point.GetLabelState();
                        if (!state.IsDefault() && state.Caption() != null)
                        {
                            state.SetRawLevel(workbook.GetStringIndex(state.Caption()));
                        }
                    }
                }
            }
            state = series.DataLabelState();
            if (state != null && state.HasAnyActiveFlag() && !state.IsDefault() && state.Caption() != null)
            {
                state.SetRawLevel(workbook.GetStringIndex(state.Caption()));
            }
        }
    }

    public BorderStyle7 get_LayoutMode()
    {
        return get_Layout().GetBorderStyle();
    }

    public void set_LayoutMode(BorderStyle7 value)
    {
        get_Layout().SetBorderStyle(value);
    }

    /// <summary>
    /// Created on first use with its print order reset. WriteChartRecords and CopyFrom test the
    /// field itself, so they do not create one.
    /// </summary>
    public PageSetup2 get_ChartOptions()
    {
        if (chartOptions == null)
        {
            chartOptions = new PageSetup2(worksheet);
            chartOptions.ResetPrintOrder();
        }
        return chartOptions;
    }

    internal double get_ZoomX()
    {
        return zoomX;
    }

    internal void set_ZoomX(double value)
    {
        zoomX = value;
    }

    internal double get_ZoomY()
    {
        return zoomY;
    }

    internal void set_ZoomY(double value)
    {
        zoomY = value;
    }

    /// <summary>
    /// Runs TokenNegator.Negate with the same fixed arguments over stored token blocks: the chart
    /// title, the primary category and value axis titles, series names held as byte arrays, point
    /// label EncodedText, and, through CreateNegatedCopy, each category, value, bubble and
    /// error-bar reference. The series data collection handles its own blocks, and only when it has
    /// entries.
    /// </summary>
    internal void NegateBinaryBlocks()
    {
        if (GetSeriesDataRaw() != null && GetSeriesDataRaw().Count > 0)
        {
            get_SeriesData().NegateBlocks();
        }
        ChartTitle2 title = GetChartTitleRaw();
        if (title != null && title.richTextBytes != null)
        {
            title.richTextBytes = TokenNegator.Negate(title.richTextBytes, -1, 0, 0, false);
        }
        title = categoryAxis.ExistingTitle();
        if (title != null && title.richTextBytes != null)
        {
            title.richTextBytes = TokenNegator.Negate(title.richTextBytes, -1, 0, 0, false);
        }
        title = valueAxis.ExistingTitle();
        if (title != null && title.richTextBytes != null)
        {
            title.richTextBytes = TokenNegator.Negate(title.richTextBytes, -1, 0, 0, false);
        }
        for (int i = 0; i < seriesCollection.Count; i++)
        {
            ChartSeries4 series = seriesCollection.GetAt(i);
            object nameData = series.GetNameData();
            // Names held as anything other than a byte array are left as they are.
            if (nameData != null && nameData is byte[])
            {
                byte[] bytes = (byte[])nameData;
                series.SetNameData(TokenNegator.Negate(bytes, -1, 0, 0, false));
            }
            if (series.CategoryReference() != null)
            {
                // The explicit cast needs each reference to be a ChartSeriesProxy; any other
                // IRecordBuffer throws InvalidCastException. The series takes the returned copy as
                // its new reference.
                series.SetCategoryReference(((ChartSeriesProxy)series.CategoryReference()).CreateNegatedCopy());
            }
            if (series.ValueReference() != null)
            {
                series.SetValueReference(((ChartSeriesProxy)series.ValueReference()).CreateNegatedCopy());
            }
            if (series.BubbleReference() != null)
            {
                series.SetBubbleReference(((ChartSeriesProxy)series.BubbleReference()).CreateNegatedCopy());
            }
            if (series.GetXErrorBar() != null)
            {
                ErrorBar2 errorBar = series.GetXErrorBar();
                if (errorBar.MinusReference() != null)
                {
                    errorBar.MinusReference(((ChartSeriesProxy)errorBar.MinusReference()).CreateNegatedCopy());
                }
                if (errorBar.PlusReference() != null)
                {
                    errorBar.PlusReference(((ChartSeriesProxy)errorBar.PlusReference()).CreateNegatedCopy());
                }
            }
            if (series.GetYErrorBar() != null)
            {
                ErrorBar2 errorBar = series.GetYErrorBar();
                if (errorBar.MinusReference() != null)
                {
                    errorBar.MinusReference(((ChartSeriesProxy)errorBar.MinusReference()).CreateNegatedCopy());
                }
                if (errorBar.PlusReference() != null)
                {
                    errorBar.PlusReference(((ChartSeriesProxy)errorBar.PlusReference()).CreateNegatedCopy());
                }
            }
            if (series.ExistingDataPoints() == null)
            {
                continue;
            }
            ArrayList points = series.ExistingDataPoints().Items;
            for (int j = 0; j < points.Count; j++)
            {
                Axis3 point = (Axis3)points[j];
                if (point.GetLabelState() != null)
                {
                    ElementState state = point.GetLabelState();
                    if (state.EncodedText != null)
                    {
                        state.EncodedText = TokenNegator.Negate(state.EncodedText, -1, 0, 0, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Visits the same elements as NegateBinaryBlocks, but uses TokenCloner.CloneTokens,
    /// ChartSeries5.CreateCopy and the collection's NegateBlocksLegacy. References must therefore
    /// be ChartSeries5 instances for the casts to succeed.
    /// </summary>
    internal void NegateBinaryBlocksLegacy()
    {
        if (GetSeriesDataRaw() != null && GetSeriesDataRaw().Count > 0)
        {
            get_SeriesData().NegateBlocksLegacy();
        }
        ChartTitle2 title = GetChartTitleRaw();
        if (title != null && title.richTextBytes != null)
        {
            title.richTextBytes = TokenCloner.CloneTokens(title.richTextBytes, -1);
        }
        title = categoryAxis.ExistingTitle();
        if (title != null && title.richTextBytes != null)
        {
            title.richTextBytes = TokenCloner.CloneTokens(title.richTextBytes, -1);
        }
        title = valueAxis.ExistingTitle();
        if (title != null && title.richTextBytes != null)
        {
            title.richTextBytes = TokenCloner.CloneTokens(title.richTextBytes, -1);
        }
        for (int i = 0; i < seriesCollection.Count; i++)
        {
            ChartSeries4 series = seriesCollection.GetAt(i);
            object nameData = series.GetNameData();
            if (nameData != null && nameData is byte[])
            {
                byte[] bytes = (byte[])nameData;
                series.SetNameData(TokenCloner.CloneTokens(bytes, -1));
            }
            if (series.CategoryReference() != null)
            {
                series.SetCategoryReference(((ChartSeries5)series.CategoryReference()).CreateCopy());
            }
            if (series.ValueReference() != null)
            {
                series.SetValueReference(((ChartSeries5)series.ValueReference()).CreateCopy());
            }
            if (series.BubbleReference() != null)
            {
                series.SetBubbleReference(((ChartSeries5)series.BubbleReference()).CreateCopy());
            }
            if (series.GetXErrorBar() != null)
            {
                ErrorBar2 errorBar = series.GetXErrorBar();
                if (errorBar.MinusReference() != null)
                {
                    errorBar.MinusReference(((ChartSeries5)errorBar.MinusReference()).CreateCopy());
                }
                if (errorBar.PlusReference() != null)
                {
                    errorBar.PlusReference(((ChartSeries5)errorBar.PlusReference()).CreateCopy());
                }
            }
            if (series.GetYErrorBar() != null)
            {
                ErrorBar2 errorBar = series.GetYErrorBar();
                if (errorBar.MinusReference() != null)
                {
                    errorBar.MinusReference(((ChartSeries5)errorBar.MinusReference()).CreateCopy());
                }
                if (errorBar.PlusReference() != null)
                {
                    errorBar.PlusReference(((ChartSeries5)errorBar.PlusReference()).CreateCopy());
                }
            }
            if (series.ExistingDataPoints() == null)
            {
                continue;
            }
            ArrayList points = series.ExistingDataPoints().Items;
            for (int j = 0; j < points.Count; j++)
            {
                Axis3 point = (Axis3)points[j];
                if (point.GetLabelState() != null)
                {
                    ElementState state = point.GetLabelState();
                    if (state.EncodedText != null)
                    {
                        state.EncodedText = TokenCloner.CloneTokens(state.EncodedText, -1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Without chart options, a fixed sequence of integers is written and nothing else. With
    /// options, the parts go out in a fixed order: drawing objects if any, header, footer, the
    /// print-gridlines and draft-quality flags, each margin that is not negative, printer settings
    /// if present, and last the page setup data from SaveSettings.
    /// </summary>
    internal void WriteChartRecords(RecordWriter writer)
    {
        if (chartOptions == null)
        {
            writer.WriteInt32(20);
            writer.WriteInt32(21);
            writer.WriteInt32(131203);
            writer.WriteInt16(0);
            writer.WriteInt32(131204);
            writer.WriteInt16(0);
            return;
        }
        if (chartOptions.PeekDrawingObjects() != null && chartOptions.PeekDrawingObjects().Count != 0)
        {
            DrawingGroupRecord drawingRecord = new DrawingGroupRecord();
            drawingRecord.SetObjects(chartOptions.PeekDrawingObjects());
            drawingRecord.Write(writer);
        }
        HeaderFooterRecord headerRecord = new HeaderFooterRecord(true);
        headerRecord.SetText(chartOptions.HeaderSections);
        headerRecord.Write(writer);
        HeaderFooterRecord footerRecord = new HeaderFooterRecord(false);
        footerRecord.SetText(chartOptions.FooterSections);
        footerRecord.Write(writer);
        // Each inline setting is a 16-bit code, then the payload size in bytes (2 for an Int16
        // flag, 8 for a double), then the payload; flags are written as 1 or 0.
        writer.WriteInt16(131);
        writer.WriteInt16(2);
        if (chartOptions.GetPrintGridlines())
        {
            writer.WriteInt16(1);
        }
        else
        {
            writer.WriteInt16(0);
        }
        writer.WriteInt16(132);
        writer.WriteInt16(2);
        if (chartOptions.GetDraftQuality())
        {
            writer.WriteInt16(1);
        }
        else
        {
            writer.WriteInt16(0);
        }
        // A margin is written only when GetTopMargin is zero or more, but the value written comes
        // from GetTopMarginInches, so the test and the payload use different getters. The other
        // three margins follow the same pattern.
        if (chartOptions.GetTopMargin() >= 0.0)
        {
            writer.WriteInt16(38);
            writer.WriteInt16(8);
            writer.WriteDouble(chartOptions.GetTopMarginInches());
        }
        if (chartOptions.GetBottomMargin() >= 0.0)
        {
            writer.WriteInt16(39);
            writer.WriteInt16(8);
            writer.WriteDouble(chartOptions.GetBottomMarginInches());
        }
        if (chartOptions.GetHeaderMargin() >= 0.0)
        {
            writer.WriteInt16(40);
            writer.WriteInt16(8);
            writer.WriteDouble(chartOptions.GetHeaderMarginInches());
        }
        if (chartOptions.GetFooterMargin() >= 0.0)
        {
            writer.WriteInt16(41);
            writer.WriteInt16(8);
            writer.WriteDouble(chartOptions.GetFooterMarginInches());
        }
        if (chartOptions.GetPrinterSettings() != null)
        {
            PrinterSettingsRecord printerRecord = new PrinterSettingsRecord();
            printerRecord.SetData(chartOptions.GetPrinterSettings());
            printerRecord.Write(writer);
        }
        PageSetupRecord setupRecord = new PageSetupRecord();
        setupRecord.SetData(chartOptions.SaveSettings());
        setupRecord.Write(writer);
    }

    internal ChartKind2 get_StyleKind()
    {
        return styleKind;
    }

    internal void set_StyleKind(ChartKind2 value)
    {
        styleKind = value;
    }

    internal StyleSheetRecord get_StyleSheet()
    {
        return styleSheet;
    }

    internal void set_StyleSheet(StyleSheetRecord value)
    {
        styleSheet = value;
    }

    /// <summary>
    /// Returns true at the first element with non-zero transparency, checking the plot area, each
    /// series fill, the text format, data labels, the data point set and the chart title in that
    /// order. Several checks go through creating getters, so calling this can create the text
    /// format and data labels (for types with axes), the data point set, the chart title and
    /// annotations as a side effect.
    /// </summary>
    private bool HasTransparentElements()
    {
        if (get_PlotMargins() != null && get_PlotMargins().GetOrCreateAnnotation() != null && get_PlotMargins().GetOrCreateAnnotation().GetTransparency() != 0.0)
        {
            return true;
        }
        for (int i = 0; i < get_SeriesCollection().Count; i++)
        {
            ChartSeries4 series = get_SeriesCollection().GetAt(i);
            if (series.GetFill() != null && series.GetFill().GetTransparency() != 0.0)
            {
                return true;
            }
        }
        if (GetTextFormatOrCreate() != null && GetTextFormatOrCreate().GetTransparency() != 0.0)
        {
            return true;
        }
        if (get_DataLabels() != null && get_DataLabels().GetTransparency() != 0.0)
        {
            return true;
        }
        if (get_DataPointSet() != null && get_DataPointSet().GetOrCreateAnnotation() != null && get_DataPointSet().GetOrCreateAnnotation().GetTransparency() != 0.0)
        {
            return true;
        }
        if (get_ChartTitle() != null && get_ChartTitle().GetOrCreateAnnotation() != null && get_ChartTitle().GetOrCreateAnnotation().GetTransparency() != 0.0)
        {
            return true;
        }
        return false;
    }

    internal bool get_IsSortable()
    {
        return isSortable;
    }

    internal void set_IsSortable(bool value)
    {
        isSortable = value;
    }

    internal bool get_IsFilterable()
    {
        return isFilterable;
    }

    internal void set_IsFilterable(bool value)
    {
        isFilterable = value;
    }

    internal bool get_IsPrintable()
    {
        return isPrintable;
    }

    internal void set_IsPrintable(bool value)
    {
        isPrintable = value;
    }

    internal bool get_IsEditable()
    {
        return isEditable;
    }

    internal void set_IsEditable(bool value)
    {
        isEditable = value;
    }

    internal bool get_IsSelectable()
    {
        return isSelectable;
    }

    internal void set_IsSelectable(bool value)
    {
        isSelectable = value;
    }

    internal bool get_IsAntiAliased()
    {
        return isAntiAliased;
    }

    internal void set_IsAntiAliased(bool value)
    {
        isAntiAliased = value;
    }

    internal ushort get_SortOrder()
    {
        return sortOrder;
    }

    internal void set_SortOrder(ushort value)
    {
        sortOrder = value;
    }

    internal bool get_IsAutoScale()
    {
        return isAutoScale;
    }

    internal void set_IsAutoScale(bool value)
    {
        isAutoScale = value;
    }

    /// <summary>
    /// Nullable, so null is a third state apart from true and false.
    /// </summary>
    internal bool? get_IsCrossed()
    {
        return isCrossed;
    }

    internal void set_IsCrossed(bool? value)
    {
        isCrossed = value;
    }

    internal string get_Caption()
    {
        return caption;
    }

    internal void set_Caption(string value)
    {
        caption = value;
    }

    /// <summary>
    /// Code79 and Code80 both lie inside the ranges tested by IsBarFamily and IsPieOrDoughnutType.
    /// </summary>
    internal bool IsRadarType()
    {
        return get_ChartType() == ChartCommand.Code80 || get_ChartType() == ChartCommand.Code79;
    }

    internal bool IsStockType()
    {
        return get_ChartType() == ChartCommand.Code77 || get_ChartType() == ChartCommand.Code78;
    }

    internal bool IsBarFamily()
    {
        return ChartModel2.CheckChartTypeRange(get_ChartType());
    }

    /// <summary>
    /// Inclusive comparison on the enum's underlying values from Code74 to Code80, so membership
    /// depends on the declared order of ChartCommand.
    /// </summary>
    internal static bool CheckChartTypeRange(ChartCommand type)
    {
        if (type >= ChartCommand.Code74 && type <= ChartCommand.Code80)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Code75 to Code80 inclusive is a sub-range of CheckChartTypeRange, so any type accepted here
    /// is also accepted by IsBarFamily.
    /// </summary>
    internal bool IsPieOrDoughnutType()
    {
        ChartCommand type = get_ChartType();
        if (type >= ChartCommand.Code75 && type <= ChartCommand.Code80)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// set_ChartType searches this array with Array.IndexOf, so order does not matter; membership
    /// alone decides which axis auto-rotates its labels.
    /// </summary>
    internal static readonly ChartCommand[] barChartTypes = new ChartCommand[15]
    {
        ChartCommand.Code6,
        ChartCommand.Code7,
        ChartCommand.Code8,
        ChartCommand.Code9,
        ChartCommand.Code10,
        ChartCommand.Code11,
        ChartCommand.Code31,
        ChartCommand.Code32,
        ChartCommand.Code33,
        ChartCommand.Code24,
        ChartCommand.Code22,
        ChartCommand.Code26,
        ChartCommand.Code53,
        ChartCommand.Code54,
        ChartCommand.Code55
    };
}
