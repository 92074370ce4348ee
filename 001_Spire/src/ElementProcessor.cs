/// <summary>
/// Writes the shape group reached through the context's source to a target obtained via the spec,
/// doing nothing if the source or either nested value is null.
/// </summary>
internal class ElementProcessor
{
    public static void Process(AnimationSpec spec, sprᲂ context)
    {
        pa source = context.ᜀ();
        if (source == null)
        {
            return;
        }
        if (source.ᜁ() == null)
        {
            return;
        }
        if (source.ᜁ().ᜂ() == null)
        {
            return;
        }
        spr᭯ owner = spec.ᜎ().Invoke();
        spr⃙ target = owner.ᜇ().Invoke();
        GroupShape3[] shapes = new GroupShape3[1];
        shapes[0] = source.ᜁ().ᜂ();
        sprὃ.WriteShapes(target, shapes, context);
    }

    public ElementProcessor()
    {
    }
}
