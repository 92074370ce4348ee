/*
 * Holds the optional child parts of one element: the constructor reads them through ReadChildren,
 * and WriteChildren later writes them into a target element. Each part that bbg finds under the
 * source element, in the source's own namespace, gets its own serializer that parses it, while two
 * parts keep the found node itself so it can be appended again. Parts that are absent on read stay
 * null and are skipped on write, and the write order differs from the read order.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class ChildElementsSerializer
{
	internal ChartXmlSerializer ChartSerializer;
	internal ElementNode PendingElement;
	internal SoundEffectNode TableSerializer;
	internal ComponentSerializer HyperlinkSerializer;
	internal ExtensionElement ExtensionElement;
	internal TextFrame2 TimingSerializer;

	internal ChildElementsSerializer(ElementNode element)
	{
		this.ReadChildren(element);
	}

	internal void ReadChildren(ElementNode element)
	{
		// Each check calls bbg once to test for the child; the matching serializer is then handed
		// the parent element rather than the found child.
		if (element.bbg(ChartXmlSerializer.cuy, element.NamespaceURI) != null)
		{
			this.ChartSerializer = new ChartXmlSerializer();
			this.ChartSerializer.cva(element);
		}
		// The raw node is stored as is; it stays null when bbg finds nothing, and WriteChildren
		// then skips it.
		this.PendingElement = element.bbg(AnimationEffectCollection.b("", 8), element.NamespaceURI);
		if (element.bbg(SoundEffectNode.nsf, element.NamespaceURI) != null)
		{
			this.TableSerializer = new SoundEffectNode();
			this.TableSerializer.nsg(element);
		}
		if (element.bbg(ComponentSerializer.ElementName, element.NamespaceURI) != null)
		{
			this.HyperlinkSerializer = new ComponentSerializer();
			this.HyperlinkSerializer.ReadComponents(element);
		}
		// The cast through object throws InvalidCastException if the found node is not an
		// ExtensionElement, while a null result passes through as null.
		this.ExtensionElement = (ExtensionElement)(object)element.bbg(AnimationEffectCollection.b("", 8), element.NamespaceURI);
		if (element.bbg(AnimationEffectCollection.b("", 8), element.NamespaceURI) != null)
		{
			// TextFrame2 is built with a null slide and reads its properties under the key passed
			// here, which differs from the key passed to Initialize when writing.
			this.TimingSerializer = new TextFrame2((IActiveSlide)null);
			this.TimingSerializer.ReadProperties(element, AnimationEffectCollection.b("", 8), element.NamespaceURI);
		}
	}

	/// <summary>
	/// Writes only the parts found on read, in this order: sound effect node, extension, timing
	/// frame, components, chart, and the pending node last; reordering these steps changes the
	/// child order in the output.
	/// </summary>
	internal void WriteChildren(ElementNode element)
	{
		if (this.TableSerializer != null)
		{
			this.TableSerializer.nsh(element);
		}
		if (this.ExtensionElement != null)
		{
			element.AppendChild(this.ExtensionElement);
		}
		if (this.TimingSerializer != null)
		{
			this.TimingSerializer.Initialize(element, AnimationEffectCollection.b("", 12), element.NamespaceURI);
		}
		if (this.HyperlinkSerializer != null)
		{
			this.HyperlinkSerializer.WriteComponents(element);
		}
		if (this.ChartSerializer != null)
		{
			this.ChartSerializer.cvb(element);
		}
		if (this.PendingElement != null)
		{
			element.AppendChild(this.PendingElement);
		}
	}
}
