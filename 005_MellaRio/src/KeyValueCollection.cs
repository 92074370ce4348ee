using System.Collections;

/// <summary>
/// Collection of labelled text values.
/// </summary>
internal class KeyValueCollection : CollectionBase
{
    #region Constructors

    internal KeyValueCollection()
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Sets the text of the entry with the specified label, adding the entry when it is missing.
    /// </summary>
    /// <param name="label">The label.</param>
    /// <param name="text">The text.</param>
    /// <returns>The index of the entry.</returns>
    public int AddOrUpdate(string label, string text)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i].Label == label)
            {
                this[i].Text = text;
                return i;
            }
        }

        NamedValue value = new NamedValue();
        value.Label = label;
        value.Text = text;
        InnerList.Add(value);
        return InnerList.Count - 1;
    }

    #endregion

    #region Properties

    public NamedValue this[int index]
    {
        get
        {
            return (NamedValue)InnerList[index];
        }
    }

    public NamedValue this[string label]
    {
        get
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Label == label)
                    return this[i];
            }
            return null;
        }
    }

    #endregion
}
