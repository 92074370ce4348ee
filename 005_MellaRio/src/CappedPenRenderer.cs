/*
 * Hands drawing requests for a two-point segment, a rectangle with two angles, a run of points and
 * a GraphicsPath over to a RenderContext, each through one overload of the same name that takes
 * the context, a pen and a start and end cap. No state is kept between calls.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

internal class CappedPenRenderer : RenderBase {
/// <summary>
/// Passes the pen and the coordinate pair from each end to the context in the order x1, y1, x2, y2.
/// </summary>
public void __n5feceb66ffc86f38d952786c(RenderContext context,System.   Drawing    .   Pen pen ,System.   Drawing . Drawing2D    .CustomLineCap startCap ,System.   Drawing .Drawing2D  . CustomLineCap endCap,float x1 ,float y1 ,float x2 ,float y2 ) {
context.__n6b86b273ff34fce19d6b804e(pen,x1 ,  y1 ,  x2 ,  y2) ; 
return ;
}
/// <summary>
/// Hands the rectangle given by x, y, width and height and the two angles to the context in the
/// same order they arrive.
/// </summary>
public void __n5feceb66ffc86f38d952786c(RenderContext context,System.   Drawing    .   Pen pen ,System.   Drawing . Drawing2D    .CustomLineCap startCap ,System.   Drawing .Drawing2D  . CustomLineCap endCap ,float x,float y,float width , float height , float startAngle, float sweepAngle)  {
context.    __n5feceb66ffc86f38d952786c ( pen ,x      ,  y,width,height,startAngle,    sweepAngle) ;return ;
}
/// <summary>
/// Offset, segment count and tension go to the context unchecked, so their range is whatever the
/// context accepts.
/// </summary>
public void __n5feceb66ffc86f38d952786c(RenderContext context,System.Drawing.  Pen pen ,System.   Drawing . Drawing2D    .CustomLineCap startCap ,System .Drawing.Drawing2D  .   CustomLineCap endCap ,  PointF[] points ,   int    offset ,int numberOfSegments,float tension  )  
{ context.   __n5feceb66ffc86f38d952786c(pen,  points ,    offset,numberOfSegments ,tension     )     ;  return  ;
}
/// <summary>
/// The pen and the GraphicsPath go to the context.
/// </summary>
public void __n5feceb66ffc86f38d952786c(RenderContext context,System.Drawing  .    Pen pen,System.Drawing.  Drawing2D .CustomLineCap startCap ,System .   Drawing . Drawing2D    .CustomLineCap endCap ,   GraphicsPath path) {
context.__n5feceb66ffc86f38d952786c(pen,path )  ;
}
public void __n5feceb66ffc86f38d952786c(PointF point) { }
}
