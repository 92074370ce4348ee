/*
 * Holds a record linked to a NamedRangeList, with key, name, comment, title and text plus an item
 * list. FindKeyIndex locates the record's Key in the list's hce collection.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class TableRecord2
{
    /// <summary>
    /// -1 until assigned elsewhere.
    /// </summary>
    internal int Index = -1;

    internal NamedRangeList Table;

    internal string Key;

    internal string Name;

    internal ArrayList Items;

    internal string Comment;

    private string title;

    private object text;

    internal TableRecord2(NamedRangeList table)
    {
        int width = 16;
        Table = table;
        Items = new ArrayList();
        Key = RecordTableEnumerator.b("", width);
    }

    /// <summary>
    /// Linear search by string equality; returns the first match, or -1 when the key is absent.
    /// </summary>
    internal int FindKeyIndex()
    {
        ArrayList names = Table.hce;
        for (int i = 0; i < names.Count; i++)
        {
            if (Key == (string)names[i])
            {
                return i;
            }
        }

        return -1;
    }

    public string Title
    {
        get
        {
            return title;
        }
        set
        {
            title = value;
        }
    }

    public string Text
    {
        get
        {
            if (text != null)
            {
                return text.ToString();
            }

            // A null text reads as an empty string, never null.
            return "";
        }
        set
        {
            text = value;
        }
    }
}
