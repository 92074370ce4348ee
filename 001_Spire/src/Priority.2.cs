/*
 * Defines a three-member enum, values 0 to 2, used by ISettings.Priority.
 */
using System.Web;
using System.Xml.Serialization;

internal enum Priority
{
	Option0, Option1, Option2
}
