/*
 * Abstract base for selectors that test an archive entry or a name, holding a plain enable flag.
 */
using System.Diagnostics;

internal abstract partial class SelectorBase
{
    private bool enabled;

    internal abstract bool Evaluate(ArchiveEntry entry);

    internal abstract bool Evaluate(string name);

    internal virtual bool Enabled
    {
        get
        {
            return enabled;
        }
        set
        {
            enabled = value;
        }
    }

    /// <summary>
    /// Calls to Trace are removed at compile time unless SelectorTrace is defined.
    /// </summary>
    [Conditional("SelectorTrace")]
    protected static void Trace(string format, params object[] args)
    {
    }
}
