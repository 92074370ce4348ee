/// <summary>
/// Draws a rectangle crossed by lines that join the midpoints of opposite sides, then runs the base
/// text layout. The smoothing mode read from graphics at the start is passed back to it as the last
/// step, after AntiAlias has been passed in for the drawing in between.
/// </summary>
internal class DiamondShape:ShapeElement
{
    internal DiamondShape(RenderContext context,float x,float y,ShapeStyle3 style) : base(context,x,y,style) {}
    internal override void DrawShape()
    {
        System.Drawing.Drawing2D.SmoothingMode smoothingMode=graphics.__n8527a891e224136950ff32ca();
        graphics.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        System.Drawing.Pen pen=ShapeGeometry2.CreatePen(element.armt());
        System.Drawing.RectangleF bounds=new System.Drawing.RectangleF(positionX,positionY,element.armk(),element.arml());
        // The fill is skipped when arms().aegf() is true, and it comes before the outline so the
        // lines are drawn over it.
        if(!element.arms().aegf())
        {
            System.Drawing.Drawing2D.GraphicsPath path=new System.Drawing.Drawing2D.GraphicsPath();
            path.AddRectangle(bounds);
            System.Drawing.Brush brush=ShapeGeometry2.CreatePathBrush(element.arms(),path);
            graphics.__n5feceb66ffc86f38d952786c(brush,bounds);
        }
        if(!element.armt().akxe())
        {
            // Outline and cross share one pen and are skipped together when armt().akxe() is true;
            // bounds 10,10,40,20 gives the points (10,20), (30,10), (50,20) and (30,30).
            System.Drawing.PointF[] points=new System.Drawing.PointF[4];
            // The midpoints add half the width and height, so the cross passes through the centre
            // wherever bounds starts.
            points[0]=new System.Drawing.PointF(bounds.X,bounds.Y+bounds.Height/2f);
            points[1]=new System.Drawing.PointF(bounds.X+bounds.Width/2f,bounds.Y);
            points[2]=new System.Drawing.PointF(bounds.Right,bounds.Y+bounds.Height/2f);
            points[3]=new System.Drawing.PointF(bounds.X+bounds.Width/2f,bounds.Bottom);
            graphics.__n5feceb66ffc86f38d952786c(pen,bounds);
            graphics.__n5feceb66ffc86f38d952786c(pen,points[0],points[2]);
            graphics.__n5feceb66ffc86f38d952786c(pen,points[1],points[3]);
        }
        base.LayoutContent();
        graphics.__n5feceb66ffc86f38d952786c(smoothingMode);
    }
}
