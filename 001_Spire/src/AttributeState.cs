/*
 * Holds the t and v attribute strings of an element: ReadFrom copies them in, and WriteTo sets
 * them on the node that __n7902699be42c8a8e46fbbb45 returns for "tm".
 */
using Spire.Presentation.Collections;

internal class AttributeState
{
    private string timeText;
    private string valueText;

    internal void ReadFrom(ElementNode element)
    {
        string uri = AnimationEffectCollection.b("ঊ팓뎪짛", 8);
        this.timeText = element.GetAttribute(uri, "t");
        this.valueText = element.GetAttribute(uri, "v");
    }

    internal void WriteTo(ElementNode element)
    {
        string uri = AnimationEffectCollection.b("ঽ팼뎎짟", 19);
        // The attributes go on the returned tm node, not on element itself.
        ElementNode writer = element.__n7902699be42c8a8e46fbbb45(uri, "tm");
        writer.SetAttribute(uri, "t", this.timeText);
        writer.SetAttribute(uri, "v", this.valueText);
    }
}
