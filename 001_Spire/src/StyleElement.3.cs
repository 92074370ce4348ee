/*
 * An XML element exposing a string attribute and a HatchMode value. The HatchMode is stored as an
 * attribute converted to and from an integer through the static DefaultTable of four names. The
 * table and DefaultKey are built once in the static constructor, before any accessor can use them.
 */
using System.Xml;
using Spire.Presentation.Collections;
internal class StyleElement : PresentationXmlElement2
{
    internal static readonly IndexedNames DefaultTable;
    internal static readonly string DefaultKey;
    public StyleElement(string Parameter_0, string Parameter_1, string Parameter_2, XmlDocument Parameter_3) : base(Parameter_0, Parameter_1, Parameter_2, Parameter_3)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string GetValue()
    {
        return GetStringAttribute(AnimationEffectCollection.getPath(0), this.NamespaceURI, "");
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetValue(string Value)
    {
        SetAttribute(AnimationEffectCollection.getPath(14), this.NamespaceURI, Value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public HatchMode GetFlags()
    {
        // The int is cast straight to HatchMode, with 0 passed as the fallback argument. The cast
        // does not check that the result is a defined HatchMode member.
        return (HatchMode)GetConvertedIntAttribute(DefaultTable, AnimationEffectCollection.getOrigin(11), this.NamespaceURI, 0);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetFlags(HatchMode VarValue)
    {
        SetConvertedIntAttribute(DefaultTable, AnimationEffectCollection.getOrigin(18), this.NamespaceURI, (int)VarValue);
    }
    static StyleElement()
    {
        // The four names go into IndexedNames in this order, and the same table serves both
        // reading and writing the flags.
        string[] names = new string[4];
        names[0] = AnimationEffectCollection.getParent(4);
        names[1] = AnimationEffectCollection.getLayout(4);
        names[2] = AnimationEffectCollection.getAnotherSlide(4);
        names[3] = AnimationEffectCollection.getAnimatePartName(4);
        DefaultTable = new IndexedNames(names);
        DefaultKey = AnimationEffectCollection.getPath(4);
    }
}
