/*
 * Adds nothing to ShapeFillBase; its constructor only forwards the host and parent.
 */
using MellaRio.Core.Spreadsheet;

internal class BasicShapeFill : ShapeFillBase
{
    internal BasicShapeFill(ShapeHost host, object parent) : base(host, parent) { }
}
