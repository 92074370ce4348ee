/// <summary>
/// Gives access to the IDocumentPart held by the implementing object.
/// </summary>
internal interface IDocumentHolder
{
    // Methods
    IDocumentPart GetDocumentPart();
}
