/// <summary>
/// Converts angles between degrees and radians, multiplying by π/180 or by 180/π.
/// </summary>
internal class AngleConverter2 {
    private AngleConverter2() {
    }

    public static double ToRadians(double degrees) {
        return 0.017453292519943295 * degrees;
    }

    public static double ToDegrees(double radians) {
        return 57.29577951308232 * radians;
    }
}
