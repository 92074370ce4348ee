/*
 * Holds a title's text as a rich text body, a string reference, or both if both appear in the
 * input. ReadXml fills RichText from rich, as a TextBody named a:rich, and Reference from strRef.
 * ToXml and GetBytes write the rich text first, then the reference.
 */
using System.Drawing.Text;
using System.Xml;
using TR = System.Text.RegularExpressions;
using MellaRio.Core;
using MellaRio;

internal class TitleText : ChartElement
{
	internal TextBody RichText;

	internal StringReference Reference;

	internal override byte[] GetBytes()
	{
		this.WriteElement(ElementIds.TitleTextRich, this.RichText);
		this.WriteElement(ElementIds.TitleTextStringReference, this.Reference);
		return this.writer.ToArray();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlNode xmlNode in node.ChildNodes)
		{
			string localName;
			if ((localName = xmlNode.LocalName) != null)
			{
				if (!(localName == "rich"))
				{
					if (localName == "strRef")
					{
						this.Reference = new StringReference();
						this.Reference.ReadXml(xmlNode);
					}
				}
				else
				{
					this.RichText = new TextBody("a:rich");
					this.RichText.LoadXml(xmlNode);
				}
			}
		}
	}

	/// <summary>
	/// AppendChildXml receives both parts even when they are null, with c:rich and c:strRef as
	/// their element names.
	/// </summary>
	internal override string ToXml(string elementName)
	{
		this.xmlBuilder.Append("<").Append(elementName).Append(">");
		this.AppendChildXml(this.RichText, "c:rich");
		this.AppendChildXml(this.Reference, "c:strRef");
		this.xmlBuilder.Append("</").Append(elementName).Append(">");
		return this.xmlBuilder.ToString();
	}
}
