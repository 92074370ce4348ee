/*
 * Reads and writes one wrapper element whose name the static constructor resolves once into
 * ContainerName. ReadContainer steps into the wrapper and keeps its inner raw element and an
 * optional manual-layout part. WriteContainer rebuilds the wrapper and writes the layout before
 * the raw element.
 */
using Spire.Presentation.Collections;

partial class ContainerSerializer
{
    internal ElementNode Element;
    internal ManualLayoutElement Container;
    internal static string ContainerName;

    internal void ReadContainer(ElementNode node)
    {
        int nameIndex = 2;

        // Reassigning node means every later lookup in this method searches inside the wrapper,
        // not the parent that was passed in.
        node = node.GetChildElement(ContainerName, node.NamespaceURI);
        Element = node.GetChildElement(AnimationEffectCollection.DecryptString("", nameIndex), node.NamespaceURI);

        if (node.GetChildElement(ManualLayoutElement.ElementName, node.NamespaceURI) != null)
        {
            Container = new ManualLayoutElement();
            // The wrapper is passed in, not the layout child, so ReadXml finds its own element
            // inside it.
            Container.ReadXml(node);
        }
    }
    internal void WriteContainer(ElementNode node)
    {
        node = node.AppendChildElement(ContainerName, node.NamespaceURI);

        // The layout is written before the stored element, whatever order they were read in.
        if (Container != null)
                Container.WriteXml(node);

        if (Element != null)
                node.AppendChild(Element);


    }
    static ContainerSerializer()
    {
        int nameIndex = 8;
        ContainerName = AnimationEffectCollection.DecryptString("", nameIndex);
    }
}
