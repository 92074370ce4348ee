// A piece of ChartLayout2 moved out of ChartLayout2.3.cs (ToPointArray), whose other steps do not build yet: the curve
// layout (ChartLayout2.4.cs) calls it alone.
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
    /// <summary>
    /// 点集转换
    /// </summary>
    internal static PointF[] ToPointArray(IList A_0) {
        PointF[] t = new PointF[A_0.Count];

        for (int s = 0; s < A_0.Count; s++) {
            t[s] = (PointF)A_0[s];
        }

        return t;
    }
}
