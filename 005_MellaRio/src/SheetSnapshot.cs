/// <summary>
/// Captures a drawing shape's start and end X plus four computed span and size values, all read
/// with the shape switched to pixel mode; the shape's previous mode is restored afterwards, so the
/// shape is left as found.
/// </summary>
internal class SheetSnapshot
{
    internal DrawingShape Source;
    internal double LeftMargin;
    internal double TopMargin;
    internal double RightMargin;
    internal double BottomMargin;
    internal int StartIndex;
    internal int EndIndex;

    internal SheetSnapshot(DrawingShape shape)
    {
        Source = shape;
        CellKind7 mode = shape.GetMode();
        shape.SetMode(CellKind7.Pixels);
        StartIndex = shape.GetStartX();
        EndIndex = shape.GetEndX();
        LeftMargin = shape.ComputeColumnSpan();
        TopMargin = shape.ComputeRowSpan();
        BottomMargin = shape.ComputeWidthPixels();
        RightMargin = shape.ComputeHeightPixels();
        shape.SetMode(mode);
    }
}
