/*
 * Finds which pie arc contains a given angle and returns its index, or -1 if no arc does.
 */
using System.CodeDom;
using System.Resources;
using System.Security;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

internal partial struct PieChartRenderer
{
    private static int FindArcIndex(double[] startAngles, double[] sweepAngles, double angle)
    {
        for (int index = 0; index < startAngles.Length; index++)
		{
			// The start is excluded and the end included, so an angle on a shared boundary belongs
			// to the earlier arc.
			if (angle > startAngles[index] % 360d && angle <= startAngles[index] % 360d + sweepAngles[index])
			{
				return index;
			}
		}
		// The second pass catches arcs that run past 360: an arc starting at 350 with sweep 30
		// contains angle 10, tested here as 370.
		angle += 360d;
		for (int index = 0; index < startAngles.Length; index++)
		{
			if (angle > startAngles[index] % 360d && angle <= startAngles[index] % 360d + sweepAngles[index])
			{
				return index;
			}
		}
		return -1;
    }
}
