/// <summary>
/// Reads a container element into optional parts and writes them back under a new container
/// element. The parts are a raw shape node, a fill, an effect list, repeated groups, a flag model,
/// an extension node and a slide writer. Each part is created only when its child is present. A
/// null field therefore means the part was absent, and it is skipped on write.
/// </summary>
internal class ShapeContainerSerializer
{
	internal ElementNode ShapeElement;
	internal ContainerElement FillWriter;
	internal EffectListWriter EffectList;
	internal System.Collections.ArrayList ChildElements;
	internal LegendFlagModel LineWriter;
	internal ColorModeSettings ExtensionNode;
	internal ActiveSlideWriter SlideWriter;

	internal static string ContainerName;

	public ShapeContainerSerializer()
	{
	}

	internal void ReadContainer(ElementNode node)
	{
		node = node.GetChild(ContainerName, node.NamespaceURI);
		ShapeElement = node.GetChild("", node.NamespaceURI);
		if (node.GetChild(ContainerElement.ContainerElementName, node.NamespaceURI) != null)
		{
			FillWriter = new ContainerElement();
			FillWriter.ReadContainer(node);
		}
		if (node.GetChild(EffectListWriter.EffectListName, node.NamespaceURI) != null)
		{
			EffectList = new EffectListWriter();
			EffectList.ReadEffectList(node);
		}
		// GetChild only tests that at least one group exists. The loop then collects every direct
		// child with that local name and namespace, in document order, so repeated groups are all
		// kept.
		if (node.GetChild(GroupSerializer.GroupName, node.NamespaceURI) != null)
		{
			ChildElements = new System.Collections.ArrayList();
			foreach (System.Xml.XmlNode xmlNode in node)
			{
				ElementNode child = xmlNode as ElementNode;
				if (child != null && child.LocalName == GroupSerializer.GroupName && child.NamespaceURI == node.NamespaceURI)
				{
					GroupSerializer item = new GroupSerializer();
					item.ReadGroup(child);
					ChildElements.Add(item);
				}
			}
		}
		if (node.GetChild(LegendFlagModel.FlagElementName, node.NamespaceURI) != null)
		{
			LineWriter = new LegendFlagModel();
			LineWriter.ReadFlag(node);
		}
		ExtensionNode = (ColorModeSettings)(object)node.GetChild("", node.NamespaceURI);
		if (node.GetChild("", node.NamespaceURI) != null)
		{
			// This writer is built with no slide attached and is given the lookup name and
			// namespace explicitly. The other parts find their own child.
			SlideWriter = new ActiveSlideWriter((Spire.Presentation.IActiveSlide)null);
			SlideWriter.ReadSlide(node, "", node.NamespaceURI);
		}
	}

	internal void WriteContainer(ElementNode node)
	{
		node = node.AddChild(ContainerName, node.NamespaceURI);
		if (EffectList != null)
		{
			EffectList.WriteEffectList(node);
		}
		// An empty list is treated like a missing one, so no group elements are written.
		if (ChildElements != null && ChildElements.Count > 0)
		{
			foreach (GroupSerializer item in ChildElements)
			{
				item.WriteGroup(node);
			}
		}
		if (FillWriter != null)
		{
			FillWriter.WriteContainer(node);
		}
		if (LineWriter != null)
		{
			LineWriter.WriteFlag(node);
		}
		if (ExtensionNode != null)
		{
			node.AppendChild(ExtensionNode);
		}
		if (SlideWriter != null)
		{
			SlideWriter.WriteSlide(node, "", node.NamespaceURI);
		}
		if (ShapeElement != null)
		{
			node.AppendChild(ShapeElement);
		}
	}

	static ShapeContainerSerializer()
	{
		ContainerName = "";
	}
}
