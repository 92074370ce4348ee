/*
 * Holds one numeric point: its text value, an optional index and an optional format code.
 * LoadFromXml reads idx and formatCode from attributes and the value from a v child. ToXmlString
 * writes the attributes on the opening tag and the value as an escaped c:v child. ToBinary writes
 * the text, the index and the format code, each under its own tag.
 */
using System.Runtime.CompilerServices;
using System.Xml;

internal class NumericPoint2 : ChartElement
{
	internal string Text;

	internal long? Index;

	internal string FormatCode;

	internal NumericPoint2()
	{
	}

	/// <summary>
	/// Text and format code go through vmethod_34 as strings, and the index through vmethod_27 as a
	/// nullable long.
	/// </summary>
	internal override byte[] ToBinary()
	{
		vmethod_34(ElementIds.byte_336, Text);
		vmethod_27(ElementIds.byte_337, Index);
		vmethod_34(ElementIds.byte_338, FormatCode);
		return class61_0.method_92();
	}

	internal override void LoadFromXml(XmlNode node)
	{
		string innerText;
		base.LoadFromXml(node);
		XmlAttributeCollection attributes = node.Attributes;
		if (attributes != null)
		{
			XmlAttributeCollection xmlAttributeCollections = attributes;
			for (int i = 0; i < xmlAttributeCollections.Count; i++)
			{
				XmlAttribute item = xmlAttributeCollections[i];
				string value = item.Value;
				string localName = item.LocalName;
				if (localName != null)
				{
					// An empty idx is skipped, which leaves Index null. A non-numeric idx makes
					// long.Parse throw.
					if (localName == "idx")
					{
						if (!string.IsNullOrEmpty(value))
						{
							method_6(true);
							Index = new long?(long.Parse(value));
						}
					}
					else if (localName == "formatCode" && !string.IsNullOrEmpty(value))
					{
						FormatCode = value;
					}
				}
			}
		}
		XmlNodeList childNodes = node.ChildNodes;
		if (childNodes != null)
		{
			XmlNodeList xmlNodeLists = childNodes;
			for (int j = 0; j < xmlNodeLists.Count; j++)
			{
				XmlNode xmlNodes = xmlNodeLists[j];
				// Every v child overwrites Text, so the last one wins. With no v child, Text stays
				// null.
				if (xmlNodes.LocalName == "v")
				{
					innerText = xmlNodes.InnerText;
					Text = innerText;
				}
			}
		}
	}

	internal override string ToXmlString(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		// Both attributes are written before the tag is closed with ">", then the optional v child
		// follows.
		vmethod_30("idx", Index);
		vmethod_35("formatCode", FormatCode);
		stringBuilder_0.Append(">");
		if (Text != null)
		{
			// A value such as "1.5" gets a plain <c:v>. Text with a space or newline, e.g. "1
			// 000", gets xml:space="preserve".
			if (-1 == Text.IndexOf(' ') && -1 == Text.IndexOf('\n'))
			{
				stringBuilder_0.Append("<c:v>");
			}
			else
			{
				stringBuilder_0.Append("<c:v xml:space=\"preserve\">");
			}
			stringBuilder_0.Append(Text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"));
			stringBuilder_0.Append("</c:v>");
		}
		stringBuilder_0.Append("</");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		return stringBuilder_0.ToString();
	}
}
