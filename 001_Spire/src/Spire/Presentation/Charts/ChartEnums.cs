// Chart enums written from their callers (this fragment holds no definition of them): the members the code names.
// The serializers read and write each as the index of its name in a hidden list of XML values; where the callers
// name all the values of an OOXML list, the members stand in that list's order.
namespace Spire.Presentation.Charts
{
    public enum AxisPositionType
    {
        Bottom = 0,
        Left = 1,
        Right = 2,
        Top = 3
    }

    public enum ChartCrossesType
    {
        AxisCrossesAtZero = 0,
        Maximum = 1,
        Custom = 2
    }

    public enum ChartDataLabelPosition
    {
        BestFit = 0,
        Bottom = 1,
        Center = 2,
        InsideBase = 3,
        InsideEnd = 4,
        Left = 5,
        OutsideEnd = 6,
        Right = 7,
        Top = 8
    }

    public enum ChartDisplayUnitType
    {
        Hundreds = 0,
        Thousands = 1,
        TenThousands = 2,
        HundredThousands = 3,
        Millions = 4,
        TenMillions = 5,
        HundredMillions = 6,
        Billions = 7,
        Trillions = 8
    }

    public enum ChartLegendPositionType
    {
        Bottom = 0,
        TopRight = 1,
        Left = 2,
        Right = 3,
        Top = 4,
        None = 5
    }

    public enum ErrorBarSimpleType
    {
        Both = 0,
        Minus = 1,
        Plus = 2
    }

    public enum ErrorValueType
    {
        CustomErrorBars = 0,
        FixedValue = 1,
        Percentage = 2,
        StandardDeviation = 3,
        StandardError = 4
    }

    public enum TrendlinesType
    {
        Exponential = 0,
        Linear = 1,
        Logarithmic = 2,
        MovingAverage = 3,
        Polynomial = 4,
        Power = 5
    }

    // Read and written only as an index; no caller names a member.
    public enum ChartLayoutType
    {
    }

    public enum ChartAxisType
    {
    }
}

namespace Spire.Presentation.Charts
{
    // Where a value axis crosses the category axis (OOXML crossBetween: between, midCat).
    public enum CrossBetweenType
    {
        Between = 0,
        MidpointOfCategory = 1
    }
}
