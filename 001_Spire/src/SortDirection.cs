/*
 * Five sort choices numbered 0 to 4, so default(SortDirection) is Ascending.
 */
using System;
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum SortDirection
{
    Ascending,

    Descending,

    Random,

    Reverse,

    Custom
}
