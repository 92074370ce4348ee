/*
 * Plain holder linking an embedded-object owner to a named relationship's target, type, prefix and
 * suffix.
 */
using System;

internal class RelationshipInfo
{
	internal EmbeddedObject Owner;

	internal string Name;

	internal string Target;

	internal string Type;

	internal string Prefix;

	internal string Suffix;
}
