/*
 * Reads and writes attributes of an XML element through XmlElement.GetAttribute, SetAttribute or
 * the base helper drn. The names come from static fields filled in by the static constructor, or
 * from the literals "a" and "title". Each method name has a getter and a setter overload.
 */
using System;
using System.Xml;

internal class StringAttributeElement : XmlElementBase
{
	public StringAttributeElement(System.String prefix, System.String localName, System.String namespaceUri, XmlDocument document)
		: base(prefix, localName, namespaceUri, document)
	{
	}

[System.Runtime.CompilerServices.SpecialName]
	public System.String PrimaryAttribute()
	{
	return this.drn(DefaultValue, NamespaceURI, "");
	}
[System.Runtime.CompilerServices.SpecialName]
	public void TertiaryAttribute(System.String A_0){
		// The three-argument XmlElement.SetAttribute writes the attribute named by DefaultValue in
		// the element's own namespace, with the given value.
		SetAttribute(DefaultValue, NamespaceURI, A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.String SecondaryAttribute()
	{
		// The two-argument GetAttribute takes a local name and then a namespace URI. It reads the
		// DefaultValue attribute in the namespace held by AttributeName, and returns an empty
		// string when it is absent.
		return GetAttribute(DefaultValue, AttributeName);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void PrimaryAttribute(String value)
	{
		SetAttribute(DefaultValue, AttributeName, DefaultValue);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.String LabelAttribute()
	{
		return GetAttribute("a", AttributeName);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void LabelAttribute(System.String value_Renamed)
	{
		SetAttribute("title", AttributeName, value_Renamed);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.String ValueAttribute()
	{
		return GetAttribute("title", AttributeName);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SecondaryAttribute(System.String value_Renamed)
	{
		SetAttribute("title", AttributeName, "title");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.String TertiaryAttribute()
	{
		return GetAttribute("title", AttributeName);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void ValueAttribute(System.String value_Renamed)
	{
		SetAttribute("title", AttributeName, "title");
	}

	//********* Declare the Attributes *********************
	internal static readonly System.String DefaultValue;
	internal static readonly System.String AttributeName;
	internal static readonly System.String DefaultNamespace;
	/// <summary>
	/// Runs once before the type is first used, so every method sees these names already set.
	/// </summary>
	static StringAttributeElement()
	{
		DefaultValue = "align";
		AttributeName = "title";
		DefaultNamespace = "lang";
	}
}
