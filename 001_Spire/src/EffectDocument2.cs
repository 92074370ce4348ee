/*
 * An XmlDocument whose CreateElement first asks a static registry for the subclass registered
 * under a tag name. Elements created through it therefore come back as those types.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class EffectDocument2 : XmlDocument
{

    internal static ElementConstructorRegistry TypeRegistry;
    internal static readonly string Key;
	static EffectDocument2()
	{
        // Runs once per process; the effect root tag and the relationship tag are registered as
        // defaults.
        Key = AnimationEffectCollection.b("", 5);
        TypeRegistry = new ElementConstructorRegistry(Key);
        TypeRegistry.RegisterDefault(EffectElement3.ElementTag, typeof(EffectElement3));
        TypeRegistry.RegisterDefault(RelationshipElement.RelationshipName, typeof(RelationshipElement));
	}

    internal string Label;

    internal EffectDocument2()
    {
    }

    public override XmlElement CreateElement(string prefix, string localName, string namespaceURI)
    {
        // The registry returns null for unregistered names, and those fall back to a plain
        // XmlElement.
        XmlElement element1 = TypeRegistry.CreateElement(prefix, localName, namespaceURI, this);
        if (element1 != null)
        {
            return element1;
        }
        return base.CreateElement(prefix, localName, namespaceURI);
    }

    public EffectElement3 RootElement
    {
        get
        {
            // Takes the first match in document order, or null when there is none.
            XmlNodeList list = this.GetElementsByTagName(EffectElement3.ElementTag);
            if (list.Count > 0)
            {
                return (EffectElement3)list[0];
            }
            return null;
        }
    }
}
