/*
 * Keeps the raw, unparsed text of an element's val attribute. It writes that text back either as
 * val on a self-closing element or as a string tagged byte_408 for the binary form.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Xml;

internal class GapWidth : ChartElement
{
    internal string Value;

    internal GapWidth() : base()
    {
    }

    internal override byte[] ToBinary()
    {
        this.vmethod_34(ElementIds.byte_408, this.Value);
        return base.class61_0.method_92();
    }

    internal override void ReadXml(XmlNode node)
    {
        base.vmethod_7(node);
        XmlAttributeCollection attributes = node.Attributes;
        foreach (XmlAttribute attribute in attributes)
        {
            string value = attribute.Value;
            string localName = attribute.LocalName;
            // Other attributes are ignored. If val is absent, Value keeps whatever it already
            // held.
            if (localName == "val")
            {
                this.Value = value;
            }
        }
    }

    internal override string ToXmlString(string elementName)
    {
        base.stringBuilder_0.Append("<");
        base.stringBuilder_0.Append(elementName);
        this.vmethod_35("val", this.Value);
        base.stringBuilder_0.Append("/>");
        return base.stringBuilder_0.ToString();
    }
}
