/*
 * Defines a two-member enum where Option0 is 0 and Option1 is 1.
 */
using System.Web;
using System.Xml.Serialization;

internal enum Flag
{
	Option0, Option1
}
