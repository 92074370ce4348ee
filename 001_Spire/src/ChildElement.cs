// ChildElement: one child of a reader-built element, kept with the name it was read under (a choice among several
// element kinds). Written from its callers: made by Create (or its other name ᜀ), read back by name and as the
// kind the caller expects. ElementHandler (or VoidAction, ChangeHandler) is what an element hands its reader to make
// the child for a name (aac, bqc in the ef/ee readers). ChildHolder, ChoiceContainer, aab and bqb are this class under other names
// (src/GlobalUsings.cs).
internal class ChildElement
{
    internal delegate ChildElement ElementHandler(string name);
    internal delegate ChildElement VoidAction(string name);
    internal delegate ChildElement ChangeHandler(string name);
    internal delegate ChildElement aac(string name);
    internal delegate ChildElement bqc(string name);

    private readonly string name;
    private readonly object element;

    private ChildElement(string name, object element)
    {
        this.name = name;
        this.element = element;
    }

    internal static ChildElement Create<T>(string name, T element) { return new ChildElement(name, element); }
    internal static ChildElement ᜀ<T>(string name, T element) { return new ChildElement(name, element); }
    internal static ChildElement CreateChild<T>(string name, T element) { return new ChildElement(name, element); }
    internal static ChildElement sof<T>(string name, T element) { return new ChildElement(name, element); }

    internal string GetName() { return name; }
    internal string ᜂ() { return name; }
    internal string GetId() { return name; }
    internal string Name() { return name; }
    internal string ElementName() { return name; }
    internal string som() { return name; }
    internal string sog() { return name; }
    internal object CreateChild() { return element; }
    internal object Value() { return element; }

    internal T ᜁ<T>() { return (T)element; }
    internal T GetValue<T>() { return (T)element; }
    internal T GetElement<T>() { return (T)element; }
    internal T GetItem<T>() { return (T)element; }
    internal T GetChild<T>() { return (T)element; }
    internal T soo<T>() { return (T)element; }
    internal T soi<T>() { return (T)element; }
    internal T Get<T>() { return (T)element; }
}
