/*
 * Exposes System.IO.Path members as static helpers, so results follow the running platform, such
 * as the separator being a backslash on Windows and a slash on Unix.
 */
using Spire.License.Exceptions;
using Spire.License;
internal class PathUtil
{
    internal static char DirectorySeparator()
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
    /// Returns null when the path is a root directory.
    /// </summary>
    internal static string GetDirectory(string path)
    {
        return System.IO.Path.GetDirectoryName(path);
    }
    public PathUtil()
    {
    }
}
