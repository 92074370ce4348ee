/*
 * Moves one boolean, IsSerialized, between this object and an XmlElementNode, reading or writing
 * it on the node reached through the static ElementName under the parent's namespace URI.
 */
namespace Spire.Presentation
{
    internal class ElementSerializer2
    {
        /// <summary>
        /// Starts true, the same value ReadElement passes as its last argument.
        /// </summary>
        internal bool IsSerialized = true;

        internal static string ElementName;

        internal void ReadElement(XmlElementNode element)
        {
            int key = 11;
            element = element.ᜀ(ElementName, element.NamespaceURI);
            this.IsSerialized = element.ᜂ(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", true);
        }

        internal void WriteElement(XmlElementNode element)
        {
            int key = 1;
            element = element.ᜇ(ElementName, element.NamespaceURI);
            element.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", this.IsSerialized);
        }

        static ElementSerializer2()
        {
            int key = 8;
            // Runs once before any use of the type, so ElementName is set before ReadElement or
            // WriteElement read it.
            ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        }
    }
}
