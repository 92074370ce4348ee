// Internal chart enums written from their callers (this fragment holds no definition of them): the members the code names.

// The radar chart's style (radarStyle): the callers name two values; the reader's default is index 2.
internal enum RadarStyle
{
    Marker = 1,
    Filled = 2
}

// The scatter chart's style (scatterStyle); the reader's default is index 2 (line with markers).
internal enum ChartAxisSetting
{
    Line = 1,
    SmoothMarker = 5
}

// The three wall parts of a 3-D chart. AnimationStepReader switches over the same three kinds, in the same order,
// under the names BestFit, None and Aligned.
internal enum ChartPartKind
{
    Floor = 0,
    SideWall = 1,
    BackWall = 2,
    BestFit = Floor,
    None = SideWall,
    Aligned = BackWall
}

// Read and written only as an index; no caller names a member.
internal enum AlignmentKind5
{
}
