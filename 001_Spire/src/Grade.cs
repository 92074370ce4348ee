using System.Web;
using System.Xml.Serialization;

/// <summary>
/// Four int values numbered 0 through 3.
/// </summary>
internal enum Grade
{
	Option0, Option1, Option2, Option3,
	// The kinds of a SmartArt connection (NodeStyleEntry reads and writes them in this order).
	Primary = 0, Secondary = 1, Tertiary = 2, Quaternary = 3
}
