/// <summary>
/// Adds no behavior; forwards the context and value to ComponentBase's constructor.
/// </summary>
internal class ObjectWrapper : ComponentBase
{
    internal ObjectWrapper(ExceptionContext context, object value)
        : base(context, value)
    {
    }
}
