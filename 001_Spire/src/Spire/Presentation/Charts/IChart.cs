// IChart, the public chart interface, written from its implementers (PresentationChart, and its older copy
// ChartDataWriter), which implement it explicitly; no other file calls it. It holds the members whose types the
// fragment declares: the chart's line format, blanks display, gap width/depth, overlap, bubble scale, the title,
// legend and data table flags, data protection, the style and the type. Its other members (ChartData, Categories,
// Series, Effect, Effect3D, ChartTitle, ChartLegend, ChartDataTable, PlotArea, RotationThreeD, BackWall, SideWall,
// Floor and the four axes) return public chart classes that the fragment lacks.
namespace Spire.Presentation.Charts
{
    public interface IChart
    {
        IChartGridLine GridLine { get; }
        DisplayBlanksAsType DisplayBlanksAs { get; set; }
        int GapWidth { get; set; }
        int OverLap { get; set; }
        int GapDepth { get; set; }
        int BubbleScale { get; set; }
        bool HasTitle { get; set; }
        bool IsDataProtect { get; set; }
        bool PlotVisibleCellsOnly { get; set; }
        bool HasDataTable { get; set; }
        bool HasLegend { get; set; }
        ChartStyle ChartStyle { get; set; }
        ChartType Type { get; set; }
    }
}
