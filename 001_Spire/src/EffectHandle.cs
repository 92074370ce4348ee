// EffectHandle: the effect child that ParagraphSpacing reads and writes. Written from its built callers, which create it, read it and write it under the name they give; none of
// them reads its values, so it is kept as it was read (RetainedElement).
using System.Xml;

internal class EffectHandle : RetainedElement
{
    public EffectHandle()
    {
    }

    public EffectHandle(XmlReader reader)
        : base(reader)
    {
    }
}
