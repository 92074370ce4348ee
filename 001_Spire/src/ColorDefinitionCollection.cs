/*
 * Holds color schemes in an untyped list and looks them up by color kind or by name. Each lookup
 * walks the schemes in insertion order and returns the first match, or null when none matches.
 */
using System.Collections;
using Spire.Presentation.Diagrams;

internal partial class ColorDefinitionCollection : IEnumerable
{
    private ArrayList items;

    public int Count
    {
        get { return items.Count; }
    }

    public ColorScheme2 this[int index]
    {
        get { return (ColorScheme2)items[index]; }
    }

    /// <summary>
    /// Linear scan; if several schemes share a kind, only the earliest added one is ever returned.
    /// </summary>
    public ColorScheme2 FindByColorType(SmartArtColorType colorType)
    {
        foreach (ColorScheme2 scheme in this)
        {
            if (scheme.ColorKind == colorType)
            {
                return scheme;
            }
        }
        return null;
    }

    /// <summary>
    /// String == is case-sensitive, and a null name matches a scheme whose Name is null.
    /// </summary>
    public ColorScheme2 FindByName(string name)
    {
        foreach (ColorScheme2 scheme in this)
        {
            if (scheme.Name == name)
            {
                return scheme;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the index the scheme was stored at; duplicates are not rejected.
    /// </summary>
    internal int Add(ColorScheme2 scheme)
    {
        return items.Add(scheme);
    }

    public IEnumerator GetEnumerator()
    {
        return items.GetEnumerator();
    }
}
