// TimingInfo: a timing value of an animation element, kept as the attribute text it is read from. Written from
// its one caller (AnimationXmlState), which reads it and hands it on.
internal class TimingInfo
{
    internal readonly string Value;

    internal TimingInfo(PresentationXmlElement2 element, string localName, string namespaceURI)
    {
        Value = element.GetAttribute(localName, namespaceURI);
    }
}
