/*
 * Builds a 24-point cross with a triangular point at the tip of each of its four arms, centred in
 * rect with the tips at the edge midpoints. S, Q and T come from shape adjustments by formula id,
 * as in the plaque shape. The default fractions in the last branch differ from those used to fill
 * gaps in the one- and two-adjustment branches. FlipMode is not used.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// 星：十字
/// </summary>
internal class ThickCross : ShapeRenderer3
{
    internal ThickCross(RenderContext2 super, float x, float y, ShapeStyle shapetype)
        : base(super, x, y, shapetype)
    {
    }


    internal override GraphicsPath GetPath(RectangleF rect)
    {
        float X1, Y1, W, H, A, C, B, Q, S, T, U, V, D, N, M;
        X1 = rect.X;
        Y1 = rect.Y;
        W = rect.Width;
        H = rect.Height;
        A = 0.0f;
        C = 0.0f;
        B = 0.0f;
        Q = 0.0f;
        S = 0.0f;
        T = 0.0f;

        // Ids 327, 328 and 329 set S, Q and T; each value is a fraction of 21600.
        switch (Shape.ShapeProperties.ShapeAdjustments.Count)
        {
            case 1:

                if (((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[0]).GetFormulaId() == 327)
                {
                    S = W * (System.Convert.ToSingle(((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[0]).GetValue()) / 21600.0f);
                    Q = W * 0.40097222f;
                    T = H * 0.20166667f;
                }
                else if (((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[0]).GetFormulaId() == 328)
                {
                    S = W * 0.29833335f;
                    Q = W * System.Convert.ToSingle(((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[0]).GetValue()) / 21600.0f;
                    T = H * 0.20166667f;
                }
                else
                {
                    S = W * 0.29833335f;
                    Q = W * 0.40097222f;
                    T = H * System.Convert.ToSingle(((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[0]).GetValue()) / 21600.0f;
                }
                break;

            case 2:

                // Any pair other than 327/328, 327/329 or 328/329 leaves S, Q and T at zero.
                if (((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[0]).GetFormulaId() == 327
                    && ((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[1]).GetFormulaId() == 328)
                {
                    S = W * (System.Convert.ToSingle(((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[0]).GetValue()) / 21600.0f);
                    Q = W * System.Convert.ToSingle(((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[1]).GetValue()) / 21600.0f;
                    T = H * 0.20166667f;
                }
                else if (((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[0]).GetFormulaId() == 327
                    && ((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[1]).GetFormulaId() == 329)
                {
                    S = W * (System.Convert.ToSingle(((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[0]).GetValue()) / 21600.0f);
                    Q = W * 0.40097222f;
                    T = H * System.Convert.ToSingle(((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[1]).GetValue()) / 21600.0f;
                }
                else if (((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[0]).GetFormulaId() == 328
                    && ((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[1]).GetFormulaId() == 329)
                {
                    S = W * 0.29833335f;
                    Q = W * System.Convert.ToSingle(((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[0]).GetValue()) / 21600.0f;
                    T = H * System.Convert.ToSingle(((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[1]).GetValue()) / 21600.0f;
                }
                break;

            // Ids are ignored here; order alone maps to S, Q, T.
            case 3:

                S = W * (System.Convert.ToSingle(((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[0]).GetValue()) / 21600.0f);
                Q = W * System.Convert.ToSingle(((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[1]).GetValue()) / 21600.0f;
                T = H * System.Convert.ToSingle(((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[2]).GetValue()) / 21600.0f;
                break;

            default:
                {
                    S = 0.30203703f * W;
                    Q = W * 0.40814814f;
                    T = 0.20166667f * H;
                    break;
                }
        }

        // N, U, V and B derive from W while M derives from H, yet each offset is applied along
        // both axes. Example with defaults for a 200 x 200 box: D ≈ 36.74, A ≈ 39.59, N ≈ 60.41, M
        // ≈ 40.33, U ≈ 18.37, V ≈ 21.22, B ≈ 81.63.
        D = W - Q * 2;
        A = (W - S * 2) / 2.0f;
        C = T;
        N = W / 2 - A;
        M = C;
        U = D / 2;
        V = A - D / 2;
        B = W / 2 - U;

        PointF[] points = new PointF[24];
        // Top arm: tip 1 sits at top centre, 0 and 2 form the base of the point, and 3 starts the
        // right edge of the shaft.
        points[0] = new PointF(X1 + N, Y1 + M);
        points[1] = new PointF(X1 + W / 2, Y1);
        points[2] = new PointF(X1 + W - N, Y1 + M);
        points[3] = new PointF(X1 + W - B, Y1 + M);

        // Right arm: the shaft runs out at half-width U above and below the centre line, and 6 to
        // 8 form the point whose tip 7 touches the right edge.
        points[4] = new PointF(X1 + W - B, Y1 + H / 2 - U);
        points[5] = new PointF(X1 + W - M, Y1 + H / 2 - U);
        points[6] = new PointF(X1 + W - M, Y1 + H / 2 - U - V);
        points[7] = new PointF(X1 + W, Y1 + H / 2);
        points[8] = new PointF(X1 + W - M, Y1 + H / 2 + U + V);
        points[9] = new PointF(X1 + W - M, Y1 + H / 2 + U);
        points[10] = new PointF(X1 + W - B, Y1 + H / 2 + U);

        // Bottom arm mirrors the top. N + V simplifies to W/2 - U, which equals B, so x = N + V is
        // the left shaft edge mirroring W - B.
        points[11] = new PointF(X1 + W - B, Y1 + H - M);
        points[12] = new PointF(X1 + W - N, Y1 + H - M);
        points[13] = new PointF(X1 + W / 2, Y1 + H);
        points[14] = new PointF(X1 + N, Y1 + H - M);
        points[15] = new PointF(X1 + N + V, Y1 + H - M);
        points[16] = new PointF(X1 + N + V, Y1 + H / 2 + U);

        // Left arm mirrors the right, with tip 19 on the left edge.
        points[17] = new PointF(X1 + M, Y1 + H / 2 + U);
        points[18] = new PointF(X1 + M, Y1 + H / 2 + U + V);
        points[19] = new PointF(X1, Y1 + H / 2);
        points[20] = new PointF(X1 + M, Y1 + H / 2 - U - V);
        points[21] = new PointF(X1 + M, Y1 + H / 2 - U);

        points[22] = new PointF(X1 + N + V, Y1 + H / 2 - U);
        points[23] = new PointF(X1 + N + V, Y1 + M);
        GraphicsPath path = new GraphicsPath();
        // AddPolygon closes the 24-vertex outline.
        path.AddPolygon(points);

        return path;

    }

}
