using System.Collections.Generic;

/// <summary>
/// The string-to-number tables that their users read from FormatTables (file extensions, versions,
/// error names). Each is a static field with no initializer: the code that uses it fills it on first use.
/// </summary>
internal class FormatTables
{
	internal static Dictionary<string, int> ExtensionMap;
	internal static Dictionary<string, int> VersionMap;
	internal static Dictionary<string, int> azjj;
}
