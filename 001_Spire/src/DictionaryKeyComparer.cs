/*
 * Orders DictionaryEntry values by their keys alone by passing the keys to a wrapped IComparer.
 * The private constructor allows only two shared instances, one culture-aware and one invariant,
 * built once by the static constructor.
 */
using System.Collections;
sealed class DictionaryKeyComparer :
        IComparer
{
    private readonly IComparer keyComparer;
    internal static readonly DictionaryKeyComparer CultureComparer;
    internal static readonly DictionaryKeyComparer InvariantComparer;
    private DictionaryKeyComparer(IComparer comparer)
    {
        this.keyComparer = comparer;
    }

    public int Compare(object x, object y)
    {
        // Both arguments must be boxed DictionaryEntry values; any other argument throws at these
        // casts.
        DictionaryEntry first = (DictionaryEntry)x;
        DictionaryEntry second = (DictionaryEntry)y;
        return this.keyComparer.Compare(first.Key, second.Key);
    }

    static DictionaryKeyComparer()
    {
        DictionaryKeyComparer.CultureComparer = new DictionaryKeyComparer(Comparer.Default);
        DictionaryKeyComparer.InvariantComparer = new DictionaryKeyComparer(Comparer.DefaultInvariant);
    }
}
