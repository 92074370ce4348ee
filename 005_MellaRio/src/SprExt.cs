/*
 * Declares two error types on SerializableError, each with a fixed Guid and empty, message and
 * serialization constructors that all hand their arguments to the base class.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

[Guid("ebc25cf6-9120-4283-b972-0e5520d00008")]
internal class SecondaryFault : SerializableError
{
	public SecondaryFault() { }

	public SecondaryFault(string infoMessage) : base(infoMessage) { }

	/// <summary>
	/// Rebuilds an instance from serialized data by passing it straight to the base constructor.
	/// </summary>
	protected SecondaryFault(SerializationInfo info, StreamingContext context) : base(info, context) { }
}

[Guid("ebc25cf6-9120-4283-b972-0e5520d00009")]
internal class PrimaryFault : SerializableError
{
	public PrimaryFault() { }

	public PrimaryFault(string infoMessage) : base(infoMessage) { }

	protected PrimaryFault(SerializationInfo info, StreamingContext context) : base(info, context) { }
}
