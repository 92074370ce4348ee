/*
 * Element node type with a single tag name; the constructor only forwards its arguments to
 * ElementNode.
 */
using System.Xml;

using Spire.Presentation.Collections;

internal class AnimationEffectElement4 : ElementNode
{
	/// <summary>
	/// Holds exactly one entry, computed once when the type loads by AnimationEffectCollection.b.
	/// </summary>
	internal static readonly string[] ElementNames = new string[] { AnimationEffectCollection.b("0724251e147f2b2224", 16) };

	public AnimationEffectElement4(string aryStyle, string style, string typeName, System.Xml.XmlDocument xd)
		: base(aryStyle, style, typeName, xd)
	{
	}
}
