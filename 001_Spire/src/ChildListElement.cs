/*
 * Wraps an XML element whose string and boolean attributes are read and written through getter and
 * setter pairs, and which keeps selected child elements in a list. ProcessDescendants runs the
 * base processing first. It then collects the children matching two names in this element's
 * namespace into children. GetChildren returns that same list instance, so changes made by callers
 * show up here.
 */
using Spire.Presentation.Collections;
using System.Collections;
using System.Xml;

internal class ChildListElement : PresentationXmlElement2
{
    internal static readonly string LabelAttributeName = AnimationEffectCollection.b("", 0x13);
    internal static readonly string TitleAttributeName = AnimationEffectCollection.b("", 0x13);
    /// <summary>
    /// Filled only by ProcessDescendants, which never clears it, so a second call appends the
    /// matched elements again.
    /// </summary>
    private ArrayList children = new ArrayList();

    public ChildListElement(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
    {
    }

    internal override void ProcessDescendants()
    {
        base.ProcessDescendants();
        string[] strArray = new string[] { AnimationEffectCollection.b("", 9), AnimationEffectCollection.b("", 9) };
        // Only children in this element's own namespace are collected.
        foreach (PresentationXmlElement2 spr in this.GetChildElementsByNames(strArray, this.NamespaceURI))
        {
            this.children.Add(spr);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetLabel()
    {
        // The label and title accessors pass LabelAttributeName as the namespace argument, not
        // NamespaceURI.
        return this.GetAttribute(AnimationEffectCollection.b("", 13), LabelAttributeName);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTitle(string value)
    {
        this.SetAttribute(AnimationEffectCollection.b("", 15), LabelAttributeName, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetTitle()
    {
        return this.GetAttribute(AnimationEffectCollection.b("", 11), LabelAttributeName);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLabel(string value)
    {
        this.SetAttribute(AnimationEffectCollection.b("", 7), LabelAttributeName, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsVisible()
    {
        // Reads as false when the attribute is missing, per the default passed here.
        return this.GetBoolAttribute(AnimationEffectCollection.b("", 0x10), this.NamespaceURI, false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsVisible(bool value)
    {
        this.SetBoolAttribute(AnimationEffectCollection.b("", 8), this.NamespaceURI, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ArrayList GetChildren()
    {
        return this.children;
    }
}
