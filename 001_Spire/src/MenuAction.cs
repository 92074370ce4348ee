/*
 * Nine menu commands numbered 0 to 8 in declaration order, from New to Exit.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum MenuAction
{
    New,

    Open,

    Save,

    SaveAs,

    Print,

    Close,

    Undo,

    Redo,

    Exit
}
