/*
 * Reads and writes two optional children of a shape element, an EffectSerializer and a
 * BlipFillData node, both under the node reached through the static ElementName in the parent's
 * namespace URI. ReadXml fills the two fields, and WriteXml emits whichever of them is non-null,
 * the fill first.
 */
namespace Spire.Presentation
{
    internal class ShapeXmlSerializer
    {
        internal static string ElementName;

        internal EffectSerializer shapeFill;

        internal BlipFillData shapeGraphicData;

        internal void ReadXml(XmlElementNode element)
        {
            int key = 16;
            element = element.ᜀ(ElementName, element.NamespaceURI);
            // When this lookup is null, shapeFill is left as it was rather than being set to null.
            if (element.ᜀ(EffectSerializer.acxb, element.NamespaceURI) != null)
            {
                this.shapeFill = new EffectSerializer();
                this.shapeFill.ᜁ(element);
            }
            // A null result casts to null, while a non-null result of another type makes the cast
            // throw InvalidCastException.
            this.shapeGraphicData = (BlipFillData)element.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), element.NamespaceURI);
        }

        internal void WriteXml(XmlElementNode element)
        {
            element = element.ᜇ(ElementName, element.NamespaceURI);
            // Null fields are skipped, so an object read from an element lacking both children
            // writes neither of them.
            if (this.shapeFill != null)
            {
                this.shapeFill.ᜀ(element);
            }
            if (this.shapeGraphicData != null)
            {
                element.AppendChild(this.shapeGraphicData);
            }
        }

        static ShapeXmlSerializer()
        {
            int key = 4;
            ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        }
    }
}
