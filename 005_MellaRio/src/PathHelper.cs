/*
 * Thin static wrappers over System.IO.Path that return the platform directory separator and a
 * path's root, file name and directory.
 */
using System.IO;

internal partial class PathHelper
{
	internal static char GetDirectorySeparator()
	{
		return Path.DirectorySeparatorChar;
	}

	internal static string GetRoot(string path)
	{
		return Path.GetPathRoot(path);
	}

	internal static string GetFileName(string path)
	{
		return Path.GetFileName(path);
	}

	internal static string GetDirectoryName(string path)
	{
		return Path.GetDirectoryName(path);
	}

	public PathHelper()
	{
	}
}
