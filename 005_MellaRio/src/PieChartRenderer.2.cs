/*
 * Draws the slices of a pie chart in two passes. The first pass sums the absolute values of all
 * points. It then builds one wedge per point, with the wedge center pushed out along the slice's
 * mid-angle by that point's explode percentage. Each wedge is filled, outlined and collected. The
 * second pass resets the angle and recomputes the same mid-angles to place each label anchor at
 * the slice's outer edge. For best-fit or automatic labels it then adjusts the label against the
 * union of all wedges.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
  private static void DrawPieSlices2(RenderContext2 A_0, ChartModel4 A_1, Rectangle A_2, ChartModel3 A_3)
  {
    A_1.ahcs();
    int index = A_3.mwj();
    double num = 0.0;
    DataPointCollection2 m = A_3.mvy();
    for (int kr = 0; kr < m.Count; kr++)
    {
      // The sum of absolute values is the denominator for both slice sweep and label fraction.
      num += Math.Abs(m.__n5feceb66ffc86f38d952786c(kr).__n8527a891e224136950ff32ca());
    }

    double t = (double)A_2.X + (double)A_2.Width / 2.0;
    double g = (double)A_2.Y + (double)A_2.Height / 2.0;
    // e is the GDI+ start angle, clockwise from the x-axis, so a zero offset starts at the top. a
    // is the same position counter-clockwise, for cos/sin; e grows and a shrinks by each sweep.
    double e = A_3.__n624b60c58c9d8bfb6ff1886c() - 90f;
    double l = 0.0;
    double a = 90f - A_3.__n624b60c58c9d8bfb6ff1886c();
    GraphicsPath graphicsPath = new GraphicsPath();
    ArrayList arrayList = new ArrayList();
    // Shrinks the radius so an exploded slice still fits: width 200 with value 25 gives 100 / 1.25
    // = 80.
    double x = A_2.Width / 2.0 / (1f + A_3.__nd59eced1ded07f84c145592f() / 100f);

    for (int i = 0; i < m.Count; i++)
    {
      m.GetAt(i).yeq();
      l = ayjv(m.__n5feceb66ffc86f38d952786c(i).__n8527a891e224136950ff32ca(), num);
      // Slice mid-angle in radians; y is subtracted below because screen y grows downward.
      double yRadian = (a - l / 2.0) * 3.1415926535897931 / 180.0 % 6.2831853071795862;
      DataPoint3 spr13723Var = m.GetAt(i);
      double dv = spr13723Var.__n785f3ec7eb32f30b90cd0fcf() / 100f;
      double yz = (double)x * dv;
      double xz = yz * Math.Cos(yRadian);
      double yya = yz * Math.Sin(yRadian);
      double centerX = t + xz;
      double centerY = g - yya;
      RectangleF rectangleF = new RectangleF((float)(centerX - x), (float)(centerY - x), (float)(2.0 * x), (float)(2.0 * x));
      // A zero sweep becomes 0.001 only after the center is computed, so AddPie still receives a
      // nonzero sweep.
      if (l == 0.0)
      {
        l = 0.001;
      }

      GraphicsPath gpb = new GraphicsPath();
      gpb.AddPie(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height, (float)e, (float)l);
      RectangleF gpr = GetPieOutlineBounds(rectangleF, (float)e, (float)l);
      using (Brush pieBrush = BrushFactory.uoh(spr13723Var.__nd4735e3a265e16eee03f5971(), gpr))
      {
        A_0.__n5feceb66ffc86f38d952786c(pieBrush, gpb);
      }
      graphicsPath.AddPath(gpb, false);
      arrayList.Add(gpb);
      using (Pen pieBord = LineRenderer.CreatePen(spr13723Var.yep()))
      {
        A_0.__n5feceb66ffc86f38d952786c(pieBord, gpb);
      }
      e += l;
      a -= l;
    }

    // Must match the first pass's starting angle so labels line up with their slices.
    a = 90f - A_3.__n624b60c58c9d8bfb6ff1886c();
    RectangleF bounds = PathConverter.adtb(graphicsPath);
    for (int num3 = 0; num3 < m.Count; num3++)
    {
      DataPoint3 pattern = m.GetAt(num3);
      LabelInfo labelPoint = pattern.yeq();
      double fraction;
      // An all-zero total would divide by zero, so every label gets 0.01 instead.
      if (num == 0.0)
      {
        fraction = 0.01;
      }
      else
      {
        fraction = Math.Abs(pattern.__n8527a891e224136950ff32ca()) / num;
      }
      l = ayjv(m.__n5feceb66ffc86f38d952786c(num3).__n8527a891e224136950ff32ca(), num);
      double start = (a - l / 2.0) % 360.0;
      start = start * 3.1415926535897931 / 180.0;
      labelPoint.abmy = start;
      double dv = pattern.__n785f3ec7eb32f30b90cd0fcf() / 100f;
      // The anchor sits at (1 + dv) radii from the pie center: dv 0.1 with radius 80 puts it 88
      // out.
      double cDist = (1.0 + dv) * x * Math.Cos(start);
      double rt = (1.0 + dv) * x * Math.Sin(start);
      cDist = t + cDist;
      rt = g - rt;
      RectangleF size = labelPoint.abmt;
      DrawCellContent(A_0, A_1, index, num3, fraction, size, 0.0);
      labelPoint.abmv = new PointF((float)cDist, (float)rt);
      float inset = (float)(x * InsetRatio);
      if (A_3.__nc2356069e9d1e79ca9243781()
          && (labelPoint.__n7902699be42c8a8e46fbbb45() == LabelPosition.BestFit
              || labelPoint.__n7902699be42c8a8e46fbbb45() == LabelPosition.Automatic))
      {
        ayjv(A_0, bounds, arrayList, A_3.mwc(), size, labelPoint.abmv, inset);
      }
      a -= l;
    }
  }
}
