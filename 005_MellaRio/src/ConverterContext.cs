/// <summary>
/// Passes the token context and data object straight to the base context constructor.
/// </summary>
internal class ConverterContext : ContextBase
{
    internal ConverterContext(TokenContext context, object data)
        : base(context, data)
    { }
}
