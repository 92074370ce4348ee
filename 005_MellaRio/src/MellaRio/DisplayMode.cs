/*
 * Lists six display states, numbered zero through five by declaration order.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace MellaRio
{
    internal enum DisplayMode
    {
        Hidden,
        Visible,
        Collapsed,
        Expanded,
        Locked,
        Protected
    }
}
