/*
 * Defines a three-way enum holding -1, 0 and 1, usable as a sign.
 */
using System.Web;
using System.Xml.Serialization;

internal enum Direction2
{
	OptionMinus1 = -1,
	Option0 = 0,
	Option1 = 1
}
