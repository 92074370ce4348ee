// The series of a chart of the renderer's chart model, in order (its users take it from the chart under several
// names and make one for a chart's primary or secondary series). Written from its callers: it holds the series in a
// list; its other values are kept in fields under the names the callers use.
internal partial class ChartBuilder
{
    private readonly System.Collections.ArrayList items = new System.Collections.ArrayList();
    private readonly ChartModel2 owner;
    private int _categoryCount;
    private System.Collections.ArrayList _categoryLevels = new System.Collections.ArrayList();
    private System.Collections.ArrayList _chartTypeList = new System.Collections.ArrayList();
    private System.Collections.ArrayList _primarySeries = new System.Collections.ArrayList();
    private System.Collections.ArrayList _secondarySeries = new System.Collections.ArrayList();
    private System.Collections.ArrayList _values = new System.Collections.ArrayList();
    private bool _primaryGroup;
    private bool _secondaryGroup;
    private int _avlw;
    private System.Collections.ArrayList _avly = new System.Collections.ArrayList();
    private System.Collections.IList _avlz;
    private int _avmb;
    private System.Collections.IList _avmd;
    private System.Collections.IList _avme;

    internal ChartBuilder(ChartModel2 chart)
    {
        owner = chart;
    }

    internal object Add(ChartSeries2 a0) => items.Add(a0);
    internal object AddSeries(ChartSeries2 a0) => items.Add(a0);
    internal int Count => items.Count;
    internal int CountSeries(ChartGrouping a0) => default;
    internal int CountSeries(ChartGrouping a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart a1) => default;
    internal System.Collections.IList FindSeries(AxisGroup a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a1) => default;
    internal System.Collections.IList FindSeries(ChartSeries2 a0, AxisGroup a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => default;
    internal ChartSeries2 GetAt(int a0) => (ChartSeries2)items[a0];
    internal int GetCategoryCount() => _categoryCount;
    internal System.Collections.ArrayList GetCategoryLevels() => _categoryLevels;
    internal System.Collections.ArrayList GetChartTypeList() => _chartTypeList;
    internal object GetColorCount() => default;
    internal ChartSeries2 GetItem(int a0) => (ChartSeries2)items[a0];
    internal System.Collections.IList GetOrderedSeries() => items;
    internal System.Collections.ArrayList GetPrimarySeries() => _primarySeries;
    internal System.Collections.ArrayList GetSecondarySeries() => _secondarySeries;
    internal System.Collections.IList GetSeries() => items;
    internal System.Collections.IList GetSeries(int a0) => default;
    internal System.Collections.IList GetSeries(ChartGrouping a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a1) => default;
    internal System.Collections.IList GetSeries(int a0, AxisGroup a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => default;
    internal ChartSeries2 GetSeriesAt(int a0) => (ChartSeries2)items[a0];
    internal ChartSeries2 GetSeriesAt(int a0, AxisGroup a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => default;
    internal System.Collections.IList GetSeriesByGroup(ChartGrouping a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a1) => default;
    internal object GetSeriesByIndex(int a0) => default;
    internal System.Collections.IList GetSeriesByType(ChartGrouping a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a1) => default;
    internal object GetSeriesCount(object a0, object a1) => default;
    internal int GetSeriesIndex(ChartSeries2 a0, ChartGrouping a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => default;
    internal System.Collections.IList GetSeriesList() => items;
    internal System.Collections.IList GetSeriesList(AxisGroup a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a1) => default;
    internal object GetSeriesValues() => default;
    internal int GetStackIndex(ChartSeries2 a0, ChartGrouping a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => default;
    internal System.Collections.IList GetValidValues(ChartGrouping a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a1) => default;
    internal System.Collections.ArrayList GetValues() => _values;
    internal bool HasPrimaryGroup { get => _primaryGroup; set => _primaryGroup = value; }
    internal bool HasSecondaryGroup { get => _secondaryGroup; set => _secondaryGroup = value; }
    internal int IndexOfSeries(ChartSeries2 a0, ChartGrouping a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => default;
    internal int IndexOfSeries(ChartSeries2 a0, ChartGrouping a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2, System.Collections.IList a3) => default;
    internal object PrepareSeries(ChartSeries2 a0, AxisGroup a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => default;
    internal object SetPrimaryGroup(int a0) => default;
    internal object SetSecondaryGroup(int a0) => default;
    internal ChartSeries2 __n5feceb66ffc86f38d952786c(int a0) => (ChartSeries2)items[a0];
    internal ChartSeries2 avlr(int a0) => (ChartSeries2)items[a0];
    internal ChartSeries2 avlr(AxisGroup a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a1) => default;
    internal ChartSeries2 avlr(ChartSeries2 a0, AxisGroup a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => default;
    internal object avlt(object a0, object a1) => default;
    internal int avlw() => _avlw;
    internal int avlw(int a0) => default;
    internal int avlw(ChartGrouping a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a1) => default;
    internal int avlw(ChartSeries2 a0, ChartGrouping a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => default;
    internal System.Collections.ArrayList avly() => _avly;
    internal System.Collections.ArrayList avly(ChartGrouping a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart a1) => default;
    internal System.Collections.IList avlz() => _avlz;
    internal int avmb() => _avmb;
    internal System.Collections.IList avmd() => _avmd;
    internal System.Collections.IList avme() => _avme;
}
