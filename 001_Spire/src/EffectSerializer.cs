/*
 * Reads and writes a wrapper element named by RootName together with up to seven optional child
 * parts. ReadXml descends into the existing RootName child and, for each child that bbg finds,
 * creates the matching serializer or keeps the raw node. WriteXml appends a fresh RootName child
 * and writes back only the parts that are non-null. Two ContentXmlSerializer instances, built with
 * false and true, are read under the same condition and written at different places in the output
 * order.
 */
using Spire.Presentation.Collections;

internal class EffectSerializer
{
	internal LineWidthSerializer StyleSerializer;
	internal ElementNode PendingNode;
	internal PercentageSerializer ListSerializer;
	internal ParagraphXmlSerializer ParagraphSerializer;
	internal EnabledElement BulletSerializer;
	internal ContentXmlSerializer ContentSerializer;
	internal ContentXmlSerializer FallbackSerializer;
	/// <summary>
	/// The static constructor sets this before any instance method runs; it names both the child
	/// looked up on read and the child created on write.
	/// </summary>
	internal static string RootName;

	internal void ReadXml(ElementNode element)
	{
		// From here on element is the RootName child; if bbg returns null, the next access to
		// NamespaceURI throws NullReferenceException.
		element = element.bbg(RootName, element.NamespaceURI);
		if (element.bbg(LineWidthSerializer.ItemName, element.NamespaceURI) != null)
		{
			this.StyleSerializer = new LineWidthSerializer();
			this.StyleSerializer.ReadWidth(element);
		}
		this.PendingNode = element.bbg(AnimationEffectCollection.b("", 11), element.NamespaceURI);
		if (element.bbg(PercentageSerializer.PercentageElementName, element.NamespaceURI) != null)
		{
			this.ListSerializer = new PercentageSerializer();
			this.ListSerializer.ReadPercentage(element);
		}
		if (element.bbg(ParagraphXmlSerializer.ucu, element.NamespaceURI) != null)
		{
			this.ParagraphSerializer = new ParagraphXmlSerializer();
			this.ParagraphSerializer.ucv(element);
		}
		if (element.bbg(EnabledElement.EnabledElementName, element.NamespaceURI) != null)
		{
			this.BulletSerializer = new EnabledElement();
			this.BulletSerializer.ReadEnabled(element);
		}
		if (element.bbg(AnimationEffectCollection.b("", 11), element.NamespaceURI) != null)
		{
			// FallbackSerializer and ContentSerializer differ only in the flag passed to
			// ContentXmlSerializer, and both parse the same element when this child exists.
			this.FallbackSerializer = new ContentXmlSerializer(false);
			this.FallbackSerializer.ucr(element);
		}
		if (element.bbg(AnimationEffectCollection.b("", 11), element.NamespaceURI) != null)
		{
			this.ContentSerializer = new ContentXmlSerializer(true);
			this.ContentSerializer.ucr(element);
		}
	}

	internal void WriteXml(ElementNode element)
	{
		// Write order: content, percentage, fallback, line width, enabled, paragraph, then the
		// pending node.
		element = element.AppendElement(RootName, element.NamespaceURI);
		if (this.ContentSerializer != null)
		{
			this.ContentSerializer.ucs(element);
		}
		if (this.ListSerializer != null)
		{
			this.ListSerializer.WritePercentage(element);
		}
		if (this.FallbackSerializer != null)
		{
			this.FallbackSerializer.ucs(element);
		}
		if (this.StyleSerializer != null)
		{
			this.StyleSerializer.WriteWidth(element);
		}
		if (this.BulletSerializer != null)
		{
			this.BulletSerializer.WriteEnabled(element);
		}
		if (this.ParagraphSerializer != null)
		{
			this.ParagraphSerializer.ucw(element);
		}
		if (this.PendingNode != null)
		{
			element.AppendChild(this.PendingNode);
		}
	}

	public EffectSerializer()
	{
	}

	static EffectSerializer()
	{
		RootName = AnimationEffectCollection.b("", 13);
	}
}
