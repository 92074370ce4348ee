/*
 * An XML element node that writes its own child markup. WriteAnimationXml joins four format
 * templates and the BaseNames entries into one string, loads it as the inner XML of a child
 * element, then prunes that child. RemoveMatchingChildren removes at most one same-named child
 * whose inner element text equals a MatchValues entry, then runs the base pass. The typed
 * accessors cast the results of the inherited lookups bbg and bbi.
 */
using System.Xml;
using System.Text;

internal class SlideWriter : ElementNode {
    private const float LargeOffset = 504.8f, SmallOffset = 123.6f;

    /// <summary>
    /// All four templates start as the same string; they are internal fields, so a caller can
    /// replace them before calling WriteAnimationXml.
    /// </summary>
    public SlideWriter(string prefix, string localName, string namespaceURI, XmlDocument doc) : base(prefix, localName, namespaceURI, doc) {
        PrefixFormat = spr304.rhp;
        ItemFormat = spr304.rhp;
        SeparatorFormat = spr304.rhp;
        ClosingFormat = spr304.rhp;
    }

    public ReferenceElement ShapeChild() {
         return ((ReferenceElement)(this.bbg(ReferenceElement.ReferenceTag, this.NamespaceURI))); 
    }
    
    public AnimationElement AnimationChild() {
        return ((AnimationElement)(this.bbg(AnimationElement.izi, this.NamespaceURI)));
    }
        
    public ElementNode[] Children() {
        return this.bbi(ChildNames, this.NamespaceURI);
    }

    internal void WriteAnimationXml(float A_0, float A_1, uint A_2, string A_3) {
        // closeTagNS holds the prefix bound to this node's own namespace and elemNS the prefix
        // bound to spr5186.izo; they become format arguments {0} and {1}.
        string @namespace = this.NamespaceURI, openTagNS = spr5186.izo, closeTagNS = this.GetPrefixOfNamespace(@namespace), elemNS = this.GetPrefixOfNamespace(openTagNS);
        ElementNode elem = this.__n7902699be42c8a8e46fbbb45(spr5186.izo, this.NamespaceURI);
        long cx = 127000, cy = 254000;
        StringBuilder txBody = new StringBuilder();
        // Every template gets the same six arguments, so each may use any of {0} to {5}; with one
        // BaseNames entry the result is Prefix, Item, the entry, Separator, Closing, in that
        // order.
        txBody.AppendFormat(PrefixFormat, closeTagNS, elemNS, A_2, A_3, cx, cy);
        foreach (string text in BaseNames) {
            txBody.AppendFormat(ItemFormat, closeTagNS, elemNS, A_2, A_3, cx, cy);
            // Entries are appended as they are, not formatted, so braces in them are not treated
            // as placeholders.
            txBody.Append(text);
            txBody.AppendFormat(SeparatorFormat, closeTagNS, elemNS, A_2, A_3, cx, cy);
        }

        txBody.AppendFormat(ClosingFormat, closeTagNS, elemNS, A_2, A_3, cx, cy);
        // Assigning InnerXml parses the string, so it must be well-formed XML or XmlException is
        // thrown; pruning runs only after the new children exist.
        elem.InnerXml = txBody.ToString();
        elem.RemoveMatchingChildren();
    }
    
    internal override void RemoveMatchingChildren() {
        if ((this.LocalName == spr1492.izp)) {
            ElementNode c = default(ElementNode), i = default(ElementNode);
            string x = default(string);
            int y = default(int);
            bool removed = false;
            foreach (XmlNode currChild in this) {
                c = (currChild as ElementNode);
                if ((c == null)) {
                    continue;
                }
                if ((c.LocalName == spr1492.izp)) {
                    // Only children with the same local name as this node are looked into, and the
                    // text compared is that of their own same-named child.
                    i = c.bbg(spr1492.izp, this.NamespaceURI);
                    if ((i != null)) {
                        x = i.InnerText;
                        for (y = 0; (y < MatchValues.Length); y = (y + 1)) {
                            if ((x == MatchValues[y])) {
                                // Removing ends both loops at once, so enumeration never goes on
                                // over a changed child list and at most one child is removed per
                                // call.
                                this.RemoveChild(c);
                                removed = true;
                                break;
                            }
                        }
                        if (removed) {
                            break;
                        }
                    }
                }
            }
        }

        // The base pass runs whether or not anything was removed.
        base.RemoveMatchingChildren();
    }
    
    static SlideWriter() {
        ChildNames = new string[] {
                spr304.rhp,
                spr304.rhp,
                spr304.rhp,
                spr304.rhp,
                spr304.rhp};
        SecondaryNames = new string[] {
                spr304.rhp,
                spr304.rhp};
        BaseNames = new string[] {
                spr304.rhp};
        // AsArray returns its argument, so MatchValues and BaseNames are the same array instance.
        MatchValues = SlideWriter.AsArray(BaseNames);
    }
    
    private static string[] AsArray(string[] A_0) {
        return A_0;
    }
    internal string PrefixFormat;
    
    internal string ItemFormat;
    
    internal string SeparatorFormat;
    
    internal string ClosingFormat;
    
    internal static readonly string[] BaseNames;
    
    private static readonly string[] ChildNames;
    
    internal static readonly string[] SecondaryNames;
    
    private static readonly string[] MatchValues;
}
