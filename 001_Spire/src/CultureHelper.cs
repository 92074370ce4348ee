/*
 * Reads culture settings from the calling thread, so results follow that thread's current culture.
 */
#pragma warning disable 1591
using System.Globalization ;
using System.Threading ;


internal class CultureHelper
{
internal static CultureInfo GetCurrentCulture ( )

{
return Thread . CurrentThread . CurrentCulture ;

}

internal static int GetOemCodePage ( )

{
// The OEM code page comes from that culture's TextInfo.
return Thread . CurrentThread . CurrentCulture . TextInfo . OEMCodePage ;

}
}
