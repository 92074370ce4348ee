internal partial struct PieChartRenderer2 {
/// <summary>
/// Draws the pie in two passes over the same samples. The first pass fills and outlines each slice
/// and collects the slice paths. The second pass places each label and, when enabled, routes a
/// connector around the combined bounds of those paths.
/// </summary>
private static void DrawPieChart(RenderContext A_0, ChartModel2 A_1, System.Drawing.Rectangle A_2, DataSeries A_3) {
        A_1.ahbx();

        int num = A_3.mvo();
        // num8 sums the absolute sample values, so negative values count toward the total the same
        // as positive ones.
        double num8 = 0.0;
        SampleCollection seriesCollection = A_3.mvd();
        int num9 = 0;
        while (num9 < seriesCollection.Count)
        {
            num8 += (double)System.Math.Abs((double)seriesCollection.__n5feceb66ffc86f38d952786c(num9).__n8527a891e224136950ff32ca());
            num9++;
        }

        // GDI+ measures angles clockwise from the positive x axis, so num3 starts 90 degrees
        // earlier to begin at the top. num5 tracks the same position counterclockwise, as the
        // trigonometry below expects; a series angle of 0 gives num3 = -90 and num5 = 90.
        double centerX = A_2.X + A_2.Width / 2d, centerY = A_2.Y + A_2.Height / 2d, num3 = (double)(A_3.__n624b60c58c9d8bfb6ff1886c() - 90f), totalAngle = 0.0, num5 = 90f - A_3.__n624b60c58c9d8bfb6ff1886c();
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        System.Collections.ArrayList list5 = new System.Collections.ArrayList();
        // The radius shrinks so an exploded slice still fits: a width of 200 with a factor of 25
        // gives 100 / 1.25 = 80.
        double num6 = A_2.Width / 2.0 / (double)(1f + A_3.__nd59eced1ded07f84c145592f() / 100f);
        int num7 = 0;

        while (num7 < seriesCollection.Count)
        {
            seriesCollection.GetSample(num7).ydv();
            totalAngle = ayja(seriesCollection.__n5feceb66ffc86f38d952786c(num7).__n8527a891e224136950ff32ca(), num8);
            // The slice's mid-angle in radians is the direction an exploded slice moves. For
            // example, num5 = 90 with a sweep of 60 gives 60 degrees, up and to the right.
            double radian1 = (num5 - totalAngle / 2.0) * 3.141592653589793 / 180.0 % 6.283185307179586;
            DataPoint3 series2 = seriesCollection.GetSample(num7);
            double explosion = series2.__n785f3ec7eb32f30b90cd0fcf() / 100f;
            double offset = num6 * explosion;
            double sliceX = centerX + offset * System.Math.Cos(radian1);
            // Y is subtracted because screen coordinates grow downward.
            double sliceY = centerY - offset * System.Math.Sin(radian1);
            System.Drawing.RectangleF num22 = new System.Drawing.RectangleF((float)(sliceX - num6), (float)(sliceY - num6), (float)(2.0 * num6), (float)(2.0 * num6));
            // A zero sweep becomes 0.001 degrees before AddPie and before it advances the running
            // angles.
            if (totalAngle == 0.0)
            {
                totalAngle = 0.001;
            }

            System.Drawing.Drawing2D.GraphicsPath path2 = new System.Drawing.Drawing2D.GraphicsPath();
            path2.AddPie(num22.X, num22.Y, num22.Width, num22.Height, (float)num3, (float)totalAngle);
            System.Drawing.RectangleF businessRect = PieOutlineBounds(num22, (double)(float)num3, (double)(float)totalAngle);
            using (System.Drawing.Brush brush = BrushPainter.CreateBrush(series2.__nd4735e3a265e16eee03f5971(), businessRect))
            {
                A_0.__n5feceb66ffc86f38d952786c(brush, path2);
            }

            // Each slice path joins the combined path, whose bounds are used for connector
            // routing. It is also kept in list5 for the same call.
            path.AddPath(path2, false);
            list5.Add(path2);
            using (System.Drawing.Pen pen = PenFactory.ycc(series2.ydu()))
            {
                A_0.__n5feceb66ffc86f38d952786c(pen, path2);
            }

            // Both angle trackers advance by the sweep but in opposite directions, matching their
            // opposite rotation conventions.
            num3 += totalAngle;
            num5 -= totalAngle;
            num7++;
        }

        // num5 is reset so the label pass rebuilds the same mid-angles as the drawing pass.
        num5 = 90f - A_3.__n624b60c58c9d8bfb6ff1886c();
        System.Drawing.RectangleF pathBoundsRect = PathBounds.adsg(path);

        int num12 = 0;
        while (num12 < seriesCollection.Count)
        {
            DataPoint3 series = seriesCollection.GetSample(num12);
            SliceLabel pointFormat = series.ydv();

            double radian;
            // radian holds the slice's share of the total, not an angle. It falls back to 0.01
            // when the total is zero, which avoids a division by zero.
            if (num8 == 0.0)
            {
                radian = 0.01;
            }
            else
            {
                radian = (double)System.Math.Abs((double)series.__n8527a891e224136950ff32ca()) / num8;
            }

            double num16 = ayja(seriesCollection.__n5feceb66ffc86f38d952786c(num12).__n8527a891e224136950ff32ca(), num8);
            // The label angle is the slice's mid-angle, converted to radians and stored on the
            // label.
            double num18 = ((num5 - (num16 / 2.0)) % 360.0);
            double num19 = (double)(num18 * 3.141592653589793 / 180.0);
            pointFormat.abmd = num19;
            double num20 = (double)(series.__n785f3ec7eb32f30b90cd0fcf() / 100f);
            // The anchor lies on the outer edge of the exploded slice, at (1 + explosion) × radius
            // from the centre; a radius of 80 with an explosion of 0.25 gives 100.
            double deltaX = ((1.0 + num20) * num6 * System.Math.Cos(num19));
            double deltaY = ((1.0 + num20) * num6 * System.Math.Sin(num19));
            deltaX = centerX + deltaX;
            deltaY = centerY - deltaY;
            System.Drawing.RectangleF ablyRect2 = pointFormat.ably;
            DrawCellText(A_0, A_1, num, num12, radian, ablyRect2, 0.0);
            pointFormat.abma = new System.Drawing.PointF((float)deltaX, (float)deltaY);

            float innerRatio = (float)(num6 * BorderRatio);
            // A connector is routed only when the series flag is set and the label is placed
            // BestFit or OutsideEnd.
            if (A_3.__nc2356069e9d1e79ca9243781()
                && (pointFormat.__n7902699be42c8a8e46fbbb45() == LabelPosition2.BestFit
                    || pointFormat.__n7902699be42c8a8e46fbbb45() == LabelPosition2.OutsideEnd))
            {
                RouteConnector(A_0, pathBoundsRect, list5, A_3.mvh(), ablyRect2, pointFormat.abma, innerRatio);
            }

            // Stepping past this slice's sweep sets up the next slice's mid-angle.
            num5 -= num16;
            num12++;
        }
    }
}
