/*
 * Exposes one shared EffectNode instance, created in the static constructor, and the private
 * constructor stops other code from making more.
 */
using System.Xml.Serialization;
using Spire.Presentation.Packaging;
using Spire.Presentation.Drawing;

internal class EffectNodeSingleton : Spire.Presentation.Drawing.EffectNode
{
	private EffectNodeSingleton()
	{
	}
	static EffectNodeSingleton()
	{
		Instance = new EffectNodeSingleton();
	}
	internal static EffectNodeSingleton Instance;
}
