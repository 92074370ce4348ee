/*
 * Wraps a presentation XML element that links to an AnimationNode in the owning document and keeps
 * a flattened text value. ProcessDescendants runs the base processing and then looks for an
 * element whose cwh() equals Key(). It also builds text from the children: text and whitespace
 * nodes are copied, one kind of child element becomes kqh() spaces, and another becomes a fixed
 * string. ProcessChildElements works the other way: it escapes InnerText, counts leading and
 * trailing spaces, rebuilds the trimmed text through format strings and assigns the result to
 * InnerXml. Effect() returns only what the last ProcessDescendants call matched.
 */
using System.Security;
using System.Xml;

    internal class EffectXmlElement2 : PresentationXmlElement2
    {
        public EffectXmlElement2(string aPrefix, string aName, string aUri, XmlDocument aDoc) :
            base(aPrefix, aName, aUri, aDoc)
        {
        }

        internal override void ProcessDescendants()
        {
            base.ProcessDescendants();
            // An empty key skips the search and leaves matchedEffect as it was, null unless it was
            // set earlier.
            if (Key() != "")
            {
                // Every element from the tag-name lookup is cast to AnimationNode, and the first
                // one whose cwh() equals the key is kept.
                foreach (AnimationNode element in OwnerDocument.GetElementsByTagName(__nc3ca60d654712e46aad02be2(), DocumentNamespace))
                {
                    if (element.cwh() == Key())
                    {
                        matchedEffect = element;
                        break;
                    }
                }
            }
            // text is only appended to here; a null starting value concatenates as an empty
            // string.
            foreach (XmlNode node in ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Text || node.NodeType == XmlNodeType.Whitespace)
                {
                    text += node.InnerText;
                }
                else if (node.Name == __nc3ca60d654712e46aad02be2())
                {
                    EffectKindNuThree elem = (EffectKindNuThree)node;
                    // Expands the child into kqh() spaces, so 3 gives three spaces; a negative
                    // value makes the string constructor throw ArgumentOutOfRangeException.
                    text += new string(' ', elem.kqh());
                }
                else if (node.Name == __nc3ca60d654712e46aad02be2())
                {
                    text += __nc3ca60d654712e46aad02be2();
                }
            }
        }

        internal override void ProcessChildElements()
        {
            // Escaping turns XML-special characters into entities, so the text stays literal when
            // it is assigned as markup below.
            string bufStr = SecurityElement.Escape(InnerText);
            int lineCnt = 0;
            int spaceCnt = 0;
            // Leading spaces are counted and removed one at a time; for "  ab " spaceCnt becomes
            // 2, the trailing loop then makes lineCnt 1, and "ab" is left.
            while (bufStr.Length > 0)
            {
                if (bufStr[0] == ' ')
                {
                    spaceCnt++;
                    bufStr = bufStr.Remove(0, 1);
                }
                else
                {
                    break;
                }
            }
            while (bufStr.Length > 0)
            {
                if (bufStr[bufStr.Length - 1] == ' ')
                {
                    lineCnt++;
                    bufStr = bufStr.Remove(bufStr.Length - 1, 1);
                }
                else
                {
                    break;
                }
            }
            // Each count and the trimmed text go through a format string; the leading-space format
            // is applied first, so the trailing one wraps its result.
            if (spaceCnt > 0)
            {
                bufStr = string.Format(__nc3ca60d654712e46aad02be2(), spaceCnt, bufStr);
            }
            if (lineCnt > 0)
            {
                bufStr = string.Format(__nc3ca60d654712e46aad02be2(), lineCnt, bufStr);
            }
            // A final replacement runs over the whole string; assigning InnerXml reparses it, so
            // the result must be well-formed XML or the assignment throws.
            InnerXml = bufStr.Replace(__nc3ca60d654712e46aad02be2(), __nc3ca60d654712e46aad02be2());
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string Id()
        {
            return GetStringAttribute(__nc3ca60d654712e46aad02be2(), NamespaceURI, "");
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Id(string aXmlID)
        {
            SetAttribute(__nc3ca60d654712e46aad02be2(), NamespaceURI, aXmlID);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string Key()
        {
            return GetStringAttribute(__nc3ca60d654712e46aad02be2(), NamespaceURI, "");
        }

        [System.Runtime.CompilerServices.SpecialName]
        public AnimationNode Effect()
        {
            return matchedEffect;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Effect(AnimationNode axName)
        {
            // Stores the node's cwh() value in the link attribute; matchedEffect stays unchanged
            // until ProcessDescendants runs again.
            SetAttribute(__nc3ca60d654712e46aad02be2(), NamespaceURI, axName.cwh());
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string Text()
        {
            return text;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void Text(string aValue)
        {
            text = aValue;
        }
        /// <summary>
        /// Built by ProcessDescendants or set through Text(string); this class never writes it back
        /// into the XML.
        /// </summary>
        private string text;
        internal AnimationNode matchedEffect;
        internal static readonly string ElementNamespace;
        internal static readonly string SchemaNamespace;
        internal static readonly string DocumentNamespace;
        /// <summary>
        /// Sets the namespace strings once before first use; DocumentNamespace is the one used in
        /// the AnimationNode lookup.
        /// </summary>
        static EffectXmlElement2()
        {
            ElementNamespace = __nc3ca60d654712e46aad02be2();
            SchemaNamespace = __nc3ca60d654712e46aad02be2();
            DocumentNamespace = __nc3ca60d654712e46aad02be2();
        }
    }
