/*
 * Wraps an XML element of the document tree and reads or writes two string attributes, offset and
 * scale, using the namespace held in AttributeNamespace. Getters read through drr with an empty
 * string as the third argument, and setters write through SetAttribute.
 */
using Spire.Presentation.Collections;

internal class ReferenceElement : DocumentNode
{
	public ReferenceElement(string prefix, string localName, string namespaceUri, System.Xml.XmlDocument document)
		: base(prefix, localName, namespaceUri, document)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetOffset()
	{
		return drr(TextLineFormatCollection.b("", 12), AttributeNamespace, "");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetOffset(string value)
	{
		SetAttribute(TextLineFormatCollection.b("", 18), AttributeNamespace, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetScale()
	{
		return drr(TextLineFormatCollection.b("", 0), AttributeNamespace, "");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetScale(string value)
	{
		SetAttribute(TextLineFormatCollection.b("", 6), AttributeNamespace, value);
	}

	/// <summary>
	/// Runs before the type is first used, so the three readonly names are set before any accessor
	/// reads AttributeNamespace.
	/// </summary>
	static ReferenceElement()
	{
		ShapeAttributeName = TextLineFormatCollection.b("", 5);
		ReferenceAttributeName = TextLineFormatCollection.b("", 5);
		AttributeNamespace = TextLineFormatCollection.b("", 5);
	}

	internal static readonly string ShapeAttributeName;

	internal static readonly string ReferenceAttributeName;

	internal static readonly string AttributeNamespace;
}
