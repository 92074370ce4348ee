/*
 * Reads culture settings from the calling thread, so the results follow that thread's current
 * culture.
 */
using System.Globalization;
using System.Threading;
using MellaRio.Core.Parser.Biff_Records;

internal partial class CultureHelper
{
    #region Constant
    internal static CultureInfo GetCurrentCulture()
    { 
        return Thread.CurrentThread.CurrentCulture;
    }
    internal static int GetOemCodePage()//OEM code page of the current culture
    {           
         // The code page comes from the culture's TextInfo.
         return   Thread.CurrentThread.CurrentCulture.TextInfo.OEMCodePage;
    }
    #endregion
}
