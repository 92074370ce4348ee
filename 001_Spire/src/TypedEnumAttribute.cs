/*
 * Keeps a ChartAxisSetting that starts at the enum value 2. Both methods reach the node named by
 * the static AttributeName. They then pass the six-entry valueOptions set with an attribute name
 * and the value as an int. The number 2 is repeated in the field initializer, the read call and
 * the write call, and these must stay equal.
 */
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

class TypedEnumAttribute
{
    internal static string AttributeName;
    internal static readonly AttributeNameSet valueOptions;

    internal void ReadAttribute(XmlElementNode node)
    {
        node = node.dck(AttributeName, node.NamespaceURI);
        // The returned int is cast to ChartAxisSetting with no range check, and 2 is passed as the
        // last argument.
        AttributeValue = (ChartAxisSetting)node.dck(valueOptions, Spire.Presentation.Collections.TextLineFormatCollection.b("", 10), "", 2);
    }

    internal void WriteAttribute(XmlElementNode node)
    {
        int key = 4;
        node = node.dcl(AttributeName, node.NamespaceURI);
        // Writing calls a dck overload that takes both the current value and 2.
        node.dck(valueOptions, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", (int)AttributeValue, 2);
    }

    /// <summary>
    /// The cast from 2 gives a starting value without naming an enum member.
    /// </summary>
    internal ChartAxisSetting AttributeValue = (ChartAxisSetting)2;

    static TypedEnumAttribute()
    {
        string[] names;
        int key = 8;
        AttributeName = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names = new string[6];
        names[0] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[1] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[2] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[3] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[4] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[5] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        // The six names are fixed once this constructor finishes, because valueOptions is
        // readonly.
        valueOptions = new AttributeNameSet(names);
    }
}
