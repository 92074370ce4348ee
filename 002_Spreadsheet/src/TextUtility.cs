/*
 * Returns true for a null string or one of zero length.
 */
using Spire.Spreadsheet.Forms;
using System.Windows.Forms;

internal class TextUtility
{
    public static bool IsNullOrEmpty( string value )
    {
        if( value == null )
        {
            return true;
        }
        return  value.Length == 0;
    }
}
