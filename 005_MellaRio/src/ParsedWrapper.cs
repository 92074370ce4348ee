/// <summary>
/// Adds nothing to ParsedToken; it only forwards the context and value.
/// </summary>
internal class ParsedWrapper : ParsedToken
{
    internal ParsedWrapper(TokenContext context, object value)
        : base(context, value)
    {
    }
}
