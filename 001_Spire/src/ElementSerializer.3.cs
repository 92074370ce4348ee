/*
 * Copies the state held by a group onto an EmbeddedShape: connector data first, then up to three
 * optional builders, then alignment and text.
 */
using System;

internal partial class ElementSerializer
{
	public static void WriteElement(EmbeddedShape shape, GroupShape3 group, sprᲂ context)
	{
		if (group == null)
		{
			throw new InvalidOperationException();
		}
		// group.ᜂ() is called again below, so the state it returns there must be the same non-null
		// value this check saw.
		if (group.ᜂ() == null)
		{
			throw new InvalidOperationException();
		}
		ElementState state = group.ᜂ();
		ConnectorWriter.ᜀ(shape.xuu(), group, state.ᜁ(), context);
		// Each flag makes the shape's factory create its builder only when the flag is set, so an
		// unset part adds nothing.
		if (state.ᜂ().ᜊ())
		{
			ShapeBuilder firstBuilder = shape.ᜐ().Invoke();
			firstBuilder.ᜁ(state.ᜂ().ᜏ());
			firstBuilder.ᜀ(state.ᜂ().ᜍ());
		}
		if (state.ᜂ().ᜉ())
		{
			ShapeBuilder secondBuilder = shape.xun().Invoke();
			secondBuilder.ᜁ(state.ᜂ().ᜂ());
			secondBuilder.ᜀ(state.ᜂ().ᜌ());
		}
		if (state.ᜂ().ᜎ())
		{
			ShapeBuilder thirdBuilder = shape.ᜏ().Invoke();
			thirdBuilder.ᜁ(state.ᜂ().ᜆ());
			thirdBuilder.ᜀ(state.ᜂ().ᜅ());
		}
		shape.ᜀ(ElementSerializer.ToAlignment(state.ᜂ().ᜋ()));
		string text = ((state.ᜄ() != null) ? state.ᜄ().ᜂ() : null);
		shape.ᜁ(text);
	}

	/// <summary>
	/// Values 0 and 1 map to ᜁ and 2 maps to ᜂ; every other value, for example 3, maps to ᜀ.
	/// </summary>
	private static AlignmentKind ToAlignment(uint value)
	{
		if (value == 1u || value == 0u)
		{
			return AlignmentKind.ᜁ;
		}
		if (value == 2u)
		{
			return AlignmentKind.ᜂ;
		}
		return AlignmentKind.ᜀ;
	}
}
