/*
 * Abstract base holding an X and Y offset and one abstract method.
 */
using System.Drawing;

internal abstract class PageElement
{
    public float OffsetX;

    public float OffsetY;

    public abstract void vmethod_0(ref spr䟎 element, PointF position);
}
