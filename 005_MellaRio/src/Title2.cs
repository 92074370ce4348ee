/*
 * Holds a title: its text, layout, overlay flag, shape and text formatting, and an extension list.
 * ReadXml matches child local names through nested comparisons and creates a fresh object for each
 * one. ToXml writes the children through AppendChildXml in the order tx, layout, overlay, spPr,
 * txPr, extLst. GetBytes writes the first five through the shared writer.
 */
using System.Drawing.Text;
using System.Xml;
using TR = System.Text.RegularExpressions;
using MellaRio.Core;
using MellaRio;

internal class Title2 : ChartElement
{
	internal TitleText Text;

	internal Layout2 Layout;

	internal BooleanValue Overlay;

	internal ShapeProperties ShapeFormat;

	internal TextBody TextFormat;

	internal ExtensionList Extensions;

	/// <summary>
	/// Shape properties go through WriteShapeProperties; the other parts go through WriteElement.
	/// </summary>
	internal override byte[] GetBytes()
	{
		this.WriteElement(ElementIds.TitleText, this.Text);
		this.WriteElement(ElementIds.TitleLayout, this.Layout);
		this.WriteElement(ElementIds.TitleOverlay, this.Overlay);
		this.WriteShapeProperties(ElementIds.TitleShapeProperties, this.ShapeFormat);
		this.WriteElement(ElementIds.TitleTextProperties, this.TextFormat);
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
				if (!(localName == "tx"))
				{
					if (!(localName == "layout"))
					{
						if (!(localName == "overlay"))
						{
							if (!(localName == "spPr"))
							{
								if (!(localName == "txPr"))
								{
									if (localName == "extLst")
									{
										this.Extensions = new ExtensionList();
										this.Extensions.ReadXml(xmlNode);
									}
								}
								else
								{
									// The text body is named a:txPr here but is handed c:txPr when
									// written.
									this.TextFormat = new TextBody("a:txPr");
									this.TextFormat.LoadXml(xmlNode);
								}
							}
							else
							{
								this.ShapeFormat = new ShapeProperties();
								this.ShapeFormat.ParseXml(xmlNode);
							}
						}
						else
						{
							this.Overlay = new BooleanValue();
							this.Overlay.ReadXml(xmlNode);
						}
					}
					else
					{
						this.Layout = new Layout2();
						// Layout uses ReadFromXml rather than ReadXml.
						this.Layout.ReadFromXml(xmlNode);
					}
				}
				else
				{
					this.Text = new TitleText();
					this.Text.ReadXml(xmlNode);
				}
			}
		}
	}

	internal override string ToXml(string elementName)
	{
		this.xmlBuilder.Append("<").Append(elementName).Append(">");
		this.AppendChildXml(this.Text, "c:tx");
		this.AppendChildXml(this.Layout, "c:layout");
		this.AppendChildXml(this.Overlay, "c:overlay");
		this.AppendChildXml(this.ShapeFormat, "c:spPr");
		this.AppendChildXml(this.TextFormat, "c:txPr");
		this.AppendChildXml(this.Extensions, "c:extLst");
		this.xmlBuilder.Append("</").Append(elementName).Append(">");
		return this.xmlBuilder.ToString();
	}
}
