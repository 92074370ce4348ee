/*
 * Abstract base whose subclasses decide matching for a package part or a name, with an enabled
 * flag that starts false.
 */
using System.Diagnostics;

internal abstract partial class SelectorBase
{
    private bool isEnabled;

    internal abstract bool Matches(PackagePart part);

    internal abstract bool Matches(string name);

    internal virtual bool GetIsEnabled()
    {
        return this.isEnabled;
    }

    internal virtual void SetIsEnabled(bool value)
    {
        this.isEnabled = value;
    }

    /// <summary>
    /// Calls are removed at compile time unless SelectorTrace is defined.
    /// </summary>
    [Conditional("SelectorTrace")]
    protected static void Trace(string format, params object[] args)
    {
    }

    protected SelectorBase()
    {
    }
}
