/*
 * Reads and writes one wrapper child element. ReadComponents finds the wrapper, fills the axis and
 * plot serializers only when their children are present and keeps two child lookups as raw nodes
 * in Element and Node. WriteComponents adds a fresh wrapper and writes Plot, then Bar, then the
 * raw Node and Element, skipping whichever is null.
 */
using System.Xml;

internal class ComponentSerializer
{
    internal ElementNode Element;
    internal BarSerializer Bar;
    internal ExtensionElement Node;
    internal MarkerProperties Plot;
    internal static string ElementName;

    internal void ReadComponents(ElementNode element)
    {
        // element is rebound to the wrapper, so the lookups below search only inside it.
        element = element.FindChild(ElementName, element.NamespaceURI);
        Element = element.FindChild(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), element.NamespaceURI);
        if (element.FindChild(BarSerializer.AxisElementName, element.NamespaceURI) != null)
        {
            Bar = new BarSerializer();
            Bar.ReadAxis(element);
        }
        if (element.FindChild(MarkerProperties.PlotElementName, element.NamespaceURI) != null)
        {
            Plot = new MarkerProperties();
            Plot.ReadProperties(element);
        }
        Node = (ExtensionElement)(object)element.FindChild(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), element.NamespaceURI);
    }

    internal void WriteComponents(ElementNode element)
    {
        // The wrapper is always added, even when every field is null.
        element = element.AddChild(ElementName, element.NamespaceURI);
        if (Plot != null)
        {
            Plot.WriteProperties(element);
        }
        if (Bar != null)
        {
            Bar.WriteAxis(element);
        }
        if (Node != null)
        {
            // Raw nodes are appended after the serialized parts, so they end up as the wrapper's
            // last children.
            element.AppendChild((XmlNode)Node);
        }
        if (Element != null)
        {
            element.AppendChild(Element);
        }
    }

    static ComponentSerializer()
    {
        ElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 7);
    }
}
