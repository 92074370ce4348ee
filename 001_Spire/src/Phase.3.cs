/*
 * Defines an enum running from -1 to 4, with -1 below the zero member.
 */
using System.Web;
using System.Xml.Serialization;

internal enum Phase
{
	OptionMinus1 = -1,
	Option0 = 0,
	Option1 = 1,
	Option2 = 2,
	Option3 = 3,
	Option4 = 4
}
