/*
 * Assembly-level attribute that holds a string and a boolean passed to its constructor and exposes
 * them read-only as Text and Flag.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly)]
public sealed class ExportKeyAttribute : Attribute {
	private string key;
	private bool flag;

	public ExportKeyAttribute(string key, bool flag) {
		this.key= key;
		this.flag= flag;
	}
	public string Text {
		get {
			return key;
		}
	}
	public bool Flag {
		get {
			return flag;
		}
	}
}
