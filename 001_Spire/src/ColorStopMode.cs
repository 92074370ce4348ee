// ColorStopMode: how the colors of a color list are spread over the items (spanned across them, cycled, or
// repeated). Written from its callers.
internal enum ColorStopMode
{
    Span = 0,
    Cycle = 1,
    Repeat = 2
}
