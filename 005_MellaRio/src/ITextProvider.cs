/// <summary>
/// Object that returns its content as a single string.
/// </summary>
internal interface ITextProvider
{
    // Methods
    string GetText();
}
