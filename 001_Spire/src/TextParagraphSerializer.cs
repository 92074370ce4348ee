/// <summary>
/// Reads and writes a chart element and its optional parts, filling Fill and Line here and the
/// other parts in fields inherited from ChartElementSerializerBase. Each part object is created
/// only when its child element is present, so a null field means the part was absent, and the write
/// pass skips it. Repeated child elements go into the dph list, one ElementSerializer each. Writing
/// follows its own fixed order, so that method alone decides the order of the children in the
/// output.
/// </summary>
internal class TextParagraphSerializer : ChartElementSerializerBase
{
	internal AxisSerializer Fill;

	internal XmlElementNode ParagraphNode;

	internal ErrorBarAmountFormat Line;

	internal static string ParagraphElementName;

	internal override void ReadElement(XmlElementNode node)
	{
		int num = 14;
		// If the ParagraphElementName child is missing, reading goes on against node itself rather
		// than stopping.
		XmlElementNode paragraphElement = node.dck(ParagraphElementName, node.NamespaceURI);
		if (paragraphElement != null)
		{
			node = paragraphElement;
		}
		if (node.dck(AxisSerializer.dqm, node.NamespaceURI) != null)
		{
			Fill = new AxisSerializer();
			Fill.dqn(node);
		}
		if (node.dck(ChartLabelCollection.agxe, node.NamespaceURI) != null)
		{
			dpd = new ChartLabelCollection();
			dpd.WriteShapeElement(node);
		}
		// Clearing first keeps a second ReadElement call from adding a new set of entries after
		// the old ones; each matching child gets a fresh ElementSerializer in document order.
		dph.Clear();
		XmlElementNode[] children = node.dco(ElementSerializer.andx, node.NamespaceURI);
		for (int i = 0; i < children.Length; i++)
		{
			ElementSerializer serializer = new ElementSerializer();
			serializer.ReadElements(children[i]);
			dph.Add(serializer);
		}
		if (node.dck(AlignmentSerializer.AlignmentTagName, node.NamespaceURI) != null)
		{
			dpb = new AlignmentSerializer();
			dpb.ReadAlignment(node);
		}
		ParagraphNode = node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), node.NamespaceURI);
		if (node.dck(SlideXmlSerializer.NamespaceUri, node.NamespaceURI) != null)
		{
			dpg = new SlideXmlSerializer();
			dpg.ReadElement(node);
		}
		if (node.dck(SpacingSerializer.bbet, node.NamespaceURI) != null)
		{
			dpc = new SpacingSerializer();
			dpc.ReadSpacing(node);
		}
		dpf = (BlackWhiteModeAttribute)(object)node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), node.NamespaceURI);
		if (node.dck(ShapeSerializer.ContainerName, node.NamespaceURI) != null)
		{
			doz = new ShapeSerializer();
			doz.ReadContent(node);
		}
		if (node.dck(ErrorBarAmountFormat.adjf, node.NamespaceURI) != null)
		{
			Line = new ErrorBarAmountFormat();
			Line.adjj(node, ErrorBarAmountFormat.adjf);
		}
	}

	internal override void WriteElement(XmlElementNode node)
	{
		// Output order: alignment, spacing, content, raw dpf node, dpg, each list entry in order,
		// labels, fill, line, then the raw ParagraphNode last.
		node = node.dcl(ParagraphElementName, node.NamespaceURI);
		if (dpb != null)
		{
			dpb.WriteAlignment(node);
		}
		if (dpc != null)
		{
			dpc.WriteSpacing(node);
		}
		if (doz != null)
		{
			doz.WriteContent(node);
		}
		if (dpf != null)
		{
			node.AppendChild(dpf);
		}
		if (dpg != null)
		{
			dpg.WriteElement(node);
		}
		foreach (ElementSerializer serializer in dph)
		{
			serializer.WriteElements(node);
		}
		if (dpd != null)
		{
			dpd.WriteLabels(node);
		}
		if (Fill != null)
		{
			Fill.dqo(node);
		}
		if (Line != null)
		{
			Line.adjk(node, ErrorBarAmountFormat.adjf);
		}
		if (ParagraphNode != null)
		{
			node.AppendChild(ParagraphNode);
		}
	}

	/// <summary>
	/// These overrides give users of the base type access to the Fill and Line fields declared in
	/// this class.
	/// </summary>
	internal override AxisSerializer FillSerializer
	{
		get
		{
			return Fill;
		}
		set
		{
			Fill = value;
		}
	}

	internal override ErrorBarAmountFormat LineFormat
	{
		get
		{
			return Line;
		}
		set
		{
			Line = value;
		}
	}

	static TextParagraphSerializer()
	{
		int num = 15;
		ParagraphElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", num);
	}
}
