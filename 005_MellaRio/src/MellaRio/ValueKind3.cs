using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace MellaRio
{
    /// <summary>
    /// Members hold explicit values 0 through 6; keep each name matched to its number.
    /// </summary>
    internal enum ValueKind3
    {
        Zero, /* 0x00000000 */
        One, /* 0x00000001 */
        Two, /* 0x00000002 */
        Three, /* 0x00000003 */
        Four, /* 0x00000004 */
        Five, /* 0x00000005 */
        Six, /* 0x00000006 */
    }
}
