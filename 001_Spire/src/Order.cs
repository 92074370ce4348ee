/*
 * Defines a three-member int enum with values 0, 1 and 2.
 */
using System.Web;
using System.Xml.Serialization;

internal enum Order
{
	Option0,
	Option1,
	Option2
}
