/*
 * Six tones ordered from lightest to darkest, from Lightest 0 through Darkest 5.
 */
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Tone
{
    Lightest,

    Lighter,

    Light,

    Dark,

    Darker,

    Darkest
}
