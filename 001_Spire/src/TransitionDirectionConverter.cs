using Spire.Presentation.Drawing.Transition;

// TransitionDirectionConverter: written from its callers SideDirectionTransition and TransitionSideDirectionData
// (which names it TransitionSideDirectionConverter, global using), which read and write a side transition's dir
// attribute through it. The DrawingML values l, u, r, d; a text that is none of them reads as the
// schema's default, l.
internal static class TransitionDirectionConverter
{
    private static readonly string[] Values = { "l", "u", "r", "d" };

    internal static TransitionSideDirectionType ᜀ(string value)
    {
        int index = System.Array.IndexOf(Values, value);
        return index < 0 ? TransitionSideDirectionType.Left : (TransitionSideDirectionType)index;
    }

    internal static string ᜀ(TransitionSideDirectionType value)
    {
        return Values[(int)value];
    }

    // The same steps under the names TransitionSideDirectionData calls them by.
    internal static TransitionSideDirectionType Parse(string value) => ᜀ(value);
    internal static string Format(TransitionSideDirectionType value) => ᜀ(value);
}
