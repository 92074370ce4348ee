internal partial class SpacingSerializer
{
    internal static string SpacingElementName = string.Empty;
    /// <summary>
    /// Starts at 100, which is the same default passed to ReadInt, so an instance that has never
    /// been read matches that fallback.
    /// </summary>
    internal int Spacing = 100;
    internal void ReadSpacing(ElementNode A_0)
    {
        this.Spacing = A_0.GetChild(SpacingSerializer.SpacingElementName, A_0.NamespaceURI).ReadInt(string.Empty, string.Empty, 100);
    }

    internal void WriteSpacing(ElementNode A_0)
    {
        // WriteInt also receives 100 alongside the current value.
        A_0.AddChild(SpacingSerializer.SpacingElementName, A_0.NamespaceURI).WriteInt(string.Empty, string.Empty, this.Spacing, 100);
    }

}
