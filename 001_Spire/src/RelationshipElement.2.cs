/// <summary>
/// Reads a relationship's label, id and target from this element's attributes. TargetName returns
/// the last path segment of the target, and ResolveValue joins the id onto the owning
/// SlideXmlDocument's ᜁ path and collapses marker segments.
/// </summary>
internal class RelationshipElement :System.Xml.XmlElement {

	private static readonly char[] PathSeparators;
	internal static readonly string Marker = Spire.Presentation.Collections.TextLineFormatCollection.b("",3);

	public RelationshipElement(string prefix, string localName, string namespaceURI, System.Xml.XmlDocument document) : 
			base(prefix, localName, namespaceURI, document) {
	}

	public string Label() {
		return this.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("",5));
	}

	public string TargetName() {
		
		string target = this.Target();
		// For "a/b/c.xml" the result is "c.xml". A target with no '/' is returned whole.
		int index = target.LastIndexOf('/');
		if ((index < 0)) {
			return target;
		}
		return target.Substring((index + 1), (target.Length - index - 1));
	}

	public string Target() {
		return this.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("",18));
	}

	public string Id() {
		return this.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("",2));
	}

	public string ResolveValue() {
		string name = this.Id();
		// An empty id, an id starting with '/', and an id containing the marker after its first
		// character are all returned unchanged.
		if ((name.Length == 0)) {
			return name;
		}
		if ((name[0] == '/')) {
			return name;
		}
		if ((name.IndexOf(Spire.Presentation.Collections.TextLineFormatCollection.b("",7)) > 0)) {
			return name;
		}
		// The cast throws InvalidCastException if the owner document is not a SlideXmlDocument.
		string[] parts = (((SlideXmlDocument)(this.OwnerDocument)).ᜁ + ('/' + name)).Split(RelationshipElement.PathSeparators);
		for (int d = 0
		; (d < parts.Length); d = (d + 1)) {
			// A segment equal to the marker is cleared together with the nearest earlier segment
			// that is not null. The backward search stops at index 0.
			if ((parts[d] == Spire.Presentation.Collections.TextLineFormatCollection.b("",7))) {
				parts[d] = null;
				int previous = (d - 1);
				while (((previous > 0) 
							&& (parts[previous] == null))) {
					previous = (previous - 1);
				}
				parts[previous] = null;
			}
		}
		name = "";
		string[] items = parts;
		for (int e = 0
		; (e < items.Length); e = (e + 1)) {
			string item = items[e];
			// The path is rebuilt by putting the same marker string before each remaining
			// non-empty segment.
			if (((item != null) 
						&& (item.Length > 0))) {
				name = (name 
							+ (Spire.Presentation.Collections.TextLineFormatCollection.b("",7) + item));
			}
		}
		return name;
	}

	static RelationshipElement() {
		RelationshipElement.PathSeparators = new char[] {
				'/'};
	}
}
