/*
 * Represents one axis group of a chart, either primary or secondary as given by AxisParentIndex (0
 * means primary), and holds its axis-parent and position records, its category, value and series
 * axes, and a format collection shared with the chart's other axis group. ReadChartRecords walks a
 * record list from the axis-parent record through its Begin/End block and hands each sub-record to
 * ParseFormats, ParseAxis, ParseText or a new plot area. SerializeRecords writes the block back in
 * a fixed order. CreateDefaultFormats must run before ParseFormats, ActiveFormats or
 * SerializeRecords, since they use the shared collection without a null check.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Charts;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;

internal class ChartAxisSet : XlsObject
{
    /// <summary>
    /// AxisParentIndex on this record decides IsPrimary, so nearly every member depends on it being
    /// non-null.
    /// </summary>
    private ChartAxisParentRecord m_axisParent;
    /// <summary>
    /// Read from the file and written back only by the primary group; when it comes before the
    /// plot-area record it overrides the plot area's position and size.
    /// </summary>
    private ChartPosRecord m_pos;
    private XlsChartCategoryAxis m_categoryAxis;
    private XlsChartValueAxis m_valueAxis;
    private XlsChartSeriesAxis m_seriesAxis;
    internal XlsChart Chart;
    /// <summary>
    /// One instance is shared by the primary and secondary groups of a chart; CreateDefaultFormats
    /// and DeepCopy assign it.
    /// </summary>
    private ChartDefaultFormatsCollection m_defaultFormats;

    internal ChartAxisSet(SpreadsheetApplication application, object parent)
        : this(application, parent, true)
    {
    }

    internal ChartAxisSet(SpreadsheetApplication application, object parent, bool createAxes)
        : base(application, parent)
    {
        // Created before the axes because IsPrimary, which the axis constructors receive, reads
        // this record.
        m_axisParent = (ChartAxisParentRecord)RecordFactory.GetRecord(TBIFFRecord.ChartAxisParent);

        if (createAxes)
        {
            m_categoryAxis = new ChartCategoryAxis(application, this, AxisType.Category, IsPrimary);
            m_valueAxis = new ChartValueAxis(application, this, AxisType.Value, IsPrimary);
        }

        if (!IsPrimary)
            m_axisParent.AxisParentIndex = 1;

        // Throws ArgumentException when no XlsChart ancestor exists, so an axis set cannot be
        // built outside a chart.
        FindParentChart();
    }

    private void FindParentChart()
    {
        Chart = (XlsChart)FindParent(typeof(XlsChart));
        if (Chart == null)
            throw new ArgumentException(@"Unable to find parent chart.");
    }

    /// <summary>
    /// Expects position to index the ChartAxisParent record, since the cast fails on any other
    /// type, and returns with position one past the End that closes this block.
    /// </summary>
    internal void ReadChartRecords(IList<BiffRecordRaw> arrayList, ref int position)
    {
        if (arrayList == null) throw new ArgumentNullException("arrayList");

        m_axisParent = (ChartAxisParentRecord)arrayList[position];

        position++;
        BiffRecordRaw record = arrayList[position];
        record.CheckTypeCode(TBIFFRecord.Begin);

        position++;// save begin record
        // Never incremented: nested Begin blocks are skipped whole, so the first End reached at
        // this level ends the loop; a list with no End runs past its bounds.
        int beginCount = 1;

        while (beginCount != 0)
        {
            record = arrayList[position];
            TBIFFRecord code = record.TypeCode;

            switch (code)
            {
                case TBIFFRecord.ChartChartFormat:
                    // Each sub-parser leaves position one past its records and subtracts one, so
                    // the position++ at the bottom of the loop lands on the next unread record.
                    ParseFormats(arrayList, ref position);
                    break;
                case TBIFFRecord.ChartAxis:
                    ParseAxis(arrayList, ref position);
                    break;
                case TBIFFRecord.ChartText:
                    ParseText(arrayList, ref position);
                    break;
                case TBIFFRecord.Begin:
                    // An unrecognised nested block is skipped; the -1 balances the loop's
                    // position++.
                    position = BiffRecordRaw.SkipBeginEndBlock(arrayList, position) - 1;
                    break;
                case TBIFFRecord.End:
                    beginCount--;
                    break;
                case TBIFFRecord.ChartPlotArea:
                    {
                        ChartPlotArea plot = new ChartPlotArea(ReservedHandle, Chart, arrayList,
                                                               ref position);
                        // Applied only if the ChartPos record came earlier in the block; a later
                        // one is stored but has no effect on this plot area.
                        if (m_pos != null)
                        {
                            plot.X = m_pos.X;
                            plot.IsXMode = true;
                            plot.Y = m_pos.Y;
                            plot.IsYMode = true;
                            plot.Width = m_pos.Width;
                            plot.Height = m_pos.Height;
                        }

                        Chart.PlotArea = plot;
                    }
                    break;
                case TBIFFRecord.ChartPos:
                    m_pos = (ChartPosRecord)record;
                    break;
            }

            // Record types not matched by the switch are passed over and are not kept.
            position++;
        }
    }

    private void ParseAxis(IList<BiffRecordRaw> arrayList, ref int position)
    {
        if (arrayList == null) throw new ArgumentNullException("arrayList");

        BiffRecordRaw record = arrayList[position];
        record.CheckTypeCode(TBIFFRecord.ChartAxis);

        ChartAxisRecord axis = (ChartAxisRecord)arrayList[position];
        ChartAxisRecord.ChartAxisType saveType = axis.AxisType;

        switch (saveType)
        {
            case ChartAxisRecord.ChartAxisType.CategoryAxis:
                // The axis constructor reads its own records and advances position; the primary
                // flag matches IsPrimary.
                m_categoryAxis = new ChartCategoryAxis(ReservedHandle, this, arrayList, ref position, m_axisParent.AxisParentIndex == 0);
                break;
            case ChartAxisRecord.ChartAxisType.ValueAxis:
                m_valueAxis = new ChartValueAxis(ReservedHandle, this, arrayList, ref position, m_axisParent.AxisParentIndex == 0);
                break;
            case ChartAxisRecord.ChartAxisType.SeriesAxis:
                m_seriesAxis = new ChartSeriesAxis(ReservedHandle, this, arrayList, ref position, m_axisParent.AxisParentIndex == 0);
                break;
            default:
                // Any axis type other than category, value or series stops the read with an
                // exception.
                throw new ArgumentOutOfRangeException("chartAxis.axisType");
        }

        // Undoes the axis parser's advance past its records, for the caller's loop increment.
        position--;
    }

    private void ParseText(IList<BiffRecordRaw> arrayList, ref int position)
    {
        if (arrayList == null) throw new ArgumentNullException("arrayList");

        XlsChartTextArea title = new ChartTextArea(ReservedHandle, this);
        position = title.Parse(arrayList, position) - 1;

        ObjectTextLinkType type = title.ObjectLink.LinkType;

        // The title goes to the axis named by its link; when that axis is null, or the link names
        // no axis, the parsed title is dropped.
        switch (type)
        {
            case ObjectTextLinkType.YAxis:
                if (m_valueAxis != null)
                    m_valueAxis.SetTitle(title);
                break;
            case ObjectTextLinkType.XAxis:
                if (m_categoryAxis != null)
                    m_categoryAxis.SetTitle(title);
                break;
            case ObjectTextLinkType.ZAxis:
                if (m_seriesAxis != null)
                    m_seriesAxis.SetTitle(title);
                break;
        }
    }

    private void ParseFormats(IList<BiffRecordRaw> records, ref int position)
    {
        if (records == null) throw new ArgumentNullException("records");

        // Throws NullReferenceException if CreateDefaultFormats has not yet set m_defaultFormats.
        XlsChartFormatCollection formatCollection;
        if (IsPrimary)
            formatCollection = m_defaultFormats.PrimaryFormats;
        else
            formatCollection = m_defaultFormats.SecondaryFormats;
        XlsChartFormat format = new ChartFormat(ReservedHandle,
                                                formatCollection);
        format.DeserializeRecords(records, ref position);
        formatCollection.Add(format, false);

        position--;
    }

    public void SerializeRecords(RecordArrayList records)
    {
        if (records == null) throw new ArgumentNullException("records");

        // Without an axis-parent record nothing is written, not even an empty Begin/End pair.
        if (m_axisParent == null)
            return;

        // True when the chart type appears in DEF_SUPPORT_SERIES_AXIS; the series axis is written
        // only in that case and only for the primary group.
        bool secondary = Array.IndexOf(XlsChart.DEF_SUPPORT_SERIES_AXIS, Chart.ChartType) != -1;

        records.Add((BiffRecordRaw)m_axisParent.Clone());
        records.Add(RecordFactory.GetRecord(TBIFFRecord.Begin));

        // The position record is written only by the primary group, though ReadChartRecords stores
        // one for either group.
        if (m_pos != null && IsPrimary)
            records.Add((BiffRecordRaw)m_pos.Clone());

        // All axis data records are written first, category, value, then series, and the titles
        // follow in the same axis order.
        if (m_categoryAxis != null)
            m_categoryAxis.SerializeDataToList(records);

        if (m_valueAxis != null)
            m_valueAxis.SerializeDataToList(records);

        if (m_seriesAxis != null && m_axisParent.AxisParentIndex == 0 && secondary)
            m_seriesAxis.SerializeDataToList(records);

        if (m_categoryAxis != null)
            m_categoryAxis.SerializeTitle(records);

        if (m_valueAxis != null)
            m_valueAxis.SerializeTitle(records);

        if (m_seriesAxis != null && m_axisParent.AxisParentIndex == 0 && secondary)
            m_seriesAxis.SerializeTitle(records);

        // Only the primary block carries the output of the chart's IterateRecords, written before
        // the primary formats.
        if (IsPrimary)
        {
            Chart.IterateRecords(records);
            m_defaultFormats.PrimaryFormats.SerializeDataToList(records);
        }
        else
        {
            m_defaultFormats.SecondaryFormats.SerializeDataToList(records);
        }

        records.Add(RecordFactory.GetRecord(TBIFFRecord.End));
    }

    internal ChartAxisParentRecord AxisParent
    {
        get
        {
            // Creates the record on first access so callers never get null.
            if (m_axisParent == null)
                m_axisParent = (ChartAxisParentRecord)RecordFactory.GetRecord(TBIFFRecord.ChartAxisParent);

            return m_axisParent;
        }
    }

    public XlsChartFormatCollection ActiveFormats
    {
        get
        {
            return IsPrimary ? m_defaultFormats.PrimaryFormats : m_defaultFormats.SecondaryFormats;
        }
    }

    public bool IsPrimary
    {
        // Throws if m_axisParent is null; the constructors and InitializeAxes always set it.
        get { return m_axisParent.AxisParentIndex == 0; }
    }

    public XlsChartCategoryAxis CategoryAxis
    {
        get { return m_categoryAxis; }
        set { m_categoryAxis = value; }
    }

    public XlsChartValueAxis ValueAxis
    {
        get { return m_valueAxis; }
        set { m_valueAxis = value; }
    }

    public XlsChartSeriesAxis SeriesAxis
    {
        get { return m_seriesAxis; }
        set { m_seriesAxis = value; }
    }

    internal XlsChart ParentChart
    {
        get
        {
            // Looks the parent up on each call instead of using the cached Chart field, so it
            // follows a parent set after construction.
            object temp = FindParent(typeof(XlsChart));
            if (temp == null)
                throw new ArgumentException(@"Unable to find parent chart.");
            return temp as XlsChart;
        }
    }

    public ChartDefaultFormatsCollection DefaultFormats
    {
        get { return m_defaultFormats; }
    }

    #region Methods

    public void CreateDefaultFormats()
    {
        // Built from the chart's two axis sets and then assigned to both, so primary and secondary
        // share one collection.
        ChartDefaultFormatsCollection formats = new ChartDefaultFormatsCollection(ReservedHandle,
                                                ParentChart.PrimaryParentAxis,
                                                ParentChart.SecondaryParentAxis);

        ParentChart.PrimaryParentAxis.m_defaultFormats = formats;
        ParentChart.SecondaryParentAxis.m_defaultFormats = formats;

        // While the workbook is loading, ParseFormats fills the collection from the file, so no
        // default format is added.
        if (Chart.ParentWorkbook.Loading)
            return;

        // Outside loading, a new chart starts with one format in the primary collection.
        XlsChartFormat temp = new ChartFormat(ReservedHandle, formats.PrimaryFormats);
        formats.PrimaryFormats.Add(temp, false);
    }

    public void InitializeAxes(bool createAxes)
    {
        // Replaces any existing axis-parent record with one whose index is 1, so this set becomes
        // secondary, and gives it a fresh position record.
        m_axisParent = (ChartAxisParentRecord)RecordFactory.GetRecord(TBIFFRecord.ChartAxisParent);
        m_axisParent.AxisParentIndex = 1;
        m_pos = (ChartPosRecord)RecordFactory.GetRecord(TBIFFRecord.ChartPos);

        if (!createAxes)
            return;

        // xaxis
        if (m_categoryAxis == null)
        {
            m_categoryAxis = new ChartCategoryAxis(ReservedHandle, this, AxisType.Category, false);
        }

        // yaxis
        if (m_valueAxis == null)
        {
            m_valueAxis = new ChartValueAxis(ReservedHandle, this, AxisType.Value, false);
        }
    }

    public ChartAxisSet DeepCopy(object parent, Dictionary<int, int> sheetIndexes, Dictionary<string, string> sheetNames)
    {
        // The shallow copy first shares every reference; the steps below swap in copies bound to
        // the new parent.
        ChartAxisSet result = (ChartAxisSet)MemberwiseClone();
        result.SetParent(parent);
        // The new parent must lead to an XlsChart, or this throws ArgumentException.
        result.FindParentChart();
        result.m_axisParent = (ChartAxisParentRecord)CloneHelper.Clone(m_axisParent);
        result.m_pos = (ChartPosRecord)CloneHelper.Clone(m_pos);

        if (IsPrimary)
        {
            if (m_defaultFormats != null)
                result.m_defaultFormats = m_defaultFormats.CloneForPrimary(result);
        }
        else
        {
            if (m_defaultFormats != null)
            {
                // A secondary copy reuses the collection of the new chart's primary set, so that
                // set must be copied first and have its formats already in place.
                result.m_defaultFormats = result.ParentChart.PrimaryParentAxis.DefaultFormats;
                m_defaultFormats.CloneForSecondary(result.m_defaultFormats, result);
            }
        }

        if (m_seriesAxis != null)
            result.m_seriesAxis = (XlsChartSeriesAxis)m_seriesAxis.Clone(result, sheetIndexes, sheetNames);

        if (m_valueAxis != null)
            result.m_valueAxis = (XlsChartValueAxis)m_valueAxis.Clone(result, sheetIndexes, sheetNames);

        if (m_categoryAxis != null)
            result.m_categoryAxis = (XlsChartCategoryAxis)m_categoryAxis.Clone(result, sheetIndexes, sheetNames);

        return result;
    }

    /// <summary>
    /// Only existing axes are changed; null ones are skipped.
    /// </summary>
    public void ClearGridLines()
    {
        if (m_categoryAxis != null)
        {
            m_categoryAxis.HasMajorGridLines = false;
            m_categoryAxis.HasMinorGridLines = false;
        }

        if (m_valueAxis != null)
        {
            m_valueAxis.HasMajorGridLines = false;
            m_valueAxis.HasMinorGridLines = false;
        }

        if (m_seriesAxis != null)
        {
            m_seriesAxis.HasMajorGridLines = false;
            m_seriesAxis.HasMinorGridLines = false;
        }
    }

    /// <summary>
    /// Each existing axis marks the entries of usedReferences that it refers to.
    /// </summary>
    internal void MarkReferencesUsed(bool[] usedReferences)
    {
        if (m_valueAxis != null)
            m_valueAxis.MarkUsedReferences(usedReferences);

        if (m_categoryAxis != null)
            m_categoryAxis.MarkUsedReferences(usedReferences);

        if (m_seriesAxis != null)
            m_seriesAxis.MarkUsedReferences(usedReferences);
    }

    /// <summary>
    /// Each existing axis remaps its reference indexes through referenceIndexes, as
    /// UpdateReferenceIndexes defines.
    /// </summary>
    internal void UpdateReferences(int[] referenceIndexes)
    {
        if (m_valueAxis != null)
            m_valueAxis.UpdateReferenceIndexes(referenceIndexes);

        if (m_categoryAxis != null)
            m_categoryAxis.UpdateReferenceIndexes(referenceIndexes);

        if (m_seriesAxis != null)
            m_seriesAxis.UpdateReferenceIndexes(referenceIndexes);
    }

    /// <summary>
    /// True drops only the category axis and false only the value axis; the series axis is never
    /// cleared here.
    /// </summary>
    internal void ClearAxes(bool categoryAxis)
    {
        if (categoryAxis)
        {
            m_categoryAxis = null;
            return;
        }

        m_valueAxis = null;
    }
    #endregion
}
