/*
 * Keeps a single string from an element's val attribute. It writes that string back either as val
 * on a self-closing element through vmethod_35 or, for the binary form, as a value tagged
 * byte_436. This is the same work GapWidth does with a different tag.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Xml;

internal class StringValue : ChartElement
{
	internal string Value;

	internal StringValue() : base()
	{
	}

	internal override byte[] ToBinary()
	{
		this.vmethod_34(ElementIds.byte_436, this.Value);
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
