internal partial struct PieChartRenderer
{
    /// <summary>
    /// Returns the first arc index whose range, exclusive at its start and inclusive at its end,
    /// holds the angle, or -1 if none does.
    /// </summary>
    private static int FindContainingArc(double[] startAngles, double[] sweepAngles, double angle)
    {
        for (int i = 0; i < startAngles.Length; i++)
        {
            if (angle > startAngles[i] % 360.0 && angle <= startAngles[i] % 360.0 + sweepAngles[i])
            {
                return i;
            }
        }

        // Retries shifted by 360 to catch arcs that wrap past 360. For example, an arc starting at
        // 350 with sweep 30 holds an angle of 10 as 370.
        angle += 360.0;
        for (int i = 0; i < startAngles.Length; i++)
        {
            if (angle > startAngles[i] % 360.0 && angle <= startAngles[i] % 360.0 + sweepAngles[i])
            {
                return i;
            }
        }

        return -1;
    }
}
