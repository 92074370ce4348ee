/*
 * Reads and writes one integer id, stored as an attribute on a single named child element. The
 * element name is resolved once in the static constructor and shared by every instance.
 */
using System;
using System.Runtime;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

internal class BarSerializer
{
    internal System.Int32 AxisId;
    internal static System.String AxisElementName;

    // The element name under the name ChartPartSerializer reads it by.
    internal static string BarElementName { get { return AxisElementName; } }

    /// <summary>
    /// Moves into the named child element and reads the id from one of its attributes; the last
    /// argument is the default used when the attribute is absent.
    /// </summary>
    internal void ReadAxis(ElementNode node)
    {
        node = node.GetChildElement(AxisElementName, node.NamespaceURI);
        AxisId = node.ReadIntAttribute(Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 10), "", 2);
    }

    internal void WriteAxis(ElementNode node)
    {
        // Zero counts as unset, so nothing is written and an id of 0 leaves no element behind.
        if (AxisId == 0)
        {
            return;
        }
        node = node.AppendChildElement(AxisElementName, node.NamespaceURI);
        node.WriteIntAttribute(Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 8), "", AxisId);
    }

    public BarSerializer() : 
            base()
    {
    }
    static BarSerializer()
    {
        // Runs once, before the type is first used; both ReadAxis and WriteAxis depend on this
        // name.
        BarSerializer.AxisElementName = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("Spire.Presentation.Charts.Common.Slides.CAT_SCHEMA", 1);
    }
}
