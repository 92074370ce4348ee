/*
 * Adds no members; its constructor hands the base class the context, cast to ApplicationHost, plus
 * the parent.
 */
using System.Runtime;
using System.Runtime.CompilerServices;

internal class RequestAdapter : ApplicationObject
{
	internal RequestAdapter(ContextSource context, object parent) : base((ApplicationHost)context, parent)
	{
	}
}
