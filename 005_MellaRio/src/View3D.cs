/*
 * Groups the 3D view settings (X and Y rotation, height and depth percent, right-angle axes,
 * perspective and an extension list) into one element, each read from its own child element and
 * written back only when present. The binary and XML forms use the same order, and only XML
 * includes the extension list.
 */
using System.Xml;

/// <summary>
///  Contain the class for view 3D.
/// 
/// </summary>
class View3D : ChartElement
{
	internal RotationX RotationX;

	internal HeightPercent HeightPercent;

	internal RotationY RotationY;

	internal DepthPercent DepthPercent;

	internal BooleanValue RightAngleAxes;

	internal Perspective Perspective;

	internal ExtensionList ExtensionList;


	internal View3D()
	{
	}

	/// <summary>
	/// Each member goes to vmethod_36 with its own ElementIds code, byte_609 to byte_614 in field
	/// order.
	/// </summary>
	internal override byte[] Serialize()
	{
		this.vmethod_36(ElementIds.byte_609, RotationX);
		this.vmethod_36(ElementIds.byte_610, HeightPercent);
		this.vmethod_36(ElementIds.byte_611, RotationY);
		this.vmethod_36(ElementIds.byte_612, DepthPercent);
		this.vmethod_36(ElementIds.byte_613, RightAngleAxes);
		this.vmethod_36(ElementIds.byte_614, Perspective);
		return class61_0.method_92();
	}
	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		foreach (XmlNode xmlNode in node.ChildNodes)
		{
			string localName = xmlNode.LocalName;
			// Dispatch by NameHasher.smethod_0 hash as in PlotArea, with each case confirmed by
			// comparing the name; a repeated child replaces the earlier one and unknown names are
			// skipped.
			uint hash = NameHasher.smethod_0(localName);
			// Example: a hash of 575834523u is above 553547788u and at most 656240730u, so it
			// reaches the second switch, where the name must also be depthPercent.
			if (hash <= 553547788u)
			{
				switch (hash)
				{
					case 553547788u:
						if (localName == "hPercent")
						{
							HeightPercent = new HeightPercent();
							HeightPercent.LoadFromXml(xmlNode);
						}
						break;
					case 205215221u:
						if (localName == "rotY")
						{
							RotationY = new RotationY();
							RotationY.LoadFromXml(xmlNode);
						}
						break;
					case 188437602u:
						if (localName == "rotX")
						{
							RotationX = new RotationX();
							RotationX.LoadFromXml(xmlNode);
						}
						break;
				}
			}
			else if (hash <= 656240730u)
			{
				switch (hash)
				{
					case 656240730u:
						if (localName == "rAngAx")
						{
							RightAngleAxes = new BooleanValue();
							// RightAngleAxes is a BooleanValue read through vmethod_7 and later
							// written with vmethod_6 under c:rAngAx.
							RightAngleAxes.vmethod_7(xmlNode);
						}
						break;
					case 575834523u:
						if (localName == "depthPercent")
						{
							DepthPercent = new DepthPercent();
							DepthPercent.LoadFromXml(xmlNode);
						}
						break;
				}
			}
			else if (hash != 777508719u)
			{
				if (hash == 4270009365u)
				{
					if (localName == "perspective")
					{
						Perspective = new Perspective();
						Perspective.LoadFromXml(xmlNode);
					}
				}
			}
			else if (localName == "extLst")
			{
				ExtensionList = new ExtensionList();
				ExtensionList.vmethod_7(xmlNode);
			}
		}
	}

	/// <summary>
	/// Each child is written under a fixed c: prefixed tag in field order, and the outer tags are
	/// always written even when every member is null.
	/// </summary>
	internal override string ToXml(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		if (RotationX != null)
		{
			stringBuilder_0.Append(RotationX.ToXml("c:rotX"));
		}
		if (HeightPercent != null)
		{
			stringBuilder_0.Append(HeightPercent.ToXml("c:hPercent"));
		}
		if (RotationY != null)
		{
			stringBuilder_0.Append(RotationY.ToXml("c:rotY"));
		}
		if (DepthPercent != null)
		{
			stringBuilder_0.Append(DepthPercent.ToXml("c:depthPercent"));
		}
		if (RightAngleAxes != null)
		{
			stringBuilder_0.Append(RightAngleAxes.vmethod_6("c:rAngAx"));
		}
		if (Perspective != null)
		{
			stringBuilder_0.Append(Perspective.ToXml("c:perspective"));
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
