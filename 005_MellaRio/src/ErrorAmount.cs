/*
 * Holds a plus or minus error amount that is given either as a numeric literal or as a numeric
 * reference. LoadFromXml keeps whichever of the two children it finds. ToXmlString and ToBinary
 * emit only those two, the XML form skipping any that is null.
 */
using System.Runtime.CompilerServices;
using System.Xml;

internal class ErrorAmount : ChartElement
{
	internal NumericLiteral Literal;

	internal NumericReference Reference;

	internal ErrorAmount()
	{
	}

	/// <summary>
	/// The literal and the reference are passed to vmethod_36 with their own tags, in that order,
	/// even when null.
	/// </summary>
	internal override byte[] ToBinary()
	{
		vmethod_36(ElementIds.byte_330, Literal);
		vmethod_36(ElementIds.byte_331, Reference);
		return class61_0.method_92();
	}

	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		XmlNodeList childNodes = node.ChildNodes;
		if (childNodes != null)
		{
			XmlNodeList xmlNodeLists = childNodes;
			for (int i = 0; i < xmlNodeLists.Count; i++)
			{
				XmlNode item = xmlNodeLists[i];
				string localName = item.LocalName;
				// If both numLit and numRef are present, both are kept; a second element of the
				// same name replaces the first.
				if (localName != null)
				{
					if (localName == "numLit")
					{
						Literal = new NumericLiteral();
						Literal.LoadFromXml(item);
						continue;
					}
					else if (localName == "numRef")
					{
						Reference = new NumericReference();
						Reference.LoadFromXml(item);
						continue;
					}
					else
					{
						continue;
					}
				}
			}
		}
	}

	/// <summary>
	/// For elementName "c:plus" with only Reference set, the output is &lt;c:plus&gt; followed by
	/// the numRef XML and then &lt;/c:plus&gt;.
	/// </summary>
	internal override string ToXmlString(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		if (Literal != null)
		{
			stringBuilder_0.Append(Literal.ToXmlString("c:numLit"));
		}
		if (Reference != null)
		{
			stringBuilder_0.Append(Reference.ToXmlString("c:numRef"));
		}
		stringBuilder_0.Append("</");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		return stringBuilder_0.ToString();
	}
}
