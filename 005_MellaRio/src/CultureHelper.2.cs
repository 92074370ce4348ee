/*
 * Returns the calling thread's current culture and that culture's OEM code page, so results vary
 * per thread.
 */
using System.Globalization;
using System.Threading;

internal partial class CultureHelper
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
