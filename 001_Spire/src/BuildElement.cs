/*
 * Declares an XML element type for presentation documents whose tag string is set once in the
 * static constructor; the instance constructor only passes its arguments to the base.
 */
using System.Xml;

internal class BuildElement : PresentationXmlElement2 {
	internal static readonly string
	ElementTag;
	static BuildElement (){
		ElementTag = Spire.Presentation.Collections.AnimationEffectCollection.b("", 7);
	}
    public BuildElement(string prefix, string localName, string namespaceUri, System.Xml.XmlDocument document) : base(prefix, localName, namespaceUri, document)
    {
    }
}
