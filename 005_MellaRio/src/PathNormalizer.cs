/// <summary>
/// Prepends a slash to non-empty paths lacking one, so "a/b" becomes "/a/b"; null and empty strings
/// return unchanged.
/// </summary>
internal class PathNormalizer : PathHelperBase
{
	public string EnsureLeadingSlash(string path)
	{
		if (path != null && path.Length > 0)
		{
			if (path[0] != '/')
			{
				path = '/' + path;
			}
		}
		return path;
	}

	public PathNormalizer()
	{
	}
}
