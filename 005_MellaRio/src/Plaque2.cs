/*
 * Builds a 17-point polygon: a triangular point at one end of a vertical stem, with side arms that
 * reach the bottom edge. Three proportions drive it: S and Q as fractions of the width and T of
 * the height. Each is read from a shape adjustment whose formula id (327, 328 or 329) tells which
 * one it sets, or else falls back to a fixed default fraction. FlipMode then chooses whether the
 * point faces up or down.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class Plaque2 : ShapeRenderer3
{
    internal Plaque2(RenderContext2 super, float x, float y, ShapeStyle shapetype)
        : base(super, x, y, shapetype)
    {
    }


    internal override GraphicsPath GetPath(RectangleF rect)
    {
        float X1, Y1, W, H, A, C, B, Q, S, T, U, V, D;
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
        // The number of adjustments picks the branch; every read value is divided by 21600 to make
        // a fraction of W or H.
        switch (Shape.ShapeProperties.ShapeAdjustments.Count)
        {
            case 1:

                // A single adjustment sets S for id 327, Q for id 328, and T for any other id; the
                // other two keep their defaults.
                if (((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[0]).GetFormulaId() == 327)
                {
                    // Example: W = 200 and value 5400 give S = 200 * 0.25 = 50.
                    S = W * (System.Convert.ToSingle(((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[0]).GetValue()) / 21600.0f);
                    Q = W * 0.40097222f;
                    T = H * 0.28800926f;
                }
                else if (((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[0]).GetFormulaId() == 328)
                {
                    S = W * 0.29833335f;
                    Q = W * System.Convert.ToSingle(((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[0]).GetValue()) / 21600.0f;
                    T = H * 0.28800926f;
                }
                else
                {
                    S = W * 0.29833335f;
                    Q = W * 0.40097222f;
                    T = H * System.Convert.ToSingle(((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[0]).GetValue()) / 21600.0f;
                }
                break;

            // Only the ordered id pairs 327/328, 327/329 and 328/329 are recognised; any other
            // pair leaves S, Q and T at zero.
            case 2:

                if (((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[0]).GetFormulaId() == 327
                    && ((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[1]).GetFormulaId() == 328)
                {
                    S = W * (System.Convert.ToSingle(((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[0]).GetValue()) / 21600.0f);
                    Q = W * System.Convert.ToSingle(((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[1]).GetValue()) / 21600.0f;
                    T = H * 0.28800926f;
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

            // With three adjustments the ids are not checked: positions 0, 1 and 2 set S, Q and T
            // in that order.
            case 3:

                S = W * (System.Convert.ToSingle(((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[0]).GetValue()) / 21600.0f);
                Q = W * System.Convert.ToSingle(((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[1]).GetValue()) / 21600.0f;
                T = H * System.Convert.ToSingle(((ShapeAdjustment)Shape.ShapeProperties.ShapeAdjustments[2]).GetValue()) / 21600.0f;
                break;

            // Also reached with zero adjustments or more than three.
            default:
                {
                    S = 0.29833335f * W;
                    Q = W * 0.40097222f;
                    T = H * 0.28800926f;
                    break;
                }
        }
        // Worked with defaults for W = 200, H = 100: S ≈ 59.67, Q ≈ 80.19, T ≈ 28.80, so D ≈
        // 39.61, B ≈ 28.80, A ≈ 40.33, G1 ≈ 71.20, G2 ≈ 40.33, G3 ≈ 19.81, G4 ≈ 8.99, G5 ≈ 80.19
        // (G5 always equals Q).
        D = W - Q * 2;
        B = T;
        A = (W - S * 2) / 2.0f;
        float G1 = W / 2 - B;
        float G2 = A;
        float G3 = D / 2;
        float G4 = B - D / 2;
        float G5 = W / 2 - G3;




        PointF[] points = new PointF[17];
        // FlipModes 1 and 4 put the point at the top and 2 and 3 put it at the bottom; any other
        // value leaves every vertex at (0,0).
        switch (Shape.FlipMode)
        {
            case 1:
            case 4:
                // Screen-clockwise order: point base 0, tip 1 and 2; right stem edge 3 and 4;
                // right arm 5 to 9 with its outer tip 7 on the right edge; bottom bar 9 to 10;
                // left arm 10 to 14; left stem 15 and 16.
                points[0] = new PointF(X1 + G1, Y1 + G2);
                points[1] = new PointF(X1 + W / 2, Y1);
                points[2] = new PointF(X1 + W - G1, Y1 + G2);
                points[3] = new PointF(X1 + W - G5, Y1 + G2);
                points[4] = new PointF(X1 + W - G5, Y1 + H - G4 - 2 * G3);
                points[5] = new PointF(X1 + W - G2, Y1 + H - G4 - 2 * G3);
                points[6] = new PointF(X1 + W - G2, Y1 + H - 2 * G4 - 2 * G3);
                points[7] = new PointF(X1 + W, Y1 + H - G4 - G3);
                points[8] = new PointF(X1 + W - G2, Y1 + H);
                points[9] = new PointF(X1 + W - G2, Y1 + H - G4);
                points[10] = new PointF(X1 + G2, Y1 + H - G4);
                points[11] = new PointF(X1 + G2, Y1 + H);
                points[12] = new PointF(X1, Y1 + H - G4 - G3);
                points[13] = new PointF(X1 + G2, Y1 + H - 2 * G4 - 2 * G3);
                points[14] = new PointF(X1 + G2, Y1 + H - G4 - 2 * G3);
                points[15] = new PointF(X1 + G5, Y1 + H - G4 - 2 * G3);
                points[16] = new PointF(X1 + G5, Y1 + G2);
                break;
            case 2:
            case 3:
                // Mirror of the upright case: each y is H minus the upright offset, because G4 +
                // G3 = B and 2 * G3 = D, so for example 2 * B stands for H - 2 * G4 - 2 * G3
                // reflected.
                points[0] = new PointF(X1 + G1, Y1 + H - G2);
                points[1] = new PointF(X1 + W / 2, Y1 + H);
                points[2] = new PointF(X1 + W - G1, Y1 + H - G2);
                points[3] = new PointF(X1 + W - G5, Y1 + H - G2);
                points[4] = new PointF(X1 + W - G5, Y1 + G4 + D);
                points[5] = new PointF(X1 + W - G2, Y1 + G4 + D);
                points[6] = new PointF(X1 + W - G2, Y1 + 2 * B);
                points[7] = new PointF(X1 + W, Y1 + B);
                points[8] = new PointF(X1 + W - G2, Y1);
                points[9] = new PointF(X1 + W - G2, Y1 + G4);
                points[10] = new PointF(X1 + G2, Y1 + G4);
                points[11] = new PointF(X1 + G2, Y1);
                points[12] = new PointF(X1, Y1 + B);
                points[13] = new PointF(X1 + G2, Y1 + 2 * B);
                points[14] = new PointF(X1 + G2, Y1 + 2 * B - G4);
                points[15] = new PointF(X1 + G5, Y1 + 2 * B - G4);
                points[16] = new PointF(X1 + G5, Y1 + H - G2);
                break;
        }


        GraphicsPath path = new GraphicsPath();
        // AddPolygon closes the figure itself, so no CloseFigure call follows.
        path.AddPolygon(points);

        return path;

    }

}
