/// <summary>
/// Forwards drawing calls to the RenderContext and never passes on the start and end cap arguments.
/// The overload taking bounds and two angles passes those values straight through, and the
/// point-array overload passes offset, count and tension. The overload taking two endpoints calls
/// the context's __n6b86b273ff34fce19d6b804e rather than __n5feceb66ffc86f38d952786c. The
/// GraphicsPath overload hands over only the pen and the path. The single-point overload has an
/// empty body and draws nothing.
/// </summary>
internal class GdiPlusPathRenderer : PathRendererBase
{
  public void __n5feceb66ffc86f38d952786c(
    RenderContext context,
    System.Drawing.Pen pen,
    System.Drawing.Drawing2D.CustomLineCap startCap,
    System.Drawing.Drawing2D.CustomLineCap endCap,
    float x,
    float y,
    float width,
    float height,
    float startAngle,
    float sweepAngle)
  {
    context.__n5feceb66ffc86f38d952786c(pen, x, y, width, height, startAngle, sweepAngle);
  }

  public void __n5feceb66ffc86f38d952786c(
    RenderContext context,
    System.Drawing.Pen pen,
    System.Drawing.Drawing2D.CustomLineCap startCap,
    System.Drawing.Drawing2D.CustomLineCap endCap,
    System.Drawing.PointF[] points,
    int offset,
    int count,
    float tension)
  {
    context.__n5feceb66ffc86f38d952786c(pen, points, offset, count, tension);
  }

  public void __n5feceb66ffc86f38d952786c(
    RenderContext context,
    System.Drawing.Pen pen,
    System.Drawing.Drawing2D.CustomLineCap startCap,
    System.Drawing.Drawing2D.CustomLineCap endCap,
    float x1,
    float y1,
    float x2,
    float y2)
  {
    context.__n6b86b273ff34fce19d6b804e(pen, x1, y1, x2, y2);
  }

  public void __n5feceb66ffc86f38d952786c(
    RenderContext context,
    System.Drawing.Pen pen,
    System.Drawing.Drawing2D.CustomLineCap startCap,
    System.Drawing.Drawing2D.CustomLineCap endCap,
    System.Drawing.Drawing2D.GraphicsPath path)
  {
    context.__n5feceb66ffc86f38d952786c(pen, path);
  }

  public void __n5feceb66ffc86f38d952786c(System.Drawing.PointF point)
  {
  }
}
