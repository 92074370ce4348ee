/*
 * Three tiers: Bronze is 0, Silver 1 and Gold 2.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Tier
{
    Bronze,

    Silver,

    Gold
}
