/*
 * Carries slide-level XML through a set of part serializers. DispatchElement probes a source
 * element for each part's marker and, when one is found, creates that part and lets it read from
 * the element. Some nodes are kept as raw node references instead. WriteDocument then loads a
 * fixed template, takes its root and has each non-null part write into it in a set order.
 */
using Spire.Presentation.Collections;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;
using Spire.Presentation.Exceptions;

namespace Spire.Presentation
{
	internal class SlideXmlWriter
	{
		/// <summary>
		/// Each part stays null until DispatchElement finds its marker, and WriteDocument skips
		/// null parts, so any subset may be absent.
		/// </summary>
		internal ChartCommands TextBodyPart;
		internal LineFormatElement BackgroundPart;
		internal ToggleSerializer TimingPart;
		internal ChartPackage ColorSchemePart;
		internal ElementNode PendingNode;
		internal TextAttributeSerializer NotesPart;
		internal ItemListSerializer LayoutPart;
		internal ElementNode PendingChild;
		internal ExtensionListWriter ExtensionListPart;
		internal ShapeTreeWriter ShapeTreePart;
		internal ColorModeSettings GroupShape;
		internal ChartPropertiesBlock SlideSizePart;
		internal ActiveSlideWriter ActiveSlidePart;
		internal ThemeWriter ThemePart;

		internal static string SlideXmlTemplate;
		internal static string TemplateName;

		static SlideXmlWriter()
		{
			SlideXmlTemplate = TextLineFormatCollection.b("", 8);
			TemplateName = TextLineFormatCollection.b("", 8);
		}

		/// <summary>
		/// The parts are set only when their marker is found, so repeated calls keep earlier parts.
		/// PendingNode and GroupShape are assigned on every call and can become null.
		/// </summary>
		internal void DispatchElement(ElementNode element)
		{
			// Each part is handed the whole element, not the probed child, and reads its own data
			// from it.
			if(element.dcg(ChartCommands.aewp, element.NamespaceURI) != null) { TextBodyPart = new ChartCommands(); TextBodyPart.aewq(element); }
			if(element.dcg(LineFormatElement.RootName, element.NamespaceURI) != null) { BackgroundPart = new LineFormatElement(); BackgroundPart.ReadAttributes(element); }
			if(element.dcg(ToggleSerializer.ayec, element.NamespaceURI) != null) { TimingPart = new ToggleSerializer(); TimingPart.ReadToggle(element); }
			if(element.dcg(ChartPackage.avwn, element.NamespaceURI) != null) { ColorSchemePart = new ChartPackage(); ColorSchemePart.avwo(element); }
			// The found node is stored as is rather than parsed, and WriteDocument appends it
			// last.
			PendingNode = element.dcg(TextLineFormatCollection.b("", 11), element.NamespaceURI);
			if(element.dcg(TextAttributeSerializer.adic, element.NamespaceURI) != null) { NotesPart = new TextAttributeSerializer(); NotesPart.ReadTextAttribute(element); }
			if(element.dcg(ItemListSerializer.ListElementName, element.NamespaceURI) != null) { LayoutPart = new ItemListSerializer(); LayoutPart.ReadItems(element); }
			PendingNode = element.dcg(TextLineFormatCollection.b("", 11), element.NamespaceURI);
			if(element.dcg(ExtensionListWriter.akqa, element.NamespaceURI) != null) { ExtensionListPart = new ExtensionListWriter(); ExtensionListPart.akqb(element); }
			if(element.dcg(ShapeTreeWriter.fsk, element.NamespaceURI) != null) { ShapeTreePart = new ShapeTreeWriter(); ShapeTreePart.fsl(element); }
			GroupShape = (ColorModeSettings)(object)element.dcg(TextLineFormatCollection.b("", 11), element.NamespaceURI);
			if(element.dcg(ChartPropertiesBlock.aewy, element.NamespaceURI) != null) { SlideSizePart = new ChartPropertiesBlock(); SlideSizePart.aewz(element); }
			// This part is built with a null IActiveSlide and is given the lookup name and
			// namespace explicitly. WriteDocument passes them back the same way.
			if(element.dcg(TextLineFormatCollection.b("", 11), element.NamespaceURI) != null)
			{
				ActiveSlidePart = new ActiveSlideWriter((IActiveSlide)null);
				ActiveSlidePart.atoe(element, TextLineFormatCollection.b("", 11), element.NamespaceURI);
			}
			if(element.dcg(ThemeWriter.dos, element.NamespaceURI) != null) { ThemePart = new ThemeWriter(); ThemePart.dot(element); }
		}
		/// <summary>
		/// Call this after DispatchElement. The write calls run in a fixed order, and reordering
		/// them can reorder the root's children.
		/// </summary>
		internal void WriteDocument(IXmlContainer document)
		{
			StringReader reader = new StringReader(SlideXmlTemplate);
			document.Load(new XmlTextReader(reader));
			// Uses the template's second top-level node as the root, so the template must produce
			// at least two.
			ElementNode Diagram = (ElementNode)(object)document.ChildNodes[1];
			if(TimingPart != null) TimingPart.WriteToggle(Diagram);
			if(NotesPart != null) NotesPart.WriteTextAttribute(Diagram);
			if(ShapeTreePart != null) ShapeTreePart.fsm(Diagram);
			if(SlideSizePart != null)
			{
				// Builds a container with two children: the first gets two attributes and aewx +
				// 100, the second gets aewx. With aewx = 5 they receive 105 and 5.
				ElementNode parent = Diagram.dch(TextLineFormatCollection.b("", 7), TextLineFormatCollection.b("", 7));
				ElementNode Title = parent.dch(TextLineFormatCollection.b("", 7), TextLineFormatCollection.b("", 7));
				string Language = TextLineFormatCollection.b("", 7);
				Title.SetAttribute(TextLineFormatCollection.b("", 7), Language);
				Title.SetAttribute(TextLineFormatCollection.b("", 7), TextLineFormatCollection.b("", 7));
				// The first child's namespace is the Language string set as an attribute above.
				// The second child below uses the root's namespace.
				ElementNode Overlay = Title.dch(TextLineFormatCollection.b("", 7), Language);
				Overlay.dch(TextLineFormatCollection.b("", 7), "", SlideSizePart.aewx + 100);
				Title = parent.dch(TextLineFormatCollection.b("", 7), TextLineFormatCollection.b("", 7));
				Overlay = Title.dch(TextLineFormatCollection.b("", 7), Diagram.NamespaceURI);
				Overlay.dch(TextLineFormatCollection.b("", 7), "", SlideSizePart.aewx);
			}
			if(BackgroundPart != null) BackgroundPart.WriteAttributes(Diagram);
			if(LayoutPart != null) LayoutPart.WriteItems(Diagram);
			if(ExtensionListPart != null) ExtensionListPart.akqc(Diagram);
			if(TextBodyPart != null) TextBodyPart.aewr(Diagram);
			// The stored nodes are appended directly rather than written by a serializer.
			if(GroupShape != null) Diagram.AppendChild((XmlNode)(object)GroupShape);
			if(ActiveSlidePart != null) ActiveSlidePart.atof(Diagram, TextLineFormatCollection.b("", 7), Diagram.NamespaceURI);
			if(ColorSchemePart != null) ColorSchemePart.avwp(Diagram);
			if(PendingChild != null) Diagram.AppendChild(PendingChild);
			if(ThemePart != null) ThemePart.dou(Diagram);
			if(PendingNode != null) Diagram.AppendChild(PendingNode);
		}
	}
}
