// ExtensionList: the extension list (extLst) of an element, kept as it was read and written back unchanged.
// Written from its callers: abtv / ᜁ read it from the element that holds it, abtu / ᜀ write it back into that
// element, abtu() / ᜀ() forget it, IsEmpty tells whether there is anything to write.
using System.Xml;

namespace Spire.Presentation.Drawing
{
    internal class ExtensionList
    {
        private XmlElement element;

        internal bool IsEmpty
        {
            get { return element == null || !element.HasChildNodes; }
        }

        internal void abtv(ElementNode node)
        {
            element = null;
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child is XmlElement && child.LocalName == BlipFillData.ᜁ)
                {
                    element = (XmlElement)child.CloneNode(true);
                    return;
                }
            }
        }

        internal void abtu(ElementNode node)
        {
            if (!IsEmpty)
            {
                node.AppendChild(node.OwnerDocument.ImportNode(element, true));
            }
        }

        internal void abtu()
        {
            element = null;
        }

        internal void ᜁ(ElementNode node)
        {
            abtv(node);
        }

        internal void ᜀ(ElementNode node)
        {
            abtu(node);
        }

        internal void ᜀ()
        {
            abtu();
        }
    }
}
