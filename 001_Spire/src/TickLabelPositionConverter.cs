/*
 * Converts tick label positions to and from attribute strings by array index: "high" is 0, "low"
 * 1, "nextTo" 2 and "none" 3. The array order therefore fixes which enum value each string maps
 * to.
 */
using Spire.Presentation.Charts;
internal class TickLabelPositionConverter
{
	private static readonly StringIndexMap valueMap;

	static TickLabelPositionConverter()
	{
		string[] possibleValues = new string[4] { "high", "low", "nextTo", "none" };
		valueMap = new StringIndexMap(possibleValues);
	}

	public static TickLabelPositionType ParsePosition(string attrValue)
	{
		return (TickLabelPositionType)valueMap.GetIndex(attrValue);
	}

	public static string FormatPosition(TickLabelPositionType value)
	{
		return valueMap.GetName((int)value);
	}
}
