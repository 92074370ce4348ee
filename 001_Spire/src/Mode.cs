/*
 * Defines a byte-backed enum with three members valued 0, 1 and 2.
 */
using System.Web;
using System.Xml.Serialization;

internal enum Mode : byte
{
	Option0,
	Option1,
	Option2
}
