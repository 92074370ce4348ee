/*
 * Holds position, size and visibility for one item by id, plus internal offset, extent and flags.
 */
using System.Runtime.CompilerServices;

internal class ViewState
{
    public int Id;

    public int Position;

    public int Size;

    public bool IsVisible;

    internal int Offset;

    internal int Extent;

    internal bool IsEnabled;

    internal bool IsDirty;

    public ViewState(int id, int position, int size, bool isVisible)
    {
        Id = id;
        Position = position;
        Size = size;
        IsVisible = isVisible;
        Offset = 0;
        Extent = 0;
        IsEnabled = true;
        IsDirty = true;
    }

    /// <summary>
    /// Copies only the four constructor fields; Offset and Extent go back to 0, and the clone
    /// starts enabled and dirty.
    /// </summary>
    public ViewState Clone()
    {
        return new ViewState(Id, Position, Size, IsVisible);
    }
}
