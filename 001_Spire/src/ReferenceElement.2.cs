/*
 * XmlNodeBase subclass tagged "mc". Its Initialize passes externalRef, legacyTxbx and
 * legacyDrawing, in that order and with its own namespace, to __n7902699be42c8a8e46fbbb45, and
 * runs base initialization only afterwards, while the ElementNode subclasses here call base first.
 */
using System.Xml;

internal class ReferenceElement : XmlNodeBase
{
	internal static readonly string ReferenceTag;

	public ReferenceElement(string A_0, string A_1, string A_2, XmlDocument A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override void Initialize()
	{
		__n7902699be42c8a8e46fbbb45("externalRef", NamespaceURI);
		__n7902699be42c8a8e46fbbb45("legacyTxbx", NamespaceURI);
		__n7902699be42c8a8e46fbbb45("legacyDrawing", NamespaceURI);
		base.Initialize();
	}

	static ReferenceElement()
	{
		ReferenceTag = "mc";
	}
}
