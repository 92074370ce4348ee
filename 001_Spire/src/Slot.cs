/*
 * Sparse explicit values: Slot0 to Slot2 are 0 to 2, each later member equals the number in its
 * name, and Slot34 and Slot82 follow 33 and 81 by one.
 */
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Slot
{
    Slot0,

    Slot1,

    Slot2,

    Slot7 = 7,

    Slot33 = 33,

    Slot34,

    Slot39 = 39,

    Slot44 = 44,

    Slot49 = 49,

    Slot61 = 61,

    Slot81 = 81,

    Slot82,

    Slot86 = 86,

    Slot91 = 91
}
