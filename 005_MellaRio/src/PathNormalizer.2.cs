/// <summary>
/// Prefixes a slash to a path lacking one; null or empty paths return unchanged.
/// </summary>
internal class PathNormalizer : RequestHandlerBase
{
    public string EnsureLeadingSlash(string path)
    {
        if (path == null || path.Length <= 0)
        {
            return path;
        }
        if (path[0] != '/')
        {
            path = '/' + path;
        }
        return path;
    }
}
