/*
 * Loads an XmlPart from a string, then passes the part's hs() result to a ColorsDefSerializer.
 * Apply hands nodes to the same serializer through WriteTo, so both paths share one instance.
 */
using System.IO;
using System.Drawing.Imaging;
using System.Xml;

using Spire.Presentation.Collections;

internal class ColorSchemeLoader
{
	internal ColorSchemeLoader()
	{
	}
	/// <summary>
	/// Root colorsDef element in the DrawingML diagram and main namespaces, with no child elements.
	/// </summary>
	internal const string ColorsDefinitionXml = @"<dgm:colorsDef xmlns:dgm=""http://schemas.openxmlformats.org/drawingml/2006/diagram"" xmlns:a=""http://schemas.openxmlformats.org/drawingml/2006/main"" uniqueId=""urn:microsoft.com/office/officeart/2005/8/colors/accent1_2""/>";

	internal ColorsDefSerializer Serializer = new ColorsDefSerializer();

	internal void Apply(ElementNode node)
	{
		Serializer.WriteTo(node);
	}

	internal void LoadFrom(XmlPart part)
	{
		int key = 1;
		StringReader sr = new StringReader(AnimationEffectCollection.b("", key));
		part.Load(new XmlTextReader(sr));

		Serializer.__n5feceb66ffc86f38d952786c(part.hs());
	}
}
