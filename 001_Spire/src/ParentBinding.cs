/*
 * Holds at most one BindingTarget and forwards Notify calls to it. Attach throws while a target is
 * held, Detach throws unless it is given the current target, and Notify does nothing when no
 * target is attached.
 */
using System;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using spire.license;
using spire.license.utilities;
using System.Runtime;
using Spire.Presentation.Collections;

internal class ParentBinding : IReadWriteHandler
{
	private BindingTarget target;

	public void Attach(BindingTarget value)
	{
		if (target != null)
		{
			throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2));
		}
		target = value;
	}

	public void Detach(BindingTarget value)
	{
		if (value != target)
		{
			throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8));
		}
		target = null;
	}

	public void Notify(object value)
	{
		if (target != null)
		{
			target.Notify(value);
		}
	}
}
