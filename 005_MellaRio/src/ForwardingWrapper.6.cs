/// <summary>
/// Adds no behavior to ApplicationElement; only passes context and parent to its constructor.
/// </summary>
internal class ForwardingWrapper : ApplicationElement
{
    /// <summary>
    /// The cast throws InvalidCastException for a non-null context that isn't an
    /// ApplicationImplementation.
    /// </summary>
    internal ForwardingWrapper(ExtendedContext context, object parent) : base((ApplicationImplementation)context, parent)
    {
    }
}
