/*
 * Defines a five-member enum, values 0 through 4, with int backing.
 */
using System.Web;
using System.Xml.Serialization;

internal enum Layout
{
	Option0, Option1, Option2, Option3, Option4
}
