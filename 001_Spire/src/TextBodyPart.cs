/*
 * Serializes a chart text-body element as a set of optional sub-parts. ReadElement accepts either
 * the body or its parent, clears and refills the element and trendline lists, and creates each
 * other part only when its tag is found. WriteElement appends a new body, emits the non-null parts
 * in its own fixed order, and ends with the raw text node.
 */
using System.Collections;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;

internal class TextBodyPart: ChartElementSerializerBase
{
	#region Constants

	internal static string BodyElementName = TextLineFormatCollection.b("", 6);

	#endregion

	#region Fields

	internal AxisSerializer BodyProperties;
	internal ChartErrorBarsFormat ListStyle;
	internal XmlElementNode TextNode;
	/// <summary>
	/// Holds Trendline objects only: WriteElement casts every item to Trendline, so anything else
	/// added through GetChildren throws there.
	/// </summary>
	internal ArrayList Children = new ArrayList();
	internal ErrorBarAmountFormat RunProperties;
	/// <summary>
	/// Reached only through the extension-list accessors; ReadElement and WriteElement neither fill
	/// nor emit it.
	/// </summary>
	private AxisPart extensionList;

	#endregion

	#region Methods

	/// <summary>
	/// 读取对象
	/// </summary>
	/// <param name="element"></param>
	internal override void ReadElement (XmlElementNode element)
	{
		XmlElementNode child;

		// If the body child exists, parsing descends into it; otherwise the given element is
		// treated as the body itself, so callers may pass either.
		child = element.SelectSingleNode(BodyElementName, element.NamespaceURI);
		if (child != null)
		{
			element = child;
		}
		child = element.SelectSingleNode(AxisSerializer.ElementName, element.NamespaceURI);
		if (child != null)
		{
			BodyProperties = new AxisSerializer();
			// The body element, not the child found above, is passed to ReadAxis.
			BodyProperties.ReadAxis (element);
		}
		if (element.SelectSingleNode(ChartLabelCollection.LabelsTag, element.NamespaceURI) != null)
		{
			Labels = new ChartLabelCollection();
			Labels.WriteShapeElement (element);
		}
		// Clearing first means that reading into an existing instance replaces the previous
		// element list instead of appending to it.
		Elements.Clear();
		XmlElementNode[] ele12 = element.SelectNodes(ElementSerializer.TagName, element.NamespaceURI);
		foreach (XmlElementNode e13 in ele12)
		{
			ElementSerializer serializer = new ElementSerializer();
			serializer.ReadElements (e13);
			Elements.Add(serializer);
		}
		child = element.SelectSingleNode(ChartErrorBarsFormat.ElementName, element.NamespaceURI);
		if (child != null)
		{
			ListStyle = new ChartErrorBarsFormat();
			// Unlike most parts here, the matched child itself is handed to ReadXml.
			ListStyle.ReadXml (child);
		}
		// Kept raw and re-appended unchanged as the last child on write.
		this.TextNode = element.SelectSingleNode(TextLineFormatCollection.b("", 11), element.NamespaceURI);
		if (element.SelectSingleNode(AlignmentSerializer.AlignmentTagName, element.NamespaceURI) != null)
		{
			Alignment = new AlignmentSerializer();
			Alignment.ReadAlignment (element);
		}
		if (element.SelectSingleNode(SlideXmlSerializer.NamespaceUri, element.NamespaceURI) != null)
		{
			SlideSerializer = new SlideXmlSerializer();
			SlideSerializer.ReadElement (element);
		}
		if (element.SelectSingleNode(SpacingSerializer.SpacingTagName, element.NamespaceURI) != null)
		{
			Spacing = new SpacingSerializer();
			Spacing.ReadSpacing (element);
		}
		if (element.SelectSingleNode(HyperlinkPart.TagName, element.NamespaceURI) != null)
		{
			Hyperlink = new HyperlinkPart();
			Hyperlink.ReadHyperlink (element);
		}

		// Uses the same name lookup as TextNode; the as-cast leaves BlackWhiteMode null when the
		// found node is not a BlackWhiteModeAttribute.
		this.BlackWhiteMode = element.SelectSingleNode(TextLineFormatCollection.b("", 11), element.NamespaceURI) as BlackWhiteModeAttribute;
		// Cleared for the same reason as Elements, so trendlines from an earlier read do not
		// accumulate.
		Children.Clear();
		XmlElementNode[] ele1 = element.SelectNodes(Trendline.TrendlinesTag, element.NamespaceURI);
		foreach (XmlElementNode ele2 in ele1)
		{
			Trendline trendline = new Trendline();
			trendline.ReadFromElement (ele2);
			Children.Add(trendline);
		}
		if (element.SelectSingleNode(ShapeSerializer.ContainerName, element.NamespaceURI) != null)
		{
			Shape = new ShapeSerializer();
			Shape.ReadContent (element);
		}
		if (element.SelectSingleNode(ErrorBarAmountFormat.TagName, element.NamespaceURI) != null)
		{
			RunProperties = new ErrorBarAmountFormat();
			RunProperties.Read (element, ErrorBarAmountFormat.TagName);
		}
	}

	/// <summary>
	/// 写入对象
	/// </summary>
	/// <param name="element"></param>
	internal override void WriteElement (XmlElementNode element)
	{
		// Unlike reading, writing always creates a new body wrapper, and parts are emitted in this
		// method's order, not in the order ReadElement checks them.
		element = element.AppendElement(BodyElementName, element.NamespaceURI);
		if (Alignment != null)
		{
			Alignment.WriteAlignment (element);
		}
		if (Spacing != null)
		{
			Spacing.WriteSpacing (element);
		}
		if (Shape != null)
		{
			Shape.WriteContent (element);
		}
		if (this.BlackWhiteMode != null)
		{
			element.AppendChild(this.BlackWhiteMode);
		}
		if (SlideSerializer != null)
		{
			SlideSerializer.WriteElement (element);
		}
		foreach (ElementSerializer serializer in Elements)
		{
			serializer.WriteElements (element);
		}
		if (Labels != null)
		{
			Labels.WriteLabels (element);
		}
		foreach (Trendline trendline in Children)
		{
			trendline.WriteToElement (element);
		}
		if (ListStyle != null)
		{
			ListStyle.WriteXml (element);
		}
		if (BodyProperties != null)
		{
			BodyProperties.WriteAxis (element);
		}
		if (RunProperties != null)
		{
			RunProperties.Write (element, ErrorBarAmountFormat.TagName);
		}
		if (Hyperlink != null)
		{
			Hyperlink.WriteHyperlink (element);
		}
		// The raw text node goes last, after all generated parts.
		if (this.TextNode != null)
		{
			element.AppendChild(this.TextNode);
		}
	}

	#endregion

	#region Attributes

	/// <summary>
	/// These overrides hand the base class direct references, so setting a field here changes what
	/// WriteElement emits.
	/// </summary>
	internal override AxisSerializer GetBodyProperties ()
	{
		return this.BodyProperties;
	}

	internal override void SetBodyProperties (AxisSerializer value)
	{
		this.BodyProperties = value;
	}

	internal override ErrorBarAmountFormat GetRunProperties ()
	{
		return this.RunProperties;
	}

	internal override void SetRunProperties (ErrorBarAmountFormat value)
	{
		this.RunProperties = value;
	}

	internal override AxisPart GetExtensionList ()
	{
		return this.extensionList;
	}

	internal override void SetExtensionList (AxisPart value)
	{
		this.extensionList = value;
	}
	internal override ArrayList GetChildren ()
	{
		return this.Children;
	}
	#endregion
}
