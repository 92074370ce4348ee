/*
 * Takes colors one at a time through Add, each paired with a float weight, and declares no way to
 * read them back.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

[DefaultMember("Item")]
internal interface IWeightedTint
{
    void Add(Color color, float weight);
}
