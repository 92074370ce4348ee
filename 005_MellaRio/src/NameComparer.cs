/*
 * Orders package parts by the string from gss(), ignoring case unless built with caseSensitive
 * true.
 */
using System.Collections.Generic;
using System.Runtime;

internal partial class NameComparer : System.Collections.Generic.IComparer<PackagePart>
{
    // Publics.
    int System.Collections.Generic.IComparer<PackagePart>.Compare(PackagePart cellRecord1, PackagePart cellRecord2) 
    {
        return string.Compare(cellRecord1.gss(), cellRecord2.gss(), !this.caseSensitive);
    }

    // Privates.
    private bool caseSensitive;

    /// <summary>
    /// The flag is fixed for the comparer's lifetime.
    /// </summary>
    internal NameComparer(bool caseSensitive)
    {
        this.caseSensitive = caseSensitive;
    }
}
