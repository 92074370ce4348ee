/*
 * Bit flags: IncludeSubgroups and ExpandParent OR together to 3, and Default is zero.
 */
using System;

namespace MellaRio;

[Flags]
public enum ExpandCollapseFlags
{
	Default = 0,
	IncludeSubgroups = 1,
	ExpandParent = 2
}
