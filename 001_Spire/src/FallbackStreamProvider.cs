/// <summary>
/// Supplies one shared default ParseOptions object, created once by the static constructor and
/// exposed as Instance.
/// </summary>
internal class FallbackStreamProvider : ParseOptions
{
    internal static readonly FallbackStreamProvider Instance;
    public FallbackStreamProvider()
    {
    }
    static FallbackStreamProvider()
    {
        Instance = new FallbackStreamProvider();
    }
}
