/// <summary>
/// Walks a collection through one enumerator and reads the given reflected properties from its
/// current item, by position in the PropertyInfo array or by name. The constructor builds a name
/// lookup, so duplicate property names make Hashtable.Add throw. The indexers read
/// enumerator.Current, so MoveNext must return true before any read; Reset replaces the enumerator
/// rather than resetting it, and Count reports the source's size, not the position.
/// </summary>
internal class PropertyBag : ReflectionBagBase
{
    internal string[] PropertyNameArray;
    internal System.Collections.ICollection Source;
    private System.Collections.Hashtable propertyMap;
    private System.Collections.IEnumerator enumerator;
    private System.Reflection.PropertyInfo[] properties;

    internal PropertyBag(System.Collections.ICollection source, 
        System.Reflection.PropertyInfo[] properties)
    {
        int index;

        Source = source;
        this.properties = properties;
        PropertyNameArray = new string[this.properties.Length];
        propertyMap = new System.Collections.Hashtable(this.properties.Length);
        for(index = 0; index < properties.Length; index++)
        {
            PropertyNameArray[index] = properties[index].Name;
            propertyMap.Add(properties[index].Name, properties[index]);
        }
        enumerator = Source.GetEnumerator();
    }

    public string[] PropertyNames
    {
        get
        {
            return PropertyNameArray;
        }
    }

    public int Count
    {
        get
        {
            return Source.Count;
        }
    }

    public void Reset()
    {
        enumerator = Source.GetEnumerator();
    }

    public object this[int index]
    {
        get
        {
            return properties[index].GetValue(enumerator.Current, null);
        }
    }

    public object this[string name]
    {
        get
        {
            // An unknown name gives a null lookup and so a NullReferenceException.
            return ((System.Reflection.PropertyInfo)propertyMap[name]).GetValue(
                enumerator.Current, null);
        }
    }

    public bool MoveNext()
    {
        if (enumerator == null)
            return false;
        return enumerator.MoveNext();
    }
}
