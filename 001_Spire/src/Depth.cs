/*
 * Defines an sbyte-backed enum with four members valued 0 through 3.
 */
using System.Web;
using System.Xml.Serialization;

internal enum Depth : sbyte
{
	Option0,
	Option1,
	Option2,
	Option3
}
