/*
 * Defines an sbyte-backed enum of five members, valued 0 through 4.
 */
using System.Web;
using System.Xml.Serialization;

internal enum Stage : sbyte
{
	Option0,
	Option1,
	Option2,
	Option3,
	Option4
}
