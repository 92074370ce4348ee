/*
 * Construction passes context, position and node unchanged to ShapeBase.
 */
using System.Drawing.Drawing2D;

partial class NotchedPanelShape
{
    internal NotchedPanelShape(ShapeContext context, float left, float top, DiagramNode node) : base(context, left, top, node)
    {
    }
}
