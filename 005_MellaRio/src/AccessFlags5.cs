/*
 * Access kinds as single bits that combine with bitwise OR, e.g. ReadOnly | Execute = 5.
 */
using System;

[Flags]
internal enum AccessFlags5
{
	None = 0,
	ReadOnly = 1,
	WriteOnly = 2,
	Execute = 4,
	Archive = 8
}
