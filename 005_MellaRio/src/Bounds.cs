internal partial class Bounds
{
  internal int Left;
  internal int Top;
  internal int Right;
  internal int Bottom;

  /// <summary>
  /// Copies all four edges by value, so later changes to other leave this unchanged.
  /// </summary>
  internal void CopyFrom(Bounds other)
  {
    this.Left = other.Left;
    this.Top = other.Top;
    this.Right = other.Right;
    this.Bottom = other.Bottom;
  }
}
