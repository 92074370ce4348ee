/// <summary>
/// Builds an ExtendedFormat from a value and a handle source.
/// </summary>
internal class TaggedHandle : ExtendedFormat
{
    /// <summary>
    /// The source is cast to Handle before reaching the base constructor.
    /// </summary>
    internal TaggedHandle(HandleSource source, object value) : base((Handle)source, value)
    {
    }
}
