/*
 * Declares an XML element type for presentation documents with a static name string set once in
 * the static constructor; the instance constructor only passes its arguments to the base.
 */
using System.Xml;

internal class SubEffectElement : PresentationXmlElement2 {
	internal static readonly string
	PrefixName;
	static SubEffectElement (){
		PrefixName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 18);
	}
    public SubEffectElement(string prefix, string localName, string namespaceUri, System.Xml.XmlDocument document) : base(prefix, localName, namespaceUri, document)
    {
    }
}
