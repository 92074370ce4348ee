/*
 * Holds one static, settable map from names to integer indexes, shared by every caller.
 */
using System.Collections.Generic;

class ElementIndexTable
{
    public static Dictionary<string, int> Indices
    {
        get;
        set;
    }
}
