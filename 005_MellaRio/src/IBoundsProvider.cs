/// <summary>
/// Returns a System.Drawing rectangle in integer coordinates.
/// </summary>
internal interface IBoundsProvider
{
    System.Drawing.Rectangle GetBounds();
}
