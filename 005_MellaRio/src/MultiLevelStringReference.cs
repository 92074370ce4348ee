/*
 * Holds a formula text together with an optional multi-level cache and extension list. LoadFromXml
 * takes the formula from an f child's inner text and delegates the cache and extension list to
 * their own readers. ToXmlString escapes the formula and marks whitespace for preservation before
 * appending the other parts. ToBinary writes only the formula and the cache.
 */
using System.Runtime.CompilerServices;
using System.Xml;

internal class MultiLevelStringReference : ChartElement
{
	internal string Formula;

	internal MultiLevelCache MultiLevelCache;

	internal ExtensionList ExtensionList;

	internal MultiLevelStringReference()
	{
	}

	/// <summary>
	/// Formula is written as a string with vmethod_34, and the cache as a child with vmethod_36.
	/// ExtensionList is not part of the binary form.
	/// </summary>
	internal override byte[] ToBinary()
	{
		vmethod_34(ElementIds.byte_347, Formula);
		vmethod_36(ElementIds.byte_348, MultiLevelCache);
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
					if (localName == "f")
					{
						// InnerText concatenates all text under f, so any markup inside it is
						// flattened into one string.
						Formula = item.InnerText;
						continue;
					}
					else if (localName == "multiLvlStrCache")
					{
						MultiLevelCache = new MultiLevelCache();
						MultiLevelCache.ReadXml(item);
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
		// A null Formula writes no f element at all, while an empty one writes <c:f></c:f>.
		if (Formula != null)
		{
			// xml:space="preserve" is added only when the formula contains a space or a newline:
			// "'Data Sheet'!$A$1" gets it, "Sheet1!$A$1" does not.
			if (-1 == Formula.IndexOf(' ') && -1 == Formula.IndexOf('\n'))
			{
				stringBuilder_0.Append("<c:f>");
			}
			else
			{
				stringBuilder_0.Append("<c:f xml:space=\"preserve\">");
			}
			// & is replaced first so the entities added for < and > are not escaped a second time:
			// "a<b&c" becomes "a&lt;b&amp;c".
			stringBuilder_0.Append(Formula.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"));
			stringBuilder_0.Append("</c:f>");
		}
		if (MultiLevelCache != null)
		{
			stringBuilder_0.Append(MultiLevelCache.ToXml("c:multiLvlStrCache"));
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
