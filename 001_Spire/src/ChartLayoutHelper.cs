internal partial class ChartLayoutHelper
{
    /// <summary>
    /// These public static fields are shared process-wide and start at zero until assigned.
    /// </summary>
    public static int ElementMargin;

    public static int ElementSpacing;

    public static int ThirdCounter;
}
