/*
 * Reads and writes one boolean flag stored as an attribute on a child element named by
 * FlagElementName. ReadFlag copies the attribute into FlagEnabled, and WriteFlag adds a new child
 * and stores FlagEnabled back onto it.
 */
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using spire.license;
using spire.license.utilities;
using System.Runtime;
using Spire.Presentation.Collections;

internal class BoolFlagSerializer
{
	internal static string FlagElementName;

	internal void ReadFlag(ElementNode node)
	{
		// ReadFlag requires this child to exist, because the result of the lookup is used without
		// a null check.
		node = node.GetChild(FlagElementName, node.NamespaceURI);
		FlagEnabled = node.GetBoolAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 10), "", true);
	}

	internal void WriteFlag(ElementNode node)
	{
		node = node.AddChild(FlagElementName, node.NamespaceURI);
		node.SetBoolAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 17), "", FlagEnabled, true);
	}

	/// <summary>
	/// FlagEnabled starts as true, so an instance that was never read writes true.
	/// </summary>
	internal bool FlagEnabled = true;

	static BoolFlagSerializer()
	{
		FlagElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 19);
	}
}
