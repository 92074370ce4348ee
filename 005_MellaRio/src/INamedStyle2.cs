/// <summary>
/// Named style with a settable name and a CharacterFormat parent style.
/// </summary>
internal interface INamedStyle2 : IStyleHolder, INamedStyle
{
    // Methods
    string Clear();
    void SetName(string name);
    CharacterFormat GetParentStyle();
    void SetParentStyle(CharacterFormat parentStyle);
}
