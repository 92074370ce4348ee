/*
 * Indexed list of IStyledItem with a Count property, an Item(int) accessor and Add, which takes
 * text, font, color and kind and returns an IStyledItem. DefaultMember names Item as the default
 * member.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

[DefaultMember("Item")]
internal interface IStyledItemList
{
    int Count
    {
        get;
    }

    [SpecialName]
    IStyledItem Item(int index);

    IStyledItem Add(string text, Font font, Color color, SegmentKind kind);
}
