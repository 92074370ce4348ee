// ChartKind: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum ChartKind
{
    None = 0,
    Bar = 1,
    Category = 2,
    Column = 3,
    Date = 4,
    Depth = 5,
    Hidden = 6,
    High = 7,
    Line = 8,
    Low = 9,
    NextToAxis = 10,
    Offset = 11,
    Pie = 12,
    PieBar = 13,
    Radar = 14,
    Scatter = 15,
    Series = 16,
    SeriesAxis = 17,
    Standard = 18,
    Value = 19,
    ZBottomCenter = 20,
    ZTopCenter = 21
}
