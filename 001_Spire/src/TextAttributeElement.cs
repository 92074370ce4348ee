using Spire.Presentation.Collections;
using System.Xml;

internal class TextAttributeElement : PresentationXmlElement2
{
    internal static readonly string DefaultAttributeName = AnimationEffectCollection.b("", 1);
    internal static readonly string AttributeName = AnimationEffectCollection.b("", 1);

    public TextAttributeElement(string A_0, string A_1, string A_2, XmlDocument A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetPrimaryValue()
    {
        return this.GetStringAttribute(AnimationEffectCollection.b("", 3), AttributeName, "");
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPrimaryValue(string A_0)
    {
        this.SetAttribute(AnimationEffectCollection.b("", 13), AttributeName, A_0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetSecondaryValue()
    {
        return this.GetStringAttribute(AnimationEffectCollection.b("", 5), AttributeName, "");
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSecondaryValue(string A_0)
    {
        this.SetAttribute(AnimationEffectCollection.b("", 14), AttributeName, A_0);
    }
}
