/*
 * Wraps an XML element whose accessors read and write attributes on it, each attribute name coming
 * from TextLineFormatCollection.b. Plain string accessors go straight to the attribute, using
 * either the element's own namespace or LocalNamespace. Three setters also keep the object they
 * were given in a private field and write a string taken from that object into an attribute. The
 * matching getters hand back only the cached object and never rebuild it from the XML.
 */
using Spire.Presentation.Collections;
using System.Xml;

internal class AttributeContainer : XmlElementBase
{
	/// <summary>
	/// Cached target of SetLinkTarget; it stays null until that setter runs on this instance, even
	/// if the attribute is already present in loaded XML.
	/// </summary>
	private DocumentElement linkTarget;

	private ItemListElement rangeValue;

	private ContextValue contextValue;

	internal static readonly string PrimaryNamespace;

	internal static readonly string SecondaryNamespace;

	internal static readonly string TertiaryNamespace;

	/// <summary>
	/// Namespace URI passed by the caption, range, description, note and hint accessors instead of
	/// the element's own NamespaceURI.
	/// </summary>
	internal static readonly string LocalNamespace;

	internal static readonly string DefaultNamespace;

	public AttributeContainer(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetLabelText()
	{
		// Reads from the element's own namespace, so the result depends on the NamespaceURI given
		// to the constructor.
		return base.GetAttribute(TextLineFormatCollection.b("", 7), this.NamespaceURI);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLabelText(string value)
	{
		base.SetAttribute(TextLineFormatCollection.b("", 3), this.NamespaceURI, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetSummary()
	{
		return base.GetAttribute(TextLineFormatCollection.b("", 8), this.NamespaceURI);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public DocumentElement GetLinkTarget()
	{
		return this.linkTarget;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLinkTarget(DocumentElement value)
	{
		this.linkTarget = value;
		base.SetAttribute(TextLineFormatCollection.b("", 1), this.NamespaceURI, value.GetTitle());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetTitle()
	{
		return base.GetAttribute(TextLineFormatCollection.b("", 0), this.NamespaceURI);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTitle(string value)
	{
		base.SetAttribute(TextLineFormatCollection.b("", 0), this.NamespaceURI, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ContextValue GetContextValue()
	{
		return this.contextValue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetContextValue(ContextValue value)
	{
		this.contextValue = value;
		// The attribute holds only the string from aezr(); GetContextValue returns the cached
		// object, not a value parsed back from that text.
		base.SetAttribute(TextLineFormatCollection.b("", 19), this.NamespaceURI, value.aezr());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetCaption()
	{
		return base.GetAttribute(TextLineFormatCollection.b("", 13), AttributeContainer.LocalNamespace);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ItemListElement GetRangeValue()
	{
		return this.rangeValue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetRangeValue(ItemListElement value)
	{
		this.rangeValue = value;
		// Stores the item's Label in the LocalNamespace attribute, while GetRangeValue returns the
		// cached object.
		base.SetAttribute(TextLineFormatCollection.b("", 16), AttributeContainer.LocalNamespace, value.Label);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetDescription()
	{
		return base.GetAttribute(TextLineFormatCollection.b("", 4), AttributeContainer.LocalNamespace);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetDescription(string value)
	{
		base.SetAttribute(TextLineFormatCollection.b("", 19), AttributeContainer.LocalNamespace, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetNote()
	{
		return base.GetAttribute(TextLineFormatCollection.b("", 13), AttributeContainer.LocalNamespace);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetDescriptionText(string value)
	{
		base.SetAttribute(TextLineFormatCollection.b("", 7), AttributeContainer.LocalNamespace, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetHint()
	{
		return base.GetAttribute(TextLineFormatCollection.b("", 2), AttributeContainer.LocalNamespace);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetHint(string value)
	{
		base.SetAttribute(TextLineFormatCollection.b("", 14), AttributeContainer.LocalNamespace, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetFooter()
	{
		return base.GetAttribute(TextLineFormatCollection.b("", 14), this.NamespaceURI);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFooter(string value)
	{
		base.SetAttribute(TextLineFormatCollection.b("", 17), this.NamespaceURI, value);
	}

	static AttributeContainer()
	{
		// The static constructor runs once before the type is first used, so every accessor sees
		// the namespace strings already set.
		AttributeContainer.PrimaryNamespace = TextLineFormatCollection.b("", 19);
		AttributeContainer.SecondaryNamespace = TextLineFormatCollection.b("", 19);
		AttributeContainer.TertiaryNamespace = TextLineFormatCollection.b("", 19);
		AttributeContainer.LocalNamespace = TextLineFormatCollection.b("", 19);
		AttributeContainer.DefaultNamespace = TextLineFormatCollection.b("", 19);
	}
}
