internal partial class ShapeStyleSerializer
{
	internal XmlElementNode RunNode;

	internal IntegerValueAttribute RunSerializer;

	internal BlackWhiteModeAttribute WrapperNode;

	internal GeometryWriter GeometrySerializer;

	internal static string GeometryElementName;

	/// <summary>
	/// Two children are kept as raw nodes, while the integer-value and geometry parts are built
	/// only when their elements are present; a null field means that part was absent.
	/// </summary>
	internal void ReadGeometry(XmlElementNode node)
	{
		int num = 4;
		node = node.dck(GeometryElementName, node.NamespaceURI);
		RunNode = node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), node.NamespaceURI);
		if (node.dck(IntegerValueAttribute.ValueElementName, node.NamespaceURI) != null)
		{
			RunSerializer = new IntegerValueAttribute();
			RunSerializer.ReadValue(node);
		}
		if (node.dck(GeometryWriter.aiiz, node.NamespaceURI) != null)
		{
			GeometrySerializer = new GeometryWriter();
			GeometrySerializer.aijb(node);
		}
		// The node found here is cast through object to BlackWhiteModeAttribute and is later
		// appended to the output as a node.
		WrapperNode = (BlackWhiteModeAttribute)(object)node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), node.NamespaceURI);
	}

	internal void WriteGeometry(XmlElementNode node)
	{
		// The output order is set here, not by the read order: geometry, integer value, wrapper
		// node, then run node.
		node = node.dcl(GeometryElementName, node.NamespaceURI);
		if (GeometrySerializer != null)
		{
			GeometrySerializer.aijc(node);
		}
		if (RunSerializer != null)
		{
			RunSerializer.WriteValue(node);
		}
		if (WrapperNode != null)
		{
			node.AppendChild(WrapperNode);
		}
		if (RunNode != null)
		{
			node.AppendChild(RunNode);
		}
	}

	static ShapeStyleSerializer()
	{
		int num = 13;
		GeometryElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", num);
	}
}
