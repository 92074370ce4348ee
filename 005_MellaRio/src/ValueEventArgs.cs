/*
 * Event arguments carrying one mutable string message, given to the constructor or SetMessage and
 * read back through GetMessage.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Imaging;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System;

internal class ValueEventArgs : EventArgs
{
	public ValueEventArgs(string index)
	{
		this.message = index;
	}

	/// <summary>
	/// Leaves the message null until SetMessage assigns one.
	/// </summary>
	public ValueEventArgs()
	{
	}

	public string GetMessage()
	{
		return this.message;
	}

	public void SetMessage(string value)
	{
		this.message = value;
	}

	private string message;
}
