/*
 * Wraps a value, converting its error context to an AppContext before both reach the base class.
 */
using System;

internal class CastingObjectProxy : CastProxyBase
{
	internal CastingObjectProxy(ErrorContext context, object value) : base((AppContext)context, value)
	{
	}
}
