internal partial class ArrangeLayoutHelper {
    /// <summary>
    /// Four public static fields shared process-wide, each zero until reassigned.
    /// </summary>
    public static int DefaultWidth = 0, DefaultDepth = 0, DefaultSpan = 0, DefaultLimit = 0;
}
