/// <summary>
/// Resolves a relative Uri against a base Uri.
/// </summary>
internal interface IUriResolver
{
    // Methods
    System.Uri ResolveUri(System.Uri baseUri, System.Uri relativeUri);
}
