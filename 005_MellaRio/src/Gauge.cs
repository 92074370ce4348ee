/// <summary>
/// Holds an enabled flag and an amount stored as an integer scaled by AmPmMarkers.mir; setting
/// Amount truncates through the int cast, and CopyFrom copies both fields.
/// </summary>
internal class Gauge
{
    internal int ScaledValue;
    private bool isEnabled = true;

    internal bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }

    internal double Amount
    {
        get { return ScaledValue / AmPmMarkers.mir; }
        set { ScaledValue = (int)(value * AmPmMarkers.mir); }
    }

    internal void CopyFrom(Gauge other)
    {
        isEnabled = other.isEnabled;
        ScaledValue = other.ScaledValue;
    }

    public Gauge()
    {
    }
}
