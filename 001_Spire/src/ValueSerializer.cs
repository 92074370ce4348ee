/// <summary>
/// Reads and writes one enumerated value as an attribute of a named child element.
/// ValueAttributeName maps attribute strings to indexes. ReadValue converts the index to
/// ItemValue2, with 0 as the fallback. WriteValue writes the enum's integer back through the same
/// list.
/// </summary>
internal class ValueSerializer
{
    internal ItemValue2 Value;
    internal static string ValueElementName;
    internal static readonly NamedIndexList ValueAttributeName;

    internal void ReadValue(ElementNode element)
    {
        element = element.FindChild(ValueElementName, element.NamespaceURI);
        // The stored index is cast to ItemValue2, so index 0, also used when the attribute is
        // missing, becomes that enum's zero value.
        Value = (ItemValue2)element.GetIndexAttribute(ValueAttributeName, Spire.Presentation.Collections.AnimationEffectCollection.b("", 15), "", 0);
    }

    internal void WriteValue(ElementNode element)
    {
        element = element.AddChild(ValueElementName, element.NamespaceURI);
        // WriteValue always adds the child element and casts Value to int for the index lookup.
        element.SetIndexAttribute(ValueAttributeName, Spire.Presentation.Collections.AnimationEffectCollection.b("", 4), "", (int)Value);
    }

    static ValueSerializer()
    {
        ValueElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
        // Two strings form the list, so only indexes 0 and 1 have names.
        string[] names = new string[2];
        names[0] = Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
        names[1] = Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
        ValueAttributeName = new NamedIndexList(names);
    }
}
