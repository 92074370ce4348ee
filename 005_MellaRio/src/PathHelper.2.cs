internal partial class PathHelper
{
    /// <summary>
    /// Uses the running platform's primary separator, so the result differs between Windows and
    /// Unix-like systems.
    /// </summary>
    internal static char GetSeparator()
    {
        return System.IO.Path.DirectorySeparatorChar;
    }

    internal static string GetRoot(string path)
    {
        return System.IO.Path.GetPathRoot(path);
    }

    internal static string GetFileName(string path)
    {
        return System.IO.Path.GetFileName(path);
    }

    /// <summary>
    /// Passes the framework result through unchanged, including null when the path is a root.
    /// </summary>
    internal static string GetDirectoryName(string path)
    {
        return System.IO.Path.GetDirectoryName(path);
    }
}
