/*
 * Defines an sbyte-backed enum of six members valued 0 through 5.
 */
using System.Web;
using System.Xml.Serialization;

internal enum Rank : sbyte
{
	Option0,
	Option1,
	Option2,
	Option3,
	Option4,
	Option5
}
