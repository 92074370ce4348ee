/*
 * Reads the calling thread's current culture, either as a whole or as the OEM code page from its
 * text info.
 */
using System.Threading;
using System.Reflection.Emit;

internal class CultureInfoHelper
{
	internal static System.Globalization.CultureInfo GetCurrentCulture()
	{
		return Thread.CurrentThread.CurrentCulture;
	}

	internal static int GetOemCodePage()
	{
		return Thread.CurrentThread.CurrentCulture.TextInfo.OEMCodePage;
	}
}
