/*
 * Defines a six-member int enum with values running 0 through 5.
 */
using System.Web;
using System.Xml.Serialization;

internal enum Scope
{
	Option0,
	Option1,
	Option2,
	Option3,
	Option4,
	Option5
}
