/*
 * Defines a two-valued int enum with Option0 as 0 and Option1 as 1.
 */
using System.Web;
using System.Diagnostics;
using System.Xml.Serialization;

internal enum Switch
{
	Option0, Option1
}
