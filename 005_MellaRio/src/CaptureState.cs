/// <summary>
/// Holds a cell area, a linked node, and start and end positions.
/// </summary>
internal class CaptureState : CaptureBase
{
    internal IWorkbookNode Node;

    internal int Start;

    internal int End;

    internal CaptureState(CellBounds A_0, IWorkbookNode A_1)
        : base(A_0)
    {
        Node = A_1;
    }
}
