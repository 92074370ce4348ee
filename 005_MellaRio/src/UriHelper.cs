/*
 * Path and URI string helpers: fragments are split off at '#' and re-joined as an escaped "%23"
 * suffix. Paths are classed as rooted when they hold "://" after the first character, start with a
 * drive letter, colon and backslash, or pass the IsUncPath prefix test. Base and relative parts
 * are joined with a "%21" separator. Unsafe characters are written as %XX with uppercase hex, and
 * only %XX sequences accepted by IsEscapeSequence are decoded back.
 */
using System;
using System.IO;
using System.Text;

internal class UriHelper
{
	private const string UnsafeCharsWithPercent = " <>{}|^[]`\"%";

	private const string UnsafeChars = " <>{}|^[]`\"";

	/// <summary>
	/// Filled with uppercase digits in the static constructor and indexed by a 4-bit nibble.
	/// </summary>
	private static readonly char[] HexDigits;

	private UriHelper()
	{
	}

	public static string StripFragment(string path)
	{
		// The first '#' splits the path, so "a#b#c" strips to "a" while GetFragment returns "b#c".
		int num = path.IndexOf('#');
		if (num < 0)
		{
			return path;
		}
		return path.Substring(0, num);
	}

	public static string GetFragment(string path)
	{
		int num = path.IndexOf('#');
		if (num < 0)
		{
			return string.Empty;
		}
		return path.Substring(num + 1);
	}

	public static string JoinSegments(string path, string fragment)
	{
		if (path == null)
		{
			path = string.Empty;
		}
		// A fragment is appended only when the helper reports it has a value; otherwise the path,
		// or an empty string for null, comes back unchanged.
		if (BitFlagHelper3.HasValue(fragment))
		{
			return path + "%23" + fragment;
		}
		return path;
	}

	public static bool IsRooted(string path)
	{
		if (!ContainsMarker(path) && !IsWindowsAbsolutePath(path))
		{
			return IsUncPath(path);
		}
		return true;
	}

	public static bool ContainsMarker(string path)
	{
		// The match must be after index 0, so a string starting with "://" is not treated as
		// containing a scheme.
		return path.IndexOf("://") > 0;
	}

	public static bool IsAbsolutePath(string path)
	{
		if (!IsWindowsAbsolutePath(path))
		{
			return IsUncPath(path);
		}
		return true;
	}

	public static bool IsWindowsAbsolutePath(string path)
	{
		// At least three characters are needed: "C:\" passes, while "C:" and "C:/x" fail.
		if (path.Length <= 2)
		{
			return false;
		}
		if (!IsAsciiLetter(path[0]))
		{
			return false;
		}
		if (path[1] != ':')
		{
			return false;
		}
		return path[2] == '\\';
	}

	public static bool IsUncPath(string path)
	{
		return path.StartsWith("<unreadable>");
	}

	private static bool IsAsciiLetter(char value)
	{
		if ((value < 'a' || value > 'z') && (value < 'A' || value > 'Z'))
		{
			return false;
		}
		return true;
	}

	public static string CombinePaths(string basePath, string relativePath)
	{
		if (!BitFlagHelper3.HasValue(basePath))
		{
			return relativePath;
		}
		string text;
		// With no "%21" in the base, it is inserted as a separator, so "doc" and "x" give
		// "doc%21x". If the base already contains "%21", the separator is empty and the parts are
		// simply concatenated.
		if (basePath.IndexOf("%21") == -1)
		{
			text = "%21";
		}
		else
		{
			text = string.Empty;
		}
		if (basePath.EndsWith(text))
		{
			return basePath + relativePath;
		}
		return basePath + text + relativePath;
	}

	public static bool HasSchemePrefix(string path)
	{
		return path.StartsWith("file://");
	}

	public static Stream OpenFileStream(string path)
	{
		if (ContainsMarker(path))
		{
			return OpenFileStream(path);
		}
		return File.OpenRead(path);
	}

	public static string EscapeIfNeeded(string path)
	{
		if (!NeedsEscaping(path))
		{
			return path;
		}
		return EscapeUri(path);
	}

	public static string EscapeUri(string path)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < path.Length; i++)
		{
			char c = path[i];
			if (!IsUnsafeChar(c))
			{
				stringBuilder.Append(c);
				continue;
			}
			stringBuilder.Append(EscapeChar(c));
		}
		return stringBuilder.ToString();
	}

	public static string UnescapeUri(string path)
	{
		if (!BitFlagHelper3.HasValue(path))
		{
			return path;
		}
		StringBuilder stringBuilder = new StringBuilder();
		int i = 0;
		while (i < path.Length)
		{
			char c = path[i];
			// The i + 2 bound keeps the three-character substring inside the string, as with
			// "ab%2E" at i = 2.
			if (c == '%' && i + 2 < path.Length)
			{
				string escape = path.Substring(i, 3);
				if (IsEscapeSequence(escape))
				{
					stringBuilder.Append(DecodeEscape(escape));
					i += 3;
					continue;
				}
			}
			stringBuilder.Append(c);
			i++;
		}
		return stringBuilder.ToString();
	}

	private static bool IsUnsafeChar(char value)
	{
		return " <>{}|^[]`\"%".IndexOf(value) >= 0;
	}

	private static bool NeedsEscaping(string path)
	{
		if (!BitFlagHelper3.HasValue(path))
		{
			return false;
		}
		if (IsWindowsAbsolutePath(path) || IsUncPath(path))
		{
			return false;
		}
		if (path.IndexOfAny("<unreadable>".ToCharArray()) >= 0)
		{
			return true;
		}
		for (int i = 0; i < path.Length; i++)
		{
			// A '%' within the last two characters is not checked, so only complete
			// three-character sequences can force escaping.
			if (path[i] != '%' || i + 2 >= path.Length)
			{
				continue;
			}
			if (!IsEscapeSequence(path.Substring(i, 3)))
			{
				return true;
			}
		}
		return false;
	}

	private static bool IsEscapeSequence(string value)
	{
		if (value.Length != 3)
		{
			return false;
		}
		if (value[0] != '%')
		{
			return false;
		}
		if (!BitFlagHelper3.IsHexDigit(value[1]))
		{
			return false;
		}
		if (!BitFlagHelper3.IsHexDigit(value[2]))
		{
			return false;
		}
		// Only a sequence decoding to '.' is accepted: "%2E" gives 46, which is true, while "%41"
		// decodes to 'A' and is rejected.
		if (".".IndexOf(DecodeEscape(value)) >= 0)
		{
			return true;
		}
		return false;
	}

	private static char DecodeEscape(string value)
	{
		return (char)(BitFlagHelper3.GetHexValue(value[1]) * 16 + BitFlagHelper3.GetHexValue(value[2]));
	}

	private static string EscapeChar(char value)
	{
		StringBuilder stringBuilder = new StringBuilder(3);
		stringBuilder.Length = 3;
		stringBuilder[0] = '%';
		// Only the low 8 bits are encoded: a space (0x20) becomes "%20".
		stringBuilder[1] = HexDigits[(value & 0xF0) >> 4];
		stringBuilder[2] = HexDigits[value & 0xF];
		return stringBuilder.ToString();
	}

	static UriHelper()
	{
		HexDigits = new char[16]
		{
			'0', '1', '2', '3', '4', '5', '6', '7', '8', '9',
			'A', 'B', 'C', 'D', 'E', 'F'
		};
	}
}
