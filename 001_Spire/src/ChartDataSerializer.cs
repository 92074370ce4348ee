/*
 * Reads and writes one wrapper child element and its optional contents: a container, an extension
 * element kept as-is, timing data and text properties. On read, each helper object is created only
 * when its element is present. On write, only the non-null ones are emitted, in the fixed order
 * container, extension, timing, text properties.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Charts;

internal class ChartDataSerializer
{
	internal ContainerSerializer shapeLayout;

	internal ExtensionElement extensionNode;

	internal IndexSerializer styleNode;

	internal TimingElementReader marker;

	internal TextFrame2 textProperties;

	internal static string FormatElementName;

	internal void ReadChartData(ElementNode node)
	{
		// From here on, node is the wrapper child, and every lookup uses that child's namespace.
		node = node.bbg(FormatElementName, node.NamespaceURI);
		if (node.bbg(ContainerSerializer.ContainerName, node.NamespaceURI) != null)
		{
			shapeLayout = new ContainerSerializer();
			shapeLayout.ReadContainer(node);
		}
		// The extension child is kept as the node object itself and is re-appended unchanged by
		// WriteChartData.
		extensionNode = (ExtensionElement)node.bbg(AnimationEffectCollection.b("", 14), node.NamespaceURI);
		if (node.bbg(TimingElementReader.SlideNamespace, node.NamespaceURI) != null)
		{
			marker = new TimingElementReader();
			marker.ReadTiming(node);
		}
		if (node.bbg(AnimationEffectCollection.b("", 14), node.NamespaceURI) != null)
		{
			// The text properties are built with no slide.
			textProperties = new TextFrame2(default(IActiveSlide));
			textProperties.ReadProperties(node, AnimationEffectCollection.b("", 14), node.NamespaceURI);
		}
	}

	internal void WriteChartData(ElementNode node)
	{
		node = node.__n7902699be42c8a8e46fbbb45(FormatElementName, node.NamespaceURI);
		if (shapeLayout != null)
		{
			shapeLayout.WriteContainer(node);
		}
		if (extensionNode != null)
		{
			node.AppendChild(extensionNode);
		}
		if (marker != null)
		{
			marker.WriteTiming(node);
		}
		if (textProperties != null)
		{
			textProperties.Initialize(node, AnimationEffectCollection.b("", 13), node.NamespaceURI);
		}
	}

	public ChartDataSerializer()
	{
	}

	static ChartDataSerializer()
	{
		FormatElementName = AnimationEffectCollection.b("", 9);
	}
}
