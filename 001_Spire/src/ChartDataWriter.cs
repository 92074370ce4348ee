/*
 * Holds a chart shape's state as fields, deriving from ShapeBase and implementing IChart: wall and
 * floor formatting, style, optional text area, data table and legend, 3D rotation, data source,
 * plot area and five axis slots. It also holds static lookup tables that every instance shares.
 */
using System.Collections;
using Spire.License;
using LanvoDex;
using Spire.Presentation.Drawing;
using Spire.Presentation.Charts;

/// <summary>
/// Represents a chart object.
/// </summary>
internal partial class ChartDataWriter : ShapeBase, IChart
{
	internal ChartWallsOrFloor BackWall;

	internal ChartWallsOrFloor SideWall;

	internal ChartWallsOrFloor FloorWall;

	internal ChartShapeType ShapeType;

	internal ChartStyle Style;

	/// <summary>
	/// Each Has flag is stored apart from the object it pairs with.
	/// </summary>
	internal bool HasTextArea;

	internal ChartTextArea TextArea;

	internal bool HasDataTable;

	internal ChartDataTable DataTable;

	internal DisplayBlanksAsType DisplayBlanksAs;

	internal ChartRotationThreeD Rotation3D;

	internal ChartEffectFormat EffectFormat;

	internal int DepthGap;

	internal bool HasLegend;

	internal ChartLegend Legend;

	internal bool HasLegend2;

	internal ChartDataSource DataSource;

	internal ChartData ChartDataValue;

	private TextFrame2 TitleText;

	internal int Gap;

	internal int ColumnCount;

	internal CachedResource Layout;

	internal AnimationSerializer ChartData;

	internal ChartPlotArea PlotArea;

	internal ChartType ChartKind;

	#region chart supported listed

	/// <summary>
	/// These static collections are shared by all charts and are non-generic, so their entries must
	/// be cast when read.
	/// </summary>
	internal static ArrayList AllCharts;

	internal static Hashtable ChartRegistry;

	#endregion

	internal bool AutoFlag;

	internal bool IsCompleted;

	#region Axis

	private ShapeElement2 cache;

	private ChartAxis CategoryAxis;

	private ChartAxis ValueAxis;

	private ChartAxis SeriesAxis;

	private ChartAxis SecondaryAxis;

	private ChartAxis DepthAxis;

	#endregion

	private bool colorsApplied;

	/// <summary>
	/// Being static readonly, these can be assigned only in a static initializer or static
	/// constructor.
	/// </summary>
	private static readonly object[] EmptyArgs;

	private static readonly Hashtable ConstructorMap;
}
