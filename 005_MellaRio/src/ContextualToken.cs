/// <summary>
/// Adds nothing of its own; the constructor forwards all four arguments to ExternNameRef.
/// </summary>
internal class ContextualToken : ExternNameRef
{
    internal ContextualToken(ApplicationImpl application, object parent, ExternNameDefinition definition, int index)
        : base(application, parent, definition, index)
    {
    }
}
