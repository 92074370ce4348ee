/// <summary>
/// Finds the index of the first arc segment whose range, from its start angle mod 360 (exclusive)
/// to that plus its sweep (inclusive), contains the angle.
/// </summary>
internal struct ArcSegmentLocator
{
    private static int FindSegment(double[] startAngles, double[] sweepAngles, double angle)
    {
        for (int index = 0; index < startAngles.Length; index++)
        {
            if (angle > startAngles[index] % 360 && angle <= startAngles[index] % 360 + sweepAngles[index])
            {
                return index;
            }
        }

        // A second pass with the angle shifted by 360 catches segments that run past 360: start
        // 300 and sweep 90 cover up to 390, so 20 matches as 380.
        angle += 360;

        for (int index = 0; index < startAngles.Length; index++)
        {
            if (angle > startAngles[index] % 360 && angle <= startAngles[index] % 360 + sweepAngles[index])
            {
                return index;
            }
        }

        // No segment matched, which includes empty arrays.
        return -1;
    }
}
