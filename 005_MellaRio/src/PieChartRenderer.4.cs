internal partial struct PieChartRenderer
{
    /// <summary>
    /// Returns the first arc whose range, from its start reduced modulo 360 to that plus its sweep,
    /// holds the angle (start excluded, end included), or -1 when none does.
    /// </summary>
    private static int FindArcIndex(double[] startAngles, double[] sweepAngles, double angle)
    {
        for (int i = 0; i < startAngles.Length; i++)
        {
            if (angle > startAngles[i] % 360.0)
            {
                if (angle <= startAngles[i] % 360.0 + sweepAngles[i])
                {
                    return i;
                }
            }
        }
        // Second pass finds arcs that cross 360: with start 300 and sweep 90, angle 20 misses the
        // first pass, but 380 falls in (300, 390].
        angle += 360.0;
        for (int i = 0; i < startAngles.Length; i++)
        {
            if (angle > startAngles[i] % 360.0)
            {
                if (angle <= startAngles[i] % 360.0 + sweepAngles[i])
                {
                    return i;
                }
            }
        }
        return -1;
    }
}
