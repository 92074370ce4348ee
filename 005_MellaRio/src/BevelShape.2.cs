/// <summary>
/// Builds a rectangle with a three-segment line attached to it and lays out the shape's text on
/// that rectangle. CreatePath and LayoutContent each take four points from the adjustment list or
/// from fixed defaults. They then move the points and the rectangle together, by amounts taken from
/// how far the points reach beyond the rectangle's edges. LayoutContent recomputes this from the
/// element's own position and size instead of reading CreatePath's result, so the two copies have
/// to change together. The constructor picks a mirroring matrix from element.arlj.
/// </summary>
internal class BevelShape:ShapeElement
{
    internal BevelShape(RenderContext context,float x,float y,ShapeStyle3 style) : base(context,x,y,style)
    {
        // Each matrix maps (x,y) to (m11*x + m21*y + dx, m12*x + m22*y + dy), with W and H from
        // element.arnp(). Case 2 gives (x, H - y), case 3 gives (W - x, H - y) and case 4 gives (W
        // - x, y). Any other arlj value passes no matrix.
        switch(element.arlj)
        {
            case 2:
                graphics.__n6b86b273ff34fce19d6b804e(new System.Drawing.Drawing2D.Matrix(1,0,0,-1,0,element.arnp().Height));
                break;
            case 3:
                graphics.__n6b86b273ff34fce19d6b804e(new System.Drawing.Drawing2D.Matrix(-1,0,0,-1,element.arnp().Width,element.arnp().Height));
                break;
            case 4:
                graphics.__n6b86b273ff34fce19d6b804e(new System.Drawing.Drawing2D.Matrix(-1,0,0,1,element.arnp().Width,0));
                break;
        }
    }
    /// <summary>
    /// Points are scaled by element.armk() and element.arml(), but overflow is measured against
    /// bounds.Width and bounds.Height, so the shifts line up only when bounds has the element's
    /// size.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        System.Drawing.Drawing2D.GraphicsPath path=new System.Drawing.Drawing2D.GraphicsPath();
        float left=bounds.X;
        float top=bounds.Y;
        float width=bounds.Width;
        float height=bounds.Height;
        float x1=0f;
        float y1=0f;
        float x2=0f;
        float y2=0f;
        float x3=0f;
        float y3=0f;
        float x4=0f;
        float y4=0f;
        // With at least eight adjustments the values are read in y,x pairs; a shorter list
        // takes the defaults.
        if(element.arlw!=null&&element.arlw.mls.Count>7)
        {
            x1=System.Convert.ToSingle(element.arlw.mls[1])/100000f*element.armk();
            y1=System.Convert.ToSingle(element.arlw.mls[0])/100000f*element.arml();
            x2=System.Convert.ToSingle(element.arlw.mls[3])/100000f*element.armk();
            y2=System.Convert.ToSingle(element.arlw.mls[2])/100000f*element.arml();
            x3=System.Convert.ToSingle(element.arlw.mls[5])/100000f*element.armk();
            y3=System.Convert.ToSingle(element.arlw.mls[4])/100000f*element.arml();
            x4=System.Convert.ToSingle(element.arlw.mls[7])/100000f*element.armk();
            y4=System.Convert.ToSingle(element.arlw.mls[6])/100000f*element.arml();
        }
        else
        {
            // With armk() 120 and arml() 80 the defaults are (-10,15), (-20,15), (-20,80) and
            // (-10, about 90.4), all to the left of the rectangle.
            x1=-0.08333f*element.armk();
            y1=0.1875f*element.arml();
            x2=-0.16667f*element.armk();
            y2=0.1875f*element.arml();
            x3=-0.16667f*element.armk();
            y3=1f*element.arml();
            x4=-0.08333f*element.armk();
            y4=1.12963f*element.arml();
        }
        float minX=System.Math.Min(System.Math.Min(System.Math.Min(x1,x2),x3),x4);
        float maxX=System.Math.Max(System.Math.Max(System.Math.Max(x1,x2),x3),x4);
        float minY=System.Math.Min(System.Math.Min(System.Math.Min(y1,y2),y3),y4);
        float maxY=System.Math.Max(System.Math.Max(System.Math.Max(y1,y2),y3),y4);
        float shiftX=0f,overflowX=0f,shiftY=0f,overflowY=0f;
        // A negative minimum becomes a positive shift that moves every point and the rectangle
        // right or down; with those defaults shiftX is 20 and shiftY stays 0.
        if(minX<0f)
        {
            shiftX=-minX;
        }
        // Overflow past the far edge is only recorded here and becomes the shift once the points
        // are mirrored; with the defaults and height 80, overflowY is about 10.4.
        if(maxX>width)
        {
            overflowX=maxX-width;
        }
        if(maxY>height)
        {
            overflowY=maxY-height;
        }
        if(minY<0f)
        {
            shiftY=-minY;
        }
        // Mirroring maps x to width - x, so a point that passed the right edge by overflowX now
        // lies that far before 0, and overflowX becomes the shift. With the defaults and width
        // 120, x becomes 130 and 140 and shiftX drops to 0.
        if(element.arno())
        {
            x1=-x1+width;
            x2=-x2+width;
            x3=-x3+width;
            x4=-x4+width;
            shiftX=overflowX;
        }
        // The same rule holds vertically: with the defaults y4 becomes about -10.4 and shiftY
        // becomes about 10.4, which brings it back to 0.
        if(element.arnn())
        {
            y1=-y1+height;
            y2=-y2+height;
            y3=-y3+height;
            y4=-y4+height;
            shiftY=overflowY;
        }
        System.Drawing.RectangleF box=new System.Drawing.RectangleF(left+shiftX,top+shiftY,width,height);
        path.AddRectangle(box);
        // AddRectangle closes its own figure, and StartFigure before each later segment keeps
        // p1-p2, p2-p3 and p3-p4 as separate open figures that are not joined to one another.
        path.AddLine(left+x1+shiftX,top+y1+shiftY,left+x2+shiftX,top+y2+shiftY);
        path.StartFigure();
        path.AddLine(left+x2+shiftX,top+y2+shiftY,left+x3+shiftX,top+y3+shiftY);
        path.StartFigure();
        path.AddLine(left+x3+shiftX,top+y3+shiftY,left+x4+shiftX,top+y4+shiftY);
        return path;
    }
    internal override void LayoutContent()
    {
        float left=element.armn();
        float top=element.armo();
        float width=element.armk();
        float height=element.arml();
        float x1=0f;
        float y1=0f;
        float x2=0f;
        float y2=0f;
        float x3=0f;
        float y3=0f;
        float x4=0f;
        float y4=0f;
        // This block and the shift logic below repeat CreatePath, but use armn(), armo(), armk()
        // and arml(); only shiftX and shiftY are used afterwards, to place the text rectangle.
        if(element.arlw!=null&&element.arlw.mls.Count>7)
        {
            x1=System.Convert.ToSingle(element.arlw.mls[1])/100000f*element.armk();
            y1=System.Convert.ToSingle(element.arlw.mls[0])/100000f*element.arml();
            x2=System.Convert.ToSingle(element.arlw.mls[3])/100000f*element.armk();
            y2=System.Convert.ToSingle(element.arlw.mls[2])/100000f*element.arml();
            x3=System.Convert.ToSingle(element.arlw.mls[5])/100000f*element.armk();
            y3=System.Convert.ToSingle(element.arlw.mls[4])/100000f*element.arml();
            x4=System.Convert.ToSingle(element.arlw.mls[7])/100000f*element.armk();
            y4=System.Convert.ToSingle(element.arlw.mls[6])/100000f*element.arml();
        }
        else
        {
            x1=-0.08333f*element.armk();
            y1=0.1875f*element.arml();
            x2=-0.16667f*element.armk();
            y2=0.1875f*element.arml();
            x3=-0.16667f*element.armk();
            y3=1f*element.arml();
            x4=-0.08333f*element.armk();
            y4=1.12963f*element.arml();
        }
        float minX=System.Math.Min(System.Math.Min(System.Math.Min(x1,x2),x3),x4);
        float maxX=System.Math.Max(System.Math.Max(System.Math.Max(x1,x2),x3),x4);
        float minY=System.Math.Min(System.Math.Min(System.Math.Min(y1,y2),y3),y4);
        float maxY=System.Math.Max(System.Math.Max(System.Math.Max(y1,y2),y3),y4);
        float shiftX=0f,overflowX=0f,shiftY=0f,overflowY=0f;
        if(minX<0f)
        {
            shiftX=-minX;
        }
        if(maxX>width)
        {
            overflowX=maxX-width;
        }
        if(maxY>height)
        {
            overflowY=maxY-height;
        }
        if(minY<0f)
        {
            shiftY=-minY;
        }
        if(element.arno())
        {
            x1=-x1+width;
            x2=-x2+width;
            x3=-x3+width;
            x4=-x4+width;
            shiftX=overflowX;
        }
        if(element.arnn())
        {
            y1=-y1+height;
            y2=-y2+height;
            y3=-y3+height;
            y4=-y4+height;
            shiftY=overflowY;
        }
        System.Drawing.RectangleF textBounds=new System.Drawing.RectangleF(left+shiftX,top+shiftY,width,height);
        // Unless armt().akxe() is true, each side moves in by half of armt().akxk(): a value of 4
        // takes 2 off every side and 4 off both width and height.
        if(!element.armt().akxe())
        {
            textBounds.Inflate(-(element.armt().akxk()/2f),-(element.armt().akxk()/2f));
        }
        float padding=ShapeGeometry2.GetFontPadding(element.armu());
        // Left alignment moves X right by the padding without narrowing, so the right edge moves
        // too; right alignment only narrows the width.
        if(element.armw()==ShapeKind2.Left||element.armw()==ShapeKind2.DistributedLeft)
        {
            textBounds.X+=padding;
        }
        else if(element.armw()==ShapeKind2.Right||element.armw()==ShapeKind2.DistributedRight)
        {
            textBounds.Width-=padding;
        }
        float offsetX=0f;
        float offsetY=0f;
        // Only when arll is set and its armi() is 0 is an offset computed; otherwise both stay 0
        // and the rectangle stays in place.
        if(element.arll!=null&&element.arll.armi()==0)
        {
            ShapeElement.ComputeOffset(element,out offsetX,out offsetY);
        }
        textBounds.X-=offsetX;
        textBounds.Y-=offsetY;
        ShapeGeometry2.DrawRotatedText(graphics,element,textBounds,element.arng(),element.arna(),element.armu(),element.armv(),element.armw(),element.army());
    }
}
