/*
 * Holds the shared enabled flag and the two Matches overloads every selector must implement.
 */
using System.Diagnostics;

internal abstract partial class SelectorBase
{
    private bool enabled;

    internal virtual bool IsEnabled
    {
        get
        {
            return this.enabled;
        }
        set
        {
            this.enabled = value;
        }
    }

    /// <summary>
    /// Calls to Trace are dropped unless the SelectorTrace symbol is defined.
    /// </summary>
    [Conditional("SelectorTrace")]
    protected static void Trace(string format, params object[] args)
    {
    }

    internal abstract bool Matches(Argument argument);

    internal abstract bool Matches(string path);
}
