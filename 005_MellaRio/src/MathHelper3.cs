/*
 * Wraps Math.Truncate, dropping a double's fraction toward zero, so -2.7 gives -2.
 */
using System;

internal class MathHelper3
{
	public static double Truncate(double value)
	{
		return Math.Truncate(value);
	}
}
