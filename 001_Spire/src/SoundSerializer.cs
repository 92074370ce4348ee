// SoundSerializer: the sound child that HyperlinkSerializer reads and writes. Written from its built callers, which create it, read it and write it under the name they give; none of
// them reads its values, so it is kept as it was read (RetainedElement).
using System.Xml;

internal class SoundSerializer : RetainedElement
{
    public SoundSerializer()
    {
    }

    public SoundSerializer(XmlReader reader)
        : base(reader)
    {
    }
}
