/*
 * Exposes the element's align attribute as an ElementKind value. Reading and writing both go
 * through the base helpers drn and dro. Each call passes the attribute name, the element's own
 * namespace and the shared NameValues list.
 */
using System;
using System.Xml;

internal class EnumAttributeElement : XmlElementBase
{
	public EnumAttributeElement(System.String prefix, System.String localName, System.String namespaceUri, XmlDocument document)
		: base(prefix, localName, namespaceUri, document)
	{
	}

[System.Runtime.CompilerServices.SpecialName]
	public ElementKind Kind()
	{
	// The helper's result is narrowed to sbyte before the enum cast, matching the sbyte the setter
	// passes to dro.
	return ((ElementKind) (sbyte)drn(NameValues, "align", NamespaceURI, 9));
	}
[System.Runtime.CompilerServices.SpecialName]
	public void Kind(ElementKind value)
	{
	dro(NameValues, "align", NamespaceURI, (sbyte) value);
	}

	//********* Declare the Attributes *********************
	internal static readonly NameList NameValues = new NameList(new System.String[]{"top", "TOP", "middle", "MIDDLE", "bottom", "BOTTOM", "left", "LEFT", "center", "CENTER", "right", "RIGHT", "justify", "JUSTIFY", "char"});
	internal static readonly System.String Label = "align";
}
