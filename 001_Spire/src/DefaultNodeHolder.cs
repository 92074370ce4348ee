/*
 * Exposes one shared instance, created once by the static constructor; the private constructor
 * blocks any others.
 */
using Spire.Presentation.Drawing;

internal class DefaultNodeHolder : EffectNode
{
    internal static DefaultNodeHolder Instance;

    static DefaultNodeHolder()
    {
        Instance = new DefaultNodeHolder();
    }

    private DefaultNodeHolder()
    {
    }
}
