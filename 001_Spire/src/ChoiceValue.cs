// aab: the choice the ef readers keep for a child that may be one of several element kinds (sprᷝ's object,
// TextLineFormatCollection's three choices, ...): the name of the element that was read and the object read for it.
// ᜀ makes one, ᜂ gives the name back (the owner writes the object under it), ᜁ<T> the object as the kind the name
// says; aac is the factory delegate the owners hand out (it makes the choice for an element name). Written from its
// callers.
internal sealed class aab
{
    private readonly string name;
    private readonly object value;

    private aab(string name, object value)
    {
        this.name = name;
        this.value = value;
    }

    public delegate aab aac(string name);

    public static aab ᜀ<T>(string name, T value)
    {
        return new aab(name, value);
    }

    public string ᜂ()
    {
        return name;
    }

    public T ᜁ<T>()
    {
        return (T)value;
    }
}
