internal partial struct LabelLayoutHelper {
    /// <summary>
    /// Scans every entry for the largest and smallest X and returns each point with its int key.
    /// PointF.Empty marks "nothing found yet", so an empty table leaves both points Empty and both
    /// keys 0. Strict comparisons keep the first entry met on a tie, in the table's enumeration
    /// order.
    /// </summary>
    private static void FindHorizontalExtremes(System.Collections.Hashtable points, out System.Drawing.PointF rightmost, out System.Drawing.PointF leftmost, out int rightmostKey, out int leftmostKey) {
        rightmost = System.Drawing.PointF.Empty;
        leftmost = System.Drawing.PointF.Empty;
        rightmostKey = 0;
        leftmostKey = 0;
        System.Collections.IDictionaryEnumerator enumerator = points.GetEnumerator();
        while (enumerator.MoveNext()) {
            System.Drawing.PointF point = (System.Drawing.PointF)enumerator.Value;
            if (rightmost == System.Drawing.PointF.Empty || point.X > rightmost.X) {
                rightmost = point;
                rightmostKey = (int)enumerator.Key;
            }
            if (leftmost == System.Drawing.PointF.Empty || point.X < leftmost.X) {
                leftmost = point;
                leftmostKey = (int)enumerator.Key;
            }
        }
    }

    /// <summary>
    /// With reverse set, source index i lands at Count-1-i, so three points A,B,C become C,B,A.
    /// </summary>
    internal static System.Drawing.PointF[] ToPointArray(System.Collections.ArrayList points, bool reverse) {
        System.Drawing.PointF[] result = new System.Drawing.PointF[points.Count];
        for (int i = 0; i < points.Count; i++) {
            if (reverse) {
                result[points.Count - 1 - i] = (System.Drawing.PointF)points[i];
            } else {
                result[i] = (System.Drawing.PointF)points[i];
            }
        }
        return result;
    }

    internal static void DrawCurve(RenderContext context, int endAngle, int startAngle, System.Collections.Hashtable pointsByAngle, System.Drawing.Pen pen) {
        // Handles wrap-around: start 350 and end 10 become 350 to 370, giving 21 angles that map
        // through angle % 360 to 350–359 and 0–10.
        if (startAngle > endAngle) {
            endAngle += 360;
        }
        System.Drawing.PointF[] curvePoints = new System.Drawing.PointF[System.Math.Abs(endAngle - startAngle + 1)];
        int index = 0;
        for (int angle = startAngle; angle <= endAngle; angle++) {
            // Every angle in the span must be a boxed int key in the table; a missing key unboxes
            // null and throws.
            curvePoints[index] = (System.Drawing.PointF)pointsByAngle[(object)(angle % 360)];
            index++;
        }
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddCurve(curvePoints);
        context.DrawPath(pen, path);
    }
}
