/*
 * Defines an sbyte-backed two-member enum valued 0 and 1.
 */
using System.Web;
using System.Xml.Serialization;

internal enum Toggle : sbyte
{
	Option0,
	Option1
}
