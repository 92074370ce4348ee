/// <summary>
/// Static defaults set once in the static constructor: two strings from the same lookup call and an
/// offset of 10.
/// </summary>
internal struct Defaults
{
    public static string DefaultLabel;
    public static string DefaultCaption;
    public static long DefaultOffset;

    static Defaults()
    {
        DefaultLabel = Spire.Presentation.Collections.TextLineFormatCollection.b("", 13);
        DefaultCaption = Spire.Presentation.Collections.TextLineFormatCollection.b("", 13);
        DefaultOffset = 10L;
    }
}
