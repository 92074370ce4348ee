/// <summary>
/// Wraps an XML element so that each attribute name gets a typed get and set pair. Every getter
/// passes the attribute name, this element's NamespaceURI and a constant to the inherited ᜀ. Every
/// setter passes the same name and namespace, plus the new value, to ᜁ. Boolean attributes go
/// through the plain overloads. Only the "value" attribute also passes BooleanValues and goes
/// through an int, cast to and from dkt.
/// </summary>
internal class OptionsElement : sprḒ {
    /// <summary>
    /// Built once in the static constructor from the two strings "f" and "t". Only the "value"
    /// accessors pass it, ahead of the attribute name.
    /// </summary>
    internal static readonly ry BooleanValues;

    internal static readonly string StrokeColorName;

    public OptionsElement(string prefix, string localName, string namespaceUri,
       System.Xml.XmlDocument document) : base(prefix, localName, namespaceUri, document) {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public dkt GetValue() {
        // Passes the constant 0 and casts the int that comes back to dkt. GetValueKind makes
        // exactly the same call.
        return (dkt)ᜀ(BooleanValues, "value", this.NamespaceURI, 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetValue(dkt value) {
        // Casts the dkt to int before passing it, the reverse of the cast in GetValue.
        // SetValueKind passes the same arguments, so both setter pairs address the one "value"
        // attribute.
        ᜁ(BooleanValues, "value", this.NamespaceURI, (int)value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIncreasing() {
        return ᜀ("increasing", this.NamespaceURI, false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIncreasing(bool value) {
        ᜁ("increasing", this.NamespaceURI, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetFill() {
        return ᜀ("fill", this.NamespaceURI, false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFill(bool value) {
        ᜁ("fill", this.NamespaceURI, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetNodeTextColor() {
        // Unlike increasing and fill, this getter passes true as its constant, as do GetWordArt
        // and GetHidden. Every other boolean getter here passes false.
        return ᜀ("nodeTextColor", this.NamespaceURI, true);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetNodeTextColor(bool value) {
        ᜁ("nodeTextColor", this.NamespaceURI, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetFromWordArt() {
        return ᜀ("fromWordArt", this.NamespaceURI, false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFromWordArt(bool value) {
        ᜁ("fromWordArt", this.NamespaceURI, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetWordArt() {
        return ᜀ("wordArt", this.NamespaceURI, true);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetWordArt(bool value) {
        ᜁ("wordArt", this.NamespaceURI, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetHidden() {
        return ᜀ("hidden", this.NamespaceURI, true);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetHidden(bool value) {
        ᜁ("hidden", this.NamespaceURI, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetV3Ext() {
        return ᜀ("v3ext", this.NamespaceURI, false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetV3Ext(bool value) {
        ᜁ("v3ext", this.NamespaceURI, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsComment() {
        return ᜀ("iscomment", this.NamespaceURI, false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsComment(bool value) {
        ᜁ("iscomment", this.NamespaceURI, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetModal() {
        return ᜀ("modal", this.NamespaceURI, false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetModal(bool value) {
        ᜁ("modal", this.NamespaceURI, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public dkt GetValueKind() {
        // Same arguments as GetValue, so both getters read through the same attribute name,
        // "value", with the same "f"/"t" list.
        return (dkt)ᜀ(BooleanValues, "value", this.NamespaceURI, 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetValueKind(dkt value) {
        ᜁ(BooleanValues, "value", this.NamespaceURI, (int)value);
    }
    /// <summary>
    /// Runs once before the type is first used, so BooleanValues is in place before any accessor
    /// can pass it.
    /// </summary>
    static OptionsElement() {
        BooleanValues = new ry(new string[] {
                    "f",
                    "t"});
        StrokeColorName = "strokecolor";
    }
}
