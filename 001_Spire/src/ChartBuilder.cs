// The series of a chart of the renderer's chart model, in order (its users take it from the chart under several
// names and make one for a chart's primary or secondary series). Written from its callers: it holds the series in a
// list; its other values are kept in fields under the names the callers use.
internal partial class ChartBuilder
{
    private readonly System.Collections.ArrayList items = new System.Collections.ArrayList();
    private readonly ChartModel2 owner;
    private System.Collections.ArrayList _categories = new System.Collections.ArrayList();
    private int _categoryCount;
    private System.Collections.ArrayList _categoryLevels = new System.Collections.ArrayList();
    private System.Collections.ArrayList _categoryValues = new System.Collections.ArrayList();
    private System.Collections.ArrayList _chartTypeList = new System.Collections.ArrayList();
    private System.Collections.ArrayList[] _groups;
    private System.Collections.ArrayList[] _itemGroups;
    private System.Collections.ArrayList _labels = new System.Collections.ArrayList();
    private System.Collections.ArrayList _primaryCategories = new System.Collections.ArrayList();
    private System.Collections.ArrayList _primaryFormats = new System.Collections.ArrayList();
    private System.Collections.ArrayList _primarySeries = new System.Collections.ArrayList();
    private System.Collections.ArrayList _secondaryCategories = new System.Collections.ArrayList();
    private System.Collections.ArrayList _secondaryFormats = new System.Collections.ArrayList();
    private System.Collections.ArrayList _secondarySeries = new System.Collections.ArrayList();
    private System.Collections.ArrayList _values = new System.Collections.ArrayList();
    private bool _primaryGroup;
    private bool _secondaryGroup;
    private System.Drawing.Color ___n4e07408562bedb8b60ce05c1;
    private Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart ___n6b86b273ff34fce19d6b804e;
    private float _ageh;
    private float _agei;
    private float _agej;
    private float _agek;
    private int _agel;
    private float _agem;
    private float _agen;
    private bool _atix;
    private bool _atiy;
    private System.Collections.ArrayList _atjc = new System.Collections.ArrayList();
    private System.Collections.ArrayList _atje = new System.Collections.ArrayList();
    private System.Collections.ArrayList[] _atjg;
    private System.Collections.ArrayList[] _atjh;
    private int _atji;
    private System.Collections.IList _atjl;
    private bool _avll;
    private bool _avlm;
    private System.Collections.ArrayList _avlq = new System.Collections.ArrayList();
    private System.Collections.ArrayList _avls = new System.Collections.ArrayList();
    private System.Collections.ArrayList[] _avlu;
    private System.Collections.ArrayList _avlv = new System.Collections.ArrayList();
    private ChartSeries2 _avlw;
    private System.Collections.ArrayList _avlx = new System.Collections.ArrayList();
    private System.Collections.ArrayList _avly = new System.Collections.ArrayList();
    private System.Collections.ArrayList[] _avma;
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
    internal int CountByType(AxisGroup a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart a1) => Select(a0, a1).Count;
    internal int CountInvalidValues(ChartSeries2 a0, ChartGrouping a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => default;
    internal int CountSeries(ChartGrouping a0) => Select(a0).Count;
    // The same lookups by axis group, as most layouts ask for them.
    internal int CountSeries(AxisGroup a0) => Select(a0).Count;
    internal int CountSeries(AxisGroup a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart a1) => Select(a0, a1).Count;
    internal System.Collections.IList GetSeries(AxisGroup a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a1) => Select(a0, a1);
    internal System.Collections.IList GetSeriesOfTypes(AxisGroup a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a1) => Select(a0, a1);
    internal System.Collections.IList GetSeriesByType(AxisGroup a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a1) => Select(a0, a1);
    internal int GetSeriesIndex(ChartSeries2 a0, AxisGroup a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => Select(a1, a2).IndexOf(a0);
    internal int IndexOfSeries(ChartSeries2 a0, AxisGroup a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => Select(a1, a2).IndexOf(a0);
    internal int CountSeries(ChartGrouping a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart a1) => Select(a0, a1).Count;
    internal ChartSeries2 FindFirst(AxisGroup a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart a1) => First(Select(a0, a1));
    internal System.Collections.IList FindSeries(AxisGroup a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a1) => Select(a0, a1);
    internal int FindSeries(ChartSeries2 a0, AxisGroup a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => Select(a1, a2).IndexOf(a0);
    internal ChartSeries2 Get(int a0) => (ChartSeries2)items[a0];
    internal ChartSeries2 GetAt(int a0) => (ChartSeries2)items[a0];
    internal System.Collections.ArrayList GetCategories() => _categories;
    internal int GetCategoryCount() => _categoryCount;
    internal object GetCategoryData() => default;
    internal System.Collections.ArrayList GetCategoryLevels() => _categoryLevels;
    internal System.Collections.ArrayList GetCategoryValues() => _categoryValues;
    internal System.Collections.ArrayList GetChartTypeList() => _chartTypeList;
    internal object GetColorCount() => default;
    internal ChartSeries2 GetFirstSeries(AxisGroup a0) => First(Select(a0));
    internal ChartSeries2 GetFirstSeries(AxisGroup a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart a1) => First(Select(a0, a1));
    internal int GetGroupSeriesCount(AxisGroup a0) => Select(a0).Count;
    internal int GetGroupSeriesIndex(ChartSeries2 a0, AxisGroup a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => Select(a1, a2).IndexOf(a0);
    internal System.Collections.ArrayList[] GetGroups() => _groups;
    internal ChartSeries2 GetItem(int a0) => (ChartSeries2)items[a0];
    internal System.Collections.ArrayList[] GetItemGroups() => _itemGroups;
    internal System.Collections.ArrayList GetItems() => items;
    internal System.Collections.ArrayList GetLabels() => _labels;
    internal System.Collections.ArrayList GetLinks() => _categoryValues;
    internal System.Collections.ArrayList GetNodes() => _categories;
    internal System.Collections.IList GetOrderedSeries() => items;
    internal System.Collections.ArrayList GetPrimaryCategories() => _primaryCategories;
    internal System.Collections.ArrayList GetPrimaryFormats() => _primaryFormats;
    internal System.Collections.ArrayList GetPrimarySeries() => _primarySeries;
    internal System.Collections.ArrayList GetSecondaryCategories() => _secondaryCategories;
    internal System.Collections.ArrayList GetSecondaryFormats() => _secondaryFormats;
    internal System.Collections.ArrayList GetSecondarySeries() => _secondarySeries;
    internal System.Collections.IList GetSeries() => items;
    internal ChartSeries2 GetSeries(int a0) => (ChartSeries2)items[a0];
    internal ChartSeries2 GetNode(int a0) => (ChartSeries2)items[a0];
    internal System.Collections.IList GetSeries(ChartGrouping a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a1) => Select(a0, a1);
    // The series at a position among those of an axis group and types (null past the end).
    internal ChartSeries2 GetSeries(int a0, AxisGroup a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => At(Select(a1, a2), a0);
    internal ChartSeries2 GetSeries(int a0, ChartGrouping a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => At(Select(a1, a2), a0);
    internal int IndexInGroup(ChartSeries2 a0, AxisGroup a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => Select(a1, a2).IndexOf(a0);
    internal int IndexOf(ChartSeries2 a0, AxisGroup a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => Select(a1, a2).IndexOf(a0);
    internal int IndexOf(ChartSeries2 a0, ChartGrouping a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => Select(a1, a2).IndexOf(a0);
    internal ChartSeries2 GetSeriesAt(int a0) => (ChartSeries2)items[a0];
    internal ChartSeries2 GetSeriesAt(int a0, AxisGroup a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => At(Select(a1, a2), a0);
    internal System.Collections.IList GetSeriesByGroup(ChartGrouping a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a1) => Select(a0, a1);
    internal ChartSeries2 GetSeriesByIndex(int a0) => (ChartSeries2)items[a0];
    internal System.Collections.IList GetSeriesByType(ChartGrouping a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a1) => Select(a0, a1);
    internal int GetSeriesCount(AxisGroup a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart a1) => Select(a0, a1).Count;
    internal ChartSeries2 GetSeriesFormat(ChartGrouping a0) => First(Select(a0));
    internal int GetSeriesIndex(ChartSeries2 a0, ChartGrouping a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => Select(a1, a2).IndexOf(a0);
    internal System.Collections.IList GetSeriesList() => items;
    // The series in their plot order (the order they were added in).
    internal System.Collections.IList GetSortedNodes() => items;
    internal System.Collections.IList GetSeriesList(AxisGroup a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a1) => Select(a0, a1);
    internal object GetSeriesValues() => default;
    internal int GetStackIndex(ChartSeries2 a0, ChartGrouping a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => Select(a1, a2).IndexOf(a0);
    internal System.Collections.IList GetValidValues(ChartGrouping a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a1) => Select(a0, a1);
    internal object GetValueData() => default;
    internal object GetValueLists() => default;
    internal System.Collections.ArrayList GetValues() => _values;
    internal System.Collections.IList GetVisibleSeries() => items;
    internal bool HasCategories { get; set; }
    internal bool HasPrimaryGroup { get => _primaryGroup; set => _primaryGroup = value; }
    internal bool HasSecondaryGroup { get => _secondaryGroup; set => _secondaryGroup = value; }
    internal bool HasValues { get; set; }
    internal int IndexOfSeries(ChartSeries2 a0, ChartGrouping a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => Select(a1, a2).IndexOf(a0);
    internal int IndexOfSeries(ChartSeries2 a0, ChartGrouping a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2, System.Collections.IList a3) => default;
    internal object ItemAt(int a0) => default;
    internal object PrepareSeries(ChartSeries2 a0, AxisGroup a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => default;
    internal System.Collections.ArrayList PrimaryCategories() => _primaryCategories;
    internal System.Collections.ArrayList SecondaryCategories() => _secondaryCategories;
    internal object SetCategoryData(object a0) => default;
    internal object SetCategoryLength(object a0) => default;
    internal object SetPrimaryGroup(int a0) => default;
    internal object SetSecondaryGroup(int a0) => default;
    internal object SetValueData(object a0) => default;
    internal object SetValueLength(object a0) => default;
    internal System.Drawing.Color __n4e07408562bedb8b60ce05c1() => ___n4e07408562bedb8b60ce05c1;
    internal ChartSeries2 __n5feceb66ffc86f38d952786c(int a0) => (ChartSeries2)items[a0];
    internal Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart __n6b86b273ff34fce19d6b804e() => ___n6b86b273ff34fce19d6b804e;
    internal object __nd4735e3a265e16eee03f5971(float a0) => default;
    internal float ageh() => _ageh;
    internal float ageh(float a0) => _ageh = a0;
    internal float agei() => _agei;
    internal float agei(float a0) => _agei = a0;
    internal float agei(bool a0, int a1, int a2) => default;
    internal float agej() => _agej;
    internal float agek() => _agek;
    internal float agek(float a0) => _agek = a0;
    internal int agel() => _agel;
    internal float agem() => _agem;
    internal float agen() => _agen;
    internal bool atix { get => _atix; set => _atix = value; }
    internal bool atiy { get => _atiy; set => _atiy = value; }
    internal System.Collections.ArrayList atjc() => _atjc;
    internal ChartSeries2 atjd(int a0) => (ChartSeries2)items[a0];
    internal System.Collections.IList atjd(AxisGroup a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a1) => Select(a0, a1);
    internal int atjd(ChartSeries2 a0, AxisGroup a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => Select(a1, a2).IndexOf(a0);
    internal System.Collections.ArrayList atje() => _atje;
    internal int atjf(AxisGroup a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart a1) => Select(a0, a1).Count;
    internal System.Collections.ArrayList[] atjg() => _atjg;
    internal System.Collections.ArrayList[] atjh() => _atjh;
    internal int atji() => _atji;
    internal object atjk() => default;
    internal System.Collections.IList atjl() => _atjl;
    internal bool avll { get => _avll; set => _avll = value; }
    internal bool avlm { get => _avlm; set => _avlm = value; }
    internal System.Collections.ArrayList avlq() => _avlq;
    internal ChartSeries2 avlr(int a0) => (ChartSeries2)items[a0];
    internal ChartSeries2 avlr(int a0, AxisGroup a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => At(Select(a1, a2), a0);
    internal System.Collections.IList avlr(AxisGroup a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a1) => Select(a0, a1);
    internal int avlr(ChartSeries2 a0, AxisGroup a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => Select(a1, a2).IndexOf(a0);
    internal System.Collections.ArrayList avls() => _avls;
    internal int avlt(AxisGroup a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart a1) => Select(a0, a1).Count;
    internal System.Collections.ArrayList[] avlu() => _avlu;
    internal System.Collections.ArrayList avlv() => _avlv;
    internal ChartSeries2 avlw() => _avlw;
    internal ChartSeries2 avlw(int a0) => (ChartSeries2)items[a0];
    internal System.Collections.IList avlw(ChartGrouping a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a1) => Select(a0, a1);
    internal int avlw(ChartSeries2 a0, ChartGrouping a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => Select(a1, a2).IndexOf(a0);
    internal System.Collections.IList avlw(AxisGroup a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a1) => Select(a0, a1);
    internal int avlw(ChartSeries2 a0, AxisGroup a1, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] a2) => Select(a1, a2).IndexOf(a0);
    internal System.Collections.ArrayList avlx() => _avlx;
    internal System.Collections.ArrayList avly() => _avly;
    internal int avly(ChartGrouping a0, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart a1) => Select(a0, a1).Count;
    internal System.Collections.ArrayList avlz() => items;
    internal System.Collections.ArrayList[] avma() => _avma;
    internal int avmb() => _avmb;
    internal System.Collections.IList avmd() => _avmd;
    internal System.Collections.IList avme() => _avme;
}
