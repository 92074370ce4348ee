internal partial class PresentationChart : ChartElementBase, Spire.Presentation.Charts.IChart
{
    internal Spire.Presentation.Charts.ChartWallsOrFloor BackWall;
    internal Spire.Presentation.Charts.ChartWallsOrFloor SideWall;
    internal Spire.Presentation.Charts.ChartWallsOrFloor FloorWall;
    internal Spire.Presentation.Charts.ChartShapeType ShapeType;
    internal Spire.Presentation.Charts.ChartStyle Style;
    internal bool HasTextArea;
    internal Spire.Presentation.Charts.ChartTextArea TextArea;
    internal bool HasDataTable;
    internal Spire.Presentation.Charts.ChartDataTable DataTable;
    internal Spire.Presentation.Charts.DisplayBlanksAsType DisplayBlanksAs;
    internal Spire.Presentation.Charts.ChartRotationThreeD Rotation3D;
    internal Spire.Presentation.Charts.ChartEffectFormat EffectFormat;
    internal int ChartCategory;
    internal bool HasLegend;
    internal Spire.Presentation.Charts.ChartLegend Legend;
    internal bool HasLegend2;
    internal ChartData2 ActiveBuilder;
    internal Spire.Presentation.Charts.ChartData Data;
    private ActiveSlideWriter chartTextBody;
    internal int FirstSeriesIndex;
    internal int ChartScale;
    internal int ActiveIndex;
    internal PartEntry Formatter;
    internal ChartCommands ChartData;
    internal Spire.Presentation.Charts.ChartPlotArea PlotArea;
    internal Spire.Presentation.Charts.ChartType Kind;
    /// <summary>
    /// Static, so one list is shared by every PresentationChart in the process rather than held per
    /// chart. As a non-generic ArrayList its items are typed object and need a cast when read.
    /// </summary>
    internal static System.Collections.ArrayList Entries;
    /// <summary>
    /// Also static and shared across all charts. Hashtable keys and values are typed object, and
    /// reading a missing key returns null rather than throwing.
    /// </summary>
    internal static System.Collections.Hashtable Lookup;
    internal bool IsSelected;
    internal bool HasPlotArea;
    private ChartSettings2 settings;
    private Spire.Presentation.Charts.ChartAxis AxisX;
    private Spire.Presentation.Charts.ChartAxis AxisY;
    private Spire.Presentation.Charts.ChartAxis AxisZ;
    private Spire.Presentation.Charts.ChartAxis SecondaryAxis;
    private Spire.Presentation.Charts.ChartAxis DepthAxis;
    private bool IsInitialized;
    internal Spire.Presentation.FontScheme FontScheme;
    private string title;
    /// <summary>
    /// Readonly fixes the array reference once it is set at declaration or in a static constructor,
    /// but its elements can still be replaced.
    /// </summary>
    private static readonly object[] Defaults;
    /// <summary>
    /// Static and readonly, so every instance sees the same table and the reference cannot be
    /// reassigned, though entries can still be added or removed.
    /// </summary>
    private static readonly System.Collections.Hashtable Cache;
}
