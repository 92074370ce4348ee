/*
 * Marks a constructor, method or property with a single on/off flag, at most once per member;
 * overrides inherit it.
 */
using System;

[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
internal partial class ToggleAttribute : Attribute {
	public readonly bool Enabled;
	public ToggleAttribute(bool enabled) {
		Enabled = enabled;
	}
}
