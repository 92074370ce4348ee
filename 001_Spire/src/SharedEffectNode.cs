/*
 * One shared EffectNode built by the static constructor, and the private constructor prevents any
 * others.
 */
using Spire.Presentation.Drawing;

internal class SharedEffectNode : EffectNode
{
	static SharedEffectNode()
	{
		Instance = new SharedEffectNode();
	}

    internal static SharedEffectNode Instance;

    private SharedEffectNode()
    {
    }
}
