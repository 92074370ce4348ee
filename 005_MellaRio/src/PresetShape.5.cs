/// <summary>
/// Builds a block-arrow outline inside A_0: a horizontally centred shaft plus a triangular head as
/// wide as A_0. Adjust values in element.atkk.afru, divided by 21600, set the shaft width and
/// length, and fixed ratios of A_0 apply when they are absent. A non-positive shaft width can
/// instead yield open lines or a plain triangle. Otherwise element.atjy puts the head at the bottom
/// or the top before seven points are joined.
/// </summary>
internal class PresetShape : ShapePainter2
{
    internal PresetShape(RenderContext context, float x, float y, ShapeStyle2 style) : base(context, x, y, style)
    {
    }


    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF A_0)
    {
      float shaftWidth = 1f;
      float shaftLength = 1f;
      System.Drawing.PointF[] points = new System.Drawing.PointF[7];
      System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
      int adjustCount = element.atkk.afru.Count;

      // With one value and xdr() not 327, the value narrows the shaft from both sides, e.g. width
      // 100 and 5400 give 100 - 2*0.25*100 = 50, and the length is about 74.8% of the height.
      if (adjustCount == 1)
      {
        if (((AdjustValue) element.atkk.afru[0]).xdr() != 327)
        {
          shaftWidth = A_0.Width - 2f * (System.Convert.ToSingle(((AdjustValue) element.atkk.afru[0]).xdq()) / 21600f) * A_0.Width;
          shaftLength = A_0.Height * 0.74819446f;
        }
        else
        {
          // When xdr() is 327, the single value sets the shaft length as a fraction of the height
          // instead.
          shaftLength = System.Convert.ToSingle(((AdjustValue) element.atkk.afru[0]).xdq()) / 21600f * A_0.Height;
          shaftWidth = A_0.Width - 2f * (A_0.Width * 0.24842593f);
        }
      }
      else if (adjustCount == 2)
      {
        // With two values, the second sets the width and the first sets the length.
        shaftWidth = A_0.Width - 2f * (System.Convert.ToSingle(((AdjustValue) element.atkk.afru[1]).xdq()) / 21600f) * A_0.Width;
        shaftLength = System.Convert.ToSingle(((AdjustValue) element.atkk.afru[0]).xdq()) / 21600f * A_0.Height;
      }
      else
      {
        shaftLength = A_0.Height * 0.74819446f;
        shaftWidth = A_0.Width - 2f * (A_0.Width * 0.24842593f);
      }

      if (shaftWidth <= 0f)
      {
        // A zero-width shaft as long as the box gives an open T: the top edge plus a line from the
        // top centre down to the bottom centre.
        if (shaftLength == A_0.Height)
        {
          points[0] = new System.Drawing.PointF(A_0.X, A_0.Y);
          points[1] = new System.Drawing.PointF(A_0.X + A_0.Width / 2f, A_0.Y);
          points[2] = new System.Drawing.PointF(A_0.Width + A_0.X, A_0.Y);
          points[3] = new System.Drawing.PointF(A_0.Width / 2f + A_0.X, A_0.Height + A_0.Y);

          path.AddLine(points[0], points[1]);
          path.AddLine(points[1], points[2]);
          path.AddLine(points[1], points[3]);
          return path;
        }

        if (shaftLength <= 0f)
        {
          // A zero-length shaft gives a closed triangle with its apex at the top centre.
          points[0] = new System.Drawing.PointF(A_0.Width / 2f + A_0.X, A_0.Y);
          points[1] = new System.Drawing.PointF(A_0.Width + A_0.X, A_0.Height + A_0.Y);
          points[2] = new System.Drawing.PointF(A_0.X, A_0.Height + A_0.Y);
          path.AddLine(points[0], points[1]);
          path.AddLine(points[1], points[2]);
          path.AddLine(points[2], points[0]);
          return path;
        }
      }

      switch (element.atjy)
      {
      case 1:
      case 4:
        // The head points down. With A_0 at 0,0,100,200, width 50 and length 150, the points are
        // (25,0), (75,0), (75,150), (100,150), (50,200), (0,150), (25,150).
        points[0] = new System.Drawing.PointF((A_0.Width - shaftWidth) / 2f + A_0.X, A_0.Y);
        points[1] = new System.Drawing.PointF((A_0.Width - shaftWidth) / 2f + shaftWidth + A_0.X, A_0.Y);
        points[2] = new System.Drawing.PointF((A_0.Width - shaftWidth) / 2f + shaftWidth + A_0.X, shaftLength + A_0.Y);
        points[3] = new System.Drawing.PointF(A_0.Width + A_0.X, shaftLength + A_0.Y);
        points[4] = new System.Drawing.PointF(A_0.Width / 2f + A_0.X, A_0.Height + A_0.Y);
        points[5] = new System.Drawing.PointF(A_0.X, shaftLength + A_0.Y);
        points[6] = new System.Drawing.PointF((A_0.Width - shaftWidth) / 2f + A_0.X, shaftLength + A_0.Y);
        break;
      case 2:
      case 3:
        // The head points up. With the same numbers the points are (0,50), (50,0), (100,50),
        // (75,50), (75,200), (25,200), (25,50).
        points[0] = new System.Drawing.PointF(A_0.X, A_0.Height - shaftLength + A_0.Y);
        points[1] = new System.Drawing.PointF(A_0.Width / 2f + A_0.X, A_0.Y);
        points[2] = new System.Drawing.PointF(A_0.Width + A_0.X, A_0.Height - shaftLength + A_0.Y);
        points[3] = new System.Drawing.PointF((A_0.Width - shaftWidth) / 2f + shaftWidth + A_0.X, A_0.Height - shaftLength + A_0.Y);
        points[4] = new System.Drawing.PointF((A_0.Width - shaftWidth) / 2f + shaftWidth + A_0.X, A_0.Height + A_0.Y);
        points[5] = new System.Drawing.PointF((A_0.Width - shaftWidth) / 2f + A_0.X, A_0.Height + A_0.Y);
        points[6] = new System.Drawing.PointF((A_0.Width - shaftWidth) / 2f + A_0.X, A_0.Height - shaftLength + A_0.Y);
        break;
      }

        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[0]);
        path.CloseFigure();
        return path;
    }
}
