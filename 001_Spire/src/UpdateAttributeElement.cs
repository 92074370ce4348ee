/// <summary>
/// XML element that reads and writes an "update" attribute in the element's own namespace URI,
/// using the base element's namespaced GetAttribute and SetAttribute.
/// </summary>
class UpdateAttributeElement : sprḗ
    {
        internal static readonly string[] KnownValues = new string[]{ "2", "3", "4" };

        public UpdateAttributeElement(string prefix, string localName, string namespaceUri, System.Xml.XmlDocument document) : base(prefix, localName, namespaceUri, document) {
        }

        public string Update {
            get {
                return base.GetAttribute("update", this.NamespaceURI);
            }
            set {
                base.SetAttribute("update", this.NamespaceURI, value);
            }
        }
    }
