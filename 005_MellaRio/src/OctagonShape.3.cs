/// <summary>
/// Builds a closed octagon path by cutting a right triangle with two equal legs off each corner of
/// the box. The cut is a fraction of the shorter side, taken from the first adjustment or 0.3 by
/// default. A cut of zero or less returns the plain rectangle instead.
/// </summary>
internal class OctagonShape:ShapeElement
{
    internal OctagonShape(RenderContext context,float x,float y,ShapeStyle3 style) : base(context,x,y,style) {}
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        System.Drawing.Drawing2D.GraphicsPath path=new System.Drawing.Drawing2D.GraphicsPath();
        float cornerSize=0;
        if(element.arlw!=null&&element.arlw.mls.Count>0)
        {
            // The adjustment is in hundred-thousandths: 25000 on a 200 by 100 box cuts 25 from
            // each corner, and the 0.3 default cuts 30.
            cornerSize=System.Math.Min(bounds.Width,bounds.Height)*(System.Convert.ToSingle(element.arlw.mls[0])/100000f);
        }
        else
        {
            cornerSize=System.Math.Min(bounds.Width,bounds.Height)*0.3f;
        }
        if(cornerSize<=0)
        {
            path.AddRectangle(bounds);
            path.CloseFigure();
            return path;
        }
        System.Drawing.PointF[] points=new System.Drawing.PointF[8];
        // Vertices are offset by originX and originY, not by bounds.X and bounds.Y as in the
        // rectangle case. They run clockwise on screen from the left end of the top edge, so with
        // a cut of 30 that edge spans originX+30 to originX+170.
        points[0]=new System.Drawing.PointF(cornerSize+originX,originY);
        points[1]=new System.Drawing.PointF(bounds.Width-cornerSize+originX,originY);
        points[2]=new System.Drawing.PointF(bounds.Width+originX,cornerSize+originY);
        points[3]=new System.Drawing.PointF(bounds.Width+originX,bounds.Height-cornerSize+originY);
        points[4]=new System.Drawing.PointF(bounds.Width-cornerSize+originX,bounds.Height+originY);
        points[5]=new System.Drawing.PointF(cornerSize+originX,bounds.Height+originY);
        points[6]=new System.Drawing.PointF(originX,bounds.Height-cornerSize+originY);
        points[7]=new System.Drawing.PointF(originX,cornerSize+originY);
        path.AddLine(points[0],points[1]);
        path.AddLine(points[1],points[2]);
        path.AddLine(points[2],points[3]);
        path.AddLine(points[3],points[4]);
        path.AddLine(points[4],points[5]);
        path.AddLine(points[5],points[6]);
        path.AddLine(points[6],points[7]);
        path.AddLine(points[7],points[0]);
        path.CloseFigure();
        return path;
    }
}
