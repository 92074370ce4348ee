/// <summary>
/// Holds a position with a width and height, all set together by the constructor.
/// </summary>
internal struct PointOffset
{
   internal System.Drawing.PointF Position;
   internal float Width;
   internal float Height;
   internal PointOffset(System.Drawing.PointF position, float width, float height)
   {
      Position = position; Width = width; Height = height;
   }
}
