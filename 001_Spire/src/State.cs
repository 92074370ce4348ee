/*
 * Defines an sbyte-backed two-member enum, with Option0 at 0 and Option1 at 1.
 */
using System.Web;
using System.Xml.Serialization;

internal enum State : sbyte
{
	Option0, Option1
}
