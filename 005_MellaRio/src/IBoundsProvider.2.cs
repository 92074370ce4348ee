/*
 * Supplies an object's bounds as a System.Drawing rectangle.
 */
using System.Drawing;

internal partial interface IBoundsProvider
{
	Rectangle GetBounds();
}
