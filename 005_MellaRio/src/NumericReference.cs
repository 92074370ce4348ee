/*
 * Holds a formula, an optional numeric cache and an extension list. The cache is parsed as a
 * NumericLiteral, so a reference and an in-place list share one type. ToXmlString escapes the
 * formula exactly as MultiLevelStringReference does and nests the cache as c:numCache. ToBinary
 * carries only the formula and the cache.
 */
using System.Runtime.CompilerServices;
using System.Xml;

internal class NumericReference : ChartElement
{
	internal string Formula;

	internal NumericLiteral Cache;

	internal ExtensionList ExtensionList;

	internal NumericReference()
	{
	}

	/// <summary>
	/// Writes the formula string and then the cache object; ExtensionList has no tag in the binary
	/// form.
	/// </summary>
	internal override byte[] ToBinary()
	{
		vmethod_34(ElementIds.byte_339, Formula);
		vmethod_36(ElementIds.byte_340, Cache);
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
				if (localName != null)
				{
					// The formula is the f child's InnerText. A later f element replaces an
					// earlier one.
					if (localName == "f")
					{
						Formula = item.InnerText;
						continue;
					}
					else if (localName == "numCache")
					{
						// numCache is parsed as a full NumericLiteral, so its own pt children
						// collect in that literal's Points list.
						Cache = new NumericLiteral();
						Cache.LoadFromXml(item);
						continue;
					}
					else
					{
						if (localName == "extLst")
						{
							ExtensionList = new ExtensionList();
							ExtensionList.vmethod_7(item);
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
	}

	internal override string ToXmlString(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		// When Formula is null no f element is written. A formula with a space, such as "'My
		// Data'!$B$2:$B$5", is written with xml:space="preserve", and &, < and > are escaped, &
		// first.
		if (Formula != null)
		{
			if (-1 == Formula.IndexOf(' ') && -1 == Formula.IndexOf('\n'))
			{
				stringBuilder_0.Append("<c:f>");
			}
			else
			{
				stringBuilder_0.Append("<c:f xml:space=\"preserve\">");
			}
			stringBuilder_0.Append(Formula.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"));
			stringBuilder_0.Append("</c:f>");
		}
		if (Cache != null)
		{
			stringBuilder_0.Append(Cache.ToXmlString("c:numCache"));
		}
		if (ExtensionList != null)
		{
			stringBuilder_0.Append(ExtensionList.vmethod_6("c:extLst"));
		}
		stringBuilder_0.Append("</");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		return stringBuilder_0.ToString();
	}
}
