/*
 * Maps an attribute of a named child element to the two-valued spr6288 flag and writes it back.
 */
using Spire.Presentation.Collections;

internal class ToggleAttributeSerializer
{
    internal spr6288 Flag = spr6288.vmm;
    internal static string AttributeName = "";
    internal void ReadAttribute(ElementNode element)
    {
        string str = null;
        element = element.bbg(AttributeName, element.NamespaceURI);
        str = element.__nd4735e3a265e16eee03f5971("", "", "");
        {
            // Only a string equal to the compared value gives vml; any other value, including
            // null, gives vmm, which is also the default.
            Flag = (str == "") ? (spr6288.vml) : (spr6288.vmm);
        }
    }

    internal void WriteAttribute(ElementNode element)
    {
        element = element.__n7902699be42c8a8e46fbbb45(AttributeName, element.NamespaceURI);
        // Writes one attribute whose value depends only on whether Flag is vml.
        element.SetAttribute("", (Flag == spr6288.vml) ? "" : "");
    }
}
