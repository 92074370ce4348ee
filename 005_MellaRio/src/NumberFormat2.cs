/*
 * Holds a number format code and an optional sourceLinked flag read from attributes. They are
 * written back as a self-closing element, or as ids in vmethod_8.
 */
using System;
using System.Xml;
internal class NumberFormat2 : ChartElement
{
	internal string FormatCode;

	internal bool? SourceLinked;

	internal override byte[] vmethod_8()
	{
		vmethod_34(ElementIds.byte_135, FormatCode);
		vmethod_11(ElementIds.byte_136, SourceLinked);
		return class61_0.method_92();
	}

	internal NumberFormat2()
	{
	}

	internal override void vmethod_7(XmlNode node)
	{
		string value;
		string localName;
		base.vmethod_7(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			XmlAttribute xmlAttribute = attribute;
			value = xmlAttribute.Value;
			localName = xmlAttribute.LocalName;
			if (!(localName == "formatCode"))
			{
				// Empty attributes are ignored and keep the earlier field values. sourceLinked is
				// lowercased before vmethod_0 converts it, so True and true read alike.
				if (localName == "sourceLinked" && !string.IsNullOrEmpty(value))
				{
					SourceLinked = vmethod_0(value.ToLower());
				}
			}
			else if (!string.IsNullOrEmpty(value))
			{
				FormatCode = value;
			}
		}
	}

	internal override string vmethod_6(string elementName)
	{
		stringBuilder_0.Append("<").Append(elementName);
		vmethod_35("formatCode", FormatCode);
		vmethod_13("sourceLinked", SourceLinked);
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}
}
