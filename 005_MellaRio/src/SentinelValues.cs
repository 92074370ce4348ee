/*
 * Holds four unsigned constants at the top of the 32-bit range, whose bit patterns read as -4
 * through -1 when cast to int.
 */
using System.Drawing.Printing;
using System.Windows.Forms;
using Spire.License;
using System.Drawing.Imaging;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.PivotTable;
using System.Security.Cryptography;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal class SentinelValues
{
	/// <summary>
	/// 4294967292 is uint.MaxValue minus 3, so it casts to -4; each following constant is one
	/// higher, ending at uint.MaxValue.
	/// </summary>
	internal const uint NegativeFourSentinel = 4294967292u;

	internal const uint NegativeThreeSentinel = 4294967293u;

	internal const uint NegativeTwoSentinel = 4294967294u;

	internal const uint NegativeOneSentinel = 4294967295u;
}
