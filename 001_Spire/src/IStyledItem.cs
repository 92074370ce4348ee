/*
 * Get and set pairs for one styled item: a SegmentKind, a caption string, a System.Drawing Font
 * and a Color. IStyledItemList.Add takes these same four values and returns an IStyledItem.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal partial interface IStyledItem
{
    [SpecialName]
    SegmentKind Kind();

    [SpecialName]
    void SetKind(SegmentKind value);

    [SpecialName]
    string Caption();

    [SpecialName]
    void SetCaption(string value);

    [SpecialName]
    Font Typeface();

    [SpecialName]
    void SetTypeface(Font value);

    [SpecialName]
    Color TextColor();

    [SpecialName]
    void SetTextColor(Color value);
}
