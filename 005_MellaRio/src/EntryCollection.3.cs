using System;
using System.Collections;

/// <summary>
/// A collection of named items. Item access through indexers, add using Add.
/// </summary>
internal abstract class EntryCollection : IEnumerable
{
    private ArrayList items = new ArrayList();
    /// <summary>
    /// Initializes a new instance of the <see cref="EntryCollection"/> class.
    /// </summary>
    protected EntryCollection()
    {
    }

    /// <summary>
    /// Gets the count.
    /// </summary>
    /// <value>The count.</value>
    public int Count
    {
        get
        {
            return items.Count;
        }
    }

    /// <summary>
    /// Gets a record by its name (case insensive).
    /// </summary>
    /// <value></value>
    public virtual NamedItem this[string name]
    {
        get
        {
            if (!DataUtilities.HasContent(name))
            {
                throw new RecordException(ErrorCode.InvalidName, "无效的报表名称:{0}");
            }
            DataUtilities.ThrowIfEmpty(name, "无效的报表名称:{0}");

            for (int i = 0; i < this.items.Count; i++)
            {
                NamedItem item = (NamedItem)this.items[i];
                if (item.Name.ToLower() == name.ToLower())
                {
                    return item;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Gets a record by its index.
    /// </summary>
    public NamedItem GetAt(int index)
    {
        return (NamedItem)items[index];
    }

    internal NamedItem Add(ItemKind2 type, int flags, string _name, object initialValue, bool forceNonVolatile)
    {
        NamedItem newInfo = (new NamedItem(this, type, flags, _name, initialValue, forceNonVolatile));
        items.Add(newInfo);
        return newInfo;
    }

    internal NamedItem Add(NamedItem newInfo)
    {
        items.Add(newInfo);
        return newInfo;
    }

    /// <summary>
    /// Return true if a  record with this name exists
    /// </summary>
    public bool Contains(string name)
    {
        int index = IndexOfName(name);
        return (index != -1);
    }
    /// <summary>
    /// The zero based index of this record name. If the record is not found it returns -1.
    /// </summary>
    public int IndexOfName(string name)
    {
        int i = 0;
        while (true)
        {
            if (i == items.Count)
                return -1;
            if (((NamedItem)items[i]).Name.ToLower() == name.ToLower())
                return i;
            i++;
        }
    }

    /// <summary>
    /// Removes a record by its name.
    /// </summary>
    /// <param name="name"></param>
    public void RemoveByName(string name)
    {
        DataUtilities.ThrowIfEmpty(name, "");
        int index = IndexOfName(name);
        if (index != -1)
            RemoveEntry(index);
    }

    /// <summary>
    /// Removes a record by its index.
    /// </summary>
    /// <param name="index"></param>
    public void RemoveEntry(int index)
    {
        NamedItem recInfo = this.GetAt(index);
        items.RemoveAt(index);
        int n = 0;
        while (n < this.Count)
        {
            NamedItem item = this.GetAt(n);
            if (item.IsLinked && item.LinkedId == recInfo.Id)
            {
                items.RemoveAt(n);
                return;
            }
            n++;
        }
    }

    /// <summary>
    /// Clears the list of records.
    /// </summary>
    public void Clear()
    {
        items.Clear();
    }


    /// <summary>
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    /// <returns>
    /// A new object that is a copy of this instance.
    /// </returns>
    internal virtual EntryCollection Clone()
    {
        EntryCollection ret = (EntryCollection)this.MemberwiseClone();
        ret.items = new ArrayList();
        for (int n = 0; n < this.items.Count; n++)
        {
            NamedItem recInfo = (NamedItem)items[n];
            ret.items.Add(recInfo.Clone());
        }
        return ret;
    }

    #region IEnumerable Members

    /// <summary>
    /// Returns an enumerator that can iterate through a collection.
    /// </summary>
    /// <returns>
    /// An <see cref="T:System.Collections.IEnumerator"></see> that can be used to iterate through the collection.
    /// </returns>
    /// <filterpriority>2</filterpriority>
    public IEnumerator GetEnumerator()
    {
        return items.GetEnumerator();
    }

    #endregion
}
