/*
 * Defines a sparse-valued enum; Option21 has no value of its own and follows Option20, so it
 * equals 21.
 */
using System.Web;
using System.Xml.Serialization;

internal enum Kind
{
	Option0, Option1, Option3 = 3, Option20 = 20, Option21, Option57 = 57, Option75 = 75, Option202 = 202
}
