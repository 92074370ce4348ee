internal partial struct PieLabelLayout {
    /// <summary>
    /// Finds the first arc whose range (start mod 360, start mod 360 plus sweep] holds the angle,
    /// else returns -1.
    /// </summary>
    private static int FindArcIndex(double[] startAngles, double[] sweepAngles, double angle) {
        for (int index = 0; index < startAngles.Length; index++) {
            if (angle > startAngles[index] % 360d && angle <= startAngles[index] % 360d + sweepAngles[index]) {
                return index;
            }
        }
        // Second pass, one turn on, catches arcs crossing 360: start 350, sweep 30 matches angle
        // 10 as 370.
        angle += 360d;
        for (int index = 0; index < startAngles.Length; index++) {
            if (angle > startAngles[index] % 360d && angle <= startAngles[index] % 360d + sweepAngles[index]) {
                return index;
            }
        }
        return -1;
    }
}
