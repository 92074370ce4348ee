// ChartGrouping: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum ChartGrouping
{
    ByCategory = 0,
    CLUSTERED = 1,
    Clustered = 2,
    Left = 3,
    PercentStacked = 4,
    Primary = 5,
    STACKED = 6,
    Secondary = 7,
    SeriesAxisType_PlotArea = 8,
    SeriesAxisType_SecondPlotArea = 9,
    Stacked = 10,
    Standard = 11
}
