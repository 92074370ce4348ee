using System.Drawing;

internal interface IBoundsProvider
{
	/// <summary>
	/// Returns a System.Drawing.Rectangle, so the bounds are integers.
	/// </summary>
	Rectangle GetBounds();
}
