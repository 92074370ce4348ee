/*
 * Three selection modes, None 0, Single 1 and Multiple 2, so None is the default.
 */
using System;
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum SelectionMode
{
    None,

    Single,

    Multiple
}
