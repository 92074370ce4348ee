/*
 * Orders FillStyle4 objects by ascending Opacity(), returning -1, 0 or 1; any other argument type
 * makes the casts throw InvalidCastException.
 */
using System.Collections;

internal class ZOrderComparer : IComparer
{
    public int Compare( object x, object y )
    {
        FillStyle4 first = (FillStyle4)x;
        FillStyle4 second = (FillStyle4)y;

        int result;
        if(first.Opacity() < second.Opacity())
        {
            result = -1;
        }
        else if(first.Opacity() > second.Opacity())
        {
            result = 1;
        }
        else
        {
            result = 0;
        }

        return result;
    }
}
