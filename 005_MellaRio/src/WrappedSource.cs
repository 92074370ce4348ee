/// <summary>
/// Adds nothing to ExtFormatCollection; it passes the context and source straight to the base
/// constructor.
/// </summary>
internal class WrappedSource : ExtFormatCollection
{
    #region Construectors

    internal WrappedSource(SourceContext context, object source) : base(context, source)
    {
    }

    #endregion
}
