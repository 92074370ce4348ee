// ChildElement4: the common-behaviour child of the reader-based animation elements (FrameElement, ShapeTransform). Written from its built callers, which create it, read it and write it under the name they give; none of
// them reads its values, so it is kept as it was read (RetainedElement).
using System.Xml;

internal class ChildElement4 : RetainedElement
{
    public ChildElement4()
    {
    }

    public ChildElement4(XmlReader reader)
        : base(reader)
    {
    }
}
