/*
 * Holds the parts read from one ShapeName child and turns them back into nodes. ReadShape
 * reassigns A_0 to the result of dcg with ShapeName and the node's namespace, then fills each
 * field. A sub-serializer is created only when dcg gives a non-null result for that
 * sub-serializer's element name. WriteShape calls dch with ShapeName and emits only the fields
 * that are non-null. It emits them in an order that differs from reading: Fill, Container, Legend,
 * ColorMode, Slide, then Element.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class ShapeSerializer
{
	internal ElementNode Element;
	internal ContainerElement Container;
	internal LegendFlagModel Legend;
	internal ColorModeSettings ColorMode;
	internal SlideXmlHandler2 Fill;
	internal ActiveSlideWriter Slide;
	internal static string ShapeName = TextLineFormatCollection.b(string.Empty, 8);

	internal void ReadShape(ElementNode A_0)
	{
		A_0 = A_0.dcg(ShapeName, A_0.NamespaceURI);
		Element = A_0.dcg(TextLineFormatCollection.b(string.Empty, 6), A_0.NamespaceURI);
		if (A_0.dcg(ContainerElement.ContainerElementName, A_0.NamespaceURI) != null)
		{
			Container = new ContainerElement();
			Container.ReadContainer(A_0);
		}
		if (A_0.dcg(LegendFlagModel.asae, A_0.NamespaceURI) != null)
		{
			Legend = new LegendFlagModel();
			Legend.asaf(A_0);
		}
		ColorMode = (ColorModeSettings)A_0.dcg(TextLineFormatCollection.b(string.Empty, 6), A_0.NamespaceURI);
		if (A_0.dcg(SlideXmlHandler2.agup, A_0.NamespaceURI) != null)
		{
			Fill = new SlideXmlHandler2();
			Fill.ReadSlide(A_0);
		}
		if (A_0.dcg(TextLineFormatCollection.b(string.Empty, 6), A_0.NamespaceURI) != null)
		{
			// The writer is built with a null IActiveSlide; its atoe call then fills it from A_0.
			Slide = new ActiveSlideWriter((IActiveSlide)null);
			Slide.atoe(A_0, TextLineFormatCollection.b(string.Empty, 6), A_0.NamespaceURI);
		}
	}

	internal void WriteShape(ElementNode A_0)
	{
		A_0 = A_0.dch(ShapeName, A_0.NamespaceURI);
		if (Fill != null)
		{
			Fill.WriteSlide(A_0);
		}
		if (Container != null)
		{
			Container.WriteContainer(A_0);
		}
		if (Legend != null)
		{
			Legend.asag(A_0);
		}
		if (ColorMode != null)
		{
			// ColorMode and Element are kept as whole nodes and appended as they are, not rebuilt
			// field by field.
			A_0.AppendChild(ColorMode);
		}
		if (Slide != null)
		{
			Slide.atof(A_0, TextLineFormatCollection.b(string.Empty, 5), A_0.NamespaceURI);
		}
		if (Element != null)
		{
			A_0.AppendChild(Element);
		}
	}
}
