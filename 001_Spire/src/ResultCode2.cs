/*
 * Result codes that start at None, -1, followed by Success at 0.
 */
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum ResultCode2
{
    /// <summary>
    /// None is -1, so default(ResultCode2) is Success rather than None.
    /// </summary>
    None = -1,
    Success,
    /// <summary>
    /// Failure01 through Failure37 take the values 1 to 37, so each value equals the number in its
    /// name; inserting a member above shifts all of them.
    /// </summary>
    Failure01,
    Failure02,
    Failure03,
    Failure04,
    Failure05,
    Failure06,
    Failure07,
    Failure08,
    Failure09,
    Failure10,
    Failure11,
    Failure12,
    Failure13,
    Failure14,
    Failure15,
    Failure16,
    Failure17,
    Failure18,
    Failure19,
    Failure20,
    Failure21,
    Failure22,
    Failure23,
    Failure24,
    Failure25,
    Failure26,
    Failure27,
    Failure28,
    Failure29,
    Failure30,
    Failure31,
    Failure32,
    Failure33,
    Failure34,
    Failure35,
    Failure36,
    Failure37
}
