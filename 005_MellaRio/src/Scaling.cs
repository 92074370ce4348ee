/*
 * Groups an axis's scale settings: log base, orientation, maximum, minimum and an extension list.
 * ReadXml matches child local names through nested comparisons that act like a switch, and creates
 * a fresh object for each one found. ToXml writes the present children in the order logBase,
 * orientation, max, min, extLst. GetBytes writes the first four.
 */
using System.Drawing.Text;
using System.Xml;
using TR = System.Text.RegularExpressions;
using MellaRio.Core;
using MellaRio;

internal class Scaling : ChartElement
{
	internal LogBase LogBase;

	internal AxisOrientation Orientation;

	/// <summary>
	/// Maximum and Minimum are LayoutValues, loaded with ReadFromXml and written with ToXmlString.
	/// </summary>
	internal LayoutValue Maximum;

	internal LayoutValue Minimum;

	internal ExtensionList Extensions;

	/// <summary>
	/// Each part is handed to WriteElement in turn, and the writer's accumulated bytes are
	/// returned.
	/// </summary>
	internal override byte[] GetBytes()
	{
		this.WriteElement(ElementIds.ScalingLogBase, this.LogBase);
		this.WriteElement(ElementIds.ScalingOrientation, this.Orientation);
		this.WriteElement(ElementIds.ScalingMax, this.Maximum);
		this.WriteElement(ElementIds.ScalingMin, this.Minimum);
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
				if (!(localName == "logBase"))
				{
					if (!(localName == "orientation"))
					{
						if (!(localName == "max"))
						{
							if (!(localName == "min"))
							{
								if (localName == "extLst")
								{
									this.Extensions = new ExtensionList();
									this.Extensions.ReadXml(xmlNode);
								}
							}
							else
							{
								this.Minimum = new LayoutValue();
								this.Minimum.ReadFromXml(xmlNode);
							}
						}
						else
						{
							this.Maximum = new LayoutValue();
							this.Maximum.ReadFromXml(xmlNode);
						}
					}
					else
					{
						this.Orientation = new AxisOrientation();
						this.Orientation.ReadXml(xmlNode);
					}
				}
				else
				{
					this.LogBase = new LogBase();
					this.LogBase.ReadXml(xmlNode);
				}
			}
		}
	}

	/// <summary>
	/// A null part is skipped, so an empty Scaling writes as an opening and closing tag with
	/// nothing between.
	/// </summary>
	internal override string ToXml(string elementName)
	{
		base.xmlBuilder.Append("<");
		base.xmlBuilder.Append(elementName);
		base.xmlBuilder.Append(">");
		if (this.LogBase != null)
		{
			base.xmlBuilder.Append(this.LogBase.ToXml("c:logBase"));
		}
		if (this.Orientation != null)
		{
			base.xmlBuilder.Append(this.Orientation.ToXml("c:orientation"));
		}
		if (this.Maximum != null)
		{
			base.xmlBuilder.Append(this.Maximum.ToXmlString("c:max"));
		}
		if (this.Minimum != null)
		{
			base.xmlBuilder.Append(this.Minimum.ToXmlString("c:min"));
		}
		if (this.Extensions != null)
		{
			base.xmlBuilder.Append(this.Extensions.ToXml("c:extLst"));
		}
		base.xmlBuilder.Append("</");
		base.xmlBuilder.Append(elementName);
		base.xmlBuilder.Append(">");
		return base.xmlBuilder.ToString();
	}
}
