/*
 * Wraps an XML element of the document tree and exposes two string attributes, value and format.
 * Each is read through drr with an empty string as the third argument and written through
 * SetAttribute, with ValueAttributeName passed as the second argument in both directions.
 */
using Spire.Presentation.Collections;

internal class RunElement : DocumentNode
{
	public RunElement(string prefix, string localName, string namespaceUri, System.Xml.XmlDocument document)
		: base(prefix, localName, namespaceUri, document)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetValue()
	{
		return drr(TextLineFormatCollection.b("", 0), ValueAttributeName, "");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetValue(string value)
	{
		SetAttribute(TextLineFormatCollection.b("", 19), ValueAttributeName, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetFormat()
	{
		return drr(TextLineFormatCollection.b("", 1), ValueAttributeName, "");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFormat(string value)
	{
		SetAttribute(TextLineFormatCollection.b("", 3), ValueAttributeName, value);
	}

	/// <summary>
	/// Runs before the type is first used, so ValueAttributeName is set before any accessor passes
	/// it on.
	/// </summary>
	static RunElement()
	{
		TypeAttributeName = TextLineFormatCollection.b("", 18);
		ValueAttributeName = TextLineFormatCollection.b("", 18);
	}

	internal static readonly string TypeAttributeName;

	internal static readonly string ValueAttributeName;
}
