/*
 * Maps an integer index to a Color; the valid index range is up to each implementation.
 */
using System.Drawing;

internal interface IColorPalette
{
	Color GetColorAt(int index);
}
