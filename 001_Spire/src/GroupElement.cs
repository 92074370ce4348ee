/*
 * XML element node tagged "ext". Initialize runs base setup first and then passes "extLst" with
 * this node's namespace to __n7902699be42c8a8e46fbbb45. GetGroupChild casts the result of bbg with
 * an empty name to SlideWriter, so a result of another type throws InvalidCastException.
 */
using System.Xml;

internal class GroupElement : ElementNode
{
	internal static readonly string GroupTag;

	public GroupElement(string A_0, string A_1, string A_2, XmlDocument A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override void Initialize()
	{
		base.Initialize();
		string namespaceURI = this.NamespaceURI;
		__n7902699be42c8a8e46fbbb45("extLst", namespaceURI);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SlideWriter GetGroupChild()
	{
		return (SlideWriter)bbg("", NamespaceURI);
	}

	static GroupElement()
	{
		GroupTag = "ext";
	}
}
