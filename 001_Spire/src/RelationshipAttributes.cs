/*
 * Gives access to attributes of an XML element, each named by a TextLineFormatCollection.b string.
 * The alt-text and owner accessors use the element's own namespace. The lookup and default
 * accessors use the static LookupKey as their namespace URI.
 */
using Spire.Presentation.Collections;
using System.Xml;

internal class RelationshipAttributes : XmlElementBase
{
	internal static readonly string DefaultKey;

	/// <summary>
	/// Used as a namespace URI by the lookup and default accessors, not as an attribute name.
	/// </summary>
	internal static readonly string LookupKey;

	public RelationshipAttributes(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetAltText()
	{
		// Uses the NamespaceURI supplied at construction, so an attribute with the same name under
		// another namespace is not found here.
		return base.GetAttribute(TextLineFormatCollection.b("", 6), this.NamespaceURI);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetAltText(string value)
	{
		base.SetAttribute(TextLineFormatCollection.b("", 18), this.NamespaceURI, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetOwnerName()
	{
		// Follows the same namespace rule as the alt-text pair.
		return base.GetAttribute(TextLineFormatCollection.b("", 4), this.NamespaceURI);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetOwnerName(string value)
	{
		base.SetAttribute(TextLineFormatCollection.b("", 12), this.NamespaceURI, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetLookupValue()
	{
		// The lookup is namespaced: an attribute with this local name but no namespace, or a
		// different one, is not matched.
		return base.GetAttribute(TextLineFormatCollection.b("", 18), RelationshipAttributes.LookupKey);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLookupValue(string value)
	{
		base.SetAttribute(TextLineFormatCollection.b("", 2), RelationshipAttributes.LookupKey, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetLookupKey()
	{
		return base.GetAttribute(TextLineFormatCollection.b("", 3), RelationshipAttributes.LookupKey);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLookupKey(string value)
	{
		base.SetAttribute(TextLineFormatCollection.b("", 17), RelationshipAttributes.LookupKey, TextLineFormatCollection.b("", 17));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetDefaultKey()
	{
		return base.GetAttribute(TextLineFormatCollection.b("", 6), RelationshipAttributes.LookupKey);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetDefaultKey(string value)
	{
		base.SetAttribute(TextLineFormatCollection.b("", 16), RelationshipAttributes.LookupKey, TextLineFormatCollection.b("", 16));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetDefaultValue()
	{
		return base.GetAttribute(TextLineFormatCollection.b("", 16), RelationshipAttributes.LookupKey);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetDefaultValue(string value)
	{
		base.SetAttribute(TextLineFormatCollection.b("", 12), RelationshipAttributes.LookupKey, TextLineFormatCollection.b("", 12));
	}

	static RelationshipAttributes()
	{
		RelationshipAttributes.DefaultKey = TextLineFormatCollection.b("", 7);
		RelationshipAttributes.LookupKey = TextLineFormatCollection.b("", 7);
	}
}
