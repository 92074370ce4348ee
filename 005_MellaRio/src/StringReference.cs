/*
 * Holds a string reference: a formula text, an optional string cache and an extension list.
 * ReadXml takes the formula from the f element's inner text and parses the cache and extensions.
 * ToXml writes the formula as an escaped c:f element, followed by the cache and extensions.
 * GetBytes writes the formula string and the cache.
 */
using System;
using System.Drawing.Text;
using System.Xml;
using TR = System.Text.RegularExpressions;
using MellaRio.Core;
using MellaRio;

internal class StringReference : ChartElement
{
	internal string Formula;

	internal StringCache Cache;

	internal ExtensionList Extensions;

	internal override byte[] GetBytes()
	{
		this.WriteString(ElementIds.StringReferenceFormula, this.Formula);
		this.WriteElement(ElementIds.StringReferenceCache, this.Cache);
		return this.writer.ToArray();
	}

	internal StringReference()
	{
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlNode xmlNode in node.ChildNodes)
		{
			string localName;
			if ((localName = xmlNode.LocalName) != null)
			{
				if (!(localName == "f"))
				{
					if (!(localName == "strCache"))
					{
						if (localName == "extLst")
						{
							this.Extensions = new ExtensionList();
							this.Extensions.ReadXml(xmlNode);
						}
					}
					else
					{
						this.Cache = new StringCache();
						this.Cache.ReadXml(xmlNode);
					}
				}
				else
				{
					// InnerText returns the decoded text, so entities such as &amp; arrive as
					// plain characters.
					this.Formula = xmlNode.InnerText;
				}
			}
		}
	}

	internal override string ToXml(string elementName)
	{
		this.xmlBuilder.Append("<").Append(elementName).Append(">");
		if (this.Formula != null)
		{
			// A formula containing a space gets xml:space="preserve", so readers that honour it
			// keep the spacing.
			if (this.Formula.IndexOf(' ') != -1)
			{
				this.xmlBuilder.Append("<c:f xml:space=\"preserve\">");
			}
			else
			{
				this.xmlBuilder.Append("<c:f>");
			}
			// Ampersands are escaped first so that the & in the later &lt; and &gt; is not escaped
			// again. For example, A&B<1 becomes A&amp;B&lt;1.
			this.xmlBuilder.Append(this.Formula.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"));
			this.xmlBuilder.Append("</c:f>");
		}
		this.AppendChildXml(this.Cache, "c:strCache");
		this.AppendChildXml(this.Extensions, "c:extLst");
		this.xmlBuilder.Append("</").Append(elementName).Append(">");
		return this.xmlBuilder.ToString();
	}
}
