/// <summary>
/// Converts angles between degrees and radians by multiplying by a fixed factor; the private
/// constructor blocks instantiation.
/// </summary>
internal class AngleConverter
{
    private AngleConverter()
    {
    }

    public static double ToRadians(double degrees)
    {
        return 0.017453292519943295 * degrees;
    }

    public static double ToDegrees(double radians)
    {
        return 57.29577951308232 * radians;
    }
}
