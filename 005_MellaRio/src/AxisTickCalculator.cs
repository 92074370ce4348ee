internal partial class AxisTickCalculator
{
    /// <summary>
    /// Shared by all code and writable anywhere; each is zero until assigned.
    /// </summary>
    public static int DefaultWidth;
    public static int DefaultHeight;
    public static int PageSize;
    public static int BufferSize;
}
