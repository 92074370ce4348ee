/// <summary>
/// Converts connection-site kinds to and from attribute strings by array position: "none" is 0,
/// "shapesOnFrame" 1 and "placeholders" 2. Reordering the array changes the mapping.
/// </summary>
internal class KindConverter
{
	private static readonly StringIndexMap valueMap;

	static KindConverter()
	{
		string[] possibleValues = new string[3] { "none", "shapesOnFrame", "placeholders" };
		valueMap = new StringIndexMap(possibleValues);
	}

	internal static ConnectionSiteKind ParseKind(string attrValue)
	{
		return (ConnectionSiteKind)(sbyte)valueMap.GetIndex(attrValue);
	}

	internal static string FormatKind(ConnectionSiteKind val)
	{
		return valueMap.GetName((int)val);
	}
}
