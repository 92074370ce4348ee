/*
 * Ten members, Index0 through Index9, whose int values equal the digit in each name, so casting 3
 * gives Index3.
 */
using System;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Index
{
    Index0,

    Index1,

    Index2,

    Index3,

    Index4,

    Index5,

    Index6,

    Index7,

    Index8,

    Index9
}
