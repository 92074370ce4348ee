/*
 * Holds three Segment values and a Lane style for a spr1431 shape.
 */
using System.Security;
using System.Drawing.Drawing2D;

internal class ConnectorShape : spr1431
{
    private Segment first;
    private Segment second;
    private Segment third;
    private Lane style;

    public Segment First =>
       this.first;

    public Segment Second =>
       this.second;

    public Segment Third =>
        this.third;

    public Lane Style =>
        this.style;

    public ConnectorShape(
        Segment t,
        Node2 transform,
        Segment referenceT,
        Segment referenceX,
        Lane color)
    {
        this.first = t;

        // The Node2 argument goes to the base member epe, not to a field of this class.
        epe = transform;

        this.second = referenceT;
        this.third = referenceX;
        this.style = color;
    }
}
