/*
 * Defines an sbyte enum holding -1, 0 and 1 for sign-like values.
 */
using System.Web;
using System.Xml.Serialization;

internal enum Sign : sbyte
{
	OptionMinus1 = -1,
	Option0,
	Option1
}
