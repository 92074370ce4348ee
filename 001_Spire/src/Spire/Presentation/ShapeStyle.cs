// ShapeStyle: a shape's style element (its line, fill, effect and font references). The shapes' property elements
// read it from the XML node they load (under the names bnx, Load, abwx, ᜁ) and write it into the node they save
// (bny, Save, abww, ᜀ). The references' colour elements are read by the document ColorFormat, whose load step is
// absent, so the style is kept as it was read (attributes and children) and written back so. Written from its
// callers.
using System.Xml;

namespace Spire.Presentation
{
    public class ShapeStyle
    {
        private readonly IActiveSlide slide;

        private XmlElement element;

        internal ShapeStyle()
            : this(null)
        {
        }

        internal ShapeStyle(IActiveSlide slide)
        {
            this.slide = slide;
        }

        internal void Load(ElementNode node)
        {
            element = (XmlElement)new XmlDocument().ImportNode(node, true);
        }

        internal void Save(ElementNode node)
        {
            if (element == null)
            {
                return;
            }
            XmlDocument document = node.OwnerDocument;
            foreach (XmlAttribute attribute in element.Attributes)
            {
                node.SetAttributeNode((XmlAttribute)document.ImportNode(attribute, true));
            }
            foreach (XmlNode child in element.ChildNodes)
            {
                node.AppendChild(document.ImportNode(child, true));
            }
        }

        internal void bnx(ElementNode node) { Load(node); }
        internal void abwx(ElementNode node) { Load(node); }
        internal void ᜁ(ElementNode node) { Load(node); }
        internal void bny(ElementNode node) { Save(node); }
        internal void abww(ElementNode node) { Save(node); }
        internal void ᜀ(ElementNode node) { Save(node); }
    }
}
