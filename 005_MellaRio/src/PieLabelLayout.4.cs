internal partial struct PieLabelLayout
{
    #region Methods
    /// <summary>
    /// Returns the index of the sector whose angular range holds the given angle,
    /// checking once more one full turn later, or -1 when none does.
    /// </summary>
    private static int FindSectorIndex(double[] startAngles, double[] sweepAngles, double angle)
    {
        for (int a = 0; a < startAngles.Length; a++)
        {
            // Lower bound exclusive, upper inclusive: a boundary angle belongs to the sector
            // ending there, and the first match wins.
            if (angle > startAngles[a] % 360d && angle <= startAngles[a] % 360d + sweepAngles[a])
            {
                return a;
            }
        }

        // A second pass one turn on catches sectors ending past 360, e.g. angle 10 falls in start
        // 350, sweep 30.
        angle += 360d;
        for (int b = 0; b < startAngles.Length; b++)
        {
            if (angle > startAngles[b] % 360d && angle <= startAngles[b] % 360d + sweepAngles[b])
            {
                return b;
            }
        }

        return -1;
    }
    #endregion
}
