/// <summary>
/// An ExternNameCollection subtype that passes its context and value to the base constructor.
/// </summary>
internal class WrappedException : ExternNameCollection
{
    internal WrappedException(ErrorContext context, object value) : base(context, value)
    {
    }
}
