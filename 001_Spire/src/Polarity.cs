/*
 * Defines an sbyte enum of -1, 0 and 1, with Option0 implicitly zero.
 */
using System.Web;
using System.Xml.Serialization;

internal enum Polarity : sbyte
{
	OptionMinus1 = -1,
	Option0,
	Option1
}
