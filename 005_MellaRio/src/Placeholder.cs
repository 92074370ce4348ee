/*
 * Declares an empty internal class that has no members.
 */
using System.Drawing.Imaging;
using LanvoDex;
using LanvoDex.Tables;
using LanvoDex.Widget;
using LanvoDex.Exporting.XPS.Schema;
internal class Placeholder
{
}
