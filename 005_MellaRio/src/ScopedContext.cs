using System.Web;
using System.Windows.Forms;

internal class ScopedContext : CellFormat
{
    /// <summary>
    /// Converts the context handle to ApplicationCore for the base constructor; owner passes
    /// through unchanged.
    /// </summary>
    internal ScopedContext(ContextHandle context, object owner) : 
        base((ApplicationCore)context, owner)
    {
    }
}
