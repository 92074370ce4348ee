/*
 * Holds one string attribute plus a ColorFormat, both read from and written back to the same
 * element. The ColorFormat is created without a slide, and the attribute is handled before the
 * color in both directions.
 */
using Spire.Presentation;
using Spire.Presentation.Drawing;

internal class ShapeColorState
{
	internal ColorFormat colorFormat = new ColorFormat((IActiveSlide)null);

	internal string attributeValue;

	internal void ReadFrom(XmlElementNode element)
	{
		int num = 5;
		attributeValue = element.GetAttribute("" + num);
		colorFormat.ReadXml(element, false);
	}

	internal void WriteTo(XmlElementNode element)
	{
		int num = 18;
		element.SetAttribute("" + num, attributeValue);
		colorFormat.WriteXml(element, null, false);
	}
}
