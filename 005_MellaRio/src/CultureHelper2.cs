/*
 * Reads culture settings from the calling thread's current culture, so results can differ per
 * thread.
 */
using System.Globalization;
using System.Threading;

internal class CultureHelper2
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
