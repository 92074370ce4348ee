/*
 * Turns one shape record, read from either a binary buffer or an XML node, into a ChartElement. On
 * the binary path, Load or Read calls ReadRecord, which picks an element type from a kind byte and
 * keeps it in innerElement. GetText, GetBytes and GetShapeType pass their calls to that element,
 * or return empty values while it is null. On the XML path, ParseXmlShape picks a class from the
 * node's local name and resolves AlternateContent down to one child shape.
 */
using System.Xml;

internal class ShapeFactory : ChartElement
{
	private ChartElement innerElement;

	internal ShapeFactory()
	{
	}

	internal ShapeFactory(string name)
		: base(name)
	{
	}

	internal ShapeFactory(string name, string value)
		: base(name, value)
	{
	}

	internal override string GetText(string prefix)
	{
		if (innerElement != null)
		{
			return innerElement.GetText(prefix);
		}
		return "";
	}

	internal override byte[] GetBytes()
	{
		if (innerElement != null)
		{
			return innerElement.GetBytes();
		}
		return new byte[0];
	}

	internal static ChartElement Load(PacketBuffer buffer)
	{
		ShapeFactory factory = new ShapeFactory();
		return factory.ReadRecord(buffer);
	}

	internal override void Read(PacketBuffer buffer)
	{
		ReadRecord(buffer);
	}

	internal ChartElement ReadRecord(PacketBuffer buffer)
	{
		// One kind byte chooses the element type. Any kind that builds nothing leaves innerElement
		// as it was, which is null on a new factory.
		byte kind = buffer.ReadByte();
		switch (kind)
		{
		default:
			// Unrecognised kinds skip their prefixed block so the buffer lands on the next record.
			buffer.SkipPrefixedBlock();
			break;
		case 3:
		{
			ShapeStyleGroup styleGroup = new ShapeStyleGroup();
			styleGroup.ReadBinary(buffer);
			innerElement = styleGroup;
			break;
		}
		case 4:
		{
			GroupShape2 group = new GroupShape2();
			// Steps back over the kind byte and the four bytes before it, so GroupShape2 reads the
			// record from that earlier start.
			buffer.SeekRead(buffer.GetReadPosition() - 5);
			group.ReadBinary(buffer);
			innerElement = group;
			break;
		}
		case 2:
		case 6:
		case 7:
		case 8:
		{
			PictureShape picture = new PictureShape();
			picture.Read(buffer);
			innerElement = picture;
			break;
		}
		case 0:
		case 1:
		case 5:
		case 9:
			break;
		}
		return innerElement;
	}

	internal NodeKind5 GetShapeType()
	{
		if (innerElement == null)
		{
			return NodeKind5.None2;
		}
		return innerElement.method_0();
	}

	internal static ChartElement ParseXmlShape(XmlNode node)
	{
		ChartElement result = null;
		string localName = node.LocalName;
		switch (localName)
		{
		case "sp":
		case "wsp":
		{
			SimpleShape shape = new SimpleShape();
			shape.ReadXml(node);
			result = shape;
			break;
		}
		case "spTree":
		case "wpc":
		case "grpSp":
		case "wgp":
		{
			GroupShape2 group = new GroupShape2();
			group.ReadXml(node);
			result = group;
			break;
		}
		case "pic":
		{
			PictureShape picture = new PictureShape();
			picture.ReadXml(node);
			result = picture;
			break;
		}
		case "AlternateContent":
			// Only the first child node is looked at, because the loop returns on its first pass.
			// A Choice without Requires "a14" falls back to the mc:Fallback child of the
			// AlternateContent node. A shape is parsed recursively only when exactly one child
			// node remains, and null is returned otherwise.
			foreach (XmlNode childNode in node.ChildNodes)
			{
				XmlNodeList childNodes = null;
				if (childNode.LocalName == "Choice")
				{
					if (childNode.Attributes?["Requires"]?.Value == "a14")
					{
						childNodes = childNode.ChildNodes;
					}
					else if (TryFindChild("mc", "Fallback", node, out XmlNode fallbackNode))
					{
						childNodes = fallbackNode.ChildNodes;
					}
				}
				return (childNodes == null || childNodes.Count != 1) ? null : ParseXmlShape(childNodes[0]);
			}
			break;
		case "cxnSp":
		{
			ShapeStyleGroup connector = new ShapeStyleGroup();
			connector.ReadXml(node);
			result = connector;
			break;
		}
		}
		return result;
	}

	/// <summary>
	/// Returns the first child whose prefix and local name both match, and sets the out value to
	/// null when there is none.
	/// </summary>
	private static bool TryFindChild(string prefix, string localName, XmlNode parentNode, out XmlNode foundNode)
	{
		foreach (XmlNode childNode in parentNode.ChildNodes)
		{
			if (childNode.Prefix == prefix && childNode.LocalName == localName)
			{
				foundNode = childNode;
				return true;
			}
		}
		foundNode = null;
		return false;
	}

	private static bool HasAttribute(string prefix, string localName, XmlNode node)
	{
		foreach (XmlAttribute attribute in node.Attributes)
		{
			if (attribute.Prefix == prefix && attribute.LocalName == localName)
			{
				return true;
			}
		}
		return false;
	}
}
