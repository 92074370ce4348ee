using System.Web;
using System.Xml.Serialization;

/// <summary>
/// Four int values numbered 0 through 3.
/// </summary>
internal enum Grade
{
	Option0, Option1, Option2, Option3
}
