internal partial class FlagSerializer
{
    internal static string FlagElementName;
    /// <summary>
    /// Defaults to true until ReadFlag runs or the field is set.
    /// </summary>
    internal bool IsEnabled = true;

    internal void ReadFlag(ElementNode element)
    {
        element = element.FindChild(FlagElementName, element.NamespaceURI);
        // A missing attribute reads as true, the same as the field's default.
        IsEnabled = element.GetBoolAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), "", true);
    }

    internal void WriteFlag(ElementNode element)
    {
        // WriteFlag always adds the flag element and writes IsEnabled explicitly, even when it is
        // true.
        element = element.AddChild(FlagElementName, element.NamespaceURI);
        element.SetBoolAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), "", IsEnabled);
    }

    static FlagSerializer()
    {
        FlagElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 3);
    }
}
