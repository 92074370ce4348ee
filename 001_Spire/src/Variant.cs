/*
 * Defines an sbyte enum from -1 to 5; Option0 follows OptionMinus1, so it equals 0.
 */
using System.Web;
using System.Xml.Serialization;

internal enum Variant : sbyte
{
	OptionMinus1 = -1,
	Option0,
	Option1,
	Option2,
	Option3,
	Option4,
	Option5
}
