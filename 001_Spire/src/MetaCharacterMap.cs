/// <summary>
/// Maps character codes to a MetaCharacterType, keeping them sorted by code so enumeration runs in
/// ascending code order.
/// </summary>
internal class MetaCharacterMap
{
    internal System.Collections.SortedList entries;

    internal MetaCharacterMap()
    {
        entries = new System.Collections.SortedList();
    }

    public int Count
    {
        get
        {
            return entries.Count;
        }
    }

    /// <summary>
    /// The argument is used as a character-code key, not as a position in the list.
    /// </summary>
    public Spire.Presentation.MetaCharacterType this[int index]
    {
        get
        {
            return (Spire.Presentation.MetaCharacterType)entries[index];
        }
    }

    public System.Collections.IDictionaryEnumerator GetEntryEnumerator()
    {
        return entries.GetEnumerator();
    }

    /// <summary>
    /// A null list is ignored. A code already in the map makes SortedList.Add throw, and so does a
    /// repeat within the list. Entries added before that point stay in the map.
    /// </summary>
    internal void AddCharacters(System.Collections.ArrayList characters, Spire.Presentation.MetaCharacterType type)
    {
        if (characters != null)
        {
            foreach (int character in characters)
            {
                entries.Add(character, type);
            }
        }
    }
}
