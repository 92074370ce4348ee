/*
 * Wraps an XML element whose child elements, once its descendants have been processed, are cached
 * as an array of EnumAttributeElement. The list is built in ProcessDescendants and returned as-is
 * by GetEffects. GetLabel and SetLabel read and write a string attribute on the element's own
 * namespace.
 */
using System.Xml;
using Spire.Presentation.Collections;
internal class EffectListElement : PresentationXmlElement2
{
    private EnumAttributeElement[] animationpoints;
    internal static readonly string ContainerName;
    internal static readonly string ItemSelector;
    internal override void ProcessDescendants()
    {
        base.ProcessDescendants();
        // Children are picked by the static ItemSelector. Each match is cast at the assignment
        // below, so a child that is not an EnumAttributeElement throws InvalidCastException.
        PresentationXmlElement2[] children = GetChildElements(AnimationEffectCollection.getCT_NODE(), ItemSelector);
        // Sized to the match count, so no matches gives an empty array rather than null.
        animationpoints = new EnumAttributeElement[children.Length];
        int getIndex = 0;

        foreach (PresentationXmlElement2 ctchildnode in children)
        {
            animationpoints[getIndex] = (EnumAttributeElement)ctchildnode;
            getIndex++;
        }
    }
    public EffectListElement(string Parameter_0, string Parameter_1, string Parameter_2, XmlDocument Parameter_3) : base(Parameter_0, Parameter_1, Parameter_2, Parameter_3)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string GetLabel()
    {
        return GetStringAttribute(AnimationEffectCollection.getBldP(5), this.NamespaceURI, "");
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetLabel(string Value)
    {
        SetAttribute(AnimationEffectCollection.getBldP(9), this.NamespaceURI, Value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public EnumAttributeElement[] GetEffects()
    {
        // Returns the cached array itself, which stays null until ProcessDescendants has run.
        return animationpoints;
    }
    static EffectListElement()
    {
        ContainerName = AnimationEffectCollection.getDecay(15);
        ItemSelector = AnimationEffectCollection.getDelay(15);
    }
}
