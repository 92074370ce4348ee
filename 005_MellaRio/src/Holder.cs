/// <summary>
/// Pairs a Provider with an Annotation; both fields start out null.
/// </summary>
internal class Holder
{
    internal Provider provider;
    internal Annotation resolver;
    public Holder() {
    }
}
