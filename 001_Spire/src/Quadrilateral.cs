/*
 * Four mutable integer corner points named by position, with no shape enforced.
 */
using System.Drawing;
internal class Quadrilateral
{
    internal Point TopLeft;
    internal Point TopRight;
    internal Point BottomRight;
    internal Point BottomLeft;
}
