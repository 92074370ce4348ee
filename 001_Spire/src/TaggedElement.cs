/*
 * An XmlElement subclass with a static tag name and a method that removes element nodes found by a
 * search across this element's namespace.
 */
using System.Xml;
using Spire.Presentation.Collections;

	internal class TaggedElement : XmlElement 
	{
		internal static readonly string TagName = AnimationEffectCollection.b("", 17);

		public TaggedElement(string prefix, string localname, string nsURI, XmlDocument doc)
			: base(prefix, localname, nsURI, doc)
		{
		}

        public void RemoveChildrenByTagName()
        {
            XmlNode[] childrenElementNodes;
            // The "*" name matches every descendant element in this element's namespace URI. The
            // list that comes back is live and shrinks as nodes are removed, so the matches are
            // first copied into an array; removing straight from the list would skip every other
            // node.
            XmlNodeList childs = GetElementsByTagName("*", this.NamespaceURI);
            childrenElementNodes = new XmlNode[childs.Count];

            //backup children element nodes
            for (int i = 0; i < childs.Count; i++)
                childrenElementNodes[i] = childs[i];

            //remove all children nodes.
            for (int i = 0; i < childrenElementNodes.Length; i++)
            {
                XmlNode childNode = childrenElementNodes[i];
                RemoveChild(childNode);
            }
        }
	}
