/*
 * Both methods read from the calling thread's current culture, so results follow whatever culture
 * that thread has set.
 */
using System.Globalization;
using System.Threading;

namespace Spire.Presentation
{
	internal class CultureHelper
	{
		internal static CultureInfo GetCurrentCulture()
		{
			return Thread.CurrentThread.CurrentCulture;
		}

		internal static int GetOemCodePage()
		{
			return Thread.CurrentThread.CurrentCulture.TextInfo.OEMCodePage;
		}
	}
}
