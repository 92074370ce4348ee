/*
 * Holds one-byte arrays as static fields of a partial class, each byte equal to the decimal number
 * in its field name.
 */
using LanvoDex;
using LanvoDex.Graphics;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal partial class ByteConstants
{
    /// <summary>
    /// Value18 to Value22 hold 0x12 to 0x16, and each array is a single shared instance.
    /// </summary>
    internal static byte[] Value18 = { 0x12 };
    internal static byte[] Value19 = { 0x13 };
    internal static byte[] Value20 = { 0x14 };
    internal static byte[] Value21 = { 0x15 };
    internal static byte[] Value22 = { 0x16 };
    
    /// <summary>
    /// Value03 to Value17 hold 0x03 to 0x11, so Value10 holds 0x0A.
    /// </summary>
    internal static byte[] Value03 = { 0x03 };
    internal static byte[] Value04 = { 0x04 };
    internal static byte[] Value05 = { 0x05 };
    internal static byte[] Value06 = { 0x06 };
    internal static byte[] Value07 = { 0x07 };
    internal static byte[] Value08 = { 0x08 };
    internal static byte[] Value09 = { 0x09 };
    internal static byte[] Value10 = { 0x0A };
    internal static byte[] Value11 = { 0x0B };
    internal static byte[] Value12 = { 0x0C };
    internal static byte[] Value13 = { 0x0D };
    internal static byte[] Value14 = { 0x0E };
    internal static byte[] Value15 = { 0x0F };
    internal static byte[] Value16 = { 0x10 };
    internal static byte[] Value17 = { 0x11 };
}
