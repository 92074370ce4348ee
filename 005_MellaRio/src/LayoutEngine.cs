/*
 * Holds shared default width, height and margin as static integers.
 */
using LanvoDex;
using System.Web;
using System.Windows.Forms;

internal partial struct LayoutEngine
{
	public static int DefaultWidth;

	public static int DefaultHeight;

	public static int DefaultMargin;
}
