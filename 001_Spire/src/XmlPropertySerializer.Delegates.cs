// The factory and setter delegates that XmlPropertySerializer's owner (TextLineFormatSerializer) makes for it: written
// from that owner (its create and assign methods).
internal partial class XmlPropertySerializer
{
    public delegate XmlPropertySerializer Factory();

    public delegate void Setter(XmlPropertySerializer value);
}
