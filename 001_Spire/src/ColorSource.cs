// ColorSource: the direction in which the hues of a color list run (clockwise or counterclockwise round the
// color wheel). Written from its callers (ColorSectionBase, and ColorListBase, which named it ColorMode).
internal enum ColorSource
{
    Clockwise = 0,
    CounterClockwise = 1
}
