/*
 * An element node type that passes its prefix, name, namespace and owning XmlDocument straight to
 * the base class. It also holds a one-entry static Names array, built once when the type loads.
 */
using System.Xml;

internal class PresentationXmlPart : ElementNode {

	internal static readonly string[] Names;

	public PresentationXmlPart(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document) {
	}

	static PresentationXmlPart() {
		Names = new string[] {
		Spire.Presentation.Collections.AnimationEffectCollection.b("", 12)
	};
	}
}
