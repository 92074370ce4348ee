// Public chart interfaces and enums written from their implementers and callers (this fragment holds no definition
// of them): the members that the implementers implement explicitly and the callers name.
namespace Spire.Presentation.Charts
{
    public interface ITrendlines
    {
        float backward { get; set; }
        float forward { get; set; }
        float intercept { get; set; }
        bool displayEquation { get; set; }
        bool displayRSquaredValue { get; set; }
        int polynomialTrendlineOrder { get; set; }
        int period { get; set; }
        TrendlinesType type { get; set; }
    }

    // The line format of a chart element; no caller calls a member through this interface.
    public interface IChartGridLine
    {
    }

    public interface IErrorBarsFormat
    {
        ErrorValueType ErrorBarvType { get; set; }
        ErrorBarSimpleType ErrorBarSimType { get; set; }
        float ErrorBarVal { get; set; }
        float MinusVal { get; set; }
        float PlusVal { get; set; }
        bool ErrorBarNoEndCap { get; set; }
        IChartGridLine Line { get; }
    }

    // How a chart shows blank cells (OOXML dispBlanksAs: gap, span, zero).
    public enum DisplayBlanksAsType
    {
        Gap = 0,
        Span = 1,
        Zero = 2
    }

    // The chart's preset style; GetChartStyle() + 1 is the style's number.
    public enum ChartStyle
    {
        Style2 = 1
    }
}
