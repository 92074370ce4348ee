internal partial class ElementBridge : XmlPart
{
    /// <summary>
    /// Builds one registry shared by every instance: ElementNode is passed as the default type, and
    /// PresentationXmlPart is registered under the first name in
    /// AnimationEffectElement4.ElementNames.
    /// </summary>
    static ElementBridge()
    {
        int key = 7;
        ElementBridge.poi = new ElementConstructorRegistry(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), typeof(ElementNode));
        ElementBridge.poi.RegisterConstructor(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), AnimationEffectElement4.ElementNames[0], typeof(PresentationXmlPart));
    }
    public ElementBridge(PresentationPackage _effect) : base(_effect)
    {
        this.poj = new QuickStyleLoader();
    }
    /// <summary>
    /// enumList hands back that shared static registry.
    /// </summary>
    protected override ElementConstructorRegistry enumList
    {
        get
        {
            return ElementBridge.poi;
        }
    }
    internal override void Bind()
    {
        // The loader writes the style from hs() before base binding runs.
        this.poj.WriteStyle(this.hs());
        base.Bind();
    }
    internal override void parseAnimSec()
    {
        base.parseAnimSec();
    }
}
