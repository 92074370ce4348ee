internal partial struct spr᪵
{
    /// <summary>
    /// Returns the first sector index whose range (start mod 360, start mod 360 + width] holds the
    /// angle, else -1.
    /// </summary>
    private static int FindSectorIndex(double[] A_0, double[] A_1, double A_2)
    {
        for (int i = 0; i < A_0.Length; i++)
        {
            if (A_2 > A_0[i] % 360.0 && A_2 <= A_0[i] % 360.0 + A_1[i])
            {
                return i;
            }
        }
        // Catches sectors that wrap past 360. For example, start 350 and width 20 cover (350,370],
        // so angle 5 matches as 365.
        A_2 += 360.0;
        for (int num = 0; num < A_0.Length; num++)
        {
            if (A_2 > A_0[num] % 360.0 && A_2 <= A_0[num] % 360.0 + A_1[num])
            {
                return num;
            }
        }
        return -1;
    }
}
