/*
 * Declares a single-method sink that accepts any object pushed into it.
 */
using System.Web;
using System.Xml.Serialization;

internal interface IPushTarget
{
	void Push(object arr);
}
