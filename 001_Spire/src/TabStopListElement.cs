/*
 * Wraps an XML element that holds style, bullet and shadow child writers and exposes a tab-stop
 * attribute as a list of integer pairs. CreateChildHandlers builds the three writers, each bound
 * to this element, and CommitChildren later hands the element to each writer before the base
 * commit, so the writers must exist before committing. TabStops converts between the attribute
 * text and an ArrayList of two-element int arrays.
 */
using System;
using System.Collections;
using System.Xml;

internal class TabStopListElement : XmlElementBase {
    protected StyleWriter styleWriter;
    protected BulletWriter bulletWriter;
    protected ShadowWriter shadowWriter;
    internal static readonly string tabStopsAttributeName;
    public TabStopListElement(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document) {
    }
    internal override void CreateChildHandlers() {
        base.CreateChildHandlers();
        styleWriter = new StyleWriter(this);
        bulletWriter = new BulletWriter(this);
        shadowWriter = new ShadowWriter(this);
    }
    internal override void CommitChildren() {
        // The writers run in a fixed order (style, bullet, shadow), all before the base class
        // commits its own children.
        styleWriter.atwm(this);
        bulletWriter.bbkq(this);
        shadowWriter.bbib(this);
        base.CommitChildren();
    }
    public StyleWriter Style {
        get { return styleWriter; }
        set { styleWriter = value; }
    }
    public BulletWriter Bullet {
        get { return bulletWriter; }
        set { bulletWriter = value; }
    }
    public ShadowWriter Shadow {
        get { return shadowWriter; }
        set { shadowWriter = value; }
    }
    public ArrayList TabStops {
        get {
            String text = GetAttribute(tabStopsAttributeName, this.NamespaceURI);
            ArrayList list = new ArrayList();
            // An empty attribute yields an empty list; otherwise tokens split on spaces or commas
            // are read two at a time, so "10 20 30 40" gives {10,20} and {30,40}.
            if (text != "") {
                String[] parts = text.Split(new Char[] { ' ', ',' });
                int index = 0;
                while (index < parts.Length) {
                    int[] pair = new int[2];
                    pair[0] = Convert.ToInt32(parts[index]);
                    pair[1] = Convert.ToInt32(parts[index + 1]);
                    list.Add(pair);
                    index += 2;
                }
            }
            return list;
        }
        set {
            // An empty list leaves any existing attribute untouched rather than clearing it.
            if (value.Count > 0) {
                String text = "";
                foreach (int[] pair in value) {
                    text = text + pair[0] + ' ' + ',' + pair[1] + ' ' + ' ';
                }
                SetAttribute(tabStopsAttributeName, this.NamespaceURI, text.Trim());
            }
        }
    }
    static TabStopListElement() {
        tabStopsAttributeName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 18);
    }
}
