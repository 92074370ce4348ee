/// <summary>
/// Paired getters and setters for an object, a flag, text, enabled and visible state, plus
/// read-only owner and parent accessors.
/// </summary>
internal interface IPropertyBag
{
    object GetObject();
    void SetObject(object value);
    bool GetFlag();
    void SetFlag(bool value);
    string GetText();
    void SetText(string value);
    bool GetEnabled();
    void SetEnabled(bool value);
    bool GetVisible();
    void SetVisible(bool value);
    sprⷯ GetOwner();
    IPropertyBag GetParent();
}
