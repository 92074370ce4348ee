internal class ThreeDXmlNode  {

    // Fields
    internal ElementNode secondElement;
    internal ElementNode firstElement;
    internal static string listName;
    internal bool isEnabled = true;
    internal EffectListXml listXml;

    // The string cache under the name its readers use.
    internal EffectListXml StringCache { get { return this.listXml; } set { this.listXml = value; } }

    // Constructors
    public ThreeDXmlNode() {
    }

    // Methods
    internal void ReadXml(ElementNode element) {
        element = element.bbg(ThreeDXmlNode.listName, element.NamespaceURI);
        this.firstElement = element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 8), element.NamespaceURI);
        this.secondElement = element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 8), element.NamespaceURI);
        if (element.bbg(EffectListXml.nodeName, element.NamespaceURI) != null) {
            this.listXml = new EffectListXml();
            this.listXml.ReadXml(element);
        }
    }

    internal void WriteXml(ElementNode element) {
        element = element.__n7902699be42c8a8e46fbbb45(ThreeDXmlNode.listName, element.NamespaceURI);
        if (this.secondElement != null) {
            element.AppendChild(this.secondElement);
        }
        if (this.listXml != null) {
            this.listXml.WriteXml(element);
        }
        if (this.firstElement != null) {
            element.AppendChild(this.firstElement);
        }
    }

    // Other Methods
    static ThreeDXmlNode() {
        ThreeDXmlNode.listName = Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 8);
    }
}
internal class EffectListXml  {

    // Fields
    internal ElementNode nodeElement;
    internal System.Collections.ArrayList items;
    internal SurfaceChartAttributes presetXml;
    internal static string nodeName;

    // The points under the name their readers use.
    internal System.Collections.ArrayList Points { get { return this.items; } }

    // Constructors
    public EffectListXml() {
        this.items = new System.Collections.ArrayList();
    }

    // Methods
    internal void ReadXml(ElementNode element) {
        ElementNode[] children;
        element = element.bbg(EffectListXml.nodeName, element.NamespaceURI);
        this.nodeElement = element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 2), element.NamespaceURI);
        this.items.Clear();
        children = element.bbj(CellNode.ibz, element.NamespaceURI);
        for (int index = 0; index < children.Length; index++) {
            CellNode item = new CellNode();
            item.ica(children[index]);
            this.items.Add(item);
        }
        if (element.bbg(SurfaceChartAttributes.surfaceChartTag, element.NamespaceURI) != null) {
            this.presetXml = new SurfaceChartAttributes();
            this.presetXml.Load(element);
        }
    }

    internal void WriteXml(ElementNode element) {
        element = element.__n7902699be42c8a8e46fbbb45(EffectListXml.nodeName, element.NamespaceURI);
        if (this.presetXml != null) {
            this.presetXml.Save(element);
        }
        foreach (CellNode item in this.items) {
            item.icb(element);
        }
        if (this.nodeElement != null) {
            element.AppendChild(this.nodeElement);
        }
    }

    // Other Methods
    static EffectListXml() {
        EffectListXml.nodeName = Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 3);
    }
}
internal class ExtensionXml  {

    // Fields
    internal ExtensionElement extensionElement;
    internal static string extensionName;

    // Constructors
    public ExtensionXml() {
    }

    // Methods
    internal void ReadXml(ElementNode element) {
        element = element.bbg(ExtensionXml.extensionName, element.NamespaceURI);
        this.extensionElement = (ExtensionElement) element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 9), element.NamespaceURI);
    }

    internal void WriteXml(ElementNode element) {
        element = element.__n7902699be42c8a8e46fbbb45(ExtensionXml.extensionName, element.NamespaceURI);
        if (this.extensionElement != null) {
            element.AppendChild(this.extensionElement);
        }
    }

    // Other Methods
    static ExtensionXml() {
        ExtensionXml.extensionName = Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 16);
    }
}
