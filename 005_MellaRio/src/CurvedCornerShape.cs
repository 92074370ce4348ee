/// <summary>
/// Builds an ellipse path inscribed in bounds with one corner squared off, and hey.aurq picks the
/// corner. Each case draws a 300-degree arc and then three lines that run out to one corner of
/// bounds and back to a point computed on the ellipse. Values other than 1 to 4 return an empty
/// path.
/// </summary>
internal class CurvedCornerShape:ShapeBase
{
    internal CurvedCornerShape(RenderContext context,float x,float y,ShapeStyle style) : base(context,x,y,style) {}
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        float left=bounds.X;
        float top=bounds.Y;
        float width=bounds.Width;
        float height=bounds.Height;
        System.Drawing.Drawing2D.GraphicsPath path=new System.Drawing.Drawing2D.GraphicsPath();
        // By the corner their lines pass through, cases 1 to 4 square off the bottom-right,
        // top-right, top-left and bottom-left corner in turn.
        int corner=hey.aurq;
        switch(corner)
        {
            case 1:
                // AddArc angles are degrees measured clockwise, so a negative sweep runs
                // counter-clockwise; the first AddLine is joined to the arc's end by a straight
                // segment because both are in one figure.
                path.AddArc(left,top,width,height,45,-300);
                double pointX=left+width/2f+width/2f*System.Math.Cos(AngleConverter.ToRadians(315));
                double pointY=top+height/2f-height/2f*System.Math.Sin(AngleConverter.ToRadians(315));
                path.AddLine(left+width/2f,top+height,left+width,top+height);
                path.AddLine(left+width,top+height,left+width,(float)pointY);
                // The figure is never closed: a fill treats it as closed back to the arc's start,
                // while a stroke leaves that side open.
                path.AddLine(left+width,(float)pointY,(float)pointX,(float)pointY);
                break;
            case 2:
                path.AddArc(left,top,width,height,-45,300);
                pointX=left+width/2f+width/2f*System.Math.Cos(AngleConverter.ToRadians(315));
                pointY=top+height/2f+height/2f*System.Math.Sin(AngleConverter.ToRadians(315));
                path.AddLine(left+width/2f,top,left+width,top);
                path.AddLine(left+width,top,left+width,(float)pointY);
                path.AddLine(left+width,(float)pointY,(float)pointX,(float)pointY);
                break;
            case 3:
                path.AddArc(left,top,width,height,270,300);
                pointX=left+width/2f-width/2f*System.Math.Cos(AngleConverter.ToRadians(315));
                pointY=top+height/2f+height/2f*System.Math.Sin(AngleConverter.ToRadians(315));
                path.AddLine((float)pointX,(float)pointY,left,(float)pointY);
                path.AddLine(left,(float)pointY,left,top);
                path.AddLine(left,top,left+width/2f,top);
                break;
            case 4:
                path.AddArc(left,top,width,height,90,-300);
                pointX=left+width/2f-width/2f*System.Math.Cos(AngleConverter.ToRadians(315));
                pointY=top+height/2f-height/2f*System.Math.Sin(AngleConverter.ToRadians(315));
                path.AddLine((float)pointX,(float)pointY,left,(float)pointY);
                path.AddLine(left,(float)pointY,left,top+height);
                path.AddLine(left,top+height,left+width/2f,top+height);
                break;
        }
        return path;
    }
}
